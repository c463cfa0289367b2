/*
 * Result popup shown in one of two modes, picked by the serialized state field: a new record
 * score, or a ranking change that shows the player's rank above a friend's. Awake caches the child
 * widgets by name. When Show activates the object, OnEnable fills the active mode from
 * PlayResultData and lays out the buttons. Show then spawns the appear particle and starts the
 * appear clip, and animation events later switch to the idle clip. Sharing posts a timeline entry
 * for a record or opens a message popup to the friend. Hiding waits a frame, then deactivates the
 * panel and advances GameMgr's last-event sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using lormevex;

public class UIpnlInGameResultInfo : UIPnlView
{
	public enum State
	{
		NewRecord,
		ChangeRanking,
		
	};
	// Pubic Variable
	public State		state;
	/// <summary>
	/// Particle prefabs created under fxDummy when Show runs, one for each mode.
	/// </summary>
	public GameObject	fxNewRecord;
	public GameObject	fxNewChange;
	
	/// <summary>
	/// Label used only as the parent and render-queue target for the appear effect.
	/// </summary>
	private UILabel fxDummy;
	
	private GameObject	btnClose;
	private GameObject	btnShare;
	
	private UISprite imgBtnText;
	private UILabel	lblDesc;
	private UISprite imgNewRecord;
	private UISprite imgRanking;
	private GameObject goChangeRanking;
	private GameObject goTopPlayer;
	private PhotoDownLoader topPhotoFace;
	private UILabel	lblTopScore;
	private UILabel	lblTopName;
	private UILabel	lblTopRanking;
	private GameObject	goBottomPlayer;
	private PhotoDownLoader	bottomPhotoFace;
	private UILabel	lblBottomScore;
	private UILabel	lblBottomName;
	private UILabel	lblBottomRanking;
	
	private GameObject	goRecordScore;
	private UILabel	lblScore;
	
	/// <summary>
	/// Set by SetBottomInfo and used as the recipient for the ranking message.
	/// </summary>
	private string _friendUserId;
	private string _friendNickName;
	/// <summary>
	/// True from the appear clip starting until the animation event switches to the idle clip.
	/// </summary>
	private bool	isPlayStartAni = false;
	
	/// <summary>
	/// All child lookups happen once here, so every later method depends on these exact child names
	/// existing.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		InitCommon();
		
		InitNewRecord();
		InitChangeRanking();
		
		InitButtonEvent();
	}
	
	private void InitCommon()
	{
		btnClose = transform.FindChild( "btnClose" ).gameObject;
		btnShare = transform.FindChild( "btnShare" ).gameObject;
		
		imgBtnText = btnShare.transform.FindChild( "imgText" ).GetComponent<UISprite>();
		lblDesc = transform.FindChild( "lblDesc" ).gameObject.GetComponent<UILabel>();
		imgNewRecord = transform.FindChild( "imgNewRecord" ).gameObject.GetComponent<UISprite>();
		imgRanking = transform.FindChild( "imgRanking" ).gameObject.GetComponent<UISprite>();
		
		fxDummy	= transform.FindChild( "fxDummy" ).GetComponent<UILabel>();
	}
	
	private void InitNewRecord()
	{
		goRecordScore = transform.FindChild( "goRecordScore" ).gameObject;

		lblScore = goRecordScore.transform.FindChild( "lblScore" ).GetComponent<UILabel>();
	}
	
	private void InitChangeRanking()
	{
		goChangeRanking = transform.FindChild( "goChangeRanking" ).gameObject;
		
		goTopPlayer = goChangeRanking.transform.FindChild( "goPlayerTop" ).gameObject;
		topPhotoFace = goTopPlayer.transform.FindChild( "photoFace" ).GetComponent<PhotoDownLoader>();
		lblTopScore = goTopPlayer.transform.FindChild( "lblScore" ).GetComponent<UILabel>();
		lblTopName = goTopPlayer.transform.FindChild( "lblName" ).GetComponent<UILabel>();
		lblTopRanking = goTopPlayer.transform.FindChild( "lblRanking" ).GetComponent<UILabel>();
		
		goBottomPlayer = goChangeRanking.transform.FindChild( "goPlayerBottom" ).gameObject;
		bottomPhotoFace = goBottomPlayer.transform.FindChild( "photoFace" ).GetComponent<PhotoDownLoader>();
		lblBottomScore = goBottomPlayer.transform.FindChild( "lblScore" ).GetComponent<UILabel>();
		lblBottomName = goBottomPlayer.transform.FindChild( "lblName" ).GetComponent<UILabel>();
		lblBottomRanking = goBottomPlayer.transform.FindChild( "lblRanking" ).GetComponent<UILabel>();
	}
	
	private void InitButtonEvent()
	{
		btnClose = transform.FindChild( "btnClose" ).gameObject;
		btnShare = transform.FindChild( "btnShare" ).gameObject;
		
		// Assigning with = replaces any click delegate already on the buttons instead of adding
		// another one.
		UIEventListener.Get( btnClose ).onClick = OnCloseClick;
		UIEventListener.Get( btnShare ).onClick = OnShareClick;
	}
	
	// Override Method ===========================
	public override void Show( string dataStr, Dictionary<string, string> options )
	{
		base.Show( dataStr, options );
		uiMgr.OnBackScreen();
		// If the object was inactive, activating it runs OnEnable, which fills the contents before
		// the effect and animation start.
		gameObject.SetActive( true );
		GameObject appearFx = null;
		if( state == State.NewRecord )
		{
			appearFx = Util.CreateGameObject( fxDummy.gameObject, fxNewRecord );
			animation.Play( "UI_goRecordScore_appear_ani" );
			isPlayStartAni = true;
		}
		else if( state == State.ChangeRanking )
		{
			appearFx = Util.CreateGameObject( fxDummy.gameObject, fxNewChange );
			animation.Play( "UI_goChangeRanking_appear_ani" );
			isPlayStartAni = true;
		}
		// The effect is scaled by the UI-to-world factor so the particles fit the UI's size.
		float scale = Util.GetConvertUIToWorldScale();
		appearFx.transform.localScale = new Vector3( scale, scale, scale );
		ParticleSystem particle = appearFx.GetComponent<ParticleSystem>();
		RenderQueueModifier renderQueueModifier = appearFx.GetComponent<RenderQueueModifier>();
		renderQueueModifier.m_target = fxDummy;
		// BACK with fxDummy as target draws the particles behind that widget.
		renderQueueModifier.m_type = RenderQueueModifier.RenderType.BACK;
		particle.Play( true );
	}
	
	public override void Hide()
	{
		base.Hide();
		// Deactivation and the next event step run in a coroutine after a one-frame wait, not
		// inside Hide.
		StartCoroutine( HideAction() );
	}
	
	private IEnumerator HideAction()
	{
		yield return null;

		ReturnDepthOrder();
		gameObject.SetActive( false );
		// Both modes advance the game's last-event sequence once the panel is gone.
		if( state == State.NewRecord )
		{
			GameMgr.instance.LastEventNextStep();
		}
		else if( state == State.ChangeRanking )
		{
			GameMgr.instance.LastEventNextStep();
		}
	}

	// UI Life Cycle	===============================
	private void OnEnable()
	{
		// A single panel object serves both modes, so each branch hides the other mode's widgets
		// and shows its own.
		if( state == State.NewRecord )
		{
			imgBtnText.spriteName = "img_text_share";	
			imgRanking.gameObject.SetActive( false );
			goChangeRanking.gameObject.SetActive( false );
			
			imgNewRecord.gameObject.SetActive( true );
			goRecordScore.gameObject.SetActive( true );
			
			NewRecordScore( PlayResultData.newRecordScore );
			SetLineButton();
		}
		else if( state == State.ChangeRanking )
		{
			// Ranking mode relabels the share button with the boast text sprite.
			imgBtnText.spriteName = "img_text_boast";	
			imgNewRecord.gameObject.SetActive( false );
			goRecordScore.gameObject.SetActive( false );
			
			imgRanking.gameObject.SetActive( true );
			goChangeRanking.gameObject.SetActive( true );
			
			// SetBottomInfo also records the friend's id and nickname for the share path.
			SetBottomInfo( PlayResultData.changeFriendRankInfo );
			SetTopInfo( PlayResultData.myRankInfo );
			SetLineButton();
		}
		
		SetDescription( TextDatas.GetText( TEXT_CATEGORY.Social, 64 ) );
	}
	
	void Start()
	{
	}
	
	void Update()
	{
	}
	
	// Privater Method ------------------------------
	private void SetTopInfo( P_StageScore p_stageScore )
	{
		string userId = p_stageScore.userId;
		int score = p_stageScore.score;
		int rank = p_stageScore.rank;
		
		GameUser user = GameData.getGameUser( userId );
		
		// The photo is first initialised with an empty URL, and only a non-empty image_url
		// replaces that with a download.
		topPhotoFace.init( string.Empty, 4 );
		if( !string.IsNullOrEmpty( user.image_url ) )
		{
			topPhotoFace.gameObject.SetActive( true );
			topPhotoFace.init( user.image_url, 87 );
			topPhotoFace.down( user.image_url );
		}
		
		// The name is shortened with a limit of 10, and an empty nickname falls back to the user
		// id.
		lblTopName.text = Util.GetShortName( user.nickname, 10 );
		if( string.IsNullOrEmpty( user.nickname ) )
		{
			lblTopName.text = user.userID.ToString();
		}
		
		lblTopScore.text = Util.GetCommaScore( score );
		lblTopRanking.text = rank.ToString();
	}
	
	private void SetBottomInfo( P_StageScore p_stageScore )
	{
		string userId = p_stageScore.userId;
		int score = p_stageScore.score;
		int rank = p_stageScore.rank;
		
		GameUser user = GameData.getGameUser( userId );
		_friendUserId = user.userID;
		_friendNickName = user.nickname;
		   
		bottomPhotoFace.init( string.Empty, 4 );
		if( !string.IsNullOrEmpty( user.image_url ) )
		{
			bottomPhotoFace.gameObject.SetActive( true );
			// The friend's photo is requested at the image URL with /small appended, while the top
			// player's photo uses the full URL.
			bottomPhotoFace.init( user.image_url + "/small", 87 );
			bottomPhotoFace.down( user.image_url + "/small" );
		}
		
		lblBottomName.text = Util.GetShortName( user.nickname, 10 );
		if( string.IsNullOrEmpty( user.nickname ) )
		{
			lblBottomName.text = user.userID.ToString();
		}
		lblBottomScore.text = Util.GetCommaScore( score );
		lblBottomRanking.text = rank.ToString();
	}
	
	/// <summary>
	/// In record mode the share button is hidden when the reported OS version is below 6.0, and -1
	/// counts as unknown and keeps it shown. In ranking mode it is hidden when the friend's
	/// socialFlag is 0. Shown, the buttons sit at x = 167 and -167. Hidden, close is centred at x =
	/// 0. For example, a version of 5.1 hides share and centres close.
	/// </summary>
	private void SetLineButton() {
		bool showShareButton = true;
		if( state == State.NewRecord ) {
			float os = Util.GetOsVersion();
			if( os != -1 && os < 6.0f ) {
				showShareButton = false;
			}
		}
		else if( state == State.ChangeRanking )
		{
			GameUser user = GameData.getGameUser( PlayResultData.changeFriendRankInfo.userId );
			if( user.socialFlag == 0 ) {
				showShareButton = false;
			}
		}
		
		if( showShareButton ) {
			btnShare.SetActive(true);
			Vector3 v = new Vector3();
			v = btnShare.transform.localPosition;
			v.x = 167;
			btnShare.transform.localPosition = v;
			v = btnClose.transform.localPosition;
			v.x = -167;
			btnClose.transform.localPosition = v;
		}
		else {
			btnShare.SetActive(false);
			Vector3 v = new Vector3();
			v = btnClose.transform.localPosition;
			v.x = 0;
			btnClose.transform.localPosition = v;
		}
	}
	
	private void SetTopRank( int rank )
	{
		lblTopRanking.text = rank.ToString();
	}
	
	private void SetBottomRank( int rank )
	{
		lblBottomRanking.text = rank.ToString();
	}
	
	private void NewRecordScore( int score )
	{
		lblScore.text = Util.GetCommaScore( score );
	}
	
	private void SetDescription( string text )
	{
		lblDesc.text = text;
	}
	
	/// <summary>
	/// The animation events call these to switch from the appear clip to the matching idle loop.
	/// </summary>
	private void EndRecordAni()
	{
		animation.Play( "UI_goRecordScore_idle_ani" );
		isPlayStartAni = false;
	}

	private void EndChangeRankingAni()
	{
		animation.Play( "UI_goChangeRanking_idle_ani" );
		isPlayStartAni = false;
	}
	
	/// <summary>
	/// Receives the events fired by the appear clips and ignores any other event kind.
	/// </summary>
	private void OnAnimationEvent( AniTrggerEvent eventKind )
	{
		if( eventKind == AniTrggerEvent.EndRecordAni )
		{
			EndRecordAni();
		}
		else if( eventKind == AniTrggerEvent.EndChangeRankingAni )
		{
			EndChangeRankingAni();
		}
	}

	// Button Events ---------------------------
	private void OnCloseClick( GameObject go )
	{
		// Ignored while another view sits above this panel.
		if( !uiMgr.IsTopView( viewType ) ) return;

		uiMgr.HidePanel( viewType );
	}
	
	private void OnShareClick( GameObject go )
	{
		if( !uiMgr.IsTopView( viewType ) ) return;

		SoundManager.instance.Play( Sound.btn_click );
		
		// Guest logins are sent to LineManager.LeadLineLogin instead of sharing.
		if( GameData.guestLogin )
		{
			LineManager.instance.LeadLineLogin();
		}
		else
		{
			if( state == State.NewRecord )
			{
				// Joins two text entries by key with a newline. A missing key adds nothing, so the
				// text may end up empty.
				string tlStr = string.Empty;
				if( GameData.textDatas.ContainsKey( "1100050" ) )
				{
					tlStr = GameData.textDatas["1100050"];
				}
				if( GameData.textDatas.ContainsKey( "1100037" ) )
				{
					tlStr = tlStr + "\n" + GameData.textDatas["1100037"];
				}
			
				PopupManager.instance.OpenPopup( "Normal", "YesNo", string.Empty, tlStr, string.Empty, SendTimeLineNow );
			}
			else if( state == State.ChangeRanking )
			{
				if( !string.IsNullOrEmpty( _friendUserId ) )
				{
					// The popup data packs the friend id and the message type, separated by |.
					string _dataStr = _friendUserId + "|" + SendMessageType.BoastScore;
					PopupManager.instance.OpenPopup( "SendMessage", "None", string.Empty, string.Empty, _dataStr, SendMessageNow );
				}
				
				// The panel hides right after asking for the popup, without waiting for
				// SendMessageNow's answer.
				uiMgr.HidePanel( viewType );
			}
		}
	}
	
	/// <summary>
	/// Only "yes" posts the record, with the current stage number and score. Any other answer
	/// closes the panel.
	/// </summary>
	private void SendTimeLineNow( string btnResult )
	{
		if( btnResult == "yes" )
		{
			uiMgr.OnBackScreen();
			
			Dictionary<string, string> valueDic = new Dictionary<string, string>();
			valueDic.Add( "STAGE", GameData.playStageNumber.ToString() );
			valueDic.Add( "SCORE", InGameData.GetScore().ToString() );
			
			LormevexServer.instance.SendTimeLine( (int)SEND_TYPE_TIMELINE.NewRecord, valueDic );
		}
		else
		{
			uiMgr.HidePanel( viewType );
		}
	}
	
	/// <summary>
	/// Only "yes" mails the friend the current stage and score. Any other answer closes the panel.
	/// </summary>
	private void SendMessageNow( string btnResult )
	{
		if( btnResult == "yes" )
		{
			uiMgr.OnBackScreen();
			
			int score = InGameData.GetScore();
			int stageNum = GameData.playStageNumber;
			
			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add( "STAGE", stageNum.ToString() );
			dic.Add( "SCORE", score.ToString() );
			
			LormevexServer.instance.SendSendMail( _friendUserId, (int)SEND_MESSAGE_TYPE.ChangeRanking, dic );
		}
		else
		{
			uiMgr.HidePanel( viewType );
		}
	}
}
