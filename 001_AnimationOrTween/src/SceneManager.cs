/*
 * Drives the game's scene flow as a state machine over SCENE_STATE. ChangeState runs cleanup for
 * the state being left, and a coroutine loads the matching scene once any pending data preload has
 * finished. The _preLoading flag links the pieces: ExitState raises it when it starts loading
 * stage data or world maps through ResourceManager, and the load-complete callbacks lower it so
 * LoadingScene can proceed. After each scene load, an action registered for the current state runs
 * once. It also restarts the game from the title, re-verifies the user on resume and caches layer
 * indices for other code.
 */
using UnityEngine;
using System.Collections;

public class SceneManager : MonoBehaviour
{
    // Layer Define
    public static int mainCamLayer;
    public static int effectLayer;
    public static int guiLayer;
    public static int td2kLayer;
    public static int loadingLayer;

    private SCENE_STATE _state;

    /// <summary>
    /// While true, LoadingScene holds back before starting the async scene load.
    /// </summary>
    private bool _preLoading = false;
    private bool _isLoading = false;

    private bool _isLoginComplete = false;

    /// <summary>
    /// At most one pending action per state; LoadingScene runs it after that state's scene has
    /// loaded and then removes it.
    /// </summary>
    System.Collections.Generic.Dictionary<SCENE_STATE, System.Action> _afterChangeAction = new System.Collections.Generic.Dictionary<SCENE_STATE, System.Action>();

    #region Singleton pattern
    private static SceneManager _instance = null;
    void Awake()
    {
        // Only the first instance is kept; Destroy removes just this component, not its
        // GameObject.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Object.Destroy(this);
        }

        Application.targetFrameRate = 60;

        InitState();
        InitTagAndLayer();
    }

    void Start()
    {
        // InitState has already set INIT for this scene, so the change to TITLE runs no exit
        // cleanup and loads the title scene.
        if (Application.loadedLevelName == "Init")
        {
            ChangeState(SCENE_STATE.TITLE);
        }
    }

    public static SceneManager instance
    {
        get
        {
            return _instance;
        }
    }


    #endregion

    #region Property

    public SCENE_STATE state
    {
        get
        {
            return _state;
        }
    }



    #endregion



    public void ChangeState(SCENE_STATE nextState)
    {
        // Asking for the current state does nothing, so cleanup and scene loading never run twice
        // for it.
        if (_state == nextState)
        {

            return;
        }

        // Cleanup runs while _state still holds the old state.
        ExitState(_state, nextState);

        SCENE_STATE oldState = _state;

        _state = nextState;

        Debug.Log("ChangeState " + oldState.ToString());

        // Only a change into TITLE or out of CUTSCENE loads the next scene here. Leaving
        // SELECT_STAGE or PLAY for another state switches to the "Loading" scene, and nothing here
        // loads the target scene until the public EnterState() is called. For example, CUTSCENE to
        // PLAY starts the world-map preload and at once begins loading "Game", which waits on
        // _preLoading.
        if (_state == SCENE_STATE.TITLE || oldState == SCENE_STATE.CUTSCENE)
        {
            EnterState(_state);
        }
    }

    public void EnterState()
    {
        EnterState(_state);
    }

    private void EnterState(SCENE_STATE currState)
    {        
        // States without a case, such as INIT and NONE, load nothing.
        switch (currState)
        {
            case SCENE_STATE.TITLE:
                StartCoroutine(LoadingScene("Title"));
                break;

            case SCENE_STATE.SELECT_STAGE:
                StartCoroutine(LoadingScene("StageSelect"));
                break;

            case SCENE_STATE.PLAY:
                StartCoroutine(LoadingScene("Game"));
                break;

            case SCENE_STATE.CUTSCENE:
                StartCoroutine(LoadingScene("CutScene"));
                break;
        }
    }

    private void ExitState(SCENE_STATE currState, SCENE_STATE nextState)
    {
        switch (currState)
        {
            case SCENE_STATE.TITLE:
                // Pairs with the AddListener in OnLoadedTitle, so each visit to the title holds
                // exactly one listener.
                Messenger.RemoveListener("InitComplete", Noti_InitComplete);

                PopupManager.instance.ClearPopupData();
                
                CameraMgr.instance.AllOffCmaera();

                SoundManager.instance.RemoveSounds();
                UIMgr.instance.RemovePanles();

                Resources.UnloadUnusedAssets();
                System.GC.Collect();     

                Application.LoadLevel("Loading");

                // 첫 로딩시 스테이지 데이터를 받기 전까지 사운드 관련작업을 못하게 _preLoading 값 true로 (사운드 매니저에서 필요)
                LoadStagesData();

                // Raised after the stage-data request, so the next LoadingScene waits until
                // onCompleteLoadStage lowers it.
                _preLoading = true;
                break;

            case SCENE_STATE.SELECT_STAGE:
                PopupManager.instance.ClearPopupData();

                SoundManager.instance.RemoveSounds();
                UIMgr.instance.RemovePanles();

                ResourceManager.instance.RemoveAllResources();

                Application.LoadLevel("Loading");
     
                // Leaving stage select starts no preload, so the gate is opened here.
                _preLoading = false;

                break;

            case SCENE_STATE.PLAY:
                PopupManager.instance.ClearPopupData();

                SoundManager.instance.RemoveSounds();
                UIMgr.instance.RemovePanles();

                ResourceManager.instance.RemoveAllResources();

                // Maps are chosen around the stage just played; onCompleteWolrdMap lowers the gate
                // when the map carrying the callback arrives.
                ResourceManager.instance.WorldMapPreLoading(GameData.playStageNumber, onCompleteWolrdMap);
                _preLoading = true;

                Application.LoadLevel("Loading");

                break;

            case SCENE_STATE.CUTSCENE:
                // Unlike the other exits, this removes no panels and loads no "Loading" scene;
                // ChangeState goes straight on to EnterState for the next state.
                PopupManager.instance.ClearPopupData();

                CameraMgr.instance.AllOffCmaera();

                SoundManager.instance.RemoveSounds();

                ResourceManager.instance.RemoveAllResources();

                ResourceManager.instance.WorldMapPreLoading(PlayerInfo.instance.currStage, onCompleteWolrdMap);
                _preLoading = true;
                break;
        }
    }


    private IEnumerator LoadingScene(string SceneName)
    {
        yield return new WaitForSeconds(0.05f);
        Debug.Log("Loading before : " + SceneName);

        // Polls once per frame until a completion callback clears _preLoading; if that callback
        // never runs, the scene never loads.
        while (_preLoading)
        {
            yield return null;
        }
        Debug.Log(" preLoading end ");
        
        _isLoading = true;
        
        AsyncOperation async = Application.LoadLevelAsync(SceneName);

        // Yielding the AsyncOperation resumes the coroutine only once the load has completed, so
        // the isDone loop below normally exits at once.
        yield return async;
        async.allowSceneActivation = false;

        while (!async.isDone)
        {
            yield return async;
        }

        yield return new WaitForSeconds(0.05f);

        async.allowSceneActivation = true;

        _isLoading = false;

        Debug.Log("LoadLevelAsync end ");

        async.allowSceneActivation = true;


        // The switch reads _state at completion, not SceneName; only TITLE has follow-up work,
        // started 0.1 s later.
        switch (_state)
        {
            case SCENE_STATE.TITLE:
                Invoke("OnLoadedTitle", 0.1f);

                break;

            case SCENE_STATE.SELECT_STAGE:

                break;

            case SCENE_STATE.PLAY:

                break;
        }

        Debug.Log( "load_ 4" );
        // Runs and removes the action registered for whichever state is current when loading
        // finishes.
        if ( _afterChangeAction.Count > 0 && _afterChangeAction.ContainsKey( _state ) )
        {
            _afterChangeAction[_state]();

            _afterChangeAction.Remove( _state );
        }
        Debug.Log( "load_ 5" );
    }

    private void OnLoadedTitle()
    {
        // Tables are reloaded and per-session data cleared before login starts 0.4 s later; the
        // InitComplete listener is removed again when the title state is left.
        LoadDatas();

        GameData.ClearData();
        PlayResultData.Reset();

        PopupManager.instance.ClearDontShowPopup();

        Debug.Log("OnLoadedTitle LoginStart");
        
        Invoke("_LoginStart", 0.4f);


        Messenger.AddListener("InitComplete", Noti_InitComplete);
    }

    private void _LoginStart()
    {
        Debug.Log("_LoginStart LoginStart");

        LoginManager.instance.LoginStart();
    }


    public void LoadDatas()
    {
        TableManager.loadTitleText();

        // The store table comes from the local asset file only when offline.
        if (NetworkManager.online == false)
        {
            ResourceManager.instance.LoadTextResourceFromAsset("tabledata_store", TableManager.onCompleteLoadTableAsset);
        }
    }

    public void LoadStagesData()
    {
        GameObject gameObject = GameObject.Find("01.DATAS");

        // The stage-data load starts only in play mode.
        if (Application.isPlaying)
            ResourceManager.instance.LoadStagesFromAsset("StagesData", onCompleteLoadStage);
    }

    private void onCompleteLoadStage(string objName, Object loadObj)
    {
        GameObject gameObject = GameObject.Find("01.DATAS");

        // The loaded stage-data prefab is placed under the "01.DATAS" object before the gate
        // opens.
        Util.CreateGameObject(gameObject, loadObj as GameObject);

        _preLoading = false;

        Debug.Log("onCompleteLoadStage");
    }

    private void onCompleteWolrdMap(string objName, Object loadObj)
    {
        // Lowering the gate lets a waiting LoadingScene continue.
        _preLoading = false;

        Debug.Log("OnCompleteWolrdMap");
    }

    private void InitState()
    {
        // Scene names other than these five leave _state at its default value.
        if (Application.loadedLevelName == "Init")
        {
            _state = SCENE_STATE.INIT;
        }
        else if (Application.loadedLevelName == "Title")
        {
            _state = SCENE_STATE.TITLE;
        }
        else if (Application.loadedLevelName == "StageSelect")
        {
            _state = SCENE_STATE.SELECT_STAGE;
        }
        else if (Application.loadedLevelName == "Game")
        {
            _state = SCENE_STATE.PLAY;
        }
        else if (Application.loadedLevelName == "CutScene")
        {
            _state = SCENE_STATE.CUTSCENE;
        }
    }

    public void InitTagAndLayer()
    {
        mainCamLayer = LayerMask.NameToLayer("CamMain");
        effectLayer = LayerMask.NameToLayer("CamEffect");
        guiLayer = LayerMask.NameToLayer("CamUI");
        td2kLayer = LayerMask.NameToLayer("CamTd2k");
        loadingLayer = LayerMask.NameToLayer("CamLoading");
    }


    /// <summary>
    /// The btnResult parameter lets this serve as the popup callback in TooLongTimeStandby; its
    /// value is not read.
    /// </summary>
    public void  OnRestartApplication(string btnResult = "yes")
    {
		Debug.Log( "onGameRestart 11");
        UIMgr.instance.ShowLoadingProgress();

        Debug.Log("onGameRestart 12");
        UIMgr.instance.RemovePanles();

        SoundManager.instance.RemoveSounds();

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        LineManager.instance.ClearLine();

        
        // The rest waits 0.5 s, after the loading progress is shown and panels, sounds and lines
        // are released.
        Invoke("RestartApplication", 0.5f);
    }

    private void RestartApplication()
    {
        Debug.Log("onGameRestart 13");
        PopupManager.instance.ClearPopupData();
        GameData.ClearData();

        Debug.Log("onGameRestart 14");
        LineManager.instance.ClearData();

        Debug.Log("onGameRestart 15");
        // Resetting to NONE makes ChangeState(TITLE) go through even when already on the title,
        // and ExitState has no case for NONE, so no exit cleanup repeats before the title scene
        // loads.
        _state = SCENE_STATE.NONE;

        Debug.Log("onGameRestart 16");
        ChangeState(SCENE_STATE.TITLE);


        Debug.Log("onGameRestart 17");
    }

    void OnApplicationPause(bool flag)
    {
        Debug.Log("SceneManager OnApplicationPause " + flag);

        if (!flag)
        {
            // On resume (flag false) in stage select or play, the user is re-verified and the ruby
            // refresh follows 0.5 s later.
            if (_state == SCENE_STATE.SELECT_STAGE || _state == SCENE_STATE.PLAY)
            {
                LormevexServer.instance.SendVerifyUser();

                Invoke("_SendRefreshRuby", 0.5f);
            }
        }
    }

    private void _SendRefreshRuby()
    {
        LormevexServer.instance.SendRefreshRuby();
    }

    public void TooLongTimeStandby()
    {
        // Pressing OK on this popup restarts through OnRestartApplication.
        PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, TextDatas.GetText( 1070021 ), OnRestartApplication);

        if (_state == SCENE_STATE.PLAY)
        {
            GameMgr.instance.SetEventMode(true, false);
        }
    }


    public void RegisterAfterAction(SCENE_STATE state, System.Action action)
    {
        // A later registration for the same state replaces the earlier one.
        if (_afterChangeAction.ContainsKey(state))
        {
            _afterChangeAction.Remove(state);
        }

        _afterChangeAction.Add(state, action);
    }

    void Update()
    {

    }


    void Noti_InitComplete()
    {
        _isLoginComplete = true;
    }

    private void _onGameQuit(string btnResult)
    {
        if (btnResult == "yes")
        {
            Application.Quit();
        }
    }

    public void OnGUI()
    {
        // Nothing is drawn on the init and title screens.
        if (state == SCENE_STATE.INIT || state == SCENE_STATE.TITLE)
        {
            return;
        }

        //-- 개발용 화면 ----------
        if (LineManager.instance.devbuild)
        {
            GUI.Label(new Rect(20, 20, 300, 50), string.Format(" {0}", GameData.localUser.userID.ToString()));
        }
    }
}
