/*
 * Continue-screen info panel that plays one of two child animations chosen by the type field: the
 * bonus one for CONTINUE_CREATE_BLOCK and the recovery one for CONTINUE_RECOVERY_CHARACTER.
 * PlayAnimation activates and plays the chosen child, SetInfo writes that child's label, and
 * Update turns the child off once its Animation stops.
 */
using UnityEngine;

public class UIpnlContinueItemInfo : UIPnlView {
	public GAME_INFO_TYPE type;
	public GameObject goContinueBonus;
	public GameObject goContinueRecovery;

	public GameObject targetObj = null;
	public UILabel lblInfo;
	public Animation currentAnimation = null;

	protected override void Awake () {
		base.Awake();
		goContinueBonus = transform.FindChild("goContinueBonus").gameObject;
		goContinueRecovery = transform.FindChild("goContinueRecovery").gameObject;

		AniEventHandler aniEventHandler = goContinueBonus.GetComponent<AniEventHandler>();
		// Animation events from the bonus child are sent to the GameMgr object.
		aniEventHandler.target = GameMgr.instance.gameObject;
	}

	public override void Show (string dataStr, System.Collections.Generic.Dictionary<string, string> options) {
		base.Show (dataStr, options);
		this.gameObject.SetActive(true);
		InitValues();
	}

	public override void Hide () {
		base.Hide();
		this.gameObject.SetActive(false);
	}

	void InitValues() {
	}
	
	void Update() {
		if(targetObj && IsEndAnimation()) {
			targetObj.SetActive(false);
			targetObj = null;
			currentAnimation = null;
		}
	}

	/// <summary>
	/// Any other type leaves targetObj null, so nothing plays and SetInfo does nothing.
	/// </summary>
	public void PlayAnimation() {
		targetObj = null;
		currentAnimation = null;
		switch(type) {
		case GAME_INFO_TYPE.CONTINUE_CREATE_BLOCK:
			goContinueBonus.SetActive(true);
			targetObj = goContinueBonus;
			break;
		case GAME_INFO_TYPE.CONTINUE_RECOVERY_CHARACTER:
			goContinueRecovery.SetActive(true);
			targetObj = goContinueRecovery;
			break;
		}

		if(targetObj != null) {
			currentAnimation = targetObj.GetComponent<Animation>();
			currentAnimation.Play();
		}
	}

	/// <summary>
	/// Call after PlayAnimation; the label is found under the active child's goInfoBar.
	/// </summary>
	public void SetInfo(string text) {
		if(targetObj != null) {
			lblInfo = targetObj.transform.FindChild("goInfoBar").FindChild("lblInfo").GetComponent<UILabel>();
			lblInfo.text = text;
		}
	}

	public bool IsEndAnimation() {
		if(currentAnimation == null) return true;
		return !currentAnimation.isPlaying;
	}
}
