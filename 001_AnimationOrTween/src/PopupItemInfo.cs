/*
 * Shows details for one item, either a plain item or a random-box badge, with an optional buy, use
 * or cancel button. Show parses a '|'-separated dataStr into the item code, a mode and optionally
 * a random-box code and character id, lays out the panel for that mode and plays a scale-up tween.
 * Each button hides the panel and reports its own name to PopupManager.OnClosePopup. Hide plays
 * the reverse tween and only then turns the panel off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupItemInfo : UIPnlView {
    public GameObject btnBack;
    public UIButton btnBuy;
    public UIButton btnUse;
    public UIButton btnCancel;

    public UISprite imgIcon;
    public UISprite imgBadgeIcon;
    public UILabel lblName;
    public UILabel lblDesc;

    public UISprite imgBG;
    public UISprite imgLine;

    string itemCode;

    /// <summary>
    /// Guards HideAnimation: it is cleared when the hide tween starts and set again by Show, so
    /// reopening within the 0.5 s tween keeps the panel from being switched off under the new view.
    /// </summary>
    bool stopHide;
    /// <summary>
    /// Set from dataStr's third and fourth fields; a dataStr with fewer than four fields clears
    /// the random-box code.
    /// </summary>
    string randomBoxitemCode = string.Empty;
    /// <summary>
    /// Read only on the badge path; it keeps its previous value when dataStr has fewer than four
    /// fields.
    /// </summary>
    int charId;

    protected override void Awake() {
        base.Awake();
        UIEventListener.Get(btnBack).onClick -= OnClickBack;
        UIEventListener.Get(btnBack).onClick += OnClickBack;
        UIEventListener.Get(btnBuy.gameObject).onClick -= OnClickBuy;
        UIEventListener.Get(btnBuy.gameObject).onClick += OnClickBuy;
        UIEventListener.Get(btnUse.gameObject).onClick -= OnClickUse;
        UIEventListener.Get(btnUse.gameObject).onClick += OnClickUse;
        UIEventListener.Get(btnCancel.gameObject).onClick -= OnClickCancel;
        UIEventListener.Get(btnCancel.gameObject).onClick += OnClickCancel;

    }

    // Use this for initialization
    void Start() {

    }



    public override void Show(string dataStr, Dictionary<string, string> options) {
        base.Show(dataStr, options);

        this.transform.localScale = uiMgr.initScale;
        uiMgr.OnBackScreen();
        this.gameObject.SetActive(true);

        stopHide = true;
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

    IEnumerator HideAnimation() {
        stopHide = false;
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", uiMgr.initScale, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        yield return new WaitForSeconds(0.5f);
        if(!stopHide) {
            OffPnlView();
        }
    }


    static int badgeDescIndex = 0;

    /// <summary>
    /// Example: "ITEM01|buy" shows the ordinary icon, name and description with the buy button and
    /// price, while "ITEM01|info|R_Badge_01|3" shows the badge sprite and name for character 3 in
    /// the shorter info layout. dataStr needs at least two fields, and a fourth field must parse as
    /// an integer.
    /// </summary>
    void SetInfo(string data) {
        string[] dataArr = data.Split('|');
        itemCode = dataArr[0];
        string type = dataArr[1];

        if(dataArr.Length >= 4) {
            randomBoxitemCode = dataArr[2];
            string _charId = dataArr[3];
            charId = int.Parse(_charId);
        } else {
            randomBoxitemCode = string.Empty;
        }

        imgIcon.gameObject.SetActive(false);
        imgBadgeIcon.gameObject.SetActive(false);
        if(randomBoxitemCode == "R_Badge_01") {
            imgBadgeIcon.gameObject.SetActive(true);
            lblName.text = TextDatas.GetRandomBoxItemName(randomBoxitemCode, RandomBoxData.ItemType.Badge, charId, itemCode);
            badgeDescIndex %= 3;
            lblDesc.text = TextDatas.GetText(1020043);
            badgeDescIndex++;

            imgBadgeIcon.spriteName = GachaSlot.GetSpriteName(randomBoxitemCode, RandomBoxData.ItemType.Badge, charId, 0, itemCode);
        } else {
            imgIcon.gameObject.SetActive(true);
            lblName.text = TextDatas.GetItemName(itemCode);
            lblDesc.text = TextDatas.GetItemDesc(itemCode);
            imgIcon.spriteName = ImageNameData.GetImage(itemCode);
        }

        // The action layout (taller background, divider line, every button hidden) is set first so
        // each Show starts from the same state before the mode adjusts it.
        this.transform.localPosition = new Vector3(0, 70, 0);
        imgLine.gameObject.SetActive(true);
        imgBG.height = 544;
        btnBuy.gameObject.SetActive(false);
        btnUse.gameObject.SetActive(false);
        btnCancel.gameObject.SetActive(false);

        // The "info" mode moves the panel down, hides the line and shrinks the background from 544
        // to 410; any other mode, including an unrecognised one, keeps the tall layout and fills
        // in the price even when no button is shown.
        if(type == "info") {
            this.transform.localPosition = new Vector3(0, 50, 0);
            imgLine.gameObject.SetActive(false);
            imgBG.height = 410;
        } else {
            if(type == "buy") {
                btnBuy.gameObject.SetActive(true);
            } else if(type == "use") {
                btnUse.gameObject.SetActive(true);
            } else if(type == "cancel") {
                btnCancel.gameObject.SetActive(true);
            }

            SetBuyButton();
        }
    }


    /// <summary>
    /// Looks up the item in the store data and puts its currency icon and formatted price on the
    /// buy button; a price type other than GOLD, RUBY or FP leaves the icon name empty.
    /// </summary>
    void SetBuyButton() {
        StoreItemData item = StoreDatas.instance.GetMyStoreItemData(itemCode);
        string priceImg = string.Empty;
        if(item.priceType == "GOLD") {
            priceImg = "Icon_SGold";
        }
        if(item.priceType == "RUBY") {
            priceImg = "Icon_SRuby";
        }
        if(item.priceType == "FP") {
            priceImg = "icn_friend";
        }
        int price = item.price;


        UISprite imgCost = btnBuy.transform.FindChild("imgCost").GetComponent<UISprite>();
        imgCost.spriteName = priceImg;

        UILabel lblCost = btnBuy.transform.FindChild("lblCost").GetComponent<UILabel>();
        lblCost.text = Util.GetCommaScore(price);
    }

    public void OnClickBack(GameObject go) {
        if(!uiMgr.IsTopView(viewType) ) { return; }
        SoundManager.instance.Play(Sound.btn_cancel);
        uiMgr.HidePanel(this.viewType);
        PopupManager.instance.OnClosePopup("back");
    }

    public void OnClickBuy(GameObject go) {
        if(!uiMgr.IsTopView(viewType) ) { return; }
        SoundManager.instance.Play(Sound.btn_cancel);
        uiMgr.HidePanel(this.viewType);
        PopupManager.instance.OnClosePopup("buy");
    }

    public void OnClickUse(GameObject go) {
        if(!uiMgr.IsTopView(viewType) ) { return; }
        SoundManager.instance.Play(Sound.btn_cancel);
        uiMgr.HidePanel(this.viewType);
        PopupManager.instance.OnClosePopup("use");
    }

    public void OnClickCancel(GameObject go) {
                
        if(!uiMgr.IsTopView(viewType) ) { return; }
        SoundManager.instance.Play(Sound.btn_cancel);
        uiMgr.HidePanel(this.viewType);
        PopupManager.instance.OnClosePopup("cancel");
    }

}
