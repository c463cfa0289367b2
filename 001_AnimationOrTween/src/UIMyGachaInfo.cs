/*
 * Shows the player's badge count, friend points and star points, and opens badge details or
 * tooltips when its buttons are clicked. Click handlers are wired once in Start, together with a
 * "refreshMyGachaInfo" message listener. The labels are refilled each time the object is enabled
 * and whenever that message arrives. The rolling-number and badge-count setters let other code
 * animate or override the badge value without a full refresh.
 */
using UnityEngine;

public class UIMyGachaInfo : MonoBehaviour {

	public UILabel lblBadge;
	public UILabel lblFriend;
	public UILabel lblStar;

	public UIButton btnBadge;
	public UIButton btnFriend;
	public UIButton btnStar;

	public UISprite imgBadge;
	public RollingNumber rollingNumber;
	public ToolTip toolTip;

    private void Start()
    {
        // button event
        UIEventListener.Get(btnBadge.gameObject).onClick -= OnClickBadge;
        UIEventListener.Get(btnBadge.gameObject).onClick += OnClickBadge;
        UIEventListener.Get(btnFriend.gameObject).onClick -= OnClickFriend;
        UIEventListener.Get(btnFriend.gameObject).onClick += OnClickFriend;
        UIEventListener.Get(btnStar.gameObject).onClick -= OnClickStar;
        UIEventListener.Get(btnStar.gameObject).onClick += OnClickStar;

        Messenger.AddListener("refreshMyGachaInfo", refreshMyGachaInfo);
    }

    // Update is called once per frame
    void Update () {
	
	}

	void OnEnable()
	{
        // Any tooltip left open from an earlier showing is closed before the labels are refilled.
        toolTip.gameObject.SetActive(false);

        refreshMyGachaInfo();
	}

	public void refreshMyGachaInfo()
	{
		PlayerInfo curPlayerInfo = PlayerInfo.instance;

		// The character id follows a literal "0", so id 5 gives "Icon_T_05_00" and id 12 gives
		// "Icon_T_012_00".
		imgBadge.spriteName = string.Format("Icon_T_0{0}_00", curPlayerInfo.myBadgeData.lastBadgeCharaId);
		var badgeCount = curPlayerInfo.myBadgeData.GetCount (curPlayerInfo.myBadgeData.lastBadgeCharaId);
		lblBadge.text = badgeCount.ToString();

		// The bracketed hex is an NGUI color tag, so the slash and the maximum are drawn in that
		// color after the current friend points.
		lblFriend.text = string.Format ("{0}[D4A08A]/{1}", curPlayerInfo.friendPoint, GameData.maxFP);
		lblStar.text = Util.GetCommaScore(curPlayerInfo.totalStarPoint);
	}

	public void SetBadgeCount(int count)
	{
		lblBadge.text = count.ToString();
	}

	public void StartRollingNumber(float startNumber_p, float targetNumber_p, float duration_p)
	{
		rollingNumber.StartRollingNumber(startNumber_p, targetNumber_p, duration_p);
	}

	void OnClickBadge(GameObject go)
	{
		UIMgr.instance.ShowPanel(UI_VIEW.BADGE_INFO, null, null);
	}

	void OnClickFriend(GameObject go)
	{
		var text = TextDatas.GetText (1020017);
		toolTip.ShowTip (text, new Vector3(-48f, -117f, 0f), false);
	}

	void OnClickStar(GameObject go)
	{
		var text = TextDatas.GetText (1020012);
		toolTip.ShowTip (text, new Vector3(156f, -117f, 0f), false);
	}
}
