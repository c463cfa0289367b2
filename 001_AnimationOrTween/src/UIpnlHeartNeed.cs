/*
 * Panel shown when the player needs hearts, offering three routes: asking friends for a heart,
 * inviting friends, or buying a full refill from the store entry "H_Full". Show refreshes the ask
 * button and the refill price. Each button handler first checks that this panel is the top view,
 * so a click on a covered panel is ignored, then hides the panel before acting. A purchase goes
 * through a confirmation popup whose answer reaches BuyHeartMax, which sends the buy request on
 * "yes". Update redraws the time left until the next heart every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Cookie;

public class UIpnlHeartNeed : UIPnlView
{
	public GameObject btnBack;
    public UIButton btnAskHeart;
    public UIButton btnInvite;
    public UIButton btnBuyHeartMax;
    public UILabel lblCost;
    public UILabel lblHeartLeftTime;
    public UILabel lblDesc;

    /// <summary>
    /// Seconds to the next heart and their split into minutes and seconds, recomputed every frame
    /// in Update.
    /// </summary>
    int _leftTick;
    int _leftHour;
    int _leftMin;
    int _leftSec;

    protected override void Awake()
    {
        base.Awake();

		// Each handler is removed before it is added, so running Awake again does not attach a
		// second copy that would fire twice per click.
		UIEventListener.Get(btnBack).onClick -= OnBack;
		UIEventListener.Get(btnBack).onClick += OnBack;

        UIEventListener.Get(btnAskHeart.gameObject).onClick -= OnClickAskHeart;
		UIEventListener.Get(btnAskHeart.gameObject).onClick += OnClickAskHeart;

        UIEventListener.Get(btnInvite.gameObject).onClick -= OnClickInvite;
		UIEventListener.Get(btnInvite.gameObject).onClick += OnClickInvite;

        UIEventListener.Get(btnBuyHeartMax.gameObject).onClick -= OnClickBuyHeartMax;
		UIEventListener.Get(btnBuyHeartMax.gameObject).onClick += OnClickBuyHeartMax;
    }

	public override void Show( string dataStr, Dictionary<string, string> options )
	{
        base.Show( dataStr, options );

		uiMgr.OnBackScreen();
        gameObject.SetActive(true);

        // Reset to enabled on every Show because the panel object is reused; a socialFlag of 0
        // then turns asking for hearts off.
        btnAskHeart.isEnabled = true;
        if (GameData.localUser.socialFlag == 0)
        {
            btnAskHeart.isEnabled = false;
        }

        // The label shows only the raw price number of "H_Full"; its currency is checked when
        // buying.
        StoreItemData storeItemData = StoreDatas.instance.GetStoreItem ("H_Full");
        lblCost.text = storeItemData.price.ToString();

        lblDesc.text = TextDatas.GetText(1050073);
    }

    public override void Hide()
    {
        base.Hide();
        OffPnlView ();
    }

    private void OnClickAskHeart(GameObject go)
    {
		if (uiMgr.IsTopView(viewType) == false) {
			return;
		}

		uiMgr.HidePanel(viewType);

        SoundManager.instance.Play(Sound.btn_click);

		// Guests are sent to LineManager's login lead instead, and the heart panel is not opened.
		if (GameData.guestLogin) {
			LineManager.instance.LeadLineLogin();
			return;
		}

        // requestMailType tells the heart panel to open as a request for lives.
        UIMgr.instance.requestMailType = "ReqLife";
        UIMgr.instance.ShowPanel(UI_VIEW.HEART);
    }

    private void OnClickInvite(GameObject go)
    {
		if (uiMgr.IsTopView(viewType) == false) {
			return;
		}

		uiMgr.HidePanel(viewType);

        SoundManager.instance.Play(Sound.btn_click);

		if (GameData.guestLogin) {
			LineManager.instance.LeadLineLogin();
			return;
		}

        UIMgr.instance.ShowPanel(UI_VIEW.FRIEND);
    }

    /// <summary>
    /// 하트풀충전 구입시도
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBuyHeartMax(GameObject go)
    {
        if (uiMgr.IsTopView(viewType) == false)
        {
            return;
        }

        uiMgr.HidePanel(viewType);

        SoundManager.instance.Play(Sound.btn_click);

        StoreItemData storeItemData = StoreDatas.instance.GetStoreItem("H_Full");
        PlayerInfo playerInfo = PlayerInfo.instance;

        // NotEnough
        if (storeItemData.priceType == "GOLD" && storeItemData.price > playerInfo.gold)
        {
            PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, TextDatas.GetText(1010064), UIMgr.instance.OpenShopGold);
            return;
        }
        if (storeItemData.priceType == "RUBY" && storeItemData.price > playerInfo.ruby)
        {
            PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, TextDatas.GetText(1010065), UIMgr.instance.OpenShopRuby);
            return;
        }

        // Buy
        string message = string.Empty;
        // Any price type other than "RUBY" gets the gold wording. If the text key is missing, the
        // message stays empty and the Replace calls leave it empty.
        if (storeItemData.priceType == "RUBY")
        {
            if (GameData.textDatas.ContainsKey("1100018"))
                message = GameData.textDatas["1100018"];
        }
        else
        {
            if(GameData.textDatas.ContainsKey("1100019"))
                message = GameData.textDatas["1100019"];
        }

        // The price goes into {count} as formatted by Util.GetCommaScore, and the item name goes
        // into {item}.
        message = message.Replace("{count}", Util.GetCommaScore(storeItemData.price));
        message = message.Replace("{item}", TextDatas.GetItemName(storeItemData.itemCode));

        PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, message, BuyHeartMax);
    }

    private void BuyHeartMax(string btnResult)
    {
        // Only the "yes" answer buys. The store entry is read again here rather than kept from the
        // click, and no result callback is passed.
        if (btnResult == "yes")
        {
            StoreItemData storeItemData = StoreDatas.instance.GetStoreItem("H_Full");
            LormevexServer.instance.SendBuyItem(storeItemData.itemCode, storeItemData.priceType, storeItemData.price, storeItemData.quentity, null);
        }
    }

	private void OnBack(GameObject go) 
	{
		if (uiMgr.IsTopView(viewType) == false) {
			return;
		}

		// Hides the fixed HEART_NEED view rather than viewType.
		SoundManager.instance.Play(Sound.btn_cancel);
        uiMgr.HidePanel(UI_VIEW.HEART_NEED);
	}

    void Update()
    {
        PlayerInfo playerInfo = PlayerInfo.instance;
        // A full heart count shows "FULL" and skips the countdown.
        if (playerInfo.heart >= playerInfo.maxHeartCount)
        {
			lblHeartLeftTime.text = "FULL";
            return;
        }
        _leftTick = GameData.getNextHeartTime();
        // A negative value leaves the label as it was.
        if (_leftTick >= 0)
        {
            lblHeartLeftTime.gameObject.SetActive(true);
            // With a negative heart count, the time is rounded up to whole minutes and shown in
            // coarse steps. For 1500 seconds, 1500/60 = 25, which is above 20, so the label reads
            // "30m". Above 60 minutes it reads "2h", above 30 "1h", above 10 "20m", and 10 or
            // fewer show the exact minutes.
            if (playerInfo.heart < 0)
            {
                _leftMin = Mathf.CeilToInt(_leftTick / 60.0f);
                if (_leftMin > 60)
                {
                    lblHeartLeftTime.text = string.Format("{0}h", 2);
                }
                else if (_leftMin > 30)
                {
                    lblHeartLeftTime.text = string.Format("{0}h", 1);
                }
                else if (_leftMin > 20)
                {
                    lblHeartLeftTime.text = string.Format("{0}m", 30);
                }
                else if (_leftMin > 10)
                {
                    lblHeartLeftTime.text = string.Format("{0}m", 20);
                }
                else
                {
                    lblHeartLeftTime.text = string.Format("{0}m", _leftMin);
                }
            }
            else
            {
                // Otherwise the time is shown as mm:ss: 125 seconds gives 2 minutes 5 seconds,
                // "02:05".
                _leftSec = _leftTick % 60;
                _leftMin = _leftTick / 60;
                lblHeartLeftTime.text = string.Format("{0:D2}:{1:D2}", _leftMin, _leftSec);
            }
        }
    }
}
