/*
 * A pause popup that scales in over 0.5 seconds, then freezes the game by setting Time.timeScale
 * to 0 and unlocks its buttons. Each button records its choice in hideButtonId and asks UIMgr to
 * hide the panel. Hide restores time and plays the shrink tween, after which HideAnimation uses
 * hideButtonId to choose the game or scene state. A restart in an online game is handed to GameMgr
 * instead and closes the panel without the tween.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIpnlPausePopup : UIPnlView
{
    /// <summary>
    /// Values for hideButtonId that HideAnimation reads after the closing tween; Show resets it to
    /// -1, which matches none of them, so closing without a choice only turns the panel off.
    /// </summary>
    private const int BTN_ID_RESUME = 1;
    private const int BTN_ID_RESTART = 2;
    private const int BTN_ID_LOBY = 3;

    private UILabel lblStage;

    public GameObject btnLoby;
    public GameObject btnRestart;
    public GameObject btnResume;
    public GameObject btnOption;

    private UILabel lblLobyText;
    private UILabel lblRestartText;
    private UILabel lblResumeText;
    private UILabel lblOptionText;
    int hideButtonId;

    /// <summary>
    /// Set from Show until the opening tween ends; every button handler returns early while it is
    /// true, so clicks during the grow animation are ignored.
    /// </summary>
    private bool _btnLock;

    protected override void Awake()
    {
        base.Awake();

        lblStage = transform.FindChild("lblStage").GetComponent<UILabel>();

        // Inspector references take priority; a button is looked up by child name only when it is
        // left unassigned, and the option button lives under the name btnSetting.
        if (btnLoby == null)
        {
            btnLoby = transform.FindChild("btnLoby").gameObject;
        }
        if (btnRestart == null)
        {
            btnRestart = transform.FindChild("btnRestart").gameObject;
        }
        if (btnResume == null)
        {
            btnResume = transform.FindChild("btnResume").gameObject;
        }
        if (btnOption == null)
        {
            btnOption = transform.FindChild("btnSetting").gameObject;
        }

        lblLobyText = btnLoby.transform.FindChild("lblInfo").GetComponent<UILabel>();
        lblRestartText = btnRestart.transform.FindChild("lblInfo").GetComponent<UILabel>();
        lblResumeText = btnResume.transform.FindChild("lblInfo").GetComponent<UILabel>();
        lblOptionText = btnOption.transform.FindChild("lblInfo").GetComponent<UILabel>();
        // Removing each handler before adding it keeps a single subscription even if Awake runs
        // again on the same listener.
        UIEventListener.Get(btnLoby).onClick -= OnLoby;
        UIEventListener.Get(btnLoby).onClick += OnLoby;
        UIEventListener.Get(btnRestart).onClick -= OnRestart;
        UIEventListener.Get(btnRestart).onClick += OnRestart;
        UIEventListener.Get(btnResume).onClick -= OnResume ;
        UIEventListener.Get(btnResume).onClick += OnResume;
        UIEventListener.Get(btnOption).onClick -= OnOption;
        UIEventListener.Get(btnOption).onClick += OnOption ;
    }

    public override void Show(string dataStr, Dictionary<string, string> options)
    {
        base.Show(dataStr, options);
        _btnLock = true;
        GameMgr.instance.charaMgr.OffBubble();
        uiMgr.OnBackScreen();
        // The panel starts at a near-zero scale so ShowAnimation can grow it to full size.
        transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
        gameObject.SetActive(true);

        hideButtonId = -1;

        StartCoroutine(ShowAnimation());
        SetText();
    }

    IEnumerator ShowAnimation()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));

        // WaitForSeconds counts scaled time, so the game is frozen only after the 0.5 second tween
        // has played; freezing first would stall this wait.
        yield return new WaitForSeconds(0.5f);
        Time.timeScale = 0;

        _btnLock = false;
    }

    public override void Hide()
    {
        base.Hide();

        // An online restart skips the tween and the state change, because delegateRestart has
        // already restored time and passed the retry to GameMgr.OnRetryReady.
        if (NetworkManager.online && hideButtonId == BTN_ID_RESTART)
        {
            OffPnlView();
        }
        else
        {
            // Time must run again before HideAnimation starts, or its scaled WaitForSeconds would
            // never finish and no state change would follow.
            Time.timeScale = 1;
            StartCoroutine(HideAnimation());
        }
    }

    IEnumerator HideAnimation()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.0001f, 0.0001f, 0.0001f), "time", 0.5f, "easetype", iTween.EaseType.easeInBack));

        yield return new WaitForSeconds(0.5f);

        if (hideButtonId == BTN_ID_RESUME)
        {
            GameMgr.instance.ChangeState(PLAY_STATE.PLAY);
        }
        else if (hideButtonId == BTN_ID_RESTART)
        {
            GameMgr.instance.ChangeState(PLAY_STATE.START);
        }
        else if (hideButtonId == BTN_ID_LOBY)
        {
            SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
        }

        OffPnlView();

        // After a restart the bubbles turned off in Show stay off; every other exit turns them
        // back on.
        if (hideButtonId != BTN_ID_RESTART)
        {
            GameMgr.instance.charaMgr.OnBubble();
        }
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void SetText()
    {
        lblStage.text = string.Format("{0} {1}", TextDatas.GetText(TEXT_CATEGORY.Common, 3), GameMgr.instance.stageNum);
        lblLobyText.text = TextDatas.GetText(TEXT_CATEGORY.Common, 92);
        lblRestartText.text = TextDatas.GetText(TEXT_CATEGORY.Common, 90);
        lblResumeText.text = TextDatas.GetText(TEXT_CATEGORY.Common, 89);
        lblOptionText.text = TextDatas.GetText(TEXT_CATEGORY.Common, 91);
    }

    public void OnResume(GameObject go)
    {
        if (!uiMgr.IsTopView(viewType) || _btnLock)
        {
            return;
        }
        SoundManager.instance.Play(Sound.btn_click);
        hideButtonId = BTN_ID_RESUME;
        UIMgr.instance.HidePanel(UI_VIEW.PLAY_PAUSE);
    }

    IEnumerator _onResume()
    {
        yield return null;
    }

    public void OnRestart(GameObject go)
    {
        if (!uiMgr.IsTopView(viewType) || _btnLock)
        {
            return;
        }
        SoundManager.instance.Play(Sound.btn_click);

        // 다시하기
        PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, TextDatas.GetText(TEXT_CATEGORY.System, 0), delegateRestart);
    }

    void delegateRestart(string result)
    {
        if (result.Equals("yes"))
        {
            // The restart goes ahead with more than zero hearts, and -1 passes too; with 0 hearts
            // an OK popup appears, and its callback sends the player to the lobby.
            if (PlayerInfo.instance.heart > 0 || PlayerInfo.instance.heart == -1)
            {
                hideButtonId = BTN_ID_RESTART;

                // 네트워크 게임 용
                if (NetworkManager.online)
                {
                    Time.timeScale = 1;

                    GameMgr.instance.OnRetryReady(true);
                }
                else
                {
                    UIMgr.instance.HidePanel(viewType);
                }
            }
            else
            {
                PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, TextDatas.GetText(TEXT_CATEGORY.Shop, 45), delegateGotoLoby);
            }
        }
    }

    void delegateGotoLoby(string result)
    {
        hideButtonId = BTN_ID_LOBY;
        GiveUpGame();

        // goHeatNeed is registered against the SELECT_STAGE scene state, which HideAnimation
        // switches to once the panel has shrunk.
        SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, goHeatNeed);
        UIMgr.instance.HidePanel(viewType);
    }

    void goHeatNeed()
    {
        UIMgr.instance.ShowPanel(UI_VIEW.HEART_NEED, null, null);
    }

    public void OnLoby(GameObject go)
    {
        if (!uiMgr.IsTopView(viewType) || _btnLock)
        {
            return;
        }
        SoundManager.instance.Play(Sound.btn_click);

        hideButtonId = BTN_ID_LOBY;
        PopupManager.instance.OpenPopup("Normal", "YesNo", string.Empty, TextDatas.GetText(TEXT_CATEGORY.System, 1), delegateLoby);
    }

    void delegateLoby(string result)
    {
        if (result.Equals("yes"))
        {
            // 세션 종료
            if (NetworkManager.online)
            {
                GiveUpGame();
            }
            UIMgr.instance.HidePanel(viewType);
        }
    }

    private void GiveUpGame()
    {
        int playMode = -1;
        int resultRetryCount = 0;
        int gameRetryCount = 0;
        string resultEtc = string.Empty;

        // GiveUpGame always sends the same fixed arguments: playMode -1, both retry counts 0 and
        // an empty string.
        LormevexServer.instance.qhsorl_rufrhk(playMode, resultRetryCount, gameRetryCount, resultEtc);
    }

    public void OnOption(GameObject go)
    {
        if (!uiMgr.IsTopView(viewType) || _btnLock)
        {
            return;
        }
        SoundManager.instance.Play(Sound.btn_click);

        // Settings opens on top without hiding this panel, so timeScale stays at 0 while it is
        // shown.
        UIMgr.instance.ShowPanel(UI_VIEW.INGAME_SETTING, null, null);

        SoundManager.instance.Play(Sound.btn_click);
    }
}
