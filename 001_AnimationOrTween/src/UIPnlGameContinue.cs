/*
 * Runs the panel offered after a failed stage, which lets the player buy a continue or give up.
 * Awake caches child widgets by name and wires the click handlers. OnEnable fills in score, stars,
 * currency, goal blocks, one or two continue offers and item slots from GameMgr, InGameData and
 * StoreDatas. A continue click goes through BuyItem, which continues at once when offline, or else
 * opens a confirmation popup that sends a purchase. The panel then waits for the
 * "BUY_ITEM_CONTINUE" message, which OnContinueGame handles by setting _selectBtnId and hiding the
 * panel. Hide reads _selectBtnId to decide whether to resume play immediately or to shrink away
 * and, after Back, end the game.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIPnlGameContinue : UIPnlView
{
	/// <summary>
	/// Values stored in _selectBtnId; Show resets it to -1, which means no choice has been made
	/// yet.
	/// </summary>
	private const int BTN_ID_CONTINUE = 1;
	private const int BTN_ID_BACK = 2;

	/// <summary>
	/// SetGoalBlocks hides goal widgets beyond the number of break types, so that count must not
	/// exceed this value.
	/// </summary>
	private const int MAX_GOAL_NUM = 2;

	/// <summary>
	/// RepositionItemSlots hides slots from index 3 downward, and OnEnable caps the slot count with
	/// Mathf.Min to stay within this value.
	/// </summary>
	private const int MAX_ITEM_SLOT = 4;

	//배경
	private UISprite bg;

	// 보유 루비, 골드
	private UILabel lblMyRubyNum;
	private UILabel lblMyGoldNum;
	private UILabel lblScoreText;
	private UILabel lblResultDesc;
	private UILabel lblItemDesc;

	// 돌아가기 버튼.
	private GameObject btnBack;

	// 별
	private UISprite[] imgStars = new UISprite[3];
	private GameObject goStar;

	// 컨티뉴 버튼1
	private GameObject btnC1;
	private UISprite imgC1PriceTypeIcon;
	private UILabel lblC1Price;
	private UISprite imgC1Icon;
	private GameObject goC1PlusItem;


	// 컨티뉴 버튼2
	private GameObject goC2;
	private UISprite imgC2Icon;
	private UISprite imgC2PriceTypeIcon;
	private UILabel lblC2Price;
	private GameObject btnC2;
	private GameObject goC2PlusItem;

	// 클리어에 사용할 블록정보
	private GameObject[] goalObjs = new GameObject[MAX_GOAL_NUM];
	private UISprite[] imgGoalBlocks = new UISprite[MAX_GOAL_NUM];
	private UISprite[] imgGoalChecks = new UISprite[MAX_GOAL_NUM];
	private UILabel[] lblCurrBreakCounts = new UILabel[MAX_GOAL_NUM];
	private UILabel[] lblGoalbreakCounts = new UILabel[MAX_GOAL_NUM];

	private Transform _goalInfoTrans;

	// 스코어 정보
	private Transform scoreInfoTrans;
	private UILabel lblScore;
	private UILabel lblGoalScore;

	// 아이템 슬롯에 넣을 아이템 이미지.
	private GameObject[] itemSlots = new GameObject[MAX_ITEM_SLOT];
	private UISprite[] imgItems = new UISprite[MAX_ITEM_SLOT];

	// 아이템 툴팁
	private ToolTip toolTip;
	/// <summary>
	/// Indexed by the touched slot in OnItemSlot, one position per slot, so its length must match
	/// MAX_ITEM_SLOT.
	/// </summary>
	private Vector3[] tooltipPos = {
		new Vector3(-170.0f, -117.0f, 0.0f),
		new Vector3(-67.0f, -117.0f, 1.0f),
		new Vector3(27.0f, -117.0f, 1.0f),
		new Vector3(140.0f, 0.0f, 1.0f)
	};

	// 플레이어 정보.
	private PlayerInfo _playerInfo;

	// 선택 버튼
	private int _selectBtnId;
	

    // 목표, 점수 색
    public Color failColor;

    /// <summary>
    /// Public so the values are set on the component; SetScore and SetGoalBlockCount use failColor
    /// below the goal and successColor at or above it.
    /// </summary>
    public Color successColor;

	// 구매할 아이템 정보
	private StoreItemData buyItemData;


	/// <summary>
	/// InitButtons must run last because it attaches handlers to btnC1, btnC2 and itemSlots, which
	/// the earlier Init calls fill. Any child missing from the hierarchy makes its FindChild chain
	/// throw a NullReferenceException.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();

		// Its height is switched between 420 and 330 depending on whether the second continue
		// offer is shown.
		bg = transform.FindChild ("BG").FindChild("bgbottom").GetComponent<UISprite> ();

		InitLabels ();

		InitGoalInfos ();

		InitScoreInfos ();

		InitItemSlots ();

		// 스타 정보 초기화..
		InitStars ();

		InitContinue ();

		InitContinue2 ();

		InitButtons ();
	}

	void Start(){
		// Subscribed once for the panel's lifetime, unlike BUY_ITEM_CONTINUE, which is added and
		// removed on each enable.
		Messenger.AddListener ("RefreshMoneyInfo", refreshInfo);
	}


	// NGUI Label 초기화.
	private void InitLabels(){
		// 보유 루비, 치즈
		lblMyRubyNum = transform.FindChild("goRubyInfo").FindChild ("lblRubyNum").GetComponent<UILabel>();
		lblMyGoldNum = transform.FindChild("goRubyInfo").FindChild ("lblGoldNum").GetComponent<UILabel>();

		// 현재 점수, 목표 점수
		lblScoreText = transform.FindChild("goScoreInfo").FindChild("Score").FindChild ("lblscoreText").GetComponent<UILabel>();

		// 아이템 설명
		lblItemDesc = transform.FindChild("lblItemDesc").GetComponent<UILabel>();
		
		// 결과 설명.
		lblResultDesc = transform.FindChild("lblResultDesc").GetComponent<UILabel>();
	}

	// Goal 정보 초기화
	private void InitGoalInfos(){
		_goalInfoTrans = transform.FindChild ("goGoalInfo");

		for (int i=0; i<MAX_GOAL_NUM; ++i) {
			goalObjs[i] = _goalInfoTrans.FindChild (string.Format ("Goal{0}", i + 1)).gameObject;
			imgGoalBlocks[i] = goalObjs[i].transform.FindChild ("imgBlock").GetComponent<UISprite>();
			imgGoalChecks[i] = goalObjs[i].transform.FindChild ("imgCheck").GetComponent<UISprite>();
			lblCurrBreakCounts[i] = goalObjs[i].transform.FindChild ("lblCount").GetComponent<UILabel>();
			lblGoalbreakCounts[i] = goalObjs[i].transform.FindChild ("lblGoalCount").GetComponent<UILabel>();
		}
	}

	// 스코어 정보 초기화.
	private void InitScoreInfos(){
		scoreInfoTrans = transform.FindChild ("goScoreInfo");

		Transform scoreTrans = scoreInfoTrans.FindChild ("Score");
		
		lblScore = scoreTrans.FindChild ("lblScoreNum").GetComponent<UILabel>();
		lblGoalScore = scoreTrans.FindChild ("lblGoalScoreNum").GetComponent<UILabel>();
	}

	// 아이템 슬롯 초기화.
	private void InitItemSlots(){
		Transform itemSlotsTrans = transform.FindChild ("goItemSlots");

		for (int i=0; i<MAX_ITEM_SLOT; i++) {
			// Slot names are zero-based ("ItemSlot_00" to "ItemSlot_03"), while goal and star
			// children are one-based.
			itemSlots[i] = itemSlotsTrans.FindChild (string.Format ("ItemSlot_0{0}", i)).gameObject;
			imgItems[i] = itemSlots[i].transform.FindChild ("imgItem").GetComponent<UISprite>();
		}

		toolTip = itemSlotsTrans.FindChild ("tooltip").GetComponent<ToolTip>();
	}

	// 별 초기화.
	private void InitStars(){
		goStar = transform.FindChild ("goStars").gameObject;

		for (int i=0; i<3; i++) {
			imgStars[i] = goStar.transform.FindChild (string.Format ("imgStar{0}", i + 1)).GetComponent<UISprite>();
		}
	}

	// 컨티뉴 1 초기화..
	private void InitContinue(){
		btnC1 = transform.FindChild ("btnContinue").gameObject;
		imgC1Icon = btnC1.transform.FindChild ("imgIcon").GetComponent<UISprite>();
		goC1PlusItem = btnC1.transform.FindChild ("goPlusItem").gameObject;
		imgC1PriceTypeIcon = btnC1.transform.FindChild ("imgPrice").GetComponent<UISprite>();
		lblC1Price = btnC1.transform.FindChild ("lblPriceNum").GetComponent<UILabel>();
	}

	// 컨티뉴 2 초기화.
	private void InitContinue2(){
		goC2 = transform.FindChild ("goContinue2").gameObject;
		btnC2 = goC2.transform.FindChild ("btnContinue2").gameObject;
		goC2PlusItem = btnC2.transform.FindChild ("goPlusItem").gameObject;
		imgC2Icon = btnC2.transform.FindChild ("imgIcon").GetComponent<UISprite>();
		imgC2PriceTypeIcon = btnC2.transform.FindChild ("imgPrice").GetComponent<UISprite>();
		lblC2Price = btnC2.transform.FindChild ("lblPriceNum").GetComponent<UILabel>();
	}


	// 버튼(컨티뉴, 돌아가기) 초기화.
	private void InitButtons(){
		btnBack = transform.FindChild ("btnBack").gameObject;

		// Removing before adding keeps exactly one handler attached even if InitButtons runs
		// again.
		UIEventListener.Get (btnBack).onClick -= OnBack;
		UIEventListener.Get (btnBack).onClick += OnBack;

		UIEventListener.Get (btnC1).onClick -= OnClickContinue;
		UIEventListener.Get (btnC1).onClick += OnClickContinue;

		UIEventListener.Get (btnC2).onClick -= OnClickContinueWithoutItem;
		UIEventListener.Get (btnC2).onClick += OnClickContinueWithoutItem;
		
		for (int i = 0; i < MAX_ITEM_SLOT; i++) {
			// Plain assignment replaces any handler already on the slot instead of adding another
			// one.
			UIEventListener.Get (itemSlots[i]).onClick = OnItemSlot;
		}
	}

	/// <summary>
	/// The scale is set near zero before activation so ShowAnimation grows the panel from nothing.
	/// Activating also triggers OnEnable, which refills every value before the panel appears.
	/// </summary>
	public override void Show(string dataStr, Dictionary<string, string> options){
		base.Show (dataStr, options);

		GameMgr.instance.charaMgr.OffBubble ();

		uiMgr.OnBackScreen();
		
		transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
		gameObject.SetActive(true);

		CameraMgr.instance.OffCamera (CAMERA_KIND.EFFECT);

		_selectBtnId = -1;
		toolTip.gameObject.SetActive (false);

		StartCoroutine (ShowAnimation ());
	}

	IEnumerator ShowAnimation(){
		// Grows to full size over 0.5 s with an overshoot (easeOutBack).
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds (0.5f);
	}
	
	/// <summary>
	/// Restores normal game speed before either path. On the continue path the panel closes
	/// instantly with no animation, and play resumes through GameMgr.ContinueGame.
	/// </summary>
	public override void Hide(){
		base.Hide ();
		Time.timeScale = 1;
		// 계속하기를 선택했으면 바로 숨기고 게임을 이어간다.
		if (_selectBtnId == BTN_ID_CONTINUE) {
			OffPnlView ();
			uiMgr.OffBackScreen(true);
			GameMgr.instance.ContinueGame ();
			return;
		}
		// 뒤로 가기 선택.
		{
			StartCoroutine (HideAnimation ());
		}
	}

	/// <summary>
	/// Runs for any hide except continue. Only a Back choice switches the game to PLAY_STATE.OVER;
	/// this path also turns the effect camera back on, which Show switched off.
	/// </summary>
	IEnumerator HideAnimation(){
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.0001f, 0.0001f, 0.0001f), "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		yield return new WaitForSeconds (0.5f);

		if(_selectBtnId == BTN_ID_BACK){
			GameMgr.instance.ChangeState(PLAY_STATE.OVER);
		}

		CameraMgr.instance.OnCamera (CAMERA_KIND.EFFECT);	
		OffPnlView (); // 기본 VIEW Disable
		uiMgr.OffBackScreen(true);
	}

	/// <summary>
	/// Runs on every activation, so figures are rebuilt each time the panel opens. The message
	/// listener added at the end is removed in OnDisable, so one subscription exists per enabled
	/// period.
	/// </summary>
	void OnEnable(){
		Debug.Log ("[UIPnlGameContinue] OnEnable");

		GAME_TYPE _gameType = GameMgr.instance.winInfo.type;

		// 플레이어 정보. 
		_playerInfo = PlayerInfo.instance;

		// 목표.
		WinInfo wInfo = GameMgr.instance.winInfo;

		// 스코어.
		SetScore (InGameData.GetScore(), wInfo.GoalScore ());

		// 스타..
		SetStars (InGameData.GetScore(), wInfo);

		// 루비, 치즈 정보..
		SetMyRuby (_playerInfo.ruby);
		SetMyGold (_playerInfo.gold);

		SetGoalBlocks ();

		// The first offer is always filled; the second is shown only when GetItemCode(false)
		// returns a non-empty code.
		string c1ItemCode = InGameData.continueInfo.GetItemCode (true);
		StoreItemData c1ItemData = StoreDatas.instance.GetContinueItemData (c1ItemCode);
		SetContinue1 (c1ItemData);

		string c2ItemCode = InGameData.continueInfo.GetItemCode (false);
		if (string.IsNullOrEmpty (c2ItemCode) == false) {
			StoreItemData c2ItemData = StoreDatas.instance.GetContinueItemData (c2ItemCode);
			SetContinue2 (c2ItemData);
		} else {
			OffContinue2();
		}

		// Counts the offered extra items plus one star item. Example: two codes give 3 slots; four
		// codes give 5, capped to 4, which leaves no room for the star item. A null array gives 1
		// slot.
		string[] withItemCodes = InGameData.continueInfo.withItemCodes;
		int countItemSlot = 0;
		
		if (withItemCodes == null || withItemCodes.Length == 0) {
			// 없으면 0
			countItemSlot = 0;
		} else {
			// 있으면 개수.
			countItemSlot = withItemCodes.Length;
		}
		
		// 스타 아이템 하나 추가.
		countItemSlot ++;
		countItemSlot = Mathf.Min (countItemSlot, 4); // 최대 4개까지.
		
		RepositionItemSlots (countItemSlot);
		
		// Slots past the end of withItemCodes show the fixed star item sprite; OnItemSlot maps the
		// same indexes to "HappyDrink".
		for (int i=0; i<countItemSlot; i++) {
			if(withItemCodes != null && withItemCodes.Length > i){
				string image = ImageNameData.GetImage (withItemCodes[i]);
				SetItemSlot(i, image);
			}else{
				string image = "Inp_Item06";
				SetItemSlot(i, image);
			}
		}

		SetDescriptions ();

		Messenger.AddListener<string>("BUY_ITEM_CONTINUE", OnContinueGame);
	}

	void OnDisable(){
		Debug.Log ("[UIPnlGameContinue] OnDisable");
		Messenger.RemoveListener<string>("BUY_ITEM_CONTINUE", OnContinueGame);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	
	/// <summary>
	/// Example: a count of 2 activates slots 0 and 1, then the second loop disables 3 and 2.
	/// Because OnEnable always passes at least 1, slot 0 is always shown.
	/// </summary>
	private void RepositionItemSlots(int count){
		// 보이기..
		for (int i=0; i<count; i++) {
			itemSlots [i].SetActive (true);
		}

		// 가리기..
		for (int i=3; i>=count; i--) {
			itemSlots [i].SetActive (false);
		}
	}
	
	private void SetItemSlot(int index, string image){
		imgItems[index].spriteName = image;
	}

	private void SetGoalBlocks(){
		// The number of break types must not exceed MAX_GOAL_NUM, or the second loop indexes past
		// the arrays. With one type, goalObjs[1] is hidden and goalObjs[0] is centred by setting
		// its x to 0.
		int goalTypeCount = WinDefine.dicBreakTypeCount.Count;

		for (int i=MAX_GOAL_NUM-1; i>goalTypeCount - 1; i--) {
			goalObjs[i].gameObject.SetActive(false);
		}
		
		for (int i=0; i<goalTypeCount; i++) {
			goalObjs [i].gameObject.SetActive (true);
			WinDefine.GoalType type = WinDefine.typeOrder [i];
			string blockImgName = WinDefine.GetBreakTypeimgName (type);
			int currCount = WinDefine.GetGameDataBreakCount (type);
			int goalCount = WinDefine.GetGoalCount (type);
			SetGoalBlockCount (i, blockImgName, currCount, goalCount);
		}

		if (goalTypeCount == 1) {
			Vector3 pos = goalObjs [0].transform.localPosition;
			pos.x = 0;
			goalObjs [0].transform.localPosition = pos;
		}
	}

	/// <summary>
	/// The check mark appears only when the current count is strictly above the goal; an equal
	/// count gets the success colour but no check.
	/// </summary>
	private void SetGoalBlockCount(int index, string blockSpriteName, int currBreakCount, int goalBreakCount){
		imgGoalBlocks[index].spriteName = blockSpriteName;

		if (currBreakCount > goalBreakCount) {
			imgGoalChecks[index].gameObject.SetActive(true);
		}else{
			imgGoalChecks[index].gameObject.SetActive(false);
		}
		lblCurrBreakCounts [index].gameObject.SetActive (true);
		lblGoalbreakCounts [index].gameObject.SetActive (true);

		// The shown count is clamped to the goal. Example: 15 broken of a goal of 10 displays "10"
		// and "/10 ".
		int currCount = currBreakCount;
		// 못 넘긴 경우. 붉은색으로 보여준다.
		if (currCount < goalBreakCount) {
			lblCurrBreakCounts[index].color = failColor;
		}else {
			// 넘기거나 같은 경우. 목표 수치로 보여준다.
			currCount = goalBreakCount;
			lblCurrBreakCounts[index].color = successColor;
		}

		// 현재 카운트.
		lblCurrBreakCounts [index].text = currCount.ToString ();

		// 목표 카운트.
		lblGoalbreakCounts[index].text = string.Format ("/{0} ", goalBreakCount);
	}

	/// <summary>
	/// A score equal to the goal counts as success; both numbers are formatted by
	/// Util.GetCommaScore.
	/// </summary>
	private void SetScore(int myScore, int goalScore){
		if (myScore < goalScore) {
			lblScore.color = failColor;
		}else {
			lblScore.color = successColor;
		}

		lblScore.text = Util.GetCommaScore (myScore);
		lblGoalScore.text = string.Format("/ {0}", Util.GetCommaScore (goalScore));
	}

	/// <summary>
	/// Thresholds are checked from the highest down, and stars fill from index 0. Example: with
	/// scoreStar2 = 4000 and scoreStar3 = 6000, a score of 5000 shows stars 0 and 1.
	/// </summary>
	private void SetStars(int myScroe, WinInfo winInfo){
		if (myScroe >= winInfo.scoreStar3) {
			imgStars[2].gameObject.SetActive(true);
			imgStars[1].gameObject.SetActive(true);
			imgStars[0].gameObject.SetActive(true);
		}else if (myScroe >= winInfo.scoreStar2) {
			imgStars[2].gameObject.SetActive(false);
			imgStars[1].gameObject.SetActive(true);
			imgStars[0].gameObject.SetActive(true);
		}else if (myScroe >= winInfo.scoreStar1) {
			imgStars[2].gameObject.SetActive(false);
			imgStars[1].gameObject.SetActive(false);
			imgStars[0].gameObject.SetActive(true);
		}else{
			imgStars[2].gameObject.SetActive(false);
			imgStars[1].gameObject.SetActive(false);
			imgStars[0].gameObject.SetActive(false);
		}
	}

	private void SetMyRuby(int ruby){
		lblMyRubyNum.text = Util.GetCommaScore (ruby);
	}

	private void SetMyGold(int gold){
		lblMyGoldNum.text = Util.GetCommaScore (gold);
	}

	// 컨티뉴 1 세팅
	private void SetContinue1(StoreItemData itemData){
		// A price type other than GOLD or RUBY leaves the icon's previous sprite. Likewise, a fail
		// type outside the three handled cases leaves the item icon unchanged. Move_And_Bomb shows
		// the move icon plus the extra-item marker.
		if (itemData.priceType.Equals ("GOLD")) {
			imgC1PriceTypeIcon.spriteName = "Icon_SGold";
		}else if(itemData.priceType.Equals("RUBY")){
			imgC1PriceTypeIcon.spriteName = "Icon_SRuby";
		}
		lblC1Price.text = itemData.price.ToString ();

		if (InGameData.continueInfo.failType == ContinueInfo.FailType.Move) {
			goC1PlusItem.gameObject.SetActive(false);
			imgC1Icon.spriteName = "img_move_plus";
		}else if(InGameData.continueInfo.failType == ContinueInfo.FailType.Bomb){
			goC1PlusItem.gameObject.SetActive(false);
			imgC1Icon.spriteName = "Inp_Item_Bomb";
		}else if(InGameData.continueInfo.failType == ContinueInfo.FailType.Move_And_Bomb){
			goC1PlusItem.gameObject.SetActive(true);
			imgC1Icon.spriteName = "img_move_plus";
		}
	}

	// 컨티뉴 2가 없는 경우
	private void OffContinue2(){
		// Shrinks the background to fit a single offer; SetContinue2 restores it to 420.
		bg.height = 330;
		goC2.gameObject.SetActive (false);
	}

	// 컨티뉴 2 세팅
	private void SetContinue2(StoreItemData itemData){

		// Activating the group here undoes an earlier OffContinue2, because the panel is reused
		// across shows.
		goC2.gameObject.SetActive (true);
		bg.height = 420;
		if (itemData.priceType.Equals ("GOLD")) {
			imgC2PriceTypeIcon.spriteName = "Icon_SGold";
		}else if(itemData.priceType.Equals("RUBY")){
			imgC2PriceTypeIcon.spriteName = "Icon_SRuby";
		}
		lblC2Price.text = itemData.price.ToString ();
		
		if (InGameData.continueInfo.failType == ContinueInfo.FailType.Move) {
			goC2PlusItem.gameObject.SetActive(false);
			imgC2Icon.spriteName = "img_move_plus";
		}else if(InGameData.continueInfo.failType == ContinueInfo.FailType.Bomb){
			goC2PlusItem.gameObject.SetActive(false);
			imgC2Icon.spriteName = "Inp_Item_Bomb";
		}else if(InGameData.continueInfo.failType == ContinueInfo.FailType.Move_And_Bomb){
			goC2PlusItem.gameObject.SetActive(true);
			imgC2Icon.spriteName = "img_move_plus";
		}
	}

	/// <summary>
	/// Only Bomb and Move set the result text; for Move_And_Bomb the label keeps whatever text it
	/// had before.
	/// </summary>
	private void SetDescriptions(){
		lblScoreText.text = TextDatas.GetText (TEXT_CATEGORY.Common, 4);
		lblItemDesc.text = TextDatas.GetText (TEXT_CATEGORY.Induction, 21);

		if (InGameData.continueInfo.failType == ContinueInfo.FailType.Bomb) {
			lblResultDesc.text = TextDatas.GetText (TEXT_CATEGORY.Common, 78);
		} else if (InGameData.continueInfo.failType == ContinueInfo.FailType.Move) {
			lblResultDesc.text = TextDatas.GetText (TEXT_CATEGORY.Common, 77);
		}
	}

	/// <summary>
	/// Reached through the BUY_ITEM_CONTINUE message and directly from BuyItem when offline. A null
	/// code is ignored. HidePanel then leads to Hide, which sees BTN_ID_CONTINUE and resumes play.
	/// </summary>
	public void OnContinueGame(string itemCode){
		if (itemCode != null) {
			InGameData.continueInfo.inProgress = true;
			
			// 계속하기를 눌렀다는 표시.
			_selectBtnId = BTN_ID_CONTINUE;
			
			SoundManager.instance.Play(Sound.btn_click);
			
			
			// 계속하기를 확인했으면... // 화면 감추기..
			uiMgr.HidePanel(UI_VIEW.PLAY_CONTINUE); 
		}
	}

	/// <summary>
	/// Handler for "RefreshMoneyInfo"; it rereads the player's balances so the labels track
	/// purchases made while the panel is open.
	/// </summary>
	void refreshInfo(){
		PlayerInfo info = PlayerInfo.instance;
		SetMyGold (info.gold);
		SetMyRuby (info.ruby);
	}

	// 클릭 계속하기, 클릭 다시도전하기 
	public void OnClickContinue(GameObject go){
		// 톱 뷰가 계속하기가 아니면 리턴
		if (uiMgr.IsTopView (viewType) == false) {
			return;
		}

		ContinueInfo info = InGameData.continueInfo;
		int snsCount = info.continueCount;
		
		string itemCode = info.GetItemCode (true);
		StoreItemData itemData = StoreDatas.instance.GetContinueItemData (itemCode);
		// Kept in a field because BuyItemNow runs later from the popup callback and needs the same
		// item.
		buyItemData = itemData;

		BuyItem (itemData);
	}
	
	public void OnClickContinueWithoutItem(GameObject go){
		// 톱 뷰가 계속하기가 아니면 리턴
		if (uiMgr.IsTopView (viewType) == false) {
			return;
		}

		ContinueInfo info = InGameData.continueInfo;
		int snsCount = info.continueCount;
		
		string itemCode = info.GetItemCode (false);
		StoreItemData itemData = StoreDatas.instance.GetContinueItemData (itemCode);
		buyItemData = itemData;

		BuyItem (itemData);
	}
	
	/// <summary>
	/// When offline, it continues immediately with no price check. When online, a shortfall in gold
	/// or ruby opens a Yes/No popup whose callback opens the matching shop. Otherwise a
	/// confirmation is built from the text table: the "{count}" and "{item}" placeholders are
	/// replaced, and if the key is absent the popup text stays empty. Any price type other than
	/// RUBY uses the gold wording.
	/// </summary>
	private void BuyItem(StoreItemData itemData){
		if (NetworkManager.online == false) {
			OnContinueGame(itemData.itemCode);
			return;
		}
		// 클라이언트 예외처리 
		PlayerInfo info = PlayerInfo.instance;
		if (itemData.priceType.Equals ("GOLD") && itemData.price > info.gold) {
			PopupManager.instance.OpenPopupNow (POPUP_TYPE.Normal, BTN_TYPE.YesNo, 
			                                    string.Empty, TextDatas.GetText(1010064), string.Empty, UIMgr.instance.OpenShopGold);
			return;
		}
		
		if (itemData.priceType.Equals ("RUBY") && itemData.price > info.ruby) {
			PopupManager.instance.OpenPopupNow (POPUP_TYPE.Normal, BTN_TYPE.YesNo, 
				            string.Empty, TextDatas.GetText(1010065), string.Empty,  UIMgr.instance.OpenShopRuby);
			
			return;
		}
		
		string text = "";
		// 아이템 구매 확인
		if (itemData.priceType.Equals ("RUBY")) {
			if (GameData.textDatas.ContainsKey ("1100018")) {
				text = GameData.textDatas ["1100018"];
				text = text.Replace ("{count}", itemData.price.ToString());
				text = text.Replace ("{item}", TextDatas.GetText (TEXT_CATEGORY.Common, 29)); // 진행중인 게임
			}
		}else{
			if (GameData.textDatas.ContainsKey ("1100020")) {
				text = GameData.textDatas ["1100020"];
				text = text.Replace ("{count}", itemData.price.ToString());
				text = text.Replace ("{item}", TextDatas.GetText (TEXT_CATEGORY.Common, 29)); // 진행중인 게임
			}
		}
		
		PopupManager.instance.OpenPopupNow (POPUP_TYPE.Normal, BTN_TYPE.YesNo, 
		              string.Empty, text, string.Empty, BuyItemNow);
	}
	
	// 아이템 구매
	private void BuyItemNow(string btnResult){
		// Only a "yes" answer sends the purchase. The panel does not continue here; it waits for
		// the BUY_ITEM_CONTINUE message handled by OnContinueGame.
		if (btnResult == "yes") {
			Time.timeScale = 1;
			LormevexServer.instance.SendBuyItem (buyItemData.itemCode, buyItemData.priceType, buyItemData.price, buyItemData.quentity, null);
		}
	}
	
	/// <summary>
	/// Records the Back choice so that HideAnimation switches the game to the over state after the
	/// shrink.
	/// </summary>
	public void OnBack(GameObject go){
		// 톱 뷰가 계속하기가 아니면 리턴
		if (uiMgr.IsTopView (viewType) == false) {
			return;
		}

		// 계속하기를 선택하지 않았다는 표시
		_selectBtnId = BTN_ID_BACK;
		
		// 사운드 재생
		SoundManager.instance.Play(Sound.btn_cancel);
		
		// 화면 감추기
		uiMgr.HidePanel (viewType);
	}

	public void OnItemSlot(GameObject go){
		// 톱 뷰가 계속하기가 아니면 리턴
		if (uiMgr.IsTopView (viewType) == false) {
			return;
		}

		// A click from an unmatched object keeps index 0.
		int touchItemIndex = 0; 

		if (go == itemSlots [0]) {
			touchItemIndex = 0;
		} else if (go == itemSlots [1]) {
			touchItemIndex = 1;
		} else if (go == itemSlots [2]) {
			touchItemIndex = 2;
		} else if (go == itemSlots [3]) {
			touchItemIndex = 3;
		}

		string itemCode = string.Empty;

		// Uses the same mapping as OnEnable: indexes inside withItemCodes use that code, and any
		// later slot is the star item.
		if (InGameData.continueInfo.withItemCodes != null && InGameData.continueInfo.withItemCodes.Length > touchItemIndex) {
			itemCode = InGameData.continueInfo.withItemCodes [touchItemIndex];
		} else {
			itemCode = "HappyDrink"; // 스타 아이템일 경우
		}

		string desc = TextDatas.GetItemDesc (itemCode);

		// The tooltip is placed at the fixed position for the touched slot rather than at the
		// slot's own transform.
		Vector3 pos = tooltipPos[touchItemIndex];


		toolTip.ShowTip (desc, pos, false);
	}
}
