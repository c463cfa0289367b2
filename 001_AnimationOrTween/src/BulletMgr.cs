/*
 * Creates, fires and recycles projectiles. A lazy singleton finds the object named BulletMgr.
 * Start registers with GameMgr and preallocates ten bullets each for ONE_LINE_BOMB and
 * THREE_LINE_BOMB, the only pooled types. ShotPowerBlock either aims a straight bullet at a point
 * or sends one off a board edge, and Bullet calls RemoveBullet when done, which pools or destroys
 * it. SetBoardWorldPostion must be called before directional shots, since the edge targets come
 * from those bounds.
 */
using UnityEngine;
using System.Collections.Generic;


public class BulletMgr : MonoBehaviour {
	private const int DIR_LEFT = 0;
	private const int DIR_RIGHT = 1;
	private const int DIR_TOP = 2;
	private const int DIR_BOTTOM = 3;
	

	/// <summary>
	/// Each angle is the direction's Atan2 angle plus PI, in degrees, the same convention as the
	/// aimed shot: moving left (PI) gives 0, right (0) gives 180, up gives 270 and down gives 90.
	/// </summary>
	Vector3 leftEulerAngle = new Vector3(0f, 0f, 0f);
	Vector3 rightEulerAngle = new Vector3(0f, 0f, 180f);
	Vector3 topEulerAngle = new Vector3(0f, 0f, 270f);
	Vector3 bottomEulerAngle = new Vector3(0f, 0f, 90f);





	public GameObject charaSkillPrefab;
	public GameObject charaLastSkillPrefab;
	public GameObject oneLineBomb;
	public GameObject oneLineBomb2;
	public GameObject threeLineBomb;

	GameMgr _gm;

	Dictionary<BULLET_TYPE, List<Bullet>> _dicFreeList = new Dictionary<BULLET_TYPE, List<Bullet>>();

	//-------------------------------------------------
	// information.
	//-------------------------------------------------
	float _boardMinX;
	float _boardMaxX;
	float _boardMinY;
	float _boardMaxY;


	
	private static BulletMgr _instance;
	// 싱글톤 인스턴스
	public static BulletMgr instance {
		get {
			if (_instance == null) {
				// If no object with that name exists, GetComponent is called on null and throws.
				GameObject singletonObject = GameObject.Find("BulletMgr");
				_instance = singletonObject.GetComponent<BulletMgr>();
			}
			return _instance;
		}
	}

	// Use this for initialization
	void Start () {
		_gm = GameMgr.instance;
		GameMgr.instance.bulletMgr = this;
		InitFreeList();
	}

	void OnDestroy() {
		foreach(BULLET_TYPE type in _dicFreeList.Keys ) {
			_dicFreeList[type].Clear();
		}
		_dicFreeList.Clear();

		_gm = null;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetBoardWorldPostion(float minX, float maxX, float minY, float maxY) {
		_boardMinX = minX;
		_boardMaxX = maxX;
		_boardMinY = minY;
		_boardMaxY = maxY;
	}

	//--------------------------------------------------
	// Free object init
	//--------------------------------------------------
	void InitFreeList() {
		// remove all child bullets.
		for(int i=transform.childCount-1; i>=0; i--) {
			Transform child = transform.GetChild(i);
			DestroyImmediate(child.gameObject);
		}

		_dicFreeList.Clear();

		List<Bullet> line3List = new List<Bullet>();
		List<Bullet> chara3List = new List<Bullet>();

		_dicFreeList.Add( BULLET_TYPE.ONE_LINE_BOMB, line3List );
		_dicFreeList.Add( BULLET_TYPE.THREE_LINE_BOMB, chara3List );

		AddFreeList(10, oneLineBomb, line3List);
		AddFreeList(10, threeLineBomb, chara3List);
	}

	void AddFreeList(int count, GameObject prefab, List<Bullet> freeList) {
		for(int i=0; i<count; i++) {
			GameObject newObj = GameObject.Instantiate(prefab) as GameObject;
			newObj.transform.parent = transform;
			newObj.SetActive(false);
			freeList.Add( newObj.GetComponent<Bullet>() );
		}
	}

	public void ShotPowerBlock(BULLET_TYPE type, Vector3 srcPos, Vector3 destPos) {
		Bullet bullet = NewBullet(type);

		bullet.transform.position = srcPos;
		
		Vector3 move = destPos - srcPos;
		float dist = move.magnitude;
		float angle = Mathf.Atan2( move.y, move.x );
		Vector3 euler = Vector3.zero;
		euler.z = (angle + Mathf.PI) * Mathf.Rad2Deg;
		bullet.transform.localEulerAngles = euler;

		// Speed is a fixed fraction of the distance, so the bullet arrives in about 15 fixed steps
		// whatever the range: a distance of 3 gives 0.2 per step.
		float speed = dist / 15;
		bullet.SetMove(speed, destPos);
		// Passing true makes the bullet stop at destPos instead of flying on.
		bullet.Play(true);
	}

	public void ShotPowerBlock(BULLET_TYPE type, Vector3 srcPos, int dir) {
		Bullet bullet = NewBullet(type);
		bullet.transform.position = srcPos;

		// Direction shots fly at a constant 0.04 per step toward a point one unit beyond the board
		// edge, and Play(false) lets them pass it until the four-second timeout.
		float speed = 0.04f;
		Vector3 destPos = srcPos;

		// A dir outside 0 to 3 leaves destPos equal to srcPos, so the direction normalizes to zero
		// and the bullet stays put until it times out.
		if (dir == DIR_LEFT) {
			destPos.x = _boardMinX - 1f;
			bullet.transform.localEulerAngles = leftEulerAngle;
		}
		else if (dir == DIR_RIGHT) {
			destPos.x = _boardMaxX + 1f;
			bullet.transform.localEulerAngles = rightEulerAngle;
		}
		else if (dir == DIR_TOP) {
			destPos.y = _boardMaxY + 1f;
			bullet.transform.localEulerAngles = topEulerAngle;
		}
		else if (dir == DIR_BOTTOM) {
			destPos.y = _boardMinY - 1f;
			bullet.transform.localEulerAngles = bottomEulerAngle;
		}

		bullet.SetMove(speed, destPos);
		bullet.Play(false);
	}




	public Bullet NewBullet(BULLET_TYPE bulletType) {
		Bullet bullet = null;

		// Unpooled types are always instantiated fresh. An empty pool also instantiates, and
		// RemoveBullet later adds that extra bullet to the pool, so pools grow under load.
		if (_dicFreeList.ContainsKey(bulletType) == false) {
			GameObject bulletObj = GameObject.Instantiate(GetBulletPrefab(bulletType)) as GameObject;
			bulletObj.gameObject.SetActive(true);
			bullet = bulletObj.GetComponent<Bullet>();
		}
		else {
			List<Bullet> freeList = _dicFreeList[bulletType];
			if (freeList.Count > 0) {
				bullet = freeList[0];
				freeList.RemoveAt(0);
				bullet.gameObject.SetActive(true);
			}
			else {
				GameObject bulletObj = GameObject.Instantiate(GetBulletPrefab(bulletType)) as GameObject;
				bulletObj.gameObject.SetActive(true);
				bullet = bulletObj.GetComponent<Bullet>();
			}
		}

		return bullet;
	}

	public void RemoveBullet(Bullet removeBullet) {
		removeBullet.gameObject.SetActive( false );

		// Bullet types without a pool are destroyed immediately.
		if (_dicFreeList.ContainsKey(removeBullet.bulletType)) {
			_dicFreeList[removeBullet.bulletType].Add( removeBullet );
		}
		else {
			DestroyImmediate( removeBullet.gameObject );
		}
	}

	public GameObject GetBulletPrefab(BULLET_TYPE bulletType) {
		GameObject prefab = null;

		switch(bulletType) {
		case BULLET_TYPE.CHARA_SKILL1: prefab = charaSkillPrefab; break;
		case BULLET_TYPE.ONE_LINE_BOMB: prefab = oneLineBomb; break;
		case BULLET_TYPE.ONE_LINE_BOMB2: prefab = oneLineBomb2; break;
		case BULLET_TYPE.THREE_LINE_BOMB: prefab = threeLineBomb; break;
		case BULLET_TYPE.CHARA_LAST: prefab = charaLastSkillPrefab; break;
		}
		return prefab;
	}
}
