/*
 * Shows the player's badge total, gold and ruby as comma-formatted numbers in three labels,
 * reading PlayerInfo each time refreshInfo runs.
 */
using UnityEngine;

public class MyGachasInfo : MonoBehaviour {
    public UILabel lblBadge;
    public UILabel lblFriend;
    public UILabel lblStar;

	void Start () {
	}
	
	void Update () {
	
	}

    void refreshInfo()
    {
        PlayerInfo info = PlayerInfo.instance;
        lblBadge.text = Util.GetCommaScore(info.myBadgeData.GetCount());
        lblFriend.text = Util.GetCommaScore(info.gold);
        lblStar.text = Util.GetCommaScore(info.ruby);
    }
}
