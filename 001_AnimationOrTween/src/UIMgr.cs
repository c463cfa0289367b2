/*
 * Keeps the NGUI panels of the current scene, a stack of the views currently shown, and a running
 * depth counter. On Awake and on each scene load, InitScene finds the UI root and camera, records
 * every UIPnlView under the camera whose object name appears in the view-name table, and leaves
 * only the start, stage-select and play panels active and stacked. ShowPanel and HidePanel push
 * and pop that stack, loading a panel prefab from Resources on first use, and raise or lower
 * topPanelDepth so back and fade screens can be placed just above the top panel. The static
 * instance is only set in Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIMgr : MonoBehaviour {

	public const int DEPTH_OFFSET = 3;

    public UIRoot uiRoot;
	public UICamera uiCamera;
    public GameObject uiCamObj;
	public GameObject loadingProgress;

	public bool isBackScreen = false;
	public BackScreen backScreen;

	public bool isFading = false;
	public BackScreen fadeScreen;

	public GameObject tk2dRoot;

	/// <summary>
	/// Maps each view to the object or prefab name it lives under: InitScene matches scene objects
	/// by exact name, and LoadUIPrefab loads Prefabs/UI/ plus that name. A view missing here can
	/// neither be found nor loaded.
	/// </summary>
	private static Dictionary<UI_VIEW, string> viewNames = new Dictionary<UI_VIEW, string>();

    public float width;
    public float halfWith;
	public float height;
	public float halfHeight;

	public int topPanelDepth;
	public string requestMailType;
	private static UIMgr _instance;
    public bool isInputLock = false;

	private Dictionary<UI_VIEW, UIPnlView> dicPnlViews = new Dictionary<UI_VIEW, UIPnlView>();
	/// <summary>
	/// Holds views in the order they were shown; only the top entry can be hidden, and ShowPanel
	/// ignores a view that is already on top.
	/// </summary>
	private Stack<UI_VIEW> viewStack = new Stack<UI_VIEW>();

	public Vector3 initScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
	public Vector3 normalScale = new Vector3(1f, 1f, 1f);
	public Vector3 moveLeftPos = new Vector3(-740f, 0f, 0f);
	public Vector3 moveRightPos = new Vector3(740f, 0f, 0f);

    public static UIMgr instance {
        get {
			return _instance;
		}
	}
	/// <summary>
	/// True when NGUI's last raycast hit a collider on the GUI layer; false when it hit nothing.
	/// </summary>
	public static bool GUIConsumedInput
	{ get { return UICamera.lastHit.collider != null ? UICamera.lastHit.collider.gameObject.layer == SceneManager.guiLayer : false; }
	}
	/// <summary>
	/// The static table is shared by every UIMgr and refilled on each Awake, so it is cleared first
	/// to keep Dictionary.Add from throwing on keys already present.
	/// </summary>
	private static void InitNames() {
		viewNames.Clear();
		viewNames.Add(UI_VIEW.START, "pnlMenu");
		viewNames.Add(UI_VIEW.STAGE_SELECT, "pnlStageSelect");
		viewNames.Add(UI_VIEW.PLAY, "pnlInGame");
		viewNames.Add(UI_VIEW.PLAY_TEXT_EVENT, "pnlPlayText");
		viewNames.Add(UI_VIEW.PLAY_GOAL_POPUP, "pnlGoalPopup");
        viewNames.Add(UI_VIEW.PLAY_PAUSE, "pnlPausePopup");
		viewNames.Add(UI_VIEW.GAME_WIN, "pnlGameWin");
		viewNames.Add(UI_VIEW.GAME_OVER, "pnlGameOver");
		viewNames.Add(UI_VIEW.PLAY_CONTINUE, "pnlContinue");
		viewNames.Add(UI_VIEW.READY, "pnlReady");
		viewNames.Add(UI_VIEW.CHARACTER_SELECT, "pnlCharacterSelect");
		viewNames.Add(UI_VIEW.CHARACTER_INFO, "pnlCharaInfo");
		viewNames.Add(UI_VIEW.MENU, "pnlMainMenu");
		viewNames.Add(UI_VIEW.TUTORIAL, "pnlTutorial");
		viewNames.Add(UI_VIEW.SHOP, "pnlShop");
		viewNames.Add(UI_VIEW.MESSAGE, "pnlMessage");
		viewNames.Add(UI_VIEW.FRIEND, "pnlFriend");
		viewNames.Add(UI_VIEW.HEART, "pnlHeart");
		viewNames.Add(UI_VIEW.HEART_NEED, "pnlHeartNeed");
		viewNames.Add(UI_VIEW.TICKET_NEED, "pnlTicketNeed");
		viewNames.Add(UI_VIEW.GACHA, "pnlGacha");
		viewNames.Add(UI_VIEW.GACHA_MAIN, "pnlGachaMain");
        viewNames.Add(UI_VIEW.BADGE_INFO, "pnlBadgeInfo");
        viewNames.Add(UI_VIEW.PLAY_USEITEM_INFO, "pnlUseItemInfo");
        viewNames.Add(UI_VIEW.GAME_RESULT_INFO, "pnlInGameResultInfo");

        viewNames.Add(UI_VIEW.SETTING, "pnlSetting");
        viewNames.Add(UI_VIEW.POPUP_SEND_HEART, "popupSendHeart");
        viewNames.Add(UI_VIEW.POPUP_LANG_SETTING, "popupLangSetting");
        viewNames.Add(UI_VIEW.POPUP_EPISODE_CLEAR, "popupEpisodeClear");
        viewNames.Add(UI_VIEW.POPUP_EPISODE_CLEAR_ALL, "popupEpisodeClearAll");
        viewNames.Add(UI_VIEW.POPUP_ITEM_SALE, "popupItemSale");
        viewNames.Add(UI_VIEW.POPUP_COIN_INFO, "pnlCoinInfo");
        viewNames.Add(UI_VIEW.POPUP_SEND_MESSAGE, "popupSendMessage");
        viewNames.Add(UI_VIEW.COMMON_POPUP, "pnlCommonPopup");
		viewNames.Add(UI_VIEW.POPUP_ITEM_INFO, "popupItemInfo");
		viewNames.Add(UI_VIEW.POPUP_CHAR_GET, "popupCharGet");
		viewNames.Add(UI_VIEW.POPUP_BLOCK_INFO, "popupBlockInfo");
		viewNames.Add(UI_VIEW.CONTINUE_ITEM_INFO, "pnlContinueItemInfo");
        viewNames.Add(UI_VIEW.PLAY_INFO, "pnlInGameInfo");
        viewNames.Add(UI_VIEW.HOWTO_PLAY, "pnlHowToPlay");
        viewNames.Add(UI_VIEW.IMG_NOTICE_POPUP, "pnlImgNotice");
        viewNames.Add(UI_VIEW.INGAME_SETTING, "pnlIngameSetting");

        viewNames.Add(UI_VIEW.INPUT_COUPON, "pnlCoupon");
	}

	void Awake() {
		_instance = this;
		InitNames();
		InitScene();
	}
	void Start() {

	}

	void OnLevelWasLoaded() {
		Debug.Log("Application Scene Load :" + Application.loadedLevelName);
		InitScene();
	}

	public void RemovePanel(UI_VIEW view)
	{
		if (dicPnlViews.ContainsKey(view))
		{
			UIPnlView viewObj = dicPnlViews[view];
			dicPnlViews.Remove(view);
			Destroy(viewObj.gameObject);
		}
	}

	/// <summary>
	/// Destroys every cached panel and empties the cache, but leaves viewStack and topPanelDepth
	/// unchanged; any panel requested later is loaded again from its prefab.
	/// </summary>
	public void RemovePanles()
	{
		foreach (UI_VIEW view in dicPnlViews.Keys)
		{
			UIPnlView viewObj = dicPnlViews[view];
			Destroy(viewObj.gameObject);
			viewObj = null;
		}

		dicPnlViews.Clear();
	}

	void InitScene() {
		// Panel setup is skipped in the Init and Loading scenes, but the width check at the end
		// still runs using the last measured width.
		if (Application.loadedLevelName != "Init" && Application.loadedLevelName != "Loading") {
			if (uiRoot == null) {
                uiRoot = GameObject.Find("UI Root").GetComponent<UIRoot>();
			}
			if(uiCamera == null) {
                uiCamObj = uiRoot.transform.FindChild("Camera").gameObject;
			    uiCamera = uiCamObj.GetComponent<UICamera>();
			}

			if(tk2dRoot == null) {
				tk2dRoot = GameObject.Find("tk2dScene");
			}

			if (loadingProgress == null) {
				if(uiCamera.transform.FindChild("LoadingProgress") != null) {
			    	loadingProgress = uiCamera.transform.FindChild("LoadingProgress").gameObject;
				}
			}
			width = Util.NGUIWidth();
			height = Util.NGUIHeight();
			halfWith = width * 0.5f;
			halfHeight = height * 0.5f;

			// The stack and cache restart from what this scene contains.
			viewStack.Clear();
			dicPnlViews.Clear();
			
			// Passing true includes inactive children, so hidden panels placed in the scene are
			// cached as well.
			UIPnlView[] pnlViews = uiCamera.GetComponentsInChildren<UIPnlView>(true);
			int activeCount = 0;
			foreach (UIPnlView pnlView in pnlViews) {
				UI_VIEW view = ObjNameToViewEnum(pnlView.gameObject);
				if(view == UI_VIEW.NONE) { continue; }

				Debug.Log("GetpnlView Add " + pnlView.gameObject.name+" "+view+" Size:"+pnlViews.Length);

				pnlView.viewType = view;
				dicPnlViews.Add(view, pnlView);
		
				if (IsInitPanel(view)) {
					pnlView.gameObject.SetActive(true);
					activeCount++;
					pnlView.Init();
					// This value is overwritten rather than added to, so with several start panels
					// the depth comes from the last one found.
					topPanelDepth = pnlView.GetHighDepth(); 
					viewStack.Push(view);

				} else {
					pnlView.gameObject.SetActive(false);
				}
			}
		}

        // On screens wider than 740 NGUI units, a uiSide prefab is created under the UI camera.
        if(width > 740)
        {
            OnUISide();
        }
	}

	bool IsInitPanel(UI_VIEW view) {
		if(view == UI_VIEW.START || view == UI_VIEW.STAGE_SELECT || view == UI_VIEW.PLAY) {
			return true;
		} else {
			return false;
		}
	}

	public int GetViewStackCount()
	{
		return viewStack.Count;
	}
	public bool IsTopView(UI_VIEW viewType)
	{
		if (viewStack == null || viewStack.Count == 0)
		{
			return false;
		}

		if(viewStack.Peek() == viewType)
		{
			return true;
		}
		else
		{
			return false;
		}

	}

	// UI Depth 
	public void AddTopPanelDepth(int addDepth) {
		topPanelDepth +=  addDepth;
	}

    /// <summary>
    /// Showing the view that is already on top does nothing. Otherwise the depth grows by the
    /// panel's highest depth plus DEPTH_OFFSET: with topPanelDepth 10 and GetHighDepth 5, it
    /// becomes 18. HidePanel subtracts the same amount, so the counter returns to 10 if the panel's
    /// depth has not changed in the meantime.
    /// </summary>
    public void ShowPanel(UI_VIEW view, string dataStr = null, Dictionary<string, string> options = null)
    {
		Debug.Log("ShowPanel Before" + view + "DepthOrder : " + topPanelDepth);
		if (viewStack.Count == 0 || view != viewStack.Peek()) {
			UIPnlView pnlView = null;
			if (dicPnlViews.ContainsKey(view))
			{
                pnlView = dicPnlViews[view];
			}else {
                // Loaded with its object inactive; a view with no name mapping yields null, and
                // then nothing is shown or pushed.
                pnlView = LoadUIPrefab(view, false);
			}

			if (pnlView != null) {
                pnlView.Show(dataStr, options);
                viewStack.Push(view);

                int addDepth = pnlView.GetHighDepth();
                AddTopPanelDepth(addDepth + DEPTH_OFFSET);
            }
		}
		Debug.Log("ShowPanel After" + view + "DepthOrder : " + topPanelDepth);
    }
	/// <summary>
	/// Only the top view can be hidden, and any other view is ignored. Peek throws
	/// InvalidOperationException when the stack is empty.
	/// </summary>
	public void HidePanel(UI_VIEW view) {
		Debug.Log("HidePanel Before" + view + "DepthOrder : " + topPanelDepth);
		if (view == viewStack.Peek())  {
			if(dicPnlViews.ContainsKey(view)) {
				UIPnlView pnlView = dicPnlViews[view];
				viewStack.Pop();
				pnlView.Hide();
				int addDepth =  pnlView.GetHighDepth();
				AddTopPanelDepth(-addDepth-DEPTH_OFFSET);
			}
		}
		Debug.Log("HidePanel After" + view + "DepthOrder : " + topPanelDepth);
	}

	/// <summary>
	/// Uses the same stack and depth bookkeeping as HidePanel, but calls the panel's HideNow
	/// instead of Hide.
	/// </summary>
	public void HideNow(UI_VIEW view) {
		Debug.Log("HideNow Before" + view + "DepthOrder : " + topPanelDepth);
		if (view == viewStack.Peek())  {
			if(dicPnlViews.ContainsKey(view)) {
				UIPnlView pnlView = dicPnlViews[view];
				viewStack.Pop();
				pnlView.HideNow();
				int addDepth =  pnlView.GetHighDepth();
				AddTopPanelDepth(-addDepth-DEPTH_OFFSET);
			}
		}
		Debug.Log("HideNow After" + view + "DepthOrder : " + topPanelDepth);
	}
	
	public void HideTopPanel() {
		HidePanel(viewStack.Peek());
	}

	/// <summary>
	/// Returns the cached panel, or loads it inactive without showing it or touching the stack, so
	/// a later ShowPanel finds it in the cache.
	/// </summary>
	public UIPnlView GetpnlView(UI_VIEW view) {
        Debug.Log("GetpnlView " + Application.loadedLevelName+" "+view);
        if (dicPnlViews.ContainsKey(view))
        {
            return dicPnlViews[view];
        }
        else {
            UIPnlView pnlView = LoadUIPrefab(view, false);
            return pnlView;
        }
	}

	/// <summary>
	/// Callers check the cache first, because Dictionary.Add throws if the view is already cached.
	/// The instance is parented under the UI camera, passed to LanguageManager for its language
	/// atlas, and renamed to its table entry.
	/// </summary>
	UIPnlView LoadUIPrefab(UI_VIEW view, bool active) {
        Debug.Log("LoadUIPrefab"+view);
		string viewObjName = ViewEnumToObjName(view);
		UIPnlView pnlView = null;
		if(!string.IsNullOrEmpty(viewObjName)) {
			GameObject pnlObj = (GameObject)Resources.Load("Prefabs/UI/" + viewObjName, typeof(GameObject));
			GameObject uiObj = Util.CreateGameObject(uiCamera.gameObject, pnlObj);
			LanguageManager.instance.ChangeAtlasByLanuage(uiObj);
			uiObj.gameObject.SetActive(active);
			uiObj.name = viewObjName;
			pnlView = uiObj.GetComponent<UIPnlView>();
			pnlView.viewType = view;
			dicPnlViews.Add(view, pnlView);
		}
		return pnlView;
	}
    /// <summary>
    /// Creates the fade screen from the BackScreen prefab on first use and reuses it afterwards. It
    /// is placed one above topPanelDepth so it covers the current top panel; OffFade only
    /// deactivates it.
    /// </summary>
    public void OnFade(float srcAlpha, float dstAlpah, float duration)
    {
        if (fadeScreen == null) {
            string prefabName = "Prefabs/UI/BackScreen";
            GameObject backScreenObj = Util.CreateGameObject(uiCamObj, prefabName, "BackScreen");
            fadeScreen = backScreenObj.GetComponent<BackScreen>();
        }
        fadeScreen.gameObject.name = "fadeScreen";
        fadeScreen.gameObject.SetActive(true);
		fadeScreen.SetDepthOrder(topPanelDepth + 1);
        isFading = true;
        fadeScreen.OnFade(srcAlpha, dstAlpah, duration);
    }
    public void OffFade()
    {   
        if (fadeScreen != null) {
            fadeScreen.gameObject.SetActive(false);
        }
        isFading = false;
    }
	/// <summary>
	/// This screen is kept separate from fadeScreen even though it is built from the same prefab,
	/// so dimming and fading can run at the same time.
	/// </summary>
	public void OnBackScreen() {
		if (backScreen == null) {
            string prefabName = "Prefabs/UI/BackScreen";
            GameObject backScreenObj = Util.CreateGameObject(uiCamObj, prefabName, "BackScreen");
			backScreen = backScreenObj.GetComponent<BackScreen>();
		}
		
		backScreen.gameObject.SetActive(true);


        backScreen.SetDefaultAlpha();
        
		backScreen.SetDepthOrder(topPanelDepth + 1);
		isBackScreen = true;
	}

	/// <summary>
	/// With isForceOff, the default, the back screen is hidden at once. Otherwise, while more than
	/// one view is stacked, it stays on and moves to one below the top panel's root depth (root
	/// depth 20 gives 19). With one view or none, it is hidden.
	/// </summary>
	public void OffBackScreen(bool isForceOff = true) {
		if(backScreen != null) {
            if (isBackScreen)
            {
                if (isForceOff == true)
                {
                    backScreen.gameObject.SetActive(false);
                    isBackScreen = false;
                    return; 
                }
                if (viewStack.Count >  1)
                {
		            UI_VIEW view = viewStack.Peek();
                    UIPnlView pnlView = GetpnlView(view);
                    int addDepth = pnlView.GetRootDepth();
                    backScreen.SetDepthOrder(addDepth - 1);
					return;
                }
                isBackScreen = false;
                backScreen.gameObject.SetActive(false);
            }

		}
	}
    public void OnUISide()
    {
        string prefabName = "Prefabs/UI/_Etc/uiSide";
        GameObject backScreenObj = Util.CreateGameObject(uiCamObj, prefabName, "uiSide");
        
    }
    private static string ViewEnumToObjName(UI_VIEW view) {
        if(viewNames.ContainsKey(view)){
            return viewNames[view];
        }
        return null;
    }

    /// <summary>
    /// Scans the table values in order; the name must equal the object name exactly, otherwise NONE
    /// is returned and InitScene skips the object.
    /// </summary>
    private static UI_VIEW ObjNameToViewEnum(GameObject go) {
		if (viewNames.Count == 0) {
			InitNames();
		}
        foreach (UI_VIEW view in viewNames.Keys) {
            if (viewNames[view].Equals(go.name)) {
                return view;
            }
        }
        return UI_VIEW.NONE;
    }

	public bool IsLoadingProgress() {
		if(loadingProgress == null || !loadingProgress.activeSelf) {
			return false;
		}
		return true;
	}

	public void ShowLoadingProgress() {
		// The child is looked up here because InitScene may not have found it. When nothing is
		// found, the call does nothing.
		if(loadingProgress == null && uiCamera != null && uiCamera.transform.FindChild("LoadingProgress") != null) {
		    	loadingProgress = uiCamera.transform.FindChild("LoadingProgress").gameObject;
		}
		if(loadingProgress != null) {
            loadingProgress.SetActive(true);
		} 
	}

	public void HideLoadingProgress() {
		if(loadingProgress == null && uiCamera != null && uiCamera.transform.FindChild("LoadingProgress") != null) {
		    	loadingProgress = uiCamera.transform.FindChild("LoadingProgress").gameObject;
		}
		if(loadingProgress != null) {
			loadingProgress.SetActive(false);
		}
	}

	/// <summary>
	/// Acts only on the answer "yes". The item-sale popup is dropped first, and if the shop is
	/// already on top it is hidden and shown again, since ShowPanel ignores a view already on top.
	/// Event mode is turned off only in the PLAY scene while the play state is PLAY.
	/// </summary>
	public void OpenShopGold(string result) {
		if (result == "yes") {
            instance.HideNow(UI_VIEW.POPUP_ITEM_SALE);
            if (IsTopView(UI_VIEW.SHOP))
            {
				instance.HideNow(UI_VIEW.SHOP);
            }
			instance.ShowPanel(UI_VIEW.SHOP);
			UIPnlShop pnlShop = (UIPnlShop)instance.GetpnlView(UI_VIEW.SHOP);
			pnlShop.tabGold.value = true;
			if (SceneManager.instance.state == SCENE_STATE.PLAY && GameMgr.instance.playState == PLAY_STATE.PLAY) {
				GameMgr.instance.SetEventMode(false, false);
			}
		}
	}

	/// <summary>
	/// Works like OpenShopGold but opens the ruby tab, and turns event mode off in the PLAY scene
	/// whatever the play state.
	/// </summary>
	public void OpenShopRuby(string result) {
		if (result == "yes") {
            instance.HideNow(UI_VIEW.POPUP_ITEM_SALE);
            if (IsTopView(UI_VIEW.SHOP))
            {
                instance.HideNow(UI_VIEW.SHOP);
            }
            instance.ShowPanel(UI_VIEW.SHOP);
			UIPnlShop pnlShop = (UIPnlShop)instance.GetpnlView(UI_VIEW.SHOP);
			pnlShop.tabRuby.value = true;
			if (SceneManager.instance.state == SCENE_STATE.PLAY) {
				GameMgr.instance.SetEventMode(false, false);
			}
		}
	}

	/// <summary>
	/// Hides the shop without checking first, since HideNow ignores it unless it is the top view.
	/// Opens the heart tab and leaves event mode alone.
	/// </summary>
	public void OpenShopHeart(string result) {
		if (result == "yes") {
            instance.HideNow(UI_VIEW.POPUP_ITEM_SALE);
            instance.HideNow(UI_VIEW.SHOP);
            instance.ShowPanel(UI_VIEW.SHOP);
			UIPnlShop pnlShop = (UIPnlShop)instance.GetpnlView(UI_VIEW.SHOP);
			pnlShop.tabHeart.value = true;
		}
	}

    /// <summary>
    /// Treats localPos as relative to the UI root's transform.
    /// </summary>
    public static Vector3 ConvetLocalToWorldPosition(Vector3 localPos)
    {
        return instance.uiRoot.transform.TransformPoint(localPos);
    }

}
