/*
 * Fills one friend row for heart or ticket mail and keeps its send button in step with per-friend
 * cooldowns. setData looks the friend up in GameData.appFriends. When the friend is found,
 * SetItemInfo draws the nickname, equipped character heads, stage number, photo and the icons for
 * the current UIMgr.requestMailType ("SentLife", "ReqLife" or "ReqTicket"). Clicking opens a
 * SendMessage popup, and a "yes" sends the matching mail type to the server. Update then runs
 * every frame, disabling the button and showing the remaining time while that mode's cooldown is
 * above zero.
 */
using System;
using UnityEngine;

public class UIHeartItem : UIListGridItemBase
{
    public UILabel lblNick;
    public UILabel lblLeftTime;
    public UISprite imgIcon;
    public UISprite imgSmallIcon;
    public UIButton btnSend;
    public UISprite imgSend;
    public UISprite imgSendDis;
    public PhotoDownLoader photoFace;
    public UILabel lblStageNumber;
    public UISprite[] imgCharacters = new UISprite[4];

    private lormevex.GameUser gameUser;
    /// <summary>
    /// Remaining cooldown, read from GameData each frame in Update; zero or less means the button
    /// is usable.
    /// </summary>
    private int _leftTick;
    private int _leftHour, _leftMin, _leftSec;
    private string TIME_HOUR_MIN    = "{0}h {1}m";
    private string TIME_MIN_SEC     = "{0}m {1}s";
    private string TIME_HOUR        = "{0}h";
    private string TIME_MIN         = "{0}m";
    private string TIME_SEC         = "{0}s";

    void Start()
    {
        LanguageManager.instance.ChangeAtlasByLanuage(gameObject);
    }

    /// <summary>
    /// gameUser stays null when the ID is not in appFriends, and SetItemInfo is then skipped.
    /// </summary>
    public override void setData(System.Object obj)
    {
        gameUser = null;

        string id = (string)obj;

        if (GameData.appFriends.ContainsKey(id))
        {
            gameUser = GameData.appFriends[id];
        }

        if (gameUser != null)
        {
            SetItemInfo();
        }
    }

    private void SetItemInfo()
    {
        lblNick.text                = Util.GetShortName(gameUser.nickname, 18);
        // All head icons are hidden first, so slots past the friend's equipped count, and slots
        // with empty entries, stay hidden.
        for (int i = 0; i < imgCharacters.Length; i++)
        {
            imgCharacters[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < gameUser.equipCharacters.Count; i++)
        {
            // Each entry is expected as "type_costume", e.g. "A_2": the part before '_' maps to a
            // type ID and the part after is parsed as the costume number, so a non-integer second
            // part makes Int32.Parse throw.
            string attr = gameUser.equipCharacters[i];
            if (string.IsNullOrEmpty(attr))
            {
                continue;
            }
            // The icon index follows the entry index, so an empty entry leaves a gap instead of
            // shifting later icons left.
            imgCharacters[i].gameObject.SetActive(true);
            string[] arAttr         = attr.Split('_');
            int typeId              = CharacterDefine.GetCharacterTypeId(arAttr[0]);
            int costumeId           = Int32.Parse(arAttr[1]);
            imgCharacters[i].spriteName = CharacterDefine.IconHeadImage(typeId, costumeId);
        }
        
        
        // Picks the icon type: SentLife shows HeartRequest, ReqLife shows HeartReceive and
        // ReqTicket shows TicketRequest; any other mode keeps HeartReceive.
        MailType mailType           = MailType.HeartReceive;
        if (UIMgr.instance.requestMailType == "SentLife")
        {
            mailType                = MailType.HeartRequest;
        }
        else if (UIMgr.instance.requestMailType == "ReqLife")
        {
            mailType                = MailType.HeartReceive;
        }
		else if (UIMgr.instance.requestMailType == "ReqTicket")
		{
			mailType                = MailType.TicketRequest;
		}

        // The enum name keys both sprites, e.g. TicketRequest looks up "TicketRequest" and
        // "MailSend_TicketRequest" in ImageNameData.
        string mailTypeName         = System.Enum.GetName(typeof(MailType), mailType);
        imgSmallIcon.spriteName     = ImageNameData.GetImage( mailTypeName );
		Debug.Log("test SetItemInfo "+string.Format("MailSend_{0}",mailTypeName));
		imgSend.spriteName     		= ImageNameData.GetImage(string.Format("MailSend_{0}",mailTypeName));
		btnSend.isEnabled           = true;

        // socialFlag 0 disables sending, and Update returns early for such users, so the button
        // stays off.
        if (gameUser.socialFlag == 0)
        {
            btnSend.isEnabled = false;
        }

        // The timer is hidden here; Update shows it again while a cooldown is running.
        lblLeftTime.gameObject.SetActive(false);

        photoFace.init(string.Empty, 4.0f);
        if (!string.IsNullOrEmpty(gameUser.image_url))
        {
            photoFace.init(gameUser.image_url + "/small", 76);
        }

        lblStageNumber.text = gameUser.stageNumber.ToString();
    }

    private void OnClickHeart(GameObject go)
    {
        SoundManager.instance.Play(Sound.btn_click);
        // Guest players are sent to the login flow instead, and no popup opens.
        if (GameData.guestLogin == true)
        {
            LineManager.instance.LeadLineLogin();
            return;
        }

        if (UIMgr.instance.requestMailType == "SentLife")
        {
            // The popup receives the user ID and message type joined by '|', and calls
            // SendMessageNow with the pressed button.
            string strParam = gameUser.userID + "|" + SendMessageType.SendHeart;
            PopupManager.instance.OpenPopup("SendMessage", "None", string.Empty, string.Empty, strParam, SendMessageNow);
        }
        else if (UIMgr.instance.requestMailType == "ReqLife")
        {
            string strParam = gameUser.userID + "|" + SendMessageType.RequestHeart;
            PopupManager.instance.OpenPopup("SendMessage", "None", string.Empty, string.Empty, strParam, SendMessageNow);
        }
		else if (UIMgr.instance.requestMailType == "ReqTicket")
		{
			string strParam = gameUser.userID + "|" + SendMessageType.RequestTicket;
			PopupManager.instance.OpenPopup("SendMessage", "None", string.Empty, string.Empty, strParam, SendMessageNow);
		}
    }

    private void SendMessageNow(string btnResult)
    {
        // Only a "yes" sends anything; the mode is read again here, so the mode at answer time
        // picks the mail type.
        if (btnResult == "yes")
        {
            if (UIMgr.instance.requestMailType == "SentLife")
            {
                // SentLife gives the friend a heart (HeartReceive); ReqLife asks for one
                // (HeartRequest).
                LormevexServer.instance.SendSendMail( gameUser.userID, (int)MailType.HeartReceive, null );
            }
            else if (UIMgr.instance.requestMailType == "ReqLife")
            {
                LormevexServer.instance.SendSendMail( gameUser.userID, (int)MailType.HeartRequest, null );
            }
			else if (UIMgr.instance.requestMailType == "ReqTicket")
			{
				LormevexServer.instance.SendSendMail( gameUser.userID, (int)MailType.TicketRequest, null );
			}

        }
    }

    protected override void initAwake()
    {
        // Removing the handler before adding it keeps exactly one subscription if initAwake runs
        // more than once.
        UIEventListener.Get(btnSend.gameObject).onClick     -= this.OnClickHeart;
        UIEventListener.Get(btnSend.gameObject).onClick     += this.OnClickHeart;
    }

    public override void setPhotoLoad()
    {
        if (!string.IsNullOrEmpty(gameUser.image_url))
        {
            photoFace.down(gameUser.image_url + "/small");
        }
    }

    private void Update()
    {
        // Nothing runs until setData has found the friend, and nothing runs for users who cannot
        // receive mail.
        if (gameUser == null) return;
        if (gameUser.socialFlag == 0) return;

        // The local user's own row never shows a cooldown.
        if (gameUser.userID != GameData.localUser.userID)
        {
            // Starts with the send-heart cooldown and replaces it for ReqLife or ReqTicket, so any
            // other mode uses the send-heart time.
            _leftTick = GameData.GetSendHeartTime(gameUser.userID);
            if (UIMgr.instance.requestMailType == "ReqLife")
            {
                _leftTick = GameData.GetRequestHeartTime(gameUser.userID);
            }
			else if (UIMgr.instance.requestMailType == "ReqTicket")
			{
				_leftTick = GameData.GetRequestTicketTime(gameUser.userID);
			}

            if (_leftTick > 0)
            {
                lblLeftTime.gameObject.SetActive(true);
                btnSend.isEnabled       = false;
                _leftHour               = Util.getHourBySec(_leftTick);
                _leftMin                = Util.getMinuteBySec(_leftTick);
                _leftSec                = Util.getSecondBySec(_leftTick);

                // Only the largest nonzero unit is shown: an hour part of 1 gives "1h" whatever
                // the minutes are, hour 0 with minute 5 gives "5m", otherwise seconds such as
                // "42s".
                if (_leftHour > 0)
                {
                    lblLeftTime.text    = string.Format(TIME_HOUR, _leftHour);
                }
                else if (_leftMin > 0)
                {
                    lblLeftTime.text    = string.Format(TIME_MIN, _leftMin);
                }
                else
                {
                    lblLeftTime.text    = string.Format(TIME_SEC, _leftSec);
                }
            }
            else
            {
                // Once the cooldown is over, the timer is hidden and the button is re-enabled
                // every frame until a new cooldown starts.
                lblLeftTime.gameObject.SetActive(false);
                btnSend.isEnabled       = true;
            }
        }
    }
}
