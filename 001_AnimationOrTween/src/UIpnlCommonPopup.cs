/*
 * Shared popup panel with a title, a message and three button layouts. The static helpers fetch
 * the COMMON_POPUP view from UIMgr, show it, then set the text and pick the buttons: back only,
 * yes/no plus back, or OK alone. Show turns on the back screen unless the data string is
 * "offbackscreen", and Hide turns it off under the same condition, so the two stay paired. Each
 * button hides the panel and passes "back", "yes", "no" or "ok" to
 * PopupManager.instance.OnClosePopup, but only when this panel is the top view.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIpnlCommonPopup : UIPnlView {
	public GameObject btnBack;
	public GameObject btnYes;
	public GameObject btnNo;
	public GameObject btnOk;
	public UILabel lblTitle;
	public UILabel lblText;
	private bool offbackscreen = false;
	
	private static System.Action<string> callback_onClose = null;
	
	#region static

	public static void ShowCommonPopup(string title, string text) {
		UIpnlCommonPopup pnl = UIMgr.instance.GetpnlView(UI_VIEW.COMMON_POPUP) as UIpnlCommonPopup;
		// The panel is shown before its text is set. The title must be set before the text,
		// because SetText positions the message by whether lblTitle is empty.
		UIMgr.instance.ShowPanel(UI_VIEW.COMMON_POPUP, null, null);
		pnl.SetTitle(title);
		pnl.SetText(text);
		pnl.btnYes.gameObject.SetActive(false);
		pnl.btnNo.gameObject.SetActive(false);
		pnl.btnOk.gameObject.SetActive(false);
		pnl.btnBack.gameObject.SetActive(true);
	}
	
	public static void ShowYesNoPopup(string title, string text) {
		UIpnlCommonPopup pnl = UIMgr.instance.GetpnlView(UI_VIEW.COMMON_POPUP) as UIpnlCommonPopup;
		UIMgr.instance.ShowPanel(UI_VIEW.COMMON_POPUP, null, null);
		pnl.SetTitle(title);
		pnl.SetText(text);
		pnl.btnYes.gameObject.SetActive(true);
		pnl.btnNo.gameObject.SetActive(true);
		pnl.btnOk.gameObject.SetActive(false);
		pnl.btnBack.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Of the three helpers, only this one forwards dataStr and options to Show, so only it can
	/// pass "offbackscreen" and skip the back screen.
	/// </summary>
	public static void ShowOkPopup(string title, string text, string dataStr, Dictionary<string, string> options) {
		UIpnlCommonPopup pnl = UIMgr.instance.GetpnlView(UI_VIEW.COMMON_POPUP) as UIpnlCommonPopup;
		UIMgr.instance.ShowPanel(UI_VIEW.COMMON_POPUP, dataStr, options);
		pnl.SetTitle(title);
		pnl.SetText(text);
		pnl.btnYes.gameObject.SetActive(false);
		pnl.btnNo.gameObject.SetActive(false);
		pnl.btnOk.gameObject.SetActive(true);
		// The OK layout hides the back button, leaving OK as the only way to close.
		pnl.btnBack.gameObject.SetActive(false);
	}
	
	#endregion
	
	protected override void Awake () {
		base.Awake();
		
		UIEventListener.Get(btnBack).onClick -= OnBack;
		UIEventListener.Get(btnBack).onClick += OnBack;
		
		UIEventListener.Get(btnYes).onClick -= OnYes;
		UIEventListener.Get(btnYes).onClick += OnYes;
		
		UIEventListener.Get(btnNo).onClick -= OnNo;
		UIEventListener.Get(btnNo).onClick += OnNo;
		
		UIEventListener.Get(btnOk).onClick -= OnOk;
		UIEventListener.Get(btnOk).onClick += OnOk;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public override void Show (string dataStr, System.Collections.Generic.Dictionary<string, string> options) {
		base.Show(dataStr, options);
		
		if(dataStr != null) {
			// Any other value, including an empty string, counts as false, the same as null.
			if(string.IsNullOrEmpty(dataStr) == false && dataStr.Equals("offbackscreen")) {
				offbackscreen = true;
			} else {
				offbackscreen = false;
			}
		} else {
			offbackscreen = false;
		}
		
		if(offbackscreen == false) {
			uiMgr.OnBackScreen();
		}
		
		this.gameObject.SetActive(true);
	}

	public override void Hide () {
		base.Hide();
		ReturnDepthOrder();

        if (offbackscreen == false) {
            uiMgr.OffBackScreen(false);
        }
		
		this.gameObject.SetActive(false);
	}
	
	public void SetTitle(string title) {
		// Null or empty titles become an empty string so the ToString call below has an object to
		// work on.
		if(string.IsNullOrEmpty(title)) {
			title = string.Empty;
		}
		lblTitle.text = title.ToString();
	}
	
	public void SetText(string text) {
		if(string.IsNullOrEmpty(text)) {
			text = string.Empty;
		}

		// With no title the message sits higher, at y 38; a non-empty title moves it down to y 5.
		lblText.transform.localPosition = new Vector3(0, 38, 0);

		if(!string.IsNullOrEmpty(lblTitle.text))
			lblText.transform.localPosition = new Vector3(0, 5, 0);

		lblText.text = text.ToString();

	}
	
	#region on click event
	private void OnBack(GameObject go) {
		if(!uiMgr.IsTopView(viewType)) return;
		SoundManager.instance.Play(Sound.btn_cancel);

		uiMgr.HidePanel(viewType);
		PopupManager.instance.OnClosePopup("back");
	}
	
	private void OnYes(GameObject go) {
		if(!uiMgr.IsTopView(viewType)) return;
		SoundManager.instance.Play(Sound.btn_click);
		
		uiMgr.HidePanel(viewType);
		PopupManager.instance.OnClosePopup("yes");
	}
	
	private void OnNo(GameObject go) {
		if(!uiMgr.IsTopView(viewType)) return;
		SoundManager.instance.Play(Sound.btn_cancel);
		
		uiMgr.HidePanel(viewType);
		PopupManager.instance.OnClosePopup("no");
	}

	private void OnOk(GameObject go) {
		if(!uiMgr.IsTopView(viewType)) return;
		SoundManager.instance.Play(Sound.btn_click);

		uiMgr.HidePanel(viewType);
		PopupManager.instance.OnClosePopup("ok");
	}
	#endregion
}
