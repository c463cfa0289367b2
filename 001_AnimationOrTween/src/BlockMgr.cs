/*
 * Central factory and pool for board blocks and their effect objects. Awake registers the
 * singleton and GameMgr.blockMgr and collects the BlockDef components. Start resolves sprite ids
 * from the tk2d collections. InitFreeList must run before blocks or effects are requested, since
 * it fills the block pool and creates the effect dictionary. Blocks and effects are handed out by
 * CreateObject, CreateCloneObject and NewEffectObj and come back through RemoveBlockObject and
 * RemoveBlockEffect; flying blocks are tracked separately and destroyed rather than pooled.
 * BlockObj calls back here for sprite collections, animations and sprite ids.
 */
using UnityEngine;
using System.Collections.Generic;


public class BlockMgr : MonoBehaviour {

	/// <summary>
	/// The formats take a 1-based color number, so color index 0 gives block_01, block_01_bomb_01
	/// and block_01_R.
	/// </summary>
	public const string NORMAL_BLOCK_FORMAT = "block_0{0}";
	public const string BOMB_BLOCK_FORMAT = "block_0{0}_bomb_01";
	public const string ROT_BLOCK_FORMAT = "block_0{0}_R";

	public const string RAINBOW_CANDY_NAME = "001";
	public const string QUESTION_BLOCK_NAME = "block_Q";
	public const string GUARD_BLOCK_NAME = "block_defense";
	public const string BLOCK_GOLD_MARK = "block_goldMark";
	public const string BOMB_COUNT_FORMAT = "bomb_count_{0}";
	public const string GOAL_BLOCK_FORMAT = "block_goal_{0}";

	// board shadow effect tag
	public const string GLOW_TAG = "BlockGlow";

	public const int DEFAULT_BLOCK_SORTING_ORDER = 2;

	public tk2dSpriteCollectionData collectionData;
	public tk2dSpriteCollectionData rainbowCandyData;
	public tk2dSpriteAnimation aniRainbowCandy;
	
	// sprite collection id
	int[] _sIdNormals;
	int[] _sIdBombs;
	int[] _sIdRots;
	int _sIdRainbowCandy;
	int _sIdQuestion;
	int _sIdGuard;
	int[] _sIdGoals;
	[HideInInspector]
	public int[] sIdBombCount;
	[HideInInspector]
	public int sIdGoldMark;


	//-- normal block object prefab
	public GameObject blockPrefab;

	//-- block definition object.
	public BlockDef[] blockDefs;

	public GameObject rotEffectPrefab;
	public GameObject goldEffectPrefab;
	public GameObject rainbowEffectPrefab;
	public GameObject ringEffectPrefab;
	public GameObject crossBombEffectPrefab;


	/// <summary>
	/// Glow prefabs indexed by BLOCK_COLOR; CreateBlockGlow instantiates a fresh copy each time
	/// instead of pooling.
	/// </summary>
	public BlockEffect[] glows = new BlockEffect[6];

	// free BlockObj list
	List<BlockObj> _freeBlockList = new List<BlockObj>(128);

	private static BlockMgr instance;

	//-- free effect object list
	Dictionary<FX_BLOCK_TYPE, List<BlockEffect>> _dicFreeEffect = new Dictionary<FX_BLOCK_TYPE, List<BlockEffect>>();

	/// <summary>
	/// Blocks currently flying; bulk removal destroys them instead of returning them to
	/// _freeBlockList.
	/// </summary>
	List<BlockObj> _flyBlockList = new List<BlockObj>();


	public void Awake() {
		instance = this;
		GameMgr.instance.blockMgr = this;
		// The order of the BlockDef components on this object defines the mapping: BLOCK_TYPE
		// value n uses the n-th component.
		blockDefs = gameObject.GetComponents<BlockDef>();
	}


	// Use this for initialization
	void Start () {
		InitSpriteIds();
	}

	// Update is called once per frame
	void Update () {
	
	}

	public static BlockDef GetBlockDef(BLOCK_TYPE blockType) {
		if (blockType == BLOCK_TYPE.NULL) return null;

		// NULL short-circuits to null; every other value indexes blockDefs directly by its enum
		// value.
		return instance.blockDefs[(int)blockType];
	}

	/// <summary>
	/// Linear search that inverts GetBlockDef; a def that is not attached here yields NULL.
	/// </summary>
	public static BLOCK_TYPE GetBlockType(BlockDef def) {
		for(int i=0; i<instance.blockDefs.Length; i++) {
			if (instance.blockDefs[i] == def) {
				return (BLOCK_TYPE)i;
			}
		}

		return BLOCK_TYPE.NULL;
	}

	/// <summary>
	/// Destroys pooled and flying objects and clears the static instance, so later static lookups
	/// no longer see this manager.
	/// </summary>
	void OnDestroy() {
		collectionData = null;
		rainbowCandyData = null;

		// delete free block list
		for(int i=0; i<_freeBlockList.Count; i++) {
			if (_freeBlockList[i] != null && _freeBlockList[i].gameObject != null) {
				Destroy(_freeBlockList[i].gameObject);
			}
			_freeBlockList[i] = null;
		}
		_freeBlockList.Clear();

		// remove all flyblocks
		RemoveAllFlyBlocks();

		// delete free effect object list
		foreach(FX_BLOCK_TYPE t in _dicFreeEffect.Keys) {
			for(int i=0; i<_dicFreeEffect[t].Count; i++) {
				if (_dicFreeEffect[t][i] != null && _dicFreeEffect[t][i].gameObject != null) {
					Destroy(_dicFreeEffect[t][i].gameObject);
				}
				_dicFreeEffect[t][i] = null;
			}
			_dicFreeEffect[t].Clear();
		}
		_dicFreeEffect.Clear();

		instance = null;
	}

	/// <summary>
	/// Resolves every sprite name once, so GetBlockSpriteImageId is a plain array lookup: six
	/// colors, sixteen bomb counts and three goal sprites.
	/// </summary>
	void InitSpriteIds() {
		_sIdNormals = new int[6];
		_sIdBombs = new int[6];
		_sIdRots = new int[6];
		for(int i=0; i<6; i++) {
			_sIdNormals[i] = collectionData.GetSpriteIdByName(string.Format(NORMAL_BLOCK_FORMAT, i+1));
			_sIdBombs[i] = collectionData.GetSpriteIdByName(string.Format(BOMB_BLOCK_FORMAT, i+1));
			_sIdRots[i] = collectionData.GetSpriteIdByName(string.Format(ROT_BLOCK_FORMAT, i+1));
		}

		// The rainbow candy id comes from its own collection, matching what GetSpriteCollection
		// returns for RAINBOW.
		_sIdRainbowCandy = rainbowCandyData.GetSpriteIdByName(RAINBOW_CANDY_NAME);

		_sIdQuestion = collectionData.GetSpriteIdByName(QUESTION_BLOCK_NAME);
		_sIdGuard = collectionData.GetSpriteIdByName(GUARD_BLOCK_NAME);

		// Counts 0 to 15 map to bomb_count_0 through bomb_count_15 without the +1 offset used for
		// colors.
		sIdBombCount = new int[16];
		for(int i=0; i<16; i++) {
			sIdBombCount[i] = collectionData.GetSpriteIdByName(string.Format(BOMB_COUNT_FORMAT, i));
		}

		_sIdGoals = new int[3];
		for(int i=0; i<3; i++) {
			_sIdGoals[i] = collectionData.GetSpriteIdByName(string.Format(GOAL_BLOCK_FORMAT, i+1));
		}

		sIdGoldMark = collectionData.GetSpriteIdByName(BLOCK_GOLD_MARK);
	}


	/// <summary>
	/// Resets all pools. It destroys flying blocks and every child of this object, including
	/// effects parked here by RemoveBlockEffect. It then preallocates 128 inactive blocks and ten
	/// inactive instances for each of the five effect types.
	/// </summary>
	public void InitFreeList() {
		// remove all flyingBlocks
		RemoveAllFlyBlocks();

		// remove all child blockObject.
		for(int i=transform.childCount-1; i>=0; i--) {
			Transform child = transform.GetChild(i);
			DestroyImmediate(child.gameObject);
		}
		_freeBlockList.Clear();
		for(int i=0; i<128; i++){
			GameObject blockObj = GameObject.Instantiate(blockPrefab) as GameObject;
			blockObj.SetActive(false);
			BlockObj bScript = blockObj.GetComponent<BlockObj>();
			_freeBlockList.Add( bScript );
		}

		// init free effect gameObj list
		_dicFreeEffect.Clear();
		List<BlockEffect> rotList = new List<BlockEffect>();
		List<BlockEffect> ringList = new List<BlockEffect>();
		List<BlockEffect> crossList = new List<BlockEffect>();
		List<BlockEffect> goldList = new List<BlockEffect>();
		List<BlockEffect> rainbowList = new List<BlockEffect>();
		_dicFreeEffect.Add( FX_BLOCK_TYPE.ROTTEN, rotList );
		_dicFreeEffect.Add( FX_BLOCK_TYPE.RING, ringList);
		_dicFreeEffect.Add( FX_BLOCK_TYPE.CROSS, crossList );
		_dicFreeEffect.Add( FX_BLOCK_TYPE.GOLD, goldList);
		_dicFreeEffect.Add( FX_BLOCK_TYPE.RAIN_BOW, rainbowList);

		// Each key picks its prefab inside the loop; if no branch matches, fxObj stays null and
		// nothing is added.
		foreach(FX_BLOCK_TYPE k in _dicFreeEffect.Keys) {
			List<BlockEffect> list = _dicFreeEffect[k];
			GameObject fxObj = null;
			for(int i=0; i<10; i++) {
				if (k == FX_BLOCK_TYPE.ROTTEN) {
					fxObj = GameObject.Instantiate(rotEffectPrefab) as GameObject;
				}
				else if (k == FX_BLOCK_TYPE.RING) {
					fxObj = GameObject.Instantiate(ringEffectPrefab) as GameObject;
				}
				else if (k == FX_BLOCK_TYPE.CROSS) {
					fxObj = GameObject.Instantiate(crossBombEffectPrefab) as GameObject;
				}
				else if (k == FX_BLOCK_TYPE.GOLD) {
					fxObj = GameObject.Instantiate(goldEffectPrefab) as GameObject;
				}
				else if (k == FX_BLOCK_TYPE.RAIN_BOW) {
					fxObj = GameObject.Instantiate(rainbowEffectPrefab) as GameObject;
				}

				if (fxObj != null) {
					fxObj.SetActive(false);
					list.Add( fxObj.GetComponent<BlockEffect>() );
				}
			}
		}
	}
	
	/// <summary>
	/// Hands out the front pooled block, or instantiates a new one when the pool is empty; either
	/// way the object is activated before it is returned.
	/// </summary>
	BlockObj GetNewObject() {
		BlockObj newBlockObj;
		if (_freeBlockList.Count == 0) {
			GameObject blockObj = GameObject.Instantiate(blockPrefab) as GameObject;
			newBlockObj = blockObj.GetComponent<BlockObj>();
		}
		else {
			newBlockObj = _freeBlockList[0];
			_freeBlockList.RemoveAt(0);
		}
		newBlockObj.gameObject.SetActive(true);

		return newBlockObj;
	}

	public void RemoveBlockObject(BlockObj blockObj) {
		// cancle all coroutine, animation.
		blockObj.StopAllCoroutines();
		blockObj.StopAnimation();

		blockObj.RemoveAllEffect();
		blockObj.gameObject.SetActive(false);
		_freeBlockList.Add(blockObj);
	}

	//------------ BlockEffect Functions! -------------
	//
	// call by Cell
	//
	public GameObject NewEffectObj(FX_BLOCK_TYPE fxType) {
		BlockEffect blockFX = null;
		GameObject fxObj = null;
		
		List<BlockEffect> effectList = _dicFreeEffect[fxType];
		if (effectList.Count == 0) {
			if (fxType == FX_BLOCK_TYPE.RING) {
				fxObj = GameObject.Instantiate(ringEffectPrefab) as GameObject;
			}
			else if (fxType == FX_BLOCK_TYPE.CROSS) {
				fxObj = GameObject.Instantiate(crossBombEffectPrefab) as GameObject;
			}
			else if (fxType == FX_BLOCK_TYPE.ROTTEN) {
				fxObj = GameObject.Instantiate(rotEffectPrefab) as GameObject;
			}
			else if (fxType == FX_BLOCK_TYPE.GOLD) {
				fxObj = GameObject.Instantiate(goldEffectPrefab) as GameObject;
			}
			else if (fxType == FX_BLOCK_TYPE.RAIN_BOW) {
				fxObj = GameObject.Instantiate(rainbowEffectPrefab) as GameObject;
			}
		}
		else {
			blockFX = effectList[0];
			effectList.RemoveAt(0);

			fxObj = blockFX.gameObject;
			fxObj.SetActive(true);
		}

		if (fxObj != null) {
			fxObj.transform.localPosition = Vector3.zero;
			fxObj.transform.localScale = Vector3.one;
			return fxObj;
		}

		return null;
	}

	//
	// call by cell.
	//
	public void RemoveBlockEffect(BlockEffect blockEffect) {
		// Reparents the effect to this manager so it outlives its cell, and a later InitFreeList
		// child cleanup also removes it; the effect's type field picks the pool it returns to.
		blockEffect.transform.parent = transform;
		_dicFreeEffect[blockEffect.type].Add(blockEffect);
		blockEffect.gameObject.SetActive(false);
	}

	//
	// call by cell
	//
	public BlockEffect CreateBlockGlow(BLOCK_COLOR color) {
		// Glows are not pooled: each call makes an inactive copy, and RemoveBlockGlow destroys it.
		BlockEffect be = GameObject.Instantiate(glows[(int)color]) as BlockEffect;
		be.gameObject.SetActive(false);
		return be;
	}

	//
	// call by cell
	//
	public void RemoveBlockGlow(BlockEffect glow) {
		if (glow != null && glow.gameObject != null) {
			Destroy(glow.gameObject);
		}
	}

	//
	// Oubound functions. called by "BlockObj"
	//
	public tk2dSpriteCollectionData GetSpriteCollection(BLOCK_TYPE blockType) {
		// Rainbow candies draw from their own collection; every other type shares collectionData.
		if (blockType == BLOCK_TYPE.RAINBOW) {
			return rainbowCandyData;
		}

		return collectionData;
	}

	public tk2dSpriteAnimation GetSpriteAnimation(BLOCK_TYPE blockType) {
		if (blockType == BLOCK_TYPE.RAINBOW) {
			return aniRainbowCandy;
		}

		// Only rainbow candies get an animation; every other type gets null.
		return null;
	}

	public int GetBlockSpriteImageId(BLOCK_TYPE blockType, BLOCK_COLOR color, BLOCK_A_TYPE abilityType) {
		int id = -1;
		if (blockType == BLOCK_TYPE.NORMAL) {
			// For normal blocks the ability picks the sprite set: BOMB, ROTTEN, or the plain
			// sprite for any other ability.
			if (abilityType == BLOCK_A_TYPE.BOMB) {
				id = _sIdBombs[(int)color];
			}
			else if (abilityType == BLOCK_A_TYPE.ROTTEN) {
				id = _sIdRots[(int)color];
			}
			else {
				id = _sIdNormals[(int)color];
			}
		}
		else if (blockType == BLOCK_TYPE.RAINBOW) {
			id = _sIdRainbowCandy;
		}
		else if (blockType == BLOCK_TYPE.GUARD) {
			id = _sIdGuard;
		}
		else if (blockType == BLOCK_TYPE.QUESTION) {
			id = _sIdQuestion;
		}
		else if (blockType == BLOCK_TYPE.GOAL) {
			// Only three goal sprites exist, so any color after C3 is drawn with the C1 goal
			// sprite.
			if (color > BLOCK_COLOR.C3) {
				color = BLOCK_COLOR.C1;
			}
			id = _sIdGoals[(int)color];
		}
		else {
			id = _sIdNormals[(int)color];
		}

		return id;
	}
	


	//----------------------------------------
	// Clone Block, called by ItemGen
	//----------------------------------------
	public BlockObj CreateCloneObject(BlockObj srcObj) {
		// Takes a pooled block, parents it to the board at unit scale, then lets the source copy
		// its state onto it.
		BlockObj newBlock = GetNewObject();
		newBlock.transform.parent = GameMgr.instance.boardTrans;
		newBlock.transform.localScale = new Vector3(1f, 1f, 1f);
		srcObj.CopyTo(newBlock);
		return newBlock;
	}

	public BlockObj CreateObject() {
		BlockObj newBlock = GetNewObject();
		// Clears effects that a freshly instantiated block may carry; pooled blocks already went
		// through RemoveBlockObject.
		newBlock.RemoveAllEffect();
		newBlock.transform.parent = GameMgr.instance.boardTrans;
		newBlock.transform.localScale = new Vector3(1f, 1f, 1f);
		return newBlock;
	}

	// Call by BlockManager
	public bool IsFlyBlocks() {
		if (_flyBlockList.Count > 0) {
			return true;
		}
		
		return false;
	}
	
	// Call by BlockManager
	public void RemoveAllFlyBlocks() {
		// Flying blocks are destroyed outright rather than pooled.
		for(int i=0; i<_flyBlockList.Count; i++) {
			if (_flyBlockList[i] != null && _flyBlockList[i].gameObject != null) {
				Destroy(_flyBlockList[i].gameObject);
			}
			_flyBlockList[i] = null;
		}
		_flyBlockList.Clear();
	}

	// Call by Cell.cs -> AddFlyBlock
	public void AddFlyBlockObj(BlockObj blockObj) {
		// Null is ignored, so the count read by IsFlyBlocks reflects only real blocks.
		if (blockObj != null) {
			_flyBlockList.Add(blockObj);
		}
	}

	// call by BlockMgr -> FlyBlock.
	public void RemoveFlyBlockObj(BlockObj blockObj) {
		// Removes the first matching entry; a block that is not in the list is ignored.
		_flyBlockList.Remove(blockObj);
	}
	
}
