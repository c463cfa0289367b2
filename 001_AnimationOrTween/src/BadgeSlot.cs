/*
 * Shows one character's badge progress as a slider, a count label, a full character image and a
 * head icon, and opens the character info panel when its button is clicked. SetBadgeItem reads the
 * badge count from PlayerInfo, takes the costume from GameData.badgeLevel and stores both ids. The
 * click handler reuses those stored ids, so SetBadgeItem must run before a click passes meaningful
 * ids; before that both are 0.
 */
using UnityEngine;

public class BadgeSlot : MonoBehaviour {
    public UISlider sldBadge;
    public UILabel lblNum;
    public UISprite imgChara;
    public UISprite imgIcon;
    public UISprite imgCommingSoon;
    public UIButton btnBadge;
    private int charaId;
    private int costumeId;

	void Awake () {
        // Removing the handler before adding it keeps exactly one OnClickBadge subscription on the
        // button's listener.
        UIEventListener.Get(btnBadge.gameObject).onClick -= OnClickBadge;
        UIEventListener.Get(btnBadge.gameObject).onClick += OnClickBadge;
	}

	void Start () {
	}

    void Update()
    {
	
	}

    public void SetBadgeItem(int charaId_p)
    {
        charaId = charaId_p;
        PlayerInfo info = PlayerInfo.instance;
        int curNum = info.myBadgeData.GetCount(charaId);

        // Fill ratio of the badge count to the maximum; for example, with maxBadge 10 and curNum 4
        // the slider shows 0.4 and the label reads "4/10".
        sldBadge.value = (float)curNum / (float)GameData.maxBadge;

        if (curNum == 0)
        {
            lblNum.text = "-/" + GameData.maxBadge.ToString();
        }
        else if (curNum >= GameData.maxBadge)
        {
            lblNum.text = "MAX";
        }
        else
        {
            lblNum.text = curNum.ToString() + "/" + GameData.maxBadge.ToString();
        }

        // The slot starts un-greyed with the overlay hidden, and both are switched on only when
        // IsCharaBelongTo returns true.
        imgCommingSoon.gameObject.SetActive(false);
        imgChara.color = new Color(1, 1, 1);
        costumeId = GameData.badgeLevel;
        if (info.IsCharaBelongTo(charaId, costumeId))
        {
            imgCommingSoon.gameObject.SetActive(true);
            imgChara.color = new Color(0.5f, 0.5f, 0.5f);
        }
        imgChara.spriteName = CharacterDefine.CharacterImage(charaId, costumeId);
        // The scale is saved and restored around MakePixelPerfect so that only the sprite's size
        // changes and any scale set on the transform survives.
        Vector3 scale = imgChara.transform.localScale;
        imgChara.MakePixelPerfect();
        imgChara.transform.localScale = scale;

        imgIcon.spriteName = CharacterDefine.IconHeadImage(charaId, costumeId);
    }

    private void OnClickBadge(GameObject go) {
        UIMgr.instance.ShowPanel(UI_VIEW.CHARACTER_INFO, null, null);
        UIpnlCharaInfo pnl = UIMgr.instance.GetpnlView(UI_VIEW.CHARACTER_INFO) as UIpnlCharaInfo;
        pnl.SetInfos(charaId, costumeId);
    }
}
