/*
 * Scrolls the world map vertically by moving the worlds object's local y. A one-finger drag moves
 * it directly, a release starts a glide slowed by friction, and an overshoot of up to 270 units
 * past the 0 to -7000 range springs back with an iTween. Every position change calls
 * UpdateWorldMap, which keeps loaded through loadMaps and StageManager only the map sections near
 * the view. MoveStageEvent tweens the map to a given stage and sets moveEvent while it runs; this
 * suspends input here and lets StageSelect wait for the move.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldScroll : MonoBehaviour {
	
	public GameObject effectWorldS;
	public GameObject effectWorldC;
	public GameObject worlds;

	public static WorldScroll instance;

	float _maxWorldPosY = 0f;
	float _minWorldPosY = -7000f;
	
	bool _isDrag;
	bool _isScroll;
	
	float _defaultFriction = 150f; //마찰력
	float _maxVelocity = 4000f;
	float _velocityY;
	float _accelY;

	/// <summary>
	/// How far SetScroll lets the map go past either bound; IsEndPos treats 95% of it (256.5) as
	/// the stop point.
	/// </summary>
	float _springDist = 270f;

	float _prevY;
	float _currY;
	/// <summary>
	/// The last three drag samples, oldest first, which GetVelocytiy uses to estimate the release
	/// speed.
	/// </summary>
	float [] _prevYs = new float[3];

	public bool moveEvent = false;
	public tk2dSpriteCollectionData dummySpriteCollection;
	public List<LoadSpriteCollection> loadMaps = new List<LoadSpriteCollection>();

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		InitValues();
	}

	void OnDisable()
	{
	}

	void Start() {
	}
	
	void OnDestroy()
	{
		RemoveWorlds();
				
		instance = null;
	}

	void InitValues()
	{
		moveEvent = false;
		_isDrag = false;
		_prevY = _currY = 0f;
		
		_prevYs[0] = _prevYs[1] = _prevYs[2] = _currY;		
	}
	
	/// <summary>
	/// Touch and glide state is reset whenever the stage-select view is not on top or a world-map
	/// event runs, so a drag cannot carry over across those.
	/// </summary>
	void Update () {
		if( !UIMgr.instance.IsTopView(UI_VIEW.STAGE_SELECT) )
		{
			InitValues();
			return;
		}

		if( PlayResultData.IsWorldMapEvent() )
		{
			InitValues();
			return;
		}

		if( moveEvent )
			return;
		
		if( !_isDrag && _isScroll )
		{
			UpdateScroll();
		}
					
		if(IsTouchDown())
		{		
			DragStart();
		}
		else if(IsTouchUp() && _isDrag)
		{		
			DragEnd();
		}
		else if(_isDrag)
		{
			Draging();
		}
	}
	
	void UpdateScroll()
	{
		// 마찰력
		if( _velocityY > 0f )
		{
			// Friction always opposes motion and grows with speed: 1 + 150·|v|/4000 per frame,
			// e.g. v = 4000 gives -151 and v = 400 gives -16. It is applied once per Update with
			// no time scaling.
			_accelY = -1f * ( 1f + _defaultFriction * (Mathf.Abs(_velocityY) / _maxVelocity) );
		}
		else
		{
			_accelY = 1f + _defaultFriction * (Mathf.Abs(_velocityY) / _maxVelocity);
		}

		_velocityY = _velocityY + _accelY;
		SetScroll(_velocityY);		

		if( IsEndScroll() )
		{
			_isScroll = false;
			
			// 끝위치 보정
			if( worlds.transform.localPosition.y < _minWorldPosY ||
			   worlds.transform.localPosition.y > _maxWorldPosY )
			{
				Vector3 pos = worlds.transform.localPosition;
				if( worlds.transform.localPosition.y < _minWorldPosY )
				{
					// -Y
					pos.y = _minWorldPosY;
				}
				else
				{
					// +Y
					pos.y = _maxWorldPosY;
				}
				
				float duration = 0.5f;
				// Returns to the nearest bound over 0.5 s; Update keeps running during the tween,
				// so a new touch can start a drag while it plays.
				iTween.MoveTo( worlds, iTween.Hash( "position", pos, "islocal", true, "time", duration, "easetype", iTween.EaseType.easeOutCubic));
			}
		}
	}

	// 터치 처음
	bool IsTouchDown()
	{
		// Only the first touch counts, and mouse input is not read here.
		if( Input.touchCount > 0 )
		{
			if( Input.GetTouch(0).phase == TouchPhase.Began )
			{
				return true;
			}
		}		
		return false;
	}
	
	// 터치 끝
	bool IsTouchUp()
	{
		if( Input.touchCount > 0 )
		{
			if( Input.GetTouch(0).phase == TouchPhase.Ended )
			{
				return true;
			}
		}		
		return false;
	}
	
	float GetTouchToWorldMapPostionY()
	{
		Vector3 pos = Vector3.zero;
		pos.y = Input.GetTouch(0).position.y;
		
		// Only the screen y is used; it is converted with Util.ConvertScreenToNGUIPos before use.
		Vector2 v2Pos = Util.ConvertScreenToNGUIPos(pos); 
		return v2Pos.y;
	}
		
	void DragStart()
	{
		iTween.Stop(gameObject);

		_isDrag = true;
		_prevY = _currY = GetTouchToWorldMapPostionY();

		_prevYs[0] = _prevYs[1] = _prevYs[2] = _currY;
	}

	void Draging()
	{
		_currY = GetTouchToWorldMapPostionY();

		// ConvertWorldPos negates this, so the map moves by curr - prev and follows the finger: a
		// finger rising 10 units lifts the map 10 units.
		float distY = _prevY - _currY;
		SetScroll(distY);
		_prevY = _currY;

		for(int i=0; i<2; i++)
		{
			_prevYs[i] = _prevYs[i+1];
		}
		_prevYs[2] = _currY;
	}
	
	void DragEnd()
	{
		_isDrag = false;
		_currY = GetTouchToWorldMapPostionY();
		
		float distY = _prevY - _currY;
		SetScroll(distY);
		
		_velocityY = GetVelocytiy();
		_isScroll = true;
	}

	/// <summary>
	/// Outside the range, the glide stops once velocity is below the 4000 cap (a signed comparison)
	/// or the map reaches 95% of the spring distance; inside the range it stops when the next
	/// friction step would reverse the direction.
	/// </summary>
	bool IsEndScroll()
	{
		if( worlds.transform.localPosition.y < _minWorldPosY ||
			worlds.transform.localPosition.y > _maxWorldPosY )
		{
			if( _velocityY < _maxVelocity || IsEndPos() )
				return true;
			return false;
		}

		if( Mathf.Abs(_velocityY) <= Mathf.Abs(_accelY) )
			return true;

		return false;
	}

	bool IsEndPos()
	{
		Vector3 pos = worlds.transform.localPosition;
		if( pos.y >= _maxWorldPosY + (_springDist*0.95f) )
		{
			return true;
		}
		else if( pos.y <= _minWorldPosY - (_springDist*0.95f))
		{
			return true;
		}
		return false;
	}
	
	void SetScroll(float distY)
	{
		Vector3 pos = worlds.transform.localPosition;
			
		float newPosY = pos.y + ConvertWorldPos(distY);
		// Clamps to [-7270, 270], the range widened by the spring distance.
		newPosY = Mathf.Max(newPosY, _minWorldPosY - _springDist);
		newPosY = Mathf.Min(newPosY, _maxWorldPosY + _springDist);

		pos.y = newPosY;
		worlds.transform.localPosition = pos;

		UpdateWorldMap();
	}
		
	float GetVelocytiy()
	{
		// Weighted distance from the recent samples to the release point, capped at ±4000.
		// Example: samples 100, 110, 120 and release at 130 give -7.5 - 4 - 1.5 = -13, so the map
		// keeps gliding up by 13, then less each frame.
		float distY = (_prevYs[2] - _currY) * 0.75f + 
					  (_prevYs[1] - _currY) * 0.20f + 
					  (_prevYs[0] - _currY) * 0.05f;	
		if( Mathf.Abs(distY) > _maxVelocity )
		{
			if( distY > 0f )
				distY = _maxVelocity;
			else
				distY = -_maxVelocity;
		}
		return distY;
	}
		
	float ConvertWorldPos(float distY)
	{
		float center = -1f * distY;
		return center;	
	}
			
	public void SetWorldPosition(int stageNumber)
	{
		// 전체 스테이지 직선 배치
		Vector3 stagePosition = StageManager.instacne.GetStageSelectPosition(stageNumber);
		// Converts the stage's world position into the worlds object's local space.
		Vector3 stageWorldLocal = worlds.transform.InverseTransformPoint(stagePosition);

		float yy = stageWorldLocal.y;
		// The target map y is the negated stage height plus 60, clamped to [-7000, 0], e.g. a
		// stage at local y 1000 puts the map at -1060.
		yy += 60;
		yy *= -1;		
		if( yy < _minWorldPosY )
		{
			yy = _minWorldPosY;
		}
		else if( yy > _maxWorldPosY )
		{
			yy = _maxWorldPosY;
		}
						
		Vector3 pos = worlds.transform.localPosition;
		pos.y = yy; 
		worlds.transform.localPosition = pos;

		UpdateWorldMap();
	}
	
	public void MoveStageEvent(int dstStageNum)
	{
		StartCoroutine( coMoveToStage(dstStageNum) );
	}

	IEnumerator coMoveToStage(int dstStageNum)
	{		
		moveEvent = true;		
		
		StageSelect dstStage = StageManager.instacne.GetStageSelect(dstStageNum);
		Vector3 dstStagePos = worlds.transform.InverseTransformPoint( dstStage.transform.position );
		float dstStagePosY = dstStagePos.y;
		dstStagePosY += 60;
		dstStagePosY *= -1;
		if( dstStagePosY < _minWorldPosY )
		{
			dstStagePosY = _minWorldPosY;
		}
		else if( dstStagePosY > _maxWorldPosY )
		{
			dstStagePosY = _maxWorldPosY;
		}
		
		float currPosY = worlds.transform.localPosition.y;
		float speed = 300f;
		// Constant speed of 300 units per second, e.g. moving from 0 to -1060 takes about 3.53 s;
		// the wait below uses the same time, and moveEvent drops after it.
		float time = Mathf.Abs(dstStagePosY - currPosY) / speed;
		
		iTween.MoveTo(worlds, iTween.Hash( "y", dstStagePosY, "time", time, "islocal", true));
		
		yield return new WaitForSeconds(time);
		UpdateWorldMap();

		moveEvent = false;
	}

	void UpdateWorldMap()
	{
		float currY = Mathf.Abs(worlds.transform.localPosition.y);
		// The section index is |y| / 1136 rounded to the nearest integer, e.g. y = -2500 gives
		// 2.7, so 2. Sections 0 to worldNum-2 and worldNum+2 to 6 are unloaded, and the three
		// around worldNum are loaded.
		int worldNum = (int)((currY / 1136f) + 0.5f);

		for(int i=worldNum - 2; i>=0; i--)
		{
			UnLoadMap(i);
		}

		for(int i=worldNum + 2; i<7; i++)
		{
			UnLoadMap(i);
		}

		LoadMap(worldNum - 1);
		LoadMap(worldNum);
		LoadMap(worldNum + 1);		
	}

	void UnLoadMap(int worldNum)
	{
		// Accepts indices 0..7, so loadMaps needs eight entries.
		if( worldNum < 0 || worldNum > 7 )
			return;

		if( loadMaps[worldNum].isLoaded )
		{
			// Points the section at the placeholder collection before hiding it.
			loadMaps[worldNum].SetSpriteCollection( dummySpriteCollection, "white" );
			loadMaps[worldNum].gameObject.SetActive( false );

			loadMaps[worldNum].isLoaded = false;
		}
	}

	void LoadMap(int worldNum)
	{
		if( worldNum < 0 || worldNum > 7 )
			return;

		// A section is loaded only if it is neither marked loaded nor active.
		if( !loadMaps[worldNum].isLoaded && !loadMaps[worldNum].gameObject.activeSelf )
		{
			loadMaps[worldNum].gameObject.SetActive( true );

			StageManager.instacne.LoadEpisodeStage(worldNum, true);
		}
	}

	void RemoveWorlds()
	{
		for(int i=0; i<=7; i++)
		{
			RemoveWorld(i);
		}		
	}

	void RemoveWorld(int worldNum)
	{
		string name = string.Format("World{0}", worldNum);
		Transform child = worlds.transform.FindChild(name);
		if(child != null)
		{
			// When this object is destroyed, children named World0 to World7 are destroyed
			// immediately, with asset destruction allowed.
			DestroyImmediate(child.gameObject, true);
		}
	}
}
