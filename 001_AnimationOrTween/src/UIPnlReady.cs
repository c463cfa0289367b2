/*
 * Runs the stage-ready panel, which has two steps: a goal view (Ready state) and a start-item view
 * (Start state). Show scales the panel up from almost nothing and activates it, and OnEnable then
 * fills in the stage number, stars, character slots and goals, and clears the item choices. The
 * Ready button switches to the item view, and Back goes from the item view to the goals or, from
 * the goals, leaves the panel. Start checks hearts and writes the checked items into GameData. It
 * then either sends the play request, with the game starting when a "PLAY_GAME" message arrives,
 * or works offline and starts the game at once. _itemDatas, _useItemChecks and _itemSlotIdx are
 * shared by the item handlers, and the static closeImmediate tells Hide whether to skip its
 * closing animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#region UIPnlReady
/// <summary>
/// 준비 화면
/// </summary>
public class UIPnlReady : UIPnlView
{
	/// <summary>
	/// Read by Hide to skip the shrink animation and call OffPnlView at once; _startGame sets it
	/// when the game is already in the PLAY scene, and every Show resets it to false.
	/// </summary>
	public static bool closeImmediate = false;
	
	/// <summary>
	/// Ready shows the goal view with the Ready button, and Start shows the item slots with the
	/// Start button; OnBack uses the current value to choose between going back to the goals and
	/// leaving the panel.
	/// </summary>
	enum ReadyState
	{
		Ready,
		Start
	}
	
	ReadyState curReadyState;
	
	public UIButton btnBackReady;
	public UIButton btnBackStart;
	public UIButton btnStart;
	public UIButton btnReady;
	public UIButton btnTip;
	GameObject btnCharaSelect;
	
	public UILabel lblStageNum;
	public UISprite[] imgStars = new UISprite[3];
	public UISprite imgBtnChange;					// 캐릭터 정보 확인 및 변경

	public ToolTip toolTip;
	public ToolTip goaltoolTip;

	// UI/Goal용
	public UILabel lblGoals;
	public UILabel lblMoveText;
	public UILabel lblScoreText;
	public UILabel lblSelectItem;
	// UI/pnlItemRanking용
	public GameObject pnlStageRankingPrefab;
	public UIPnlStageRanking pnlStageRanking;

	// 캐릭터 선택 슬롯
	public GameObject[] charaSlots = new GameObject[4];
	public UISprite[] imgCharactHeads = new UISprite[4];
	public UISprite[] imgConditions = new UISprite[4];
	
	// 아이템 슬롯
	public GameObject[] itemSlots = new GameObject[5];
	public UISprite[] imgItems = new UISprite[5];
	public UILabel[] lblItemNums = new UILabel[5];
	public UISprite[] imgUseCheck = new UISprite[5];
	
	/// <summary>
	/// Scene-layout x positions of the first two goal slots, saved in Awake so SetGoalBlock can
	/// restore them after it has centred a single goal.
	/// </summary>
	float[] goalPosX = new float[2];
	/// <summary>
	/// One flag per item slot, matching _itemDatas by index; OnEnable clears them, OnItemUse
	/// toggles them and OnClickStart reads them.
	/// </summary>
	bool[] _useItemChecks = new bool[5];
	/// <summary>
	/// The player's store entries for this stage's start items, in the order of
	/// stageInfo.useStartItems; item slot i shows entry i.
	/// </summary>
	List<StoreItemData> _itemDatas = new List<StoreItemData>();
	/// <summary>
	/// One entry per character slot; -1 marks an empty tutorial slot, which OnCharaSlot ignores.
	/// </summary>
	int[] _charaTypeIds = new int[4];
	int[] _costumeIds = new int[4];
	
	// 미션 정보
	public Transform[] goalTrans = new Transform[4];
	public UISprite[] imgGoalBlocks = new UISprite[4];
	public UILabel[] lblGoalCounts = new UILabel[4];
	
	public ParticleSystem fxHeart;
	
	GameObject goItemInfo;
	public GameObject goGoalInfo;

	public UILabel lblGoalMove;
	public UILabel lblGoalScore;
	public UILabel lblGoalDesc;

	/// <summary>
	/// The item slot that was last clicked; it carries over between calls so that _onItemUse acts
	/// on the same slot.
	/// </summary>
	int _itemSlotIdx;
	/// <summary>
	/// Tooltip anchor for each item slot, indexed by _itemSlotIdx.
	/// </summary>
	Vector3[] tooltipPos = new Vector3[5] 
	{   new Vector3(-190, -117, 0), new Vector3(-108, -117, 1), 
		new Vector3(-12, -117, 1), new Vector3(91, -117, 1), 
		new Vector3(180, -117, 1) 
	};

	bool _isTutorialStage = false;
	UISprite _imgHeartMinus;
	GameObject _fxSpawn;
	
	protected override void Awake()
	{
		base.Awake();
		
		Transform  trCharaInfo = transform.FindChild("pnlCharaInfo");
		btnCharaSelect = transform.FindChild("btnChange").gameObject;
		imgBtnChange = btnCharaSelect.GetComponent<UISprite>();
		
		for(int i = 0; i < 4; i++)
		{
			charaSlots[i] = trCharaInfo.FindChild(string.Format("Slot{0}", i+1)).gameObject;
			imgCharactHeads[i] = charaSlots[i].transform.FindChild("imgPicture").GetComponent<UISprite>();
			imgConditions[i] = charaSlots[i].transform.FindChild("goCondition").FindChild("imgCondition").GetComponent<UISprite>();
		}
		
		// Each handler is removed before it is added, so a button never ends up with the same
		// handler twice.
		UIEventListener.Get(this.btnBackReady.gameObject).onClick -= OnBack;
		UIEventListener.Get(this.btnBackReady.gameObject).onClick += OnBack;
		UIEventListener.Get(this.btnBackStart.gameObject).onClick -= OnBack;
		UIEventListener.Get(this.btnBackStart.gameObject).onClick += OnBack;
		UIEventListener.Get(this.btnReady.gameObject).onClick -= OnClickReady;
		UIEventListener.Get(this.btnReady.gameObject).onClick += OnClickReady;
		UIEventListener.Get(this.btnStart.gameObject).onClick -= OnClickStart;
		UIEventListener.Get(this.btnStart.gameObject).onClick += OnClickStart;
		UIEventListener.Get(this.btnCharaSelect).onClick -= OnCharaSelect;
		UIEventListener.Get(this.btnCharaSelect).onClick += OnCharaSelect;
		UIEventListener.Get(this.btnTip.gameObject).onClick -= OnMissionDesc;
		UIEventListener.Get(this.btnTip.gameObject).onClick += OnMissionDesc;
		
		goItemInfo = transform.FindChild("pnlItemInfo").gameObject;
		
		for(int i = 0; i < 5; i ++)
		{
			itemSlots[i] = goItemInfo.transform.FindChild(string.Format("ItemSlot{0}", i+1)).gameObject;
			imgUseCheck[i] = itemSlots[i].transform.FindChild("imgCheck").GetComponent<UISprite>();
			imgItems[i] = itemSlots[i].transform.FindChild("imgItem").GetComponent<UISprite>();
			lblItemNums[i] = itemSlots[i].transform.FindChild("lblItemCount").GetComponent<UILabel>();
			UIEventListener.Get(this.imgUseCheck[i].gameObject).onClick -= OnItemUse;
			UIEventListener.Get(this.imgUseCheck[i].gameObject).onClick += OnItemUse;
		}
		
		for(int i = 0; i < 4; i++)
		{
			UIEventListener.Get(this.charaSlots[i]).onClick -= OnCharaSlot;
			UIEventListener.Get(this.charaSlots[i]).onClick += OnCharaSlot;
		}
		
		Transform  trStars = transform.FindChild("Stars");
		for(int i = 0; i < 3; i++)
		{
			string starName = string.Format("imgStar{0}", i+1);
			imgStars[i] = trStars.FindChild(starName).GetComponent<UISprite>();
		}

		// The ranking panel is created from the prefab only when none is assigned, and is placed
		// 313 units below the panel's centre.
		if(pnlStageRanking == null)
		{
			GameObject go = Util.CreateGameObject(this.gameObject, pnlStageRankingPrefab);
			go.name = "pnlStageRanking";
			go.gameObject.SetActive(true);
			pnlStageRanking = go.GetComponent<UIPnlStageRanking>();
			pnlStageRanking.transform.localPosition = new Vector3(0, -313, 0);
			LanguageManager.instance.ChangeAtlasByLanuage(
				pnlStageRanking.gameObject);
		}

		// Saved here, before SetGoalBlock can move slot 0 to the centre.
		goalPosX[0] = goalTrans[0].localPosition.x;
		goalPosX[1] = goalTrans[1].localPosition.x;
		
		_imgHeartMinus = btnStart.transform.FindChild("imgHeartMinus").GetComponent<UISprite>();
		_fxSpawn = transform.FindChild("fxSpawn").gameObject;
		// Must come after the _imgHeartMinus and _fxSpawn lookups, because LoadHeartEffect uses
		// both.
		LoadHeartEffect();
	}
	
	/// <summary>
	/// Loads the heart particle prefab from Resources under fxSpawn and has it drawn in front of
	/// the heart-minus sprite. It scales the effect to world size and keeps it inactive until
	/// OnClickStart plays it.
	/// </summary>
	void LoadHeartEffect()
	{
		string path = "Effect/UI/fx_ui_heart_ex";
		GameObject go = Util.CreateGameObject(_fxSpawn, 
			(GameObject) Resources.Load(path, typeof(GameObject)));
		RenderQueueModifier rq = go.AddComponent<RenderQueueModifier>();
		rq.m_target = _imgHeartMinus;
		rq.m_type = RenderQueueModifier.RenderType.FRONT;
		
		fxHeart = go.GetComponent<ParticleSystem>();
		float scale = Util.GetConvertUIToWorldScale();
		fxHeart.transform.localScale = new Vector3(scale, scale, scale);
		fxHeart.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Switches to the item view and rebuilds _itemDatas from the stage's start-item codes, while
	/// the use flags stay as they are. Noti_BuyItem also calls it, so counts are refreshed after a
	/// purchase.
	/// </summary>
	void SetItemInfo()
	{
		this.curReadyState = ReadyState.Start;
		this.goItemInfo.gameObject.SetActive(true);
		this.goGoalInfo.gameObject.SetActive(false);
		btnReady.gameObject.SetActive(false);
		btnStart.gameObject.SetActive(true);
		btnStart.isEnabled = true;
		btnBackReady.gameObject.SetActive(false);
		btnBackStart.gameObject.SetActive(true);
		btnTip.gameObject.SetActive(false);
		goaltoolTip.gameObject.SetActive(false);
		
		int stageNumber = GameData.playStageNumber;
		StageInfo stageInfo = StagesData.instance.GetStage(stageNumber);
		
		// Cleared first so that repeated calls do not add the same entries again.
		_itemDatas.Clear();
		for(int i = 0; i < stageInfo.useStartItems.Count; i++)
		{
			StoreItemData itemData = StoreDatas.instance.GetMyStoreItemData(stageInfo.useStartItems[i]);
			_itemDatas.Add(itemData);
		}
		
		// All five slots are refreshed: any slot past the item count gets the lock sprite. For
		// example, with 3 items, slots 0-2 are filled and slots 3-4 are locked.
		for(int i = 0; i < 5; i++)
		{
			SetItemSlot(i);
		}
	}
	
	/// <summary>
	/// Turns on the first min(5, count) slots and turns off the rest; count 3 turns on slots 0-2,
	/// and count 7 turns on all five.
	/// </summary>
	void RepositionItemSlots(int count)
	{
		int c = Mathf.Min(5, count);
		for(int i = 0;i < c; i++)
		{
			itemSlots[i].SetActive(true);
		}
		
		for(int i = 4; i >= c; i--)
		{
			itemSlots[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// A checked slot shows its quantity minus one and hides the label. For example, a quantity of
	/// 2 that is checked sets the text to "1", which stays hidden.
	/// </summary>
	void SetItemSlot(int index)
	{
		if(index < _itemDatas.Count)
		{
			imgItems[index].gameObject.SetActive(true);
			lblItemNums[index].gameObject.SetActive(true);
			
			StoreItemData itemData = _itemDatas[index];
			imgItems[index].spriteName = ImageNameData.GetImage(itemData.itemCode);	
			int curCount = _itemDatas[index].quentity;
			
			if(_useItemChecks[index])
			{
				curCount--;
				imgUseCheck[index].spriteName = "Btn_Used";
				lblItemNums[index].gameObject.SetActive(false);
			}
			else
			{
				imgUseCheck[index].spriteName = "Btn_Use_d";
				lblItemNums[index].gameObject.SetActive(true);
			}
			lblItemNums[index].text = curCount.ToString();
		}
		else
		{
			imgUseCheck[index].spriteName = "Btn_Use_lock";
			imgItems[index].gameObject.SetActive(false);
			lblItemNums[index].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Switches to the goal view. The tip button appears only when the stage has goal text.
	/// SetBerakType runs before the goal count is read from WinDefine.dicBreakTypeCount.
	/// </summary>
	void SetGoalInfo()
	{
		this.curReadyState = ReadyState.Ready;
		this.goItemInfo.gameObject.SetActive(false);
		this.goGoalInfo.gameObject.SetActive(true);
		btnReady.gameObject.SetActive(true);
		btnStart.gameObject.SetActive(false);

		if (GoalData.instance.IsGoalText(GameData.playStageNumber))
		{
			btnTip.gameObject.SetActive(true);
		}
		else
		{
			btnTip.gameObject.SetActive(false);
		}

		btnBackReady.gameObject.SetActive(true);
		btnBackStart.gameObject.SetActive(false);

		StageInfo stageInfo = StagesData.instance.GetStage(GameData.playStageNumber);
		WinInfo stageFail   = stageInfo.winInfo;

		WinDefine.SetBerakType( stageFail );

		//Block 정보
		SetGoalBlock(WinDefine.dicBreakTypeCount.Count);

		SetGoalMove(stageFail.allowMoves);

		SetGoalScore(stageFail.GoalScore());


	}
	
	/// <summary>
	/// count must be 0 to 4, because the goal arrays hold four entries. With count 2, slots 0 and 1
	/// are shown and the second loop hides slots 3 and 2. With count 0, every slot is hidden and a
	/// description text is shown instead.
	/// </summary>
	void SetGoalBlock(int count)
	{
		for (int i = 0; i < count; i++)
		{
			lblGoalCounts[i].gameObject.SetActive(true);
			imgGoalBlocks[i].gameObject.SetActive(true);
		}
		
		for (int i = 3; i > count-1; i--)
		{
			lblGoalCounts[i].gameObject.SetActive(false);
			imgGoalBlocks[i].gameObject.SetActive(false);
		}

		if( count == 0 )
		{
			lblGoalDesc.gameObject.SetActive(true);
			lblGoalDesc.text = TextDatas.GetText(TEXT_CATEGORY.Common, 73);
		}
		else
		{
			lblGoalDesc.gameObject.SetActive(false);
		}

		// With one goal, that goal is centred. With two or more goals, the saved positions of the
		// first two slots are restored. The other slots keep whatever positions they already have.
		if( count == 1 )
		{
			Vector3 pos = goalTrans[0].transform.localPosition;
			pos.x = 0;
			goalTrans[0].transform.localPosition = pos;
		}
		else if( count >= 2 )
		{
			Vector3 pos = goalTrans[0].transform.localPosition;
			pos.x = goalPosX[0];
			goalTrans[0].transform.localPosition = pos;

			pos = goalTrans[1].transform.localPosition;
			pos.x = goalPosX[1];
			goalTrans[1].transform.localPosition = pos;
		}

		// Each shown slot takes its goal type from WinDefine.typeOrder[i], then gets that type's
		// sprite and target count.
		for (int i = 0; i < count; i++)
		{
			WinDefine.GoalType goalType = WinDefine.typeOrder[i];
			imgGoalBlocks[i].spriteName = WinDefine.GetBreakTypeimgName(goalType);
			int goalCount = WinDefine.GetGoalCount(goalType);
			lblGoalCounts[i].text = goalCount.ToString();
		}
	}

	void SetGoalMove(int allowMove)
	{
		lblGoalMove.text = Util.GetCommaScore(allowMove);
	}

	void SetGoalScore(int goalScore)
	{
		lblGoalScore.text = Util.GetCommaScore(goalScore);
	}

	/// <summary>
	/// Sets the scale almost to zero before activating, so the tween in ShowAnimation grows the
	/// panel from nothing. Activating runs OnEnable when the object was inactive.
	/// </summary>
	public override void Show(string dataStr, Dictionary<string, string> options)
	{
		base.Show(dataStr, options);

		transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
		gameObject.SetActive(true);

		uiMgr.OnBackScreen();
		StartCoroutine(ShowAnimation());
		closeImmediate = false;
		toolTip.gameObject.SetActive(false);
		goaltoolTip.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Waits for the end of the frame before starting the 0.5 s ease-out-back grow. It then waits
	/// for the same 0.5 s, so the lobby tutorial starts only after the panel is fully shown.
	/// </summary>
	IEnumerator ShowAnimation()
	{
		yield return new WaitForEndOfFrame();
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), 
			"time", 0.5f, "easetype", iTween.EaseType.easeOutBack));		
		
		yield return new WaitForSeconds(0.5f);
		
		if(TutorialMgr.instance.IsLobyStage())
		{
			TutorialMgr.instance.InitLobyTutorial();
		}
	}

	/// <summary>
	/// Either closes at once when closeImmediate is set, or shrinks to uiMgr.initScale over 0.5 s
	/// and then calls OffPnlView.
	/// </summary>
	public override void Hide()
	{
		base.Hide();

		//UI/Loading/DailyScreenImage/Loading/imgBG hide시 foucs 제대로 설정이 안되는 현상처리로 해당 문제 수정
		uiMgr.HideLoadingProgress();
		
		if(closeImmediate == true)
		{
			OffPnlView();
		}
		else
			StartCoroutine(HideAnimation());
	}
	
	IEnumerator HideAnimation()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", uiMgr.initScale, "time", 0.5f, 
			"easetype", iTween.EaseType.easeInBack));
		
		yield return new WaitForSeconds(0.5f);
		
		OffPnlView();
	}
	
	/// <summary>
	/// Runs on every activation. SetGoalInfo puts the panel back in the Ready state, and the item
	/// choices are then cleared. The ranking panel's depth is set above topPanelDepth plus 3 plus
	/// hightDepth.
	/// </summary>
	void OnEnable()
	{
		int stageNumber = GameData.playStageNumber;
		lblStageNum.text = stageNumber.ToString();
		
		pnlStageRanking.SetInfo(false);
		pnlStageRanking.SetPanelDepth(UIMgr.instance.topPanelDepth + 3 + hightDepth);
		
		//별 획득 갯수 변경
		PlayerInfo info = PlayerInfo.instance;
		StageResult result = info.GetStageResult(stageNumber);
		// Only stages below info.currStage show their best star level; the current stage, later
		// stages and stages with no result show no stars.
		if(result != null)
		{
			if(stageNumber < info.currStage)
			{
				SetStarLevel(result.bestStarLevel);
			}
			else if(stageNumber == info.currStage) 
			{
				SetStarLevel(0);
			}
			else {
				SetStarLevel(0);
			}
		}
		else
		{
			SetStarLevel(0);
		}
		
		SetCharaInfo();
		SetGoalInfo();
		
		for(int i = 0; i < 5; i++)
		{
			_useItemChecks[i] = false;
		}
	}
	
	/// <summary>
	/// On tutorial character stages, the slots come from TutorialMgr; the slots after its count get
	/// type -1 and costume 0, and character change is turned off. Otherwise the four player slots
	/// are read. The "ChangeCharacter" message also calls this method.
	/// </summary>
	public void SetCharaInfo()
	{
		int stageNumber = GameData.playStageNumber;
		
		PlayerInfo info = PlayerInfo.instance;
		TutorialMgr tutorialMgr = TutorialMgr.instance;
		StageInfo stageInfo = StagesData.instance.GetStage(stageNumber);
		
		if(tutorialMgr.IsTutorialCharacterStage(stageNumber))
		{
			int count = tutorialMgr.ShowTutorialCharaCount(stageNumber);
			for(int i = 0; i < count; i++)
			{
				_charaTypeIds[i] = tutorialMgr.GetCharaTypeId(stageNumber, i);
				_costumeIds[i] = tutorialMgr.GetCostumeId(stageNumber, i);
				
				SetCharaHeadImage(i, _charaTypeIds[i], _costumeIds[i]);
				SetCondtionMark(i, CharaCondition.NORMAL);
			}
			
			for(int i = count; i < 4; i++)
			{
				_charaTypeIds[i] = -1;
				_costumeIds[i] = 0;
				
				SetCharaHeadImage(i, -1, 0);
				SetCondtionMark(i, CharaCondition.NORMAL);
			}
			
			imgBtnChange.spriteName = "Btn_ChaChageDisable";
			_isTutorialStage = true;
		}
		else
		{
			for(int i = 0; i < 4; i++)
			{
				CharaData data = info.GetCharaSlotsData(i);
				SetCharaHeadImage(i, data.charaTypeId, data.costumeId);
				
				_charaTypeIds[i] = data.charaTypeId;
				_costumeIds[i] = data.costumeId;
				
				// Index into the stage's condition table, with five costumes per type; for
				// example, type 2 with costume 1 gives 2*5+1 = 11.
				int charaIndex = _charaTypeIds[i] * 5 + _costumeIds[i];
				CharaCondition st = stageInfo.characterConds[charaIndex];
				SetCondtionMark(i, st);
			}
			imgBtnChange.spriteName = "Btn_ChaChage";
			_isTutorialStage = false;
		}
		
	}
	
	/// <summary>
	/// Always makes the head sprite visible; empty tutorial slots reach this method with type -1
	/// and costume 0.
	/// </summary>
	public void SetCharaHeadImage(int slotId, int charaTypeId, int costumeId)
	{
		imgCharactHeads[slotId].gameObject.SetActive(true);
		
		string head = CharacterDefine.IconHeadImage(charaTypeId, costumeId);
		imgCharactHeads[slotId].spriteName = head;
	}

	/// <summary>
	/// Puts the lock icon in the slot frame and hides the slot's head and condition sprites.
	/// </summary>
	public void SetCharaLock(int slotId)
	{
		charaSlots[slotId].transform.FindChild("imgFrame").GetComponent<UISprite>().spriteName = "Icon_Lock";
		imgCharactHeads[slotId].gameObject.SetActive(false);
		imgConditions[slotId].gameObject.SetActive(false);
	}
	
	public void SetCondtionMark(int slotId, CharaCondition cond)
	{
		imgConditions[slotId].gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// starLevel must be 0 to 3. For example, 2 shows stars 0 and 1 and hides star 2.
	/// </summary>
	void SetStarLevel(int starLevel)
	{
		for(int i = 0; i < starLevel; i++)
		{
			imgStars[i].gameObject.SetActive(true);
		}
		
		for(int i = starLevel; i < 3; i++)
		{
			imgStars[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Start runs once for each object, so these message listeners are added only once, unlike the
	/// OnEnable set-up.
	/// </summary>
	void Start()
	{
		lblGoals.text = TextDatas.GetText(1000083); //"Goal";
		lblScoreText.text = TextDatas.GetText(1000028);
		lblMoveText.text = TextDatas.GetText(1000027);
		lblSelectItem.text = TextDatas.GetText(1000082);
		
		Messenger.AddListener("PLAY_GAME", Noti_PlayerGame);
		Messenger.AddListener<string>("BUY_ITEM", Noti_BuyItem);
		Messenger.AddListener("ChangeCharacter", SetCharaInfo);
	}
	
	void Update()
	{
	}
	
	/// <summary>
	/// Ignored unless this panel is the top view. From the item view it goes back to the goals.
	/// From the goal view it switches the scene to stage select when in PLAY, without hiding the
	/// panel; otherwise it hides the panel.
	/// </summary>
	void OnBack(GameObject go)
	{
		if(uiMgr.IsTopView(viewType) == false)
		{
			return;
		}
		SoundManager.instance.Play(Sound.btn_cancel);

		if(curReadyState == ReadyState.Start)
		{
			SetGoalInfo();
		}
		else
		{
			if(SceneManager.instance.state == SCENE_STATE.PLAY)
			{
				SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
				return;
			}
					
			uiMgr.HidePanel(UI_VIEW.READY);
		}
	}
	
	void OnClickReady(GameObject go)
	{
		if(uiMgr.IsTopView(viewType) == false)
		{
			return;
		}
		SoundManager.instance.Play(Sound.btn_click);
		SetItemInfo();
	}

	/// <summary>
	/// Only slots below _itemDatas.Count are considered, so the flags of locked slots never reach
	/// GameData. The heart effect plays online and offline. The click sound plays even when there
	/// are no hearts and the HEART_NEED panel opens.
	/// </summary>
	void OnClickStart(GameObject go)
	{
		if(uiMgr.IsTopView(viewType) == false)
		{
			return;
		}

		// A heart count of -1 means unlimited hearts and passes this check. On the offline path
		// the decrement skips it, so it stays -1.
		if((PlayerInfo.instance.heart > 0)
			|| PlayerInfo.instance.heart == -1)	// 무한하트는 -1
		{
			GameData.ResetStartItems();
			
			for(int i = 0; i < _itemDatas.Count; i++)
			{
				if(_useItemChecks[i])
				{
					GameData.SetStartItem(_itemDatas[i].itemCode);
				}
			}

			if(NetworkManager.online)
			{
				// Turning off Start also blocks OnItemUse and OnCharaSlot in the Start state until
				// the game begins.
				btnStart.isEnabled = false;
				SendPlayGame();
			}
			else
			{
				if(PlayerInfo.instance.heart != -1)
					PlayerInfo.instance.heart--;
				Messenger.Broadcast("RefreshMoneyInfo");

				StartCoroutine(_startGame());
				uiMgr.HidePanel(UI_VIEW.READY);
			}

			fxHeart.gameObject.SetActive(true);
			fxHeart.Play(true);
		}
		else
		{
			UIMgr.instance.ShowPanel(UI_VIEW.HEART_NEED);
		}

		SoundManager.instance.Play(Sound.btn_click);
	}
	
	// 서버에 플레이게임 전문 전송
	void SendPlayGame()
	{
		List<string> charIds = new List<string>();

		if(TutorialMgr.instance.IsTutorialCharacterStage(GameData.playStageNumber)) 
		{
			int  count = TutorialMgr.instance.ShowTutorialCharaCount(GameData.playStageNumber);
			for(int i = 0; i < count; i++)
			{
				int charaTypeId = TutorialMgr.instance.GetCharaTypeId(GameData.playStageNumber, i);
				int costumeId = TutorialMgr.instance.GetCostumeId(GameData.playStageNumber, i);
				string charaId = CharacterDefine.GetCharacterStringID(charaTypeId, costumeId);
				charIds.Add(charaId);
			}
		}
		else
		{
			for(int i = 0; i < 4; i++)
			{
				CharaData data = PlayerInfo.instance.GetCharaSlotsData(i);
				
				string charaId = CharacterDefine.GetCharacterStringID(data.charaTypeId, data.costumeId);
				charIds.Add(charaId);
			}
		}

		LormevexServer.instance.SendPlayGame(GameData.playStageNumber, charIds, GameData.useStartItems);
	}
	
	void Noti_PlayerGame()
	{
		StartCoroutine(_startGame());
	}

	/// <summary>
	/// Shows loading and waits 0.5 s. When the game is already in the PLAY scene, it closes at once
	/// and calls OnRetryStart; this branch does not call UseItem. Otherwise it switches to PLAY,
	/// uses each chosen start item from the store, and deactivates the panel.
	/// </summary>
	IEnumerator _startGame()
	{
		uiMgr.ShowLoadingProgress();
		yield return new WaitForSeconds(0.5f);
		
		if(SceneManager.instance.state == SCENE_STATE.PLAY)
		{
			closeImmediate = true;
			UIMgr.instance.HidePanel(viewType);
			GameMgr.instance.OnRetryStart();
			
			yield break;
		}
		
		SceneManager.instance.ChangeState(SCENE_STATE.PLAY);
		
		// 여기서 아이템 사용 처리
		foreach(string itemCode in GameData.useStartItems)
		{
			StoreDatas.instance.UseItem(itemCode);
		}
		
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Opens the shop panel and selects its heart tab.
	/// </summary>
	void OpenShopHeart(string result)
	{
		UIMgr.instance.ShowPanel(UI_VIEW.SHOP);
		
		UIPnlShop _pnlShop = (UIPnlShop) UIMgr.instance.GetpnlView(UI_VIEW.SHOP);
		_pnlShop.tabHeart.value = true;
	}
	
	/// <summary>
	/// On tutorial stages this shows a system-text popup instead of opening character select.
	/// </summary>
	void OnCharaSelect(GameObject go)
	{
		if(uiMgr.IsTopView(viewType) == false)
		{
			return;
		}
		SoundManager.instance.Play(Sound.btn_click);
		
		if(_isTutorialStage == true)
		{
			PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, TextDatas.GetText(TEXT_CATEGORY.System, 35));
			return;
		}

		uiMgr.ShowPanel(UI_VIEW.CHARACTER_SELECT);
	}
	
	/// <summary>
	/// Gets the slot from the object name "Slot1" to "Slot4"; any other name falls back to slot 0.
	/// Empty tutorial slots (-1) do nothing.
	/// </summary>
	void OnCharaSlot(GameObject go)
	{	
		if(uiMgr.IsTopView(viewType) == false)
		{
			return;
		}
		
		if(this.curReadyState == ReadyState.Start)
		{
			if(btnStart.isEnabled == false)
			{
				return;
			}
		}

		int slot = 0;
		if(go.name.Equals("Slot1"))
		{
			slot = 0;
		}
		else if(go.name.Equals("Slot2"))
		{
			slot = 1;
		}
		else if(go.name.Equals("Slot3"))
		{
			slot = 2;
		}
		else if(go.name.Equals("Slot4"))
		{
			slot = 3;
		}
		
		if(_charaTypeIds[slot] == -1)
		{
			return;
		}
		
		SoundManager.instance.Play(Sound.btn_click);
		
		uiMgr.ShowPanel(UI_VIEW.CHARACTER_INFO);
		UIpnlCharaInfo pnl = uiMgr.GetpnlView(UI_VIEW.CHARACTER_INFO) as UIpnlCharaInfo;
		pnl.SetInfos(_charaTypeIds[slot], _costumeIds[slot]);
	}
	
	/// <summary>
	/// Finds the slot by matching the clicked object; if nothing matches, _itemSlotIdx keeps its
	/// old value. Locked slots are ignored. When the quantity is above zero, the check is toggled,
	/// and checking also shows the item's description tooltip. When the quantity is zero, an
	/// ItemSale popup opens for the item code.
	/// </summary>
	void OnItemUse(GameObject go)
	{
		if(uiMgr.IsTopView(viewType) == false)
		{
			return;
		}
		
		if(this.curReadyState == ReadyState.Start)
		{
			if(btnStart.isEnabled == false)
			{
				return;
			}
		}

		SoundManager.instance.Play(Sound.btn_click);
		
		if(go == imgUseCheck[0].gameObject)
		{
			_itemSlotIdx = 0;
		}
		else if(go == imgUseCheck[1].gameObject)
		{
			_itemSlotIdx = 1;
		}
		else if(go == imgUseCheck[2].gameObject)
		{
			_itemSlotIdx = 2;
		}
		else if(go == imgUseCheck[3].gameObject)
		{
			_itemSlotIdx = 3;
		}
		else if(go == imgUseCheck[4].gameObject)
		{
			_itemSlotIdx = 4;
		}
		
		if(_itemSlotIdx >= _itemDatas.Count)
			return;
		
		int curCount = _itemDatas[_itemSlotIdx].quentity;
		string code = _itemDatas[_itemSlotIdx].itemCode;
		
		if(curCount > 0)
		{
			if(_useItemChecks[_itemSlotIdx] == true)
			{
				_useItemChecks[_itemSlotIdx] = false;
				imgUseCheck[_itemSlotIdx].spriteName = "Btn_Use_d";
				lblItemNums[_itemSlotIdx].text = curCount.ToString();
				lblItemNums[_itemSlotIdx].gameObject.SetActive(true);
			}
			else
			{
				string desc = TextDatas.GetItemDesc(code);
				toolTip.ShowTip(desc, tooltipPos[_itemSlotIdx], false);
				_useItemChecks[_itemSlotIdx] = true;
				imgUseCheck[_itemSlotIdx].spriteName = "Btn_Used";
				lblItemNums[_itemSlotIdx].text = (curCount-1).ToString();
				lblItemNums[_itemSlotIdx].gameObject.SetActive(false);
			}
		}
		else
		{
			// 아이템 구입 팝업
			PopupManager.instance.OpenPopup("ItemSale", "YesNo", string.Empty, 
					string.Empty, code, null);	
		}
	}
	
	/// <summary>
	/// Applies the "use" or "cancel" answer to the slot in _itemSlotIdx, showing quantity minus one
	/// or the full quantity.
	/// </summary>
	void _onItemUse(string buttonStr)
	{
		if(buttonStr == "use")
		{
			int curCount = _itemDatas[_itemSlotIdx].quentity;
			
			_useItemChecks[_itemSlotIdx] = true;
			this.imgUseCheck[_itemSlotIdx].spriteName = "Btn_Used";
			lblItemNums[_itemSlotIdx].text = (curCount-1).ToString();
		}
		else if(buttonStr == "cancel")
		{
			int curCount = _itemDatas[_itemSlotIdx].quentity;
			
			_useItemChecks[_itemSlotIdx] = false;
			imgUseCheck[_itemSlotIdx].spriteName = "Btn_Use_d";
			lblItemNums[_itemSlotIdx].text = curCount.ToString();
		}
		else if(buttonStr == "buy")
		{
			StoreItemData storeData = _itemDatas[_itemSlotIdx];
			StoreItemData storeItem = StoreDatas.instance.GetStoreItem(storeData.itemCode);
		}
	}
	
	void OnMissionDesc(GameObject go)
	{
		if(uiMgr.IsTopView(viewType) == false)
		{
			return;
		}

		SoundManager.instance.Play(Sound.btn_click);
		string goalText = GoalData.instance.GetGoalText(GameData.playStageNumber);
		goaltoolTip.ShowTip(goalText);
	}
	
	/// <summary>
	/// The item code is not used; rebuilding the item view picks up new quantities and keeps the
	/// current use flags.
	/// </summary>
	void Noti_BuyItem(string itemCode)
	{
		SetItemInfo();
	}
}
#endregion
