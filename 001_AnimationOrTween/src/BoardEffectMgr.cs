/*
 * Pools and plays board visual effects. Awake registers this object as the static singleton and
 * maps each EFFECT_TYPE to its prefab. Start then creates inactive copies of the prefabs as
 * children, kept in a free list for each type. DoBoardEffect takes an effect from its type's list,
 * places it on a cell's world position and plays it, and RemoveBoardEffect deactivates it and puts
 * it back. The REACT_EAT particle burst is not pooled: DoEffect instantiates it, tracks it in a
 * list and schedules its destruction, while Update prunes destroyed entries and Reset destroys the
 * rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardEffectMgr : MonoBehaviour {
	public GameObject ringPrefab;
    public GameObject crossPrefab;
    public GameObject ringCrossPrefab;
    public GameObject ribonPrefab;
    public GameObject joinPrefab;
    public GameObject reactEatPrefab;
	public GameObject destroyPrefab;
    public GameObject rotDestroyPrefab;
	public GameObject goldDestroyPrefab;
	public GameObject jellyPrefab;
	public GameObject stonePrefab;
	public GameObject potalPrefabA;
	public GameObject potalPrefabB;

    public GameObject rotChangePrefab;
    public GameObject rotRefreshPrefab;
    public GameObject bombDestroyPrefab;
    public GameObject bombGameOverPrefab;
    public GameObject removeBlockPrefab;
    
    private GameMgr _gm;
	private static BoardEffectMgr _instance;
    public static BoardEffectMgr instance {
		get {
			return _instance;
		}
	}

    private Dictionary<EFFECT_TYPE, GameObject> _dicEffectPrefab = new Dictionary<EFFECT_TYPE, GameObject>();

	/// <summary>
	/// Cached REACT_EAT lifetime; -1 means not yet measured, so the first DoEffect call computes it
	/// from that instance and later calls reuse it.
	/// </summary>
	float _reactEatDelay = -1;

	/// <summary>
	/// REACT_EAT objects still alive; Unity reports a destroyed object as == null, which is how
	/// Update and Reset spot them.
	/// </summary>
	List<GameObject> _effectList = new List<GameObject>();
    /// <summary>
    /// Inactive pooled effects per type. Only types given a list in InitFreeList can be requested
    /// from NewBoardEffect, since its indexer throws KeyNotFoundException for others such as
    /// REACT_EAT or POTALA.
    /// </summary>
    private Dictionary<EFFECT_TYPE, List<BoardEffect>> _dicFreeList = new Dictionary<EFFECT_TYPE, List<BoardEffect>>();

    void Awake() {
		_instance = this;
        InitPrefabData();
	}

    void Start() {
        _gm = GameMgr.instance;

        InitFreeList();
	}

    void InitPrefabData() {
        _dicEffectPrefab.Add(EFFECT_TYPE.NORMAL_DESTROY, destroyPrefab);
		_dicEffectPrefab.Add(EFFECT_TYPE.ROT_DESTROY, rotDestroyPrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.GOLD_DESTROY, goldDestroyPrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.RING, ringPrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.CROSS, crossPrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.RIBON_DESTORY, ribonPrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.JOIN, joinPrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.REACT_EAT, reactEatPrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.JELLY_DESTROY, jellyPrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.STONE_DESTROY, stonePrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.POTALA, potalPrefabA);
        _dicEffectPrefab.Add(EFFECT_TYPE.POTALB, potalPrefabB);
        _dicEffectPrefab.Add(EFFECT_TYPE.RING_CROSS, ringCrossPrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.ROT_CHANGE, rotChangePrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.ROT_REFRESH, rotRefreshPrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.BOMB_DESTROY, bombDestroyPrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.BOMB_GAMEOVER, bombGameOverPrefab);
        _dicEffectPrefab.Add(EFFECT_TYPE.REMOVE_BLOCK, removeBlockPrefab);
    }

    void InitFreeList() {
        // Removes leftover children first so the pool holds only the instances created below;
        // iterating backwards keeps indices valid while children are destroyed.
        for (int i = transform.childCount - 1; i >= 0; --i) {
            Transform child = transform.GetChild(i);
            DestroyImmediate(child.gameObject);
        }

        _dicFreeList.Clear();
        CreateFreeList(EFFECT_TYPE.NORMAL_DESTROY, destroyPrefab, 25);
        CreateFreeList(EFFECT_TYPE.RING, ringPrefab, 2);
        CreateFreeList(EFFECT_TYPE.CROSS, crossPrefab, 2);
        CreateFreeList(EFFECT_TYPE.RING_CROSS, ringCrossPrefab, 2);
        CreateFreeList(EFFECT_TYPE.RIBON_DESTORY, ribonPrefab, 2);
        CreateFreeList(EFFECT_TYPE.JOIN, joinPrefab, 3);
        CreateFreeList(EFFECT_TYPE.ROT_DESTROY, rotDestroyPrefab, 5);
        CreateFreeList(EFFECT_TYPE.GOLD_DESTROY, goldDestroyPrefab, 2);
        CreateFreeList(EFFECT_TYPE.JELLY_DESTROY, jellyPrefab, 3);
        CreateFreeList(EFFECT_TYPE.STONE_DESTROY, stonePrefab, 3);
        CreateFreeList(EFFECT_TYPE.ROT_CHANGE, rotChangePrefab, 4);
        CreateFreeList(EFFECT_TYPE.ROT_REFRESH, rotRefreshPrefab, 4);
        // A count of 0 registers the type with an empty list, so the first request instantiates a
        // fresh object, which RemoveBoardEffect later adds to the list.
        CreateFreeList(EFFECT_TYPE.BOMB_DESTROY, bombDestroyPrefab, 0);
        CreateFreeList(EFFECT_TYPE.BOMB_GAMEOVER, bombGameOverPrefab, 0);
        CreateFreeList(EFFECT_TYPE.REMOVE_BLOCK, rotRefreshPrefab, 0);
    }

    void CreateFreeList(EFFECT_TYPE effectType, GameObject prefab, int count) {
        List<BoardEffect> freeList = new List<BoardEffect>();
        for (int i = 0; i < count; ++i) {
            GameObject go = (GameObject)Instantiate(prefab);
            go.transform.parent = transform;
            go.SetActive(false);
            freeList.Add(go.GetComponent<BoardEffect>());
        }
        _dicFreeList.Add(effectType, freeList);
    }

    public BoardEffect NewBoardEffect(EFFECT_TYPE type) {
        BoardEffect freeEffect = null;
        List<BoardEffect> freeList = _dicFreeList[type];
        // An empty list is not an error: a new instance is made from the prefab map and joins the
        // list once it is returned, so a list only grows over time.
        if (freeList.Count == 0) {
            GameObject go = (GameObject)Instantiate(GetEffectPrefab(type));
            go.transform.parent = transform;
            freeEffect = go.GetComponent<BoardEffect>();
        } else {
            freeEffect = freeList[0];
            freeList.RemoveAt(0);
            freeEffect.gameObject.SetActive(true);
        }
        return freeEffect;
    }

    /// <summary>
    /// Return path for effects from NewBoardEffect; the list is chosen by the effect's own
    /// effectType, so that field must match the type it was requested with.
    /// </summary>
    public void RemoveBoardEffect(BoardEffect boardEffect) {
        boardEffect.gameObject.SetActive(false);
        _dicFreeList[boardEffect.effectType].Add(boardEffect);
    }

    public GameObject GetEffectPrefab(EFFECT_TYPE effectType) {
        if (_dicEffectPrefab.ContainsKey(effectType)) {
            return _dicEffectPrefab[effectType];
        }
        return null;
    }

	public void OnDestroy() {
		_effectList.Clear();
        _dicEffectPrefab.Clear();
        foreach (EFFECT_TYPE key in _dicFreeList.Keys) {
            _dicFreeList[key].Clear();
        }
        _dicFreeList.Clear();
        _instance = null;
	}
	
	void Update() {
		for (int i=_effectList.Count-1; i>=0; --i ) {
			if (_effectList[i] == null) {
				_effectList.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Destroys tracked REACT_EAT objects at once instead of waiting for their timed destruction,
	/// pruning already-destroyed entries on the way.
	/// </summary>
	public void Reset() {
		for (int i=_effectList.Count-1; i>=0; --i ) {
			if (_effectList[i] == null) {
				_effectList.RemoveAt(i);
			} else {
				GameObject effectObj = _effectList[i];
				DestroyImmediate(effectObj);
			}
		}
		_effectList.Clear();
	}

	public void DoEffect(EFFECT_TYPE effectType, Vector3 position) {
		switch (effectType) {
			case EFFECT_TYPE.REACT_EAT : {
					GameObject go = (GameObject)GameObject.Instantiate(reactEatPrefab, position, Quaternion.identity);
					_effectList.Add(go);

					ParticleSystem ps = go.GetComponent<ParticleSystem>();
					ps.Play();

					if (_reactEatDelay == -1) {
						_reactEatDelay = GetLifePsLifeTime(go);
					}
					// Timed destroy after the longest child system's delay plus duration, so the
					// burst can finish before removal.
					Destroy(go, _reactEatDelay);
			} break;
		}
	}

    /// <summary>
    /// Needs Start to have run, since it reads the cell through the GameMgr reference cached there.
    /// </summary>
    public void DoBoardEffect(EFFECT_TYPE effectType, int x, int y) {
        Cell cell = _gm.GetCell(x, y);
        BoardEffect effect = NewBoardEffect(effectType); 
        effect.transform.position = cell.worldPos;
        effect.Play();
    }

	/// <summary>
	/// Returns the largest startDelay + duration across the object's particle systems, including
	/// one on the root. For systems with 0.2 + 1.0 and 0 + 1.5 it returns 1.5, and it returns 0
	/// when there are none.
	/// </summary>
	public static float GetLifePsLifeTime(GameObject effectObj) {
		ParticleSystem[] children = effectObj.GetComponentsInChildren<ParticleSystem>();
		float maxTime = 0;
		for (int i = 0; i < children.Length; ++i) {
			float time = children[i].startDelay + children[i].duration;
			if (time > maxTime) {
				maxTime = time;
			}
		}
		return maxTime;
	}
}
