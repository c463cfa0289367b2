/*
 * Runs one animal character on screen. A coroutine state machine picks its behaviour from its
 * happiness level, Update walks the model along path nodes, and feeding fires skills on the board.
 * FSM starts the coroutine whose method name equals the current State value, and each state
 * coroutine loops until the state setter raises isNextState. States queue movement by filling
 * movePaths and setting _nextPathIdx and IsMove; Update then moves the transform and calls
 * NextPath or MoveComplete. InitCharacters depends on _charaMgr, which only Start assigns, so it
 * must run after Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Character : MonoBehaviour
{
	/// <summary>
	/// Added to a base sound id in EatFood and FailFood, and passed to the fever tutorial when the
	/// level reaches 3.
	/// </summary>
	public int charaTypeId;		// AnimalMapData.id
	/// <summary>
	/// Passed with the current state and a 0–99 roll to each SkillData lookup, so costume and state
	/// together choose skill strength.
	/// </summary>
	public int costumeId;
	
	private CharacterMgr _charaMgr;
	private GameMgr _gm;
	private TutorialMgr _tutorialMgr;
	
	#region State
	public enum State
	{
		Init = 0,
		PlayStart,
		GameEnd,
		Normal,
		Gloomy,
		GloomyMax,
		Happy,
		HappyMax,
		Fever,
		KnockDown,
		OnceAni,
	}

	private State _state;						/// State타입을 setter에서 isNextState에 값을 넣는 방식으로 관리
	private bool isNextState;					/// 다음 State로 넘어가는 플래그 함수 시작시 반드시 isNextState값 초기화(false)하는 코드 넣을것.
	
	/// <summary>
	/// The setter raises isNextState only on a real change. Assigning the current value does
	/// nothing, so the running state coroutine keeps going. Revival sets isNextState by hand to
	/// force a restart of the same state.
	/// </summary>
	public State state
	{
		get
		{
			return _state;
		}
		
		set
		{
			if (_state != value)
			{
				_state = value;
				isNextState = true;
			}
		}
	}
	#endregion
	
	private bool _isWantFood;					/// charaMgr에서 Want상태에 대한 Get/SetWant함수로 값을 셋
	
	/// <summary>
	/// GetStateByHappyLevel maps this value to a State. EatFood can push it to 4 for a moment
	/// before fever starts or before it is pulled back to 3.
	/// </summary>
	private int _happyLevel;								// 레벨에 따른 상태값 / -5 ~ 3
	
	public int happyLevel
	{
		get
		{
			return _happyLevel;
		}
		
		set
		{
			_happyLevel = value;
		}
	}
	
	private Transform _myTrans;							// 캐릭터 로컬 Transform
	public Transform mouthTrans;
	public Transform bubbleTrans;
	public Transform fxTrnas;
	
	private Vector3 _beginPos;							// 캐릭터 초기 위치 값
	private Quaternion _beginRot;
	
	private int _alignedIndex;								// 캐릭터 정렬 번호
	private bool _isMove;
	private float _moveSpeed = 0.7f;
	public CharaMoveType moveType;
	public List<Path> movePaths = new List<Path>();						// 캐릭터가 가지는 전체 이동 Path 값
	
	public int AlignedIndex
	{
		get
		{
			return _alignedIndex;
		}
	}
	
	public bool IsMove
	{
		get
		{
			return _isMove;
		}
		
		// Setting false releases the AlreadyUsePath flag on every queued node and empties
		// movePaths, so stopping also forgets the route. Setting true changes nothing but the
		// flag.
		set
		{
			_isMove = value;
			if (!_isMove)
			{
				for (int pathIdx = 0; pathIdx < movePaths.Count; pathIdx++)
				{
					movePaths [pathIdx].AlreadyUsePath = false;
				}
				movePaths.Clear ();
			}
		}
	}
	
	#region Path 변수
	private Path _currentPath;							// 캐릭터의 현재 위치
	private int _currentPathIdx;						// 
	private int _nextPathIdx;							// 다음 타겟 Path값
	
	public Path currentPath
	{
		get
		{
			return _currentPath;
		}
		
		// Moves the occupancy mark from the old node to the new one, so at most one node is marked
		// through this character. The value must not be null, because its IsOccypy is written
		// right away.
		set
		{
			if (_currentPath != null)
			{
				_currentPath.IsOccypy = false;
			}
			_currentPath = value;
			_currentPath.IsOccypy = true;
		}
	}
	#endregion
	
	#region 애니메이션 변수
	private GameObject _modelObj;
	public Animation modelAni;
	public CharacterAnimationInfo animationInfo;			// 애니메이션 정보 / 생성시 애니메이션 클립 넣어줌
	public CharacterFaceInfo faceInfo;							// 얼굴 정보 / 생성시 얼굴 텍스쳐 넣어줌
	private Dictionary<CharaEffectKind, CharacterEffect> _dicEffects = new Dictionary<CharaEffectKind, CharacterEffect>();

	private List<GameObject> _faceObjs = new List<GameObject>();
	private List<Material> _faceMaterials = new List<Material>();
	private CharaAnimationData _currAniData;				// 현재 애니메이션 정보 / 
	private CharaEffectData _currEffect;
	#endregion
	
	#region Fever
	private float _feverMoveSpeed = 3.0f;
	private float _feverAniSpeed = 3.0f;
	private bool _isFeverChara;
	private float _restMaxTime = 2.0f;
	private float _currentFeverGuage;
	private int _currentFeverCount;
	private bool _isFeverSuccess;
	private bool _isFeverEnd;
	
	private float _mainSpotLightSize = 4.0f;
	private float _commonSpotLightSize = 3.0f;
	private Color _mainSpotLightColor = new Color(0.92941177f, 0.6117647f, 1.0f, 0.5686275f);
	private Color _commonSpotLightColor = new Color(1.0f, 0.99215686f, 0.72156864f, 0.5686275f);
	private ParticleSystem _fx_spotlight;
	private GameObject _spotlight;
	
	public enum FeverState
	{
		MOVE = 0,
		READY = 1,
		BIG = 2,
		EATTING = 3,
		FAT = 4,
		REST = 5,
	}
	private FeverState _feverState;
	public FeverState feverState
	{
		get
		{
			return _feverState;
		}
		
		// Only a real change runs the side effects below. READY and MOVE have none. Fever() writes
		// _feverState directly to reset to MOVE without playing anything.
		set
		{
			if(_feverState != value)
			{
				_feverState = value;
				switch(_feverState)
				{
				case FeverState.READY:
					break;
					
				case FeverState.MOVE:
					break;
					
				case FeverState.EATTING:
					_charaMgr.feverBubble.HideBubble();
					
					PlayAnimation(AnimationKind.EATTING);
					break;
					
				case FeverState.FAT:
					PlayAnimation(AnimationKind.FAT);
					break;
					
				case FeverState.REST:
					// Restarts the shared timer so the REST loop in Fever counts _restMaxTime (2
					// s) from zero.
					_timer = 0.0f;
					
					PlayAnimation(AnimationKind.REST);
					_charaMgr.DropBox();
					break;
				}
			}
		}
	}
	#endregion
	
	#region Gloomy
	private float _gMoveSpeed = 0.8f;
	
	public enum GloomyState
	{
		Enter = 0,
		Idle,	
		Move,
		WantFood,
	}
	public GloomyState gloomyState;
	#endregion
	
	#region Happy
	private float _hMoveSpeed = 1.2f;
	
	public enum HappyState
	{
		Enter = 0,
		Idle,
		Move,
		WantFood,
	}
	public HappyState happyState;
	
	public enum HappyMaxState
	{
		Idle = 0,
		WantFood,
	}
	private HappyMaxState happyMaxState;
	#endregion
	
	#region Game End
	public bool IsCompleteGameEnd;
	private float _isClearAnimationTime = 2.5f;
	private bool _skillAnimation;
	#endregion
	
	#region Normal
	private float _idleTime = 10.0f;
	
	private float _randomTime;
	
	private float _nMoveSpeed = 1.2f;
	
	public enum NormalState
	{
		Enter = 0,
		Idle,
		Move,
		Random,
		WantFood,
	}
	public NormalState normalState;
	#endregion
	
	private float _timer;							// 각 FSM State 루프안에서 사용할 타이머 값
	
	#region 스킬 관련
	public CharaSkillKind skillKind;
	private SkillData _skillData;
	#endregion
	
	/// <summary>
	/// 캐릭터 초기화 함수.
	/// </summary>
	void Awake ()
	{
		// Awake runs before Start, so _modelObj and modelAni are ready for InitFaceObject and
		// InitAnimations. Each FindChild name must exist under this object, or the chained call
		// throws.
		_gm = GameMgr.instance;
		
		_myTrans = transform;
		fxTrnas = transform.FindChild ("fxTrans");
		
		_modelObj = transform.FindChild ("model").gameObject;
		modelAni = _modelObj.animation;
		
		_fx_spotlight = transform.FindChild("fx_spotlight").GetComponent<ParticleSystem>();
		_spotlight = transform.FindChild("Spotlight").gameObject;
		// Both spotlight parts start hidden. Only OnSportLight shows them, when fever begins.
		_fx_spotlight.gameObject.SetActive(false);
		_spotlight.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// 클래스 변수 초기화 및 할당 / 오브젝트 Deactivate된 다음 다시 Activate될 때는 호출되지 않음.
	/// </summary>
	void Start ()
	{
		// Order matters. InitAnimations ends by playing IDLE, and PlayAnimation writes
		// _faceMaterials[0] and may play an effect from _dicEffects, so faces and effects must
		// exist first.
		_charaMgr = _gm.charaMgr;
		_tutorialMgr = TutorialMgr.instance;
		
		InitFaceObject();
		
		InitEffects ();
		
		InitAnimations ();
	}
	
	/// <summary>
	/// 애니메이션 데이터에서 EffectData가 포함된 경우 Effect를 생성함.
	/// </summary>
	private void InitEffects ()
	{
		// Builds one effect instance per CharaEffectKind, shared by all animations that use that
		// kind. NONE is skipped and repeated kinds are added once, so the dictionary has no
		// duplicate keys.
		for (int aniIdx = 0; aniIdx < animationInfo.animationDatas.Count; aniIdx++)
		{
			CharaAnimationData aniData = animationInfo.animationDatas [aniIdx];
			
			for (int effectIdx = 0; effectIdx < aniData.effectDatas.Count; effectIdx++)
			{
				if (aniData.effectDatas [effectIdx].kind != CharaEffectKind.NONE && !_dicEffects.ContainsKey (aniData.effectDatas [effectIdx].kind))
				{
					// dicEffectPrefabs must hold a prefab for every kind listed in the animation
					// data, or this lookup throws.
					GameObject effectObj = Util.CreateGameObject (fxTrnas.gameObject, _charaMgr.dicEffectPrefabs [aniData.effectDatas [effectIdx].kind]);
					// Going through a Vector2 drops z, so the local position is written back as
					// (offset.x, offset.y, 0).
					Vector2 pos = effectObj.transform.localPosition;
					pos.x = aniData.effectDatas [effectIdx].offset.x;
					pos.y = aniData.effectDatas [effectIdx].offset.y;
					effectObj.transform.localPosition = pos;

					CharacterEffect characterEffect = effectObj.GetComponent<CharacterEffect> ();
					// Stopped at creation so it stays idle until PlayEffect starts it.
					characterEffect.Stop ();

					_dicEffects.Add (aniData.effectDatas [effectIdx].kind, characterEffect);
				}
			}
		}
	}
	
	/// <summary>
	/// 애니메이션 데이터에 애니메이션 클립이 할당되어 있지 않는 경우 Animation 클립 이름으로 클립을 찾아서 할당함.
	/// </summary>
	private void InitAnimations ()
	{
		for (int aniIdx = 0; aniIdx < animationInfo.animationDatas.Count; aniIdx++)
		{
			CharaAnimationData aniData = animationInfo.animationDatas [aniIdx];
			
			// Clips set in the data are kept. Missing ones are found by animationName on the
			// model's Animation component.
			if (aniData.animationClip == null)
			{
				aniData.animationClip = GetAnimatinoClip (aniData.animationName);
			}
		}

		PlayAnimation (AnimationKind.IDLE);
	}
	
	/// <summary>
	/// 캐릭터 정렬값으로 시작 위치에 마추고, 시작을 기다림.
	/// </summary>
	/// <param name="alignedIndex">Aligned index.</param>
	public void InitCharacters (int alignedIndex)
	{
		// Written to the field, not the property, so isNextState is not raised before FSM starts.
		// FSM therefore first runs the Normal coroutine until its first yield. The state = Init
		// assignment at the end then changes the value and ends it.
		_state = State.Normal;
		
		if(_skillData == null)
			_skillData = SkillData.instance;
		
		_alignedIndex = alignedIndex;
		
		// Each aligned index has its own start node. The character is placed on it, and that node
		// is marked occupied through currentPath.
		Path beginPath = _charaMgr.paths.InitPositionPath (_alignedIndex);
		
		_happyLevel = 0;
	
		transform.position = beginPath.position;
		// Faces 180° about Y. Update turns back toward this rotation whenever the character is not
		// moving.
		_beginRot = Quaternion.Euler(new Vector3(0f, 180f, 0f));
		transform.localRotation = _beginRot;

		_beginPos = transform.position;
		currentPath = beginPath;
		
		// IDLE is replayed and movement stopped only when another animation is current. If IDLE is
		// already playing, any queued movePaths are left as they are.
		if(!IsCurrentAnimation(AnimationKind.IDLE))
		{
			PlayAnimation (AnimationKind.IDLE);
			IsMove = false;
		}

		// Stops every coroutine on this component, including an earlier FSM and its state
		// coroutine, so re-initialising never leaves two state loops running.
		StopAllCoroutines ();
		StartCoroutine (FSM());
		
		state = State.Init;
		
	}
	
	/// <summary>
	/// 캐릭터 모델안에 있는 얼굴 오브젝트 정보들을 가져옴 / 얼굴 오브젝트는 [접두사]_[이름]_[suffix]로 사용하며, [접두사]는 Face 가 되어야하고, 
	/// [이름]은 공백이어도 괜찮음 / [suffix] 번호가 높을 경우 _faceObjs 리스트의 뒤에 저장됨.
	/// ex> Face_face1 / Face_face2 뎅 
	/// </summary>
	void InitFaceObject ()
	{
		// Collects the model's direct children whose name contains "Face_", in hierarchy order.
		// Reading renderer.material gives each face its own material instance, so retexturing one
		// character leaves others alone.
		_faceObjs.Clear ();
		_faceMaterials.Clear ();
		
		for (int ii = 0; ii < _modelObj.transform.childCount; ii++)
		{
			Transform childObj = _modelObj.transform.GetChild (ii);
			if (childObj.name.Contains ("Face_"))
			{
				_faceObjs.Add (childObj.gameObject);
				_faceMaterials.Add (childObj.gameObject.renderer.material);
			}
		}
		
	}
	
	/// <summary>
	/// FSM 루프내에서 _timer를 사용하므로 다음 상태로 넘어가기 전에 해당 함수를 이용하여 타이머를 초기화 시켜주어야 함.
	/// </summary>
	public void ClearTimer ()
	{
		_timer = 0.0f;
	}
	
	/// <summary>
	/// Returns a fixed placeholder text until the first PlayAnimation call.
	/// </summary>
	public string GetCuuretnAniName ()
	{
		if (_currAniData != null)
			return _currAniData.animationName;
		
		return "Animation Empty";
	}
	
	#region 애니메이션 사용 함수
	/// <summary>
	/// 애니메이션 재생 / 파라미터로 애니메이션 종류를 
	/// </summary>
	/// <param name="kind">Kind.</param>
	private void PlayAnimation (AnimationKind kind)
	{
		// Stops the previous effect first, so effects never stack. animationDatas is indexed by
		// (int)kind, so the list order must match the AnimationKind order.
		StopEffect ();
		
		CharaAnimationData aniData = animationInfo.animationDatas [(int)kind];
		
		_currAniData = aniData;
		
		modelAni.Play (aniData.animationName);
		
		int faceIndex = 0;
		
		if (aniData.faceOutType == FaceOutType.ONE)
		{
			faceIndex = 0;
		}
		else if (aniData.faceOutType == FaceOutType.RANDOM)
		{
			// Integer Range excludes the upper bound, so any listed face id can be picked and the
			// index stays in range.
			faceIndex = UnityEngine.Random.Range (0, aniData.faceDataIds.Count);
		}
		else if (aniData.faceOutType == FaceOutType.HAPPY_LEVEL)
		{
			// HAPPY_LEVEL picks a face by mood. For example, level -3 gives face 0, level 0 gives
			// face 1 and level 2 gives face 2. Such data needs at least three faceDataIds.
			if (happyLevel < -1)
			{
				faceIndex = 0;
			}
			else if (happyLevel > 1)
			{
				faceIndex = 2;
			}
			else
			{
				faceIndex = 1;
			}
		}
		
		CharaFaceData face = faceInfo.faceDatas [aniData.faceDataIds [faceIndex]];
		
		// Only the first collected face object is shown and retextured, whatever the face index.
		_faceObjs [0].SetActive (true);
		_faceMaterials [0].mainTexture = face.texFace;
	
		PlayEffect ();
	}
	
	/// <summary>
	/// 현재 애니메이션이 파라미터의 애니메이션 종류인지 확인
	/// </summary>
	/// <returns><c>true</c>, if current animation was ised, <c>false</c> otherwise.</returns>
	/// <param name="kind">Kind.</param>
	private bool IsCurrentAnimation (AnimationKind kind)
	{
		// Compares the kind stored in the current data, not the playing clip name. It is false
		// before the first PlayAnimation.
		if (_currAniData == null || _currAniData.kind != kind)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// 현재 애니메이션 클립 길이를 출력함.
	/// </summary>
	/// <returns>The animation duration.</returns>
	/// <param name="kind">Kind.</param>
	private float GetAnimationDuration (AnimationKind kind)
	{
		CharaAnimationData aniData = animationInfo.animationDatas [(int)kind];
		// Uses the speed from the data, not the runtime AnimationState speed. A 2 s clip with
		// aniSpeed 0.5 gives 4 s.
		return aniData.animationClip.length / aniData.aniSpeed;
	}
	
	/// <summary>
	/// 파라미터로 들어온 애니메이션의 플레이 속도를 조절함.
	/// </summary>
	/// <param name="kind">Kind.</param>
	/// <param name="speed">Speed.</param>
	private void SetAnimationSpeed (AnimationKind kind, float speed)
	{
		string aniName = animationInfo.animationDatas [(int)kind].animationName;
		// The speed stays on that AnimationState until set again. EndFeverMode resets the fever
		// speeds to 1.
		modelAni [aniName].speed = speed;
	}
	
	/// <summary>
	/// 현재 소유하고 있는 캐릭터의 애니메이션 데이터의 애니메이션 속도를 조절함.
	/// </summary>
	/// <param name="speed">Speed.</param>
	private void SetCurrentAnimationSpeed (float speed)
	{
		modelAni [_currAniData.animationName].speed = speed;
	}
	
	/// <summary>
	/// 현재 캐릭터가 플레이중인 애니메이션의 경과시간을 출력함.
	/// </summary>
	/// <returns>The current animation time.</returns>
	private float GetCurrentAnimationTime ()
	{
		string aniName = _currAniData.animationName;
		// Normalised progress: 0 at the start and about 1 at the end for a single play. With a
		// negative speed the value falls back toward 0.
		return modelAni [aniName].time / modelAni [aniName].length;
	}
	#endregion
	
	/// <summary>
	/// 캐릭터 애니메이션 중 애니메이션의 이름으로 클립을 찾의 리턴
	/// </summary>
	/// <returns>The animatino clip.</returns>
	/// <param name="aniName">Ani name.</param>
	public AnimationClip GetAnimatinoClip (string aniName)
	{
		if (modelAni == null)
		{
			// Falls back to finding the model child when Awake has not yet filled modelAni.
			modelAni = transform.FindChild ("model").animation;
		}
		return modelAni.GetClip (aniName);
	}
	
	#region 이펙트 사용 함수
	/// <summary>
	/// 현재 캐릭터의 상태에 따른 인덱스값을 리턴함. 인덱스값은 Animation.effectDatas 의 인덱스값임.
	/// </summary>
	/// <returns>The effect index.</returns>
	public int GetEffectIndex ()
	{
		// 대기중인 상태이고,
		if (_currAniData.kind == AnimationKind.IDLE)
		{
			// 캐릭터 스테이트가 일반 상태이면 
			if (_state == State.Normal)
			{
				return -1;	// 없음
			}
			else if (_state == State.Gloomy)	// 침울한 상태이면 이펙트는 0
			{
				return 0;	
			}
			else if (_state == State.Happy)		// 행복한 상태이면 이펙트는 1
			{
				return 1;	
			}
			
			return -1;
		}
		// 애니메이션 실행시 0번틴덱스를 사용
		return 0;
	}
	public void PlayEffect ()
	{
		// The index is -1 when the animation has effects but the current state wants none.
		// _currEffect then keeps the last effect played.
		if (_currAniData != null && _currAniData.IsContainEffect ())
		{
			int index = GetEffectIndex ();	// 현재 캐릭터의 상태에 따른 인덱스값 획득
			
			if (index != -1)					// 이펙트는 있지만, 캐릭터 상태에 따라 없을 수 있음
			{
				_currEffect = _currAniData.effectDatas [index];	// 현재 애니메이션 데이터의 이펙트 열에 해당 값 가져옴
				_dicEffects [_currEffect.kind].Play ();			// 이펙트 사용
			}
		}
	}
	public void StopEffect ()
	{
		// _currEffect is never cleared, so each later PlayAnimation stops the last played effect
		// kind again.
		if (_currEffect != null)
		{
			_dicEffects [_currEffect.kind].Stop ();
		}
	}
	public void DebugPrintAnimationState ()
	{
	}
	#endregion
	
	#region 상태 변화 이벤트
	public void Continue ()
	{
		// Sends the character back to whatever state its happiness level implies.
		state = GetStateByHappyLevel ();
	}
	
	private State GetStateByHappyLevel ()
	{
		// Fever mode on the manager overrides every level.
		if(_charaMgr.IsFeverMode)
		{
			return State.Fever;
		}
		
		// Also resets the matching sub-state to Enter as a side effect. For example, level -3 sets
		// gloomyState Enter and returns Gloomy. Level 4, or any level outside -5..3, returns
		// Normal.
		if (_happyLevel == -5)
		{
			return State.KnockDown;
		}
		else  if (_happyLevel == -4)
		{
			return State.GloomyMax;
			
		}
		else if (_happyLevel >= -3 && _happyLevel <= -2)
		{
			gloomyState = GloomyState.Enter;
			return State.Gloomy;
			
		}
		else if (_happyLevel >= -1 && _happyLevel <= 1)
		{
			normalState = NormalState.Enter;
			return State.Normal;
			
		}
		else if (_happyLevel == 2)
		{
			happyState = HappyState.Enter;
			return State.Happy;
			
		}
		else if(_happyLevel == 3)
		{
			// The fever tutorial is called each time level 3 is evaluated here.
			TutorialMgr.instance.FeverTutorial(1, charaTypeId);
			return State.HappyMax;
		}
		
		return State.Normal;
	}
	
	public void SetWantFood (bool isWantFood)
	{
		// Turning the want on switches the current state's sub-state so the state loop walks to
		// the food spot next frame. In HappyMax, stopping movement makes the HappyMax loop build a
		// new route from the WantFood path set.
		_isWantFood = isWantFood;
		if (_isWantFood)
		{
			if(state == State.Normal)
			{
				normalState = NormalState.WantFood;
			}
			else if(state == State.Happy)
			{
				happyState = HappyState.WantFood;
			}
			else if(state == State.Gloomy)
			{
				gloomyState = GloomyState.WantFood;
			}
			else if(state == State.HappyMax)
			{
				happyMaxState = HappyMaxState.WantFood;
				
				IsMove = false;
			}
		}
		else
		{
			// Turning the want off affects only HappyMax. Other states keep their WantFood
			// sub-state until the state changes.
			if(state == State.HappyMax)
			{
				happyMaxState = HappyMaxState.Idle;

				IsMove = false;
			}
		}
	}
	
	public void Revival ()
	{
		// Lifts any negative level to 0. For example, a KnockDown character at -5 comes back as
		// Normal.
		if (_happyLevel < 0)
		{
			_happyLevel = 0;
		}
		
		if(!_isWantFood && !_isFeverChara)
		{
			// Forced so the running coroutine ends even when the new state equals the old one. FSM
			// then restarts it and its Enter logic runs again.
			isNextState = true;
			state = GetStateByHappyLevel ();		
		}
		
	}
	
	public void EatFood ()
	{	
		// Level and skill change only when food was wanted. The one-shot animation below always
		// plays.
		if (_isWantFood)
		{
			_happyLevel++;
			// Capped at 4. Reaching 4 starts fever mode if the stage allows it; otherwise the
			// level falls back to 3. For example, a level-3 character eats, goes to 4, then fever
			// starts or the level returns to 3.
			if (_happyLevel > 4)
				_happyLevel = 4;
			
			// 피버 상태가 되었나?
			if (_happyLevel >= 4)
			{
				if(_tutorialMgr.IsFeverUnLockStage())
				{				
					TutorialMgr.instance.FeverTutorial(2, 0);
					_charaMgr.StartFeverMode (this);
				}else{
					_happyLevel = 3;	
				}
			}
			
			// Runs while state still holds the pre-meal state, so the skill tables see the mood
			// before this meal.
			UseSkill();
			TutorialMgr.instance.FeverTutorial(0, 0);
			SoundManager.instance.Play((Sound)(400038 + charaTypeId));
		}
		
		// Stores entry 11 so OnceAni replays its kind. If the character is already in OnceAni, the
		// setter sees no change and the running OnceAni keeps its old wait.
		_currAniData = animationInfo.animationDatas [11];
		state = State.OnceAni;		
	}
	
	public void FailFood ()
	{
		if (_isWantFood)
		{
			// No lower clamp. Each wanted-but-failed meal lowers the level by one, and at -5 the
			// next state is KnockDown.
			_happyLevel--;
			TutorialMgr.instance.FeverTutorial(5, 0);
			SoundManager.instance.Play((Sound)(400044 + charaTypeId));
		}
		
		// Stores entry 7 for OnceAni to play, the same way EatFood stores entry 11.
		_currAniData = animationInfo.animationDatas [7];
		state = State.OnceAni;		
	}
	
	#endregion
	
	/// <summary>
	/// 기본 루프 FSM 쓰레드 이터레이터 리스트를 이용해 함수 계층구조로 진행되는 FSM 구현
	/// </summary>
	/// <returns>The SM.</returns>
	IEnumerator FSM ()
	{
		// Starts a coroutine by method name, so every State value needs a same-named IEnumerator
		// method here. Yielding on it waits until that state's loop ends, then _state is read
		// again.
		while (true)
		{
			yield return StartCoroutine (_state.ToString ());
		}
	}
	
	/// <summary>
	/// 캐릭터 배치위치 관리용 함수 / HappyMax / GloomyMax 에서만 사용, 이외의 상태에서 XZ포지션 변화는 FSM State를 이용하여 패턴잡아주면 됨.
	/// </summary>
	void Update ()
	{
		// Movement pauses entirely while loading, during the start phase and in event mode.
		if(_gm.playState == PLAY_STATE.LOADING
			|| _gm.playState == PLAY_STATE.START)
		{
			return;
		}
		
		if(_gm.IsEventMode())
		{
			return;
		}
		
		#region 경로 찾아서 움직이는 동작		
		if (IsMove)
		{
			// Move walks the queued nodes once in order. Each frame it turns toward the target at
			// a blend rate of 7 per second and steps at _moveSpeed. At 0.7 units/s and 60 fps that
			// is about 0.012 per frame, well inside the 0.05 arrival radius.
			if(moveType == CharaMoveType.Move)
			{
				Vector3 targetPosition = movePaths [_nextPathIdx].position;
				
                Vector3 targetDir = targetPosition - _myTrans.position;
                Quaternion targetRotation = Quaternion.LookRotation(targetDir);
                _myTrans.rotation = Quaternion.Lerp(transform.localRotation, targetRotation, Time.deltaTime * 7f);
				Vector3 nextPosition = Vector3.MoveTowards (_myTrans.position, targetPosition, _moveSpeed * Time.deltaTime);
				_myTrans.position = nextPosition;
				
				if (Vector3.Distance (_myTrans.position, targetPosition) < 0.05f)
				{
					if(movePaths.Count == 0)
					{
						MoveComplete();
					}else{
						NextPath ();
					}
				}
				
			}
			else
			{
				// The looping types (clockwise and counter-clockwise) stop only when _nextPathIdx
				// is -1. Otherwise NextPath wraps around, so the route repeats until something
				// sets IsMove false.
				if(_nextPathIdx == -1)
				{
					MoveComplete();
				}
				else
				{				
					Vector3 targetPosition = movePaths [_nextPathIdx].position;
					
	                Vector3 targetDir = targetPosition - _myTrans.position;
	                Quaternion targetRotation = Quaternion.LookRotation(targetDir);
	                _myTrans.rotation = Quaternion.Lerp(transform.localRotation, targetRotation, Time.deltaTime * 7f);
					Vector3 nextPosition = Vector3.MoveTowards (_myTrans.position, targetPosition, _moveSpeed * Time.deltaTime);
					_myTrans.position = nextPosition;
					
					if (Vector3.Distance (_myTrans.position, targetPosition) < 0.05f)
					{
						NextPath ();
					}
				}
			}
		}else{
			// While standing, the character turns smoothly back to the 180° facing from
			// InitCharacters.
			transform.localRotation = Quaternion.Lerp(transform.localRotation, _beginRot, Time.deltaTime * 7f);
		}
		#endregion	
	}
	
	public bool IsCorrectPath (CharaPath path)
	{
		// NORMAL checks the home spot. START, GAMEOVER and GAMEWIN_CLEAR check the start spot.
		// GAMEWIN_RUN compares the queued route node by node, by reference, with a freshly fetched
		// run route. Any other value counts as correct.
		switch(path)
		{
		case CharaPath.NORMAL:
			if(currentPath == _charaMgr.paths.GetNormalPath(_alignedIndex)) 
				return true;
			return false;
			
		case CharaPath.START:
		case CharaPath.GAMEOVER:
		case CharaPath.GAMEWIN_CLEAR:
			if(currentPath == _charaMgr.paths.InitPositionPath(_alignedIndex)) 
				return true;
			return false;
			
		case CharaPath.GAMEWIN_RUN:
			if(movePaths == null || movePaths.Count == 0)
				return false;
				
			List<Path> runPaths = _charaMgr.paths.GetWinHappyRunPaths(_alignedIndex);
			if(runPaths.Count != movePaths.Count)
				return false;
				
			for(int i=0; i<runPaths.Count; i++)
			{
				if(movePaths[i] != runPaths[i])
					return false;
			}
			
			return true;
		}
			
		return true;
	}
	
	public int GetNextPathIndex ()
	{
		return _nextPathIdx;
	}
	
	
	void NextPath ()
	{
		// Commits arrival: the reached node becomes currentPath, which moves the occupancy mark.
		_currentPathIdx = _nextPathIdx;
		currentPath = movePaths [_nextPathIdx];
		
		if(moveType == CharaMoveType.Move)
		{
			// In Move mode, passing the last node ends the walk.
			_nextPathIdx = _currentPathIdx + 1;
			if (_nextPathIdx >= movePaths.Count)
			{
				MoveComplete ();
			}
		}else{
			// Looping modes wrap. With 4 nodes, index 3 leads to 0.
			_nextPathIdx = (_currentPathIdx + 1) % movePaths.Count;
		}
	}

	private void DontFindNextPath()
	{
		// -1 is the stop signal that Update's looping branch checks.
		_nextPathIdx = -1;
		IsMove = false;
	}
	
	/// <summary>
	/// Wants the food path.
	/// </summary>
	void GenerateWantFoodPath ()
	{
		// Callers set the speed and walk animation after this call.
		movePaths = _charaMgr.GetWantFoodPathList (_alignedIndex);
		_nextPathIdx = 0;
		moveType = CharaMoveType.Move;
		
		IsMove = true;
	}
	
	void MoveComplete ()
	{
		// Ends on the last node. That node's AlreadyUsePath is released before the list is
		// cleared, because the IsMove setter below can only release nodes still in the list.
		currentPath = movePaths [movePaths.Count - 1];
		currentPath.AlreadyUsePath = false;
		
		movePaths.Clear ();
		
		PlayAnimation (AnimationKind.IDLE);

		IsMove = false;	
		
	}
	
	void SetMoveCharacter () 
	{
		// Replaces any leftover route with a single node to the home spot. Speed, walk animation
		// and sub-state are set only for Normal, Gloomy and Happy.
		moveType = CharaMoveType.Move;
		movePaths.Clear();
		movePaths.Add(_charaMgr.GetNormalPath(_alignedIndex));
		IsMove = true;
		_nextPathIdx = 0;
		
		if (state == State.Normal)
		{
			_moveSpeed = _nMoveSpeed;
			PlayAnimation (AnimationKind.WALK);
			normalState = NormalState.Move;
		}
		else if(state == State.Gloomy)
		{
			_moveSpeed = _gMoveSpeed;		// 침울 캐릭터 속도 0.8
			PlayAnimation (AnimationKind.GLOOMY_WALK);
			gloomyState = GloomyState.Move;
		}
		else if (state == State.Happy)
		{
			_moveSpeed = _hMoveSpeed;		// 행복 캐릭터 속도 1.2
			PlayAnimation (AnimationKind.HAPPY_WALK);
			happyState = HappyState.Move;
		}
	}
	
	public bool CanMoveState ()
	{
		// True only for the Idle sub-states of Normal, Happy and Gloomy.
		bool move = false;
		
		if(state == State.Normal && normalState == NormalState.Idle)
		{
			move = true;	
		}
		else if(state == State.Happy && happyState == HappyState.Idle)
		{
			move = true;	
		}
		else if(state == State.Gloomy && gloomyState == GloomyState.Idle)
		{
			move = true;	
		}
		
		return move;
	}
	
	public bool IsTurnReady ()
	{
		// Like CanMoveState, but also true for HappyMax Idle and for GloomyMax once GLOOMY_MAX is
		// playing.
		if (state == State.Normal && normalState == NormalState.Idle)
		{
			return true;
		}
		else if (state == State.Happy && happyState == HappyState.Idle)
		{
			return true;
		}
		else if (state == State.Gloomy && gloomyState == GloomyState.Idle)
		{
			return true;
		}
		else if (state == State.HappyMax && happyMaxState == HappyMaxState.Idle)
		{
			return true;
		}
		else if (state == State.GloomyMax && IsCurrentAnimation(AnimationKind.GLOOMY_MAX))
		{
			return true;
		}
		
		return false;
	}
	
	
	#region Fever State
	private void InitFeverValues()
	{
		_isFeverSuccess = false;
		_isFeverEnd = false;

		_currentFeverCount = 0;
		_currentFeverGuage = 0;
	}
	
	public void FeverEatFood()
	{
		// Float division. For example, 3 meals with a required count of 10 gives 0.3. The required
		// count is truncated to int first.
		_currentFeverCount += 1;
		_currentFeverGuage = (float)_currentFeverCount / (int)LevelData.instance.fever_eat_count;
		
		// BIG plays at 4× speed. UpdateFeverEat reverses it at 80% progress.
		PlayAnimation(AnimationKind.BIG);
		SetCurrentAnimationSpeed(4.0f);
	}
	
	IEnumerator Fever ()
	{
		// Every character walks to its fever spot at speed 3 with HAPPY_WALK at 3× speed. Only the
		// manager's feverCharacter runs the eating sequence; the others dance on arrival.
		isNextState = false;
		
		movePaths.Clear ();
		movePaths.Add(_charaMgr.GetFeaverPath(_alignedIndex));
		_nextPathIdx = 0;
		IsMove = true;
		moveType = CharaMoveType.Move;
		
		_moveSpeed = _feverMoveSpeed;
		PlayAnimation (AnimationKind.HAPPY_WALK);
		SetCurrentAnimationSpeed(_feverAniSpeed);
		
		if(_charaMgr.feverCharacter == this)
		{
			_timer = 0.0f;
			_isFeverChara = true;
			InitFeverValues();
		}
		
		OnSportLight();
		
		// Written directly so the reset to MOVE skips the setter's side effects.
		_feverState = FeverState.MOVE;
		while (!isNextState)
		{
			if(_isFeverChara)
			{
				switch(feverState)
				{
				case FeverState.MOVE:
					_timer += Time.deltaTime;
					// Arrival is seen when NextPath has set currentPath to the fever node. BIG
					// then waits for meals.
					if(currentPath == _charaMgr.GetFeaverPath(_alignedIndex))
					{
						PlayAnimation(AnimationKind.IDLE);
						feverState = FeverState.BIG;
					}
					break;
				case FeverState.BIG:
					// After success, each step waits for its animation to end: BIG, then EATTING,
					// then FAT, then REST.
					if(_isFeverSuccess)
					{
						// 성공
						if(!modelAni.isPlaying)
						{
							feverState = FeverState.EATTING;		
						}
					}else{
						UpdateFeverEat();		
					}
					break;
				case FeverState.EATTING:
					if(!modelAni.isPlaying)
					{
						feverState = FeverState.FAT;
					}
					break;
				case FeverState.FAT:
					if(!modelAni.isPlaying)
					{
						transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
						_timer = 0.0f;
						feverState = FeverState.REST;
					}
					break;
				case FeverState.REST:
					_timer += Time.deltaTime;
					// After 2 s of rest the end flag is raised. IsEndFeverMode reports it, and
					// EndFeverMode clears the fever.
					if(_timer >= _restMaxTime)
					{
						_isFeverEnd = true;
					}
					break;
				}
			}
			else
			{
				if(feverState == FeverState.MOVE)
				{
					if(currentPath == _charaMgr.GetFeaverPath(_alignedIndex))
					{
						PlayAnimation(AnimationKind.DANCE);
					}
				}
			}
			yield return new WaitForEndOfFrame ();
		}		
	}
	
	public float GetFeverGuage()
	{
		return _currentFeverGuage;	
	}
	
	public void UpdateFeverEat()
	{
		// While BIG is past 80% the playback runs backwards at -4. When playback stops, IDLE
		// plays. A full gauge marks success.
		float t = GetCurrentAnimationTime();
		
		if(t >= 0.8f && IsCurrentAnimation(AnimationKind.BIG))
		{
			SetCurrentAnimationSpeed(-4.0f);
		}
		else if(!modelAni.isPlaying)
		{
			PlayAnimation(AnimationKind.IDLE);			
		}
		
		if(_currentFeverGuage >= 1.0f)
		{
			_isFeverSuccess = true;
		}
	}
	
	public bool IsSuccessFever()
	{
		return _isFeverSuccess;
	}
	
	public bool IsEndFeverMode()
	{
		return _isFeverEnd;
	}
	
	public void EndFeverMode(bool isSuccess)
	{
		// The fever character returns to level 0 and Normal. Other characters lose only positive
		// levels on success and then take their level's state. That check returns Fever again if
		// the manager still reports fever mode.
		if(_isFeverChara)
		{
			_isFeverChara = false;
			InitFeverValues();
			
			_happyLevel = 0;
			state = State.Normal;
			PlayAnimation(AnimationKind.IDLE);
		}
		else
		{
			if(isSuccess && _happyLevel > 0)
			{
				_happyLevel = 0;
			}
			state = GetStateByHappyLevel ();
		}
		
		// Undoes the fever speed changes on the current clip and on both happy clips.
		SetCurrentAnimationSpeed(1.0f);
		SetAnimationSpeed(AnimationKind.HAPPY_WALK, 1.0f);
		SetAnimationSpeed(AnimationKind.HAPPY_MAX, 1.0f);
	}
	public void OnSportLight()
	{
		_fx_spotlight.gameObject.SetActive(true);
		// The fever character gets the larger main light; the others get the common one. Setting
		// time to 0 restarts the particle effect from the start.
		if(_isFeverChara)
		{
			_fx_spotlight.startSize = _mainSpotLightSize;
			_fx_spotlight.startColor = _mainSpotLightColor;
		}else{
			_fx_spotlight.startSize = _commonSpotLightSize;
			_fx_spotlight.startColor = _commonSpotLightColor;		
		}
		
		_fx_spotlight.time = 0f;
		_fx_spotlight.Play();
		_spotlight.SetActive(true);
	}
	
	public void OffSprotLight()
	{
		_fx_spotlight.gameObject.SetActive(false);
		_spotlight.SetActive(false);
	}
	
	#endregion
	

	IEnumerator Gloomy ()
	{
		isNextState = false;
		GloomyEnter ();
		// The timer counts up through the whole stay. Enter is not handled here, so an Enter
		// sub-state set by GetStateByHappyLevel is acted on only by GloomyEnter at coroutine
		// start.
		while (!isNextState)
		{
			_timer += Time.deltaTime;
			if (gloomyState == GloomyState.WantFood)
			{
				GloomyWantFood ();
			}
			else if (gloomyState == GloomyState.Idle)
			{
				GloomyIdle ();
			}
			else if (gloomyState == GloomyState.Move)
			{
				GloomyMove ();
			}
			yield return new WaitForEndOfFrame ();
		}
		
	}
	
	void GloomyEnter ()
	{	
		// A leftover route is replaced by a walk to the home spot. Otherwise the character idles
		// at once.
		if(movePaths.Count > 0)
		{
			SetMoveCharacter ();	
		}
		else
		{
			IsMove = false;
			PlayAnimation (AnimationKind.IDLE);
			gloomyState = GloomyState.Idle;
			_timer = 0.0f;
		}
	}
	
	void GloomyWantFood ()
	{
		// Starts the walk only while stopped and away from the food spot, so the route is not
		// rebuilt every frame. Once there, the character stays.
		if (!IsMove && currentPath != _charaMgr.GetWantFoodPath (_alignedIndex))
		{
			GenerateWantFoodPath ();
			
			_moveSpeed = _gMoveSpeed;
			if (!IsCurrentAnimation (AnimationKind.GLOOMY_WALK))
			{
				PlayAnimation (AnimationKind.GLOOMY_WALK);
			}
		}
	}
	
	void GloomyIdle ()
	{
		// Idle means standing at home. When displaced, it walks back and waits in Move until
		// Update clears IsMove.
		if (currentPath != _charaMgr.paths.GetNormalPath(_alignedIndex))
		{
			movePaths.Clear ();
			movePaths.Add (_charaMgr.GetNormalPath (_alignedIndex));				// 제자리 찾기		
			IsMove = true;
			_nextPathIdx = 0;
			moveType = CharaMoveType.Move;
			gloomyState = GloomyState.Move;
			
			_moveSpeed = _gMoveSpeed;
			PlayAnimation (AnimationKind.GLOOMY_WALK);
		}
		else
		{
			if (!IsCurrentAnimation (AnimationKind.IDLE))
			{
				PlayAnimation (AnimationKind.IDLE);
			}
		}
	}
	
	void GloomyMove ()
	{
		if (!IsMove)
		{
			gloomyState = GloomyState.Idle;
		}
	}
	
	IEnumerator GloomyMax ()
	{
		isNextState = false;
		
		while (!isNextState)
		{
			_timer += Time.deltaTime;
			
			// Walks to this index's GloomyMax spot, then plays GLOOMY_MAX once there. No speed is
			// set, so the last _moveSpeed is kept.
			if (!IsMove)
			{
				if(currentPath != _charaMgr.paths.GetGloomyMaxPath(_alignedIndex))
				{
					movePaths.Clear ();
					movePaths.Add(_charaMgr.GetGloomyMaxPath(_alignedIndex));
					_nextPathIdx = 0;
					IsMove = true;
					moveType = CharaMoveType.Move;
					
					PlayAnimation (AnimationKind.GLOOMY_WALK);
				}
				else
				{
					if(!IsCurrentAnimation(AnimationKind.GLOOMY_MAX))
					{
						PlayAnimation(AnimationKind.GLOOMY_MAX);
					}					
				}
			}
			
			yield return new WaitForEndOfFrame ();
		}		
	}
	
	IEnumerator KnockDown ()
	{
		isNextState = false;
		IsMove = false;
		
		// Registers with the manager once, on entry.
		_charaMgr.AddKnockDownCharacter (this);
		
		PlayAnimation (AnimationKind.GLOOMY_DOWN);
		
		while (!isNextState)
		{
			// GLOOMY_DOWN plays once. When it finishes, KNOCKDOWN replaces it, and the GLOOMY_DOWN
			// check keeps that switch from repeating.
			if (IsCurrentAnimation(AnimationKind.GLOOMY_DOWN) && !modelAni.isPlaying)
			{
				PlayAnimation(AnimationKind.KNOCKDOWN);
			}
			yield return new WaitForEndOfFrame ();
		}
	}
	
	IEnumerator Happy ()
	{
		// Same flow as Gloomy, with the happy walk animation and speed 1.2.
		isNextState = false;
		
		HappyEnter ();
		
		while (!isNextState)
		{
			_timer += Time.deltaTime;
			if (happyState == HappyState.WantFood)
			{
				HappyWantFood ();
			}
			else if (happyState == HappyState.Idle)
			{
				HappyIdle ();
			}
			else if (happyState == HappyState.Move)
			{
				HappyMove ();
			}
			yield return new WaitForEndOfFrame ();
		}
	}
	
	void HappyEnter ()
	{
		if(movePaths.Count > 0)
		{
			SetMoveCharacter ();
		}
		else{
			IsMove = false;
			PlayAnimation (AnimationKind.IDLE);
			happyState = HappyState.Idle;
			_timer = 0.0f;
		}
	}
	
	void HappyWantFood ()
	{
		if (!IsMove && currentPath != _charaMgr.GetWantFoodPath (_alignedIndex))
		{
			GenerateWantFoodPath ();
			
			_moveSpeed = _hMoveSpeed;
			if (_currAniData.kind != AnimationKind.HAPPY_WALK)
			{
				PlayAnimation (AnimationKind.HAPPY_WALK);
			}
		}
	}
	
	void HappyIdle ()
	{
		if(currentPath != _charaMgr.paths.GetNormalPath(_alignedIndex))
		{
			movePaths.Clear ();
			movePaths.Add(_charaMgr.GetNormalPath(_alignedIndex));
			_nextPathIdx = 0;
			IsMove = true;
			moveType = CharaMoveType.Move;
			happyState = HappyState.Move;
			
			_moveSpeed = _hMoveSpeed;
			PlayAnimation (AnimationKind.HAPPY_WALK);
		}
		else
		{
			if (!IsCurrentAnimation (AnimationKind.IDLE))
			{
				PlayAnimation (AnimationKind.IDLE);
			}
		}
	}
	
	void HappyMove ()
	{
		// 이동이 끝났어요.
		if (!IsMove)
		{
			happyState = HappyState.Idle;
		}
	}
	
	/// <summary>
	/// Whenever stopped, builds a new looping route and runs it until IsMove is cleared.
	/// SetWantFood clears it to switch route sets.
	/// </summary>
	IEnumerator HappyMax ()
	{
		isNextState = false;
		
		happyMaxState = HappyMaxState.Idle;
		
		while (!isNextState)
		{
			_timer += Time.deltaTime;
			
			if (!IsMove)
			{			
				_moveSpeed = _hMoveSpeed;
				
				GenerateHappyMaxPaths ();
				// Resets to index 0, which overrides the 1 that GenerateHappyMaxPaths sets for the
				// counter-clockwise case.
				_nextPathIdx = 0;
				IsMove = true;
				
				//HappyMax 진입 또는 HappyMax 계속 진행..
				if(!IsCurrentAnimation(AnimationKind.HAPPY_MAX))
				{
					PlayAnimation (AnimationKind.HAPPY_MAX);
				}
			}
			yield return new WaitForEndOfFrame ();
		}
	}
	
	void GenerateWinHappyRunPaths()
	{
		movePaths = _charaMgr.paths.GetWinHappyRunPaths(_alignedIndex);
		// Range(0, 100) gives 0..99, so values 0..49 (half) choose clockwise.
		int ran = UnityEngine.Random.Range(0, 100);
		
		if (ran < 50)
		{
			// 시계
			moveType = CharaMoveType.ClockWIse;
			
		} else {
			
			// 반시계
			moveType = CharaMoveType.CounterClockWise;
			// The reversed list starts the walk from the other end of the same loop.
			movePaths.Reverse ();
			_currentPathIdx = 0;
			_nextPathIdx = 1;			
		}
	}
	
	void GenerateHappyMaxPaths ()
	{
		// The route set follows happyMaxState, which SetWantFood switches.
		if (happyMaxState == HappyMaxState.Idle)
		{
			movePaths = _charaMgr.paths.GetHappyMaxIdlePaths (_alignedIndex);
		}
		else
		{
			movePaths = _charaMgr.paths.GetHappyMaxWantFoodPaths (_alignedIndex);
		}
		
		int ran = UnityEngine.Random.Range (0, 100);
		
		if (ran < 50)
		{
			// 시계
			moveType = CharaMoveType.ClockWIse;
			 
		} else {
			// 반시계
			moveType = CharaMoveType.CounterClockWise;
			movePaths.Reverse();
			_currentPathIdx = 0;
			_nextPathIdx = 1;
			
		}
	}
	
	#region 게임 종료(승리, 실패) 이벤트
	IEnumerator GameEnd ()
	{
		// Stops movement and clears the completion and skill-reaction flags. The end behaviour
		// then follows the game's play state each frame.
		isNextState = false;
		IsMove = false;
		IsCompleteGameEnd = false;
		_skillAnimation = false;
		
		while (!isNextState)
		{
			_timer += Time.deltaTime;
			
			if(_gm.playState == PLAY_STATE.WIN)
			{
				GameWinBehaviour();
			}
			else if(_gm.playState == PLAY_STATE.OVER)
			{
				GameOverBehaviour();
			}
			
			yield return new WaitForEndOfFrame ();
		}
	}
	
	void MoveGameOverPosition ()
	{
		movePaths.Clear ();
		movePaths.Add(_charaMgr.paths.InitPositionPath(_alignedIndex));
		
		moveType = CharaMoveType.Move;
		IsMove = true;
		_nextPathIdx = 0;
		
		_moveSpeed = _gMoveSpeed;
		PlayAnimation (AnimationKind.GLOOMY_WALK);
	}
	void GameOverBehaviour()
	{
		// STEP1 walks back to the start spot and idles there. STEP2 plays GAMEOVER and raises
		// IsCompleteGameEnd after 2.5 s. _timer is not reset on entering GameEnd or a step, so
		// time already counted adds toward the 2.5 s.
		switch(_gm.gameOverStep)
		{
		case GameMgr.GameOverStep.STEP1:
			if(!IsCorrectPath(CharaPath.GAMEOVER))
			{
				MoveGameOverPosition();
			}
			else if(!IsMove && !IsCurrentAnimation(AnimationKind.IDLE))
			{	
				PlayAnimation(AnimationKind.IDLE);				
			}
			break;
			
		case GameMgr.GameOverStep.STEP2:
			if(!IsCurrentAnimation(AnimationKind.GAMEOVER))
			{
				PlayAnimation(AnimationKind.GAMEOVER);
			}
			else if(_timer > _isClearAnimationTime)
			{
				IsCompleteGameEnd = true;
			}

			break;
			
		case GameMgr.GameOverStep.STEP3:
			break;
		}
	}
	

	
	void MoveGameWinPosition ()
	{
		movePaths.Clear ();
		movePaths.Add(_charaMgr.paths.InitPositionPath(_alignedIndex));
		
		moveType = CharaMoveType.Move;
		IsMove = true;
		_nextPathIdx = 0;
		
		_moveSpeed = _hMoveSpeed;
		PlayAnimation (AnimationKind.HAPPY_WALK);
	}
	void GameWinBehaviour()
	{
		// STEP1 runs the victory loop. STEP2 pauses it once for a HAPPY_REACT while a skill plays
		// and resumes after that animation ends. STEP3 plays CLEAR and raises the completion flag
		// after 2.5 s.
		switch(_gm.lastEventStep)
		{
		case GameMgr.LastEventStep.STEP1:
			if(!IsCorrectPath(CharaPath.GAMEWIN_RUN))
			{
				GenerateWinHappyRunPaths ();
				_nextPathIdx = 0;
				IsMove = true;
				
				if(!IsCurrentAnimation(AnimationKind.HAPPY_MAX))
				{
					_moveSpeed = _hMoveSpeed;
					PlayAnimation (AnimationKind.HAPPY_MAX);
				}
			}
			break;
		case GameMgr.LastEventStep.STEP2:
			// _skillAnimation makes the reaction happen once per GameEnd.
			if(!_skillAnimation && SkillMgr.instance.IsSkilling())
			{
				IsMove = false;
				movePaths.Clear();
				_skillAnimation = true;
				PlayAnimation (AnimationKind.HAPPY_REACT);
			}
			else if(!modelAni.isPlaying)
			{
				if(!IsCorrectPath(CharaPath.GAMEWIN_RUN))
				{
					GenerateWinHappyRunPaths ();
					_nextPathIdx = 0;
					IsMove = true;
					
					if(!IsCurrentAnimation(AnimationKind.HAPPY_MAX))
					{
						_moveSpeed = _hMoveSpeed;
						PlayAnimation (AnimationKind.HAPPY_MAX);
					}
				}
			}
			break;
		case GameMgr.LastEventStep.STEP3:
			IsMove = false;
			
			if(!IsCurrentAnimation(AnimationKind.CLEAR))
			{
				PlayAnimation(AnimationKind.CLEAR);
			}
			else if(_timer > _isClearAnimationTime)
			{
				IsCompleteGameEnd = true;
			}
			break;
			
		case GameMgr.LastEventStep.STEP4:
			break;
		}
	}
	#endregion
	
	IEnumerator Normal ()
	{
		isNextState = false;
		
		NormalEnter ();
		
		while (!isNextState)
		{
			_timer += Time.deltaTime;
			
			// During the start phase the timer still runs, but sub-states are not updated.
			if(_gm.playState == PLAY_STATE.START)
			{
				yield return new WaitForEndOfFrame ();
				continue;
			}
			
			if (normalState == NormalState.WantFood)
			{
				NormalWantFood ();
			}
			else if (normalState == NormalState.Idle)
			{
				NormalIdle ();
			}
			else if (normalState == NormalState.Move)
			{
				NormalMove ();
			}
			else if (normalState == NormalState.Random)
			{
				NormalRandom ();
			}
			
			yield return new WaitForEndOfFrame ();
		}
	}
	
	void NormalEnter ()
	{
		if (movePaths.Count > 0)
		{
			SetMoveCharacter ();
		}
		else
		{
			PlayAnimation (AnimationKind.IDLE);
			normalState = NormalState.Idle;
			_timer = 0.0f;
			IsMove = false;
		}
	}
	
	void NormalWantFood ()
	{
		if (!IsMove && currentPath != _charaMgr.GetWantFoodPath (_alignedIndex))
		{
			// Want_Path로 이동하는 상태가 아닐 경우
			GenerateWantFoodPath ();
			
			_moveSpeed = _nMoveSpeed;
			if (!IsCurrentAnimation (AnimationKind.WALK))
			{
				PlayAnimation (AnimationKind.WALK);
			}
			
		}
	}
	
	void NormalIdle ()
	{
		if (currentPath != _charaMgr.paths.GetNormalPath(_alignedIndex))
		{
			movePaths.Clear ();
			movePaths.Add (_charaMgr.GetNormalPath (_alignedIndex));
			_nextPathIdx = 0;
			IsMove = true;
			moveType = CharaMoveType.Move;
			normalState = NormalState.Move;
			_moveSpeed = _nMoveSpeed;
			PlayAnimation (AnimationKind.WALK);
		}
		else if (_timer > _idleTime)
		{			
			// Values 51..99 (49 of 100) pick RANDOM1, and 0..50 pick RANDOM2. The Random sub-state
			// then waits for the chosen clip's duration.
			int ran = UnityEngine.Random.Range (0, 100);
			if (ran > 50)
			{
				PlayAnimation (AnimationKind.RANDOM1);
				_randomTime = GetAnimationDuration(AnimationKind.RANDOM1);
				
			}
			else
			{
				PlayAnimation (AnimationKind.RANDOM2);
				_randomTime = GetAnimationDuration(AnimationKind.RANDOM2);
			}
			normalState = NormalState.Random;
			_timer = 0.0f;
		}
	}
	
	void NormalRandom ()
	{
		// Returns to Idle after the random clip's duration, which restarts the 10 s idle count.
		if (_timer > _randomTime)
		{
			PlayAnimation (AnimationKind.IDLE);
			normalState = NormalState.Idle;
			_timer = 0.0f;
		}
	}
	
	void NormalMove ()
	{
		if (!IsMove)
		{
			normalState = NormalState.Idle;
		}
	}

	IEnumerator Init ()
	{	
		isNextState = false;
		// 아직 녹지 않을 수 있는 경우를 위해 유휴값 처리
		_isMove = false;
		
		PlayAnimation (AnimationKind.IDLE);
		
		while (!isNextState)
		{
			// Waits one frame at a time until some caller changes the state.
			yield return null;
		}
	}

	IEnumerator PlayStart ()
	{		
		isNextState = false;
		
		IsMove = false;
		PlayAnimation (AnimationKind.START);
		float duration = GetAnimationDuration(AnimationKind.START);
		
		// Waits the START clip's data-based duration, then switches to Normal.
		yield return new WaitForSeconds(duration);
		state = State.Normal;		
	}
	IEnumerator OnceAni ()
	{
		isNextState = false;
		IsMove = false;
		// Plays the kind that EatFood or FailFood stored in _currAniData, waits its duration, then
		// returns to the level's state.
		PlayAnimation (_currAniData.kind);
		float duration = GetAnimationDuration(_currAniData.kind);
		yield return new WaitForSeconds(duration);
		state = GetStateByHappyLevel ();		
	}
	#region 스킬 사용 함수
	private void UseSkill()
	{		
		// Kinds not listed here do nothing.
		switch(skillKind)
		{
		case CharaSkillKind.BreakPowerBlock:
			UseBreakPower();
			break;
		case CharaSkillKind.BreakNormalBlock:
			UseBreakBlock();
			break;
		case CharaSkillKind.CreatePowerBlock:
			UseCreatePower();
			break;
		case CharaSkillKind.RemoveObstacle:
			UseRemoveObstacle();
			break;
		case CharaSkillKind.ChangeColor:
			UseChangeColor();
			break;
		case CharaSkillKind.GetGoldBlock:
			UseGetGold();
			break;
		}
	}
	
	private void UseBreakPower()
	{
		// In a forced tutorial stage the tutorial's target cell is used once, and the flag is then
		// cleared.
		if(_tutorialMgr.IsForceMatchStage() && _tutorialMgr.isTargetSkill)
		{
			Vector2 targetPos = _tutorialMgr.GetSkillTargetBoardPos();
			Cell c = _gm.GetCell((int)targetPos.x, (int)targetPos.y);
			List<Cell> list = new List<Cell>();
			list.Add(c);
			
			_gm.skillMgr.UseSkill(this, CharaSkillKind.BreakPowerBlock, list);
			
			_tutorialMgr.isTargetSkill = false;
			return;
		}
		
		int random = UnityEngine.Random.Range(0, 100);
		BLOCK_TYPE type = _skillData.GetBreakPowerType(costumeId, state, random);
		
		BLOCK_TYPE breakBlockType = type;
		int target = 0;		
		// Tries up to three types in the cycle RAINBOW, CROSS, CIRCLE, RAINBOW until one exists on
		// the board. For example, CROSS with none on the board moves to CIRCLE. If all fail,
		// breakBlockType stays the first type with a count of 0, and nothing happens.
		for(int i=0; i<3; i++)
		{
			target = _gm.GetBoardTypeCount(type, true);
			if(target == 0)
			{
				if(type == BLOCK_TYPE.RAINBOW)
				{
					type = BLOCK_TYPE.CROSS;
				}
				else if(type == BLOCK_TYPE.CROSS)
				{
					type = BLOCK_TYPE.CIRCLE;
				}
				else
				{
					type = BLOCK_TYPE.RAINBOW;
				}
			}
			else
			{
				breakBlockType = type;
				break;
			}
		}
		
		int targetCount = _gm.GetBoardTypeCount(breakBlockType, true);
		if(targetCount > 0)
		{
			List<Cell> list = new List<Cell>();
			
			// Picks one of the matching cells at random.
			int r = UnityEngine.Random.Range(0, targetCount);			
			Cell c = _gm.GetBlockTypeCell(breakBlockType, r);
			if(c != null)
			{
				list.Add(c);
			}
			
			if(list.Count > 0)
			{
				_gm.skillMgr.UseSkill(this, CharaSkillKind.BreakPowerBlock, list);
			}	
		}
		
	}
	
	private void UseBreakBlock()
	{		
		List<Cell> list = new List<Cell>();
		
		int count = _gm.GetChangeNormalCellCount();
		if(count > 0)
		{
			int random = UnityEngine.Random.Range(0, 100);
			// Table value plus 2, capped by available cells. For example, 1 from the table with 2
			// cells gives 2. Random indexes are redrawn until that many distinct cells are
			// collected.
			int countRate = _skillData.GetBreakBlockCount(costumeId, state, random) + 2;
			int target = Mathf.Min(countRate, count);
			
			int totalCount = 0;
			while(target != totalCount)
			{
				Cell c = null;
				int r = UnityEngine.Random.Range(0, count);
				c = _gm.GetChangeNormalCell(r);
				
				if(c != null && !list.Contains(c))
				{
					list.Add(c);
					totalCount += 1;
				}
			}				

			if(list.Count > 0)
			{
				_gm.skillMgr.UseSkill(this, CharaSkillKind.BreakNormalBlock, list);
			}	
		}
	}
	
	private void UseCreatePower()
	{
		if(_tutorialMgr.IsForceMatchStage() && _tutorialMgr.isTargetSkill)
		{
			BLOCK_TYPE type = _tutorialMgr.GetSkillMakeType();
			Vector2 targetPos = _tutorialMgr.GetSkillTargetBoardPos();
			Cell c = _gm.GetCell((int)targetPos.x, (int)targetPos.y);
			List<Cell> list = new List<Cell>();
			list.Add(c);
			
			_gm.skillMgr.UseSkill(this, CharaSkillKind.CreatePowerBlock, type, list);
			
			_tutorialMgr.isTargetSkill = false;
			return;
		}
		
		int random = UnityEngine.Random.Range(0, 100);
		BLOCK_TYPE createType = _skillData.GetCreatePowerType(costumeId, state, random);
		
		int count = _gm.GetChangeNormalCellCount();
		if(count > 0)
		{
			List<Cell> list = new List<Cell>();
			
			bool next = false;
			int tryCount = 0;
			// Looks for one distinct random normal cell, giving up after 1000 tries.
			while(!next)
			{
				Cell c = null;
				int r = UnityEngine.Random.Range(0, count);
				c = _gm.GetChangeNormalCell(r);
				
				if(c != null && !list.Contains(c))
				{
					list.Add(c);
					next = true;
				}
				
				tryCount++;
				if(tryCount > 999)
				{
					break;
				}
			}	
			
			if(list.Count > 0)
			{
				_gm.skillMgr.UseSkill(this, CharaSkillKind.CreatePowerBlock, createType, list);
			}		
		}
	}
	
	private void UseRemoveObstacle()
	{		
		int random = UnityEngine.Random.Range(0, 100);
		OBSTACLE_TYPE type = _skillData.GetRemoveObstacleType(costumeId, state, random);
		
		int count = _gm.GetObstacleTypeCount(type);
		// When the chosen obstacle type is absent, steps through the next types up to five times,
		// wrapping from NULL to BOMB. This depends on the enum order, with NULL directly after the
		// last real type.
		if(count <= 0)
		{
			// 다음 타입 체크... 해당 타입이 없으면?
			for(int i=0; i<5; i++)	// 레벨간의 타입을 계산하여 
			{
				type = (OBSTACLE_TYPE)((int)type + 1);
				if(type == OBSTACLE_TYPE.NULL)
				{
					type = OBSTACLE_TYPE.BOMB;
				}
				
				count = _gm.GetObstacleTypeCount(type);
				if(count > 0)
				{
					break;
				}
			}
		}
		
		List<Cell> list = new List<Cell>();
		
		Cell c = null;
		
		if(count > 0)
		{
			int r = UnityEngine.Random.Range(0, count);
			c = _gm.GetObstacleTypeCell(type, r);			
			if(c != null)
			{
				list.Add(c);
				
				_gm.skillMgr.UseSkill(this, CharaSkillKind.RemoveObstacle, list);
			}	
		}		
	}
	
	private void UseChangeColor()
	{
		BLOCK_COLOR type = GetChangeColor ();
		
		List<Cell> list = new List<Cell>();
		
		// Candidates exclude cells already of the target colour. The amount is the table value
		// plus 2, capped by the candidates, as in UseBreakBlock.
		int count = _gm.GetChangeNormalWithoutSelColorCount (type);
		if(count > 0)
		{
			int random = UnityEngine.Random.Range(0, 100);
			int countRate = _skillData.GetChangeColorCount(costumeId, state, random) + 2;
			int target = Mathf.Min(countRate, count);
			
			int totalCount = 0;
			while(target != totalCount)
			{
				Cell c = null;
				int r = UnityEngine.Random.Range(0, count);
				c = _gm.GetChangeNormalCellWithoutSelColor(r, type);
				
				if(c != null && !list.Contains(c))
				{
					list.Add(c);
					totalCount += 1;
				}
			}				
			
			if(list.Count > 0)
			{
				_gm.skillMgr.UseSkill(this, CharaSkillKind.ChangeColor, type, list);
			}	
		}		
	}
	
	private BLOCK_COLOR GetChangeColor()
	{
		WinInfo info = _gm.winInfo;
		BLOCK_COLOR color = BLOCK_COLOR.C1;
		
		// With a break-normal goal, a single defined goal colour is used. With two, the colour
		// with the smaller InGameData count is used. For example, 5 against 8 gives color1, unless
		// both breakBlocks entries equal those counts, in which case a random colour is used.
		if(info.HasGoal (GAME_GOAL.BREAK_NORMAL))
		{
			BLOCK_COLOR color1 = _gm.GetGoalBreakBlockColor (0);
			BLOCK_COLOR color2 = _gm.GetGoalBreakBlockColor (1);
			
			if(color1 == BLOCK_COLOR.NULL && color2 == BLOCK_COLOR.NULL)
			{
				color = _gm.spBlockMgr.RandomColor();	
				
			}
			else if(color1 != BLOCK_COLOR.NULL && color2 == BLOCK_COLOR.NULL)
			{
				color = color1;	
			}
			else if(color1 == BLOCK_COLOR.NULL && color2 != BLOCK_COLOR.NULL)
			{
				color = color2;	
			}
			else
			{	// 부순 노멀 블럭 수 체크
				int value1 = InGameData.GetBreakNormalCount(color1);
				int value2 = InGameData.GetBreakNormalCount(color2);
				
				if(_gm.winInfo.breakBlocks[(int)color1] == value1
					&& _gm.winInfo.breakBlocks[(int)color2] == value2)
				{
					color = _gm.spBlockMgr.RandomColor();
				}
				else if(value1 < value2)
				{
					color = color1;
				}
				else
				{
					color = color2;	
				}
			}
		}
		else
		{			
			color = _gm.spBlockMgr.RandomColor();	
		}
		
		return color;
	}
	
	private void UseGetGold()
	{
		int breakableGold = _gm.GetBreakableGoldCount();
		int count = breakableGold;
		
		List<Cell> list = new List<Cell>();
		
		int random = UnityEngine.Random.Range(0, 100);
		// First picks min(table value, breakable gold) gold cells. The rest of the table value is
		// filled with normal cells, capped by the normal cells available. For example, 5 with 2
		// gold gives 2 gold and up to 3 normal.
		int countRate = _skillData.GetGoldBlockCount(costumeId, state, random);
		int target = Mathf.Min(countRate, count);
		int subtractCount = countRate;

		int goldCount = 0;
		while(target != goldCount)
		{
			Cell c = null;
			// Gold indexes are drawn from 0 to target - 1, not from the full gold count.
			int r = UnityEngine.Random.Range(0, target);
			c = _gm.GetGoldCell(r);
			
			if(c != null && !list.Contains(c))
			{
				list.Add(c);
				goldCount += 1;
				subtractCount -= 1;
			}
		}		
		
		
		int changeNormalCount = _gm.GetChangeNormalCellCount();
		subtractCount = Mathf.Min(subtractCount, changeNormalCount);
		int normalCount = 0;
		// Stops at once when the board has no normal cells to change.
		while(changeNormalCount != 0 && normalCount != subtractCount)
		{
			Cell c = null;
			int r = UnityEngine.Random.Range(0, changeNormalCount);
			c = _gm.GetChangeNormalCell(r);
			
			if(c != null && !list.Contains(c))
			{
				list.Add(c);
				normalCount += 1;
			}
		}
		
		
		if(list.Count > 0)
		{
			_gm.skillMgr.UseSkill(this, CharaSkillKind.GetGoldBlock, list);
		}	
	}
	#endregion
}
