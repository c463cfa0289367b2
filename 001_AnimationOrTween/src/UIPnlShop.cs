/*
 * Shop panel view. Awake finds the btnBack child and routes its clicks to OnBack. Show puts the
 * three scroll panels one depth above rootPanel and scales the panel from uiMgr.initScale to
 * normalScale over 0.5 s with iTween. Hide scales it back and calls OffPnlView once that tween
 * ends. The tab handlers only write to the log.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPnlShop : UIPnlView {
	public GameObject btnBack;
	
	private PlayerInfo _playerInfo;

	public UIToggle tabItem;
	public UIToggle tabGold;
	public UIToggle tabHeart;
	public UIToggle tabRuby;
	
	public UIPanel pnlItemScroll;
	public UIPanel pnlGoldScroll;
	public UIPanel pnlHeartScroll;

    public  int selectSlotId = -1;

	protected override void Awake () {
		base.Awake ();
		btnBack 	= transform.FindChild("btnBack").gameObject;
        // Removing first keeps OnBack from being registered twice if Awake runs again.
        UIEventListener.Get(btnBack).onClick -= OnBack;
		UIEventListener.Get(btnBack).onClick += OnBack;
    }

    // Use this for initialization
	void Start () {
		if (_playerInfo == null)
			_playerInfo = PlayerInfo.instance;
	}

	public override void Show (string dataStr, Dictionary<string, string> options) {
		base.Show (dataStr, options);
		transform.localScale = uiMgr.initScale;
		uiMgr.OnBackScreen();
        gameObject.SetActive (true);
		
		// One above the root panel so the scroll contents draw over it.
		pnlItemScroll.depth = rootPanel.depth + 1;
        pnlGoldScroll.depth = rootPanel.depth + 1;
        pnlHeartScroll.depth = rootPanel.depth + 1;
		
		StartCoroutine(ShowAnimation());
	}

	IEnumerator ShowAnimation() {
		iTween.ScaleTo(gameObject, 	iTween.Hash("scale", uiMgr.normalScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds(0.5f);
	}
	
	public override void Hide ()
	{
		base.Hide ();		
		StartCoroutine(HideAnimation());
	}

	/// <summary>
	/// The wait equals the tween time, so OffPnlView runs only after the shrink ends.
	/// </summary>
	IEnumerator HideAnimation() {
		iTween.ScaleTo(gameObject, 	iTween.Hash("scale", uiMgr.initScale, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		yield return new WaitForSeconds(0.5f);
		OffPnlView();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnClickItemTab()
	{
		Debug.Log("test OnClickItemTab ");
	}
	
	public void OnClickGoldTab()
	{
		Debug.Log("test OnClickGoldTab ");
	}
	public void OnClickHeartTab()
	{
		Debug.Log("test OnClickHeartTab ");
	}
	public void OnClickRandomBoxTab()
	{
		Debug.Log("test OnClickRandomBoxTab ");
	}
	
    /// <summary>
    /// Ignores clicks unless uiMgr reports this view as the top one, then plays the cancel sound
    /// and hides the shop.
    /// </summary>
    private void OnBack(GameObject go)
    {	    	
    	if (!uiMgr.IsTopView(viewType)) 		return;
    	
		SoundManager.instance.Play (Sound.btn_cancel);
        uiMgr.HidePanel (UI_VIEW.SHOP);
    }
}
