/*
 * Character info panel that shows the name, skill description, skill icon and portrait for a
 * character type and costume. A caller shows the panel and then calls SetInfos. During gameplay
 * SetInGameEvent must be called after Show, because Show clears that flag. Hide then picks the
 * cleanup: in-game use leaves event mode, removes the back screen and may reopen the tutorial's
 * block info popup, while a Show with "offbackscreen" removes only the back screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIpnlCharaInfo : UIPnlView {
	public GameObject btnBack;
	public UISprite imgCharacter;
	public UISprite imgSkill;
	public UILabel lblCharaName;
	public UILabel lblCharaDesc;

	private int _charaTypeId;
	private int _costumeId;

	/// <summary>
	/// Set by SetInGameEvent and cleared by both Show and Hide.
	/// </summary>
	private bool _inGameEvent = false;
	private bool _forceOffBackScreen = false;

	protected override void Awake() {
		base.Awake();

		// References are looked up by child name here, replacing any set in the inspector.
		btnBack = transform.FindChild("btnBack").gameObject;

		Transform goNameBar = transform.FindChild("goNameBar");
		lblCharaName = goNameBar.FindChild("lblCharaName").GetComponent<UILabel>();

		imgCharacter = transform.FindChild("imgCharacter").GetComponent<UISprite>();
		lblCharaDesc = transform.FindChild("lblCharaDesc").GetComponent<UILabel>();
		imgSkill = transform.FindChild("imgSkill").GetComponent<UISprite>();

		UIEventListener.Get(btnBack).onClick -= OnBack;
		UIEventListener.Get(btnBack).onClick += OnBack;
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public override void Show (string dataStr, System.Collections.Generic.Dictionary<string, string> options) {
		base.Show(dataStr, options);

		_inGameEvent = false;
		uiMgr.OnBackScreen();
		this.gameObject.SetActive(true);

		if(dataStr != null) {
			if(dataStr == "offbackscreen") {
				_forceOffBackScreen = true;
			}
		} else {
			_forceOffBackScreen = false;
		}
	}

	public override void Hide () {
		base.Hide();
		OffPnlView();

		if(_inGameEvent) {
			_inGameEvent = false;
			GameMgr.instance.SetEventMode(false);
			uiMgr.OffBackScreen();

			if(TutorialMgr.instance.isBlockInfoPopup) {
				TutorialMgr.instance.OpenBlockInfoPopup();
			}
		} else if(_forceOffBackScreen) {
			uiMgr.OffBackScreen();
		}
	}

	public void SetInfos(int charaTypeId, int costumeId) {
		_charaTypeId = charaTypeId;
		_costumeId = costumeId;

		SetCharaName(CharacterDefine.GetFullName(_charaTypeId, _costumeId));
		SetDescription(CharacterDefine.GetSkillInfo(_charaTypeId, _costumeId));
		SetCharaSkill();
		SetCharaImage();
	}

	public void SetInGameEvent() {
		_inGameEvent = true;
		GameMgr.instance.SetEventMode(true);
	}

	void OnEnable() {
	}

	void SetCharaName(string text) {
		lblCharaName.text = text;
		lblCharaDesc.enabled = true;
	}

	void SetDescription(string text) {
		lblCharaDesc.text = text;
		lblCharaDesc.enabled = true;
	}

	void SetCharaSkill() {
		// The sprite name is built from the lower-cased type name, e.g. a type name "Fire" gives
		// "img_skill_fire".
		string imgSprite = string.Format("img_skill_{0}", CharacterDefine.GetCharacterTypeName(_charaTypeId).ToLower());
		imgSkill.spriteName = imgSprite;
	}

	void SetCharaImage() {
		imgCharacter.spriteName = CharacterDefine.CharacterImage(_charaTypeId, _costumeId);
	}

	#region on click event
	/// <summary>
	/// Ignored unless this panel is the top view, so clicks on a covered panel do nothing.
	/// </summary>
	public void OnBack(GameObject go) {
		if(!uiMgr.IsTopView(viewType)) return;
		SoundManager.instance.Play(Sound.btn_cancel);

		uiMgr.HidePanel(viewType);
	}
	#endregion
}
