/*
 * Shows the player's heart, gold and ruby counts from PlayerInfo, plus a countdown to the next
 * heart. Start wires the three plus buttons to open the shop on a matching tab and subscribes
 * refreshInfo to the "RefreshMoneyInfo" message. OnEnable refreshes the labels each time the
 * object is shown, and Update rebuilds the heart timer every frame from GameData.getNextHeartTime.
 */
using UnityEngine;

public class MyMoneyInfo : MonoBehaviour{

    public UILabel lblHeart;
    public UILabel lblGold;
    public UILabel lblRuby;

    public UILabel lblHeartLeftTime;

    public GameObject btnHeartPlus;
    public GameObject btnGlodPlus;
    public GameObject btnRuby;

    private int _leftTick;
    private int _leftHour;
    private int _leftMin;
    private int _leftSec;
	// Use this for initialization
	void Start () {
        // Removing each handler before adding it keeps a button from holding two copies of the
        // same handler.
        UIEventListener.Get(btnHeartPlus).onClick -= OnHeartPlus;
        UIEventListener.Get(btnHeartPlus).onClick += OnHeartPlus;
        UIEventListener.Get(btnGlodPlus).onClick -= OnGoldPlus;
        UIEventListener.Get(btnGlodPlus).onClick += OnGoldPlus;
        UIEventListener.Get(btnRuby).onClick -= OnRubyPlus;
        UIEventListener.Get(btnRuby).onClick += OnRubyPlus;

        Messenger.AddListener("RefreshMoneyInfo", refreshInfo);
	}
	void OnEnable() {
        refreshInfo();
    }
    void refreshInfo() {
        PlayerInfo pf = PlayerInfo.instance;
        // A negative heart count shows the maximum count instead of a number; Update treats the
        // same case with a coarser timer.
        if (pf.heart < 0) {
            lblHeart.text = pf.maxHeartCount.ToString();
        } else {
            lblHeart.text = Util.GetCommaScore(pf.heart);
        }
        lblGold.text = Util.GetCommaScore(pf.gold);
        lblRuby.text = Util.GetCommaScore(pf.ruby);
    }

    void OnHeartPlus(GameObject go) {
        SoundManager.instance.Play(Sound.btn_click);
        UIMgr.instance.ShowPanel(UI_VIEW.SHOP, null, null);
        // The view is fetched after ShowPanel, and the cast expects the SHOP view to be a
        // UIPnlShop.
        UIPnlShop pnl = (UIPnlShop)UIMgr.instance.GetpnlView(UI_VIEW.SHOP);
        pnl.tabHeart.value = true;
    }
    void OnGoldPlus(GameObject go)
    {
        SoundManager.instance.Play(Sound.btn_click);
        UIMgr.instance.ShowPanel(UI_VIEW.SHOP, null, null);
        UIPnlShop pnl = (UIPnlShop)UIMgr.instance.GetpnlView(UI_VIEW.SHOP);
        pnl.tabGold.value = true;
    }
    void OnRubyPlus(GameObject go) 
    {
        SoundManager.instance.Play(Sound.btn_click);
        UIMgr.instance.ShowPanel(UI_VIEW.SHOP, null, null);
        UIPnlShop pnl = (UIPnlShop)UIMgr.instance.GetpnlView(UI_VIEW.SHOP);
        pnl.tabRuby.value = true;
    }
	
	// Update is called once per frame
	void Update () {
        PlayerInfo pf = PlayerInfo.instance;
        // At or above the maximum the label reads FULL and no timer is computed.
        if (pf.heart >= pf.maxHeartCount) {
            lblHeartLeftTime.text = "FULL";
            return;
        }
        _leftTick = GameData.getNextHeartTime();
        // A negative tick leaves the label as it was.
        if (_leftTick >= 0)
        {
            lblHeartLeftTime.gameObject.SetActive(true);
            if (pf.heart < 0)
            {
                // Minutes round up and are shown in steps: 125 s gives 3 so "3m", 1500 s gives 25
                // so "30m", 3700 s gives 62 so "2h".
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
                // Seconds split into minutes and seconds: 125 gives "02:05".
                _leftSec = _leftTick % 60;
                _leftMin = _leftTick / 60;
                lblHeartLeftTime.text = string.Format("{0:D2}:{1:D2}", _leftMin, _leftSec);
            }
        }
	}
}
