/*
 * Shows the badge-info panel: the badge level line plus one slot per entry in badgeSlot. When
 * shown, it either appears at full size at once or scales up with a tween and a delayed tooltip.
 * When hidden, it scales down before switching itself off through the base view. The back button
 * closes the panel through the UI manager only when this panel is the top view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPnlBadgeInfo : UIPnlView {

	public GameObject btnBack;
	public UILabel lblBadgeLevel;
	public ToolTip toolTip;
    public BadgeSlot[] badgeSlot = new BadgeSlot[6];

	void Awake () 
	{
		base.Awake ();
		UIEventListener.Get (btnBack).onClick -= OnBack;
		UIEventListener.Get (btnBack).onClick += OnBack;
	}

	void OnEnable()
	{
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public override void Show (string dataStr, Dictionary<string, string> options) {
		base.Show (dataStr, options);

		// The panel starts at the manager's initial scale; the "noAni" branch snaps it straight to
		// one, while the other branch tweens it to normalScale.
		transform.localScale = uiMgr.initScale;
		uiMgr.OnBackScreen ();
		this.gameObject.SetActive (true);

		if (dataStr == "noAni") 
		{
			transform.localScale = Vector3.one;
		} else
		{
			// The tooltip is hidden a few lines below and reappears 0.4 s later, partway through
			// the 0.5 s scale-up.
			Invoke ("_ShowTooltip", 0.4f);
			StartCoroutine (ShowAnimation ());
		}

        toolTip.gameObject.SetActive(false);

		refreshInfo ();
	}

	void _ShowTooltip()
	{
		var text = TextDatas.GetText (1020010);
		toolTip.ShowTip (text, new Vector3(-185f, -117f, 0f), false);
	}

	IEnumerator ShowAnimation()
	{
		iTween.ScaleTo (gameObject, iTween.Hash("scale", uiMgr.normalScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds(0.5f);
	}

	public override void Hide () {
		base.Hide ();

		StartCoroutine (HideAnimation ());
	}

	IEnumerator HideAnimation()
	{
		iTween.ScaleTo (gameObject, iTween.Hash("scale", uiMgr.initScale, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		// Waiting 0.55 s lets the 0.5 s scale-down tween finish before the view is switched off;
		// the scale then returns to one.
		yield return new WaitForSeconds(0.55f);
		OffPnlView ();

		transform.localScale = Vector3.one;
	}



	public void refreshInfo()
	{
		var text = TextDatas.GetText (1020082);
		// The localized text carries a "{count}" placeholder, which is replaced with the current
		// badge level.
		text = text.Replace ("{count}", GameData.badgeLevel.ToString());

		lblBadgeLevel.text = text;

        // update badge item
        for (int i = 0; i < badgeSlot.Length; ++i)
        {
            // Each slot receives its own array index, so slot order in the inspector decides which
            // badge each one shows.
            badgeSlot[i].SetBadgeItem(i);
        }
	}

	void OnBack(GameObject go)
	{
		// Clicks are ignored while another view sits above this one, so a covered panel cannot
		// close itself.
		if (!uiMgr.IsTopView (viewType))
			return;

		SoundManager.instance.Play (Sound.btn_cancel);

		uiMgr.HidePanel (UI_VIEW.BADGE_INFO);
	}

	void HideBadgeInfo()
	{
		this.gameObject.SetActive (false);
	}
}
