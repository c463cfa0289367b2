/*
 * Runs one stage of a tile-matching board game. It builds the Cell grid from stage data, drives a
 * play-state machine (LOADING, START, PLAY, PAUSE, CONTINUE, OVER, WIN) through ChangeState, and
 * keeps the board moving with coroutines started by name. While playing, UpdateBoard pulls blocks
 * into gaps and spawns new ones, BoardCheckLooper rebuilds the per-type tallies and hands active
 * cells to MatchCondition, and RutineWinCheck compares InGameData progress with the stage's
 * WinInfo. The checkedPossibleMove flag ties these together: any board change clears it,
 * DetectPossibleMoves sets it once nothing is falling, matching or active, and player swaps,
 * items, hints and win checks run only while it is set. Finishing is a stepped sequence
 * (GameOverStep or LastEventStep) that a coroutine polls; it records the result and changes scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour that expects a scene object named GameMgr. Awake registers it as the static
/// instance, and the board it builds lives under boardTrans.
/// </summary>
public class GameMgr : MonoBehaviour
{
    /// <summary>
    /// References to the sub-managers and panels it drives. Start reassigns uiInGame and uiPlayText
    /// from UIMgr, so inspector values for them are replaced. CreateResultData rebuilds resultData
    /// whenever a game ends.
    /// </summary>
    public BlockMgr blockMgr;
    public TileMgr tileMgr;
    public MatchGroupMgr mgMgr;
    public SkillMgr skillMgr;
    public BulletMgr bulletMgr;
    public CharacterMgr charaMgr;
    public SpawnBlockMgr spBlockMgr;
    public UIpnlInGame uiInGame;
    public UIPnlPlayText uiPlayText;
    public ResultData resultData;

    /// <summary>
    /// Stage number used for tutorial checks, first-clear reporting and edit-mode loading. Loading
    /// copies it from GameData.playStageNumber before that value is clamped.
    /// </summary>
    public int stageNum;
    /// <summary>
    /// Stage definition (board, spawn and win data). Loading sets it, or InitGame does outside play
    /// mode; START and the prematch fixers read it.
    /// </summary>
    private StageInfo _currStageInfo;
    public GameObject boardBackDimmed;

    /// <summary>
    /// Prefab for the floating score number. InitSocreFreeList makes a pool of these under
    /// boardTrans, and freeScoreList holds the inactive ones.
    /// </summary>
    public GameObject scorePrefab;
    private List<UIIngScore> freeScoreList = new List<UIIngScore>();



    // Inspector variables for debugging    
    public bool moveOnlyAfterSettle;
    /// <summary>
    /// When true, BoardChecker skips a pass while any cell is falling, waiting to match or marked
    /// for destroy.
    /// </summary>
    public bool checkOnlyAfterStable = true;


    /// <summary>
    /// Set in Awake, looked up lazily by the instance property, and cleared in OnDestroy.
    /// </summary>
    private static GameMgr _instance;
    /// <summary>
    /// Changed only through ChangeState, so the matching ExitState and EnterState actions always
    /// run.
    /// </summary>
    private PLAY_STATE _playState;
    /// <summary>
    /// Progress of the game-over and win sequences. The code advances them by adding 1, so the enum
    /// order is the order of the steps.
    /// </summary>
    public GameOverStep gameOverStep;
    public LastEventStep lastEventStep;
    /// <summary>
    /// SetEventMode writes both fields together. _isEventMode pauses hint search and win checks,
    /// and StartAction waits for it to turn off.
    /// </summary>
    private bool _isInput = false;
    private bool _isEventMode = false;

    /// <summary>
    /// Board size in cells. LoadBoardInfo overwrites these from the stage's BoardInfo, so the 8 x 8
    /// defaults matter only before a board is loaded.
    /// </summary>
    public int boardWidth = 8;
    public int boardHeight = 8;
    public Transform boardTrans;
    /// <summary>
    /// Count of non-empty cells that are not RAINBOW_WATER tiles, recomputed by InitAllCells. The
    /// gold-tile goal is met when the filled count equals it.
    /// </summary>
    public int vaildCellCount;
    /// <summary>
    /// Indexed [x, y] with 0 &lt;= x &lt; boardWidth and 0 &lt;= y &lt; boardHeight. LoadBoardInfo
    /// allocates a new array, so an array obtained earlier through GetBoard no longer reflects the
    /// board after a reload.
    /// </summary>
    private Cell[,] _board;
    /// <summary>
    /// Settled flag. NotifyBoardHasChanged clears it on every move, drop, spawn or shuffle.
    /// DetectPossibleMoves sets it once IsCheckPossibleMove finds nothing busy, falling, active,
    /// match-ready or marked. Drags, items (IsReadyItem), hints and win checks all require it to be
    /// true.
    /// </summary>
    public bool checkedPossibleMove = false;
    /// <summary>
    /// True while RevertMove is undoing a swap that made no match; DraggedFromHere refuses new
    /// drags during that time.
    /// </summary>
    public bool alreadySwitch = false;
    /// <summary>
    /// Per-color tally of non-special blocks, indexed by (int)BLOCK_COLOR. UpdateBoardInfos
    /// rebuilds it from the board on each BoardChecker pass, and AddBoardColorCount adjusts it
    /// between passes.
    /// </summary>
    private int[] _boardColorCounts = new int[6];
    /// <summary>
    /// _boardGoalSubCounts is indexed by a GOAL block's color and _boardAbilityCounts by
    /// (int)BLOCK_A_TYPE, so with these sizes those values must stay within 0 to 2.
    /// </summary>
    private int[] _boardGoalSubCounts = new int[3];
    private int[] _boardAbilityCounts = new int[3];
    /// <summary>
    /// Cells whose mark was switched on through AddMarkCell; ClearAllMarkCell turns each mark off
    /// and empties the list.
    /// </summary>
    private List<Cell> _onMarkCells = new List<Cell>();
    /// <summary>
    /// Gold-ability and bomb-ability cells. UpdateBoardInfos refills these lists, and AddGoldCell
    /// and AddBombCell also append to them. The bomb list decides the bomb failure and receives the
    /// extra count on a continue.
    /// </summary>
    private List<Cell> _goldBlockCells = new List<Cell>();
    private List<Cell> _bombBlockCells = new List<Cell>();
    /// <summary>
    /// Cells grouped by block type and by obstacle type. Loading creates one list per key (7 block
    /// types, 5 obstacle types), and InitBoardCountInfos only clears those lists. A type value
    /// outside those ranges has no key, and the indexers throw for it.
    /// </summary>
    private Dictionary<BLOCK_TYPE, List<Cell>> _dicTypeCellList = new Dictionary<BLOCK_TYPE, List<Cell>>();
    private Dictionary<OBSTACLE_TYPE, List<Cell>> _dicObstacleCellList = new Dictionary<OBSTACLE_TYPE, List<Cell>>();
    /// <summary>
    /// Filled CIRCLE, CROSS and RAINBOW cells found by the last UpdateBoardInfos pass. The win
    /// sequence detonates them before it finishes.
    /// </summary>
    private List<Cell> _breakablePowerCells = new List<Cell>();
    /// <summary>
    /// True once a hint is showing; CheckFindMatch does nothing more until StopHint clears it.
    /// </summary>
    public bool isPalyHint = false;

    /// <summary>
    /// Candidate moves found by FindSuggestBlocks. Each entry is the suggestData object owned by a
    /// block, so a rescan of the same block reuses and overwrites it.
    /// </summary>
    private List<SuggestBlockData> suggestBlockDatas = new List<SuggestBlockData>();
    /// <summary>
    /// Non-empty while a shuffle is running. IsAllStopBlocks treats that as busy, which pauses
    /// UpdateBoard's gravity until ShuffleBlock empties the list.
    /// </summary>
    public List<Cell> shuffleCells = new List<Cell>();
    /// <summary>
    /// Time summed by CheckFindMatch before a hint plays; PlayHint and StopHint reset it.
    /// </summary>
    private float _hintDelayTimer = 0f;


    /// <summary>
    /// The wanted-food color glow plays once per settled board, after _glowDelayTimer reaches 0.2;
    /// ResetGlowValues re-arms it.
    /// </summary>
    private bool isPlayGlow = false;



    private float _glowDelayTimer = 0f;
    /// <summary>
    /// Cleared by PlayerMadeMove, so the low-moves notice plays at most once between two player
    /// moves.
    /// </summary>
    private bool isNotifyMoveCount = false;  // 안내 카운터 이동


    public bool cheatMode = false;


    #region Win Head

    /// <summary>
    /// Seconds between win and fail checks in RutineWinCheck.
    /// </summary>
    public float checkSpeed = 0.1f;
    /// <summary>
    /// Win and fail rules for the stage: the move or time limit, the star scores and three goal
    /// slots. LoadWinInfo sets it from the stage data in InitGame.
    /// </summary>
    public WinInfo winInfo;



    #endregion


    /// <summary>
    /// Returns the registered instance, or looks up the scene object named GameMgr when none is
    /// registered. If no such object exists, go is null and GetComponent throws a
    /// NullReferenceException.
    /// </summary>
    public static GameMgr instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = GameObject.Find("GameMgr");
                _instance = go.GetComponent<GameMgr>();
            }
            return _instance;
        }
    }

    public PLAY_STATE playState
    {
        get
        {
            return _playState;
        }
    }

    /// <summary>
    /// All state changes go through here. A request for the current state is ignored. Otherwise
    /// ExitState sees the old state and the target, the field is updated, and EnterState gets the
    /// new state plus the one left. EnterState branches on that previous state, for example to
    /// start the board loops only when coming from START.
    /// </summary>
    public void ChangeState(PLAY_STATE nextState)
    {
        if (_playState == nextState)
            return;

        ExitState(_playState, nextState);
        PLAY_STATE prevState = _playState;
        _playState = nextState;
        EnterState(_playState, prevState);
    }

    /// <summary>
    /// Side effects of entering a state. Several branches start coroutines by string name so that
    /// ExitState, the OVER branch and CompleteLastEvent can stop them by the same name. Unity's
    /// StopCoroutine(string) stops only coroutines started with the string overload.
    /// </summary>
    void EnterState(PLAY_STATE currState, PLAY_STATE prevState)
    {
        switch (currState)
        {
            case PLAY_STATE.LOADING:
                StartCoroutine(Loading());
                break;

            case PLAY_STATE.START:
                // START serves the first game and every retry. The managers, the tutorial,
                // InGameData and PlayResultData are reset before StartBoard rebuilds the board
                // from _currStageInfo.
                CameraMgr.instance.OffCamera(CAMERA_KIND.MAIN);

                // After a pause, UpdateBoard and BoardCheckLooper are still running.
                // StopAllCoroutines ends them and any other coroutine, so the START to PLAY
                // transition can start fresh copies.
                if (prevState == PLAY_STATE.PAUSE)
                {
                    StopAllCoroutines();
                }

                blockMgr.InitFreeList();
                tileMgr.ResetEmptyTileList();
                mgMgr.Reset();
                skillMgr.Reset();
                TutorialMgr.instance.InitInGameTutorialMgr();
                spBlockMgr.Init(_currStageInfo.spawnInfo);
                BoardEffectMgr.instance.Reset();
                uiInGame.ResetGame(this);
                InGameData.ResetData();
                PlayResultData.Reset();
                CameraMgr.instance.OnCamera(CAMERA_KIND.EFFECT);
                StartBoard();
                charaMgr.InitGame();
                StopHint();
                // StartAction runs the intro and then enters PLAY; until then no gravity, match or
                // win loop runs.
                StartCoroutine(StartAction());
                break;

            // The win check restarts on every entry because it ends by itself once the state
            // leaves PLAY. The two board loops never end by themselves. They are started only on
            // an entry from START; other entries, such as after PAUSE or DoContinue, keep the
            // loops already running.
            case PLAY_STATE.PLAY:
                CameraMgr.instance.OnCamera(CAMERA_KIND.EFFECT);
                StartWinCheck();

                if (prevState == PLAY_STATE.START)
                {
                    StartCoroutine("UpdateBoard");
                    StartCoroutine("BoardCheckLooper");
                }
                break;

            // Shows the pause panel and hides the effect camera and the character bubbles.
            // ExitState reverses the panel and bubble changes.
            case PLAY_STATE.PAUSE:  // 팝업 활성화
                UIMgr.instance.ShowPanel(UI_VIEW.PLAY_PAUSE);
                CameraMgr.instance.OffCamera(CAMERA_KIND.EFFECT);
                charaMgr.OffBubble();
                break;

            // WinCheckProcess enters this state after it stores the fail type in
            // InGameData.continueInfo. DoContinue changes the state back to PLAY once a continue
            // is in progress.
            case PLAY_STATE.CONTINUE:
                SoundManager.instance.Play(Sound.continue_popup);
                UIMgr.instance.ShowPanel(UI_VIEW.PLAY_CONTINUE);
                break;

            case PLAY_STATE.OVER:  // UI : GameOver
                StopHint();
                AllStopHint();
                uiPlayText.SetPopup(PLAY_POPUP_TEXT.Text_GameO);
                UIMgr.instance.ShowPanel(UI_VIEW.PLAY_TEXT_EVENT);
                uiPlayText.PlayAnimation();

                // The board loops stop here, so no drop or match resolves during the game-over
                // sequence. A retry goes through START and then PLAY, which starts them again.
                StopCoroutine("UpdateBoard");
                StopCoroutine("BoardCheckLooper");
                EndWinCheck();
                gameOverStep = GameOverStep.STEP1;
                // Every failure other than running out of moves destroys each bomb cell and plays
                // the bomb game-over board effect.
                if (InGameData.continueInfo.failType != ContinueInfo.FailType.Move_Zero)  // Bomb 실패
                {
                    for (int i = 0; i < _bombBlockCells.Count; ++i)
                    {
                        _bombBlockCells[i].DestroyBox(null, false);
                    }
                    BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.BOMB_GAMEOVER, 4, 4);
                }
                SoundManager.instance.Play(Sound.gameover);
                charaMgr.GameEndBehaviours();
                // GameOverRoutine then polls the GameOverStep sequence each frame while the state
                // stays OVER.
                StartCoroutine(GameOverRoutine());
                break;

            // On a win, hints and the win check stop, and the LastEvent coroutine takes over from
            // STEP1. The board loops keep running, so bonus skills and power blocks can still
            // resolve.
            case PLAY_STATE.WIN:
                {
                    StopHint();
                    AllStopHint();
                    EndWinCheck();
                    charaMgr.GameEndBehaviours();
                }
                lastEventStep = LastEventStep.STEP1;

                StartCoroutine("LastEvent");
                break;
        }
    }

    /// <summary>
    /// Cleanup for the state being left; nextState is passed, but no branch reads it.
    /// </summary>
    void ExitState(PLAY_STATE currState, PLAY_STATE nextState)
    {
        switch (currState)
        {
            case PLAY_STATE.LOADING:
                break;

            case PLAY_STATE.START:
                break;

            case PLAY_STATE.PLAY:
                UIMgr.instance.HidePanel(UI_VIEW.PLAY_INFO);
                break;

            case PLAY_STATE.PAUSE:  // 팝업 비활성화
                UIMgr.instance.HidePanel(UI_VIEW.PLAY_PAUSE);
                charaMgr.OnBubble();
                // Leaving PAUSE for any state restores the normal time scale.
                Time.timeScale = 1;
                break;

            case PLAY_STATE.CONTINUE:
                break;

            case PLAY_STATE.OVER:
                break;

            case PLAY_STATE.WIN:
                // Stops the win sequence when the state changes part-way through it.
                StopCoroutine("LastEvent");
                break;
        }
    }

    /// <summary>
    /// Registers the instance before any Start runs. It finds the board root by name when none was
    /// assigned in the inspector, because InitBoardPosition, ClearBoard and the score pool all need
    /// boardTrans.
    /// </summary>
    void Awake()
    {
        _instance = this;

        if (boardTrans == null)
        {
            boardTrans = GameObject.Find("Board").transform;
        }
    }


    /// <summary>
    /// Takes the panels from UIMgr here, after every Awake has run. It then enters LOADING, which
    /// begins the whole start-up chain.
    /// </summary>
    void Start()
    {
        uiInGame = UIMgr.instance.GetpnlView(UI_VIEW.PLAY) as UIpnlInGame;
        uiPlayText = UIMgr.instance.GetpnlView(UI_VIEW.PLAY_TEXT_EVENT) as UIPnlPlayText;
        CameraMgr.instance.OffCamera(CAMERA_KIND.MAIN);
        ChangeState(PLAY_STATE.LOADING);
    }

    /// <summary>
    /// Empties every cached list, including each list inside the two dictionaries. It drops the
    /// manager references and the static instance, so a later instance lookup searches the scene
    /// again.
    /// </summary>
    void OnDestroy()
    {
        _onMarkCells.Clear();
        _goldBlockCells.Clear();
        _bombBlockCells.Clear();
        foreach (OBSTACLE_TYPE obstacleType in _dicObstacleCellList.Keys)
        {
            _dicObstacleCellList[obstacleType].Clear();
        }
        _dicObstacleCellList.Clear();
        foreach (BLOCK_TYPE blockType in _dicTypeCellList.Keys)
        {
            _dicTypeCellList[blockType].Clear();
        }
        _dicTypeCellList.Clear();
        _breakablePowerCells.Clear();
        freeScoreList.Clear();
        shuffleCells.Clear();
        for (int i = 0; i < suggestBlockDatas.Count; ++i)
        {
            suggestBlockDatas[i].Clear();
        }
        suggestBlockDatas.Clear();

        blockMgr = null;
        tileMgr = null;
        mgMgr = null;
        skillMgr = null;
        bulletMgr = null;
        charaMgr = null;
        spBlockMgr = null;
        _instance = null;
    }

    void Update()
    {
    }

    /// <summary>
    /// Runs once, from LOADING. It turns on the back screen and starts the fades, creates the
    /// per-type cell lists, picks the stage and lets InitGame prepare it, then waits one frame
    /// before entering START.
    /// </summary>
    IEnumerator Loading()
    {
        UIMgr.instance.OnBackScreen();
        UIMgr.instance.OnFade(200, 200f, 0f);
        UIMgr.instance.backScreen.OnFade(255, 200f, 1f);
        // Dictionary.Add throws on a key that already exists, so this coroutine may run only once
        // per GameMgr. Retries go through START, and InitBoardCountInfos only clears these lists.
        for (int i = 0; i < 7; ++i)
        {
            List<Cell> cellList = new List<Cell>();
            _dicTypeCellList.Add((BLOCK_TYPE)i, cellList);
        }

        for (int i = 0; i < 5; ++i)
        {
            List<Cell> cellList = new List<Cell>();
            _dicObstacleCellList.Add((OBSTACLE_TYPE)i, cellList);
        }



        // stageNum takes the requested number before the clamp, while GameData.playStageNumber is
        // capped at GetMaxStage() - 1. With 30 stages, a request for 40 loads stage data 29.
        stageNum = GameData.playStageNumber;
        if (GameData.playStageNumber > StagesData.instance.GetMaxStage() - 1)
        {
            GameData.playStageNumber = StagesData.instance.GetMaxStage() - 1;
        }

        _currStageInfo = StagesData.instance.GetStage(GameData.playStageNumber);

        InitGame();
        // One end-of-frame wait lets the cleared board and the fading screen render before START
        // builds the new board.
        yield return new WaitForEndOfFrame();               


        ChangeState(PLAY_STATE.START);

    }

    /// <summary>
    /// Intro before play. It shows the board and the goal popup and waits for each animation to
    /// finish. It then applies the extra-moves start item, waits out any event mode, and opens the
    /// tutorial popup or the block-info setup. Only after that does it enter PLAY.
    /// </summary>
    IEnumerator StartAction()
    {
        yield return new WaitForEndOfFrame();
        OnBoard();
        uiPlayText.SetPopup(PLAY_POPUP_TEXT.Text_Start);
        if (!UIMgr.instance.isBackScreen)
        {
            UIMgr.instance.OnBackScreen();
        }
        yield return new WaitForEndOfFrame();
        CameraMgr.instance.OnCamera(CAMERA_KIND.MAIN);
        charaMgr.InitCharacters();
        UIMgr.instance.ShowPanel(UI_VIEW.PLAY_GOAL_POPUP);
        UIPnlGoalPopup uiGoalPopup = UIMgr.instance.GetpnlView(UI_VIEW.PLAY_GOAL_POPUP) as UIPnlGoalPopup;        
        uiGoalPopup.PlayAnimation();
        // Polls once per frame until the goal popup animation reports finished; the start text
        // appears only afterwards.
        while (uiGoalPopup.IsPlayAnimation())
        {
            yield return null;            
        }

        uiInGame.PlayAnimation(UIpnlInGame.AniType.StartItemSlot);
        uiInGame.PlayAnimation(UIpnlInGame.AniType.StartMove);

        UIMgr.instance.OffBackScreen(true);
        UIMgr.instance.HidePanel(UI_VIEW.PLAY_GOAL_POPUP);
        uiPlayText.SetPopup(PLAY_POPUP_TEXT.Text_Start);
        UIMgr.instance.ShowPanel(UI_VIEW.PLAY_TEXT_EVENT);
        uiPlayText.PlayAnimation();

        while( uiPlayText.IsPlayAnimation() )
        {
            yield return null;
        }


        charaMgr.StartBehaviours();
        // Gives the characters one second after their behaviours start before start items and
        // tutorial popups appear.
        yield return new WaitForSeconds(1f);

        // 게임 진입 아이템이 남아있다. Infinite Heart, Extra Gold, Extra Ruby는 게임 진입전 팝업에서 소진하고 시작한다.
        if (GameData.DoesUseStartItem("S_AddMove_3"))
        {
            skillMgr.UseStartItem("S_AddMove_3", false);
        }

        // The start item or other start effects can switch event mode on, and the tutorial popup
        // waits until it is off.
        while (IsEventMode())  // Event branch
        {
            yield return null;
        }
        // 튜토리얼 스테이지
        if (TutorialMgr.instance.IsTutorialStage())
        {            
            TutorialMgr.instance.ShowStartPopup(stageNum);
            while (IsEventMode())  // Event branch
            {
                yield return null;
            }
        }
        else  // 튜토리얼 아님
        {
            // 이벤트 연출 블럭 생성
            TutorialMgr.instance.SetStartBlockInfoPopup();
        }

        // Clearing the settled flag makes DetectPossibleMoves check the board again before the
        // player can act or a hint appears.
        checkedPossibleMove = false;
        ChangeState(PLAY_STATE.PLAY);
    }

    /// <summary>
    /// In play mode it only clears board objects and loads WinInfo, because START rebuilds the
    /// board through StartBoard. Outside play mode it reloads the stage by stageNum and builds the
    /// board at once, so the editor reflects spawn changes.
    /// </summary>
    public void InitGame()
    {
        if (Application.isPlaying)  // 재도전 처리
        {
            ClearBoard();               
            this.LoadWinInfo(_currStageInfo.winInfo);            
        }
        else  // Edit Mode 스폰 변경 대응
        {
            _currStageInfo = StagesData.instance.GetStage(stageNum);
            spBlockMgr.Init(_currStageInfo.spawnInfo);
            LoadBoardInfo(_currStageInfo.boardInfo);
            StartBoard();
        }
    }

    /// <summary>
    /// Builds the playable board in a fixed order: cells and blocks, board centering, per-cell
    /// init, the score pool, removal of ready-made runs, and the tallies. Start items come last, so
    /// they act on the finished board.
    /// </summary>
    private void StartBoard()
    {

        LoadBoardInfo(_currStageInfo.boardInfo);   // EditMode에서 작동하면 안됨.
        InitBoardPosition();
        InitAllCells();
        // The pool is refilled after LoadBoardInfo because ClearBoard destroys every child of
        // boardTrans, including score objects from an earlier game.
        InitSocreFreeList();

        // SetNotMatchBoard acts only in play mode; in edit mode the board keeps whatever runs the
        // random colors produced.
        SetNotMatchBoard();    // 시작부터 매치 랭글리 꼬임 방지                        

        if (Application.isPlaying)
        {
            // This only clears the tallies and lists; BoardChecker refills them once PLAY begins.
            InitBoardCountInfos();
        }

        // 게임 시작시 바로 적용되야 하는 아이템
        if (GameData.DoesUseStartItem("S_RingCross"))
        {
            skillMgr.UseStartItem("S_RingCross", false);
        }
        if (GameData.DoesUseStartItem("S_Ring"))
        {
            skillMgr.UseStartItem("S_Ring", false);
        }
        if (GameData.DoesUseStartItem("S_Cross"))
        {
            skillMgr.UseStartItem("S_Cross", false);
        }
        if (GameData.DoesUseStartItem("S_RainBowCandy"))
        {
            skillMgr.UseStartItem("S_RainBowCandy", false);
        }
        if (GameData.DoesUseStartItem("S_RainbowWater"))
        {
            skillMgr.UseStartItem("S_RainbowWater", false);
        } 

        // Without a network connection, the store and player data are set up from local data.
        if (!NetworkManager.online)
        {
            StoreDatas.instance.FirstClientData();
            PlayerInfo.instance.StartLocalData();
        }


        // Lets the hint search run again on the new board.
        isPalyHint = false;
    }

    /// <summary>
    /// Rebuilds _board from the stage data. Every position gets a Cell and a tile, but only tiles
    /// accepted by Tile.IsFillBlockTileType get a block. An unset block type comes from the
    /// spawner's random type. An unset color becomes C1 for a stage-placed GOAL block, or a random
    /// spawner color otherwise.
    /// </summary>
    public void LoadBoardInfo(BoardInfo boardInfo)
    {
        boardWidth = boardInfo.width;
        boardHeight = boardInfo.height;

        // A fresh array is allocated on every call, so Cell references kept from an earlier board
        // are not part of _board.
        _board = new Cell[boardWidth, boardHeight];

        // Destroys all existing children of boardTrans before outlines, tiles and blocks are
        // created under it.
        ClearBoard();

        tileMgr.CreateOutLines(_currStageInfo.boardInfo);

        Vector3 localPos;
        for (int posX = 0; posX < boardWidth; ++posX)
        {
            for (int posY = 0; posY < boardHeight; ++posY)
            {
                // Local positions step by 76 per cell: x 0 maps to -266 and x 7 to 266, and y 0
                // maps to -430.
                localPos.x = ConvertBoardPosXToLocalPosX(posX);
                localPos.y = ConvertBoardPosYToLocalPosY(posY);
                localPos.z = 0;
                _board[posX, posY] = new Cell(this, posX, posY, localPos);                

                BlockData blockData = boardInfo.GetBlockData(posX, posY);
                TileData tileData = boardInfo.GetTileData(posX, posY);

                _board[posX, posY].CreateTile(tileData);

                if (Tile.IsFillBlockTileType(tileData.type))
                {
                    BLOCK_TYPE blockType;
                    if (blockData.type == BLOCK_TYPE.NULL)
                        blockType = spBlockMgr.RandomType();
                    else
                        blockType = blockData.type;

                    BLOCK_COLOR blockColor;
                    if (blockData.color == BLOCK_COLOR.NULL)
                    {
                        // GOAL is tested on the stage's own type, so a GOAL type picked at random
                        // still gets a random color.
                        if (blockData.type == BLOCK_TYPE.GOAL)
                        {
                            blockColor = BLOCK_COLOR.C1;
                        }
                        else
                        {
                            blockColor = spBlockMgr.RandomColor();
                        }
                    }                        
                    else
                        blockColor = blockData.color;

                    _board[posX, posY].CreateBlock(blockType, blockColor);

                    // The ability is copied from the stage data even when the type and color were
                    // random.
                    _board[posX, posY].block.abilityType = blockData.abilityType;
                }
            }
        }
    }

    /// <summary>
    /// Restarts the scan from (0, 0) each time FindPrematches recolors a block, so the board is
    /// rescanned after every single fix until a full pass finds nothing. After a fix, posX is set
    /// to -1, and the outer ++posX turns it into 0. posY needs no reset, because the inner loop
    /// starts again at 0.
    /// </summary>
    private void SetNotMatchBoard()
    {
        int attempts = 0;

        if (Application.isPlaying)
        {
            for (int posX = 0; posX < boardWidth; ++posX)
            {
                for (int posY = 0; posY < boardHeight; ++posY)
                {
                    attempts++;

                    if (FindPrematches(posX, posY))
                    {
                        posX = -1;
                        posY = -1;
                        break;
                    }
                    // After more than 9999 cell visits, the scan logs a message and breaks out of
                    // the current column.
                    if (attempts > 9999)
                    {
                        Debug.Log(" failed to eliminate pre-start match... ");                        
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks for a run of three same-colored matchable blocks that starts at (xPos, yPos), first
    /// toward higher x, then toward higher y. On a run, it recolors one block of the run to a
    /// random different color. It picks only blocks whose stage color is unset, so colors fixed in
    /// the stage data stay as they are. Returns true if it changed a block.
    /// </summary>
    private bool FindPrematches(int xPos, int yPos)
    {
        int horCount = 0;
        int verCount  = 0;

        if (!_board[xPos, yPos].CanBeMatchedType())
            return false;

        BLOCK_COLOR type = _board[xPos, yPos].block.blockColor;

        // Counts same-colored neighbours toward higher x, stopping at the first mismatch or after
        // two, since two neighbours already make a run of three. Example: C2 at x 1, 2 and 3 of
        // one row gives horCount 2 for xPos 1.
        for (int x = xPos + 1; x < boardWidth; ++x)
        {
            if (_board[x, yPos].CanBeMatchedType() && _board[x, yPos].block.blockColor == type)
            {
                horCount++;
            }
            else
            {
                break;
            }

            if (horCount == 2)
            {
                break;
            }            
        }


        // Draws spawner colors until one differs from the run's color; the horizontal and vertical
        // fixes use the same replacement color.
        BLOCK_COLOR prevType = type;
        while (type == prevType)
        {
            prevType = spBlockMgr.RandomColor();
        }
        BoardInfo boardInfo = _currStageInfo.boardInfo;
        BlockData blockDataA = null;
        BlockData blockDataB = null;
        BlockData blockDataC = null;

        // Prefers the farthest block of the run (xPos + 2), then the middle one, then the start
        // cell, taking the first whose stage color is unset. In the example above, (3, y) changes
        // color if its stage color is unset. If all three colors are fixed, nothing changes and
        // the vertical check still runs.
        if (horCount > 1)
        {
            bool checkedColor = false;
            if (xPos + 2 < boardWidth)
                blockDataA = boardInfo.GetBlockData(xPos + 2, yPos);
            if (xPos + 1 < boardWidth)
                blockDataB = boardInfo.GetBlockData(xPos + 1, yPos);
            blockDataC = boardInfo.GetBlockData(xPos, yPos);

            if (blockDataA != null && blockDataA.color == BLOCK_COLOR.NULL)
            {
                _board[xPos + 2, yPos].SetChangeColor(prevType);                
                _board[xPos + 2, yPos].block.abilityType = blockDataA.abilityType;
                checkedColor = true;
            }
            else 
            if (blockDataB != null && blockDataB.color == BLOCK_COLOR.NULL)
            {
                _board[xPos + 1, yPos].SetChangeColor(prevType);                
                _board[xPos + 1, yPos].block.abilityType = blockDataB.abilityType;
                checkedColor = true;
            }
            else
            if (blockDataC.color == BLOCK_COLOR.NULL)
            {
                _board[xPos, yPos].SetChangeColor(prevType);                
                _board[xPos, yPos].block.abilityType = blockDataC.abilityType;
                checkedColor = true;
            }

            if (checkedColor)
                return true;
        }

        // The same count and fix along increasing y.
        for (int y = yPos + 1; y < boardHeight; ++y)
        {
            if (_board[xPos, y].CanBeMatchedType() && _board[xPos, y].block.blockColor == type)
            {
                verCount++;
            }
            else
            {
                break;
            }

            if (verCount == 2)
            {
                break;
            }            
        }

        blockDataC = null;
        blockDataB = null;
        blockDataA = null;

        if (verCount > 1)
        {
            bool checkedColor = false;
            if (yPos + 2 < boardHeight)
                blockDataA = boardInfo.GetBlockData(xPos, yPos + 2);
            if (yPos + 1 < boardHeight)
                blockDataB = boardInfo.GetBlockData(xPos, yPos + 1);
            blockDataC = boardInfo.GetBlockData(xPos, yPos);

            if (blockDataA != null && blockDataA.color == BLOCK_COLOR.NULL)
            {
                _board[xPos, yPos + 2].SetChangeColor(prevType);                
                _board[xPos, yPos + 2].block.abilityType = blockDataA.abilityType;
                checkedColor = true;
            }
            else
            if (blockDataB != null && blockDataB.color == BLOCK_COLOR.NULL)
            {
                _board[xPos, yPos + 1].SetChangeColor(prevType);                
                _board[xPos, yPos + 1].block.abilityType = blockDataB.abilityType;
                checkedColor = true;
            }
            else
            if (blockDataC.color == BLOCK_COLOR.NULL)
            {
                _board[xPos, yPos].SetChangeColor(prevType);                
                _board[xPos, yPos].block.abilityType = blockDataC.abilityType;
                checkedColor = true;
            }
            if (checkedColor)
                return true;
        }

        // No run of three starts here, or no block of the run could be recolored.
        return false;
    }

    /// <summary>
    /// Records the result at the end of a game. On a win, offline play grants the rewards first.
    /// The score, gold and fever counts are then either passed to qhsorl_rufrhk or saved to
    /// PlayerInfo. On a game over, the result data is rebuilt, and either zeros are passed online
    /// or the loss is saved offline.
    /// </summary>
    void OnFinshGame()
    {        

        if (playState == PLAY_STATE.WIN)
        {

            if (!NetworkManager.online)
            {
                CreateRewardData();
            }

            // resultData must already be set; both callers in this class run CreateResultData just
            // before this method.
            int Score = resultData.GetResultScore();
            int Star = resultData.GetResultStar();
            int blockCount = InGameData.GetBreakAllGoldCount();
            int feavorBoxCount = InGameData.GetFeaverSuccessCount();

            // Online, a win on the stage equal to PlayerInfo's currStage is flagged as a first
            // clear before the result is sent.
            if (NetworkManager.online)
            {
                // stageSelect 인스턴스가 생성되지 않았으면(최초 스테이지 진행)
                if (stageNum == PlayerInfo.instance.currStage)
                {
                    // 서버 전송용 첫 클리어를 설정한다.
                    PlayResultData.SetClearEvent(stageNum);
                }
                LormevexServer.instance.qhsorl_rufrhk(Score, blockCount, feavorBoxCount, string.Empty);
            }
            else
            {
                PlayerInfo.instance.SetGameWinPlayerInfo(stageNum, resultData);
            }
            return;
        }

        if (_playState == PLAY_STATE.OVER)
        {
            CreateResultData();

            int Score = 0;
            int blockCount = 0;
            int feavorBoxCount = 0;
            if (NetworkManager.online)
            {
                LormevexServer.instance.qhsorl_rufrhk(Score, blockCount, feavorBoxCount, string.Empty);
            }
            else
            {
                PlayerInfo.instance.SetGameOverPlayerInfo(stageNum);
            }
        }
    }

    /// <summary>
    /// Turns the current score into 0 to 3 stars against the WinInfo thresholds, checking from the
    /// highest down. Example: thresholds 1000, 2000 and 3000 with a score of 2500 give 2 stars; any
    /// score below scoreStar1 gives 0.
    /// </summary>
    void CreateResultData()
    {
        int score = InGameData.GetScore();
        int star = 1;
        if (score >= winInfo.scoreStar3)
        {
            star = 3;
        }
        else if (score >= winInfo.scoreStar2)
        {
            star = 2;
        }
        else if (score >= winInfo.scoreStar1)
        {
            star = 1;
        }
        else
        {
            star = 0;
        }
        resultData = new ResultData(score, star);
    }
    /// <summary>
    /// Offline clear reward: one heart, one ruby, gold of 100 plus 10 per gold block broken, and
    /// one box per successful fever. Example: 4 gold blocks and 2 fevers give 140 gold and 2 boxes.
    /// The reward is stored in InGameData.rewardData and handed to PlayerInfo.GetReward.
    /// </summary>
    void CreateRewardData()
    {
        InGameData.rewardData = new RewardData();

        // 클리어시 지급 되는 컨텐츠 : 하트 1, 루비 1
        InGameData.rewardData.AddRewardData(RewardKind.HEART, 1);
        InGameData.rewardData.AddRewardData(RewardKind.RUBY, 1);

        int goldBoxCount = InGameData.GetBreakAllGoldCount();
        // 클리어시 지급 되는 컨텐츠 : 골드 100 + 골드 해금 갯수 * 10
        InGameData.rewardData.AddRewardData(RewardKind.GOLD, (100 + (10 * goldBoxCount)));

        int feaverGet = InGameData.GetFeaverSuccessCount();
        if (feaverGet > 0)
        {
            // 클리어시 지급 되는 컨텐츠 : 피버 보상은 피버모드를 성공한 만큼 보상
            InGameData.rewardData.AddRewardData(RewardKind.BOX, feaverGet);
        }

        PlayerInfo.instance.GetReward(InGameData.rewardData);
    }    

    /// <summary>
    /// Takes down the board view before the ready panel for another try. Giving up passes a score
    /// of -1 to qhsorl_rufrhk and opens the ready panel at once. Otherwise pending server popups
    /// open first, and the ready panel waits until they have all closed.
    /// </summary>
    public void OnRetryReady(bool giveup)
    {
        if (giveup)
        {
            int Score = -1;
            int blockCount = 0;
            int feavorBoxCount = 0;

            LormevexServer.instance.qhsorl_rufrhk( Score, blockCount, feavorBoxCount, string.Empty );
        }

        charaMgr.OffFeverEffects();
        CameraMgr.instance.OffCamera(CAMERA_KIND.MAIN);
        CameraMgr.instance.OffCamera(CAMERA_KIND.EFFECT);
        OffBoard();
        UIMgr.instance.HideTopPanel();
        if (!giveup)
        {
            CheckServerPopup();
        }
        else
        {
            UIMgr.instance.ShowPanel(UI_VIEW.READY);
        }
    }

    public void CheckServerPopup()
    {
        PopupManager.instance.OpenWaitPopups();
        StartCoroutine(waitServerPopup());
    }

    /// <summary>
    /// Polls every frame until PopupManager has no open popup data.
    /// </summary>
    IEnumerator waitServerPopup()
    {
        while (PopupManager.instance.hasOpenPopupDatas())
        {
            yield return null;
        }
        UIMgr.instance.ShowPanel(UI_VIEW.READY);
    }

    /// <summary>
    /// Starts a retry. It turns the cameras and the board back on, fades, and enters START, which
    /// resets the managers and rebuilds the board.
    /// </summary>
    public void OnRetryStart()
    {
        CameraMgr.instance.OnCamera(CAMERA_KIND.MAIN);
        CameraMgr.instance.OnCamera(CAMERA_KIND.EFFECT);
        OnBoard();
        UIMgr.instance.OnFade(255, 200f, 1f);
        ChangeState(PLAY_STATE.START);
    }

    /// <summary>
    /// Condition for leaving the current game-over step. STEP1 waits for every character to reach
    /// the game-over path position and go idle. STEP2 waits for their end animation, STEP3 is
    /// always ready, and STEP4 waits for all server popups to close.
    /// </summary>
    private bool IsGameOverNextStep()
    {
        bool cond = false;

        switch (gameOverStep)
        {
            case GameOverStep.STEP1:
                if (charaMgr.IsCorrectPosition(CharaPath.GAMEOVER) && charaMgr.IsAllIdle())
                    cond = true;
                else
                    cond = false;
                break;
            case GameOverStep.STEP2:
                if (charaMgr.IsCompleteEndAnimation())
                    cond = true;
                else
                    cond = false;
                break;
            case GameOverStep.STEP3:
                {
                    cond = true;
                }
                break;
            case GameOverStep.STEP4:
                if (PopupManager.instance.hasOpenPopupDatas())  // 서버통신이 완료되기 까지 대기합니다.
                {
                    cond = false;
                }
                else
                {
                    cond = true;
                }
                break;
        }
        return cond;
    }

    /// <summary>
    /// Moves to the next step and runs its entry action. STEP2 clears the character timers. STEP3
    /// builds the result, shows the game-over panel and records it. STEP4 opens pending server
    /// popups, and COMPLETE returns to stage selection.
    /// </summary>
    public void GameOverNextStep()
    {
        gameOverStep = gameOverStep + 1;
        switch (gameOverStep)
        {
            case GameOverStep.STEP2:
                charaMgr.AllCharacterTimerClear();
                break;
            case GameOverStep.STEP3:
                CreateResultData();
                CameraMgr.instance.OffCamera(CAMERA_KIND.EFFECT);
                UIMgr.instance.ShowPanel(UI_VIEW.GAME_OVER);
                OnFinshGame();
                break;
            case GameOverStep.STEP4:
                PopupManager.instance.OpenWaitPopups();
                break;
            case GameOverStep.COMPLETE:
                SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
                break;
        }
    }

    /// <summary>
    /// Polls once per frame while the state is OVER. STEP3 is never advanced here: once the
    /// game-over panel is showing, the sequence waits for a GameOverNextStep call to reach STEP4.
    /// </summary>
    IEnumerator GameOverRoutine()
    {
        while(playState == PLAY_STATE.OVER)
        {
            switch (gameOverStep)
            {
                case GameOverStep.STEP1:
                    if (IsGameOverNextStep())
                    {
                        GameOverNextStep();
                    }
                    break;
                case GameOverStep.STEP2:
                    if (IsGameOverNextStep())
                    {
                        GameOverNextStep();
                    }
                    break;
                case GameOverStep.STEP3:
                    break;
                case GameOverStep.STEP4:
                    if (IsGameOverNextStep())
                    {
                        GameOverNextStep();
                    }
                    break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Destroys every power block listed at the last board pass. When there were any, it also
    /// clears the settled flag, so the win sequence waits for the chain to resolve.
    /// </summary>
    private void BreakPowerCells()
    {
        if (_breakablePowerCells.Count > 0)
            checkedPossibleMove = false;

        for (int i = 0; i < _breakablePowerCells.Count; ++i)
        {
            _breakablePowerCells[i].DestroyBox(null, true);
        }
    }

    /// <summary>
    /// STEP1 waits for the clear text to leave the top view, a settled board and no power blocks.
    /// STEP2 waits for no moves left, no running skill, a settled board and no power blocks. STEP3
    /// waits for the characters' end animation, and STEP5 for the server popups to close. The
    /// remaining steps always pass.
    /// </summary>
    private bool IsLastEventNextStep()
    {
        bool cond = false;

        switch (lastEventStep)
        {
            case LastEventStep.STEP1:
                if (!UIMgr.instance.IsTopView(UI_VIEW.PLAY_TEXT_EVENT) && checkedPossibleMove && _breakablePowerCells.Count == 0)
                    cond = true;
                else
                    cond = false;
                break;
            case LastEventStep.STEP2:
                {
                    int count = GetAllowMoveCount();
                    if (count <= 0 && !skillMgr.IsSkilling() && checkedPossibleMove && _breakablePowerCells.Count == 0)
                        cond = true;
                    else
                        cond = false;
                }
                break;
            case LastEventStep.STEP3:
                if (charaMgr.IsCompleteEndAnimation())
                    cond = true;                    
                break;
            case LastEventStep.STEP4:
                cond = true;   // Clear Popup
                break;
            case LastEventStep.STEP5:
                if (PopupManager.instance.hasOpenPopupDatas())  // 서버통신이 완료되기 까지 대기합니다.
                {
                    cond = false;
                }
                else
                {
                    cond = true;
                }
                break;
            case LastEventStep.STEP6:
                cond = true;                
                break;
            case LastEventStep.STEP7:
                cond = true;                
                break;
        }

        return cond;
    }

    /// <summary>
    /// Advances the win sequence and runs the new step's action. STEP2 shows the bonus text and
    /// spends the remaining moves through UseLastEventSkill, and STEP3 plays the level-clear text.
    /// STEP4 records the result, shows the win panel and hides the board and cameras. STEP5 opens
    /// server popups, and STEP6 and STEP7 show the record and ranking panels.
    /// </summary>
    public void LastEventNextStep()
    {
        lastEventStep = lastEventStep + 1;

        if (lastEventStep == LastEventStep.STEP2)
        {
            // With no moves left, STEP2 shows nothing, and its condition can pass on the next
            // check.
            int allowMove = GetAllowMoveCount();
            if (allowMove > 0)
            {
                uiPlayText.SetPopup(PLAY_POPUP_TEXT.Text_LBonus);
                UIMgr.instance.ShowPanel(UI_VIEW.PLAY_TEXT_EVENT);
                uiPlayText.PlayAnimation();
            
                skillMgr.UseLastEventSkill(allowMove);
                checkedPossibleMove = false;
            }
        }
        else if (lastEventStep == LastEventStep.STEP3)
        {
            SoundManager.instance.Play(Sound.clear);
            uiPlayText.SetPopup(PLAY_POPUP_TEXT.Text_LevelC);
            UIMgr.instance.ShowPanel(UI_VIEW.PLAY_TEXT_EVENT);
            uiPlayText.PlayAnimation();
            charaMgr.AllCharacterTimerClear();
        }
        else if (lastEventStep == LastEventStep.STEP4)
        {
            CreateResultData();
            OnFinshGame();
            UIMgr.instance.ShowPanel(UI_VIEW.GAME_WIN);
            boardTrans.gameObject.SetActive(false);
            CameraMgr.instance.OffCamera(CAMERA_KIND.MAIN);
            CameraMgr.instance.OffCamera(CAMERA_KIND.EFFECT);
                        
        }
        else if (lastEventStep == LastEventStep.STEP5)
        {            
            PopupManager.instance.OpenWaitPopups();            
        }
        else if (lastEventStep == LastEventStep.STEP6)  // 베스트 기록 연출
        {
            // Without a new record, this step recurses straight into STEP7, and STEP7 likewise
            // into COMPLETE, so both panels can be skipped within one call.
            if (PlayResultData.isNewRecord)
            {
                UIpnlInGameResultInfo info = UIMgr.instance.GetpnlView(UI_VIEW.GAME_RESULT_INFO) as UIpnlInGameResultInfo;
                info.state = UIpnlInGameResultInfo.State.NewRecord;
                UIMgr.instance.ShowPanel(UI_VIEW.GAME_RESULT_INFO);
            }
            else
            {
                LastEventNextStep();                
            }
        }
        else if (lastEventStep == LastEventStep.STEP7)  // 랭킹 변동 연출
        {
            if (PlayResultData.isChangeRanking )
            {
                UIpnlInGameResultInfo info = UIMgr.instance.GetpnlView(UI_VIEW.GAME_RESULT_INFO) as UIpnlInGameResultInfo;
                info.state = UIpnlInGameResultInfo.State.ChangeRanking;
                UIMgr.instance.ShowPanel(UI_VIEW.GAME_RESULT_INFO);
            }
            else
            {
                LastEventNextStep();                
            }
        }
        else if (lastEventStep == LastEventStep.COMPLETE)
        {
            CompleteLastEvent();
        }
    }

    /// <summary>
    /// Ends the win coroutine and picks the next scene: the cut scene for a stage that ends the
    /// tutorial, stage selection otherwise.
    /// </summary>
    private void CompleteLastEvent()
    {
        StopCoroutine("LastEvent");
        if (TutorialMgr.instance.IsEndCutSceneStage(stageNum))  // 튜토리얼이 끝나는 스테이지로 씬 전환
        {
            SceneManager.instance.ChangeState(SCENE_STATE.CUTSCENE);
        }
        else
        {
            SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
        }        
    }

    /// <summary>
    /// Shows the clear text for one second, then drives the win sequence once per frame while the
    /// state is WIN. Only STEP1, STEP2, STEP3 and STEP5 are advanced here; STEP4, STEP6 and STEP7
    /// wait for a LastEventNextStep call.
    /// </summary>
    IEnumerator LastEvent()
    {
        uiPlayText.SetPopup(PLAY_POPUP_TEXT.Text_Clear);
        UIMgr.instance.ShowPanel(UI_VIEW.PLAY_TEXT_EVENT);
        uiPlayText.PlayAnimation();
        yield return new WaitForSeconds(1f);
        while (playState == PLAY_STATE.WIN)
        {
            if (lastEventStep == LastEventStep.STEP1)
            {
                if (IsLastEventNextStep())
                {
                    LastEventNextStep();
                }
                else if ( checkedPossibleMove )
                {
                    // Once the board has settled with power blocks still on it, they are
                    // detonated. That clears the settled flag, so the check waits for the next
                    // settle.
                    BreakPowerCells();
                }
            }
            else if (lastEventStep == LastEventStep.STEP2)
            {
                if (IsLastEventNextStep())
                {
                    LastEventNextStep();
                }
                else if (!skillMgr.IsSkilling() && _breakablePowerCells.Count > 0)
                {
                    // The bonus skills left new power blocks, so the sequence returns to STEP1 to
                    // detonate them. Moving forward again runs the STEP2 entry action once more.
                    lastEventStep = LastEventStep.STEP1;
                }
            }
            else if (lastEventStep == LastEventStep.STEP3)
            {
                if (IsLastEventNextStep())
                {
                    LastEventNextStep();
                }                
            }
            else if ( lastEventStep == LastEventStep.STEP5)
            {
                if (IsLastEventNextStep())
                {
                    LastEventNextStep();
                }
            }

            yield return new WaitForEndOfFrame();
        }        
    }

    /// <summary>
    /// Items may be used only while the board is settled.
    /// </summary>
    public bool IsReadyItem()
    {
        if (checkedPossibleMove)
            return true;

        return false;
    }

    public bool IsInputItemMode()
    {
        return _isInput;
    }

    public bool IsEventMode()
    {
        return _isEventMode;
    }

    /// <summary>
    /// Event mode pauses hints and win checks and hides the character bubbles. isInput is stored
    /// separately and read through IsInputItemMode; during tutorial stages DetectPossibleMoves
    /// calls this with isEvent false and isInput true.
    /// </summary>
    public void SetEventMode(bool isEvent, bool isInput = false)
    {
        _isEventMode = isEvent;
        _isInput = isInput;       
       

        if (isEvent)
        {
            charaMgr.OffBubble();
        }
        else
        {
            charaMgr.OnBubble();
        }
    }

    /// <summary>
    /// Counts one match into the combo. Once gold blocks are unlocked, each combo that is a
    /// multiple of LevelData's create_gold_combo spawns a gold block; with create_gold_combo 5, the
    /// 5th and 10th matches each spawn one. The value must be non-zero, because integer modulo by
    /// zero throws.
    /// </summary>
    public void IncreaseCombo()
    {
        InGameData.AddCombo();
        int currCombo = InGameData.GetCombo();
        if (TutorialMgr.instance.IsUnlockJGoldStage() && currCombo % (int)LevelData.instance.create_gold_combo == 0)
        {
            spBlockMgr.OnSpawnGoldBlock(1);
        }
    }

    /// <summary>
    /// The combo resets on every player move and whenever the board settles.
    /// </summary>
    public void EndCombo()
    {
        InGameData.ResetCombo();        
    }

    /// <summary>
    /// 스코어 생성 오브젝트 초기화
    /// </summary>
    public void InitSocreFreeList()
    {
        // Creates 35 inactive score objects under boardTrans. The list is cleared first because
        // the earlier instances were destroyed along with the board.
        freeScoreList.Clear();
        for (int i = 0; i < 35; ++i)
        {
            GameObject go = Util.CreateGameObject(boardTrans.gameObject, scorePrefab);
            UIIngScore score = go.GetComponent<UIIngScore>();
            go.gameObject.SetActive(false);            
            freeScoreList.Add(score);
        }
    }

    /// <summary>
    /// Takes the first pooled object and activates it, or creates a new one when the pool is empty.
    /// Returning objects through RemoveScoreObject lets the pool grow beyond 35.
    /// </summary>
    public UIIngScore NewScoreObject()
    {        
        UIIngScore score = null;
        if (freeScoreList.Count == 0)
        {
            GameObject go = Util.CreateGameObject(boardTrans.gameObject, scorePrefab);
            score = go.GetComponent<UIIngScore>();
        }
        else
        {

            score = freeScoreList[0];
            freeScoreList.RemoveAt(0);
            score.gameObject.SetActive(true);
        }
        return score;
    }

    public void RemoveScoreObject(UIIngScore score)
    {
        score.gameObject.SetActive(false);
        freeScoreList.Add(score);
    }

    /// <summary>
    /// Ignores scores that are not positive. Otherwise it adds the score, shows a floating number
    /// at localPos, and broadcasts the star level reached so far as AchieveScore. The broadcast
    /// fires on every scoring call at or above scoreStar1, so listeners get the same level many
    /// times.
    /// </summary>
    public void AddScore(int score, Vector3 localPos)
    {
        if (score > 0)
        {
            InGameData.AddScore(score);

            UIIngScore scoreObj = NewScoreObject();
            scoreObj.ShowNumber(score, localPos, 0.7f);

            int currScore = InGameData.GetScore();
            if (currScore >= winInfo.scoreStar1 && currScore < winInfo.scoreStar2)
            {
                Messenger.Broadcast<int>("AchieveScore", 1);
            }
            else if (currScore >= winInfo.scoreStar2 && currScore < winInfo.scoreStar3)
            {
                Messenger.Broadcast<int>("AchieveScore", 2);
            }
            else if (currScore >= winInfo.scoreStar3 )
            {
                Messenger.Broadcast<int>("AchieveScore", 3);
            }
            
        }
    }

    /// <summary>
    /// Starts the continue sequence only while continueInfo is marked in progress; DoContinue
    /// clears that mark when it ends.
    /// </summary>
    public void ContinueGame()
    {
        if (InGameData.continueInfo.inProgress)
        {
            StartCoroutine(DoContinue());
        }
    }

    /// <summary>
    /// For a continue bought with items, highlights the tiles and uses, as a start item, each code
    /// that ContinueInfo.IsMakeBlockItem accepts. OnAnimationEvent calls this on the
    /// ContinueMakeBlock event.
    /// </summary>
    private void ContinueMakeBlock()
    {
        if (InGameData.continueInfo.withItem)
        {
            tileMgr.SetHighlightTiles();
            for (int i = 0; i < InGameData.continueInfo.withItemCodes.Length; ++i)
            {
                string code = InGameData.continueInfo.withItemCodes[i];
                if (ContinueInfo.IsMakeBlockItem(code))
                {
                    skillMgr.UseStartItem(InGameData.continueInfo.withItemCodes[i], true);
                }
            }
        }
    }

    /// <summary>
    /// Undoes ContinueMakeBlock: clears the marks and returns the tiles to normal.
    /// </summary>
    private void EndContinueMakeBlock()
    {
        ClearAllMarkCell();
        tileMgr.SetNormalTiles();
    }

    /// <summary>
    /// Resumes play after a failure. In event mode, it first adds moves, bomb counts or both,
    /// according to the fail type. It then shows the make-block info, playing it when items came
    /// with the continue, and the revival info if an item revives. Finally it takes the next item
    /// codes, clears the in-progress mark, counts the continue, leaves event mode and returns to
    /// PLAY.
    /// </summary>
    IEnumerator DoContinue()
    {
        yield return new WaitForEndOfFrame();
        SetEventMode(true, false);

        ContinueInfo continueInfo = InGameData.continueInfo;
        // Move_Zero adds 5 moves, Bomb adds 5 to every bomb's count, and Move_And_Bomb adds both.
        if (continueInfo.failType == ContinueInfo.FailType.Move_Zero)
        {
            AddAllowMove(5);            
        }
        else
        if (continueInfo.failType == ContinueInfo.FailType.Bomb)
        {            
            AddBombCount(5, false);
        }
        else
        if (continueInfo.failType == ContinueInfo.FailType.Move_And_Bomb)
        {
            AddAllowMove(5);
            AddBombCount(5, false);
        }
        yield return new WaitForSeconds(0.5f);

        OnBoardBackDimmed();
        UIpnlContinueItemInfo continueItemInfo = CreateGameInfo.ShowContinueInfo(GAME_INFO_TYPE.CONTINUE_CREATE_BLOCK);
        if (continueInfo.withItem)
        {
            continueItemInfo.PlayAnimation();
            string itemCode = string.Empty;
            // Looks for the first make-block code to use for the info text. If none qualifies,
            // itemCode holds the last code checked and its text is shown; an empty array leaves it
            // empty, so no text is set.
            for (int i = 0; i < InGameData.continueInfo.withItemCodes.Length; ++i)
            {
                itemCode = InGameData.continueInfo.withItemCodes[i];
                if (ContinueInfo.IsMakeBlockItem(itemCode))
                {
                    break;
                }
            }
            if (!string.IsNullOrEmpty(itemCode))
            {
                string useText = TextDatas.GetItemUseText(itemCode);
                continueItemInfo.SetInfo(useText);
            }
            while (!continueItemInfo.IsEndAnimation())
            {
                yield return null;
            }
        }
        
        OffBoardBackDimmed();


        // The codes for the next continue replace the current ones only after the make-block step
        // has used them.
        InGameData.continueInfo.withItemCodes = InGameData.continueInfo.nextItemCodes;



        // The revival info appears only for a continue with items whose IsRevival check passes;
        // the dimmer is turned on again for it.
        if ( (continueInfo.withItem) && (continueInfo.IsRevival( )) )
        {
            charaMgr.AllRevival( );
            OnBoardBackDimmed( );
            continueItemInfo = CreateGameInfo.ShowContinueInfo( GAME_INFO_TYPE.CONTINUE_RECOVERY_CHARACTER );
            continueItemInfo.PlayAnimation( );
            continueItemInfo.SetInfo( TextDatas.GetText( TEXT_CATEGORY.Shop, 74 ) );
            while( !continueItemInfo.IsEndAnimation( ) )
            {
                yield return null;
            }
            OffBoardBackDimmed();
        }

        int continueItemIndex = continueInfo.continueCount;
        if (continueInfo.continueCount >= 3)
        {
            continueItemIndex = 3;
        }



        // With inProgress cleared, a repeated ContinueGame call does nothing until a new continue
        // is set up.
        InGameData.continueInfo.inProgress = false;
        continueInfo.continueCount++;

        

        SetEventMode(false, false);
        UIMgr.instance.HidePanel(UI_VIEW.CONTINUE_ITEM_INFO);
        ChangeState(PLAY_STATE.PLAY);
    }

    /// <summary>
    /// Moves left are allowMoves minus moves used; for example, 20 allowed and 17 used give 3.
    /// </summary>
    public int GetAllowMoveCount()
    {
        return winInfo.allowMoves - InGameData.GetMove();
    }

    /// <summary>
    /// Adds moves by lowering the used count rather than raising allowMoves. Example: with 20
    /// allowed and 20 used, AddAllowMove(5) sets used to 15, so GetAllowMoveCount returns 5.
    /// </summary>
    public void AddAllowMove(int addMove)
    {
        int move = InGameData.GetMove() - addMove;
        InGameData.SetMove(move);
    }

    /// <summary>
    /// Adds to the count of every bomb on the board, passing the animation flag to each block.
    /// </summary>
    public void AddBombCount(int addBombCount, bool animation)
    {
        for (int i = 0; i < _bombBlockCells.Count; ++i )
        {
            _bombBlockCells[i].block.AddBombCount(addBombCount, animation);
        }
    }

    /// <summary>
    /// Resets the play time, then shifts the start time by -(limitTime - addTime). Example:
    /// limitTime 60 and addTime 10 shift the start time by -50.
    /// </summary>
    public void AddTimeContinue(float addTime)
    {                
        InGameData.ResetTime();
        float diff = winInfo.limitTime - addTime;
        InGameData.AdjustStartTime(-diff);
    }

    public void AddLimitTime(float addTime)
    {
        InGameData.AdjustStartTime(addTime);
    }

    /// <summary>
    /// Spawn data for a cell comes from the stage's spawn info.
    /// </summary>
    public SpawnData GetSpawnData(int posX, int posY)
    {
        return _currStageInfo.spawnInfo.GetSpawnData(posX, posY);
    }

    public void OnBoard()
    {
        boardTrans.gameObject.SetActive(true);
    }

    public void OffBoard()
    {
        boardTrans.gameObject.SetActive(false);
    }

    public void OnBoardBackDimmed()
    {
        boardBackDimmed.SetActive(true);
    }

    public void OffBoardBackDimmed()
    {
        boardBackDimmed.SetActive(false);
    }

    /// <summary>
    /// Animation event entry for the continue make-block steps; other event kinds are ignored.
    /// </summary>
    private void OnAnimationEvent(AniTrggerEvent eventKind)
    {
        switch (eventKind)
        {
            case AniTrggerEvent.ContinueMakeBlock:
                ContinueMakeBlock();
                break;
            case AniTrggerEvent.EndContinueMakeBlock:
                EndContinueMakeBlock();
                break;

        }
    }

    /// <summary>
    /// Centers the used part of the board by trimming fully empty edge rows and columns. The board
    /// root moves by 38, half the 76 cell step, per unit of difference between the counts trimmed
    /// on opposite sides. Example: with only column 0 empty, minXOffset is 1 and maxXOffset is 0,
    /// so x is -38. That centers columns 1 to 7, whose local x runs from -190 to 266.
    /// </summary>
    public void InitBoardPosition()
    {
        int minPosX = 0;
        int maxPosX = boardWidth - 1;
        int minPosY = 0;
        int maxPosY = boardHeight - 1;
        minPosX = GetBoardMInXIndex();
        maxPosX = GetBoardMaxXIndex();
        minPosY = GetBoardMinYIndex();
        maxPosY = GetBoardMaxYIndex();

        int minXOffset = minPosX;
        int maxXOffset = boardWidth - 1 - maxPosX;
        int maxYOffset = boardHeight - 1 - maxPosY;
        int minYOffset = minPosY;

        float blockHalfSize = 38f;
        float posX = (float)maxXOffset * blockHalfSize - (float)minXOffset * blockHalfSize;
        float posY = (float)maxYOffset * blockHalfSize - (float)minYOffset * blockHalfSize;

        Vector3 oldPos = boardTrans.localPosition;
        oldPos.x = posX;
        oldPos.y = posY;
        boardTrans.localPosition = oldPos;

        // In play mode, the bullet manager gets the world bounds of the trimmed board. The x
        // bounds come from the outermost used columns, read in row 0, and the y bounds from the
        // outermost used rows, read in column 0. Every position has a Cell with a local position,
        // and only one axis of each point is read.
        if (Application.isPlaying)
        {
           bulletMgr.SetBoardWorldPostion(boardTrans.TransformPoint(_board[minPosX, 0].localPos).x,
                                          boardTrans.TransformPoint(_board[maxPosX, 0].localPos).x,
                                          boardTrans.TransformPoint(_board[0, minPosY].localPos).y,
                                          boardTrans.TransformPoint(_board[0, maxPosY].localPos).y);
        }
    }

    /// <summary>
    /// Index of the first column that holds any tile other than EMPTY or PASS_EMPTY. The scan stops
    /// at boardWidth - 2, so even an all-empty board returns at most boardWidth - 1.
    /// </summary>
    public int GetBoardMInXIndex()
    {
        int minPosX = 0;
        for (int x = 0; x < boardWidth - 1; ++x)
        {
            bool checkCells = true;
            for (int y = 0; y < boardHeight; ++y)
            {
                if (_board[x, y].tile.tileType != TILE_TYPE.EMPTY && _board[x, y].tile.tileType != TILE_TYPE.PASS_EMPTY)
                {
                    checkCells = false;
                    break;
                }
            }
            if (checkCells)
            {
                minPosX = x + 1;
            }
            else
            {
                break;
            }
        }
        return minPosX;
    }

    /// <summary>
    /// Mirror of GetBoardMInXIndex from the other side: the last column with a non-empty tile. The
    /// scan goes no lower than x = 1, so the result is at least 0.
    /// </summary>
    public int GetBoardMaxXIndex()
    {
        int maxPosX = boardWidth - 1;

        for ( int x = boardWidth - 1; x > 0; --x)        
        {
            bool checkCells = true;
            for (int y = 0; y < boardHeight; ++y)
            {
                if (_board[x, y].tile.tileType != TILE_TYPE.EMPTY && _board[x, y].tile.tileType != TILE_TYPE.PASS_EMPTY)
                {
                    checkCells = false;
                    break;
                }
            }
            if (checkCells)
            {
                maxPosX = x - 1;
            }
            else
            {
                break;
            }
        }
        return maxPosX;
    }

    /// <summary>
    /// The same scan along y: the first row that holds any non-empty tile.
    /// </summary>
    public int GetBoardMinYIndex()
    {
        int minYPos = 0;
        for (int y = 0; y < boardHeight - 1; ++y)
        {
            bool checkCells = true;
            for (int x = 0; x < boardWidth; ++x)
            {
                if (_board[x, y].tile.tileType != TILE_TYPE.EMPTY && _board[x, y].tile.tileType != TILE_TYPE.PASS_EMPTY)
                {
                    checkCells = false;
                    break;
                }
            }
            if(checkCells)
            {
                minYPos = y + 1;
            }
            else
            {
                break;
            }
        }
        return minYPos;
    }

    /// <summary>
    /// The last row that holds any non-empty tile, never below 0.
    /// </summary>
    public int GetBoardMaxYIndex()
    {
        int pos = boardHeight - 1;
        for (int y = boardHeight - 1; y > 0; --y)
        {
            bool checkCells = true;
            for (int x = 0; x < boardWidth; ++x)
            {
                if (_board[x, y].tile.tileType != TILE_TYPE.EMPTY && _board[x, y].tile.tileType != TILE_TYPE.PASS_EMPTY)
                {
                    checkCells = false;
                    break;
                }
            }
            if (checkCells)
            {
                pos = y - 1;
            }
            else
            {
                break;
            }
        }
        return pos;
    }

    /// <summary>
    /// Initialises every cell and recounts vaildCellCount, the cells that can count toward the
    /// gold-tile goal: not empty and not RAINBOW_WATER.
    /// </summary>
    public void InitAllCells()
    {
        vaildCellCount = 0;
        for (int i = 0; i < boardWidth; ++i)
        {

            for (int j = 0; j < boardHeight; ++j)
            {
                Cell cell = GetCell(i, j);
                cell.Init();
                
                if (!cell.IsEmptyCell() && cell.tile.tileType != TILE_TYPE.RAINBOW_WATER)
                {                          
                    vaildCellCount++;
                }
            }
        }
    }

    /// <summary>
    /// Gravity loop, ticking every 0.05 s. It skips a tick while match or power groups are pending,
    /// blocks are flying, a skill runs or a shuffle is pending. Otherwise it pulls blocks into
    /// gaps, then tests whether the board has settled. It runs until stopped by name or by
    /// StopAllCoroutines.
    /// </summary>
    IEnumerator UpdateBoard()
    {
        yield return new WaitForEndOfFrame();
        
        while (true)
        {
            yield return new WaitForSeconds(0.05f);
            if (IsAllStopBlocks())
            {
                continue;
            }
            GravityCheck();
            DetectPossibleMoves();            
        }
    }

    /// <summary>
    /// Match loop on its own 0.05 s timer, independent of UpdateBoard.
    /// </summary>
    IEnumerator BoardCheckLooper()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.05f);
            BoardChecker();            
        }
    }

    /// <summary>
    /// One match pass. When checkOnlyAfterStable is set, it waits until no cell is falling,
    /// match-ready or marked for destroy. It then rebuilds all tallies and lets MatchCondition test
    /// each filled, resting, active cell, going from FIVE_MATCH down to THREE_MATCH so longer
    /// patterns claim cells before shorter ones.
    /// </summary>
    private void BoardChecker()
    {
        if (checkOnlyAfterStable && !IsPossibleBoardCheck())
            return;

        UpdateBoardInfos();

        for (MATCH_TYPE matchType = MATCH_TYPE.FIVE_MATCH; matchType >= MATCH_TYPE.THREE_MATCH; matchType--)
        {
            for (int x = 0; x < boardWidth; ++x)
            {
                for (int y = 0; y < boardHeight; ++y)
                {
                    if (_board[x, y].isFilled && !_board[x, y].isFalling && _board[x, y].isActive)
                    {
                        MatchCondition.CheckPattern(matchType, x, y);
                    }
                    // The last pattern pass clears isActive on every cell. A cell is tested again
                    // only after a swap, shuffle, prematch fix or similar change sets isActive.
                    if (matchType == MATCH_TYPE.THREE_MATCH)
                    {
                        _board[x, y].isActive = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called back from the pattern checks. An empty cell clears both link lists and stops.
    /// Otherwise, if MatchCondition confirms the pattern, the combo grows and MatchGroupMgr makes a
    /// match group from the cell and its linked cells.
    /// </summary>
    public void ValidateMatch(MATCH_TYPE matchType, int xPos, int yPos, List<Cell> linkedBlocksX, List<Cell> linkedBlocksY)
    {
        if (_board[xPos, yPos].block == null)
        {
            linkedBlocksX.Clear();
            linkedBlocksY.Clear();
            return;
        }


        if (MatchCondition.IsMatchCondition(matchType, xPos, yPos, linkedBlocksX, linkedBlocksY))
        {
            IncreaseCombo();
            MatchGroupMgr.instance.CreateGroup(matchType, _board[xPos, yPos], linkedBlocksX, linkedBlocksY);
        }
        
    }

    /// <summary>
    /// Damage around a cell. In fever mode, each of the four orthogonal neighbours inside the board
    /// is destroyed and scored as NORMAL at its own position; GetCell returns null for the others.
    /// Outside fever mode, each neighbour inside the board takes splash damage.
    /// </summary>
    public void SplashFromHere(int x, int y)
    {
        if (charaMgr.IsFeverMode)
        {            
            int score = 0;
            Cell cell = GetCell(x - 1, y);
            if (cell != null)
            {
                cell.DestroyBox(null, true);
                score = cell.GetScoreAfterDestroy(ScoreType.NORMAL);                
                AddScore(score, cell.localPos);
            }
                
            cell = GetCell(x + 1, y);
            if (cell != null)
            {
                cell.DestroyBox(null, true);
                score = cell.GetScoreAfterDestroy(ScoreType.NORMAL);
                AddScore(score, cell.localPos);    
            }
                
            cell = GetCell(x, y - 1);
            if (cell != null)
            {
                cell.DestroyBox(null, true);
                score = cell.GetScoreAfterDestroy(ScoreType.NORMAL);
                AddScore(score, cell.localPos);
            }
                
            cell = GetCell(x, y + 1);
            if (cell != null)
            {
                cell.DestroyBox(null, true);
                score = cell.GetScoreAfterDestroy(ScoreType.NORMAL);
                AddScore(score, cell.localPos);
            }                
        }
        else
        {
            if (x - 1 >= 0)
                GetCell(x - 1, y).SplashDamage();
            if (x + 1 < boardWidth)
                GetCell(x + 1, y).SplashDamage();
            if (y - 1 >= 0)
                GetCell(x, y - 1).SplashDamage();
            if (y + 1 < boardHeight)
                GetCell(x, y + 1).SplashDamage();
        }
    }

    /// <summary>
    /// Visits every column in increasing y, so each gap is refilled from a higher y before later
    /// cells are considered.
    /// </summary>
    public void GravityCheck()
    {
        for (int x = 0; x < boardWidth; ++x)
        {
            for (int y = 0; y < boardHeight; ++y)   // 0 -> Last
            {
                DropBlocks(x, y);
            }
        }
    }

    /// <summary>
    /// Only cells that need a block are handled. A portal-exit cell takes its block through its
    /// linked cell, and any other cell pulls from a higher y or spawns.
    /// </summary>
    public void DropBlocks(int x, int y)   
    {
        if (_board[x, y].ReplacementNeeded())
        {
            if (_board[x, y].IsPotalB())
            {
                MovePotal(x, y);
            }
            else
            {
                MoveBlocks(x, y);
            }
        }
    }

    /// <summary>
    /// Moves a block through the portal pair. The linked cell from linkPosX and linkPosY enters and
    /// is not marked falling, the current cell exits, and the settled flag is cleared.
    /// </summary>
    private void MovePotal(int x, int y)
    {
        Cell cell = _board[x, y];
        Cell target = _board[cell.linkPosX, cell.linkPosY];
        
        target.EnterPotal();        
        target.isFalling = false;
        cell.ExitPotal();

        NotifyBoardHasChanged();
    }

    /// <summary>
    /// Fills the empty cell at (x, y). Below the spawn height it takes the block from (x, y + 1)
    /// when that cell allows gravity. If that cell is solid and yields nothing, it searches
    /// diagonally and sideways. Otherwise a new block spawns. A block that is taken moves in, and
    /// its old cell is then processed the same way, so the gap travels along the column.
    /// </summary>
    private void MoveBlocks(int x, int y)
    {    
        Cell nextCell = null;

        int prevX = x;
        bool isChecked = true;
        int step = 1;
        int topY = y - 1;        

        TILE_TYPE prevType = _board[x, y].tile.tileType;
        int spawnPosY = GetSpawnHeight(x, y);

        // A spawn height of -1 always pulls from a higher y. Otherwise only cells whose y + 1 is
        // below the spawn height pull; the rest spawn.
        if (spawnPosY == -1 || y + 1 < spawnPosY)
        {
            nextCell = GetPrevCell(x, y + 1);

            // 가로 이동/대각선 이동?
            if (nextCell == null && _board[x, y + 1].tile.IsSolid())
            {
                // Side search. While both diagonal sources at (x ± step, y + step) are solid or
                // off the board, and the cell at y - 1 also needs a block, the target moves to y -
                // 1 and step grows by one. A block is then taken from (x - 1, y + 1) if (x - 1, y)
                // is filled, else from (x + 1, y + 1) if (x + 1, y) is filled. The loop ends when
                // a source is found, when y reaches 0, or when the diagonal test fails.
                do
                {
                    isChecked = false;

                    if ((x - step >= 0 && (_board[x - step, y + step].tile.IsSolid()))
                        || x - step < 0)
                    {
                        if ((x + step < boardWidth && (_board[x + step, y + step].tile.IsSolid()))
                            || x + step >= boardWidth)
                        {
                            // 바로 위 칸이 비어있고 이동이 가능한 칸일경우에만 대각선 처리 가능.                        
                            if (y - 1 >= 0 && _board[x, y - 1].ReplacementNeeded())
                            {
                                isChecked = true;
                                step = step + 1;
                                y = y - 1;
                                topY = y - 1;
                            }
                        }
                    }

                    // 수평 이동                    
                    if (x - 1 >= 0 && !_board[x - 1, y].ReplacementNeeded())
                        nextCell = GetPrevCell(x - 1, y + 1);
                    if (nextCell == null && x + 1 < boardWidth && !_board[x + 1, y].ReplacementNeeded())
                        nextCell = GetPrevCell(x + 1, y + 1);                     
                }
                while (nextCell == null && y - 1 >= 0 && isChecked);
            }
        }
        else
        {
            Vector3 spawnPoint = new Vector3(0, -76f, 0);
            SpawnNew(x, y, spawnPoint, prevX, topY);
        }


        // The target's leftover block object is removed before the moved block reference replaces
        // it. The source is emptied, and the recursive DropBlocks call then refills it.
        if (nextCell != null)
        {
            if (_board[x, y].block != null)
                _board[x, y].block.RemoveObj();

            _board[x, y].block = nextCell.block;
            nextCell.block = null;
            AnimateMove(x, y, prevX, topY);
            DropBlocks(nextCell.posX, nextCell.posY);
        }
    }

    private int GetSpawnHeight(int x, int y)
    {
        int spawnPosY = spBlockMgr.GetSpawnHeight(x, y);
        
        return spawnPosY;
    }

    /// <summary>
    /// Marks the cell falling, so match checks and settling wait for the move; then starts the move
    /// and clears the settled flag.
    /// </summary>
    private void AnimateMove(int x, int y, int nextX, int nextY)
    {
        _board[x, y].isFalling = true;
        _board[x, y].SetMove(nextX, nextY);

        NotifyBoardHasChanged();
    }

    /// <summary>
    /// The same as AnimateMove, but the cell first creates its new block from the spawn offset.
    /// </summary>
    private void SpawnNew(int x, int y, Vector3 spawnPoint, int nextX, int nextY)
    {
        _board[x, y].isFalling = true;
        _board[x, y].SpawnNew(spawnPoint);
        _board[x, y].SetMove(nextX, nextY);

        NotifyBoardHasChanged();
    }

    /// <summary>
    /// Returns the cell only if it can give its block to gravity, otherwise null.
    /// </summary>
    public Cell GetPrevCell(int x, int y)
    {
        if (_board[x, y].AllowGravity())
            return _board[x, y];

        return null;
    }

    /// <summary>
    /// Runs after each gravity tick. If the board is not yet marked settled and IsCheckPossibleMove
    /// now agrees, it marks it settled and ends the combo. It then lets every cell and the spawner
    /// react, shows the low-moves notice, and handles tutorial popups. If the board was already
    /// settled during PLAY, it updates the hint and the food-color glow.
    /// </summary>
    private void DetectPossibleMoves()
    {        
        if (!checkedPossibleMove)
        {
            if (IsCheckPossibleMove())
            {
                checkedPossibleMove = true;

                // 아이템으로 멈추게 된 콤보 파괴
                InGameData.ResetCombo();

                for (int i = 0; i < boardWidth; ++i)
                {
                    for (int j = 0; j < boardHeight; ++j)
                    {
                        _board[i, j].OnStabilize();
                    }
                }
                spBlockMgr.OnStabilize();

                // The low-moves notice appears with 1 to 5 moves left, only in PLAY and outside
                // fever mode.
                if (GetAllowMoveCount() <= 5 && GetAllowMoveCount() > 0 && playState == PLAY_STATE.PLAY && !charaMgr.IsFeverMode)
                {
                    NotifyMoveInfo();
                }

                // 튜토리얼 가이드
                TutorialMgr tMgr = TutorialMgr.instance;
                if (tMgr.isBlockInfoPopup)
                {
                    UIMgr.instance.HidePanel(UI_VIEW.TUTORIAL);
                    tMgr.OpenBlockInfoPopup();
                }
                else if (tMgr.IsTutorialStage() && !tMgr.IsForceMatchEnd())  // 특수 블럭 유도 팝업
                {
                    SetEventMode(false, true);
                }
            }
        }
        else if (playState == PLAY_STATE.PLAY)
        {
            CheckFindMatch();
            UpdateBlockGlow();
        }
    }

    /// <summary>
    /// Counts cells that need a block, walking from y - 1 down to 0. The walk stops after the first
    /// tile that is not stealable, and that tile still counts if it is empty. With
    /// ignoreTotalCount, the first empty cell returns 1. Example: y 5, cells 4 and 3 empty, and the
    /// tile at 3 not stealable gives 2.
    /// </summary>
    public int CountUnfilled(int x, int y, bool ignoreTotalCount)
    {
        int fillCount = 0;
        for (int i = y - 1; i >= 0; --i)
        {
            Cell cell = GetCell(x, i);
            if (cell.ReplacementNeeded())
            {
                fillCount++;
                if (ignoreTotalCount)
                    return fillCount;
            }
            if (!cell.tile.IsStealable())
                break;
        }

        return fillCount;
    }

    /// <summary>
    /// Like CountUnfilled, but the walk stops at the first tile that allows gravity instead of the
    /// first one that is not stealable.
    /// </summary>
    public int CountBlockedUnfilled(int x, int y, bool ignoreTotalCount)
    {
        int fillCount = 0;
        for (int i = y - 1; i >= 0; --i)
        {
            if (_board[x, i].ReplacementNeeded())
            {
                fillCount++;
                if (ignoreTotalCount)
                {
                    return fillCount;
                }
            }
            if (_board[x, i].tile.AllowsGravity())
            {
                break;
            }
        }
        return fillCount;
    }

    /// <summary>
    /// Every change to the board goes through here, so DetectPossibleMoves checks again whether the
    /// board has settled.
    /// </summary>
    public void NotifyBoardHasChanged()
    {
        checkedPossibleMove = false;
    }

    /// <summary>
    /// Move the board pieces around to imitate what would happen
    /// if these blocks had been destroyed after a switch.
    /// </summary>
    public IEnumerator MergeBlocks(int posX1, int posY1, int posX2, int posY2, bool both)
    {
        // Both cells are marked falling during the swap, so match checks and settling wait. The
        // block references and their master cells swap at once, and only the tweens take time.
        // With both false, only the second cell tweens.
        _board[posX1, posY1].isFalling = true;
        _board[posX2, posY2].isFalling = true;

        Block holder = _board[posX1, posY1].block;
        _board[posX1, posY1].block = _board[posX2, posY2].block;
        _board[posX2, posY2].block = holder;

        _board[posX1, posY1].block.master = _board[posX1, posY1];
        _board[posX2, posY2].block.master = _board[posX2, posY2];

        float tweenTime = 0.13f;

        if(both)
            _board[posX1, posY1].SwtichTweening(tweenTime);
        _board[posX2, posY2].SwtichTweening(tweenTime);

        yield return new WaitForSeconds(tweenTime);

        _board[posX1, posY1].isFalling = false;
        _board[posX2, posY2].isFalling = false;
    }

    /// <summary>
    /// Player drag handler. It is ignored unless the board is settled and no swap is being
    /// reverted. The partner cell follows this mapping: UP is y - 1, DOWN y + 1, RIGHT x - 1 and
    /// LEFT x + 1. Power combinations resolve through BlockDef.PowerMatched with no swap animation
    /// here; other pairs go to SwitchPositions.
    /// </summary>
    public void DraggedFromHere(int x, int y, DIR_CHECK dir)
    {
        if (!checkedPossibleMove || alreadySwitch)
            return;

        // The settled flag is cleared before the validity checks, so even a rejected drag makes
        // DetectPossibleMoves confirm the board again.
        NotifyBoardHasChanged();

        int prevX = x;
        int prevY = y;
        int chkX = prevX;
        int chkY = prevY;

        switch (dir)
        {
            case DIR_CHECK.UP:
                chkX = prevX;
                chkY = prevY - 1;
                break;
            case DIR_CHECK.DOWN:
                chkX = prevX;
                chkY = prevY + 1;
                break;
            case DIR_CHECK.RIGHT:
                chkX = prevX - 1;
                chkY = prevY;
                break;
            case DIR_CHECK.LEFT:
                chkX = prevX + 1;
                chkY = prevY;
                break;
        }

        // A partner off the board, a non-switchable tile or an empty cell ends the drag.
        if (!IsValidPosition(chkX, chkY))
            return;

        Cell startCell = GetCell(prevX, prevY);
        Cell targetCell = GetCell(chkX, chkY);
        if (!startCell.tile.IsSwitchable() || !targetCell.tile.IsSwitchable() || !startCell.isFilled || !targetCell.isFilled)
            return;        

        BLOCK_TYPE type1 = _board[prevX, prevY].block.blockType;
        BlockDef m1 = BlockMgr.GetBlockDef(type1);
        BLOCK_TYPE type2 = _board[chkX, chkY].block.blockType;
        BlockDef m2 = BlockMgr.GetBlockDef(type2);

        // Each block's definition is asked whether it combines with the other block's type. If
        // either agrees, goal-drop blocks that are complete are processed and the move counts.
        if (m1.PowerMatched(prevX, prevY, chkX, chkY, type2) || m2.PowerMatched(prevX, prevY, chkX, chkY, type1) )
        {
            if (startCell.IsGoalDropBlockComplete())
            {
                startCell.GoalDropBlockProcess();
            }
            if (targetCell.IsGoalDropBlockComplete())
            {
                targetCell.GoalDropBlockProcess();
            }

            PlayerMadeMove();
            return;
        }

        StartCoroutine(SwitchPositions(prevX, prevY, chkX, chkY, dir));
    }

    /// <summary>
    /// Counts one player move. Outside fever mode, nothing happens once no moves are left, and in
    /// fever mode moves are not counted. It ends the combo, stops hints, clears the settled flag,
    /// advances the character turn (eat or wait), and lets every cell react.
    /// </summary>
    private void PlayerMadeMove()
    {
        if (!charaMgr.IsFeverMode && GetAllowMoveCount() <= 0)
            return;

        isNotifyMoveCount = false;
        EndCombo();
        if (!charaMgr.IsFeverMode)
        {
            InGameData.AddMove(1);
        }

        StopHint();  // 움직인 타일들도 StopHint() 처리되야함

        NotifyBoardHasChanged();

        if (charaMgr.isWantFood)
        {
            charaMgr.AddEatTurn();
        }
        else
        {
            charaMgr.AddWaitTurn();
        }

        for (int i = 0; i < boardWidth; ++i)
        {
            for (int j = 0; j < boardHeight; ++j)
            {
                Cell cell = GetCell(i, j);
                cell.OnMove();
            }
        }
    }

    /// <summary>
    /// Swaps the two block references, tweens both for 0.13 s, then checks whether either block now
    /// completes a run. A match keeps the swap and counts the move; no match starts RevertMove.
    /// Both cells stay marked falling until one of those paths clears the flag.
    /// </summary>
    IEnumerator SwitchPositions(int posX1, int posY1, int posX2, int posY2, DIR_CHECK checkDir)
    {
        Cell cell1 = GetCell(posX1, posY1);
        Cell cell2 = GetCell(posX2, posY2);

        cell1.isFalling = true;
        cell2.isFalling = true;

        Block holder = cell1.block;
        cell1.block = _board[posX2, posY2].block;
        cell2.block = holder;

        cell1.SwtichTweening(0.13f);
        cell2.SwtichTweening(0.13f);

        yield return new WaitForSeconds(0.13f);

        // 스왑된 후의 블럭 조건 체크
        BLOCK_COLOR cell1Color = cell1.block.blockColor;
        BLOCK_COLOR cell2Color = cell2.block.blockColor;

        // checkDir2 is the reverse of checkDir and applies to the second cell. Each check skips
        // the side that faces the other swapped cell, because that cell now holds a different
        // block.
        DIR_CHECK checkDir2 = DIR_CHECK.DOWN;
        if (checkDir == DIR_CHECK.RIGHT)
            checkDir2 = DIR_CHECK.LEFT;
        else if (checkDir == DIR_CHECK.LEFT)
            checkDir2 = DIR_CHECK.RIGHT;
        else if (checkDir == DIR_CHECK.DOWN)
            checkDir2 = DIR_CHECK.UP;
        else if (checkDir == DIR_CHECK.UP)
            checkDir2 = DIR_CHECK.DOWN;

        // Setting isActive makes BoardChecker test both cells on its next pass.
        if (CheckThisPosition(posX1, posY1, cell1Color, checkDir) || CheckThisPosition(posX2, posY2, cell2Color, checkDir2))
        {
            // 턴-애니메이션 에러 방지, 블럭 강제 정지
            cell1.isFalling = false;
            cell2.isFalling = false;

            // 교환하고 이동
            cell1.isActive = true;
            cell2.isActive = true;


            if (cell1.IsGoalDropBlockComplete())
            {
                cell1.GoalDropBlockProcess();
            }
            if (cell2.IsGoalDropBlockComplete())
            {
                cell2.GoalDropBlockProcess();
            }

            PlayerMadeMove();
        }
        else
        {
            StartCoroutine(RevertMove(posX1, posY1, posX2, posY2));
        }
    }

    /// <summary>
    /// After 0.04 s, undoes a swap that made no match by tweening the blocks back. alreadySwitch
    /// blocks new drags until the end, and isActive makes both cells get checked again.
    /// </summary>
    IEnumerator RevertMove(int posX1, int posY1, int posX2, int posY2)
    {        
        alreadySwitch = true;

        yield return new WaitForSeconds(0.04f);

        // 원위치로 돌라오기
        Block holder = _board[posX1, posY1].block;
        _board[posX1, posY1].block = _board[posX2, posY2].block;
        _board[posX2, posY2].block = holder;

        _board[posX1, posY1].SwtichTweening(0.13f);
        _board[posX2, posY2].SwtichTweening(0.13f);
        yield return new WaitForSeconds(0.13f);

        _board[posX1, posY1].isFalling = false;
        _board[posX2, posY2].isFalling = false;

        _board[posX1, posY1].isActive = true;
        _board[posX2, posY2].isActive = true;

        alreadySwitch = false;
    }

    /// <summary>
    /// True only for orthogonal neighbours one step apart; diagonal pairs and a cell paired with
    /// itself give false.
    /// </summary>
    public bool IsNearBlocks(Cell cell1, Cell cell2)
    {
        if (cell1.posX == cell2.posX)
        {
            if (Mathf.Abs(cell1.posY - cell2.posY) == 1)
            {
                return true;
            }
            return false;
        }
        else if (cell1.posY == cell2.posY)
        {
            if (Mathf.Abs(cell1.posX - cell2.posX) == 1)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// A forced swap needs neighbouring cells that are both switchable.
    /// </summary>
    public bool IsForceSwitchBlocks(Cell cell1, Cell cell2)
    {
        if (IsNearBlocks(cell1, cell2) && cell1.IsSwitchable() && cell2.IsSwitchable())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Swaps two blocks without a match test or a move count, clearing the settled flag first.
    /// Afterwards both cells are active for BoardChecker, and complete goal-drop blocks are
    /// processed.
    /// </summary>
    public IEnumerator ForceSwitchBlock(Cell cell1, Cell cell2)
    {
        cell1.isFalling = true;
        cell2.isFalling = true;

        Block tempBlock = cell1.block;
        cell1.block = cell2.block;
        cell2.block = tempBlock;

        NotifyBoardHasChanged();

        cell1.SwtichTweening(0.13f);
        cell2.SwtichTweening(0.13f);

        yield return new WaitForSeconds(0.13f);

        cell1.isFalling = false;
        cell2.isFalling = false;
        cell1.isActive = true;
        cell2.isActive = true;

        if (cell1.IsGoalDropBlockComplete())
        {
            cell1.GoalDropBlockProcess();
        }
        if (cell2.IsGoalDropBlockComplete())
        {
            cell2.GoalDropBlockProcess();
        }
    }

    /// <summary>
    /// Stops the hint animation on every filled block; StopHint, by contrast, only resets hint
    /// state.
    /// </summary>
    public void AllStopHint()
    {
        for (int x = 0; x < boardWidth; ++x)
        {
            for (int y = 0; y < boardHeight; ++y)
            {
                Cell cell = GetCell(x, y);
                if (cell.isFilled)
                {
                    cell.block.blockObj.StopHint();                    
                }
            }
        }        
    }

    /// <summary>
    /// Returns the live array, not a copy, so writes through it change the board.
    /// </summary>
    public Cell[,] GetBoard()
    {
        return _board;
    }

    /// <summary>
    /// Returns null for positions outside the board; elsewhere this class indexes _board directly
    /// where the bounds are already known.
    /// </summary>
    public Cell GetCell(int posX, int posY)
    {
        if (!IsValidPosition(posX, posY))
            return null;

        return _board[posX, posY];
    }

    /// <summary>
    /// Despite the name, true means the board is busy: match or power groups pending, blocks
    /// flying, a skill running or a shuffle pending.
    /// </summary>
    public bool IsAllStopBlocks()
    {
        if (!mgMgr.IsMatchEmpty() || !mgMgr.IsPowerEmpty() || blockMgr.IsFlyBlocks() || skillMgr.IsSkilling() || shuffleCells.Count > 0 )
            return true;

        return false;
    }

    /// <summary>
    /// True when no cell is falling, match-ready or marked for destroy; BoardChecker waits for this
    /// when checkOnlyAfterStable is set.
    /// </summary>
    public bool IsPossibleBoardCheck()
    {
        for (int x = 0; x < boardWidth; ++x)
        {
            for (int y = 0; y < boardHeight; ++y)
            {
                Cell cell = GetCell(x, y);
                if (cell == null)
                    continue;
                if (cell.isFalling)
                {                    
                    return false;
                }
                else if (cell.matchReady)
                {
                    return false;                    
                }
                else if (cell.markedForDestroy)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// A stricter settle test than IsPossibleBoardCheck. The board must not be busy, and no cell
    /// may be falling, active, match-ready or marked for destroy. BoardChecker's last pass clears
    /// isActive, so settling waits until every changed cell has been checked for matches.
    /// </summary>
    public bool IsCheckPossibleMove()
    {
        // Add. 점수 버그 : 콤보 리셋 행동이 블럭 배치를 검사하기 전에 발생했음. 블럭 검사가 끝난 후 콤보 리셋 행동 발생.
        if (IsAllStopBlocks())
        {
            return false;
        }

        for (int x = 0; x < boardWidth; ++x)
        {
            for (int y = 0; y < boardHeight; ++y)
            {
                Cell cell = GetCell(x, y);
                if (cell == null)
                    continue;
                if (cell.isFalling)
                {
                    return false;
                }
                else if (cell.isActive)
                {
                    return false;
                }
                else if (cell.matchReady)
                {
                    return false;
                }
                else if (cell.markedForDestroy)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public bool IsValidPosition(int x, int y)
    {
        if (x < 0 || x >= boardWidth || y < 0 || y >= boardHeight)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Positions off the board count as empty, as do EMPTY and PASS_EMPTY tiles.
    /// </summary>
    public bool IsEmptyTile(int x, int y)
    {
        Cell cell = GetCell(x, y);
        if (cell == null || cell.tile.tileType == TILE_TYPE.EMPTY || cell.tile.tileType == TILE_TYPE.PASS_EMPTY)
            return true;

        return false;
    }

    /// <summary>
    /// Tests whether a non-special block of the given color at the position forms a run of three.
    /// dir names the side to ignore: RIGHT skips the left count, LEFT the right count, UP the down
    /// count and DOWN the up count. Example: dir LEFT with two same-colored blocks to the left
    /// gives a count of 2, which is a match.
    /// </summary>
    public bool CheckThisPosition(int xPos, int yPos, BLOCK_COLOR color, DIR_CHECK dir)
    {
        Cell cell = GetCell(xPos, yPos);
        if (cell == null || !cell.isFilled || !cell.tile.IsSwitchable() || cell.block.IsSpecial())
        {            
            return false;
        }

        int rightCount = 0;
        if (dir != DIR_CHECK.RIGHT)
            rightCount = CheckLeftMatchCount(xPos, yPos, color);
        if (dir != DIR_CHECK.LEFT)
            rightCount = rightCount + CheckRightMatchCount(xPos, yPos, color);

        if(rightCount > 1)
            return true;

        int downCount = 0;
        if (dir != DIR_CHECK.UP)
            downCount = CheckDownMatchCount(xPos, yPos, color);
        if (dir != DIR_CHECK.DOWN)
            downCount = downCount + CheckUpMatchCount(xPos, yPos, color);

        if (downCount > 1)
            return true;

        return false;
    }

    /// <summary>
    /// Counts consecutive matchable blocks of the color from x - 1 toward 0. The Right, Up and Down
    /// versions walk toward higher x, higher y and lower y.
    /// </summary>
    public int CheckLeftMatchCount(int xPos, int yPos, BLOCK_COLOR color)
    {
        int count = 0;
        for (int x = xPos - 1; x >= 0; --x)
        {
            if (_board[x, yPos].CanBeMatchedInPlay() && _board[x, yPos].block.blockColor == color)
                count++;
            else
                break;
        }
        return count;
    }

    public int CheckRightMatchCount(int xPos, int yPos, BLOCK_COLOR color)
    {
        int count = 0;
        for (int x = xPos + 1; x < boardWidth; ++x)
        {
            if (_board[x, yPos].CanBeMatchedInPlay() && _board[x, yPos].block.blockColor == color)
                count++;
            else
                break;
        }
        return count;
    }

    public int CheckUpMatchCount(int xPos, int yPos, BLOCK_COLOR color)
    {
        int count = 0;
        for (int y = yPos + 1; y < boardHeight; ++y)
        {
            if (_board[xPos, y].CanBeMatchedInPlay() && _board[xPos, y].block.blockColor == color)
                count++;
            else
                break;
        }
        return count;
    }

    public int CheckDownMatchCount(int xPos, int yPos, BLOCK_COLOR color)
    {
        int count = 0;
        for (int y = yPos - 1; y >= 0; --y)
        {
            if (_board[xPos, y].CanBeMatchedInPlay() && _board[xPos, y].block.blockColor == color)
                count++;
            else
                break;
        }
        return count;
    }

    /// <summary>
    /// True when the cell at the position holds a resting, switchable block that forms a power
    /// combination with blockType.
    /// </summary>
    public bool SpecialToPosition(int xPos, int yPos, BLOCK_TYPE blockType)
    {        
        if (!IsValidPosition(xPos, yPos))
        {
            return false;
        }
        if (!_board[xPos, yPos].isFilled || _board[xPos, yPos].isFalling || !_board[xPos, yPos].tile.IsSwitchable() )
        {
            return false;
        }
        
        BLOCK_TYPE posBlockType = _board[xPos, yPos].block.blockType;
        if (MatchCondition.IsPowerMatched(blockType, posBlockType))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Destroys every child of boardTrans from last to first, so the indices stay valid as children
    /// disappear. DestroyImmediate works outside play mode as well, which Destroy does not.
    /// </summary>
    private void ClearBoard()
    {
        for (int i = boardTrans.childCount - 1; i >= 0; --i)
        {
            Transform t = boardTrans.GetChild(i);
            DestroyImmediate(t.gameObject);
        }
    }

    /// <summary>
    /// Cell column to local x: -266 + 76 × x, so x 0 gives -266 and x 7 gives 266.
    /// </summary>
    public static int ConvertBoardPosXToLocalPosX(int boardPosX)
    {        
        return -266 + 76 * boardPosX;
    }

    /// <summary>
    /// Cell row to local y: -430 + 76 × y, so y 0 gives -430 and y 7 gives 102.
    /// </summary>
    public static int ConvertBoardPosYToLocalPosY(int boardPosY)
    {
        return -430 + 76 * boardPosY;
    }

    /// <summary>
    /// Clears all tallies and lists. The loop bounds must match the key counts that Loading
    /// creates.
    /// </summary>
    void InitBoardCountInfos()
    {
        for (int i = 0; i < 6; ++i)
        {
            _boardColorCounts[i] = 0;
        }
        for (int i = 0; i < 3; ++i)
        {
            _boardAbilityCounts[i] = 0;
        }
        for (int i = 0; i < 3; ++i)
        {
            _boardGoalSubCounts[i] = 0;
        }
        for (int i = 0; i < 7; ++i)
        {
            _dicTypeCellList[(BLOCK_TYPE)i].Clear();
        }
        for (int i = 0; i < 5; ++i)
        {
            _dicObstacleCellList[(OBSTACLE_TYPE)i].Clear();
        }
        _breakablePowerCells.Clear();
        _goldBlockCells.Clear();
        _bombBlockCells.Clear();
    }

    /// <summary>
    /// Rebuilds all tallies from scratch on each BoardChecker pass. Each filled cell is listed by
    /// block type, and CIRCLE, CROSS and RAINBOW also become power cells. Non-special blocks count
    /// toward their color, and ability blocks count by ability, with gold and bomb ones also
    /// listed. GOAL blocks count by color. Obstacles are listed for filled and empty cells alike.
    /// </summary>
    void UpdateBoardInfos()
    {
        InitBoardCountInfos();

        for (int i = 0; i < boardWidth; ++i)
        {
            for (int j = 0; j < boardHeight; ++j)
            {
                Cell cell = _board[i, j];
                if (cell.isFilled)
                {
                    _dicTypeCellList[cell.block.blockType].Add(cell);
                    if (cell.block.blockType == BLOCK_TYPE.CIRCLE || cell.block.blockType == BLOCK_TYPE.CROSS || cell.block.blockType == BLOCK_TYPE.RAINBOW)
                    {
                        _breakablePowerCells.Add(cell);
                    }
                    if (!cell.block.IsSpecial())
                    {
                        _boardColorCounts[(int)cell.block.blockColor]++;
                    }
                    if (cell.block.abilityType != BLOCK_A_TYPE.NULL)
                    {
                        _boardAbilityCounts[(int)cell.block.abilityType]++;
                        if (cell.block.abilityType == BLOCK_A_TYPE.GOLD)
                        {
                            _goldBlockCells.Add(cell);
                        }
                        else
                        if (cell.block.abilityType == BLOCK_A_TYPE.BOMB)
                        {
                            _bombBlockCells.Add(cell);
                        }
                    }
                    if (cell.block.blockType == BLOCK_TYPE.GOAL)
                    {
                        _boardGoalSubCounts[(int)cell.block.blockColor]++;
                    }
                }
                OBSTACLE_TYPE obstacleType = cell.GetObstacleType();
                if (obstacleType != OBSTACLE_TYPE.NULL)
                {
                    _dicObstacleCellList[obstacleType].Add(cell);                    
                }
            }
        }
    }

    /// <summary>
    /// Counts goal cells (not empty, not RAINBOW_WATER) whose fillGoldTile equals fillLv.
    /// </summary>
    public int GetFillTileCount(int fillLv)
    {
        int count = 0;
        for (int i = 0; i < boardWidth; ++i)
        {
            for (int j = 0; j < boardHeight; ++j)
            {
                Cell cell = GetCell(i, j);
                if (cell != null && !cell.IsEmptyCell() && cell.tile.tileType != TILE_TYPE.RAINBOW_WATER && cell.tile.fillGoldTile == fillLv)
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Adds the cell to its type list only once; the next board pass rebuilds the list anyway.
    /// </summary>
    public void AddBoardTypeCell(BLOCK_TYPE type, Cell cell)
    {
        if (!_dicTypeCellList[type].Contains(cell))
        {
            _dicTypeCellList[type].Add(cell);
        }
    }

    /// <summary>
    /// With idleState, only filled cells in the idle state count. Otherwise every listed cell
    /// counts, including cells that changed since the last pass.
    /// </summary>
    public int GetBoardTypeCount(BLOCK_TYPE type, bool idleState)
    {
        int counter = 0;
        for (int i = 0; i < _dicTypeCellList[type].Count; ++i)
        {
            Cell cell = _dicTypeCellList[type][i];
            if (idleState)
            {
                if (cell.isFilled && cell.IsIdleState())
                {
                    counter++;
                }
            }
            else
            {
                counter++;
            }
        }
        return counter;
    }

    /// <summary>
    /// Adjustments made between board passes; UpdateBoardInfos overwrites them on the next pass.
    /// </summary>
    public void AddBoardColorCount(BLOCK_COLOR color, int addCount)
    {
        _boardColorCounts[(int)color] = _boardColorCounts[(int)color] + addCount;
    }

    public int GetBoardColorCount(BLOCK_COLOR color)
    {
        return _boardColorCounts[(int)color];
    }

    public void AddBoadAbilityCount(BLOCK_A_TYPE aType, int addCount)
    {
        _boardAbilityCounts[(int)aType] = _boardAbilityCounts[(int)aType] + addCount;
    }

    public int GetBoardAbilityCount(BLOCK_A_TYPE aType)
    {
        return _boardAbilityCounts[(int)aType];
    }

    public void AddBoardGoalSubCount(BLOCK_COLOR subType, int addCount)
    {
        _boardGoalSubCounts[(int)subType] = _boardGoalSubCounts[(int)subType] + addCount;
    }

    public int GetBoardGoalSubCount(BLOCK_COLOR subType)
    {
        return _boardGoalSubCounts[(int)subType];
    }

    /// <summary>
    /// Counts filled cells that pass IsChangeNoAbilityNormalState. GetChangeNormalCell uses the
    /// same order and test, so an index below this count picks a cell as long as the board has not
    /// changed in between.
    /// </summary>
    public int GetChangeNormalCellCount()
    {
        int counter = 0;
        
        for (int i = 0; i < boardWidth; ++i)
        {
            for (int j = 0; j < boardHeight; ++j)
            {
                Cell cell = GetCell(i, j);
                if (cell == null || !cell.isFilled)
                    continue;
                
                if (cell.IsChangeNoAbilityNormalState())
                {
                    counter++;
                }
            }
        }

        return counter;
    }

    /// <summary>
    /// The same count, but blocks already of selColor are skipped.
    /// </summary>
    public int GetChangeNormalWithoutSelColorCount(BLOCK_COLOR selColor)
    {
        int counter = 0;

        for (int i = 0; i < boardWidth; ++i)
        {
            for (int j = 0; j < boardHeight; ++j)
            {
                Cell cell = GetCell(i, j);
                if (cell == null || !cell.isFilled || cell.block.blockColor == selColor)
                    continue;

                if (cell.IsChangeNoAbilityNormalState())
                {
                    counter++;
                }
            }
        }

        return counter;
    }

    /// <summary>
    /// Returns the qualifying cell at the 0-based targetIndex, scanning x outer and y inner, or
    /// null when the index is out of range. The scan continues after a hit, but the result stays
    /// the same.
    /// </summary>
    public Cell GetChangeNormalCell(int targetIndex)
    {
        Cell targetCell = null;
        int counter = -1;

        for (int i = 0; i < boardWidth; ++i)
        {
            for (int j = 0; j < boardHeight; ++j)
            {
                Cell cell = GetCell(i, j);
                if (cell == null || !cell.isFilled)
                    continue;

                if (cell.IsChangeNoAbilityNormalState())
                {
                    counter++;
                    if (counter == targetIndex)
                    {
                        targetCell = cell;
                    }
                }
            }
        }

        return targetCell;
    }

    /// <summary>
    /// The same as GetChangeNormalCell, but blocks of selColor are left out.
    /// </summary>
    public Cell GetChangeNormalCellWithoutSelColor(int targetIndex, BLOCK_COLOR selColor)
    {
        Cell targetCell = null;
        int counter = -1;

        for (int i = 0; i < boardWidth; ++i)
        {
            for (int j = 0; j < boardHeight; ++j)
            {
                Cell cell = GetCell(i, j);
                if (cell == null || !cell.isFilled || cell.block.blockColor == selColor)
                    continue;

                if (cell.IsChangeNoAbilityNormalState())
                {
                    counter++;
                    if (counter == targetIndex)
                    {
                        targetCell = cell;
                    }
                }
            }
        }

        return targetCell;
    }    

    /// <summary>
    /// Counts listed gold cells that are filled and idle.
    /// </summary>
    public int GetBreakableGoldCount()
    {
        int counter = 0;
        for (int i = 0; i < _goldBlockCells.Count; ++i)
        {
            Cell cell = _goldBlockCells[i];
            if (cell.isFilled && cell.IsIdleState())
            {
                counter++;
            }
        }
        return counter;
    }

    public void AddGoldCell(Cell cell)
    {
        if (!_goldBlockCells.Contains(cell))
        {
            _goldBlockCells.Add(cell);
        }
    }

    /// <summary>
    /// Returns the filled, idle gold cell at the 0-based targetIndex in list order, or null.
    /// </summary>
    public Cell GetGoldCell(int targetIndex)
    {
        Cell targetCell = null;

        int counter = -1;
        for (int i = 0; i < _goldBlockCells.Count; ++i)
        {
            Cell cell = _goldBlockCells[i];
            if (cell.isFilled && cell.IsIdleState())
            {
                counter++;
            }
            if (targetIndex == counter)
            {
                targetCell = cell;
                break;
            }
        }
        return targetCell;
    }

    /// <summary>
    /// Bomb list entries are unique. RemoveBombCell drops one, but UpdateBoardInfos rebuilds the
    /// list on the next pass.
    /// </summary>
    public void AddBombCell(Cell cell)
    {
        if (!_bombBlockCells.Contains(cell))
        {
            _bombBlockCells.Add(cell);
        }
    }

    public void RemoveBombCell(Cell cell)
    {
        if (_bombBlockCells.Contains(cell))
        {
            _bombBlockCells.Remove(cell);
        }
    }

    /// <summary>
    /// Returns the filled, idle cell of the block type at the 0-based targetIndex, from the last
    /// board pass, or null.
    /// </summary>
    public Cell GetBlockTypeCell(BLOCK_TYPE blockType, int targetIndex)
    {
        Cell targetCell = null;
        List<Cell> blockTypeCells = _dicTypeCellList[blockType];
        int counter = -1;
        for (int i = 0; i < blockTypeCells.Count; ++i)
        {
            Cell cell = blockTypeCells[i];
            if (cell.isFilled && cell.IsIdleState())
            {
                counter++;
                if (targetIndex == counter)
                {
                    targetCell = cell;
                    break;
                }
            }
        }
        return targetCell;
    }

    public int GetObstacleTypeCount(OBSTACLE_TYPE obstacleType)
    {
        List<Cell> obstacleCells = _dicObstacleCellList[obstacleType];
        return obstacleCells.Count;
    }

    /// <summary>
    /// Returns the usable obstacle cell at targetIndex, or null. A cell counts when it is neither
    /// falling nor match-ready. A STONE cell marked for destroy still counts; for other obstacles
    /// such a cell does not.
    /// </summary>
    public Cell GetObstacleTypeCell(OBSTACLE_TYPE obstacleType, int targetIndex)
    {
        Cell targetCell = null;
        List<Cell> obstacleCells = _dicObstacleCellList[obstacleType];
        int counter = -1;
        for (int i = 0; i < obstacleCells.Count; ++i)
        {
            Cell cell = obstacleCells[i];
            if ( obstacleType == OBSTACLE_TYPE.STONE && !cell.isFalling && !cell.matchReady)
            {
                counter++;
            }
            else if (!cell.isFalling && !cell.matchReady && !cell.markedForDestroy)
            {
                counter++;
            }

            if (targetIndex == counter)
            {
                targetCell = cell;
                break;
            }
        }
        return targetCell;
    }

    /// <summary>
    /// A live list, rebuilt on every board pass.
    /// </summary>
    public List<Cell> GetObstacleCellList(OBSTACLE_TYPE obstacleType)
    {
        return _dicObstacleCellList[obstacleType];
    }

    public void AddMarkCell(Cell cell)
    {
        _onMarkCells.Add(cell);
    }

    public void ClearAllMarkCell()
    {
        for (int i = 0; i < _onMarkCells.Count; ++i)
        {
            _onMarkCells[i].OffMark();
        }
        _onMarkCells.Clear();
    }

    /// <summary>
    /// True when every bomb's count equals 15; with no bombs it is also true.
    /// </summary>
    public bool IsAllMaxBombCount()
    {
        bool isAllMax = true;
        for (int i = 0; i < _bombBlockCells.Count; ++i )
        {
            Cell cell = _bombBlockCells[i];
            if (cell.block.GetBombCount() != 15)
            {
                isAllMax = false;
                break;
            }
        }
        return isAllMax;
    }

    /// <summary>
    /// Appends the matchable blocks of the color found walking from x - 1 toward 0 to the
    /// suggestion's links. The other three walk toward higher x, higher y and lower y.
    /// </summary>
    public void CheckLeftSuggestMatch(SuggestBlockData suggestData, int xPos, int yPos, BLOCK_COLOR color)
    {
        for (int x = xPos - 1; x >= 0; --x)
        {
            Cell cell = GetCell(x, yPos);
            if (cell != null && cell.CanBeMatchedInPlay() && cell.block.blockColor == color)
                suggestData.linkBlocks.Add(cell.block);
            else
                break;
        }
    }

    public void CheckRightSuggestMatch(SuggestBlockData suggestData, int xPos, int yPos, BLOCK_COLOR color)
    {
        for (int x = xPos + 1; x < boardWidth; ++x)
        {
            Cell cell = GetCell(x, yPos);
            if (cell != null && cell.CanBeMatchedInPlay() && cell.block.blockColor == color)
                suggestData.linkBlocks.Add(cell.block);
            else
                break;
        }
    }

    public void CheckUpSuggestMatch(SuggestBlockData suggestData, int xPos, int yPos, BLOCK_COLOR color)
    {
        for (int y = yPos + 1; y < boardHeight; ++y)
        {
            Cell cell = GetCell(xPos, y);
            if(cell != null && cell.CanBeMatchedInPlay() && cell.block.blockColor == color)
                suggestData.linkBlocks.Add(cell.block);
            else
                break;
        }
    }

    public void CheckDownSuggestMatch(SuggestBlockData suggestData, int xPos, int yPos, BLOCK_COLOR color)
    {
        for (int y = yPos - 1; y >= 0; --y)
        {
            Cell cell = GetCell(xPos, y);
            if (cell != null && cell.CanBeMatchedInPlay() && cell.block.blockColor == color)
                suggestData.linkBlocks.Add(cell.block);
            else
                break;
        }
    }

    /// <summary>
    /// Checks whether moving this cell's block one step in dir would complete a run of its color.
    /// Runs are counted around the neighbour it would land on, leaving out the side it came from.
    /// Here UP means y + 1, DOWN y - 1, LEFT x - 1 and RIGHT x + 1. The links are kept in the
    /// block's own suggestData, and the result is true when at least two are linked.
    /// </summary>
    private bool CheckSuggestMatch(Cell cell, BLOCK_COLOR color, DIR_CHECK dir)
    {
        if (cell.block.blockType == BLOCK_TYPE.RAINBOW)
            return false;

        SuggestBlockData suggestData = cell.block.suggestData;
        int xPos = 0;
        int yPos = 0;
        if (dir == DIR_CHECK.UP)
        {
            xPos = cell.posX;
            yPos = cell.posY + 1;

            Cell cell1 = GetCell(xPos, yPos);
            if (cell1 == null || !cell1.isFilled || !cell1.tile.IsSwitchable() || cell1.block.blockType == BLOCK_TYPE.RAINBOW)
                return false;

            suggestData.linkBlocks.Clear();
            CheckLeftSuggestMatch(suggestData, xPos, yPos, color);            
            CheckRightSuggestMatch(suggestData, xPos, yPos, color);            

            // The row through the landing spot is tried first. With fewer than two links, the list
            // is cleared and the column beyond the landing spot is tried instead.
            if (suggestData.linkBlocks.Count < 2)
            {
                suggestData.linkBlocks.Clear();
                CheckUpSuggestMatch(suggestData, xPos, yPos, color);
            }
        }
        else if (dir == DIR_CHECK.DOWN)
        {
            xPos = cell.posX;
            yPos = cell.posY - 1;
            
            Cell cell1 = GetCell(xPos, yPos);
            if (cell1 == null || !cell1.isFilled || !cell1.tile.IsSwitchable() || cell1.block.blockType == BLOCK_TYPE.RAINBOW)
                return false;

            suggestData.linkBlocks.Clear();
            CheckLeftSuggestMatch(suggestData, xPos, yPos, color);            
            CheckRightSuggestMatch(suggestData, xPos, yPos, color);
            
            if (suggestData.linkBlocks.Count < 2)
            {
                suggestData.linkBlocks.Clear();
                CheckDownSuggestMatch(suggestData, xPos, yPos, color);
            }
        }
        else if (dir == DIR_CHECK.LEFT)
        {
            // For a sideways move, only the far side of the row counts first, then the column
            // through the landing spot.
            xPos = cell.posX - 1;
            yPos = cell.posY;

            Cell cell1 = GetCell(xPos, yPos);
            if (cell1 == null || !cell1.isFilled || !cell1.tile.IsSwitchable() || cell1.block.blockType == BLOCK_TYPE.RAINBOW)
                return false;

            suggestData.linkBlocks.Clear();
            CheckLeftSuggestMatch(suggestData, xPos, yPos, color);            
            
            if (suggestData.linkBlocks.Count < 2)
            {
                suggestData.linkBlocks.Clear();
                CheckUpSuggestMatch(suggestData, xPos, yPos, color);
                CheckDownSuggestMatch(suggestData, xPos, yPos, color);
            }
        }
        else if(dir == DIR_CHECK.RIGHT)
        {
            xPos = cell.posX + 1;
            yPos = cell.posY;

            Cell cell1 = GetCell(xPos, yPos);
            if (cell1 == null || !cell1.isFilled || !cell1.tile.IsSwitchable() || cell1.block.blockType == BLOCK_TYPE.RAINBOW)
                return false;

            suggestData.linkBlocks.Clear();            
            CheckRightSuggestMatch(suggestData, xPos, yPos, color);            

            if (suggestData.linkBlocks.Count < 2)
            {
                suggestData.linkBlocks.Clear();
                CheckUpSuggestMatch(suggestData, xPos, yPos, color);
                CheckDownSuggestMatch(suggestData, xPos, yPos, color);
            }
        }

        // Two links plus the moved block make three in a row.
        if (suggestData.linkBlocks.Count > 1)
            return true;

        return false;
    }

    /// <summary>
    /// For a non-NORMAL block, checks whether the neighbour in dir holds a block it combines with.
    /// If so, the neighbour's block becomes the only link.
    /// </summary>
    private bool CheckSuggestPowerMatch(Cell cell, DIR_CHECK dir)
    {
        bool isMatch = false;
        int xPos = 0;
        int yPos = 0;

        if (dir == DIR_CHECK.UP)
        {
            xPos = cell.posX;
            yPos = cell.posY + 1;
        }
        else if (dir == DIR_CHECK.DOWN)
        {
            xPos = cell.posX;
            yPos = cell.posY - 1;
        }
        else if (dir == DIR_CHECK.LEFT)
        {
            xPos = cell.posX - 1;
            yPos = cell.posY;
        }
        else if (dir == DIR_CHECK.RIGHT)
        {
            xPos = cell.posX + 1;
            yPos = cell.posY;
        }

        if (cell.block.blockType != BLOCK_TYPE.NORMAL)
        {
            BLOCK_TYPE blockType = cell.block.blockType;
            if (SpecialToPosition(xPos, yPos, blockType))
            {
                isMatch = true;
                cell.block.suggestData.linkBlocks.Clear();
                cell.block.suggestData.linkBlocks.Add(GetCell(xPos, yPos).block);                
            }
        }

        return isMatch;
    }

    /// <summary>
    /// Adds at most one suggestion for the cell: a color run in the first direction that works (UP,
    /// DOWN, RIGHT, LEFT), otherwise a power combination. Special blocks other than RAINBOW are
    /// skipped. RAINBOW always fails the color test, so only its combinations count, and NORMAL
    /// blocks never pass the combination test.
    /// </summary>
    public void CheckNeighbourMatch(Cell cell)
    {
        if (cell.block.IsSpecial() && cell.block.blockType != BLOCK_TYPE.RAINBOW)
            return;

        bool isMatch = false;
        if (CheckSuggestMatch(cell, cell.block.blockColor, DIR_CHECK.UP))
        {
            isMatch = true;
        }
        else if (CheckSuggestMatch(cell, cell.block.blockColor, DIR_CHECK.DOWN))
        {
            isMatch = true;
        }
        else if (CheckSuggestMatch(cell, cell.block.blockColor, DIR_CHECK.RIGHT))
        {
            isMatch = true;
        }
        else if (CheckSuggestMatch(cell, cell.block.blockColor, DIR_CHECK.LEFT))
        {
            isMatch = true;
        }

        if (isMatch)
        {
            suggestBlockDatas.Add(cell.block.suggestData);
        }
        else
        {
            if (CheckSuggestPowerMatch(cell, DIR_CHECK.UP))
            {
                isMatch = true;
            }
            else if (CheckSuggestPowerMatch(cell, DIR_CHECK.DOWN))
            {
                isMatch = true;
            }
            else if (CheckSuggestPowerMatch(cell, DIR_CHECK.RIGHT))
            {
                isMatch = true;
            }
            else if (CheckSuggestPowerMatch(cell, DIR_CHECK.LEFT))
            {
                isMatch = true;
            }

            if (isMatch)
            {
                suggestBlockDatas.Add(cell.block.suggestData);
            }
        }
    }

    /// <summary>
    /// Hint driver, called while the board is settled in PLAY. With no suggestions it searches, and
    /// if it still finds none, the board is shuffled. With suggestions it adds Time.deltaTime per
    /// call and plays a hint once the total exceeds 0.6. Nothing happens while a hint is showing or
    /// event mode is on.
    /// </summary>
    public void CheckFindMatch()
    {
        if (isPalyHint || IsEventMode())
            return;

        if (suggestBlockDatas.Count == 0)
        {
            FindSuggestBlocks();
            if (suggestBlockDatas.Count == 0)
            {
                DoShuffleBlock();
            }
        }
        else if (_hintDelayTimer > 0.6f)
        {
            PlayHint();
        }
        else
        {
            _hintDelayTimer = _hintDelayTimer + Time.deltaTime;
        }
    }

    /// <summary>
    /// Scans every filled, switchable cell for a possible move, adding any it finds to
    /// suggestBlockDatas.
    /// </summary>
    private void FindSuggestBlocks()
    {
        for (int x = 0; x < boardWidth; ++x)
        {
            for (int y = 0; y < boardHeight; ++y)
            {
                Cell cell = GetCell(x, y);
                if (cell == null)
                    continue;

                if (cell.isFilled && cell.tile.IsSwitchable())
                {                    
                    CheckNeighbourMatch(cell);
                }
            }
        }
    }

    /// <summary>
    /// Picks a random suggestion, preferring those whose HasRotBlock check is false, and highlights
    /// its target block and up to two linked blocks. The caller passes a non-empty list, so one of
    /// the two pools always has an entry.
    /// </summary>
    public void PlayHint()
    {
        List<SuggestBlockData> blockOnlyDatas = new List<SuggestBlockData>();
        List<SuggestBlockData> blockAndRotDatas = new List<SuggestBlockData>();

        for (int i = 0; i < suggestBlockDatas.Count; ++i)
        {
            if (!suggestBlockDatas[i].HasRotBlock())
            {
                blockOnlyDatas.Add(suggestBlockDatas[i]);
            }
            else
            {
                blockAndRotDatas.Add(suggestBlockDatas[i]);
            }
        }

        SuggestBlockData usedData = null;
        if (blockOnlyDatas.Count > 0)
        {
            int randIndex = UnityEngine.Random.Range(0, blockOnlyDatas.Count);
            usedData = blockOnlyDatas[randIndex];
        }
        else
        {
            int randIndex = UnityEngine.Random.Range(0, blockAndRotDatas.Count);
            usedData = blockAndRotDatas[randIndex];
        }

        if(usedData == null || usedData.targetBlock == null || usedData.targetBlock.blockObj == null)
            return;

        // isPalyHint holds the hint until StopHint runs, and the timer starts over.
        isPalyHint = true;
        _hintDelayTimer = 0f;
        usedData.targetBlock.blockObj.SetHint();

        for (int i = Mathf.Min(2, usedData.linkBlocks.Count), j = 0; j < i; ++j)
        {
            usedData.linkBlocks[j].blockObj.SetHint();
        }
    }

    /// <summary>
    /// Clears the hint state, suggestions and shuffle cells. It runs on each player move and when
    /// entering START, OVER or WIN; AllStopHint stops the block animations separately.
    /// </summary>
    public void StopHint()
    {
        shuffleCells.Clear();
        suggestBlockDatas.Clear();
        _hintDelayTimer = 0f;
        isPalyHint = false;
    }

    /// <summary>
    /// Only filled NORMAL blocks without an ability take part in a shuffle.
    /// </summary>
    public Cell FindShuffleCells(int x, int y)
    {
        Cell cell = GetCell(x, y);
        if (cell != null && cell.isFilled && cell.block.blockType == BLOCK_TYPE.NORMAL && cell.block.abilityType == BLOCK_A_TYPE.NULL)
        {
            return cell;
        }
        return null;
    }

    public List<Cell> GetShuffleCells()
    {
        List<Cell> cells = new List<Cell>();
        for (int i = 0; i < boardWidth; ++i)
        {
            for (int j = 0; j < boardHeight; ++j)
            {
                Cell cell = FindShuffleCells(i, j);
                if (cell != null)
                    cells.Add(cell);
            }
        }        
        return cells;
    }

    /// <summary>
    /// Live-board version of SetNotMatchBoard. It rescans from (0, 0) after each recolor by
    /// CheckPrematches, and ends the scan at the end of a column once more than 9999 cells have
    /// been visited.
    /// </summary>
    public void ChangeNotMatchBoard()
    {
        int attempts = 0;

        for (int posX = 0; posX < boardWidth; ++posX)
        {
            for (int posY = 0; posY < boardHeight; ++posY)
            {
                attempts++;

                if (CheckPrematches(posX, posY))
                {
                    posX = -1;
                    posY = -1;
                    break;
                }
            }
            if (attempts > 9999)
            {                    
                Debug.Log(" Failed to ChangeNotMatchBoard... ");
                break;
            }
        }
    }

    /// <summary>
    /// Like FindPrematches, but on the live board. Only NORMAL blocks are recolored, preferring
    /// xPos + 2, then xPos + 1, then the start cell. Each changed cell is marked active so
    /// BoardChecker tests it again.
    /// </summary>
    private bool CheckPrematches(int xPos, int yPos)
    {
        int horCount = 0;
        int verCount = 0;

        Cell targetCell = GetCell(xPos, yPos);
        if (!targetCell.CanBeMatchedType())
            return false;

        BLOCK_COLOR type = targetCell.block.blockColor;

        for (int x = xPos + 1; x < boardWidth; ++x)
        {
            if (_board[x, yPos].CanBeMatchedType() && _board[x, yPos].block.blockColor == type)
            {
                horCount++;
            }
            else
            {
                break;
            }

            if (horCount == 2)
            {
                break;
            }
        }

        Cell nextCellX = null;
        Cell nextCellY = null;
        BLOCK_COLOR prevType = type;
        while (targetCell.block.blockColor == prevType)
        {
            prevType = spBlockMgr.RandomColor();
        }

        // horCount 2 places xPos + 2 inside the board, so both GetCell calls return cells; the
        // vertical case works the same way.
        if (horCount > 1)
        {
            bool checkedColor = false;

            nextCellX = GetCell(xPos + 2, yPos);
            nextCellY = GetCell(xPos + 1, yPos);            

            if (nextCellX.CanBeMatchedType() && nextCellX.block.blockType == BLOCK_TYPE.NORMAL)
            {
                nextCellX.SetChangeColor(prevType);
                nextCellX.isActive = true;
                checkedColor = true;
            }
            else
            if (nextCellY.CanBeMatchedType() && nextCellY.block.blockType == BLOCK_TYPE.NORMAL)
            {
                nextCellY.SetChangeColor(prevType);
                nextCellY.isActive = true;
                checkedColor = true;
            }
            else
            if (targetCell.block.blockType == BLOCK_TYPE.NORMAL)
            {
                targetCell.SetChangeColor(prevType);
                targetCell.isActive = true;
                checkedColor = true;
            }

            if (checkedColor)
                return true;
        }

        for (int y = yPos + 1; y < boardHeight; ++y)
        {
            if (_board[xPos, y].CanBeMatchedType() && _board[xPos, y].block.blockColor == type)
            {
                verCount++;
            }
            else
            {
                break;
            }
            if (verCount == 2)
            {
                break;
            }
        }
        
        nextCellX = null;
        nextCellY = null;

        if (verCount > 1)
        {
            bool checkedColor = false;

            nextCellX = GetCell(xPos, yPos + 2);
            nextCellY = GetCell(xPos, yPos + 1);            

            if (nextCellX.CanBeMatchedType() && nextCellX.block.blockType == BLOCK_TYPE.NORMAL)
            {
                nextCellX.SetChangeColor(prevType);
                nextCellX.isActive = true;
                checkedColor = true;
            }
            else
            if (nextCellY.CanBeMatchedType() && nextCellY.block.blockType == BLOCK_TYPE.NORMAL)
            {
                nextCellY.SetChangeColor(prevType);
                nextCellY.isActive = true;
                checkedColor = true;
            }
            else
            if (targetCell.block.blockType == BLOCK_TYPE.NORMAL)
            {
                targetCell.SetChangeColor(prevType);
                targetCell.isActive = true;
                checkedColor = true;
            }

            if (checkedColor)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Clears the settled flag and collects the shuffle cells; a non-empty list keeps the board
    /// busy until ShuffleBlock ends.
    /// </summary>
    public void DoShuffleBlock()
    {
        NotifyBoardHasChanged();
        shuffleCells.Clear();
        shuffleCells = GetShuffleCells();
        StartCoroutine(ShuffleBlock());
    }

    /// <summary>
    /// Hides the shuffle cells' blocks and waits 0.42 s. It then recolors them at random, removes
    /// ready-made runs and searches for a move, repeating until a move exists or 99999 rounds pass.
    /// The blocks reappear, their transforms reset after another 0.42 s, and emptying the list lets
    /// gravity resume.
    /// </summary>
    IEnumerator ShuffleBlock()
    {        
        for (int i = 0; i < shuffleCells.Count; ++i)
        {
            shuffleCells[i].block.Hide();
        }

        yield return new WaitForSeconds(0.42f);

        suggestBlockDatas.Clear();
        int findCount = 0;

        // FindSuggestBlocks fills suggestBlockDatas, so afterwards CheckFindMatch finds
        // suggestions and moves on to timing the hint.
        while (suggestBlockDatas.Count == 0)
        {
            for (int i = 0; i < shuffleCells.Count; ++i)
            {
                BLOCK_COLOR color = spBlockMgr.RandomColor();
                if (shuffleCells[i] != null && shuffleCells[i].isFilled)
                {
                    shuffleCells[i].block.blockObj.transform.localEulerAngles = Vector3.zero;
                    shuffleCells[i].SetChangeColor(color);
                    shuffleCells[i].isActive = true;
                }
            }            
            ChangeNotMatchBoard();
            FindSuggestBlocks();

            findCount++;
            if (findCount > 99999)
            {                
                Debug.Log(" shuffle Fail!!");
                break;
            }
        }
        
        for (int i = 0; i < shuffleCells.Count; ++i)
        {
            shuffleCells[i].block.Show();
        }

        yield return new WaitForSeconds(0.42f);
        for (int i = 0; i < shuffleCells.Count; ++i)
        {
            if (shuffleCells[i].isFilled)
            {
                shuffleCells[i].block.blockObj.ResetLocalTrans();
            }
        }
        shuffleCells.Clear();
    }

    /// <summary>
    /// Shows the low-moves notice at most once per move, and never in event mode.
    /// </summary>
    private void NotifyMoveInfo()
    {
        if (!isNotifyMoveCount && !IsEventMode())
        {
            StartCoroutine(NotifyAnimation());
        }
    }

    /// <summary>
    /// Marks the notice as shown, displays the moves left, waits for the animation to end and hides
    /// the panel.
    /// </summary>
    IEnumerator NotifyAnimation()
    {
        isNotifyMoveCount = true;
        UIPnlInGameInfo info = CreateGameInfo.ShowGameInfo(GAME_INFO_TYPE.NOTIECE_MOVE_COUNT);
        info.SetMoveCount(GetAllowMoveCount());
        info.PlayAnimation();
        while (!info.IsEndAnimation())
        {
            yield return null;
        }
        UIMgr.instance.HidePanel(info.viewType);
    }

    /// <summary>
    /// Lets UpdateBlockGlow play the glow again after another 0.2 of summed time.
    /// </summary>
    public void ResetGlowValues()
    {
        _glowDelayTimer = 0f;
        isPlayGlow = false;
    }

    /// <summary>
    /// Adds Time.deltaTime per call; once the total reaches 0.2, it glows the blocks of the
    /// characters' wanted-food color a single time.
    /// </summary>
    public void UpdateBlockGlow()
    {
        if (!isPlayGlow)
        {
            _glowDelayTimer = _glowDelayTimer + Time.deltaTime;
            if (_glowDelayTimer >= 0.2f)
            {
                PlayBlockGlow(charaMgr.wantFood);
                isPlayGlow = true;
            }
        }
    }

    /// <summary>
    /// Glows filled NORMAL blocks of the color that have no ability or the GOLD ability, using the
    /// type list from the last board pass.
    /// </summary>
    public void PlayBlockGlow(BLOCK_COLOR color)
    {
        List<Cell> normalCells = _dicTypeCellList[BLOCK_TYPE.NORMAL];
        for (int i = 0; i < normalCells.Count; ++i)
        {
            if (normalCells[i] == null)
                continue;                

            if (normalCells[i].isFilled && normalCells[i].block.blockColor == color)
            {
                if (normalCells[i].block.abilityType == BLOCK_A_TYPE.NULL || normalCells[i].block.abilityType == BLOCK_A_TYPE.GOLD)
                {
                    normalCells[i].block.blockObj.PlayGlow();
                }
            }
        }
    }

    private void UpdateInput()
    {  
    }

    void OnGUI()
    {
    }

    public void LoadWinInfo(WinInfo winInfo)
    {
        this.winInfo = winInfo;
    }

    /// <summary>
    /// Started and stopped by name, so the string StopCoroutine in EndWinCheck can end it.
    /// </summary>
    public void StartWinCheck()
    {
        StartCoroutine("RutineWinCheck");
    }

    public void EndWinCheck()
    {
        StopCoroutine("RutineWinCheck");
    }

    /// <summary>
    /// Waits for two frame ends, then checks for a win or failure every checkSpeed seconds while
    /// the state is PLAY; any other state ends the loop.
    /// </summary>
    IEnumerator RutineWinCheck()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        while (playState == PLAY_STATE.PLAY)
        {
            WinCheckProcess();
            yield return new WaitForSeconds(checkSpeed);
        }
    }

    /// <summary>
    /// Checks run only when the board is settled, no event or fever is active, the tutorial is over
    /// and MatchGroupMgr reports no extra event.
    /// </summary>
    public bool IsWinCheckProcess()
    {
        if (!IsEventMode() && checkedPossibleMove && !charaMgr.IsFeverMode && TutorialMgr.instance.IsEndTutorial()
            && !MatchGroupMgr.instance.extraEvent)
        {            
            return true;
        }

        return false;
    }
    

    /// <summary>
    /// A win is tested before failure, so finishing the goals with the last move counts as a win.
    /// Otherwise, running out of moves or time, a bomb reaching zero, or both, sets
    /// continueInfo.failType and enters CONTINUE.
    /// </summary>
    private void WinCheckProcess()
    {
        bool bWin = false;

        // 블럭 매치가 모두 완료되었는지 체크...
        if ( !IsWinCheckProcess() )
            return;
        
        bWin = GameWinCheck();

        // 게임 종료 조건이 완료되었는지 체크...
        if (bWin)
        {
            
            ChangeState(PLAY_STATE.WIN);            
        }
        else
        {
            bool isOverMove = IsEndMoveCount();
            bool isDestoryedBomb = IsBombDestory();
            if (isOverMove && isDestoryedBomb)
            {
                InGameData.continueInfo.failType = ContinueInfo.FailType.Move_And_Bomb;
                ChangeState(PLAY_STATE.CONTINUE);
            }
            else if (isOverMove)
            {
                InGameData.continueInfo.failType = ContinueInfo.FailType.Move_Zero;
                ChangeState(PLAY_STATE.CONTINUE);
            }
            else if (isDestoryedBomb)
            {
                InGameData.continueInfo.failType = ContinueInfo.FailType.Bomb;
                ChangeState(PLAY_STATE.CONTINUE);
            }
        }
    }

    /// <summary>
    /// On MOVE stages, true once used moves reach allowMoves; on other stage types, once play time
    /// exceeds limitTime.
    /// </summary>
    private bool IsEndMoveCount()
    {
        if (winInfo.type == GAME_TYPE.MOVE)
        {
            if (winInfo.allowMoves <= InGameData.GetMove())
            {
                return true;
            }
            return false;
        }
        else
        {
            if (InGameData.GetPlayTime() > winInfo.limitTime)
            {
                return true;
            }            
        }
        return false;
    }

    /// <summary>
    /// True as soon as any bomb's count drops to 0 or below.
    /// </summary>
    private bool IsBombDestory()
    {
        for (int i = 0; i < _bombBlockCells.Count; ++i)
        {
            if (_bombBlockCells[i].block.GetBombCount() <= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unless reachGoalGameEnd is set, a win is judged only once moves or time run out, and fever
    /// mode always defers it. A win then needs the first star score and all three goals.
    /// </summary>
    private bool GameWinCheck()
    {
        if ((!winInfo.reachGoalGameEnd && !IsEndMoveCount()) || charaMgr.IsFeverMode)  // 목표 달성 후 턴종료에 해당되는 조건이 아닐경우 || 캐릭터 특수 상태시(클리어 불가)
            return false;

        if (IsAchieveScore() && IsAchieveGoal(winInfo.goal1) && IsAchieveGoal(winInfo.goal2) && IsAchieveGoal(winInfo.goal3))
        {
            return true;
        }
        return false;
    }

    private bool IsAchieveScore()
    {
        if (InGameData.GetScore() >= winInfo.scoreStar1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Goal values that the switch does not handle count as met.
    /// </summary>
    private bool IsAchieveGoal(GAME_GOAL goal)
    {
        switch (goal)
        {
            case GAME_GOAL.BREAK_NORMAL:
                return IsGoalBreakNormalBlock();
            case GAME_GOAL.BREAK_SPECIAL:
                return IsGoalBreakSpecials();
            case GAME_GOAL.DROP_BLOCK:
                return IsGoalDropBlock();
            case GAME_GOAL.BREAK_JELLY:
                return IsGoalBreakJelly();
            case GAME_GOAL.FILL_GOLD_TILE:
                return IsAllFillGoldTile();
            case GAME_GOAL.GET_FEVER_BOX:
                return IsGetFeverBox();
        }

        return true;
    }

    /// <summary>
    /// Returns the color of the 0-based goalOrder-th color that has a break target. Example:
    /// breakBlocks {0, 5, 0, 3, 0, 0} and goalOrder 1 give C1 + 3. It returns NULL when there are
    /// not that many targets.
    /// </summary>
    public BLOCK_COLOR GetGoalBreakBlockColor(int goalOrder)
    {
        int goalCounter = -1;
        BLOCK_COLOR targetColor = BLOCK_COLOR.NULL;

        for (int i = 0; i < 6; ++i)
        {
            if (winInfo.breakBlocks[i] > 0)
            {
                goalCounter++;
            }
            if (goalCounter == goalOrder)
            {
                targetColor = BLOCK_COLOR.C1 + i;
                break;
            }
        }

        return targetColor;
    }

    /// <summary>
    /// Met when every color's broken count reaches its target.
    /// </summary>
    private bool IsGoalBreakNormalBlock()
    {
        for (int i = 0; i < 6; ++i)
        {
            if (InGameData.GetBreakNormalCount((BLOCK_COLOR)i) < winInfo.breakBlocks[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The ten special goals are read as (BREAK_SPECIAL)i, so the array follows the enum's order.
    /// </summary>
    private bool IsGoalBreakSpecials()
    {
        // Met when each of the ten special counts reaches its target.
        for (int i = 0; i < 10; ++i)
        {
            if (winInfo.breakSpecials[i] > GetBreakSpecialCount((BREAK_SPECIAL)i))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Maps each special goal to the InGameData counter that measures it; BOMB and GOLD use the
    /// totals over all colors.
    /// </summary>
    private int GetBreakSpecialCount(BREAK_SPECIAL special)
    {
        int count = 0;
        switch (special)
        {
            case BREAK_SPECIAL.LOCK:
                count = InGameData.GetBreakLockTileCount();
                break;
            case BREAK_SPECIAL.STONE:
                count = InGameData.GetBreakStoneCount();
                break;
            case BREAK_SPECIAL.RING:
                count = InGameData.GetBreakBlockTypeCount(BLOCK_TYPE.CIRCLE);
                break;
            case BREAK_SPECIAL.CROSS:
                count = InGameData.GetBreakBlockTypeCount(BLOCK_TYPE.CROSS);
                break;
            case BREAK_SPECIAL.QUESTION:
                count = InGameData.GetBreakBlockTypeCount(BLOCK_TYPE.QUESTION);
                break;
            case BREAK_SPECIAL.RAINBOW_CANDY:
                count = InGameData.GetBreakBlockTypeCount(BLOCK_TYPE.RAINBOW);
                break;
            case BREAK_SPECIAL.GUARD:
                count = InGameData.GetBreakBlockTypeCount(BLOCK_TYPE.GUARD);
                break;
            case BREAK_SPECIAL.BOMB:
                count = InGameData.GetBreakAllBombCount();
                break;
            case BREAK_SPECIAL.GOLD:
                count = InGameData.GetBreakAllGoldCount();
                break;
            case BREAK_SPECIAL.RAINBOW_WATER:
                count = InGameData.GetBreakRainbowWaterCount();
                break;
        }
        return count;
    }

    /// <summary>
    /// Met when the broken jelly count reaches breakJellyCount.
    /// </summary>
    private bool IsGoalBreakJelly()
    {
        int getCount = InGameData.GetBreakJellyCount();
        if (winInfo.breakJellyCount <= getCount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Met when the fill count at level optionValue equals vaildCellCount, that is, every goal
    /// cell.
    /// </summary>
    private bool IsAllFillGoldTile()
    {
        if (InGameData.GetFillTileCount(winInfo.optionValue) == vaildCellCount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Met when successful fevers reach optionValue.
    /// </summary>
    private bool IsGetFeverBox()
    {
        if (InGameData.GetFeaverSuccessCount() >= winInfo.optionValue)
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Met when each of the first three goal colors has dropped at least its target count.
    /// </summary>
    private bool IsGoalDropBlock()
    {
        for (int i = 0; i < 3; ++i)
        {
            if (winInfo.goalDropBlocks[i] > InGameData.GetGoalDropBlock(BLOCK_COLOR.C1 + i))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Finds the UI goal slot for a goal block: the index of FORK in WinDefine.typeOrder for C1, or
    /// of KNIFE for C2. Other colors, or a type that is not found, give slot 0.
    /// </summary>
    public Vector3 GetUIGoalPosition(Block block)
    {
        List<WinDefine.GoalType> goalTypeOrder = WinDefine.typeOrder;
        int pos = 0;
        
        for (int i = 0; i < goalTypeOrder.Count; ++i)
        {
            if (goalTypeOrder[i] == WinDefine.GoalType.FORK && block.blockColor == BLOCK_COLOR.C1)
            {
                pos = i;
                break;
            }
            else if (goalTypeOrder[i] == WinDefine.GoalType.KNIFE && block.blockColor == BLOCK_COLOR.C2)
            {
                pos = i;
                break;
            }
        }
        
        return uiInGame.GetGoalPosition(pos);
    }

    /// <summary>
    /// Each Success method raises its counter to the target so the goal reads as met. Example: a
    /// jelly target of 20 with 14 broken adds 6.
    /// </summary>
    public void SuccessBreakJelly()
    {
        int getCount = InGameData.GetBreakJellyCount();
        InGameData.AddBreakJellyCount(winInfo.breakJellyCount - getCount);
    }    

    /// <summary>
    /// Raises only the colors that have a target.
    /// </summary>
    public void SuccessBreakNoraml()
    {
        for (int i = 0; i < 6; ++i)
        {
            if (winInfo.breakBlocks[i] > 0)
            {
                int count = InGameData.GetBreakNormalCount(BLOCK_COLOR.C1 + i);
                InGameData.AddBreakNormalCount(BLOCK_COLOR.C1 + i, winInfo.breakBlocks[i] - count);
            }
        }
    }

    /// <summary>
    /// Raises each special that has a target, through AddBreakSpecial.
    /// </summary>
    public void SuccessBreakSpecial()
    {
        for (int i = 0; i < 10; ++i)
        {
            if (winInfo.breakSpecials[i] > 0)
            {
                int count = GetBreakSpecialCount((BREAK_SPECIAL)i);
                AddBreakSpecial((BREAK_SPECIAL)i, winInfo.breakSpecials[i] - count);                
            }
        }
    }

    public void SuccessGoalDrop()
    {
        for (int i = 0; i < 3; ++i)
        {
            if (winInfo.goalDropBlocks[i] > 0)
            {
                int count = InGameData.GetGoalDropBlock(BLOCK_COLOR.C1 + i);
                InGameData.AddGoalDropBlocks(BLOCK_COLOR.C1 + i, winInfo.goalDropBlocks[i] - count);
            }
        }
    }

    /// <summary>
    /// Adds the missing cells so the fill count equals vaildCellCount.
    /// </summary>
    public void SuccessFillGoldTile()
    {
        int count = InGameData.GetFillTileCount(winInfo.optionValue);
        InGameData.AddFillTileCount(winInfo.optionValue, vaildCellCount - count);
    }

    /// <summary>
    /// Adds fever successes one at a time up to optionValue; nothing is added when the count is
    /// already there.
    /// </summary>
    public void SuccessGetFeverBox()
    {
        int count = winInfo.optionValue - InGameData.GetFeaverSuccessCount();
        for (int i = 0; i < count; ++i)
        {
            InGameData.AddFeaverSuccess();
        }
    }

    /// <summary>
    /// Counterpart of GetBreakSpecialCount; BOMB and GOLD are credited under C1.
    /// </summary>
    private void AddBreakSpecial(BREAK_SPECIAL special, int addCount)
    {
        switch (special)
        {
            case BREAK_SPECIAL.LOCK:
                InGameData.AddBreakLockTileCount(addCount);
                break;
            case BREAK_SPECIAL.STONE:
                InGameData.AddBreakStoneCount(addCount);
                break;
            case BREAK_SPECIAL.RING:
                InGameData.AddBreakBlcokTypeCount(BLOCK_TYPE.CIRCLE, addCount);
                break;
            case BREAK_SPECIAL.CROSS:
                InGameData.AddBreakBlcokTypeCount(BLOCK_TYPE.CROSS, addCount);
                break;
            case BREAK_SPECIAL.QUESTION:
                InGameData.AddBreakBlcokTypeCount(BLOCK_TYPE.QUESTION, addCount);
                break;
            case BREAK_SPECIAL.RAINBOW_CANDY:
                InGameData.AddBreakBlcokTypeCount(BLOCK_TYPE.RAINBOW, addCount);
                break;
            case BREAK_SPECIAL.GUARD:
                InGameData.AddBreakBlcokTypeCount(BLOCK_TYPE.GUARD, addCount);
                break;
            case BREAK_SPECIAL.BOMB:
                InGameData.AddBreakBombCount(BLOCK_COLOR.C1, addCount);
                break;
            case BREAK_SPECIAL.GOLD:
                InGameData.AddBreakGoldCount(BLOCK_COLOR.C1, addCount);
                break;
            case BREAK_SPECIAL.RAINBOW_WATER:
                InGameData.AddBreakRainbowWaterCount(addCount);
                break;
        }
    }

    /// <summary>
    /// Game-over steps in order; GameOverNextStep adds 1 to move between them, so the values must
    /// stay consecutive.
    /// </summary>
    public enum GameOverStep
    {
        STEP1 = 0,
        STEP2,
        STEP3,
        STEP4,
        COMPLETE
    }

    /// <summary>
    /// Win-sequence steps in order; LastEventNextStep adds 1 to move between them, so inserting a
    /// value shifts every later step.
    /// </summary>
    public enum LastEventStep
    {
        STEP1 = 0,
        STEP2,
        STEP3,
        STEP4,
        STEP5,
        STEP6,
        STEP7,
        COMPLETE
    }
}
