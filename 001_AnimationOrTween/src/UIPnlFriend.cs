/*
 * Shows a friend invite panel with an invite-reward progress bar and a scrollable list of friends
 * not yet invited. Show scales the panel in and asks the server for the invited list. The
 * INVITED_LIST message then updates the reward bar and, a frame later, rebuilds the list, while
 * INVITE_FRIEND only updates the bar. During play, game time stops once the opening tween ends and
 * Hide restores it. When opened with usePopup, Hide closes at once through PopupManager; otherwise
 * it tweens out first.
 */
using lormevex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPnlFriend : UIPnlView
{
    public GameObject btnBack;

    public UISlider sldEvent01;

    public UILabel lblEventCount01;

    public UISprite imgEventClear01;

    public UISprite imgEventClear02;

    public UISprite imgEventClear03;

    public GameObject pnlEmpty;

    public UILabel lblEmpty;

    public GameObject pnlEvent;

    public PhotoDownLoaderEtc photoLoadEtc;

    /// <summary>
    /// Set by Show from dataStr and read by Hide to pick the closing path.
    /// </summary>
    private bool _usePopup;

    public UIScrollView scrollView;

    public BoxGrid listGrid;

    /// <summary>
    /// Keys of non-app friends not yet invited, rebuilt by refreshData; itemDatas_obj mirrors them
    /// as objects for the grid.
    /// </summary>
    public List<string> itemDatas = new List<string>();

    public List<object> itemDatas_obj = new List<object>();

    protected override void Awake()
    {
        base.Awake();
        this.btnBack = base.transform.FindChild("btnBack").gameObject;
        UIEventListener.Get(this.btnBack).onClick = (UIEventListener.VoidDelegate)Delegate.Remove(UIEventListener.Get(this.btnBack).onClick, new UIEventListener.VoidDelegate(this.OnBack));
        UIEventListener.Get(this.btnBack).onClick = (UIEventListener.VoidDelegate)Delegate.Combine(UIEventListener.Get(this.btnBack).onClick, new UIEventListener.VoidDelegate(this.OnBack));
    }

    private void Start()
    {
        this.lblEmpty.text = TextDatas.GetText(1050062);
        Messenger.AddListener("INVITED_LIST", new Callback(this.Noti_invitedList));
        Messenger.AddListener("INVITE_FRIEND", new Callback(this.Noti_inviteFriend));
    }

    private void OnEnable()
    {
        // The empty notice starts hidden on each activation, since refreshData only ever turns it
        // on.
        this.pnlEmpty.gameObject.SetActive(false);
    }

    private void Noti_invitedList()
    {
        this.SetInfo();
    }

    private void Noti_inviteFriend()
    {
        this.SetEventInfo();
    }

    private void SetInfo()
    {
        // Hidden first because refreshData can only show the notice, so an old one would otherwise
        // stay up.
        this.pnlEmpty.gameObject.SetActive(false);
        this.SetEventInfo();
        base.StartCoroutine(this._draw());
    }

    private void SetEventInfo()
    {
        // Without the reward event the progress panel is hidden, and the reward image from
        // GameData.imageUrls is loaded instead when a URL is present.
        this.pnlEvent.gameObject.SetActive(true);
        if (!GameData.inviteRewardFlag)
        {
            this.pnlEvent.gameObject.SetActive(false);
            string text = string.Empty;
            if (GameData.imageUrls.ContainsKey("INVITE_REWARD_IMG_URL"))
            {
                text = GameData.imageUrls["INVITE_REWARD_IMG_URL"];
            }
            this.photoLoadEtc.init(string.Empty, 4f);
            if (!string.IsNullOrEmpty(text))
            {
                this.photoLoadEtc.init(text, 570f, 180f);
                this.photoLoadEtc.down(text);
            }
            return;
        }
        // Resets the bar and badges, then shows each badge whose threshold has been reached.
        // Example: with thresholds 5, 10 and 20 and 12 invites, the first two badges show, the bar
        // is set to 12 / 20 = 0.6 and the label reads 12.
        this.sldEvent01.value = 0f;
        this.imgEventClear01.gameObject.SetActive(false);
        this.imgEventClear02.gameObject.SetActive(false);
        this.imgEventClear03.gameObject.SetActive(false);
        int fullCount = GameData.invitedCount_03;
        int invited = GameData.invitedCount;
        if (invited >= GameData.invitedCount_01)
        {
            this.imgEventClear01.gameObject.SetActive(true);
        }
        if (invited >= GameData.invitedCount_02)
        {
            this.imgEventClear02.gameObject.SetActive(true);
        }
        if (invited >= GameData.invitedCount_03)
        {
            this.imgEventClear03.gameObject.SetActive(true);
        }
        // Clamping makes the bar and the label stop at the last threshold.
        invited = Mathf.Min(invited, fullCount);
        this.sldEvent01.value = (float)invited / fullCount;
        this.lblEventCount01.text = invited.ToString();
    }

    private IEnumerator _draw()
    {
        // Waits a frame, then empties the grid before filling it again.
        yield return null;
        this.clear(true);
        this.draw(true);
        yield break;
    }

    public override void Show(string dataStr, Dictionary<string, string> options)
    {
        base.Show(dataStr, options);
        // Starts from initScale so that ShowAnimation can tween up to normalScale.
        base.transform.localScale = this.uiMgr.initScale;
        this.uiMgr.OnBackScreen();
        base.gameObject.SetActive(true);
        base.StartCoroutine(this.ShowAnimation());
        LormevexServer.instance.SendInvitedList();
        if (!string.IsNullOrEmpty(dataStr) && dataStr.Equals("usePopup"))
        {
            this._usePopup = true;
        }
        else
        {
            this._usePopup = false;
        }
    }

    private IEnumerator ShowAnimation()
    {
        iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
        {
            "scale",
            this.uiMgr.normalScale,
            "time",
            0.5f,
            "easetype",
            iTween.EaseType.easeOutBack
        }));
        // Game time stops only after the 0.5 s wait, because WaitForSeconds runs on scaled time
        // and would not finish at a time scale of 0.
        yield return new WaitForSeconds(0.5f);
        if (SceneManager.instance.state == SCENE_STATE.PLAY)
        {
            Time.timeScale = 0f;
        }
        yield break;
    }

    public override void Hide()
    {
        base.Hide();
        // Popup mode skips the tween and closes right away through PopupManager.
        if (this._usePopup)
        {
            if (SceneManager.instance.state == SCENE_STATE.PLAY)
            {
                Time.timeScale = 1f;
            }
            PopupManager.instance.OnClosePopup("back");
            this.OffPnlView();
        }
        else
        {
            base.StartCoroutine(this.HideAnimation());
        }
    }

    private IEnumerator HideAnimation()
    {
        // Time is restored before the wait for the same reason as in ShowAnimation: WaitForSeconds
        // needs a nonzero time scale to finish.
        if (SceneManager.instance.state == SCENE_STATE.PLAY)
        {
            Time.timeScale = 1f;
        }
        iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
        {
            "scale",
            this.uiMgr.initScale,
            "time",
            0.5f,
            "easetype",
            iTween.EaseType.easeInBack
        }));
        yield return new WaitForSeconds(0.5f);
        this.OffPnlView();
        yield break;
    }

    private void Update()
    {
    }

    private void OnBack(GameObject go)
    {
        if (!this.uiMgr.IsTopView(this.viewType))
        {
            return;
        }
        SoundManager.instance.Play(Sound.btn_cancel);
        this.uiMgr.HidePanel(UI_VIEW.FRIEND);
    }

    protected void refreshData()
    {
        this.itemDatas.Clear();
        // Keeps only friends whose invited flag is false, in the dictionary's key order.
        foreach (string current in GameData.noneAppFriends.Keys)
        {
            GameUser gameUser = GameData.noneAppFriends[current];
            if (!gameUser.invited)
            {
                this.itemDatas.Add(current);
            }
        }
        // Shows pnlEmpty when no friends remain, but never hides it here.
        if (this.itemDatas.Count == 0)
        {
            this.pnlEmpty.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Rebuilds the list from GameData, copying the keys into an object list because the grid's
    /// setData takes a List&lt;object&gt;.
    /// </summary>
    public virtual void draw(bool isResetPos_p = true)
    {
        this.refreshData();
        this.itemDatas_obj.Clear();
        for (int i = 0; i < this.itemDatas.Count; i++)
        {
            this.itemDatas_obj.Add(this.itemDatas[i]);
        }
        this.listGrid.setData(this.scrollView, this.itemDatas_obj, isResetPos_p);
    }

    /// <summary>
    /// Empties the grid by handing it an empty list.
    /// </summary>
    public virtual void clear(bool isResetPos_p = true)
    {
        this.itemDatas_obj.Clear();
        this.listGrid.setData(this.scrollView, this.itemDatas_obj, isResetPos_p);
    }
}
