/*
 * A panel that shows how many of three tickets an episode unlock has collected and offers ways to
 * fill the rest: buying, asking friends, or gacha. Show and the OpenEpisodeStage message both run
 * SetInfo and then SetTicket. SetInfo picks the layout, counts the global tickets and calls
 * SetUnlockPirce, which fixes the price from the number of filled slots. When an unlock animation
 * is pending, SetTicket starts the PlayMaker FSM. OnFSMEvent then reveals slots one by one, and on
 * "end" it closes the panel and broadcasts EpisodeOpen. Otherwise the three slots are filled at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIpnlTicketNeed : UIPnlView
{
	public UIButton btnBack;
	public UILabel lblTicketCount;
	public GameObject pnlTicket;
	public GameObject pnlFriendGacha;
	public GameObject pnlBottom;
	public GameObject pnlTicketInfo;
	public UILabel lblTicketInfo;
	public UIButton btnBuy;
	public UIButton btnFriend;
	public UIButton btnFriendGacha;
	public UILabel lblCost;
	public UILabel lblEpisodeTicket;
	public UILabel lblGetTicket;

	/// <summary>
	/// episodeNumber is set by SetInfo and read by every later method. ticketCount is recomputed in
	/// SetUnlockPirce and later used by OnClickBuy for the remaining-ticket text.
	/// </summary>
	int episodeNumber = 0;
	int G_ticketCount = 0;
	int F_ticketCount = 0;

	StoreItemData unlockItemData;

	/// <summary>
	/// The two arrays are parallel: slot i shows its ticket image in imgTickets[i] and a friend
	/// photo in photoFaces[i], for three slots in total.
	/// </summary>
	public UISprite[] imgTickets = new UISprite[3];
	public PhotoDownLoader[] photoFaces = new PhotoDownLoader[3];

	public PlayMakerFSM fsmTicket;
	int ticketCount = 0;
	
	protected override void Awake()
	{
		base.Awake ();

		UIEventListener.Get(btnBack.gameObject).onClick -= OnClickBack;
		UIEventListener.Get(btnBack.gameObject).onClick += OnClickBack;
		UIEventListener.Get(btnBuy.gameObject).onClick -= OnClickBuy;
		UIEventListener.Get(btnBuy.gameObject).onClick += OnClickBuy;
		UIEventListener.Get(btnFriend.gameObject).onClick -= OnClickFriend;
		UIEventListener.Get(btnFriend.gameObject).onClick += OnClickFriend;
		UIEventListener.Get(btnFriendGacha.gameObject).onClick -= OnClickFriendGacha;
		UIEventListener.Get(btnFriendGacha.gameObject).onClick += OnClickFriendGacha;
	}

	void Start()
	{
        // Lets other code open this panel for an episode by its number; the int is turned into a
        // string because SetInfo takes the same data string as Show.
        Messenger.AddListener<int>("OpenEpisodeStage", OpenEpisodeStage);

		lblEpisodeTicket.text = TextDatas.GetText(1050054);
		lblGetTicket.text = TextDatas.GetText(1000071);
        lblTicketInfo.text = TextDatas.GetText(1020068);
    }

    void OpenEpisodeStage(int openEpisode)
    {
        SetInfo(openEpisode.ToString());
        SetTicket();
    }

    void SetInfo(string data)
    {
        episodeNumber = int.Parse(data);
		PlayerInfo playerInfo = PlayerInfo.instance;

		btnBack.gameObject.SetActive (true);
		btnFriend.isEnabled = true;
		if (GameData.localUser.socialFlag == 0)
		{
			btnFriend.isEnabled = false;
		}

		// Each block below overrides the layout set before it, so the last matching condition
		// wins. For example, with currStage 10 and no score on stage 15, the panel sits at y 120
		// with gacha disabled. If three or more friends are already listed, the ticket info is
		// hidden too.
		pnlTicket.transform.localPosition = new Vector3 (0, 193, 0);
		pnlBottom.gameObject.SetActive (true);
		pnlTicketInfo.gameObject.SetActive (true);
		pnlFriendGacha.gameObject.SetActive (false);

		// An episode ahead of the current stage, or the current stage with no best score, offers
		// friend gacha in place of the bottom buttons.
		if (playerInfo.currStage < episodeNumber)
		{
			pnlTicket.transform.localPosition = new Vector3 (0, 160, 0);
			pnlBottom.gameObject.SetActive (false);
			pnlFriendGacha.gameObject.SetActive (true);
			btnFriendGacha.isEnabled = true;
		}
		else if (playerInfo.currStage == episodeNumber)
		{
			StageResult stageResult = playerInfo.GetStageResult (episodeNumber);
			if (stageResult == null || stageResult.bestScore == 0)
			{
				pnlTicket.transform.localPosition = new Vector3 (0, 160, 0);
				pnlBottom.gameObject.SetActive (false);
				pnlFriendGacha.gameObject.SetActive (true);
				btnFriendGacha.isEnabled = true;
			}
		}

		EpisodeData episodeData = null;
        if (playerInfo.episodeDatas.ContainsKey(episodeNumber))
        {
            episodeData = playerInfo.episodeDatas[episodeNumber];
        }

		if (playerInfo.currStage <= 15)
		{
			StageResult stageResult = playerInfo.GetStageResult (15);
			if (stageResult == null || stageResult.bestScore == 0)
			{
				pnlTicket.transform.localPosition = new Vector3 (0, 120, 0);
				pnlBottom.gameObject.SetActive (false);
				pnlFriendGacha.gameObject.SetActive (true);
				btnFriendGacha.isEnabled = false;
			}
		}

		if (episodeData != null && episodeData.friends.Count >= 3)
		{
			pnlTicket.transform.localPosition = new Vector3 (0, 120, 0);
			pnlBottom.gameObject.SetActive (false);
			pnlTicketInfo.gameObject.SetActive (false);
			pnlFriendGacha.gameObject.SetActive (true);
			btnFriendGacha.isEnabled = false;
		}

        G_ticketCount = 0;
        // The label only updates when the player owns T_Global items. With an unlock animation
        // pending, tickets already placed in the slots are added back so the FSM can count down.
        // For example, quantity 2 with friends [T_Global, userA, T_Global] shows 4, and ticket_01
        // and ticket_03 bring it back to 2.
        if (StoreDatas.instance.myItemDic.ContainsKey("T_Global"))
        {
            G_ticketCount = StoreDatas.instance.myItemDic["T_Global"].quentity;

            if (episodeData != null && episodeData.unlockType != 0 && episodeData.unlockAnimation)
            {
                btnBack.gameObject.SetActive(false);
                for (int i = 0; i < episodeData.friends.Count; i++)
                {
                    if (episodeData.friends[i] == "T_Global")
                    {
                        G_ticketCount++;
                    }
                }
            }

            lblTicketCount.text = G_ticketCount.ToString();
        }//티켓카운트

        SetUnlockPirce();
    }//Open하기

    void SetTicket()
    {
        PlayerInfo playerInfo = PlayerInfo.instance;

        // All slots are hidden first so that entries left over from an earlier episode don't
        // remain visible.
        pnlTicket.transform.localScale = Vector3.one;

        for (int i = 0; i < imgTickets.Length; i++)
        {
            imgTickets[i].gameObject.SetActive(false);
            photoFaces[i].gameObject.SetActive(false);
        }

        fsmTicket.enabled = false;

        if (playerInfo.episodeDatas.ContainsKey(episodeNumber))
        {
            EpisodeData episodeData = playerInfo.episodeDatas[episodeNumber];
            if (episodeData.unlockType != 0 && episodeData.unlockAnimation)
            {
                // Turning the FSM off and then on again starts the ticket animation anew; the
                // slots are then revealed from OnFSMEvent, not from the loop below.
                fsmTicket.enabled = false;
                fsmTicket.enabled = true;
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    SetTicketInfo(i);
                }
            }
        }
    }

    void SetTicketInfo(int index)
    {
        PlayerInfo playerInfo = PlayerInfo.instance;
        if (playerInfo.episodeDatas.ContainsKey(episodeNumber))
        {
            EpisodeData episodeData = playerInfo.episodeDatas[episodeNumber];
            // A slot index beyond the friends list stays hidden. A T_Global entry shows only the
            // ticket image. Any other entry also shows a photo, but only if the user is found and
            // has an image URL, downloaded at size 75.
            if (episodeData.friends.Count > index)
            {
                string userID = episodeData.friends[index];

                if (userID == "T_Global")
                {
                    imgTickets[index].gameObject.SetActive(true);
                }
                else
                {
                    imgTickets[index].gameObject.SetActive(true);

                    lormevex.GameUser user = GameData.getGameUser(userID);
                    if (user != null)
                    {
                        if (!string.IsNullOrEmpty(user.image_url))
                        {
                            photoFaces[index].gameObject.SetActive(true);
                            photoFaces[index].init(user.image_url, 75f);
                            photoFaces[index].down(user.image_url);
                        }
                        else
                        {
                            photoFaces[index].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }//티켓셋팅


    void SetUnlockPirce()
    {
        // 99999 marks that no price was found; it remains when the slots are already full or the
        // store item is missing, and the label then shows "-".
        int itemCost = 99999;

		ticketCount = 0;
		if (PlayerInfo.instance.episodeDatas.ContainsKey(episodeNumber))
        {
            EpisodeData episodeData = PlayerInfo.instance.episodeDatas[episodeNumber];
			for (int i = 0; i < episodeData.friends.Count; i++)
            {
				if (episodeData.friends[i] != string.Empty)
                {
                    ticketCount++;
                }
            }
        }

        unlockItemData = null;
        // Fewer filled slots pick a bigger unlock item: 0 filled gives E_Unlock3, 1 gives
        // E_Unlock2, 2 gives E_Unlock1. With 3 or more, unlockItemData stays null and OnClickBuy
        // does nothing.
        if (ticketCount == 0)
        {
            unlockItemData = StoreDatas.instance.GetStoreItem("E_Unlock3");
        }
        else if (ticketCount == 1)
        {
            unlockItemData = StoreDatas.instance.GetStoreItem("E_Unlock2");
        }
        else if (ticketCount == 2)
        {
            unlockItemData = StoreDatas.instance.GetStoreItem("E_Unlock1");
        }

		if (unlockItemData != null)
        {
            itemCost = unlockItemData.price;
        }

        if (itemCost == 99999)
        {
            lblCost.text = "-";
        }
        else
        {
            lblCost.text = itemCost.ToString();
        }
    }

    void OnFSMEvent(string eventName)
    {
        PlayerInfo playerInfo = PlayerInfo.instance;
        // Each ticket event handles its own slot: when that entry is T_Global, the shown global
        // count drops by one before the slot is revealed.
        if (eventName == "ticket_01")
        {
            if (playerInfo.episodeDatas.ContainsKey(episodeNumber)) {
                EpisodeData episodeData = playerInfo.episodeDatas[episodeNumber];
                if (episodeData.friends != null && episodeData.friends.Count > 0 && episodeData.friends[0] == "T_Global")
                {
                    G_ticketCount--;
                    lblTicketCount.text = G_ticketCount.ToString();
                }
            }
            SetTicketInfo(0);
        }
        else if (eventName == "ticket_02")
        {
            if (playerInfo.episodeDatas.ContainsKey(episodeNumber))
            {
                EpisodeData episodeData = playerInfo.episodeDatas[episodeNumber];
                if (episodeData.friends != null && episodeData.friends.Count > 1 && episodeData.friends[1] == "T_Global")
                {
                    G_ticketCount--;
                    lblTicketCount.text = G_ticketCount.ToString();
                }
            }
            SetTicketInfo(1);
        }
        else if (eventName == "ticket_03")
        {
            if (playerInfo.episodeDatas.ContainsKey(episodeNumber))
            {
                EpisodeData episodeData = playerInfo.episodeDatas[episodeNumber];
                if (episodeData.friends != null && episodeData.friends.Count > 2 && episodeData.friends[2] == "T_Global")
                {
                    G_ticketCount--;
                    lblTicketCount.text = G_ticketCount.ToString();
                }
            }
            SetTicketInfo(2);
        }

        // The FSM's end event closes the panel and tells listeners the episode is open.
        if (eventName == "end")
        {
            uiMgr.HidePanel(viewType);
            Messenger.Broadcast("EpisodeOpen");
        }
    }

    //-------------------------------------------------------------------------------------------------
    public override void Show (string dataStr, Dictionary<string, string> options)
	{
		base.Show(dataStr, options);
		uiMgr.OnBackScreen ();
		gameObject.SetActive (true);
        SetInfo (dataStr);
        SetTicket();
	}

	public override void Hide()
	{
		base.Hide();
		OffPnlView();
	}

	private void OnClickBack(GameObject go)
	{
		if( !uiMgr.IsTopView(viewType) )
		{
			return;
		}
		uiMgr.HidePanel (viewType);
	}

	private void OnClickBuy(GameObject go)
	{
		if( !uiMgr.IsTopView(viewType) )
		{
			return;
		}
		SoundManager.instance.Play(Sound.btn_click);
		if (unlockItemData == null)
		{
			return;
		}

		PlayerInfo playerInfo = PlayerInfo.instance;

		// When gold or ruby runs short, a YesNo popup leads to the matching shop, and no purchase
		// is offered.
		if (unlockItemData.priceType == "GOLD" && unlockItemData.price > playerInfo.gold)
		{
            PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, TextDatas.GetText(1010064), UIMgr.instance.OpenShopGold);
            return;
		}
		else if (unlockItemData.priceType == "RUBY" && unlockItemData.price > playerInfo.ruby)
		{
            PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, TextDatas.GetText(1010065), UIMgr.instance.OpenShopRuby);
            return;
		}

		string strText = string.Empty;
		if (unlockItemData.priceType == "RUBY")
		{
			if (GameData.textDatas.ContainsKey("1100008"))
			{
				strText = GameData.textDatas["1100008"];
			}
		}
		else
		{
			if (GameData.textDatas.ContainsKey("1100009"))
			{
				strText = GameData.textDatas["1100009"];
			}
		}

		// The placeholders take the comma-formatted price, the slots still missing (3 -
		// ticketCount, so 2 when one is filled) and the item name. A missing text entry leaves
		// strText empty.
		strText = strText.Replace ("{count}", Util.GetCommaScore (unlockItemData.price));
		strText = strText.Replace ("{count2}", Util.GetCommaScore (3 - ticketCount));
        strText = strText.Replace ("{item}", TextDatas.GetItemName(unlockItemData.itemCode, false));
		
        PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, strText, BuyItemNow);

	}

    void BuyItemNow(string btnResult)
    {
        if (btnResult == "yes")
        {
            // The purchase is sent with the unlock item's code, price type, price and quantity,
            // and no callback.
            LormevexServer.instance.SendBuyItem(unlockItemData.itemCode, unlockItemData.priceType, unlockItemData.price, unlockItemData.quentity, null);
        }
    }

	private void OnClickFriend(GameObject go)
	{
		if( !uiMgr.IsTopView(viewType) )
		{
			return;
		}
		SoundManager.instance.Play(Sound.btn_click);
		// A guest is sent to the LINE login first; otherwise the heart panel opens with
		// requestMailType set to ReqTicket.
		if (GameData.guestLogin)
		{
			LineManager.instance.LeadLineLogin ();
			return;
		}
		UIMgr.instance.requestMailType = "ReqTicket";
		UIMgr.instance.ShowPanel(UI_VIEW.HEART, null, null);
	}

	private void OnClickFriendGacha(GameObject go)
	{
		if( !uiMgr.IsTopView(viewType) )
		{
			return;
		}
		SoundManager.instance.Play(Sound.btn_click);
        // This panel closes before the gacha panel opens, so the gacha panel is not stacked on top
        // of it.
        uiMgr.HidePanel(viewType);
        UIMgr.instance.ShowPanel(UI_VIEW.GACHA_MAIN, null, null);
	}
}
