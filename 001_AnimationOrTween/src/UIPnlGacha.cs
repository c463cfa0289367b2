/*
 * Drives a gacha (random box) shop screen. It shows a scrolling list of box codes, a detail view
 * for the focused box, a purchase confirmation, and the box-opening and reward-reveal sequence.
 * Show builds a '|' separated code string, which refreshData and draw split into itemDatas for the
 * grid. The scroll view reports the focused index back to UpdateCurrentItemIndex, which prices,
 * describes and locks that box. A purchase runs OnClickAccept, then the BuyItem checks, then a
 * confirmation popup, then BuyItemNow sends the request; the panel reacts to the result through
 * its BUY_ITEM_RANDOMBOX listener. OnBuyRandomBoxSuccess fills the shared earnRandomItem and
 * starts a chain of animation events, FSM events, Invoke timers and coroutines that ends in
 * OpenGetItemPopup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Relies on UIPnlView for uiMgr, viewType, the Show/Hide pair and OffPnlView; the references used
/// below are dereferenced without null checks wherever they are used.
/// </summary>
public class UIPnlGacha : UIPnlView { // class start
    public UIButton btnBack;
    public UIButton btnBuy;
    public UISprite imgLock;
    public UISprite imgCommingSoon;
    public UIButton btnPnlGachoItemBack;
    public GameObject backScene;
    public GameObject pnlBtn;
    public GameObject backScreen;
    
    /// <summary>
    /// psExplo plays when the box opens and psStart follows it. psEnd plays during the reveal in
    /// _changeBoxToItem, which also stops the other two.
    /// </summary>
    public ParticleSystem psExplo;
    public ParticleSystem psStart;
    public ParticleSystem psEnd;
    
    public UIButton btnEndGacha;
    
    public ToolTip toolTipStar;
    public ToolTip toolTipLock;
    
    /// <summary>
    /// Index into itemDatas of the box the scroll view is centered on. It is reset to 0 on Show and
    /// whenever CheckRandomBoxComplete rebuilds the list, and it is read by the purchase and
    /// animation steps, so it must stay inside itemDatas' range.
    /// </summary>
    private int currentItemIndex = 0;

    // 구매가능한 랜덤 박스 아이템 코드들
    private string itemCodes="";
    public GameObject pnlGachaDesc;
    public UILabel lblGachaDesc;
    public UISprite imgSeries;
    public UIMyGachaInfo myGachaInfo;
    
    /// <summary>
    /// Shown by UpdateCurrentItemIndex over locked boxes; its active state also decides whether
    /// ShowPnlGachaItemDisplay enables the accept button.
    /// </summary>
    public UIPnlGachaLockInfo pnlGachaLockInfo;
    public UIPnlGachaBadgeCompleteInfo pnlGachaBadgeCompleteInfo;

    /// <summary>
    /// Cleared in BuyItemNow before each request. It is raised by a BADGE_CHAR reward or in
    /// AddRandomBoxData, and read by the imgGetBadge animation event and by OpenGetItemPopup.
    /// </summary>
    bool isBadgeComplete = false;
    public UISprite imgGetItemTitle;
    public UISprite imgGetItemBubble;
    public UISprite imgGetBadgeTitle;
    public UISprite imgGetBadgeBubble;
    
    public UIButton btnAccept;
    public UISprite imgAccept;
    /// <summary>
    /// Reset to true on every Show and set to false the first time UpdateCurrentItemIndex meets a
    /// box whose star requirement is not met, so that branch runs once per opening.
    /// </summary>
    bool showToolTipStar = true;
    
    /// <summary>
    /// Detail panel for one box; its lockPanel, locked in BuyItemNow, keeps HidePnlGachaItemDisplay
    /// from closing it during a purchase.
    /// </summary>
    public UIPnlGachaItemDisplay pnlGachaItemDisplay;
    public GameObject backScreenGachaItemDisplay;
    
    public GameObject pnlGachaAnimation;
    public GameObject gachaCharacterAni;
    public UISprite imgBoxClose;
    public UISprite imgBoxOpen;
    
    public GameObject imgFriendBoxClose;
    public GameObject imgFriendBoxOpen;

    
    public GameObject pnlGetItem;
    public UISprite imgGetChar;
    
    public UISprite imgGetItem;
    public UISprite imgGetGacha;
    public UILabel lblGetItemName;

    public GameObject pnlGetBadge;
    public UISprite imgGetBadge;
    public UILabel lblGetBadgeName;
    public UISprite imgLight;
    
    public GameObject myMoneyInfo;
	public GameObject pnlNeedStar;
	public UISprite imgNeedStar;
	public UILabel		lblNeedStar;
    
    /// <summary>
    /// Snapshots taken in _startGachaAnimation before the light, money and star widgets are
    /// animated; _changeBoxToItem writes them back so the next purchase starts from the same
    /// layout.
    /// </summary>
    Vector3 pos_imgLight;
    Vector3 scale_imgLight;
    
    Vector3 pos_myMoneyInfo;
    
    Vector3 pos_pnlNeedStar;
    
    /// <summary>
    /// Single reward record reused across purchases. OnBuyRandomBoxSuccess writes only the fields a
    /// reward type needs, so a GOLD reward leaves charId and itemCode from the previous reward in
    /// place; the reveal, popups and badge flow all read it.
    /// </summary>
    RandomBoxData earnRandomItem = new RandomBoxData();
    
    /// <summary>
    /// Code of the box whose series the latest purchase completed, or empty. It is set in
    /// CheckRandomBoxComplete and read by OpenGetItemPopup for the extra completion popup.
    /// </summary>
    string randomBoxCharComplete = string.Empty;
    
    /// <summary>
    /// Box codes in list order, rebuilt from itemCodes by refreshData; itemDatas_obj holds the same
    /// strings as object for listGrid.setData.
    /// </summary>
    List<string> itemDatas = new List<string> ();
    List<object> itemDatas_obj = new List<object>();
    /// <summary>
    /// PlayMaker state machine for the friend box; it reports back through OnFSMEvent.
    /// </summary>
    public PlayMakerFSM		fsmFriendBox;
    
    public UIPnlBadgeComplete pnlBadgeComplete;
    
    public BoxScrollView	scrollView;
    public BoxGrid			listGrid;
    
    /// <summary>
    /// Each click handler is removed before it is added, so a button keeps exactly one subscription
    /// even if this runs more than once.
    /// </summary>
    protected override void Awake(){ //func start
        base.Awake();
        
        UIEventListener.Get(btnBack.gameObject).onClick -= OnClickBack;
        UIEventListener.Get(btnBack.gameObject).onClick += OnClickBack;
        
        UIEventListener.Get(btnBuy.gameObject).onClick -= OnClickBuy;
        UIEventListener.Get(btnBuy.gameObject).onClick += OnClickBuy;
        
        UIEventListener.Get(btnAccept.gameObject).onClick -= OnClickAccept;
        UIEventListener.Get(btnAccept.gameObject).onClick += OnClickAccept;
        
        UIEventListener.Get(btnPnlGachoItemBack.gameObject).onClick -= OnClickPnlGachaItemBack;
        UIEventListener.Get(btnPnlGachoItemBack.gameObject).onClick += OnClickPnlGachaItemBack;
        
        
        UIEventListener.Get(btnEndGacha.gameObject).onClick -= OnClickEndGacha;
        UIEventListener.Get(btnEndGacha.gameObject).onClick += OnClickEndGacha;
        
        BoxScrollView bsv = scrollView.GetComponent <BoxScrollView>();
        // The focus callback is assigned, not added, so it replaces any earlier one; the scroll
        // view calls UpdateCurrentItemIndex each time the centered entry changes.
        bsv.OnCurrentItemIndexChanged = UpdateCurrentItemIndex;
    } //func end
    
    void OnEnable() {
        
        
    }
    
    /// <summary>
    /// Runs the rebuild 0.01 s after Show instead of inside it. clear then draw reset the grid and
    /// its position, and the last call prices and locks the entry at currentItemIndex, which Show
    /// set to 0.
    /// </summary>
    IEnumerator _draw() {
        yield return new WaitForSeconds (0.01f);
        
        clear(true);
        draw(true);
        UpdateCurrentItemIndex(currentItemIndex);
    }

    /// <summary>
    /// Starts the gacha BGM one second after launch. It is launched from Show and again at the end
    /// of the reveal, after StopAllBgm silenced the music for the animation.
    /// </summary>
    IEnumerator _PlayBGM(){
        yield return new WaitForSeconds(1f);
        SoundManager.instance.PlayBGM(Bgm.gacha);
    }
    
    void Start() {
        
        
        // These listeners live from Start to OnDestroy, so a ClickGachaItem or BUY_ITEM_RANDOMBOX
        // broadcast sent before the first Start is not received.
        Messenger.AddListener("ClickGachaItem", OnClickGachaItem);
        Messenger.AddListener<P_RandomReward>("BUY_ITEM_RANDOMBOX", OnBuyRandomBoxSuccess);
        
    }
    
    /// <summary>
    /// Removes the two listeners added in Start, so the destroyed panel gets no further broadcasts.
    /// </summary>
    void OnDestroy() {
        Messenger.RemoveListener("ClickGachaItem", OnClickGachaItem);
        Messenger.RemoveListener<P_RandomReward>("BUY_ITEM_RANDOMBOX", OnBuyRandomBoxSuccess);
    }
    
    void Update() {
    }

    /// <summary>
    /// Builds the normal-series list. R_Normal_01 and R_Normal_02 are each included only if they
    /// have display data and their characters are not all owned. With both unfinished the result is
    /// "R_Normal_01|R_Normal_02"; with 01 finished it is "R_Normal_02". Once every R_Normal_02
    /// character is owned, the result becomes "R_Badge_01" alone.
    /// </summary>
    string GetNormalItemCodes()
    {
        PlayerInfo pi = PlayerInfo.instance;
        
        string result = string.Empty;
        // 특별 일반 뽑기
        if (StoreDatas.instance.randomBoxDisplayDatas.ContainsKey("R_Normal_01") == true && pi.HasAllRandomBoxChar("R_Normal_01") == false) {
            // A trailing '|' left here when R_Normal_02 is not appended is trimmed before
            // returning.
            result += "R_Normal_01|";
        }
        
        if (StoreDatas.instance.randomBoxDisplayDatas.ContainsKey("R_Normal_02") == true && pi.HasAllRandomBoxChar("R_Normal_02") == false) {
            result += "R_Normal_02";
        }
        if(pi.HasAllRandomBoxChar("R_Normal_02") && pi.HasAllRandomBoxChar("R_Normal_02"))
        {
            result = "R_Badge_01";
        }

        // When nothing is added the result is empty, and refreshData then yields a single empty
        // code.
        return result.TrimEnd('|');
    }
    

    /// <summary>
    /// Opens the screen for dataStr. "R_Normal_01" is expanded to the whole normal series through
    /// GetNormalItemCodes, and any other value is used as the list string unchanged. The tooltip
    /// flag, the index and the InitPanel layout are reset before the delayed _draw, so the first
    /// focus update sees index 0.
    /// </summary>
    public override void Show (string dataStr, Dictionary<string,string> options)
    {
        base.Show (dataStr, options);
        
        uiMgr.OnBackScreen();
        
        gameObject.SetActive (true);
        
        if (dataStr == "R_Normal_01") {
            itemCodes = GetNormalItemCodes();
        } else {
            itemCodes = dataStr;
        }


        showToolTipStar = true;

        currentItemIndex = 0;
        
        InitPanel();
        
        
        StartCoroutine (_draw ());
        
        refreshMoneyGachaInfo();
        
        SoundManager.instance.Play (Sound.gacha_shop);
        StartCoroutine (_PlayBGM ());
    }
    
    /// <summary>
    /// Pops the panel to uiMgr.normalScale over 0.5 s with an overshooting ease, then waits out the
    /// same 0.5 s.
    /// </summary>
    IEnumerator ShowAnimation ()
    {
        

        iTween.ScaleTo(gameObject, iTween.Hash("scale",uiMgr.normalScale,"time", 0.5f,"easetype", iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(0.5f);
    }
    
    /// <summary>
    /// Broadcasts refreshMyGachaInfo before HideAnimation turns the view off through OffPnlView.
    /// </summary>
    public override void Hide ()
    {
        base.Hide ();
        
        Messenger.Broadcast ("refreshMyGachaInfo");
        StartCoroutine(HideAnimation());
    }
    
    IEnumerator HideAnimation ()
    {
        
        OffPnlView();
        yield return 0;
    }
    

    /// <summary>
    /// Applies the focused box to the screen. It prices both the buy and accept buttons from the
    /// store data, fills in the description and series art, re-enables the buttons, then applies
    /// the lock rules for each code. The cost sprite and label are found by the child names imgCost
    /// and lblCost under each button, so those children must exist, and curIndex must lie inside
    /// itemDatas.
    /// </summary>
    void UpdateCurrentItemIndex(int curIndex )
    {
		SoundManager.instance.Play(Sound.gacha_scroll);
        currentItemIndex = curIndex;
        
        string itemCode = itemDatas [currentItemIndex];
        Debug.Log ("UpdateCurrentItemIndex " + curIndex + " " + itemCode);
        
        PlayerInfo pi = PlayerInfo.instance;
        
        StoreItemData data = null;
        
        data = StoreDatas.instance.GetStoreItem (itemCode);
        
        // The star-requirement panel starts hidden. It is shown again only for a store item whose
        // need_star is above 0, or for the R_Normal_03 placeholder.
        pnlNeedStar.gameObject.SetActive(false);
        
        UISprite imgAcceptCost = btnAccept.transform.FindChild("imgCost").
            GetComponent<UISprite>();
        UISprite imgBuyCost = btnBuy.transform.FindChild("imgCost").
            GetComponent<UISprite>();
        UILabel lblAcceptCost = btnAccept.transform.FindChild("lblCost").
            GetComponent<UILabel>();
        UILabel lblBuyCost = btnBuy.transform.FindChild("lblCost").
            GetComponent<UILabel>();
        
        int price = 0;
        
        if (data != null) {
            
            // 별
            if (data.need_star > 0) {
                
                pnlNeedStar.gameObject.SetActive(true);

                lblNeedStar.text = data.need_star.ToString();
            }
            
            // Unknown price types fall back to the gold icon, RUBY gets the ruby icon and FP gets
            // the friend icon.
            string priceSprite = "Icon_SGold";

            if (data.priceType == "GOLD") {
                priceSprite = "Icon_SGold";
            }

            if (data.priceType == "RUBY") {
                priceSprite = "Icon_SRuby";
            }
            
            if (data.priceType == "FP") {
                priceSprite = "icn_friend";
            }
            
            price = data.price;
            
            imgAcceptCost.spriteName = priceSprite;
            imgBuyCost.spriteName = priceSprite;
            
            // The same formatted price goes on both buttons, so the accept button in the detail
            // view matches the list.
            lblAcceptCost.text = Util.GetCommaScore (price);
            lblBuyCost.text = Util.GetCommaScore (price);

            if (pi.totalStarPoint < data.need_star && showToolTipStar == true) {
                string text = TextDatas.GetText(1020012);
                showToolTipStar = false;
            }
            
        }
        
        SetRandomBoxDesc(itemCode);

        SetSeriesImage(itemCode);
        
        // Buttons are reset to enabled and visible here; the code-specific rules below only
        // disable or hide them.
        btnBuy.isEnabled = true;
        btnAccept.isEnabled = true;
        btnBuy.gameObject.SetActive(true);
        imgCommingSoon.gameObject.SetActive(false);
        
        // Both info panels are hidden first; only the lock branches below reopen pnlGachaLockInfo.
        pnlGachaLockInfo.Hide();
        pnlGachaBadgeCompleteInfo.Hide();
        
        // R_Normal_02 stays locked until every R_Normal_01 character is owned and the star total
        // reaches need_star. The lock info appears only while the scroll list is active, not over
        // the detail view.
        if (itemCode == "R_Normal_02") {
            // 첫번째 수집 완료시 사용가능. 혹은 별이 충분히 못 모을때
            if (pi.HasAllRandomBoxChar("R_Normal_01") == false || pi.totalStarPoint < data.need_star) {
                
                if(scrollView.gameObject.activeSelf)
				{
					pnlGachaLockInfo.Show(itemCode, pi.HasAllRandomBoxChar("R_Normal_01"));
				}
                
                btnBuy.isEnabled = false;
                btnAccept.isEnabled = false;
            }
            
        }  else if (itemCode == "R_Badge_01") {
            
            // The badge box uses a single centered accept button, matching the x = 0 set in
            // ShowPnlGachaItemDisplay.
            Vector3 vec = btnAccept.transform.localPosition;
            vec.x = 0;
            btnAccept.transform.localPosition = vec;
            
            // 두번째 수집 완료시 사용 가능
            if (pi.HasAllRandomBoxChar("R_Normal_02") == false  || pi.totalStarPoint < data.need_star) {
                
                if(scrollView.gameObject.activeSelf)
				{
                	pnlGachaLockInfo.Show(itemCode, pi.HasAllRandomBoxChar("R_Normal_02"));
				}
                
                btnBuy.isEnabled = false;
                btnAccept.isEnabled = false;
            }
            
            // 배지 풀세트 획득
            if (pi.HasAllRandomBoxChar("R_Badge_01") == true) {
                // Once the badge set is fully owned, the lock info is cleared. If the detail panel
                // is still open, a purchase is in progress, so the buttons stay but are disabled;
                // otherwise they give way to the coming-soon image.
                pnlGachaLockInfo.Hide();
                
                // 체험중인 가챠박스가 있다면 구매중이기인 상태임으로 유지
                if (pnlGachaItemDisplay.gameObject.activeSelf == true) {
                    btnBuy.isEnabled = false;
                    btnAccept.isEnabled = false;
                } else {
                    btnBuy.gameObject.SetActive(false);
                    btnAccept.gameObject.SetActive(false);
                    imgCommingSoon.gameObject.SetActive(true);
                }
            }
        } else if (itemCode == "R_Friend_01") {
            
            
        }else if (itemCode == "R_Normal_03") {

            // R_Normal_03 is a placeholder: no buttons, dashes for prices and "?" as the star
            // requirement.
            btnBuy.gameObject.SetActive(false);
            btnAccept.gameObject.SetActive(false);
            imgCommingSoon.gameObject.SetActive(true);
            lblAcceptCost.text = "-";
            lblBuyCost.text = "-";
            pnlNeedStar.gameObject.SetActive(true);
            lblNeedStar.text = "?";
        }
        else {
            
            // 캐릭터 뽑기를 완료한 상태
            if (PlayerInfo.instance.HasAllRandomBoxChar(itemCode) == true) {
                
                // Any other box, premium included, is retired to coming-soon once all its
                // characters are owned; R_Friend_01 is kept out of this by its own empty branch.
                btnBuy.gameObject.SetActive(false);
                btnAccept.gameObject.SetActive(false);
                imgCommingSoon.gameObject.SetActive(true);
            }
        }
        

       
        
    }

    /// <summary>
    /// Shows a series banner for the three normal boxes and the badge box, and hides it for every
    /// other code.
    /// </summary>
    void SetSeriesImage(string itemCode)
    {
        imgSeries.gameObject.SetActive(false);
        if (itemCode == "R_Normal_01") {

            imgSeries.gameObject.SetActive(true);
            imgSeries.spriteName = "img_series01";
            
        } else if (itemCode == "R_Normal_02") {


            imgSeries.gameObject.SetActive(true);
            imgSeries.spriteName = "img_series02";
            
        } else if (itemCode == "R_Normal_03") {


            imgSeries.gameObject.SetActive(true);
            imgSeries.spriteName = "img_series03";
            
        } else if (itemCode == "R_Badge_01") {


            imgSeries.gameObject.SetActive(true);
            imgSeries.spriteName = "img_series_badge";
        }
    }

    /// <summary>
    /// Joins the box name and its description with a newline. The newline is added only when the
    /// name is non-empty, so an unnamed code shows the description alone.
    /// </summary>
    void SetRandomBoxDesc(string itemCode)
    {
        string text = GetRandomBoxName (itemCode);
        
        if (string.IsNullOrEmpty (text) == false) {
            text+="\n";
        }
        
        text+= GetRandomBoxNameDesc (itemCode);
        
        lblGachaDesc.text = text;
    }
    
    /// <summary>
    /// Maps a box code to its localized title through TextDatas; unknown codes give an empty
    /// string.
    /// </summary>
    string GetRandomBoxName(string itemCode)
    {
        string text = string.Empty;
        
        if (itemCode == "R_Normal_01") {

            text = TextDatas.GetText (1020005);
            
        } else if (itemCode == "R_Normal_02") {
            
            text = TextDatas.GetText (1020060);
            
        } else if (itemCode == "R_Normal_03") {
            
            text = TextDatas.GetText (1020061);
            
        } else if (itemCode == "R_Friend_01") {
            
            text = TextDatas.GetText (1020091);
            
        } else if (itemCode == "R_Premium_01") {
            
            text = TextDatas.GetText (1020013);
            
        } else if (itemCode == "R_Badge_01") {
            
            text = TextDatas.GetText (1020089);
        }
        return text;
    }
    
    /// <summary>
    /// Returns the body text for a box. The two normal series share one template, with {count} set
    /// to 1 or 2. Friend and premium boxes pick one of two texts at random on each call, because
    /// Random.Range(0,2) with ints returns 0 or 1, so the text can differ each time the box gets
    /// focus.
    /// </summary>
    string GetRandomBoxNameDesc(string itemCode)
    {
        string text = string.Empty;
        
        if (itemCode == "R_Normal_01") {
            
            text = TextDatas.GetText(1020069);
            text = text.Replace("{count}", "1");
            
        } else if (itemCode == "R_Normal_02") {
            
            text = TextDatas.GetText(1020069);
            text = text.Replace("{count}", "2");
            
        } else if (itemCode == "R_Normal_03") {
            
            // empty
        } else if (itemCode == "R_Friend_01") {
            
            int rand = UnityEngine.Random.Range(0,2);
            
            if (rand == 0) {
                text = TextDatas.GetText(1020003);
            } else if(rand == 1){
                text = TextDatas.GetText(1020062);
            }
            
        } else if (itemCode == "R_Premium_01") {
            
            int rand = UnityEngine.Random.Range(0,2);
            
            if (rand == 0) {
                text = TextDatas.GetText(1020024);
            } else if (rand == 1) {
                text = TextDatas.GetText(1020049);
            }
            
        } else if (itemCode == "R_Badge_01") {
            
            text = TextDatas.GetText(1020039);
        }
        return text;
    }
    
    /// <summary>
    /// Handler for the ClickGachaItem broadcast: opens the detail view for the focused box, except
    /// for the R_Normal_03 placeholder.
    /// </summary>
    void OnClickGachaItem()
    {
        string curItemCode = itemDatas[currentItemIndex];
        
        if(curItemCode!= "R_Normal_03")
        ShowPnlGachaItemDisplay ();
    }
    
    /// <summary>
    /// Does nothing unless this panel is the top view. Otherwise it restores the lobby BGM and
    /// hides the gacha panel through uiMgr.
    /// </summary>
    void OnClickBack (GameObject go)
    {
        // 제일 위에 있는 뷰가 아닐 경우 return;
        if(uiMgr.IsTopView(viewType)==false)return ;
        

        SoundManager.instance.Play (Sound.btn_cancel);
        
        SoundManager.instance.PlayBGM (Bgm.loby);
      	
      	uiMgr.HidePanel(UI_VIEW.GACHA);
      	
    }
    

    
    void OnClickBackGachaItemDisplay (GameObject go)
    {
        HidePnlGachaItemDisplay();
    }


    /// <summary>
    /// The buy button only opens the detail view; the purchase itself starts from the accept button
    /// shown there.
    /// </summary>
    void OnClickBuy(GameObject go)
    {
        SoundManager.instance.Play (Sound.btn_click);

        ShowPnlGachaItemDisplay ();
    }

    /// <summary>
    /// Runs the client-side checks in order and stops at the first failure with a popup: enough
    /// currency for the price type, then enough stars, then rules for each box. A gold or ruby
    /// shortfall offers a yes/no popup wired to the matching shop, while friend points only get an
    /// OK notice. Passing every check opens a yes/no confirmation whose answer goes to BuyItemNow.
    /// </summary>
    void BuyItem (string itemCode)
    {
        StoreItemData data = StoreDatas.instance.GetStoreItem (itemCode);
        
        PlayerInfo pi = PlayerInfo.instance;
        
        int ruby = 0;
        int gold = 0;
        
        // Only the currency named by priceType is compared with the price.
        if (data.priceType == "GOLD") {
            
            if (data.price > pi.gold) {
                
                Debug.Log ("test popup");
                PopupManager.instance.OpenPopup ("Normal",
                                                 "YesNo",
                                                 string.Empty,
                                                 TextDatas.GetText (1010064),
                                                 UIMgr.instance.OpenShopGold);
                return;
            }
        }
        
        if (data.priceType == "RUBY") {
            
            if (data.price > pi.ruby) {
                
                Debug.Log ("test popup");
                PopupManager.instance.OpenPopup ("Normal",
                                                 "YesNo",
                                                 string.Empty,
                                                 TextDatas.GetText (1010065),
                                                 UIMgr.instance.OpenShopRuby);
                return;
            }
        }
        
        if (data.priceType == "FP") {
            
            if (data.price > pi.friendPoint) {
                
                Debug.Log ("test popup");
                PopupManager.instance.OpenPopup
                    ("Normal",
                     "OK",
                     string.Empty,TextDatas.GetText(1020004));
				return;
            }
        }

        if (pi.totalStarPoint < data.need_star) {

            PopupManager.instance.OpenPopup
                ("Normal",
                 "OK",
                 string.Empty,TextDatas.GetText(1020007));
            return;
        }
        
        // Rules for each box: R_Normal_02 needs every R_Normal_01 character first, and R_Normal_03
        // returns without any popup.
        if (itemCode == "R_Friend_01") {

            if (pi.totalStarPoint < data.need_star) {
                PopupManager.instance.OpenPopup
                    ("Normal",
                     "OK",
                     string.Empty,TextDatas.GetText(1020004));
                return;
            }
        } else if (itemCode == "R_Normal_02") {
            // 2 단계. 일괄 뽑기. 1단계 수집 완료 이전에는 구매 불가.
            if (pi.HasAllRandomBoxChar("R_Normal_01") == false) {
                
                PopupManager.instance.OpenPopup
                    ("Normal",
                     "OK",
                     string.Empty,TextDatas.GetText(1020008));
                
                return;
            }
        } else if (itemCode == "R_Normal_03") {
            // 3 단계. 구매 불가.
            return;
        }
        

        
        // The confirmation text is looked up by price type in GameData.textDatas. A missing key or
        // an unknown price type leaves it empty, and the Replace calls then change nothing.
        string message = string.Empty;

        if (data.priceType == "RUBY") {
            if (GameData.textDatas.ContainsKey ("1100018")) {
                message = GameData.textDatas ["1100018"];
            }
        } else if (data.priceType == "GOLD") {
            if (GameData.textDatas.ContainsKey ("1100020")) {
                message = GameData.textDatas ["1100020"];
            }
        } else if (data.priceType == "FP") {
            
            if (GameData.textDatas.ContainsKey ("1100017")) {
                message = GameData.textDatas ["1100017"];
            }
        }


        // {count} becomes the formatted price and {item} the box title from GetRandomBoxName.
        message = message.Replace ("{count}", Util.GetCommaScore (data.price));
        message = message.Replace ("{item}", GetRandomBoxName(data.itemCode));

        PopupManager.instance.OpenPopup ("Normal",
                                         "YesNo",
                                         string.Empty,
                                         message, string.Empty,
                                         BuyItemNow);

    }

    /// <summary>
    /// Popup callback in which only the "yes" answer proceeds. The code is read again from
    /// currentItemIndex at this moment. Locking the detail panel keeps HidePnlGachaItemDisplay from
    /// closing it, and isBadgeComplete is cleared so it reflects only this purchase's reply.
    /// </summary>
    void BuyItemNow (string btnResult)
    {
        if (btnResult == "yes") {

            string itemCode = itemDatas[currentItemIndex];
            
            StoreItemData data = StoreDatas.instance.GetStoreItem(itemCode);
            
            pnlGachaItemDisplay.LockPanel();
        
        isBadgeComplete = false;
        // No result is handled here; this panel reacts to the purchase only through its
        // BUY_ITEM_RANDOMBOX listener.
        LormevexServer.instance.SendBuyItem (itemCode, data.priceType, data.price, data.quentity,null);
        }
    }
    
    /// <summary>
    /// Starts the purchase checks for whichever box has focus when the button is pressed.
    /// </summary>
    void OnClickAccept(GameObject go)
    {
        SoundManager.instance.Play (Sound.btn_click);

        string itemCode = itemDatas [currentItemIndex];

        BuyItem(itemCode);
    }
    
    /// <summary>
    /// Detects whether the purchase just finished a series by comparing current ownership with the
    /// list on screen. For normal boxes, a changed GetNormalItemCodes result means a series dropped
    /// out, for example "R_Normal_01|R_Normal_02" becoming "R_Normal_02", and the list is rebuilt
    /// at index 0. The badge box counts as complete once all its characters are owned; premium only
    /// records the completion and hides the buy button.
    /// </summary>
    void CheckRandomBoxComplete()
    {
        randomBoxCharComplete = string.Empty;

        string itemCode = itemDatas [currentItemIndex];
            
            if (itemCode.StartsWith ("R_Normal_") == true) {
                string code = GetNormalItemCodes ();
                
                if (code != itemCodes) {
                    randomBoxCharComplete = itemCode;
                    
                    itemCodes = code;
                    
                    currentItemIndex = 0;
                    
                    // The scroll view is switched on around draw and off again, which leaves the
                    // rebuilt list hidden while the reward sequence plays; _changeBoxToItem shows
                    // it later.
                    scrollView.gameObject.SetActive(true);
                    draw();
                    scrollView.gameObject.SetActive(false);
                   
                    // Refocuses index 0, then hides the star panel and buy button that
                    // UpdateCurrentItemIndex may have turned back on, along with both tooltips.
                    UpdateCurrentItemIndex(0);
                    
                    pnlNeedStar.SetActive(false);
                    
                    btnBuy.gameObject.SetActive(false);
                    
                    toolTipLock.gameObject.SetActive(false);
                    toolTipStar.gameObject.SetActive(false);
                    
                }
            } else if (itemCode == "R_Badge_01") {
                
                if (PlayerInfo.instance.HasAllRandomBoxChar(itemCode) == true) {

                    randomBoxCharComplete = itemCode;

                    currentItemIndex = 0;

                    
                    scrollView.gameObject.SetActive(true);
                    draw();
                    scrollView.gameObject.SetActive(false);
                    
                    UpdateCurrentItemIndex(0);
                    
                    pnlNeedStar.SetActive(false);
                    
                    btnBuy.gameObject.SetActive(false);
                    
                    toolTipLock.gameObject.SetActive(false);
                    toolTipStar.gameObject.SetActive(false);
                }
            } else if (itemCode == "R_Premium_01") {
                if (PlayerInfo.instance.HasAllRandomBoxChar(itemCode) == true) {

                    btnBuy.gameObject.SetActive(false);

                    randomBoxCharComplete = itemCode;
                }
            }
    }
    
    /// <summary>
    /// Handles the purchase reply. Completion is checked first, while currentItemIndex still names
    /// the bought box; then the reward is decoded into earnRandomItem and the reveal starts. For
    /// CHAR, the reward code is split on '_', so "Name_3" gives the character id for Name and
    /// costume 3; int.Parse throws if the second part is not a number.
    /// </summary>
    void OnBuyRandomBoxSuccess (P_RandomReward data)
    {
        CheckRandomBoxComplete ();

        PlayerInfo pi = PlayerInfo.instance;
        
        if (data.type == "CHAR") {

            earnRandomItem.itemType = RandomBoxData.ItemType.Char;
            
            string [] s = data.rewardCode.Split('_');
            earnRandomItem.charId = CharacterDefine.GetCharacterTypeId(s[0]);
            earnRandomItem.costumeId = int.Parse (s [1]);
            
        } else if (data.type == "BADGE") {

            earnRandomItem.itemType = RandomBoxData.ItemType.Badge;
            
            string [] s = data.rewardCode.Split('_');
            
            earnRandomItem.charId = CharacterDefine.GetCharacterTypeId(s[0]);
            
            
            // The displayed badge count is the stored count, minus one when the same character as
            // the last badge is awarded, and never below 0. For example, a stored 5 for a repeat
            // character shows 4.
            int iCount = pi.myBadgeData.GetCount();

            if(pi.myBadgeData.lastBadgeCharaId == earnRandomItem.charId)
            {
                iCount--;
            }

            if(iCount <0)iCount = 0;
            
            myGachaInfo.SetBadgeCount(iCount);

            pi.myBadgeData.lastBadgeCharaId = earnRandomItem.charId;
        } else if (data.type == "BADGE_CHAR") {
            
            
            
            earnRandomItem.itemType = RandomBoxData.ItemType.Badge;
            
            
            string [] s = data.rewardCode.Split('_');
            earnRandomItem.charId = CharacterDefine.GetCharacterTypeId(s[0]);


            // A BADGE_CHAR reward is a badge that completes the set. The counter shows maxBadge -
            // 1, isBadgeComplete is raised, and costumeId is taken from GameData.badgeLevel.
            pi.myBadgeData.lastBadgeCharaId = earnRandomItem.charId;
            
            myGachaInfo.SetBadgeCount (GameData.maxBadge - 1);
            
            isBadgeComplete = true;
            
            earnRandomItem.costumeId = GameData.badgeLevel;
        }
        
        else if (data.type == "GOLD") {
            
            earnRandomItem.itemType = RandomBoxData.ItemType.Gold;
        } else if (data.type == "LIFE") {
            earnRandomItem.itemType = RandomBoxData.ItemType.Heart;
            
            earnRandomItem.itemCode = data.rewardCode;
        } else if (data.type == "TICKET") {
            earnRandomItem.itemType = RandomBoxData.ItemType.Ticket;
            
            
        } else if (data.type == "CUBE") {
            earnRandomItem.itemType = RandomBoxData.ItemType.Cube;
        } else if (data.type == "ITEM") {
            earnRandomItem.itemType = RandomBoxData.ItemType.Item;
            
            earnRandomItem.itemCode = data.rewardCode;
        }
        
        // amount is stored for every reward type; the reveal shows it only for gold.
        earnRandomItem.quentity = data.amount;
        
        // The accept button stays disabled for the whole reveal, and StopAllBgm keeps music off
        // until _changeBoxToItem restarts it.
        btnAccept.isEnabled = false;
        
        SoundManager.instance.Play (Sound.gacha_accept);
        SoundManager.instance.StopAllBgm();
        StartCoroutine (_startGachaAnimation ());
    }
    
    /// <summary>
    /// Adds 1000 ruby to the local PlayerInfo and broadcasts RefreshMoneyInfo without contacting
    /// the server.
    /// </summary>
    void AddRubyTest(string result)
    {
        PlayerInfo.instance.ruby +=1000;
        Messenger.Broadcast ("RefreshMoneyInfo");
    }
    
    /// <summary>
    /// Applies a reward to the local PlayerInfo. Characters are marked bought, badges add one and
    /// may convert into a costume, gold is added, and store items are credited through StoreDatas;
    /// heart, ticket and cube rewards change nothing here.
    /// </summary>
    void AddRandomBoxData (RandomBoxData data)
    {
        PlayerInfo pi = PlayerInfo.instance;
        
        if (data.itemType == RandomBoxData.ItemType.Char) {
            
            Debug.Log ("AddRandomBoxData char " + data.charId + " costume " + data.costumeId);
            pi.SetBuyCharacter (data.charId, data.costumeId);
        }
        
        else if (data.itemType == RandomBoxData.ItemType.Badge) {
            
            pi.myBadgeData.AddBadge (data.charId, 1);
            int badgeCount = pi.myBadgeData.GetCount ();
            
            // At maxBadge the set converts into a costume for earnRandomItem.charId. With no free
            // costume (-1), the badge stays a plain badge, isBadgeComplete is cleared, and the
            // method returns before the RefreshMoneyInfo broadcast.
            if (badgeCount >= GameData.maxBadge) {
                
                int charaId = earnRandomItem.charId;
                int emptyCostumeId = pi.GetEmptyCostumeId (charaId);
                
                if (emptyCostumeId == -1) {
                    // 만약 획득할 코스튬이 없을 경우
                    // 뱃지로만 획득하려 지급.
                    
                    isBadgeComplete = false;
                    
                    return;
                }
                isBadgeComplete = true;

                // Adds the negative of the total count to reset it, then grants the costume only
                // when its id is below maxCharaCount.
                pi.myBadgeData.AddBadge (data.charId, -badgeCount);
                //캐릭터 획득
                earnRandomItem.costumeId = emptyCostumeId;
                
                if (emptyCostumeId < PlayerInfo.instance.maxCharaCount) {
                    earnRandomItem.costumeId = emptyCostumeId;
                    pi.SetBuyCharacter (charaId, emptyCostumeId);
                }
            }
            

        }else if (data.itemType == RandomBoxData.ItemType.Gold) {
            
            pi.gold += data.quentity;
            
        } else if (data.itemType == RandomBoxData.ItemType.Heart) {
            
        } else if (data.itemType == RandomBoxData.ItemType.Ticket) {
            
           
        } else if (data.itemType == RandomBoxData.ItemType.Cube) {
            
        } else if (data.itemType == RandomBoxData.ItemType.Item) {
            
            StoreDatas.instance.BuyItem (data.itemCode, data.quentity);
        }

        Messenger.Broadcast ("RefreshMoneyInfo");
    }
    
    /// <summary>
    /// Closes the detail view; HidePnlGachaItemDisplay refuses while a purchase has the panel
    /// locked.
    /// </summary>
    void OnClickPnlGachaItemBack(GameObject go)
    {
        HidePnlGachaItemDisplay();
    }
    
    void OnClickEndGacha(GameObject go)
    {
        
        
    }
    
    IEnumerator EndGacha()
    {
        
        
        yield return 0;
    }
    
#region Gacha Animation

    /// <summary>
    /// Puts the screen into its list state. The list, description and buy button are visible; the
    /// accept button and every overlay are hidden, including the detail, box animation, reward
    /// panels, back scene and tooltips. The accept image and reward panel are set back to full
    /// alpha.
    /// </summary>
    void InitPanel()
    {
        backScreenGachaItemDisplay.SetActive(false);
        
        toolTipStar.gameObject.SetActive(false);
        toolTipLock.gameObject.SetActive(false);
        
        pnlGachaDesc.gameObject.SetActive(true);
        scrollView.gameObject.SetActive(true);
        btnBuy.gameObject.SetActive(true);
        
        btnAccept.gameObject.SetActive(false);
        imgAccept.alpha = 1;
        
        pnlGachaItemDisplay.gameObject.SetActive(false);
        
        pnlGachaAnimation.gameObject.SetActive(false);
        
        pnlGetItem.gameObject.SetActive(false);
        pnlGetBadge.gameObject.SetActive(false);
        
        pnlGetItem.GetComponent<UIPanel>().alpha = 1;
        
        backScene.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Switches from the list to the detail view of the focused box. The accept button is hidden
    /// when every character is already owned, except for R_Friend_01, which stays buyable. It is
    /// enabled only while pnlGachaLockInfo is inactive, so a lock set by UpdateCurrentItemIndex
    /// survives. The display list is read with the dictionary indexer, which throws if the code has
    /// no entry in randomBoxDisplayDatas.
    /// </summary>
    void ShowPnlGachaItemDisplay()
    {
        backScene.gameObject.SetActive(true);
        
        btnBuy.gameObject.SetActive(false);

        string itemCode = itemDatas[currentItemIndex];
            if(itemCode != "R_Friend_01" && PlayerInfo.instance.HasAllRandomBoxChar(itemCode) == true)
            {
                btnAccept.gameObject.SetActive(false);
            }
        else
        {
            btnAccept.gameObject.SetActive(true);
        }

        
        if (pnlGachaLockInfo.gameObject.activeSelf == false) {
            btnAccept.isEnabled = true;
        }
        imgAccept.alpha = 1;
        pnlGachaItemDisplay.gameObject.SetActive(true);

        backScreenGachaItemDisplay.SetActive(true);
        
        pnlGachaItemDisplay.transform.localPosition = new Vector3 (0, 155, 0);
        pnlGachaItemDisplay.transform.localRotation = Quaternion.identity;
        pnlGachaItemDisplay.transform.localScale = Vector3.one;
        pnlGachaItemDisplay.GetComponent<UIPanel>().alpha = 1;
        
        List<RandomBoxData> dataList = StoreDatas.instance.randomBoxDisplayDatas [itemCode];
        
        pnlGachaItemDisplay.SetGachaItemData(itemCode, dataList);
        
        // The accept button sits at x = 120 by default, or centered at 0 for the premium, friend
        // and badge boxes.
        Vector3 vec = btnAccept.transform.localPosition;
        vec.x = 120;
        
        if (itemCode == "R_Premium_01" || itemCode == "R_Friend_01" ||
            itemCode == "R_Badge_01") {
            vec.x = 0;
        }

        btnAccept.transform.localPosition = vec;
        
        scrollView.gameObject.SetActive(false);
        
        pnlGachaDesc.gameObject.SetActive(false);
		// The panel starts from UIMgr.initScale and tweens to normalScale over 0.5 s with
		// easeOutBack.
		pnlGachaItemDisplay.transform.localScale = UIMgr.instance.initScale;
		iTween.ScaleTo(pnlGachaItemDisplay.gameObject,iTween.Hash("scale",uiMgr.normalScale,"time", 0.5f,"easetype", iTween.EaseType.easeOutBack));
    }
    
    // 정보창 선택창 등을 닫는다
    void HidePnlGachaItemDisplay ()
    {
        // lockPanel is active from BuyItemNow onward, and closing is refused during that time.
        if (pnlGachaItemDisplay.lockPanel.activeSelf) {
            return;
        }
        
        // Restores the list view; the buy button comes back unless all characters of the box are
        // owned, with R_Friend_01 excepted.
        string itemCode = itemDatas [currentItemIndex];

            if(itemCode != "R_Friend_01" && PlayerInfo.instance.HasAllRandomBoxChar(itemCode) == true)
            {
                btnBuy.gameObject.SetActive(false);
            }
            else
            {
                btnBuy.gameObject.SetActive(true);
            }
        
        btnAccept.gameObject.SetActive(false);
        
        backScene.gameObject.SetActive(false);
        
        pnlGachaItemDisplay.gameObject.SetActive(false);
        backScreenGachaItemDisplay.SetActive(false);
        
        scrollView.gameObject.SetActive(true);
        pnlGachaDesc.gameObject.SetActive(true);
    }
    
    // 획득한 아이템을 보여줌
    IEnumerator ShowPnlGetItem()
    {
        // Both reward panels fade in over 0.1 s, but only the one matching the reward type is then
        // activated.
        TweenAlpha.Begin(pnlGetBadge.gameObject, 0.1f, 1);
        TweenAlpha.Begin(pnlGetItem.gameObject, 0.1f, 1);
        string itemCode = itemDatas[currentItemIndex];

        // Badge rewards use their own panel, with the icon sprite name built from charId; charId 2
        // gives Icon_T_02_00. After 4.8 s the badge animation plays, and its imgGetBadge event
        // continues in OnAnimationEvent.
        if (earnRandomItem.itemType == RandomBoxData.ItemType.Badge) {
            pnlGetBadge.gameObject.SetActive(true);
            imgGetBadge.gameObject.SetActive (true);
            imgGetBadge.transform.localPosition = new Vector3 (0, 190, 0);
            imgGetBadge.transform.localScale = Vector3.one;
            
            imgGetBadgeTitle.spriteName = "Text_bedge";
            imgGetBadgeTitle.MakePixelPerfect();
            imgGetBadgeBubble.gameObject.SetActive (true);
            
            imgGetBadge.spriteName = 
                string.Format("Icon_T_0{0}_00",earnRandomItem.charId);
            
            lblGetBadgeName.text = GachaSlot.GetItemGetName(itemCode,
                                                            earnRandomItem.itemType,
                                                            earnRandomItem.charId,
                                                            earnRandomItem.costumeId,
                                                            earnRandomItem.itemCode);
            
            
            yield return new WaitForSeconds (4.8f);
            
            imgGetBadge.animation.Play ();
        } else {
            
            // Other rewards start with all three images off; one branch below then picks the title
            // sprite, the image and the name.
            imgGetChar.gameObject.SetActive (false);
            imgGetItem.gameObject.SetActive (false);
            imgGetGacha.gameObject.SetActive (false);
            pnlGetItem.gameObject.SetActive(true);
            imgGetItemBubble.gameObject.SetActive(true);
            
            if (earnRandomItem.itemType == RandomBoxData.ItemType.Char) {
                ShowGetCharacter ();
            } else if (earnRandomItem.itemType == RandomBoxData.ItemType.Heart) {
                
                imgGetItemTitle.spriteName = "Text_item";

                // These heart item codes get the heart title; other LIFE codes keep the item
                // title.
                if (earnRandomItem.itemCode == "H_FreePlay_01" ||
                    earnRandomItem.itemCode == "H_FreePlay_02" ||
                    earnRandomItem.itemCode == "H_Full" ||
                    earnRandomItem.itemCode == "H_Slot_01"
                    ) {
                    imgGetItemTitle.spriteName = "Text_heart";
                }

                imgGetItemTitle.MakePixelPerfect();
                
                imgGetItem.gameObject.SetActive (true);
                imgGetItem.spriteName = GachaSlot.GetSpriteName (string.Empty,
                                                                 earnRandomItem.itemType,
                                                                 earnRandomItem.charId,
                                                                 earnRandomItem.costumeId,
																 earnRandomItem.itemCode);
                
                lblGetItemName.text = GachaSlot.GetItemGetName (string.Empty,
                                                                earnRandomItem.itemType,
                                                                earnRandomItem.charId,
                                                                earnRandomItem.costumeId,
																earnRandomItem.itemCode);
                
                
            } else if (earnRandomItem.itemType == RandomBoxData.ItemType.Item) {
                
                imgGetItemTitle.spriteName = "Text_item";
                
                imgGetItemTitle.MakePixelPerfect();
                
                imgGetItem.gameObject.SetActive (true);
                imgGetItem.spriteName = GachaSlot.GetSpriteName(string.Empty,
                                                                earnRandomItem.itemType,
                                                                earnRandomItem.charId,
                                                                earnRandomItem.costumeId,
																earnRandomItem.itemCode);
                
                lblGetItemName.text = GachaSlot.GetItemGetName(string.Empty,
                                                               earnRandomItem.itemType,
                                                               earnRandomItem.charId,
                                                               earnRandomItem.costumeId,
																earnRandomItem.itemCode);
                
                
            } else if (earnRandomItem.itemType == RandomBoxData.ItemType.Gold) {
                
                imgGetItemTitle.spriteName = "Text_gold";
                
                imgGetItemTitle.MakePixelPerfect();
                
                imgGetGacha.gameObject.SetActive (true);
                imgGetGacha.spriteName = GachaSlot.GetSpriteName (string.Empty,
                                                                  earnRandomItem.itemType,
                                                                  earnRandomItem.charId,
                                                                  earnRandomItem.costumeId,
																  earnRandomItem.itemCode);
                
                // Gold shows the formatted quentity after "Coin " instead of a looked-up name.
                lblGetItemName.text = 
                	string.Format("Coin {0}",Util.GetCommaScore(earnRandomItem.quentity));
                
            } else {
                
                // Cube and ticket rewards get the item title and use the large gacha image.
                if (earnRandomItem.itemType == RandomBoxData.ItemType.Cube ||
                    earnRandomItem.itemType == RandomBoxData.ItemType.Ticket ) {
                    imgGetItemTitle.spriteName = "Text_item";

                } else if (earnRandomItem.itemType == RandomBoxData.ItemType.Badge) {
                    imgGetItemTitle.spriteName = "Text_bedge";
                }
                
                imgGetItemTitle.MakePixelPerfect();
                
                
                imgGetGacha.gameObject.SetActive (true);
                imgGetGacha.spriteName = GachaSlot.GetSpriteName (string.Empty,
                                                                  earnRandomItem.itemType,
                                                                  earnRandomItem.charId,
                                                                  earnRandomItem.costumeId,
																  earnRandomItem.itemCode);
                
                imgGetItem.MakePixelPerfect ();
                
                lblGetItemName.text = GachaSlot.GetItemGetName (string.Empty,
                                                                earnRandomItem.itemType,
                                                                earnRandomItem.charId,
                                                                earnRandomItem.costumeId,
																earnRandomItem.itemCode);
            }
            
            Debug.Log ("test ShowPnlGetItem"+lblGetItemName.text);
        }
    }
    
    /// <summary>
    /// Fades both reward panels out over 0.35 s and waits 0.4 s for the fade to finish. It then
    /// turns off the character display and deactivates the panels.
    /// </summary>
    IEnumerator HidePnlGetItem()
    {
        TweenAlpha.Begin(pnlGetBadge.gameObject, 0.35f, 0);
        TweenAlpha.Begin(pnlGetItem.gameObject, 0.35f, 0);
        yield return new WaitForSeconds (0.4f);
        
        HideGetCharacter();
        
        pnlGetBadge.gameObject.SetActive(false);
        pnlGetItem.gameObject.SetActive(false);
        
    }
    
    /// <summary>
    /// Character rewards are shown through GachaCharaManager, by OnGacha then ShowCharacter with id
    /// and costume, instead of a sprite; HideGetCharacter turns it off again.
    /// </summary>
    void ShowGetCharacter()
    {
        GachaCharaManager.instacne.OnGacha();
        GachaCharaManager.instacne.ShowCharacter(earnRandomItem.charId, earnRandomItem.costumeId);
        imgGetItemTitle.spriteName = "Text_character";
        imgGetItemTitle.MakePixelPerfect();
        lblGetItemName.text = GachaSlot.GetItemGetName (string.Empty,
                                                        earnRandomItem.itemType,
                                                        earnRandomItem.charId,
                                                        earnRandomItem.costumeId,
														earnRandomItem.itemCode);
    }
    
    void HideGetCharacter()
    {
        GachaCharaManager.instacne.OffGacha();
        
    }
    
    void refreshMoneyGachaInfo()
    {
        myGachaInfo.refreshMyGachaInfo();

    }
    
    // 가챠 애니메이션 시작
    IEnumerator _startGachaAnimation()
    {
        
        // Saves the positions that the reveal animations move, for _changeBoxToItem to put back.
        pos_imgLight = imgLight.transform.localPosition;
        scale_imgLight = imgLight.transform.localScale;
        
        pos_myMoneyInfo = myMoneyInfo.transform.localPosition;
		pos_pnlNeedStar = pnlNeedStar.transform.localPosition;
        
        string itemCode = itemDatas[currentItemIndex]; 
        
        // premium 은 신규 2개
        // 나머지는 close 1, open 1 로 구성
        if(itemCode == "R_Premium_01") {
            // Premium has its own box art and every other code uses box 01; for R_Friend_01 these
            // sprites are hidden later in favor of the friend box objects.
            imgBoxClose.spriteName = "img_gachabox03";
            imgBoxOpen.spriteName = "img_gachabox03_open";
        }else {
            imgBoxClose.spriteName = "img_gachabox01";
            imgBoxOpen.spriteName = "img_gachabox01_open";
        }
		
        
       
        
        // Clears any reward panel left over from the previous purchase.
        StartCoroutine(HidePnlGetItem());
        
        // The accept button's animation drives everything after this point: its btnAccept event
        // and the events that follow arrive in OnAnimationEvent.
        btnAccept.animation.Play ();
        
        pnlGachaAnimation.gameObject.SetActive(false);
        
        backScene.gameObject.SetActive(true);   
        
        
        yield  return 0;
    }
    
    
    /// <summary>
    /// Reveal timeline, started by name through ChangeBoxToItem. It shows the reward, after 1 s
    /// swaps the start particles for end particles, and after 1.5 s more stops them. After 3 s more
    /// it fades the reward out over 0.4 s, then restores the list and opens the result popups,
    /// about 5.9 s from the start.
    /// </summary>
    IEnumerator _changeBoxToItem()
    {
        imgLight.transform.localPosition = pos_imgLight;
        imgLight.transform.localScale = scale_imgLight;
        myMoneyInfo.transform.localPosition = pos_myMoneyInfo;
        
        imgBoxOpen.gameObject.SetActive (false);
        
        StartCoroutine(ShowPnlGetItem());
        TweenAlpha.Begin(pnlGetItem.gameObject, 0.1f, 1);
        TweenAlpha.Begin(pnlGetBadge.gameObject, 0.1f, 1);
        // The list is made transparent here and faded back in over 0.15 s near the end of this
        // timeline.
        scrollView.GetComponent<UIPanel>().alpha = 0;

        yield return new WaitForSeconds (1);

        Debug.Log ("test psStart.Stop ();");
        psExplo.Stop ();
        psStart.Stop ();
        psEnd.Play ();

        
        if(earnRandomItem.itemType == RandomBoxData.ItemType.Badge ) {
            SoundManager.instance.Play (Sound.gacha_badge);
        } else {
        SoundManager.instance.Play (Sound.gacha_get);
        }
        
        yield return new WaitForSeconds (1.5f);

        psEnd.Stop ();
        yield return new WaitForSeconds (3f);
        
        StartCoroutine(HidePnlGetItem());
        
        yield return new WaitForSeconds (0.4f);

		// Puts the star panel back where _startGachaAnimation found it and makes it opaque again
		// after its animation.
		pnlNeedStar.transform.localPosition = pos_pnlNeedStar;
		pnlNeedStar.transform.localScale = Vector3.one;
		
		imgNeedStar.alpha = 1;
		lblNeedStar.alpha = 1;
        
        pnlGachaDesc.gameObject.SetActive(true);
        scrollView.gameObject.SetActive(true);
        TweenAlpha.Begin (scrollView.gameObject, 0.15f, 1);
        
        OpenGetItemPopup ();
        
        yield return new WaitForSeconds (0.1f);
        
        pnlGachaAnimation.gameObject.SetActive(false);
        
        pnlGachaDesc.gameObject.SetActive(true);
        scrollView.gameObject.SetActive(true);
        // The buy button reappears unless the focused box is fully collected, R_Friend_01
        // excepted; the index may already have been reset to 0 by CheckRandomBoxComplete.
        string itemCode = itemDatas[currentItemIndex];
            if(itemCode != "R_Friend_01" && PlayerInfo.instance.HasAllRandomBoxChar(itemCode) == true)
            {
                btnBuy.gameObject.SetActive(false);
            }
            else
            {
                btnBuy.gameObject.SetActive(true);
            }

        
        btnAccept.gameObject.SetActive(false);
        imgAccept.alpha = 1;
        
        backScene.gameObject.SetActive(false);

        StartCoroutine (_PlayBGM ());
    }
    
    /// <summary>
    /// Opens the result popup. A completed badge set takes priority; otherwise a character, item or
    /// cube reward gets its own message, and gold, heart and ticket rewards get none. If a series
    /// was completed, the list focus is refreshed at 0 and a second completion popup opens.
    /// </summary>
    void OpenGetItemPopup()
    {
        // 배지 MAX 달성
        if (isBadgeComplete) {
            
            string titleText = string.Empty;
            
            string characterName = CharacterDefine.GetFullName(
                earnRandomItem.charId,earnRandomItem.costumeId
                );
            
            // Completion titles exist for charId 0 to 5; any other id leaves the title empty.
            // {count} is then filled with badgeLevel and {character} with the full name.
            if (earnRandomItem.charId == 0) {
                titleText = TextDatas.GetText (1020053);
            } else if(earnRandomItem.charId == 1){
                titleText = TextDatas.GetText (1020054);
            } else if(earnRandomItem.charId == 2){
                titleText = TextDatas.GetText (1020055);
            } else if(earnRandomItem.charId == 3){
                titleText = TextDatas.GetText (1020056);
            } else if(earnRandomItem.charId == 4){
                titleText = TextDatas.GetText (1020057);
            } else if(earnRandomItem.charId == 5){
                titleText = TextDatas.GetText (1020058);
            }
            
            titleText = titleText.Replace("{count}",GameData.badgeLevel.ToString());
            titleText = titleText.Replace("{character}",characterName);

            PopupManager.instance.OpenPopup
                ("Normal",
                 "OK",
                 string.Empty,titleText);
        } else if (earnRandomItem.itemType == RandomBoxData.ItemType.Char) {

            string characterName = CharacterDefine.GetFullName(
                earnRandomItem.charId,earnRandomItem.costumeId
                );
            
            string titleText = TextDatas.GetText(1020052);
            
            titleText = titleText.Replace("{character}",characterName);
            
            PopupManager.instance.OpenPopup
                ("Normal",
                 "OK",
                 string.Empty,titleText);
        } else if (earnRandomItem.itemType == RandomBoxData.ItemType.Item) {

            string itemName = TextDatas.GetRandomBoxItemNameGet
                (
                    string.Empty,
                    earnRandomItem.itemType,
                    0,
                    0,
                    earnRandomItem.itemCode
                )
                ;
                
            string titleText = TextDatas.GetText(1020041);
            
            titleText = titleText.Replace("{item}",itemName);

            PopupManager.instance.OpenPopup
                ("Normal",
                 "OK",
                 string.Empty,titleText);

        } else if (earnRandomItem.itemType == RandomBoxData.ItemType.Cube) {
            
            string itemName = TextDatas.GetRandomBoxItemNameGet
                (
                    string.Empty,
                    earnRandomItem.itemType,
                    0,
                    0,
                    string.Empty
                )
                ;
            
            string titleText = TextDatas.GetText(1020041);
            
            titleText = titleText.Replace("{item}",itemName);
            
            PopupManager.instance.OpenPopup
                ("Normal",
                 "OK",
                 string.Empty,titleText);
            
        }
        
        if (string.IsNullOrEmpty (randomBoxCharComplete) == false) {
            
            string text = string.Empty;
            if (randomBoxCharComplete == "R_Normal_01") {
                text = TextDatas.GetText(1020026);
            } else if (randomBoxCharComplete == "R_Normal_02") {
                text = TextDatas.GetText(1020050);
            } else if (randomBoxCharComplete == "R_Badge_01") {
                text = TextDatas.GetText(1020051);
            }

            
            // Refreshes index 0 after CheckRandomBoxComplete rebuilt the list; R_Premium_01 has no
            // completion text, so for it only the refresh happens.
            UpdateCurrentItemIndex (0);

            if (string.IsNullOrEmpty (text) == false) {
                PopupManager.instance.OpenPopup
                    ("Normal",
                     "OK",
                     string.Empty, text);
            }
        }
    }
    
    #endregion
    
    
    /// <summary>
    /// Advances the purchase animation on named clip events. btnAccept starts the detail panel's
    /// exit, pnlGachaItemDisplay brings in the box, imgBoxClose opens it with particles, imgBoxOpen
    /// schedules the reveal after 1.1 s, and imgGetBadge runs the badge follow-up. The strings must
    /// match the event names on the clips.
    /// </summary>
    void OnAnimationEvent (string eventName)
    {
        if (eventName == "btnAccept") {
			btnAccept.gameObject.SetActive (false);
            pnlGachaItemDisplay.animation.Play ();
            backScreenGachaItemDisplay.SetActive (false);
			// The list fades out over 0.1 s while the money and star panels run their own
			// animations; their positions are restored in _changeBoxToItem.
			TweenAlpha.Begin(scrollView.gameObject, 0.1f, 0);
			myMoneyInfo.animation.Play();
			pnlNeedStar.animation.Play();
        }
        // 코인 구매 버튼 애니메이션 종료 후.
        // 가챠 박스가 보임
        else if (eventName == "pnlGachaItemDisplay") {
            
            SoundManager.instance.Play (Sound.gacha_effect);
            pnlGachaItemDisplay.animation.Stop ();
            pnlGachaItemDisplay.gameObject.SetActive (false);
            imgLight.animation.Play ();
            pnlGachaAnimation.gameObject.SetActive (true);
            
            string itemCode = itemDatas[currentItemIndex];
            // The friend box skips the imgBoxClose and imgBoxOpen clips; its FSM is switched off
            // and on and reports back through OnFSMEvent.
            if(itemCode == "R_Friend_01")
            {
            imgBoxClose.gameObject.SetActive (false);
            imgBoxOpen.gameObject.SetActive (false);
            
            // The open friend box is made opaque at once, ready for the FriendBoxFade event to
            // fade it.
            TweenAlpha.Begin(imgFriendBoxOpen, 0,1);
            
            fsmFriendBox.enabled = false;
            fsmFriendBox.enabled = true;
            }
            else
            {
                fsmFriendBox.enabled = false;
                
                imgFriendBoxClose.gameObject.SetActive (false);
                imgFriendBoxOpen.gameObject.SetActive (false);
                
                imgBoxClose.gameObject.SetActive(true);
                imgBoxOpen.gameObject.SetActive(false);

                
                imgBoxClose.animation.Play ();
                
                
                gachaCharacterAni.animation.Play ("daonism");
            }
        }

        else if (eventName == "imgBoxClose") {
            SoundManager.instance.Play (Sound.gacha_boxopen);
            imgBoxClose.gameObject.SetActive (false);
            imgBoxOpen.gameObject.SetActive (true);
            imgBoxOpen.animation.Play ();
            psExplo.Play ();

            // Start particles follow 0.4 s after the explosion; Invoke finds the method by name,
            // so the string must match _psStartPlay.
            Invoke ("_psStartPlay", 0.4f);
        }

        else if (eventName == "imgBoxOpen") {
            imgLight.animation.Stop ();
            Invoke ("ChangeBoxToItem", 1.1f);
        }
        
        else if (eventName == "imgGetBadge") {
            
            imgGetBadge.gameObject.SetActive(false);
            
            // For a completed set, the badge flow continues in ShowBadgeComplete and the counter
            // shows maxBadge. Otherwise the badge info panel opens 0.3 s later and the gacha info
            // is refreshed.
            if (isBadgeComplete) {
                StartCoroutine ("ShowBadgeComplete");
                myGachaInfo.SetBadgeCount (GameData.maxBadge);
            } else {
                
                Invoke ("_ShowBadgeInfo", 0.3f);
                
                refreshMoneyGachaInfo ();
            }
        }
        
        
    }

    #region 선행캐릭터뽑기
    /// <summary>
    /// Friend box counterpart of the imgBoxOpen step. FriendBoxClose stops the light and schedules
    /// particles after 0.15 s and the reveal after 1.3 s; FriendBoxFade fades the open friend box
    /// out over 0.3 s.
    /// </summary>
    void OnFSMEvent( string eventName)
	{
        
		if(eventName == "FriendBoxClose")
		{
	        imgLight.animation.Stop ();
			Invoke ("_psStartPlay", 0.15f);
            Invoke ("ChangeBoxToItem", 1.3f);
            
		}
		
		if(eventName == "FriendBoxFade")
		{
			TweenAlpha.Begin(imgFriendBoxOpen, 0.3f, 0);
		}
	}
	#endregion
	
    /// <summary>
    /// Starts _changeBoxToItem through the string overload, the only form that
    /// StopCoroutine("_changeBoxToItem") in ShowBadgeComplete and OnBadegComplete can stop.
    /// </summary>
    void ChangeBoxToItem ()
    {
        StartCoroutine ("_changeBoxToItem");
    }

    /// <summary>
    /// Opens BADGE_INFO with the option string "noAni" and no options.
    /// </summary>
    void _ShowBadgeInfo ()
    {
        UIMgr.instance.ShowPanel(UI_VIEW.BADGE_INFO, "noAni", null);
    }

    /// <summary>
    /// Second stage of a completed badge set. It stops the running reveal, rolls the badge counter
    /// over 2 s, replays the start particles, and switches earnRandomItem to a character so the
    /// next reveal shows the costume. It then hides the buy button and runs ChangeBoxToItem about
    /// 1.3 s after starting.
    /// </summary>
    IEnumerator ShowBadgeComplete ()
    {
        StopCoroutine ("_changeBoxToItem");
        
        float duration = 2.0f;

        PlayerInfo pi = PlayerInfo.instance;

        int badgeCount = pi.myBadgeData.GetCount (pi.myBadgeData.lastBadgeCharaId);

        badgeCount = 20;
        
        myGachaInfo.StartRollingNumber (badgeCount, 0, duration);
        
        yield return new WaitForSeconds (0.2f);
        _psStartPlay ();
        yield return new WaitForSeconds (0.1f);
        
        earnRandomItem.itemType = RandomBoxData.ItemType.Char;
        
        btnBuy.gameObject.SetActive (false);
        
        yield return new WaitForSeconds (1.0f);
        
        ChangeBoxToItem ();
    }

    /// <summary>
    /// Makes the same switch to a character reveal as ShowBadgeComplete, without the counter or
    /// particles, and reruns the reveal after 1 s.
    /// </summary>
    void OnBadegComplete ()
    {
        earnRandomItem.itemType = RandomBoxData.ItemType.Char;
        
        btnBuy.gameObject.SetActive (false);
        
        StopCoroutine ("_changeBoxToItem");
        
        Invoke ("ChangeBoxToItem", 1);
    }

    void _psStartPlay ()
    {
        psStart.Play ();
    }

#region base list Func
    /// <summary>
    /// Rebuilds itemDatas from itemCodes in order; duplicates are kept, and an empty itemCodes
    /// yields one empty entry.
    /// </summary>
    protected void refreshData() {
        itemDatas.Clear();
        	
        
        string [] items = itemCodes.Split('|');
        
        for (int i=0; i<items.Length; i++) {
            Debug.Log ("test refreshData " + items [i]);
            
            itemDatas.Add(items[i]);
        }
    }
    
    /// <summary>
    /// Refreshes the codes and passes them to listGrid as objects; isResetPos_p goes straight to
    /// setData and defaults to true.
    /// </summary>
    public virtual void draw(bool isResetPos_p = true )
    {
        refreshData();
        itemDatas_obj.Clear();
        for(int i=0;i<itemDatas.Count;i++)
        {
            itemDatas_obj.Add((object)itemDatas[i]); 
        }
        
        listGrid.setData(scrollView, itemDatas_obj,isResetPos_p);
    }
    
    /// <summary>
    /// Gives listGrid an empty list; _draw calls this just before draw fills it again.
    /// </summary>
    public virtual void clear(bool isResetPos_p = true)
    {
        itemDatas_obj.Clear();
        
        listGrid.setData(scrollView, itemDatas_obj,isResetPos_p);
    }
#endregion
} // class end
