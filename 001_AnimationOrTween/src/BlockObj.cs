/*
 * Shows and moves the on-screen piece of one board block. It sets sprites from BlockMgr, plays
 * legacy Animation clips on goBlock and tk2d sprite animations, and moves the object in three
 * ways. FixedUpdate steps either a homing flight toward a world point (SetTargetMove) or an
 * accelerated drop (SetDropMove); each calls the stored _moveComplete on arrival. Update runs a
 * timed swap tween, clips the sprites while a straight drop crosses an empty cell or the board
 * top, and restores goBlock's shape after a clip ends. Init must run before the move methods,
 * because they read the integer local position and _blockTouch that it sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockObj : MonoBehaviour {
	#region DEF_STATIC_MEMBER

	public delegate void voidDelegate();

	/// <summary>
	/// DEFAULT_DROP is straight down; SetDropMove picks LEFT_DROP or RIGHT_DROP when the horizontal
	/// gap to the destination is over 28.5.
	/// </summary>
	private enum MOVE_DIR
	{
		DEFAULT_DROP,
		LEFT_DROP,
		RIGHT_DROP
	}
	#endregion

	#region DEF_ANI_NAME
	private const string ANINAME_DROP = "block_drop_ani";
	private const string ANINAME_DROPING = "block_droping_ani";
	private const string ANINAME_HINT = "block_hint_ani";
	private const string ANINAME_DISAPPEAR = "block_disappear_ani";
	private const string ANINAME_APPEAR = "block_appear_ani";

	#endregion

	#region INATANCE_MEMBERS

	public GameObject goBlock;
	private Animation _animation;
	public tk2dClippedSprite imgFront;
	public tk2dClippedSprite imgBlock;
	public tk2dSpriteAnimator imgAnimator;
	public BlockEffect psGlow;
	public GameObject followPrefab;
	public Transform fxTrans;
	private Block _masterBlock;
	private BlockTouch _blockTouch;
	private bool _isDrop;
	private bool _isTarget;
	
	
	/// <summary>
	/// Normalised rectangle shared by imgBlock and imgFront, so both sprites always clip the same
	/// way; y and height are fractions of the sprite.
	/// </summary>
	private Rect _clipRect = new Rect(.0f, .0f, 1.0f, 1.0f);
	private int _boardPosX;
	private int _boardPosY;
	/// <summary>
	/// Acceleration and velocity are in local units per FixedUpdate step, and the velocity is added
	/// to the integer position each step.
	/// </summary>
	private float _accelX;
	private float _accelY;
	private float _velocityX;
	private float _velocityY;
	/// <summary>
	/// Integer local position tracked apart from the transform; SetRealLocalPositon copies it into
	/// the transform.
	/// </summary>
	private int _localPosX;
	private int _localPosY;
	private int _destLocalPosX;
	private int _destLocalPosY;
	private float _targetAngle;
	private float _angle;
	private float _maxAngleRate;
	private float _angleRate;
	private float _speed;
	private float _speedRate;
	private Vector3 _currPosition;
	private Vector3 _destPosition;
	private voidDelegate _moveComplete;
	private Transform _myTrans;
	private GameMgr _gm;
	private BlockMgr _blockMgr;
	private MOVE_DIR _moveDir;
	private bool _isSwitch;
	private Vector3 _targetPos;
	private Vector3 _startPos;
	private Vector3 _switchDirection;
	private float _switchDuration;
	private float _switchTimer;
	/// <summary>
	/// Cleared by PlayAnimation and set again once SetOrignalShape has reset goBlock after the
	/// clip.
	/// </summary>
	private bool isResetShape;
	#endregion

	#region PROPERTYS

	public GameMgr gm
	{
		get
		{
			if(_gm == null)
			{
				_gm = GameMgr.instance;
			}

			return _gm;
		}
	}

	public BlockMgr blockMgr
	{
		get
		{
			if(_blockMgr == null)
			{
				_blockMgr = GameMgr.instance.blockMgr;
			}

			return _blockMgr;
		}
	}
	#endregion
	#region UNITY_METHODS

	/// <summary>
	/// goBlock must carry a legacy Animation, since Update reads _animation every frame.
	/// </summary>
	private void Awake()
	{
		_myTrans = transform;
		if(goBlock == null)
		{
			goBlock = transform.FindChild("goBlock").gameObject;	
		}

		_animation = goBlock.animation;
		if(fxTrans == null)
		{
			fxTrans = transform.FindChild("FxTrans");
		}
	}

	// Use this for initialization
	void Start () {
	
	}

	void OnEnable()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		UpdateClipped();
		UpdateSwitchBlock();

		// A finished clip can leave goBlock offset, rotated, scaled or faded, so its shape is
		// reset while no clip plays.
		if(!_animation.isPlaying )
		{
			SetOrignalShape();
			
		}

	}

	private void SetOrignalShape()
	{
		// Runs once after each clip, and again whenever imgBlock's alpha is not 1, so any fade
		// applied while idle is undone.
		if(!isResetShape || imgBlock.color.a != 1.0f)
		{
			goBlock.transform.localPosition = Vector3.zero;
			goBlock.transform.localEulerAngles = Vector3.zero;
			goBlock.transform.localScale = Vector3.one;
			imgBlock.color = Vector4.one;
			imgFront.color = Vector4.one;
			isResetShape = true;
		}
	}
	

	private void UpdateClipped()
	{
		if(_isDrop && _moveDir == MOVE_DIR.DEFAULT_DROP)
		{	
			int upperPosY = _boardPosY+1;
			Cell upCell = gm.GetCell(_boardPosX, upperPosY);

			Cell currCell = gm.GetCell(_boardPosX, _boardPosY);;

			// Entering from above, where the row above is the board top or an empty cell: the
			// visible height is the gap to that row's local Y divided by 76. For example, a gap of
			// 38 gives 0.5.
			if(upperPosY == gm.boardHeight || upCell != null && upCell.IsEmptyCell())
			{
				int target = GameMgr.ConvertBoardPosYToLocalPosY(upperPosY);
				
				float clipRate = ((float)(target - _localPosY) / 76.0f);
				
				_clipRect.height = clipRate;
				imgBlock.ClipRect = _clipRect;
				imgFront.ClipRect = _clipRect;

			}
			else if(_boardPosY < 0 || currCell != null && currCell.IsEmptyCell())
			{
				int target = GameMgr.ConvertBoardPosYToLocalPosY(_boardPosY);
				
				float clipRate = ((float)(_localPosY  - target) / 76.0f);
				
				_clipRect.y = 1 - clipRate;
				_clipRect.height = 1.0f;
				imgBlock.ClipRect = _clipRect;
				imgFront.ClipRect = _clipRect;
				
			}
			else
			{
				_clipRect.y = 0.0f;
				_clipRect.height = 1.0f;
				imgBlock.ClipRect = _clipRect;
				imgFront.ClipRect = _clipRect;
			}
		
		}
		else if(_clipRect.height != 1.0f || _clipRect.y != 0.0f)
		{
			_clipRect.y = 0.0f;
			_clipRect.height = 1.0f;
			imgBlock.ClipRect = _clipRect;
			imgFront.ClipRect = _clipRect;
		}
	}

	public void PlayGlow()
	{
		// A new glow is made when none exists or its colour no longer matches the master block's
		// colour.
		if(psGlow == null || (_masterBlock != null	 && psGlow.color != _masterBlock.blockColor))
		{
			AddGlowEffect();
		}

		psGlow.gameObject.SetActive(true);
		psGlow.Play();
	}

	/// <summary>
	/// Assigning parent keeps world placement, so the saved local values are put back and the
	/// effect keeps its own offsets relative to fxTrans.
	/// </summary>
	public void AddEffect(Transform childFxTrans)
	{
		Vector3 localPos = childFxTrans.localPosition;
		Quaternion localRot = childFxTrans.localRotation;
		Vector3 localScale = childFxTrans.localScale;
		
		childFxTrans.parent = fxTrans;
		childFxTrans.localPosition = localPos;
		childFxTrans.localRotation = localRot;
		childFxTrans.localScale =  localScale;
	}


	public void RemoveAllEffect()
	{
		// Each pass removes nothing from fxTrans itself except through the managers, and
		// DestroyImmediate on a child shifts later indices, so the children are walked from the last.
		for(int i=fxTrans.childCount-1; i>=0; i--)
		{
			GameObject fxChildObj = fxTrans.GetChild(i).gameObject;
			BlockEffect blockFx = fxChildObj.GetComponent<BlockEffect>();
			// The glow is handed back through RemoveBlockGlow, and psGlow is cleared so that
			// PlayGlow or OnBoardStabilize builds a new one.
			if(fxChildObj.tag.Equals("BlockGlow"))
			{
				blockMgr.RemoveBlockGlow(psGlow);
				psGlow = null;
			}
			else if(blockFx != null)
			{
				blockMgr.RemoveBlockEffect(blockFx);
			}
			else
			{
				DestroyImmediate(fxChildObj);
			}
		}
	}
	public void SetBlockImage(BLOCK_TYPE blockType, BLOCK_COLOR color, BLOCK_A_TYPE abilityType)
	{
		imgBlock.gameObject.SetActive(true);

		tk2dSpriteCollectionData spriteCol = blockMgr.GetSpriteCollection(blockType);
		int spriteId = blockMgr.GetBlockSpriteImageId(blockType, color, abilityType);
		// An id of -1 leaves the previous sprite in place and only logs.
		if(spriteId != -1)
		{
			imgBlock.SetSprite(spriteCol, spriteId);
		}
		else
		{
			Debug.LogError(" Can't Get Sprite Id ");
		}
		
		if(abilityType == BLOCK_A_TYPE.BOMB)
		{
			OnFrontImage();
			// The bomb count comes from _masterBlock, so a bomb image needs a master block.
			SetImgCount(_masterBlock.GetBombCount());
		}
		else if(abilityType == BLOCK_A_TYPE.GOLD)
		{
			OnFrontImage();
			imgFront.SetSprite(blockMgr.sIdGoldMark);
		}
		else
		{
			OffFrontImage();
		}

		// The animator is only switched on here; StopAnimation is what turns it off.
		imgAnimator.Library = blockMgr.GetSpriteAnimation(blockType);
		if(imgAnimator.Library != null)
		{
			imgAnimator.enabled = true;	
		}
	}

	public void SetBlockEffect(FX_BLOCK_TYPE fxType)
	{
		// Only in play mode. All current effects, the glow included, are replaced; if NewEffectObj
		// returns null, the block is left with none.
		if(Application.isPlaying)
		{
			RemoveAllEffect();
			GameObject effectObj = blockMgr.NewEffectObj(fxType);
			if(effectObj != null)
			{
				AddEffect(effectObj.transform);
			}
		}
	}

	public void CopyTo(BlockObj blockObj)
	{
		// The copy gets a null master block, so its BlockTouch has no Block. Init zeroes its
		// motion, and the motion is copied back afterwards; the clip rect and drop state are not
		// copied.
		blockObj.Init(null, _boardPosX, _boardPosY, _myTrans.localPosition); 
		blockObj.imgBlock.SetSprite(imgBlock.spriteId);
		if(imgFront.gameObject.activeSelf)
		{
			blockObj.OnFrontImage();
			blockObj.imgFront.SetSprite(imgFront.spriteId);
		}
		else
		{
			blockObj.OffFrontImage();
		}

		blockObj._velocityX = _velocityX;
		blockObj._velocityY = _velocityY;
		blockObj._accelX = _accelX;
		blockObj._accelY = _accelY;
	}
	public void Init(Block block, int posX, int posY, Vector3 localPosition)
	{
		_masterBlock = block;
		if(_myTrans == null)
		{
			_myTrans = transform;
		}

		_myTrans.localPosition = localPosition;
		// World rotation is zeroed, not local rotation.
		_myTrans.eulerAngles = Vector3.zero;


		_boardPosX = posX;
		_boardPosY = posY;
		// Fractional parts of the position are truncated.
		_localPosX = (int)(_myTrans.localPosition.x);
		_localPosY = (int)(_myTrans.localPosition.y);


		if(imgBlock == null)
		{
			imgBlock = goBlock.transform.FindChild("ImgBlock").GetComponent<tk2dClippedSprite>();	
		}

		if(imgAnimator == null)
		{
			imgAnimator = goBlock.transform.FindChild("ImgBlock").GetComponent<tk2dSpriteAnimator>();
		}
		// SetTargetMove raises this to 10, so a flying block draws above the board.
		imgBlock.SortingOrder = 2;
			
		if(imgFront == null)
		{
			imgFront = goBlock.transform.FindChild("ImgFront").GetComponent<tk2dClippedSprite>();	
		}
		_clipRect.x = 0.0f;
		_clipRect.y = 0.0f;
		_clipRect.width = 1.0f;
		_clipRect.height = 1.0f;


		imgBlock.color = Vector4.one;
		imgFront.color = Vector4.one;
		goBlock.transform.localPosition = Vector3.zero;
		goBlock.transform.localEulerAngles = Vector3.zero;
		goBlock.transform.localScale = Vector3.one;



		if(_blockTouch == null)
		{
			_blockTouch = gameObject.GetComponent<BlockTouch>();
		}

		// A BlockTouch must exist on the same GameObject.
		_blockTouch.Init(block, posX, posY);

		_moveDir = MOVE_DIR.DEFAULT_DROP;
		_velocityX = 0.0f;
		_velocityY = 0.0f;
		_accelX = 0.0f;
		_accelY = 0.0f;

		// Cancels any running swap tween.
		_isSwitch = false;;
	}



	
	public void AddGlowEffect()
	{
		// Without a master block there is no colour, so nothing is created.
		if(_masterBlock != null)
		{
			if( psGlow != null)
			{
				blockMgr.RemoveBlockGlow(psGlow);
			}
			psGlow = blockMgr.CreateBlockGlow(_masterBlock.blockColor);
			AddEffect(psGlow.transform);	
		}
	}

	public void OnFrontImage()
	{
		imgFront.gameObject.SetActive(true);
	}

	public void OffFrontImage()
	{
		imgFront.gameObject.SetActive(false);
	}

	public void SetImgCount(int count)
	{
		// count indexes sIdBombCount directly and must be within that array.
		imgFront.SetSprite(GameMgr.instance.blockMgr.sIdBombCount[count]);
	}

	public void SetLocalPos(int posX, int posY)
	{
		Vector3 pos = _myTrans.localPosition;
		_localPosX = GameMgr.ConvertBoardPosXToLocalPosX(posX);
		_localPosY = GameMgr.ConvertBoardPosYToLocalPosY(posY);

		pos.x = _localPosX;
		pos.y = _localPosY;

		_myTrans.localPosition = pos;
	}

	/// <summary>
	/// The touch component is updated too, so later drags report the new cell.
	/// </summary>
	public void SetBoardPosition(int posX, int posY)
	{
		_boardPosX = posX;
		_boardPosY = posY;
		_blockTouch.SetBoardPosition(posX, posY);
	}

	public void StopSwtich()
	{
		_isSwitch = false;
		// Snaps to the position computed when the tween started.
		SetRealLocalPositon();
	}

	/// <summary>
	/// Quarter-circle ease-out: with t = timer/duration, the offset is sqrt(1-(t-1)²) of the way.
	/// At t = 0.5 that is about 0.87, so most of the distance is covered early. When it finishes,
	/// the position is zeroed and then x and y are taken from _localPosX/_localPosY, which leaves z
	/// at 0.
	/// </summary>
	private void UpdateSwitchBlock()
	{
		if(_isSwitch)
		{
			_switchTimer += Time.deltaTime;
			if(_switchTimer >= _switchDuration)
			{
				_isSwitch = false;
				_switchTimer = 0.0f;
				_switchDuration = -0.0f;
				_targetPos = Vector3.zero;
				_startPos = Vector3.zero;
				_myTrans.localPosition = _targetPos;
				SetRealLocalPositon();
			}
			else
			{
				float timeT = (_switchTimer / _switchDuration);
				timeT = timeT - 1.0f;
				
				Vector3 currPos = _switchDirection * Mathf.Sqrt(1.0f - timeT*timeT) + _startPos;
				
				_myTrans.localPosition = currPos;
			}
			
		}
	}

	public void SwtichTweening(Vector3 movePos, float duration)
	{


		movePos.z = _myTrans.localPosition.z;

		// The end snap uses the current board position rather than movePos, so the board position
		// decides where the block settles.
		_localPosX = GameMgr.ConvertBoardPosXToLocalPosX(_boardPosX);
		_localPosY = GameMgr.ConvertBoardPosYToLocalPosY(_boardPosY);
		
		_switchDuration = duration;
		_switchTimer = 0.0f;
		_isSwitch = true;
		_startPos = this.transform.localPosition;
		_targetPos = movePos;
		_switchDirection = _targetPos - _startPos;

	}

	/// <summary>
	/// Detaches from the master block and spawns followPrefab under fxTrans. The starting heading
	/// depends on column: column 1 starts at -0.6 rad, and column 5 starts at PI+0.4.
	/// </summary>
	public void SetTargetMove(Vector3 destPos, voidDelegate complete)
	{
		_isTarget = true;
		_masterBlock = null;
		_destPosition = destPos;
		_currPosition = transform.position;
		_angleRate = 0.0f;

		_maxAngleRate = 0.4f;
		if(_boardPosX < 4)
		{
			_angle = -(4-_boardPosX) * 0.2f;
		}
		else
		{
			_angle = Mathf.PI + (_boardPosX-3)*0.2f;
		}
		_speedRate = 0.01f;
		_speed = 0.0f;

		imgBlock.SortingOrder = 10;

		Util.CreateGameObject(fxTrans.gameObject, followPrefab);


		_moveComplete = complete;
	}

	public void SetDropMove(int destLocalX, int destLocalY, voidDelegate complete)
	{
		
		// The falling clip starts only from rest, so a drop redirected mid-fall keeps its clip.
		if(_velocityY == 0.0f)
		{
			PlayAnimation(ANINAME_DROPING);
		}


		_isDrop = true;
		_destLocalPosX = destLocalX;
		_destLocalPosY = destLocalY;

		float diffLocolPosX = _destLocalPosX - _localPosX;
		if(diffLocolPosX > 28.5f)
		{
			// Velocity is reset only when the direction changes, so repeated calls in the same
			// direction keep their momentum.
			if(_moveDir != MOVE_DIR.RIGHT_DROP)
			{
				_velocityX = 0.0f;
				_velocityY = 0.0f;
			}
			_moveDir = MOVE_DIR.RIGHT_DROP;
			_accelX = 1.5f;
			_accelY = -1.5f;
		}
		else if(diffLocolPosX < -28.5f)
		{
			if(_moveDir != MOVE_DIR.LEFT_DROP)
			{
				_velocityX = 0.0f;
				_velocityY = 0.0f;
			}
			_moveDir = MOVE_DIR.LEFT_DROP;
			_accelX = -1.5f;
			_accelY = -1.5f;
		}
		else
		{
			_moveDir = MOVE_DIR.DEFAULT_DROP;
			_velocityX = 0.0f;
			
			// A straight drop keeps its current vertical speed.
			_accelX = 0.0f;
			_accelY = -1.5f;
		}

		_moveComplete = complete;
	}

	public void SetHint()
	{
		PlayAnimation(ANINAME_HINT);
	}

	public void StopHint()
	{
		goBlock.transform.localPosition = Vector3.zero;
		goBlock.transform.localScale = Vector3.one;
		_animation.Stop();
	}

	void FixedUpdate()
	{
		if(_isTarget)
		{
			FixedUpdateTargetMove();
		}

		// While all blocks are stopped, drops pause but flights keep going.
		if(GameMgr.instance.IsAllStopBlocks())
			return;

		if(_isDrop)
		{
			FixedUpateDropMove();
		}
	}

	private void FixedUpdateTargetMove()
	{
		Vector3 diffPos = _destPosition - _currPosition;
		// The heading turns toward the target by at most 0.4 rad per step.
		_targetAngle = Mathf.Atan2(diffPos.y, diffPos.x);
		
		_angleRate = _targetAngle - _angle;
		if(_angleRate != 0.0f)
		{
			if(_angleRate < 0.0f)
			{
				if(_angleRate < -_maxAngleRate)
				{
					_angleRate = - _maxAngleRate;
				}
			}
			else
			{
				if(_angleRate > _maxAngleRate)
				{
					_angleRate = _maxAngleRate;
				}
			}
			
			_angle += _angleRate;
		}
		
		// The cap is checked before adding 0.01, so the speed settles at 0.07 per step.
		if(_speed > 0.06f)
		{
			_speed = 0.06f;
		}
		
		_speed += _speedRate;
		
		
		_currPosition.x += _speed * Mathf.Cos(_angle);
		_currPosition.y += _speed * Mathf.Sin(_angle);
		
		transform.position = _currPosition;
		
		// Arrival uses the distance measured before this step's move. The object is taken off both
		// BlockMgr lists before the callback runs.
		if(diffPos.magnitude <= _speed )
		{
			_isTarget = false;
			
			gm.blockMgr.RemoveFlyBlockObj(this);
			gm.blockMgr.RemoveBlockObject(this);
			_moveComplete();
		}
	}

	private void FixedUpateDropMove()
	{
		_velocityX += _accelX;
		_velocityY += _accelY;
		
		// Only downward speed is clamped; horizontal speed is limited to ±28.5.
		if(_velocityY < -28.5f)
		{
			_velocityY = -28.5f;
		}
		
		if(_velocityX < -28.5f)
		{
			_velocityX= -28.5f;
		}
		else if(_velocityX > 28.5f)
		{
			_velocityX= 28.5f;
		}
		
		// For negative values, adding 0.5 and casting truncates toward zero. With acceleration
		// -1.5, the steps are -1, -2 and -4 (from v = -1.5, -3 and -4.5).
		_localPosX += (int)(_velocityX + 0.5f);
		_localPosY += (int)(_velocityY + 0.5f);

		SetRealLocalPositon();


		// The block may pass the destination; DropComplete snaps it to the destination.
		if(_localPosY - _destLocalPosY <= 0)
		{
			_isDrop = false;
			_moveComplete();
		}
		
	}

	private void SetRealLocalPositon()
	{
		Vector3 localPos = _myTrans.localPosition;
		localPos.x = _localPosX;
		localPos.y = _localPosY;
		_myTrans.localPosition = localPos;

		// Rotation and scale are reset along with the position.
		_myTrans.localEulerAngles = Vector3.zero;
		_myTrans.localScale = Vector3.one;
	}

	/// <summary>
	/// Snaps to the drop target, clears all motion, and plays the landing clip and sound.
	/// </summary>
	public void DropComplete()
	{
		SoundManager.instance.Play(Sound.drop_block);

		_localPosX = _destLocalPosX;
		_localPosY = _destLocalPosY;

		Vector3 localPos = _myTrans.localPosition;
		localPos.x = _localPosX;
		localPos.y = _localPosY;
		_myTrans.localPosition = localPos;

		_velocityX = 0.0f;
		_velocityY = 0.0f;
		_accelX = 0.0f;
		_accelY = 0.0f;
		
		PlayAnimation(ANINAME_DROP);
		
		
	}

	public void SetClippedBlock()
	{
		// Height 0 hides both sprites until UpdateClipped or PotalComplete widens the rect.
		_clipRect.height = 0.0f;
		imgBlock.ClipRect = _clipRect;
		imgFront.ClipRect = _clipRect;
	}

	public void EnterPotal()
	{
		// Drops one row down in the same column; on arrival, PotalComplete restores the clip and
		// returns the object to BlockMgr.
		int posY = GameMgr.ConvertBoardPosYToLocalPosY(_boardPosY - 1);
		SetDropMove(_localPosX, posY, PotalComplete);
	}

	private void PotalComplete()
	{
		_clipRect.x = 0.0f;
		_clipRect.y = 0.0f;
		_clipRect.width = 1.0f;
		_clipRect.height = 1.0f;
		imgBlock.ClipRect = _clipRect;
		imgFront.ClipRect = _clipRect;

		gm.blockMgr.RemoveBlockObject(this);

		
	}

	public void ExitPotal(int posX, int posY, voidDelegate dropComplete)
	{
		// Starts one row above the cell and fully clipped; as it falls toward the master block's
		// position, UpdateClipped reveals it.
		SetLocalPos(posX, posY+1);
		SetClippedBlock();
		
		SetBoardPosition(posX, posY);
		_velocityX = 0.0f;
		_accelX = 0.0f;
		SetDropMove((int)(_masterBlock.localPos.x), (int) _masterBlock.localPos.y, dropComplete);
		
	}

	public void LockingConvetPowerBlock( float time)
	{
		StartCoroutine(CoLockingConvertPowerBlock(time));

	}

	/// <summary>
	/// After the delay it also waits while all blocks are stopped, then unmarks the master block
	/// and reactivates its cell.
	/// </summary>
	public IEnumerator CoLockingConvertPowerBlock(float time)
	{
		yield return new WaitForSeconds(time);
		while(gm.IsAllStopBlocks())
		{
			yield return null;
		}

		_masterBlock.markedForDestroy = false;
		_masterBlock.master.isActive = true;

	}
	public void OnBoardStabilize()
	{
		_isDrop = false;
		_accelX = 0.0f;
		_accelY = 0.0f;
		_velocityX = 0.0f;
		_velocityY = 0.0f;;
		// Resyncs the integer position from the transform so that later moves start from where the
		// block really is.
		_localPosX = (int)_myTrans.localPosition.x;
		_localPosY = (int)_myTrans.localPosition.y;
		
		Playtk2dAnimation("Idle");
		if(psGlow == null)
		{
			AddGlowEffect();
		}
	}

	public void ResetLocalTrans()
	{
		goBlock.transform.localPosition = Vector3.zero;
		goBlock.transform.localEulerAngles = Vector3.zero;
		goBlock.transform.localScale = Vector3.one;
	}

	public void Show()
	{
		// Only z stays 0; SetRealLocalPositon puts x and y back from the tracked integers.
		transform.localPosition = Vector3.zero;
		PlayAnimation(ANINAME_APPEAR);
		SetRealLocalPositon();
	}
	
	public void Hide()
	{
		PlayAnimation(ANINAME_DISAPPEAR);
	}

	public void Playtk2dAnimation(string name)
	{
		if(imgAnimator.enabled)
		{
			if(imgAnimator.Library != null)
			{
				imgAnimator.Play(name);
			}
		}
	}

	private void PlayAnimation(string name)
	{
		_animation.Play(name);
		isResetShape = false;
	}

	public void StopAnimation()
	{
		imgAnimator.Stop();
		// With the animator disabled, Playtk2dAnimation does nothing until SetBlockImage finds a
		// library again.
		imgAnimator.enabled = false;
	}

	public void AniAddBombCount(int currCount, int nextCount)
	{
	
		StartCoroutine(aniBombCount(currCount, nextCount));
	}

	/// <summary>
	/// Counts up one step every 0.2 s with the cell showing a dotted-line mark; going from 2 to 4
	/// takes 0.4 s.
	/// </summary>
	private IEnumerator aniBombCount(int currCount, int nextCount)
	{
		_masterBlock.master.OnMark(MarkType.DotLine);
		while(currCount != nextCount)
		{
			yield return new WaitForSeconds(0.2f);
			
			currCount++;
			
			SetImgCount(currCount);
		}

		_masterBlock.master.OffMark();
	}
	#endregion
}
