/*
 * Coupon entry panel. Each time it is enabled, the input is cleared, the label color is reset and
 * the prompt text is reloaded. OK sends the typed text to LormevexServer.instance.SendCoupon
 * unchanged, even when empty, and then closes the panel.
 */
using UnityEngine;

public class UIpnlCoupon : UIPnlView {
	public GameObject btnOk;
	public GameObject btnBack;
	public UIInput uiInput;
	public UILabel lblCopon;
	public UILabel lblText;

	private Color inactiveColor;

	protected override void Awake () {
		base.Awake();

		UIEventListener.Get(btnOk).onClick -= OnOk;
		UIEventListener.Get(btnOk).onClick += OnOk;

		UIEventListener.Get(btnBack).onClick -= OnBack;
		UIEventListener.Get(btnBack).onClick += OnBack;

		// The label's starting color is captured once so OnEnable can restore it every time.
		inactiveColor = lblCopon.color;
	}

	public override void Show (string dataStr, System.Collections.Generic.Dictionary<string, string> options) {
		base.Show (dataStr, options);
		this.gameObject.SetActive(true);
		uiMgr.OnBackScreen();
	}

	void OnEnable() {
		uiInput.value = string.Empty;
		lblCopon.color = inactiveColor;
		lblText.text = TextDatas.GetText(TEXT_CATEGORY.System, 25);
	}

	public override void Hide () {
		base.Hide();
		OffPnlView();
	}

	void OnOk(GameObject go) {
		Debug.Log("OnOk");

		string inputCopon = uiInput.value;

		LormevexServer.instance.SendCoupon(inputCopon);

		uiMgr.HidePanel(viewType);
	}

	void OnBack (GameObject go) {
		Debug.Log("OnBack");

		UIMgr.instance.HidePanel(viewType);
	}
}
