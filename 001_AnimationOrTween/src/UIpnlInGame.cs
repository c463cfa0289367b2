/*
 * In-game HUD: the top-left frame with score, remaining moves, the star gauge and goal targets,
 * plus five item slots and the pause button. Awake resolves the child objects and hooks up the
 * pause button. ResetGame must then be called with the GameMgr before play, because it fills the
 * item slots, chooses the goal layout and subscribes to the Messenger events that later carry
 * score, move and goal updates. Update drives the item slots and the Escape key while the game is
 * playing, LateUpdate shows the ice image in fever mode, and Start stretches the frame to the
 * screen width.
 */
using UnityEngine;
using System.Collections.Generic;
using Cookie;

/// <summary>
/// Item slot이랑 게임 진행상황 그리고 점수를 보여주는 UI Panel.
/// </summary>
public class UIpnlInGame : UIPnlView {
	public enum AniType{
		StartItemSlot,
		StartMove
	}


    public Transform transTopLeft;
	public UILabel lblMove;
	public GameObject goMoveInfo;
	public UIStarBar goalGuage;
    public UILabel lblScore;

    public GameObject btnPopupMenu;

    public GameObject goalPoint;
    public UILabel lblGoalPoint;

    public GameObject goalInfo;
    public GameObject targetInfo1;
    public GameObject targetInfo2;
    public UISprite imgGoalBlock1;
    public UISprite imgGoalBlock2;
    public UILabel lblGoalCount1;
    public UILabel lblGoalCount2;
	public GameObject goItemSlots;
	/// <summary>
	/// Tick marks for the two goal targets; _isGoalChecks records which ones are already shown, so
	/// each plays its animation once per game.
	/// </summary>
	public GameObject[] goGoalChecks = new GameObject[2];
	public UISprite imgIceMove;
	/// <summary>
	/// Overwritten in ResetPosition with the frame sprite's actual width.
	/// </summary>
	public float defaultFrmWidth = 511;
	public float defaultOffsetX = 60;

	private GameMgr _gm;
	private WinInfo _winInfo;
	private bool[] _isGoalChecks = new bool[2];


    /// <summary>
    /// Fixed at five entries; InitItemSlots and ResetGame index 0 to 4 directly.
    /// </summary>
    public InGameItemSlot[] itemSlots = new InGameItemSlot[5];


    protected override void Awake()
    {
        base.Awake();

        // Every other missing reference is found by a child path under goTopLeft, so transTopLeft
        // must resolve first.
        if (transTopLeft == null)
        {
            transTopLeft = transform.FindChild("goTopLeft");
        }

		if( goalGuage == null )
		{
			goalGuage = transTopLeft.FindChild("goGoalGuage").GetComponent<UIStarBar>();
		}
		if( goMoveInfo == null )
		{
            goMoveInfo = transTopLeft.FindChild("goMoveInfo").gameObject;
		}
		if( lblMove == null )
		{
			lblMove = goMoveInfo.transform.FindChild("lblMove").GetComponent<UILabel>();
		}
		if(imgIceMove == null)
        {
			imgIceMove = transTopLeft.FindChild("imgMoveIce").GetComponent<UISprite>();
			imgIceMove.gameObject.SetActive(false);
		}
		if( lblScore == null )
		{
            lblScore = transTopLeft.FindChild("Score").FindChild("lblScore").GetComponent<UILabel>();
		}
		if( btnPopupMenu == null )
		{
            btnPopupMenu = transTopLeft.FindChild("btnPopupMenu").gameObject;
		}

        // InitGoalInfo also relies on transTopLeft being set above.
        InitGoalInfo();
        InitItemSlots();

		UIEventListener.Get(btnPopupMenu).onClick -= OnPause;
		UIEventListener.Get(btnPopupMenu).onClick += OnPause;
	}

	/// <summary>
	/// 아이템 슬롯의 정보를 초기화한다.
	/// </summary>
    private void InitItemSlots()
    {
		if( goItemSlots == null )
		{
			goItemSlots = transform.FindChild("goItemSlots").gameObject;
		}

		for (int i = 0; i < 5; i++)
        {
			itemSlots[i].InitObjects(goItemSlots.transform, i);
        }
    }

	/// <summary>
	/// 게임목표 관련 정보 초기화
	/// </summary>
    private void InitGoalInfo()
    {
		if( goalInfo == null )
		{
			goalInfo = transTopLeft.FindChild("goGoalInfo").gameObject;
		}

        // Unlike the other references, goalPoint and both target objects are looked up every time,
        // replacing any inspector value.
        goalPoint = goalInfo.transform.FindChild("goalPoint").gameObject;
        if (lblGoalPoint == null)
        {
            lblGoalPoint = goalPoint.transform.FindChild("lblScore").GetComponent<UILabel>();
        }

        targetInfo1 = goalInfo.transform.FindChild("TargetInfo1").gameObject;
        targetInfo2 = goalInfo.transform.FindChild("TargetInfo2").gameObject;
        if (imgGoalBlock1 == null)
        {
            imgGoalBlock1 = targetInfo1.transform.FindChild("imgBlock").GetComponent<UISprite>();
        }
        if (imgGoalBlock2 == null)
        {
            imgGoalBlock2 = targetInfo2.transform.FindChild("imgBlock").GetComponent<UISprite>();
        }
        if (lblGoalCount1 == null)
        {
            lblGoalCount1 = targetInfo1.transform.FindChild("lblNumber").GetComponent<UILabel>();
        }
        if (lblGoalCount2 == null)
        {
            lblGoalCount2 = targetInfo2.transform.FindChild("lblNumber").GetComponent<UILabel>();
        }
		if( goGoalChecks[0] == null )
		{
			goGoalChecks[0] = targetInfo1.transform.FindChild("imgCheck").gameObject;
		}
		if( goGoalChecks[1] == null)
		{
			goGoalChecks[1] = targetInfo2.transform.FindChild("imgCheck").gameObject;
		}
		goGoalChecks[0].gameObject.SetActive(false);
		goGoalChecks[1].gameObject.SetActive(false);
		_isGoalChecks[0] = false;
		_isGoalChecks[1] = false;
    }


	public override void Show( string dataStr, Dictionary<string, string> options )
	{
        base.Show( dataStr, options );
        
        gameObject.SetActive(true);
	}
	public override void Hide()
	{
        base.Hide();
	}

	void Start()
	{
		SoundManager.instance.PlayBGM( Bgm.main );

        ResetPosition();
    }

    private void ResetPosition()
    {
        // 게임화면의 width
        float gameWidth = Mathf.Min(uiMgr.width, 740);

        // 상단 좌측의 앞치마 및 점수등이있는 Parent Transform의 포지션.
        Vector3 tempPos = transTopLeft.localPosition;
        float tempOffsetX = -(gameWidth * 0.5f) + defaultOffsetX;
        tempPos.x = tempOffsetX;
        transTopLeft.localPosition = tempPos;

        // frame 이미지. 
        UISprite imgFramesprite = transTopLeft.FindChild("imgFrm").GetComponent<UISprite>();
        defaultFrmWidth = imgFramesprite.width;
        float tempOffset2 = (defaultOffsetX / 640) * gameWidth - defaultOffsetX;
        float resultFrmWidth = (defaultFrmWidth / 640) * gameWidth + tempOffset2;
        imgFramesprite.width = (int)(resultFrmWidth + 0.5f);

        // 일시정지 버튼
        float offsetFrameWidth = resultFrmWidth - defaultFrmWidth;
        tempPos = btnPopupMenu.transform.localPosition;
        tempPos.x += offsetFrameWidth;
        btnPopupMenu.transform.localPosition = tempPos;

        // 게임목표 정보
        tempPos = goalInfo.transform.localPosition;
        tempPos.x += offsetFrameWidth * 0.5f;
        goalInfo.transform.localPosition = tempPos;
    }
    private void OnEnable()
    {

    }

    public void PlayAnimation(AniType aniType)
    {
        if (aniType == AniType.StartItemSlot)
        {
            // The item slots are hidden by ResetGame and only appear here.
            goItemSlots.gameObject.SetActive(true);
            goItemSlots.animation.Play();
        }
        else if (aniType == AniType.StartMove)
        {
            goMoveInfo.animation.Play();
        }
    }

	void Update()
	{
		// Slots are refreshed only while playing and only after the board's possible-move check
		// has been done.
		if (_gm != null && _gm.playState == PLAY_STATE.PLAY)
		{
			if (_gm.checkedPossibleMove == true)
			{
                for (int i = 0; i < itemSlots.Length; i++)
                {
					itemSlots[i].Update(_gm);
				}
			}
		}

		// Escape acts like the pause button.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			PauseEvent();
		}
	}
	void LateUpdate(){
		// _winInfo is set only in ResetGame, so this waits for it; before then _gm may still be
		// null.
		if(_winInfo != null){
			if(_gm.charaMgr.IsFeverMode){
				imgIceMove.gameObject.SetActive(true);
			}else {
				imgIceMove.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 게임씬이 초기화 될때, 게임에 필요한 정보들을 매개변수로 받아서 세팅해준다.
	/// </summary>
	/// <param name="gameMgr"></param>
	public void ResetGame( GameMgr gameMgr ) {
		_gm = gameMgr;
		_winInfo = _gm.winInfo;

		StageInfo currentStage = StagesData.instance.GetStage(_gm.stageNum);
        // Tutorial stages and offline play lock all five slots.
        if (TutorialMgr.instance.IsTutorialStage() || !NetworkManager.online)
        {
            for (int i = 0; i < 5; i++)
            {
                itemSlots[i].SetLock();
            }
        }
        else
        {
            for (int i = 0; i < 5; i++)
            {
                // Otherwise slot i gets the stage's i-th item: with 3 items, slots 0 to 2 are
                // filled and slots 3 and 4 are locked.
                if (currentStage.useInGameItems.Count > i)
                {
                    itemSlots[i].SetItemData(currentStage.useInGameItems[i]);
                }
                else
                {
                    itemSlots[i].SetLock();
                }
            }
        }

		SetGoalInfo();
		// Tick state for both targets starts cleared for the new game.
		_isGoalChecks[0] = false;
		_isGoalChecks[1] = false;
		goGoalChecks[0].gameObject.SetActive(false);
		goGoalChecks[1].gameObject.SetActive(false);
		goalGuage.InitStarSetting (_winInfo.scoreStar1, _winInfo.scoreStar2, _winInfo.scoreStar3);

        // From here on, score, move and goal updates arrive through these Messenger events rather
        // than through direct calls.
        Messenger.AddListener<int>("refreshMoveCount", SetMoveCount);
        Messenger.AddListener<int>("refreshScore", SetScore);
        Messenger.AddListener<WinDefine.GoalType, int>("refrshGoalCount", SetGoalCount);

        // Shows 0 points and the full move allowance at the start; SetMoveCount reads _gm, which
        // is set above.
        SetScore(0);
        SetMoveCount(0);

		goItemSlots.gameObject.SetActive(false);
    }

	/// <summary>
	/// 게임 보드에서, 아이템을 먹었을 때.. inGame item을얻고 여기로 위치를 찾으러 온다.
	/// </summary>
	/// <param name="slotIndex"></param>
	/// <returns></returns>
	public Vector3 GetGoalPosition(int slotIndex)
	{
        // Index 0 maps to the first goal target, and every other index maps to the second.
        if (slotIndex == 0)
        {
            return imgGoalBlock1.transform.position;
        }
        else
        {
            return imgGoalBlock2.transform.position;
        }
	}


	//GameMgr로부터 스코어가 전달되는 이벤트 메서드
	private void SetScore(int currentScore)
	{
        //점수
        lblScore.text = Util.GetCommaScore(currentScore);
        // 골지 이미지 무빙.
        goalGuage.SetScore(currentScore);
	}

    //GameMgr로부터 남은 이동 가능 회수가 전달되는 이벤트 메서드
	public void SetMoveCount(int moveCount)
	{
        // Example: allowMoves 25 with 7 moves made shows "18".
        int remainMove = _gm.winInfo.allowMoves - moveCount;
        lblMove.text = remainMove.ToString();
	}

	//GameMgr로부터 목표 진행 상황이 전달되는 이벤트 메서드
    public void SetGoalCount(WinDefine.GoalType goalType, int count)
    {
        // Goal types that have no slot are ignored.
        if (!WinDefine.dicSlotIdx.ContainsKey(goalType))
            return;

        int slotIndex = WinDefine.dicSlotIdx[goalType];

        // The label shows how many are still needed, floored at 0. With 20 required and 23
        // counted, num is -3, shown as 0, and the target is ticked.
        int num = WinDefine.dicBreakTypeCount[goalType] - count;
		if (num <= 0)
        {
            num = 0;
			CheckGoal(slotIndex);
        }

        if (slotIndex == 0)
        {
            lblGoalCount1.text = num.ToString();
        }
        else if (slotIndex == 1)
        {
			lblGoalCount2.text = num.ToString();
        }
    }

    #region Goal 정보 관련..

    private void SetGoalPoint(int point)
    {
        goalPoint.SetActive(true);
        lblGoalPoint.text = Util.GetCommaScore(point);
    }

    private void SetGoalInfo()
    {
        // SetBerakType fills WinDefine's goal tables from _winInfo; the number of entries chooses
        // the layout below.
        WinDefine.SetBerakType(_winInfo);

        // No break goals means a score goal, shown as a point target.
        if (WinDefine.dicBreakTypeCount.Count == 0)
        {
            SetGoalPoint(_winInfo.GoalScore());

            targetInfo1.SetActive(false);
            targetInfo2.SetActive(false);
        }
        else if (WinDefine.dicBreakTypeCount.Count == 1)
        {
            goalPoint.SetActive(false);
            targetInfo1.SetActive(true);

            // A single target is moved to x = 0 within the goal info.
            Vector3 tempPos = targetInfo1.transform.localPosition;
            tempPos.x = 0;
            targetInfo1.transform.localPosition = tempPos;

            WinDefine.GoalType goalType1 = WinDefine.typeOrder[0];
            imgGoalBlock1.spriteName = WinDefine.GetBreakTypeimgName(goalType1);
            SetGoalCount(goalType1, 0);

            targetInfo2.SetActive(false);
        }
        else
        {
            // With two or more goal types, only the first two in typeOrder are shown.
            goalPoint.SetActive(false);
            targetInfo1.SetActive(true);
            targetInfo2.SetActive(true);

            WinDefine.GoalType goalType1 = WinDefine.typeOrder[0];
            imgGoalBlock1.spriteName = WinDefine.GetBreakTypeimgName(goalType1);

            WinDefine.GoalType goalType2 = WinDefine.typeOrder[1];
            imgGoalBlock2.spriteName = WinDefine.GetBreakTypeimgName(goalType2);

            SetGoalCount(goalType1, 0);
			SetGoalCount(goalType2, 0);
        }
    }

    private void CheckGoal(int slotIndex)
    {
        // The flag makes the tick and its animation happen once per slot per game.
        if( _isGoalChecks[slotIndex] == false )
		{
			_isGoalChecks[slotIndex] = true;
			goGoalChecks[slotIndex].gameObject.SetActive(true);
			if( slotIndex == 0 )
			{
				targetInfo1.animation.Play();
			}
			else if( slotIndex == 1 )
			{
				targetInfo2.animation.Play();
			}
		}
	}
    #endregion

	private void OnPause(GameObject go) {
		PauseEvent ();
	}
	public void PauseEvent(){
		// When another view is on top, the click only plays a sound. The exception is a tutorial
		// stage under the tutorial view, where a tutorial message popup opens instead.
		if (uiMgr.IsTopView (viewType) == false) {
			SoundManager.instance.Play(Sound.btn_click);
			if (uiMgr.IsTopView (UI_VIEW.TUTORIAL) && TutorialMgr.instance.IsTutorialStage ()) {
				PopupManager.instance.OpenPopup ("Normal", "OK", string.Empty, TextDatas.GetText (TEXT_CATEGORY.Tutorial, 60), "offbackscreen", null);
				return;
			}
		} else {
			// Pausing applies only while playing, and it switches the game state to PAUSE.
			if (_gm.playState == PLAY_STATE.PLAY) {
				SoundManager.instance.Play (Sound.btn_click);
				_gm.ChangeState (PLAY_STATE.PAUSE);
			}
		}
	}
}
