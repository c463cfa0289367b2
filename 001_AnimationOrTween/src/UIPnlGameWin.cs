/*
 * Builds and runs the stage-clear panel. Awake finds the stars, reward slots, labels and effect
 * anchor by child name and wires the next and retry buttons. OnEnable fills the stage number,
 * score and star count from GameMgr, and fills rewards when offline. Show shrinks the panel and
 * hides the stars. ShowAnimation then grows the panel, and ShowStarLevel pops in one star every
 * 0.5 s with a sound and a particle effect. _inputLock blocks the next and retry handlers until
 * that sequence ends. The stored button choice drives Hide and HideAnimation, and "FINISH_GAME"
 * refreshes rewards, retry availability and ranking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPnlGameWin : UIPnlView
{
	private const int BTN_ID_RETRY = 1;
	private const int BTN_ID_NEXT = 2;
	private const int MAX_STARSLOT_COUNT = 3;
	private const int MAX_REWARD_SLOT = 4;
	
	public GameObject btnNext;
	public GameObject btnRetry;
	/// <summary>
	/// Awake always overwrites these from imgStar1..imgStar3 under goStars.
	/// </summary>
	public UISprite[] imgStars = new UISprite[MAX_STARSLOT_COUNT];
	/// <summary>
	/// Awake fills the reward slots from Reward_00..Reward_03 under goRewardInfo, each with an
	/// imgIcon sprite and an lblNum label.
	/// </summary>
	public GameObject[] rewardObjs = new GameObject[MAX_REWARD_SLOT];
	public UISprite[] imgRewardIcons = new UISprite[MAX_REWARD_SLOT];
	public UILabel[] lblRewardNums = new UILabel[MAX_REWARD_SLOT];
	public UISprite imgClear;
	
	public GameObject resultInfo;
	
	public UILabel lblScore;
	public UILabel lblStage;
	
	public GameObject rewardInfo;
	
	/// <summary>
	/// Set from resultData.GetResultStar in OnEnable; it is the number of stars ShowStarLevel
	/// reveals.
	/// </summary>
	private int _starLevel = 0;
	private int _selectBtnId = 0;
	
	///////////LEADERBOARD
	public GameObject pnlStageRankingPrefab;
	public UIPnlStageRanking pnlStageRanking;
	
	public UILabel lblStageText;
	public UILabel lblScoreText;
	public UILabel lblRewardText;
	
	public GameObject fxResultExploPrefab;
	private UIWidget _fxDummy;
	
	/// <summary>
	/// Set in OnEnable when a result exists. It is cleared by ShowAnimation when there are zero
	/// stars, by ShowStarLevel after the last star, or by HideAnimation; OnNext and OnRetry return
	/// while it is set.
	/// </summary>
	private bool _inputLock;
	
	protected override void Awake()
	{
		base.Awake();
		if(btnNext == null)
		{
			btnNext = transform.FindChild("btnNext").gameObject;
		}
		if(btnRetry == null)
		{
			btnRetry = transform.FindChild("btnRetry").gameObject;
		}
		if(imgClear == null)
		{
			imgClear = transform.FindChild("imgClear").GetComponent<UISprite>();
		}
		Transform goStarsTrans = transform.FindChild("goStars");
		for (int i=0; i<MAX_STARSLOT_COUNT; ++i)
		{
			string spriteName = string.Format("imgStar{0}", i+1);
			imgStars[i] = goStarsTrans.FindChild(spriteName).GetComponent<UISprite>();
		}
		// Info Data Init;
		if(resultInfo == null)
		{
			resultInfo = transform.FindChild("goResultInfo").gameObject;
		}
		if(lblScore == null)
		{
			lblScore = resultInfo.transform.FindChild("lblScoreNum").GetComponent<UILabel>();
		}
		if(lblStage == null)
		{
			lblStage = resultInfo.transform.FindChild("lblStageNum").GetComponent<UILabel>();
		}
		if(rewardInfo == null)
		{
			rewardInfo = transform.FindChild("goRewardInfo").gameObject;
		}
		
		for (int i=0; i < MAX_REWARD_SLOT; ++i)
		{
			string spriteName = string.Format("Reward_0{0}", i);
			rewardObjs[i] = rewardInfo.transform.FindChild(spriteName).gameObject;
			imgRewardIcons[i] = rewardObjs[i].transform.FindChild("imgIcon").GetComponent<UISprite>();
			lblRewardNums[i] = rewardObjs[i].transform.FindChild("lblNum").GetComponent<UILabel>();
		}
		
		_fxDummy = transform.FindChild("fxdummy").GetComponent<UIWidget>();
		
		lblStageText = resultInfo.transform.FindChild("lblStage").GetComponent<UILabel>();
		lblScoreText = resultInfo.transform.FindChild("lblScore").GetComponent<UILabel>();
		lblRewardText = transform.FindChild("goRewardInfo").FindChild("lblreward").GetComponent<UILabel>();
		
		UIEventListener.Get(btnNext).onClick -= OnNext;
		UIEventListener.Get(btnNext).onClick += OnNext;
		UIEventListener.Get(btnRetry).onClick -= OnRetry;
		UIEventListener.Get(btnRetry).onClick += OnRetry;
		
		if(pnlStageRanking == null)
		{
			GameObject go = Util.CreateGameObject(gameObject, pnlStageRankingPrefab);
			go.name = "pnlStageRanking";
			go.gameObject.SetActive(true);
			pnlStageRanking = go.GetComponent<UIPnlStageRanking>();
			LanguageManager.instance.ChangeAtlasByLanuage(pnlStageRanking.gameObject);
		}
	}
	
	private void Start()
	{
	}
	
	public override void Show(string dataStr, Dictionary<string, string> options)
	{
		base.Show(dataStr, options);
		
		// Both handlers are registered for the same message, so one broadcast refreshes rewards
		// and the clear state as well as the ranking.
		Messenger.AddListener("FINISH_GAME", OnFinishGame);
		Messenger.AddListener("FINISH_GAME", OnUpdateRankingInfo);
		
		uiMgr.OnBackScreen();
		transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
		gameObject.SetActive(true);
		// The clear badge is hidden on every show; only OnFinishGame turns it back on.
		imgClear.gameObject.SetActive(false);
		_selectBtnId = -1;
		// Every star is hidden so ShowStarLevel can reveal them one at a time after the panel
		// grows.
		HideStarLevel();
		
		StartCoroutine(ShowAnimation());
	}
	
	private IEnumerator ShowAnimation()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds(0.5f);
		// Stars appear only after the 0.5 s panel grow. With zero stars the input lock is
		// released here.
		if (_starLevel > 0)
		{
			StartCoroutine(ShowStarLevel());
		}
		else
		{
			_inputLock = false;
		}
	}
	
	public override void Hide()
	{
		base.Hide();
		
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
		
		// The action runs after the 0.5 s shrink. Retry restarts play; next hands control to
		// GameMgr and deactivates this object.
		if (_selectBtnId == BTN_ID_RETRY)
		{
			GameMgr.instance.ChangeState(PLAY_STATE.START);
			OffPnlView();
		}
		else if (_selectBtnId == BTN_ID_NEXT)
		{
			GameMgr.instance.LastEventNextStep();
			ReturnDepthOrder();
			gameObject.SetActive(false);
			
		}
		
		// The lock is released whichever branch ran, including when no button was chosen.
		_inputLock = false;
	}
	
	void OnEnable()
	{
		ResultData resultData = GameMgr.instance.resultData;
		int stageNum = GameMgr.instance.stageNum;
		
		SetStage(stageNum);
		
		SetText();
		
		
		// With no result, the score label, _inputLock and _starLevel keep their previous values.
		if(resultData != null)
		{
			SetScore(resultData.GetResultScore());
			_inputLock = true;
			_starLevel = resultData.GetResultStar();
		}
		
		// Offline, rewards come from InGameData here. Online, they are filled by OnFinishGame when
		// FINISH_GAME arrives.
		if(NetworkManager.online == false)
		{
			RewardData reward = InGameData.rewardData;
			SetReward(reward);
		}
		
		if(NetworkManager.online == true)
		{
			pnlStageRanking.SetInfo(true);
		}
		
		// Same depth rule as the game-over panel: the top panel depth plus hightDepth plus 4.
		pnlStageRanking.SetPanelDepth(UIMgr.instance.topPanelDepth + 3 + hightDepth+1);
	}
	
	private void SetText()
	{
		lblStageText.text = TextDatas.GetText(TEXT_CATEGORY.Common, 3);
		lblScoreText.text = TextDatas.GetText(TEXT_CATEGORY.Common, 4);
		lblRewardText.text = TextDatas.GetText(TEXT_CATEGORY.Common, 34);
	}
	
	public void SetStage(int stage)
	{
		lblStage.text = stage.ToString();
	}
	
	public void SetScore(int score)
	{
		lblScore.text = Util.GetCommaScore(score);
	}
	
	public void SetReward(RewardData rewardData)
	{
		if(rewardData != null)
		{
			// Slot layout comes first, then only the first rewardCount slots get an icon and a
			// number.
			int rewardCount = rewardData.GetReardCount();
			RewardRePosition(rewardCount);
			
			for (int i=0; i< rewardCount; ++i)
			{
				SetRewardIcon(i, rewardData.GetRewardKind(i));
				SetRewardNum(i, rewardData.GetRewardNum(i));
			}
		}
		
	}
	
	public void SetRewardIcon(int slotIdx, RewardKind rewardKind)
	{
		// Any reward kind not listed below keeps the heart sprite.
		string spriteName = "Reward_Heart";
		
		switch(rewardKind)
		{
		case RewardKind.HEART:
			spriteName = "Reward_Heart";
			break;
		case RewardKind.RUBY:
			spriteName = "Reward_Ruby";
			break;
		case RewardKind.GOLD:
			spriteName = "Reward_Gold";
			break;
		case RewardKind.BOX:
			spriteName = "Reward_Box";
			break;
		}

		imgRewardIcons[slotIdx].spriteName = spriteName;
	}
	
	public void SetRewardNum(int slotIdx, int num)
	{
		// Shows the amount with a leading "+", for example "+" followed by the comma-formatted
		// 1500.
		lblRewardNums[slotIdx].text = "+" + Util.GetCommaScore(num);
	}
	
	public void RewardRePosition(int rewardCount)
	{
		for (int i=0; i <rewardCount; ++i)
		{
			rewardObjs[i].SetActive(true);
		}
		
		// With rewardCount 0, every slot is hidden and the positioning loop below does nothing.
		for(int x=rewardCount; x < MAX_REWARD_SLOT; ++x)
		{
			rewardObjs[x].SetActive(false);
		}
		
		float SLOT_GAP = 120f;
		// Centres the row around x = 0 with slots 120 apart. Three rewards land at -120, 0 and
		// 120; one reward lands at 0.
		float Position_x = -60 * (rewardCount - 1);
		for (int i=0; i < rewardCount; ++i)
		{
			Vector3 pos = rewardObjs[i].transform.localPosition;
			pos.x = Position_x + (SLOT_GAP * i);
			rewardObjs[i].transform.localPosition = pos;
		}
	}
	
	public IEnumerator ShowStarLevel()
	{
		int index=0;
		// Each star scales from 0.001 to 1 over 0.5 s and the next starts 0.5 s later. Three stars
		// take 1.5 s after the panel grows before the lock clears.
		while (index < _starLevel)
		{
			imgStars[index].gameObject.SetActive(true);
			imgStars[index].transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
			iTween.ScaleTo(imgStars[index].gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
			PlayEffect(index);
			yield return new WaitForSeconds(0.5f);
			++index;
		}
		_inputLock = false;
	}
	
	public void HideStarLevel()
	{
		for (int i=0; i < MAX_STARSLOT_COUNT; ++i)
		{
			imgStars[i].gameObject.SetActive(false);
		}
	}
	
	public void PlayEffect(int index)
	{
		// Indices 0 to 2 each get their own success sound; any other index plays no sound but
		// still spawns the effect.
		if(index == 0)
		{
			SoundManager.instance.Play(Sound.mission_success_1);
		}
		else if(index == 1)
		{
			SoundManager.instance.Play(Sound.mission_success_2);
		}
		else if(index == 2)
		{
			SoundManager.instance.Play(Sound.mission_success_3);
		}
		
		// The effect is parented under the fxdummy widget, moved to the star's world position and
		// scaled by Util's UI-to-world factor. Its RenderQueueModifier then targets the star
		// sprite.
		GameObject goCloneFx = Util.CreateGameObject(_fxDummy.gameObject, fxResultExploPrefab);
		
		goCloneFx.transform.position = imgStars[index].transform.position;
		
		
		float convertScale = Util.GetConvertUIToWorldScale();
		
		goCloneFx.transform.localScale = new Vector3(convertScale, convertScale, convertScale);
		
		RenderQueueModifier queueModifier = goCloneFx.GetComponent<RenderQueueModifier>();
		queueModifier.m_target = imgStars[index];
		
		goCloneFx.particleSystem.Play(true);
	}
	
	private void OnRetry(GameObject go)
	{
		if(!uiMgr.IsTopView(viewType))
		{
			return;
		}
		if(_inputLock)
		{
			return;
		}
		
		// The click sound plays only when retry is allowed. Otherwise, the lobby popup opens in
		// silence.
		if(PlayerInfo.instance.heart > 0 || PlayerInfo.instance.heart == -1)
		{
			SoundManager.instance.Play(Sound.btn_click);
			
			_selectBtnId = BTN_ID_RETRY;
			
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
	
	void delegateGotoLoby(string result)
	{
		SceneManager.instance.RegisterAfterAction(SCENE_STATE.SELECT_STAGE, goHeatNeed);
		SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
	}
	
	void goHeatNeed()
	{
		UIMgr.instance.ShowPanel(UI_VIEW.HEART_NEED, null, null);
	}
	
	private void OnNext(GameObject go)
	{
		if(!uiMgr.IsTopView(viewType))
		{
			return;
		}
		if(_inputLock)
		{
			return;
		}
		
		
		SoundManager.instance.Play(Sound.btn_click);
		
		_selectBtnId = BTN_ID_NEXT;
		uiMgr.HidePanel(UI_VIEW.GAME_WIN);
	}
	
	public void OnFinishGame()
	{
		SetReward(InGameData.rewardData);
		
		int stageNumber = GameData.playStageNumber;
		// Retry is disabled and the clear badge shown when the stage number is a multiple of 15
		// and the clear is a first-time clear. For example, a first clear of stage 30 disables
		// retry, while stage 31 keeps it enabled.
		if(stageNumber % 15 == 0 && PlayResultData.isFirstTimeClear == true)
		{
			btnRetry.GetComponent<UIButton>().isEnabled = false;
			imgClear.gameObject.SetActive(true);
		}
		else
		{
			btnRetry.GetComponent<UIButton>().isEnabled = true;
			imgClear.gameObject.SetActive(false);
		}
	}
	
	public void OnUpdateRankingInfo()
	{
		pnlStageRanking.SetInfo(true);
	}
}
