/*
 * Central store of tile sprite ids and outline tiles for the puzzle board. On Start it resolves
 * tk2d sprite names into ids. These are thirteen tile shapes, each in four suffix variants, from
 * the normal collection, plus lock, stone, gold, jelly, portal and goal sprites from the special
 * collection and rainbow water frames from their own collection. The getters then map a tile type
 * with durability, or a board position, to an id. It also instantiates the empty tiles that ring
 * the board and keeps them in a list so highlight changes and cleanup reach every one. The static
 * instance is set in Awake or, if read earlier, found on an object named "TileMgr".
 */
using UnityEngine;
using System.Collections.Generic;

public class TileMgr : MonoBehaviour
{
    /// <summary>
    /// Every TileDef component on this object, in component order. GetTileDef and GetTileType treat
    /// the array index as the TILE_TYPE value, so reordering the components changes the mapping.
    /// </summary>
    public TileDef[] tileDefs;

    private const string LOCK_NAME = "block_ribbon_1";
    private const string STONE1_NAME = "Block_Rock01";
    private const string STONE2_NAME = "Block_Rock02";
    private const string STONE3_NAME = "Block_Rock03";
    /// <summary>
    /// {0} is filled with 1, 4, 7 and so on, three apart, in InitSpriteIds.
    /// </summary>
    private const string RAINBOW_WATER_FORMAT = "Block_water_0{0}";
    private const string RAINBOW_WATER_BG = "Block_water_bg";
    private const string JELLY1_NAME = "jelly_01";
    private const string JELLY2_NAME = "jelly_02";

    private const string POTALA_NAME = "potal_02";
    private const string POTALB_NAME = "potal_01";
    private const string GOAL_NAME = "tile_goal";

    private const string POTAL_A_ARROW_NAME = "potal_02_arrow";
    private const string POTAL_B_ARROW_NAME = "potal_01_arrow";
    private const string GOAL_ARROW_NAME = "tile_goal_arrow";
    private const string LV1_GOLD_NAME = "Tile_Center_G";
    private const string LV2_GOLD_NAME = "Tile_Center_B";

    /// <summary>
    /// Filled only by CreateEmptyTileObject and walked by the highlight, normal and destroy loops.
    /// </summary>
    private List<EmptyTileObj> _emptyTileObjList = new List<EmptyTileObj>();

    /// <summary>
    /// Index 0 is the plain sprite name and 1 to 3 append a suffix. Every sId shape array uses the
    /// same index, so sIdLeft[2] is the id of "Tile_Left_G".
    /// </summary>
    private string[] _tile_suffix = {string.Empty, "_F", "_G", "_B"};
    private const int NUMBER_TILE_SET = 4;

    [HideInInspector]
    public int[] sIdCenter1 = new int[NUMBER_TILE_SET];
    [HideInInspector]
    public int[] sIdCenter2 = new int[NUMBER_TILE_SET];
    [HideInInspector]
    public int[] sIdLeft = new int[NUMBER_TILE_SET];
    [HideInInspector]
    public int[] sIdDown = new int[NUMBER_TILE_SET];
    [HideInInspector]
    public int[] sIdUp = new int[NUMBER_TILE_SET];
    [HideInInspector]
    public int[] s_IdLeftUp = new int[NUMBER_TILE_SET];
    [HideInInspector]
    public int[] s_IdRightDown = new int[NUMBER_TILE_SET];

    [HideInInspector]
    public int[] s_IdThree1 = new int[NUMBER_TILE_SET];
    [HideInInspector]
    public int[] s_IdThree2 = new int[NUMBER_TILE_SET];
    [HideInInspector]
    public int[] s_IdThree3 = new int[NUMBER_TILE_SET];
    [HideInInspector]
    public int[] s_Up_s = new int[NUMBER_TILE_SET];
    [HideInInspector]
    public int[] s_Down_s = new int[NUMBER_TILE_SET];

    [HideInInspector]
    public int[] sIdAllEmpty = new int[NUMBER_TILE_SET];


    public UnityEngine.Color feaverColor1 = new UnityEngine.Color(0.6156863f, 0.9529412f, 0.9843137f);
    public UnityEngine.Color feaverColor2 = new UnityEngine.Color(1.0f, 0.9843137f, 0.6392157f);
    public UnityEngine.Color highLightColor = new UnityEngine.Color(0.6156863f, 0.9529412f, 0.9843137f);

    public GameObject baseTilePrefb;
    public GameObject emptyTilePrefab;
    public GameObject tileMarkPrefab;

    [HideInInspector]
    public int sIdPotalA_arrow;
    [HideInInspector]
    public int sIdPotalB_arrow;
    [HideInInspector]
    public int sIdGoalArrow;

    public tk2dSpriteCollectionData normalTileCollection;
    public tk2dSpriteCollectionData specialTileCollection;
    public tk2dSpriteCollectionData rainbowWaterCollection;

    [HideInInspector]
    public int sidPotalA;
    [HideInInspector]
    public int sIdPotalB;
    [HideInInspector]
    public int sIdGoal;

    private int _sIdLock;
    private int _sIdStone1;
    private int _sIdStone2;
    private int _sIdStone3;
    /// <summary>
    /// One id per rainbow water fill level, sized from InGameSpecialData's fillCount.
    /// </summary>
    private int[] _sIdRainBowWater;

    public int sIdRainbowWaterBG;

    private int _sIdJelly1;
    private int _sIdJelly2;
    private int _sIdLv1Gold;
    private int _sIdLv2Gold;

    private static TileMgr _instance;

    public static TileMgr instance
    {
        get
        {
            if (_instance == null)
            {
                // Lazy lookup for callers that run before this object's Awake; it requires a scene
                // object named exactly "TileMgr".
                _instance = GameObject.Find("TileMgr").GetComponent<TileMgr>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // Sprite ids are only resolved in Start, so until then every id field still holds 0.
        _instance = this;
        GameMgr.instance.tileMgr = this;
        tileDefs = this.gameObject.GetComponents<TileDef>();
    }

    // Use this for initialization
    void Start()
    {
        InitSpriteIds();
    }

    void OnDestroy()
    {
        // Destroys every outline tile created here before forgetting them, so tiles don't outlive
        // the manager.
        for (int i = 0; i < _emptyTileObjList.Count; ++i)
        {
            if (_emptyTileObjList[i] != null)
            {
                UnityEngine.GameObject.Destroy(_emptyTileObjList[i].gameObject);
                _emptyTileObjList[i] = null;
            }
        }
        _emptyTileObjList.Clear();
        _instance = null;
    }

    void InitSpriteIds()
    {
        // Thirteen shapes times four suffix variants are looked up by name in the normal
        // collection.
        for (int suffix_num = 0; suffix_num < NUMBER_TILE_SET; ++suffix_num)
        {

            sIdCenter1[suffix_num] = normalTileCollection.GetSpriteIdByName("Tile_Center_1" + _tile_suffix[suffix_num]);
            sIdCenter2[suffix_num] = normalTileCollection.GetSpriteIdByName("Tile_Center_2" + _tile_suffix[suffix_num]);
            sIdLeft[suffix_num] = normalTileCollection.GetSpriteIdByName("Tile_Left" + _tile_suffix[suffix_num]);
            sIdUp[suffix_num] = normalTileCollection.GetSpriteIdByName("Tile_Up" + _tile_suffix[suffix_num]);
            sIdDown[suffix_num] = normalTileCollection.GetSpriteIdByName("Tile_Down" + _tile_suffix[suffix_num]);
            s_IdLeftUp[suffix_num] = normalTileCollection.GetSpriteIdByName("Tile_LeftUp" + _tile_suffix[suffix_num]);
            s_IdRightDown[suffix_num] = normalTileCollection.GetSpriteIdByName("Tile_RightDown" + _tile_suffix[suffix_num]);

            s_IdThree1[suffix_num] = normalTileCollection.GetSpriteIdByName("Tile_Three_1" + _tile_suffix[suffix_num]);
            s_IdThree2[suffix_num] = normalTileCollection.GetSpriteIdByName("Tile_Three_2" + _tile_suffix[suffix_num]);
            s_IdThree3[suffix_num] = normalTileCollection.GetSpriteIdByName("Tile_Three_3" + _tile_suffix[suffix_num]);
            s_Up_s[suffix_num] = normalTileCollection.GetSpriteIdByName("Tile_Up_S" + _tile_suffix[suffix_num]);
            s_Down_s[suffix_num] = normalTileCollection.GetSpriteIdByName("Tile_Down_S" + _tile_suffix[suffix_num]);
            sIdAllEmpty[suffix_num] = normalTileCollection.GetSpriteIdByName("Tile_AllEmpty" + _tile_suffix[suffix_num]);

        }

        _sIdLv1Gold = specialTileCollection.GetSpriteIdByName(LV1_GOLD_NAME);
        _sIdLv2Gold = specialTileCollection.GetSpriteIdByName(LV2_GOLD_NAME);

        _sIdLock = specialTileCollection.GetSpriteIdByName(LOCK_NAME);
        _sIdStone1 = specialTileCollection.GetSpriteIdByName(STONE1_NAME);
        _sIdStone2 = specialTileCollection.GetSpriteIdByName(STONE2_NAME);
        _sIdStone3 = specialTileCollection.GetSpriteIdByName(STONE3_NAME);

        RainbowWaterInfo rainbowInfo = InGameSpecialData.instance.rainbowWaterInfo;
        // With fillCount 3, the ids come from Block_water_01, Block_water_04 and Block_water_07.
        _sIdRainBowWater = new int[rainbowInfo.fillCount];
        for (int i = 0; i < rainbowInfo.fillCount; ++i)
        {
            _sIdRainBowWater[i] = rainbowWaterCollection.GetSpriteIdByName(string.Format(RAINBOW_WATER_FORMAT, i * 3 + 1));
        }
        sIdRainbowWaterBG = specialTileCollection.GetSpriteIdByName(RAINBOW_WATER_BG);

        _sIdJelly1 = specialTileCollection.GetSpriteIdByName(JELLY1_NAME);
        _sIdJelly2 = specialTileCollection.GetSpriteIdByName(JELLY2_NAME);

        sidPotalA = specialTileCollection.GetSpriteIdByName(POTALA_NAME);
        sIdPotalA_arrow = specialTileCollection.GetSpriteIdByName(POTAL_A_ARROW_NAME);
        sIdPotalB = specialTileCollection.GetSpriteIdByName(POTALB_NAME);
        sIdPotalB_arrow = specialTileCollection.GetSpriteIdByName(POTAL_B_ARROW_NAME);
        sIdGoal = specialTileCollection.GetSpriteIdByName(GOAL_NAME);
        sIdGoalArrow = specialTileCollection.GetSpriteIdByName(GOAL_ARROW_NAME);
    }

    public void SetHighlightTiles()
    {
        for(int i = 0; i < _emptyTileObjList.Count; ++i)
        {
            _emptyTileObjList[i].SetHightLight();
        }
    }

    public void SetNormalTiles()
    {
        for (int i = 0; i < _emptyTileObjList.Count; ++i)
        {
            _emptyTileObjList[i].SetNormalTile();
        }
    }

	// Update is called once per frame
	void Update () {

	}

    /// <summary>
    /// Only counts 1 and 2 have a sprite; any other count returns -1.
    /// </summary>
    public int GetJellySpriteId(int jellyCount)
    {
        if(jellyCount == 1)
            return _sIdJelly1;
        else if(jellyCount == 2)
            return _sIdJelly2;
        return -1;
    }

    /// <summary>
    /// Level 1 gets the first gold sprite, and every other level, including 0 or negatives, gets
    /// the second.
    /// </summary>
    public int GetGoldSpriteId(int lv)
    {
        if (lv == 1)
            return _sIdLv1Gold;
        else
            return _sIdLv2Gold;
    }

    /// <summary>
    /// Rainbow water front sprites live in their own collection, so callers must pair this with
    /// GetFrontSpriteId.
    /// </summary>
    public tk2dSpriteCollectionData GetFrontCollection(TILE_TYPE type)
    {
        if (type == TILE_TYPE.RAINBOW_WATER)
            return rainbowWaterCollection;
        return specialTileCollection;
    }

    /// <summary>
    /// Stone durability 1 to 3 picks Rock01 to Rock03. Rainbow water durability 3, 2 and 1 pick
    /// fill frames 0, 1 and 2, and 0 reuses frame 2, so fillCount must be at least 3. Any other
    /// type or durability gives -1.
    /// </summary>
    public int GetFrontSpriteId(TILE_TYPE type, int durability)
    {
        if (type == TILE_TYPE.LOCK)
            return _sIdLock;
        else if (type == TILE_TYPE.STONE)
        {
            if (durability == 1)
                return _sIdStone1;
            else if (durability == 2)
                return _sIdStone2;
            else if (durability == 3)
                return _sIdStone3;
        }
        else if (type == TILE_TYPE.RAINBOW_WATER)
        {
            if (durability == 3)
                return _sIdRainBowWater[0];
            else if (durability == 2)
                return _sIdRainBowWater[1];
            else if (durability == 1)
                return _sIdRainBowWater[2];
            else if (durability == 0)
                return _sIdRainBowWater[2];
        }
        return -1;
    }

    /// <summary>
    /// Checkerboard for non-negative positions: an even x+y gives Center1 and an odd one gives
    /// Center2. For example, (2,3) has odd y and even x, so it gets Center2. Only the plain variant
    /// [0] is used. Because C# keeps the sign of %, a negative x or y falls into the Center2
    /// branches.
    /// </summary>
    public int GetTileSpriteId(int posX, int posY)
    {
        int spriteId;
        if (posY % 2 == 0)
        {
            if (posX % 2 == 0)
            {
                spriteId = sIdCenter1[0];
            }
            else
            {
                spriteId = sIdCenter2[0];
            }
        }
        else
        {
            if (posX % 2 == 1)
            {
                spriteId = sIdCenter1[0];
            }
            else
            {
                spriteId = sIdCenter2[0];
            }
        }
        return spriteId;
    }

    /// <summary>
    /// Forgets the tracked tiles without destroying them, so later highlight calls and OnDestroy no
    /// longer reach them.
    /// </summary>
    public void ResetEmptyTileList()
    {
        _emptyTileObjList.Clear();
    }

    /// <summary>
    /// Builds a one-tile ring around the board. The top row at y = height and the bottom row at y =
    /// -1 run x from -1 to width inclusive, which covers the corners. The side columns at x = width
    /// and x = -1 run y from 0 to height - 1. A 3x2 board gets 5 + 5 + 2 + 2 = 14 tiles.
    /// </summary>
    public void CreateOutLines(BoardInfo boardInfo)
    {
        for (int i = -1; i <= boardInfo.width; ++i)
        {
            // 윗부분
            int boardPosY = boardInfo.height;
            GameObject emptyObj = CreateEmptyTileObject();
            emptyObj.SetActive(true);
            Vector3 localPos;
            localPos.x = GameMgr.ConvertBoardPosXToLocalPosX(i);
            localPos.y = GameMgr.ConvertBoardPosYToLocalPosY(boardPosY);
            localPos.z = 0;
            // The parent is set before localPosition so that the position is measured in
            // boardTrans space; the scale is then reset to 1.
            emptyObj.transform.parent = GameMgr.instance.boardTrans;
            emptyObj.transform.localPosition = localPos;
            emptyObj.transform.localScale = new Vector3(1, 1, 1);
            EmptyTileObj emptyTileObj = emptyObj.GetComponent<EmptyTileObj>();
            emptyTileObj.DressOutLineTileUP(boardInfo, i, boardPosY);


            // 밑 부분 -1
            boardPosY = -1;
            emptyObj = CreateEmptyTileObject();
            emptyObj.SetActive(true);
            localPos.x = GameMgr.ConvertBoardPosXToLocalPosX(i);
            localPos.y = GameMgr.ConvertBoardPosYToLocalPosY(boardPosY);
            localPos.z = 0;
            emptyObj.transform.parent = GameMgr.instance.boardTrans;
            emptyObj.transform.localPosition = localPos;
            emptyObj.transform.localScale = new Vector3(1, 1, 1);
            
            emptyTileObj = emptyObj.GetComponent<EmptyTileObj>();
            emptyObj.GetComponent<EmptyTileObj>().DressOutLineTileDown(boardInfo, i, boardPosY);
        }
        for (int j = 0; j < boardInfo.height; ++j)
        {
            // 오른쪽 부분
            int boardPosX = boardInfo.width;
            GameObject emptyObj = CreateEmptyTileObject();
            emptyObj.SetActive(true);
            Vector3 localPos;
            localPos.x = GameMgr.ConvertBoardPosXToLocalPosX(boardPosX);
            localPos.y = GameMgr.ConvertBoardPosYToLocalPosY(j);
            localPos.z = 0;
            emptyObj.transform.parent = GameMgr.instance.boardTrans;
            emptyObj.transform.localPosition = localPos;
            emptyObj.transform.localScale = new Vector3(1, 1, 1);

            EmptyTileObj emptyTileObj = emptyObj.GetComponent<EmptyTileObj>();
            emptyTileObj.DressOutLineTileRight(boardInfo, boardPosX, j);

            // 왼쪽 부분 -1
            boardPosX = -1;
            emptyObj = CreateEmptyTileObject();
            emptyObj.SetActive(true);
            localPos.x = GameMgr.ConvertBoardPosXToLocalPosX(boardPosX);
            localPos.y = GameMgr.ConvertBoardPosYToLocalPosY(j);
            localPos.z = 0;
            emptyObj.transform.parent = GameMgr.instance.boardTrans;
            emptyObj.transform.localPosition = localPos;
            emptyObj.transform.localScale = new Vector3(1, 1, 1);

            emptyTileObj = emptyObj.GetComponent<EmptyTileObj>();
            emptyTileObj.DressOutLineTileLeft(boardInfo, boardPosX, j);
        }
    }

    /// <summary>
    /// The new tile has no parent, so callers must attach it to the board themselves. It is still
    /// tracked for highlighting and destruction.
    /// </summary>
    public GameObject CreateEmptyTileObject()
    {
        GameObject emptyObj = (GameObject)GameObject.Instantiate(emptyTilePrefab);
        emptyObj.SetActive(true);
        _emptyTileObjList.Add(emptyObj.GetComponent<EmptyTileObj>());
     
        return emptyObj;
    }

    public GameObject CreateTileMarkObject()
    {
        // Created under the board transform but not tracked, so OnDestroy does not remove it.
        GameObject obj = Util.CreateGameObject(GameMgr.instance.boardTrans.gameObject, tileMarkPrefab);
        obj.SetActive(true);
        return obj;
    }

    public GameObject CreateBaseObject()
    {
        // Not parented and not tracked; the caller owns its placement and lifetime.
        GameObject emptyObj = (GameObject)GameObject.Instantiate(baseTilePrefb);
        return emptyObj;
    }

    public static TileDef GetTileDef(TILE_TYPE tileType)
    {
        // Portals and the goal share the TileDef at index 0; every other type indexes tileDefs by
        // its enum value, and NULL gives null. This reads _instance directly, so it needs Awake to
        // have run.
        if (tileType == TILE_TYPE.POTAL_A || tileType == TILE_TYPE.POTAL_B || tileType == TILE_TYPE.GOAL)
            return _instance.tileDefs[0];
        else if (tileType != TILE_TYPE.NULL)
            return _instance.tileDefs[(int)tileType];
        return null;
    }

    /// <summary>
    /// Reverse of GetTileDef: returns the first index holding this def, cast to TILE_TYPE. A def
    /// shared through index 0 maps back to (TILE_TYPE)0, and an unknown def gives NULL.
    /// </summary>
    public static TILE_TYPE GetTileType(TileDef def)
    {
        TileDef[] defs = TileMgr._instance.tileDefs;
        for (int i = 0; i < defs.Length; ++i)
        {
            if (defs[i] == def)
            {
                return (TILE_TYPE)i;
            }
        }
        return TILE_TYPE.NULL;
    }
}
