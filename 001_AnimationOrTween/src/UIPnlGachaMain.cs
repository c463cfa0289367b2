/*
 * Drives the gacha menu screen, with three buttons that open the gacha panel for the friend,
 * normal or premium box, plus back and help. Awake wires the buttons. Show calls
 * uiMgr.OnBackScreen, activates the screen and loads prices and a banner. Hide removes the gacha
 * panel and this view, then unloads unused assets and forces a garbage collection. Every click
 * handler first checks that this view is on top, so clicks are ignored while another panel covers
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPnlGachaMain : UIPnlView
{
    public UIButton btnBack;
    public UIButton btnHelp;

    public UIButton btnFriendGacha;
    public UIButton btnNomalGacha;
    public UIButton btnPremiumGacha;
    public UILabel lblFriendCost;
    public UILabel lblNomalCost;
    public UILabel lblPremiumCost;

    public PhotoDownLoaderEtc photoLoadEtc;
    //-------------------------------------------------
    //	Method
    //-------------------------------------------------
    protected override void Awake()
    {
        base.Awake();
        // Each handler is removed before it is added, so a handler is never attached twice.
        UIEventListener.Get(btnBack.gameObject).onClick -= this.OnClickBack;
        UIEventListener.Get(btnBack.gameObject).onClick += this.OnClickBack;
        UIEventListener.Get(btnHelp.gameObject).onClick -= this.OnClickHelp;
        UIEventListener.Get(btnHelp.gameObject).onClick += this.OnClickHelp;

        UIEventListener.Get( btnFriendGacha.gameObject ).onClick -= this.OnClickFriendGacha;
        UIEventListener.Get( btnFriendGacha.gameObject ).onClick += this.OnClickFriendGacha;
        UIEventListener.Get( btnNomalGacha.gameObject ).onClick -= this.OnClickNormalGacha;
        UIEventListener.Get( btnNomalGacha.gameObject ).onClick += this.OnClickNormalGacha;
        UIEventListener.Get( btnPremiumGacha.gameObject ).onClick -= this.OnClickPremiumGacha;
        UIEventListener.Get( btnPremiumGacha.gameObject ).onClick += this.OnClickPremiumGacha;
    }

    public override void Show(string dataStr, Dictionary<string, string> options) 
    {
        base.Show(dataStr, options);

        uiMgr.OnBackScreen();

        gameObject.SetActive(true);
        SetInfo();
    }

    public override void Hide()
    {
        base.Hide();
        OffPnlView();
        // Both the GACHA panel opened from this screen and this view itself are removed on hide.
        uiMgr.RemovePanel( UI_VIEW.GACHA );
        uiMgr.RemovePanel( this.viewType );
       
        // Runs only after both panels are removed, so assets that only they referenced can count
        // as unused.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    private void SetInfo()
    {
        SetPhoto();
        StoreItemData storeData = StoreDatas.instance.GetStoreItem("R_Friend_01");
        // Friend and premium prices go through GetCommaScore, while the normal price is plain
        // ToString.
        lblFriendCost.text  = Util.GetCommaScore(storeData.price);

        storeData = StoreDatas.instance.GetStoreItem("R_Normal_01");
        lblNomalCost.text   = storeData.price.ToString();
        
        storeData = StoreDatas.instance.GetStoreItem("R_Premium_01");
        lblPremiumCost.text = Util.GetCommaScore(storeData.price);
    }
    
    private void SetPhoto()
    {
        string img_url = string.Empty;
        // The banner URL is optional; without the key, img_url stays empty and only the empty init
        // runs.
        if (GameData.imageUrls.ContainsKey("RAND_BOX_BANNER"))
        {
            img_url = GameData.imageUrls["RAND_BOX_BANNER"];
        }

        photoLoadEtc.init(string.Empty, 4.0f);
        if (!string.IsNullOrEmpty(img_url))
        {
            photoLoadEtc.init(img_url, 600f, 190f);
            photoLoadEtc.down(img_url);
        }
    }
    
    private void OnClickFriendGacha(GameObject go) {

        if (uiMgr.IsTopView(viewType) == false) return;
        // The box code is passed to the GACHA panel as its data string; the normal and premium
        // buttons follow the same pattern.
        UIMgr.instance.ShowPanel(UI_VIEW.GACHA, "R_Friend_01", null);
    }

    private void OnClickNormalGacha(GameObject go) {

		if (uiMgr.IsTopView(viewType) == false) return;
        UIMgr.instance.ShowPanel(UI_VIEW.GACHA, "R_Normal_01", null);
    }

    private void OnClickPremiumGacha(GameObject go) {

		if (uiMgr.IsTopView(viewType) == false) return;
        UIMgr.instance.ShowPanel(UI_VIEW.GACHA, "R_Premium_01", null);
    }

    private void OnClickBack( GameObject go ) {

		if (uiMgr.IsTopView(viewType) == false) return;
        uiMgr.HidePanel(UI_VIEW.GACHA_MAIN);
    }

    private void OnClickHelp( GameObject go )
    {
		if (uiMgr.IsTopView(viewType) == false) return;
        LineManager.instance.ShowBoardHelp();
    }
} // UIPnlGachaMain
