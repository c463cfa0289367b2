/*
 * Reward reveal panel that steps through GameData.mailRewards one item at a time, showing each
 * icon and amount. With no mail code it advances on a one-second timer until Next is pressed. With
 * a mail code, Next and Skip ask the server to accept the mail instead, and an "ACCEPT_MAIL"
 * message sets the code and restarts from the first reward. The close button replaces Skip and
 * Next only on the last reward, and only when the mail has no amount.
 */
using UnityEngine;

public class UIpnlGetMessage : MonoBehaviour {
	public UIButton btnClose;
	public UIButton btnSkip;
	public UIButton btnNext;
	public UISprite imgGetItem;
	public UILabel lblDesc;
	public ParticleSystem psEff;
	private int _characterId;
	private int _costumeId;
	private string mailCode;
	private bool isNextClicked = false;
	public PlayMakerFSM fsmGetEffect;

	private int curIndex = 0;
	/// <summary>
	/// Captured in RefreshInfo; ShowNextItem compares curIndex against it.
	/// </summary>
	private int rewardCount = 0;

	void Awake() {
		UIEventListener.Get(btnClose.gameObject).onClick -= OnClickBack;
		UIEventListener.Get(btnClose.gameObject).onClick += OnClickBack;

		UIEventListener.Get(btnSkip.gameObject).onClick -= OnClickSkip;
		UIEventListener.Get(btnSkip.gameObject).onClick += OnClickSkip;

		UIEventListener.Get(btnNext.gameObject).onClick -= OnClickNext;
		UIEventListener.Get(btnNext.gameObject).onClick += OnClickNext;
	}

	void OnAcceptMail(string mailCode) {
		this.mailCode = mailCode;
		RefreshInfo();
	}

	// Use this for initialization
	void Start () {
		Messenger.AddListener<string>("ACCEPT_MAIL", OnAcceptMail);
	}

	public void Show(string mailCode_p) {
		isNextClicked = false;
		mailCode = mailCode_p;
		gameObject.SetActive(true);
		RefreshInfo();
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void RefreshInfo() {
		curIndex = 0;
		rewardCount = GameData.mailRewards.Count;
		ShowNextItem();
	}

	public void ShowNextItem() {
		if( GameData.mailRewards.Count == 0) {
			return;
		}
		// The state machine is switched off and back on for every item so the get effect starts
		// again.
		fsmGetEffect.enabled = false;
		fsmGetEffect.enabled = true;

		btnSkip.gameObject.SetActive(true);
		btnNext.gameObject.SetActive(true);

		int amount = 0;
		if(mailCode != null && GameData.mailList.ContainsKey(mailCode)) {
			P_Mail mail = GameData.mailList[mailCode];
			amount = mail.amount;
		}

		btnClose.gameObject.SetActive(false);
		// curIndex still holds the index being shown, so with 3 rewards this is true at index 2;
		// amount stays 0 when the mail code is null or not in GameData.mailList.
		if( curIndex >= rewardCount - 1 && amount == 0) {
			btnSkip.gameObject.SetActive(false);
			btnNext.gameObject.SetActive(false);
			btnClose.gameObject.SetActive(true);
		}

		MailRewadData mailReward = GameData.mailRewards[curIndex];
		imgGetItem.spriteName = ImageNameData.GetImage("Mail_" + mailReward.rewadItemCode);
		if(string.IsNullOrEmpty(imgGetItem.spriteName))
		{
			Debug.LogError("test Mail_ "+mailReward.rewadItemCode);
		}
		lblDesc.text = "+" + mailReward.amount.ToString();

		Debug.Log("test ShowNextItem " + mailReward.rewadItemCode + " " + curIndex.ToString());

		// With 3 rewards and no mail code, index 0 shows first, the timer then shows index 1, and
		// the check 2 < 2 stops the timer, so index 2 is left for Next.
		curIndex++;

		// automatically show next item
		if(string.IsNullOrEmpty(mailCode) && !isNextClicked && curIndex < rewardCount - 1)
			Invoke("ShowNextItem", 1.0f);
	}

	public void OnClickBack(GameObject go) {
		SoundManager.instance.Play(Sound.btn_cancel);
		Hide();

		// Only an empty, non-null code opens the notice; a null code skips it.
		if(mailCode == string.Empty) {
			PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, TextDatas.GetText(1050024), null);
		}
	}

	public void OnClickSkip(GameObject go) {
		if(!string.IsNullOrEmpty(mailCode)) {
			LormevexServer.instance.SendAcceptMail(mailCode, true);
		} else {
			PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, TextDatas.GetText(1050063), null);
		}

		Hide();
	}

	public void OnClickNext(GameObject go) {
		if(string.IsNullOrEmpty(mailCode)) {
			isNextClicked = true;
			// Cancelling the pending timer first keeps a manual Next from showing two items in a
			// row.
			CancelInvoke("ShowNextItem");
			ShowNextItem();
		} else {
			LormevexServer.instance.SendAcceptMail(mailCode, false);
		}
	}
}
