/*
 * Builds and runs the game-over result panel. Awake finds child widgets by name and wires the home
 * and retry buttons. Each time the object becomes active, OnEnable fills the stage, goal and score
 * rows from GameMgr and WinDefine. Show starts the panel at near-zero scale and tweens it up. A
 * button click stores its choice in _selectBtnId and asks uiMgr to hide the panel; Hide and then
 * HideAnimation act on that stored choice. The stage ranking child panel is created from a prefab
 * when none is assigned, and it refreshes when a "FINISH_GAME" message arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPnlGameOver : UIPnlView
{
	private const int BTN_ID_RETRY = 1;
	private const int BTN_ID_BACK = 2;
	private const int MAX_GOAL_NUM = 2;
	
	public GameObject btnHome;
	public GameObject btnRetry;
	/// <summary>
	/// Slot arrays sized MAX_GOAL_NUM (2). InitGoalInfo fills index i from the child named
	/// Goal{i+1}, so Goal1 and Goal2 must exist under goGoalInfo.
	/// </summary>
	private GameObject[] goalObjs = new GameObject[MAX_GOAL_NUM];
	private Transform _goalInfoTrans;
	private Transform scoreInfoTrans;
	private UILabel lblScore;
	private UILabel lblGoalScore;
	public UILabel lblStage;
	private UISprite[] imgGoalBlocks = new UISprite[MAX_GOAL_NUM];
	private UISprite[] imgGoalChecks = new UISprite[MAX_GOAL_NUM];
	private UILabel[] lblCurrBreakCounts = new UILabel[MAX_GOAL_NUM];
	private UILabel[] lblGoalbreakCounts = new UILabel[MAX_GOAL_NUM];
	/// <summary>
	/// Holds -1 after Show and BTN_ID_RETRY or BTN_ID_BACK after a click. With any other value,
	/// HideAnimation only shrinks the panel and takes neither branch.
	/// </summary>
	private int _selectBtnId = 0;
	
	///////////LEADERBOARD
	public GameObject pnlStageRankingPrefab;
	public UIPnlStageRanking pnlStageRanking;
	public UILabel lblGoalText;
	public UILabel lblScoreText;
	public UILabel lblStageText;
	
	protected override void Awake()
	{
		base.Awake();
		
		if(btnRetry == null)
		{
			btnRetry = transform.FindChild("btnRetry").gameObject;
		}
		if(btnHome == null)
		{
			btnHome = transform.FindChild("btnHome").gameObject;
		}
		
		IntStageInfo();
		InitGoalInfo();
		InitScoreInfo();
		// Removing the handler before adding it leaves exactly one subscription, even if this
		// wiring runs again for the same button.
		UIEventListener.Get(btnHome).onClick -= OnBack;
		UIEventListener.Get(btnHome).onClick += OnBack;
		UIEventListener.Get(btnRetry).onClick -= OnRetry;
		UIEventListener.Get(btnRetry).onClick += OnRetry;
		
		// The ranking panel is instantiated under this object only when none was assigned, and its
		// atlas is swapped for the current language.
		if(pnlStageRanking == null)
		{
			GameObject go = Util.CreateGameObject(gameObject, pnlStageRankingPrefab);
			go.name = "pnlStageRanking";
			go.gameObject.SetActive(true);
			pnlStageRanking = go.GetComponent<UIPnlStageRanking>();
			LanguageManager.instance.ChangeAtlasByLanuage(pnlStageRanking.gameObject);
		}
	}
	
	private void IntStageInfo()
	{
		lblStage = transform.FindChild("goStageInfo").FindChild("lblStageNum").GetComponent<UILabel>();
		lblStageText = transform.FindChild("goStageInfo").FindChild("lblStage").GetComponent<UILabel>();
	}
	private void InitGoalInfo()
	{
		_goalInfoTrans = transform.FindChild("goGoalInfo");
		for(int i=0; i<MAX_GOAL_NUM; ++i)
		{
			goalObjs[i] = _goalInfoTrans.FindChild(string.Format("Goal{0}", (i+1))).gameObject;
			imgGoalBlocks[i] = goalObjs[i].transform.FindChild("imgBlock").GetComponent<UISprite>();
			imgGoalChecks[i] = goalObjs[i].transform.FindChild("imgCheck").GetComponent<UISprite>();
			lblCurrBreakCounts[i] = goalObjs[i].transform.FindChild("lblCount").GetComponent<UILabel>();
			lblGoalbreakCounts[i] = goalObjs[i].transform.FindChild("lblGoalCount").GetComponent<UILabel>();
		}
		lblGoalText = _goalInfoTrans.FindChild("lblGoalText").GetComponent<UILabel>();
	}
	
	private void InitScoreInfo()
	{
		scoreInfoTrans = transform.FindChild("goScoreInfo");
		Transform scoreTrans = scoreInfoTrans.FindChild("Score");
		lblScoreText = scoreTrans.FindChild("lblScoreText").GetComponent<UILabel>();
		lblScore = scoreTrans.FindChild("lblScoreNum").GetComponent<UILabel>();
		
		lblGoalScore = scoreTrans.FindChild("lblGoalScoreNum").GetComponent<UILabel>();
	}
	
	public override void Show(string dataStr,System.Collections.Generic.Dictionary<string, string> options)
	{
		base.Show(dataStr, options);
		uiMgr.OnBackScreen();
		
		// Starting at a tiny scale lets ShowAnimation grow the panel to full size.
		transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
		// If the object was inactive, this triggers OnEnable, which fills the labels before the
		// tween starts.
		gameObject.SetActive(true);
		_selectBtnId = -1;
		StartCoroutine(ShowAnimation());
		
		// While subscribed, each FINISH_GAME broadcast refreshes the ranking panel.
		Messenger.AddListener("FINISH_GAME", OnUpdateRankingInfo);
	}
	
	private IEnumerator ShowAnimation()
	{
		// Grows to scale 1 over 0.5 s with overshoot easing; the wait keeps the coroutine alive
		// for the tween's length.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds(0.5f);
	}
	
	public override void Hide()
	{
		base.Hide();
		
		// For an online retry, OnRetry already called GameMgr.OnRetryReady instead of HidePanel,
		// so the view closes at once with no shrink tween.
		if(NetworkManager.online == true && _selectBtnId == BTN_ID_RETRY)
		{
			OffPnlView();
		}
		else
		{
			StartCoroutine(HideAnimation());
		}
	}
	
	private IEnumerator HideAnimation()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.0001f, 0.0001f, 0.0001f), "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		yield return new WaitForSeconds(0.5f);
		
		// The chosen action runs only after the 0.5 s shrink, so the play state changes once the
		// panel has visually shrunk away.
		if (_selectBtnId == BTN_ID_RETRY)
		{
			GameMgr.instance.ChangeState(PLAY_STATE.START);
			OffPnlView();
		}
		else if (_selectBtnId == BTN_ID_BACK)
		{
			GameMgr.instance.GameOverNextStep();
			// The back path keeps the view registered: it restores the depth order and deactivates
			// the object instead of calling OffPnlView.
			ReturnDepthOrder();
			gameObject.SetActive(false);
		}
	}
	
	void OnEnable()
	{
		// Runs on every activation, so the rows always show the latest result held by GameMgr.
		ResultData resultData = GameMgr.instance.resultData;
		WinInfo winInfo = GameMgr.instance.winInfo;
		int stageNum = GameMgr.instance.stageNum;
		
		SetStage(stageNum);
		
		lblGoalText.text = TextDatas.GetText(1000002);
		lblScoreText.text = TextDatas.GetText(1000004);
		lblStageText.text = TextDatas.GetText(1000003);
		// When there is no result, the score labels keep whatever text they had before.
		if (resultData != null)
		{
			int score = InGameData.GetScore();
			SetScore(score, winInfo.GoalScore());
		}
		SetGoalBlocks();
		
		if(NetworkManager.online == true)
		{
			pnlStageRanking.SetInfo(true);
		}
		
		// Ranking depth is the top panel depth plus hightDepth plus 4. For example, a top depth of
		// 10 and hightDepth of 2 give 10 + 3 + 2 + 1 = 16.
		pnlStageRanking.SetPanelDepth(UIMgr.instance.topPanelDepth + 3 + hightDepth + 1);
	}
	
	public void SetStage(int stage)
	{
		lblStage.text = stage.ToString();
	}

	
	private void SetGoalBlocks()
	{
		// Slots at index GOAL_COUNT and above are hidden. With GOAL_COUNT 1, the first loop runs
		// once (x = 1) and hides Goal2. With GOAL_COUNT 0, it hides both slots and the fill loop
		// does nothing.
		int GOAL_COUNT = WinDefine.dicBreakTypeCount.Count;
		
		for(int x=MAX_GOAL_NUM-1; x > GOAL_COUNT-1; --x)
		{
			goalObjs[x].gameObject.SetActive(false);
		}
		
		for(int i=0; i < GOAL_COUNT; ++i)
		{
			goalObjs[i].gameObject.SetActive(true);
			
			WinDefine.GoalType goalType = WinDefine.typeOrder[i];
			string imgName = WinDefine.GetBreakTypeimgName(goalType);
			int currBreakCount = WinDefine.GetGameDataBreakCount(goalType);
			int goalBreakCount = WinDefine.GetGoalCount(goalType);
			
			SetGoalBlockCount(i, imgName, currBreakCount, goalBreakCount);
		}
		// A single goal slot is moved to x = 0 so it sits centred on the panel.
		if(GOAL_COUNT == 1)
		{
			Vector3 pos = goalObjs[0].transform.localPosition;
			pos.x = 0;
			goalObjs[0].transform.localPosition = pos;
		}
	}
	
	private void SetGoalBlockCount(int index, string blockSpriteName, int currBreakCount, int goalBreakCount)
	{
		imgGoalBlocks[index].spriteName = blockSpriteName;
		// The check mark appears once the goal is reached or exceeded.
		if(currBreakCount >= goalBreakCount)
		{
			imgGoalChecks[index].gameObject.SetActive(true);
		}
		else
		{
			imgGoalChecks[index].gameObject.SetActive(false);
		}
		lblCurrBreakCounts[index].gameObject.SetActive(true);
		lblGoalbreakCounts[index].gameObject.SetActive(true);
		
		// The shown count is clamped to the goal. For example, 12 broken against a goal of 10
		// shows "10" in successColor, followed by "/10 ".
		if(currBreakCount >= goalBreakCount)
		{
			currBreakCount = goalBreakCount;
			lblCurrBreakCounts[index].color = successColor;
		}
		else
		{
			lblCurrBreakCounts[index].color = failColor;
		}
		lblCurrBreakCounts[index].text = currBreakCount.ToString();
		lblGoalbreakCounts[index].text = string.Format("/{0} ", goalBreakCount);
	}
	public Color failColor;
	public Color successColor;
	private void SetScore(int myScore, int goalScore)
	{
		// Reaching the goal score exactly counts as success.
		if(myScore >= goalScore)
		{
			lblScore.color = successColor;
		}
		else
		{
			lblScore.color = failColor;
		}
		lblScore.text = Util.GetCommaScore(myScore);
		lblGoalScore.text = string.Format("/ {0}", Util.GetCommaScore(goalScore));
	}

	private void OnBack(GameObject go)
	{
		// Clicks are ignored unless this panel is the top view.
		if(!uiMgr.IsTopView(viewType))
		{
			return;
		}
		SoundManager.instance.Play(Sound.btn_click);
		
		_selectBtnId = BTN_ID_BACK;
		uiMgr.HidePanel(UI_VIEW.GAME_OVER);
	}
	
	private void OnRetry(GameObject go)
	{
		if(!uiMgr.IsTopView(viewType))
		{
			return;
		}
		SoundManager.instance.Play(Sound.btn_click);
		
		// Retry proceeds for a positive heart count or the value -1. Zero or any other negative
		// opens a popup whose callback moves to the stage-select scene.
		if(PlayerInfo.instance.heart > 0 || PlayerInfo.instance.heart == -1)
		{
			_selectBtnId = BTN_ID_RETRY;
			
			// Online, GameMgr.OnRetryReady handles the retry and the panel is not hidden here.
			// Offline, HidePanel leads through Hide to HideAnimation, which restarts play.
			if(NetworkManager.online == true)
			{
				GameMgr.instance.OnRetryReady(false);
			}
			else
			{
				uiMgr.HidePanel(viewType);
			}
		}
		else
		{
			PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, TextDatas.GetText(TEXT_CATEGORY.Shop, 45), delegateGotoLoby);
		}
	}
	
	private void delegateGotoLoby(string result)
	{
		// The heart-need panel is registered as the after-action for SELECT_STAGE before the state
		// change is requested.
		SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, goHeatNeed);
		SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
	}
	
	private void goHeatNeed()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.HEART_NEED, null, null);
	}
	
	public void OnUpdateRankingInfo()
	{
		pnlStageRanking.SetInfo(true);
	}
}
