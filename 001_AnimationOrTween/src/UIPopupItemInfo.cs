/*
 * Shows an item detail popup that scales in and out with iTween and offers one action button
 * chosen by the caller. Show receives "itemCode|contentType", fills the name, description and icon
 * from that code, and fills the buy button's cost from store data whichever button is visible.
 * Each action button and the back button hide the panel through uiMgr and then report the choice
 * to PopupManager.instance.OnClosePopup as a string key. Clicks are ignored unless this panel is
 * the top view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopupItemInfo : UIPnlView {
	public GameObject btnBack;
	public UIButton btnBuy;
	public UIButton btnUse;
	public UIButton btnCancel;
	public UISprite imgIcon;
	public UISprite imgCharaHead;
	public UILabel lblName;
	public UILabel lblDesc;

	/// <summary>
	/// Item code parsed from the Show data string; SetBuyButton reads it, so SetInfo must assign it
	/// before calling SetBuyButton.
	/// </summary>
	private string itemCode;

	protected override void Awake() {
		base.Awake();

		// Removing before adding leaves each handler registered once on this listener even if
		// Awake runs again.
		UIEventListener.Get(btnBack).onClick -= OnClickBack;
		UIEventListener.Get(btnBack).onClick += OnClickBack;

		UIEventListener.Get(btnBuy.gameObject).onClick -= OnClickBuy;
		UIEventListener.Get(btnBuy.gameObject).onClick += OnClickBuy;

		UIEventListener.Get(btnUse.gameObject).onClick -= OnClickUse;
		UIEventListener.Get(btnUse.gameObject).onClick += OnClickUse;

		UIEventListener.Get(btnCancel.gameObject).onClick -= OnClickCancel;
		UIEventListener.Get(btnCancel.gameObject).onClick += OnClickCancel;
	}

	// Use this for initialization
	void Start () {
	}

	public override void Show (string dataStr, System.Collections.Generic.Dictionary<string, string> options) {
		base.Show(dataStr, options);

		// Starting from initScale before activation lets ShowAnimation grow the panel to
		// normalScale instead of popping in at full size.
		this.transform.localScale = uiMgr.initScale;
		uiMgr.OnBackScreen();
		this.gameObject.SetActive(true);
		StartCoroutine(ShowAnimation());

		SetInfo(dataStr);
	}

	IEnumerator ShowAnimation() {
		// Ease-out-back tween over 0.5 s; the wait matches the tween time and nothing runs after
		// it.
		iTween.ScaleTo(this.gameObject, iTween.Hash( "scale", uiMgr.normalScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds(0.5f);
	}

	public override void Hide () {
		base.Hide();
		StartCoroutine(HideAnimation());
	}

	IEnumerator HideAnimation() {
		// The panel is turned off by OffPnlView only after the 0.5 s shrink ends, so it stays
		// visible while the tween runs.
		iTween.ScaleTo(this.gameObject, iTween.Hash( "scale", uiMgr.initScale, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		yield return new WaitForSeconds(0.5f);
		OffPnlView();
	}

	void SetInfo(string data) {
		// Expects at least two fields, e.g. "A12|buy" gives itemCode "A12" and contentType "buy";
		// with no '|', splitData[1] throws IndexOutOfRangeException.
		string[] splitData = data.Split('|');
		itemCode = splitData[0];
		string contentType = splitData[1];
		lblName.text = TextDatas.GetItemName(itemCode);
		lblDesc.text = TextDatas.GetItemDesc(itemCode);
		imgIcon.spriteName = ImageNameData.GetImage(itemCode);

		// All three action buttons are hidden first; a contentType other than "buy", "use" or
		// "cancel" leaves none of them visible.
		btnBuy.gameObject.SetActive(false);
		btnUse.gameObject.SetActive(false);
		btnCancel.gameObject.SetActive(false);
		
		if(contentType == "buy") {
			btnBuy.gameObject.SetActive(true);
		} else if(contentType == "use") {
			btnUse.gameObject.SetActive(true);
		} else if(contentType == "cancel") {
			btnCancel.gameObject.SetActive(true);
		}

		SetBuyButton();
	}

	void SetBuyButton() {
		StoreItemData storeItemData = StoreDatas.instance.GetMyStoreItemData(itemCode);
		string imgType = string.Empty;
		// A priceType other than GOLD, RUBY or FP leaves the cost sprite name empty.
		if(storeItemData.priceType == "GOLD") imgType = "Icon_SGold";
		if(storeItemData.priceType == "RUBY") imgType = "Icon_SRuby";
		if(storeItemData.priceType == "FP") imgType = "icn_friend";
		int cost = storeItemData.price;

		// The cost sprite and label are found by child name under the buy button on every call, so
		// these children must exist in its hierarchy.
		UISprite imgCost = btnBuy.transform.FindChild("imgCost").GetComponent<UISprite>();
		imgCost.spriteName = imgType;

		UILabel lblCost = btnBuy.transform.FindChild("lblCost").GetComponent<UILabel>();
		lblCost.text = Util.GetCommaScore(cost);
	}

	public void OnClickBack(GameObject go) {
		if(!uiMgr.IsTopView(viewType)) return;
		SoundManager.instance.Play(Sound.btn_cancel);

		uiMgr.HidePanel(viewType);
		PopupManager.instance.OnClosePopup("back");
	}

	public void OnClickBuy(GameObject go) {
		if(!uiMgr.IsTopView(viewType)) return;
		SoundManager.instance.Play(Sound.btn_cancel);

		uiMgr.HidePanel(viewType);
		PopupManager.instance.OnClosePopup("buy");
	}

	public void OnClickUse(GameObject go) {
		if(!uiMgr.IsTopView(viewType)) return;
		SoundManager.instance.Play(Sound.btn_cancel);

		uiMgr.HidePanel(viewType);
		PopupManager.instance.OnClosePopup("use");
	}

	public void OnClickCancel(GameObject go) {
		if(!uiMgr.IsTopView(viewType)) return;
		SoundManager.instance.Play(Sound.btn_cancel);

		uiMgr.HidePanel(viewType);
		PopupManager.instance.OnClosePopup("cancel");
	}
}
