/*
 * Offers one item in three store bundles. Show takes the item code as dataStr, loads its store
 * entries and fills the name, description, icon and three buy buttons. A buy button checks the
 * player's balance and either sends the player to the matching shop or asks for confirmation, and
 * on "yes" the purchase goes to the server. Back reports "back" to PopupManager, and HideNow
 * reports an empty result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupItemSale : UIPnlView {
    public GameObject btnBack;
    public UIButton btnBuy01;
    public UIButton btnBuy02;
    public UIButton btnBuy03;

    public UISprite imgIcon;
    public UILabel lblName;
    public UILabel lblDesc;

    public UISprite imgBG;
    public UISprite imgLine;

    string itemCode;
    /// <summary>
    /// Holds the bundle picked by the last buy click, because BuyItemNow runs later as the
    /// confirmation popup's callback and receives only the button result.
    /// </summary>
    StoreItemData buyItemData;
    List<StoreItemData> itemDataList; 

    protected override void Awake() {
        base.Awake();
        UIEventListener.Get(btnBack).onClick -= OnClickBack;
        UIEventListener.Get(btnBack).onClick += OnClickBack;
        UIEventListener.Get(btnBuy01.gameObject).onClick -= OnClickBuy01;
        UIEventListener.Get(btnBuy01.gameObject).onClick += OnClickBuy01;
        UIEventListener.Get(btnBuy02.gameObject).onClick -= OnClickBuy02;
        UIEventListener.Get(btnBuy02.gameObject).onClick += OnClickBuy02;
        UIEventListener.Get(btnBuy03.gameObject).onClick -= OnClickBuy03;
        UIEventListener.Get(btnBuy03.gameObject).onClick += OnClickBuy03;


    }

    // Use this for initialization
    void Start() {

    }



    public override void Show(string dataStr, Dictionary<string, string> options) {
        base.Show(dataStr, options);

        this.transform.localScale = uiMgr.initScale;
        uiMgr.OnBackScreen();
        this.gameObject.SetActive(true);

        StartCoroutine(ShowAnimation());

        SetInfo(dataStr);
    }

    IEnumerator ShowAnimation() {
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", uiMgr.normalScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(0.5f);
    }

    public override void Hide() {
        base.Hide();
        StartCoroutine(HideAnimation());
    }

    /// <summary>
    /// OffPnlView runs only after the 0.5 s scale-down tween, so the panel stays visible while it
    /// shrinks.
    /// </summary>
    IEnumerator HideAnimation() {
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", uiMgr.initScale, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        yield return new WaitForSeconds(0.5f);
        OffPnlView();
    }

    /// <summary>
    /// Closing immediately still notifies PopupManager, passing an empty string rather than a
    /// button name.
    /// </summary>
    public override void HideNow()
    {
        base.HideNow();
        PopupManager.instance.OnClosePopup(string.Empty);
    }

    void SetInfo(string data) {
        itemCode = data;

        itemDataList = StoreDatas.instance.GetStoreItemList(itemCode);

        // SetBuyButton reads entries 0, 1 and 2, so fewer than three entries logs an error and
        // stops here, leaving labels and buttons as the previous Show left them; entries beyond
        // the third are not shown.
        if(itemDataList.Count < 3) {
            Debug.LogError("PopupItemSale SetInfo");
            return;
        }

        lblName.text = TextDatas.GetItemName(itemCode);
        lblDesc.text = TextDatas.GetItemDesc(itemCode);
        imgIcon.spriteName = ImageNameData.GetImage(itemCode);
        SetBuyButton();

    }

    void SetBuyButton() {

        // The currency icon comes from the first entry and is used on all three buttons.
        string type = itemDataList[0].priceType;
        string img = string.Empty;
        if(type == "GOLD") {
            img = "Icon_SGold";
        }
        if(type == "RUBY") {
            img = "Icon_SRuby";
        }
        if(type == "FP") {
            img = "icn_friend";
        }


        // 01
        int price = itemDataList[0].price;
        int itemCount = itemDataList[0].quentity;

        UISprite imgCost = btnBuy01.transform.FindChild("imgCost").GetComponent<UISprite>();
        imgCost.spriteName = img;

        UILabel lblCost = btnBuy01.transform.FindChild("lblCost").GetComponent<UILabel>();
        lblCost.text = Util.GetCommaScore(price);

        UILabel lblCount = btnBuy01.transform.FindChild("lblCount").GetComponent<UILabel>();
        lblCount.text = "X" + itemCount.ToString();

        GameObject pnlBonus = btnBuy01.transform.FindChild("pnlBonus").gameObject;
        UILabel lblBonus = pnlBonus.transform.FindChild("lblBonus").GetComponent<UILabel>();

        pnlBonus.gameObject.SetActive(false);
        // The bonus panel is hidden first and shown only when the entry has a non-empty desc,
        // which becomes its text; the same steps repeat for the second and third buttons.
        if(!string.IsNullOrEmpty(itemDataList[0].desc)) {
            pnlBonus.gameObject.SetActive(true);
            lblBonus.text = itemDataList[0].desc;
        }


        // 02
        price = itemDataList[1].price;
        itemCount = itemDataList[1].quentity;

        imgCost = btnBuy02.transform.FindChild("imgCost").GetComponent<UISprite>();
        imgCost.spriteName = img;

        lblCost = btnBuy02.transform.FindChild("lblCost").GetComponent<UILabel>();
        lblCost.text = Util.GetCommaScore(price);

        lblCount = btnBuy02.transform.FindChild("lblCount").GetComponent<UILabel>();
        lblCount.text = "X" + itemCount.ToString();

        pnlBonus = btnBuy02.transform.FindChild("pnlBonus").gameObject;
        lblBonus = pnlBonus.transform.FindChild("lblBonus").GetComponent<UILabel>();

        pnlBonus.gameObject.SetActive(false);
        if(!string.IsNullOrEmpty(itemDataList[1].desc)) {
            pnlBonus.gameObject.SetActive(true);
            lblBonus.text = itemDataList[1].desc;
        }


        // 03
        price = itemDataList[2].price;
        itemCount = itemDataList[2].quentity;

        imgCost = btnBuy03.transform.FindChild("imgCost").GetComponent<UISprite>();
        imgCost.spriteName = img;

        lblCost = btnBuy03.transform.FindChild("lblCost").GetComponent<UILabel>();
        lblCost.text = Util.GetCommaScore(price);

        lblCount = btnBuy03.transform.FindChild("lblCount").GetComponent<UILabel>();
        lblCount.text = "X" + itemCount.ToString();

        pnlBonus = btnBuy03.transform.FindChild("pnlBonus").gameObject;
        lblBonus = pnlBonus.transform.FindChild("lblBonus").GetComponent<UILabel>();

        pnlBonus.gameObject.SetActive(false);
        if(!string.IsNullOrEmpty(itemDataList[2].desc)) {
            pnlBonus.gameObject.SetActive(true);
            lblBonus.text = itemDataList[2].desc;
        }

    }

    public void OnClickBack(GameObject go) {
        if(!uiMgr.IsTopView(viewType) ) { return; }
        SoundManager.instance.Play(Sound.btn_cancel);
        uiMgr.HidePanel(this.viewType);
        PopupManager.instance.OnClosePopup("back");
    }

    /// <summary>
    /// Buy clicks keep the top-view check but do not hide this panel; it stays open behind the
    /// balance or confirmation popup.
    /// </summary>
    public void OnClickBuy01(GameObject go) {
        if(!uiMgr.IsTopView(viewType) ) { return; }
        SoundManager.instance.Play(Sound.btn_click);

        buyItemData = itemDataList[0];
        BuyItem(buyItemData);

    }

    public void OnClickBuy02(GameObject go) {
        if(!uiMgr.IsTopView(viewType) ) { return; }
        SoundManager.instance.Play(Sound.btn_click);

        buyItemData = itemDataList[1];
        BuyItem(buyItemData);

    }

    public void OnClickBuy03(GameObject go) {
        if(!uiMgr.IsTopView(viewType) ) { return; }
        SoundManager.instance.Play(Sound.btn_click);

        buyItemData = itemDataList[2];
        BuyItem(buyItemData);

    }



    /// <summary>
    /// Only GOLD and RUBY prices are checked against the player's balance; for example a 500 GOLD
    /// bundle with 300 gold opens a Yes/No prompt whose callback is UIMgr.OpenShopGold, and nothing
    /// is bought. Other price types skip this check.
    /// </summary>
    void BuyItem(StoreItemData itemData) {
        PlayerInfo info = PlayerInfo.instance;

        if(itemData.priceType == "GOLD" && itemData.price > info.gold) {

            PopupManager.instance.OpenPopupNow("Normal", "YesNo", string.Empty, TextDatas.GetText(1010064), string.Empty, UIMgr.instance.OpenShopGold);

            return;

        } else if(itemData.priceType == "RUBY" && itemData.price > info.ruby) {
            PopupManager.instance.OpenPopupNow("Normal", "YesNo", string.Empty, TextDatas.GetText(1010065), string.Empty, UIMgr.instance.OpenShopRuby);

            return;
        }

        // The confirmation text comes from text key 1100008 for ruby prices and 1100009 otherwise;
        // a missing key leaves an empty string, so the prompt is blank.
        string str = string.Empty;
        if(itemData.priceType == "RUBY") {
            if(GameData.textDatas.ContainsKey("1100008")) {
                str = GameData.textDatas["1100008"];
            }
        } else {
            if(GameData.textDatas.ContainsKey("1100009")) {
                str = GameData.textDatas["1100009"];
            }
        }
        // Replacing {count} first does not touch {count2}, since that token has a 2 before its
        // closing brace; a template with both tokens gets the price in {count} and the quantity in
        // {count2}.
        str = str.Replace("{count}", Util.GetCommaScore(itemData.price));
        str = str.Replace("{count2}", Util.GetCommaScore(itemData.quentity));
        str = str.Replace("{item}", TextDatas.GetItemName(itemData.itemCode));

        PopupManager.instance.OpenPopupNow("Normal", "YesNo", string.Empty, str, string.Empty, BuyItemNow);

    }



    /// <summary>
    /// Any result other than "yes" closes the prompt without a purchase; the server request uses
    /// the bundle stored in buyItemData.
    /// </summary>
    void BuyItemNow(string btnResult) {
        if(btnResult == "yes") {
            LormevexServer.instance.SendBuyItem(buyItemData.itemCode, buyItemData.priceType, buyItemData.price, buyItemData.quentity);
        } 
    }

}
