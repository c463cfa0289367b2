/*
 * Fills one friend row in a list grid from the user whose ID is passed to setData, and handles the
 * row's invite button. Clicking opens a SendMessage popup, and only a "yes" answer disables the
 * button and sends the invite to the server.
 */
using UnityEngine;

public class UIFriendItem : UIListGridItemBase
{
    public UILabel lblNick;
    public UILabel lblHeartAmount;
    public UILabel lblGoldAmount;
    public UIImageButton btnInvite;
    public PhotoDownLoader photoFace;
    public GameObject pnlReward;

    private lormevex.GameUser gameUser;

    void Start()
    {
        LanguageManager.instance.ChangeAtlasByLanuage(gameObject);
    }

    public override void setData(System.Object obj)
    {
        // The item data must be a user ID string; any other type makes the cast throw.
        string id = (string)obj;
        gameUser = GameData.getGameUser(id);

        SetItemInfo();
    }

    private void SetItemInfo()
    {
        lblNick.text                    = Util.GetShortName(gameUser.nickname, 18);

        btnInvite.isEnabled             = true;
        // The button is re-enabled first on every call, so only users already marked invited end
        // up with it disabled.
        if (gameUser.invited == true)
        {
            btnInvite.isEnabled         = false;
        }

        // Only the false case is handled here; when the flag is true the panel keeps whatever
        // active state it already has.
        if (GameData.inviteRewardFlag == false)
        {
            pnlReward.gameObject.SetActive(false);
        }

        lblGoldAmount.text              = GameData.inviteRewardGold.ToString();

        // The photo is always reset with an empty URL, then given the user's "/small" image URL
        // only when image_url is set; setPhotoLoad uses the same URL.
        photoFace.init(string.Empty, 4.0f);
        if (!string.IsNullOrEmpty(gameUser.image_url))
        {
            photoFace.init(gameUser.image_url + "/small", 76);
        }
    }

    private void OnClickInvite(GameObject go)
    {
        string strParam = gameUser.userID + "|" + SendMessageType.InviteFriend;
        PopupManager.instance.OpenPopup("SendMessage", "None", string.Empty, string.Empty, strParam, SendMessageNow);
    }

    private void SendMessageNow(string btnResult)
    {
        if (btnResult == "yes")
        {
            btnInvite.isEnabled         = false;
            LormevexServer.instance.SendInviteFriend(gameUser.userID);
        }
    }

    protected override void initAwake()
    {
        // Removing the handler before adding it keeps exactly one subscription if initAwake runs
        // more than once.
        UIEventListener.Get(btnInvite.gameObject).onClick -= this.OnClickInvite;
        UIEventListener.Get(btnInvite.gameObject).onClick += this.OnClickInvite;
    }

    public override void setPhotoLoad()
    {
        if (!string.IsNullOrEmpty(gameUser.image_url))
        {
            photoFace.down(gameUser.image_url + "/small");
        }
    }
}
