/*
 * Shows one row of a stage-pass ranking and lets the player send a heart to that row's user.
 * SetStagePassItem first resets the row to a "No Score" placeholder, then looks up the user and
 * fills in score, rank and photo. Update re-checks the heart button every frame, and both click
 * handlers return early while the tutorial view is on top or no user was found.
 */
using UnityEngine;

public class UIStagePassItem : MonoBehaviour {

    public UILabel			lblRank;
    public UISprite			imgRank;
    public UILabel			lblName;
    public UISprite			imgPhotoFrame;
    public UIButton         btnSendHeart;
    public UIButton         btnShow;
    public UISprite         imgSendHeart;
    private lormevex.GameUser    gameUser;
    public PhotoDownLoader   photoFace;
    int                     stageNumber;

    int                      _leftTick;

    void Awake()
    {
        // Removing each handler before adding it keeps a repeated Awake from registering it twice.
        UIEventListener.Get(btnSendHeart.gameObject).onClick -= OnClickHeart;
        UIEventListener.Get(btnSendHeart.gameObject).onClick += OnClickHeart;

        UIEventListener.Get(btnShow.gameObject).onClick -= OnClickShow;
        UIEventListener.Get(btnShow.gameObject).onClick += OnClickShow;
    }

    public void SetStagePassItem(string userID, int rank, int score, int stageNumber_p)
    {
        stageNumber = stageNumber_p;
        lblRank.text = string.Empty;
        imgPhotoFrame.spriteName = "Photo_frame";

        lblName.text = "No Score";
        btnSendHeart.isEnabled = false;
        imgSendHeart.spriteName = "Btn_HeartDis";
        photoFace.gameObject.SetActive(false);

        gameUser = GameData.getGameUser(userID);
        // An unknown user leaves the placeholder row and a null gameUser, which makes Update and
        // both click handlers return early.
        if (gameUser == null)
            return;

        lblName.text = Util.GetCommaScore(score);
        
        imgRank.gameObject.SetActive(false);
        lblRank.gameObject.SetActive(false);

        if (rank == -1)
        {
            lblRank.text = "?";
        }
        else
        {
            lblRank.text = rank.ToString();
        }

        // Ranks 1 to 3 show a medal sprite and keep the label hidden; any other rank, including
        // -1, gets "th" appended, so 7 shows "7th".
        if (rank == 1)
        {
            imgRank.gameObject.SetActive(true);
            imgRank.spriteName = "img_rank_01";
        }
        else if (rank == 2)
        {
            imgRank.gameObject.SetActive(true);
            imgRank.spriteName = "img_rank_02";
        }
        else if (rank == 3)
        {
            imgRank.gameObject.SetActive(true);
            imgRank.spriteName = "img_rank_03";
        }
        else
        {
            lblRank.gameObject.SetActive(true);
            lblRank.text += "th";
        }

        photoFace.gameObject.SetActive(true);
        // The photo is first set up with an empty URL, then set up again and downloaded from the
        // "/small" image URL only when the user has one.
        photoFace.init(string.Empty, 4.0f);
        if (!string.IsNullOrEmpty(gameUser.image_url))
        {
            photoFace.init(gameUser.image_url + "/small", 76.0f);
            photoFace.down(gameUser.image_url + "/small");
        }

        // The button stays disabled here; Update decides each frame whether to enable it.
        btnSendHeart.isEnabled = false;
        imgSendHeart.spriteName = "Btn_HeartNo";
    }

    
    void OnClickHeart(GameObject go)
    {
        if (UIMgr.instance.IsTopView(UI_VIEW.TUTORIAL))
            return;

        if (gameUser == null)
            return;

        string parentMsg = gameUser.userID + "|" + SendMessageType.SendHeart;
        // The popup gets "userID|SendHeart" and reports the pressed button to SendMessageNow.
        PopupManager.instance.OpenPopup("SendMessage", "None", string.Empty, string.Empty, parentMsg, SendMessageNow);
    }

    private void SendMessageNow(string btnResult)
    {
        // Only a "yes" result sends the mail, and the button is disabled at once until Update sees
        // no send time left.
        if (btnResult == "yes")
        {
            btnSendHeart.isEnabled = false;
            imgSendHeart.spriteName = "Btn_HeartNo";

            LormevexServer.instance.SendSendMail(gameUser.userID, 0, null);
        }
    }


    void OnClickShow(GameObject go)
    {
        if (UIMgr.instance.IsTopView(UI_VIEW.TUTORIAL))
            return;

        if (gameUser == null) return;
        // Nothing opens for the player's own row.
        if (gameUser.userID == GameData.localUser.userID) return;

        string msg2 = TextDatas.GetText(1000003);
        msg2 += " " + stageNumber.ToString();
        string parentMsg = gameUser.userID + "|" + msg2;
        UIMgr.instance.ShowPanel(UI_VIEW.POPUP_SEND_HEART, parentMsg, null);

    }


    void           Update()
    {
        if (gameUser == null)
            return;

        // Only another user with socialFlag 1 can have the button enabled; in the else branch only
        // the sprite changes and isEnabled is left as it was.
        if (gameUser.userID != GameData.localUser.userID && gameUser.socialFlag == 1)
        {
            _leftTick = GameData.GetSendHeartTime(gameUser.userID);
            if (_leftTick <= 0)
            {
                btnSendHeart.isEnabled = true;
                imgSendHeart.spriteName = "Btn_Heart";
            }
            else
            {
                btnSendHeart.isEnabled = false;
                imgSendHeart.spriteName = "Btn_HeartDis";
            }
        }
        else
        {
            imgSendHeart.spriteName = "Btn_HeartDis";
        }
    }
}
