/*
 * Tile keeps the game state of one board cell (type, durability, jelly count, gold level and
 * direction) and keeps that cell's sprites in sync. Type-specific rules come from a TileDef, which
 * is looked up again every time tileType is set, and most queries simply forward to it. The
 * constructor only sets state; InitTile must be called next to build the GameObject and fire
 * OnTileCreate, and after that, changes to the properties redraw the tile. GotHit and SplashDamage
 * apply damage through the TileDef, record the results in BreakInfo, and turn broken special tiles
 * back into NORMAL tiles.
 */
using UnityEngine;
using System;

public class Tile {
    public Cell master;							/// The Cell that owns this Tile instance.
    public GameObject tileObj;
    public TileMark tileMark;
    private int _jellyCount = 0;						/// The number of jellies of the Tile.
    /// <summary>
    /// The gold fill level; 0 means no gold. It selects the gold back sprite in DressGoldTile.
    /// </summary>
    private int _fillGoldTile = 0;
    private TILE_TYPE _tileType;

    private TileDef tileDef;					/// The TileDef instance of the Tile.
    public int durability = -1;					/// The durability of the Tile. Set to -1 for unbreakable Tiles.
    public tk2dSprite imgTile;					/// The Tile's Sprite.
    public tk2dSprite imgBack;					/// The Tile's back sprite.
    public tk2dSprite imgFrontLayer;			/// The Tile's front layer sprite.

    public tk2dSprite imgSubLayer;				/// The Tile's sub layer sprite. Used in jelly count display.
    public tk2dSprite imgMark;
    public bool isLock;
    private TILE_DIR _tileDir = TILE_DIR.UP;
    private EmptyTileObj _empTileObj;
    /// <summary>
    /// Becomes true at the end of InitTile; until then a change of tileType only swaps tileDef and
    /// creates no objects.
    /// </summary>
    private bool _isInit = false;

    public int jellyCount {
        get { return _jellyCount; }
        set {
            // Only a real change of value plays the sound and effect and redraws the sub layer,
            // and only once tileObj exists; during construction the value is stored silently.
            if (_jellyCount != value) {
                _jellyCount = value;
                if (tileObj != null) {
                    SoundManager.instance.Play(Sound.jelly_pang);
                    BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.JELLY_DESTROY, master.posX, master.posY);
                    DressJelly();
                }
            }
        }
    }

    public int fillGoldTile {
        get { return _fillGoldTile; }
        set {
            if (_fillGoldTile != value) {
                _fillGoldTile = value;
                // Empty cells and rainbow water neither redraw nor report the new level to
                // InGameData.
                if (tileObj != null && !master.IsEmptyCell() && tileType != TILE_TYPE.RAINBOW_WATER) {
                    DressGoldTile();
                    InGameData.AddFillTileCount(fillGoldTile, 1);
                }
            }
        }
    }

    public TILE_TYPE tileType {
        get { return _tileType; }
        set {
            TILE_TYPE preTileType = _tileType;
            _tileType = value;
            // The definition is replaced even when the type does not change, so any type
            // assignment refreshes the rules the tile follows.
            tileDef = TileMgr.GetTileDef(_tileType);
            if (_isInit) {
                // CreateEmptyTile and CreateObject build a new object only when tileObj is null,
                // so the reference is cleared first. Changing from an empty type to a normal one
                // also clears it, because the empty-tile object lacks the child sprites that
                // CreateObject looks up. Changing between two non-empty types keeps the object and
                // only redresses it.
                if (_tileType == TILE_TYPE.EMPTY || _tileType == TILE_TYPE.PASS_EMPTY) {
                    tileObj = null;
                    CreateEmptyTile();
                } else {
                    if (preTileType == TILE_TYPE.EMPTY || preTileType == TILE_TYPE.PASS_EMPTY) {
                        tileObj = null;
                    }
                    CreateObject();
                }
            }
        }
    }

    public TILE_DIR tileDir {
        get { return _tileDir; }
        set {
            if (_tileDir != value) {
                _tileDir = value;
                if (tileObj) {
                    RotateFrontLayer(_tileDir);
                }
            }
        }
    }

    /// <summary>
    /// Initialization of the Tile instance.
    /// </summary>
    /// <param name="data"> A class with all the necessary data to initialize a Tile. </param>
    /// <param name="newMaster"> The Cell that will contain the Tile. </param>
    public Tile(TileData data, Cell newMaster) {
        // Every property setter runs here while tileObj is still null, so no object is created and
        // no sound or effect plays.
        master = newMaster;					// Set master Cell
        tileType = data.type;				// Set Tile type
        durability = data.durability;		// Set durability
        jellyCount = data.jellyCount;		// Set jellies
        fillGoldTile = data.goldTileLevel;	// Set gold

        // Only rainbow water reads data.option, which must be the name of a TILE_DIR member such
        // as "LEFT"; any other string makes Enum.Parse throw.
        if (tileType == TILE_TYPE.RAINBOW_WATER) {
            tileDir = (TILE_DIR)System.Enum.Parse(typeof(TILE_DIR), data.option);
        }
    }

    /// <summary>
    /// Initializes the Tile's object.
    /// </summary>
    public void InitTile() {
        if (tileType == TILE_TYPE.EMPTY || tileType == TILE_TYPE.PASS_EMPTY) {
            CreateEmptyTile();
        } else {
            CreateObject();
        }
        // ON TILE CREATE!
        OnTileCreate();

        // The flag is set after OnTileCreate, so that first call runs exactly once from here and
        // later creations go through SetType.
        _isInit = true;
    }

    private void CreateEmptyTile() {
        if (tileObj == null) {
            // Instantiate GameObject
            tileObj = TileMgr.instance.CreateEmptyTileObject();
            tileObj.SetActive(true);
            // Parent it to the Board
            tileObj.transform.parent = master.gm.boardTrans;
            // Set its position
            tileObj.transform.localPosition = master.localPos;
            tileObj.transform.localScale = new Vector3(1f, 1f, 1f);

            // The empty-tile component draws itself from the cell's board coordinates.
            _empTileObj = tileObj.GetComponent<EmptyTileObj>();
            _empTileObj.DressTile(master.posX, master.posY);
        }
    }

    private void CreateObject() {
        if (tileObj == null) {
            // Instantiate GameObject
            tileObj = TileMgr.instance.CreateBaseObject();
            tileObj.SetActive(true);
            // Parent it to the Board
            tileObj.transform.parent = master.gm.boardTrans;
            // Set its position
            tileObj.transform.localPosition = master.localPos;
            tileObj.transform.localScale = new Vector3(1, 1, 1f);

            // Get Tile's components
            imgTile = tileObj.transform.FindChild("ImgTile").GetComponent<tk2dSprite>();
            imgMark = tileObj.transform.FindChild("ImgMark").GetComponent<tk2dSprite>();
            imgMark.gameObject.SetActive(false);
            imgBack = tileObj.transform.FindChild("ImgBack").GetComponent<tk2dSprite>();
            imgFrontLayer = tileObj.transform.FindChild("ImgFront").GetComponent<tk2dSprite>();
            imgSubLayer = tileObj.transform.FindChild("ImgSub").GetComponent<tk2dSprite>();
        }

        // Dressing runs on every call, including when the existing object is reused, so a change
        // in durability or type shows up right away.
        DressMe();
    }

    /// <summary>
    /// Dresses the Tile according to the properties of its type.
    /// </summary>
    public void DressMe() {
        // Skinless types hide all four layers and skip the jelly, gold and rainbow-water dressing
        // below.
        if (tileDef.hasNoSkin) {
            imgBack.gameObject.SetActive(false);
            imgTile.gameObject.SetActive(false);
            imgFrontLayer.gameObject.SetActive(false);
            imgSubLayer.gameObject.SetActive(false);
            return;
        }

        if (tileDef.isInFront) {
            imgFrontLayer.gameObject.SetActive(true);
            tk2dSpriteCollectionData front = TileMgr.instance.GetFrontCollection(tileType);
            // The front sprite depends on durability as well as type, so each hit that lowers
            // durability can show a different front image.
            int sId = TileMgr.instance.GetFrontSpriteId(tileType, durability);
            imgFrontLayer.SetSprite(front, sId);
        } else if (tileType == TILE_TYPE.POTAL_A || tileType == TILE_TYPE.POTAL_B || tileType == TILE_TYPE.GOAL) {
            DressTileMark();
        } else {
            imgFrontLayer.gameObject.SetActive(false);
        }

        // Dress jelly count
        DressJelly();

        // Dress tile
        if (_fillGoldTile >= 1) {
            // When there is no gold, the plain tile sprite is chosen by board position.
            DressGoldTile();
        } else {
            imgBack.gameObject.SetActive(false);
            int sId = TileMgr.instance.GetTileSpriteId(master.posX, master.posY);
            imgTile.SetSprite(sId);
        }

        // Rainbow water always shows its own background on the back layer and turns the front
        // layer to face tileDir.
        if (tileType == TILE_TYPE.RAINBOW_WATER) {
            imgBack.gameObject.SetActive(true);
            imgBack.SetSprite(TileMgr.instance.sIdRainbowWaterBG);
            RotateFrontLayer(tileDir);
        }
    }

    void DressTileMark() {
        // Setting the mark's type draws its sprites before the animation is started.
        GameObject markObj = TileMgr.instance.CreateTileMarkObject();
        markObj.transform.localPosition = master.localPos;
        markObj.transform.localEulerAngles = Vector3.zero;
        markObj.transform.localScale = Vector3.one;
        TileMark tileMark = markObj.GetComponent<TileMark>();
        if (tileType == TILE_TYPE.POTAL_A) {
            tileMark.type = TILE_MARK_TYPE.POTAL_A;
        } else if (tileType == TILE_TYPE.POTAL_B) {
            tileMark.type = TILE_MARK_TYPE.POTAL_B;
        } else if (tileType == TILE_TYPE.GOAL) {
            tileMark.type = TILE_MARK_TYPE.GOAL;
        }
        tileMark.PlayAnimation();
    }

    /// <summary>
    /// Dress the tile's jelly count
    /// </summary>
    void DressJelly() {
        // A count of 1 or 2 picks the matching jelly sprite; any other nonzero count leaves the
        // sub layer as it is.
        if (jellyCount == 0) {
            imgSubLayer.gameObject.SetActive(false);
        } else if (jellyCount == 1) {
            imgSubLayer.gameObject.SetActive(true);
            int sId = TileMgr.instance.GetJellySpriteId(jellyCount);
            imgSubLayer.SetSprite(sId);
        } else if (jellyCount == 2) {
            imgSubLayer.gameObject.SetActive(true);
            int sId = TileMgr.instance.GetJellySpriteId(jellyCount);
            imgSubLayer.SetSprite(sId);
        }
    }

    void DressGoldTile() {
        // Rainbow water uses the back layer for its own background, so gold is never drawn on it.
        if (tileType == TILE_TYPE.RAINBOW_WATER) {
            return;
        }
        if (_fillGoldTile > 0) {
            imgBack.gameObject.SetActive(true);
            imgBack.SetSprite(TileMgr.instance.GetGoldSpriteId(_fillGoldTile));
        } else {
            // Level 0 puts back the position-based plain tile sprite.
            imgTile.SetSprite(TileMgr.instance.GetTileSpriteId(master.posX, master.posY));
        }
    }

    public void PlayTileAnimation() {
        // Empty cells get neither the sound nor the animation.
        if (!master.IsEmptyCell()) {
            SoundManager.instance.Play(Sound.paint);
            tileObj.animation.Play("tile_Center_ani");
        }
    }

    public void SetType(TILE_TYPE newType, int strength) {
        // The old definition gets its destroy callback before the type is replaced.
        if (tileDef != null) {
            OnTileDestroy();
        }
        // Durability is set before tileType, because the type setter redraws at once and the front
        // sprite is chosen from durability.
        durability = strength;
        tileType = newType;
        // Before InitTile the create callback is left for InitTile to fire, so it never runs
        // twice.
        if (_isInit) {
            OnTileCreate();
        }
    }

    /// <summary>
    /// Called when a Cell of the Board is destroyed.
    /// </summary>
    /// <param name="breakInfo"> A struct with useful information of the Tile that broke. </param>
    public bool GotHit(BreakInfo breakInfo) {
        // Save the type the Tile was before breaking
        breakInfo.tileType = tileType;

        // Break jelly
        if (jellyCount > 0) {
            // Jelly is removed before the TileDef takes its hit; for example, a count of 2 drops
            // to 1 and marks only the change, while a count of 1 drops to 0 and also marks the
            // jelly as broken.
            jellyCount -= 1;
            breakInfo.isChangeJellyCount = true;
            if (jellyCount == 0) {
                breakInfo.isBreakJelly = true;
            }
        }

        // The base TileDef takes away one point of durability and always reports a hit; subclasses
        // may do otherwise.
        bool isHit = tileDef.GotHit(this);
        if (isHit) {
            breakInfo.isChangeTileDurability = true;
            // For example, a special tile at durability 1 drops to 0, is marked broken and becomes
            // a NORMAL tile with durability 0. NORMAL and rainbow-water tiles are never converted
            // however low their durability falls.
            if (durability <= 0 && tileType != TILE_TYPE.NORMAL && tileType != TILE_TYPE.RAINBOW_WATER) {
                breakInfo.isBreakTile = true;
                SetType(TILE_TYPE.NORMAL, 0);
            } else {
                // A tile that survives the hit is redressed so the front sprite matches its new
                // durability.
                CreateObject();
            }
        }
        return isHit;
    }

    /// <summary>
    /// Called when a Cell of the Board is destroyed.
    /// </summary>
    /// <param name="breakInfo"> A struct with useful information of the Tile that broke. </param>
    public bool SplashDamage(BreakInfo breakInfo) {
        // Save the type the Tile was before breaking
        breakInfo.tileType = tileType;

        // Splash damage leaves jelly alone, and the base TileDef reports no hit, so only
        // definitions that override it react.
        bool isHit = tileDef.SplashDamage(this);
        if (isHit) {
            breakInfo.isChangeTileDurability = true;
            if (durability <= 0 && tileType != TILE_TYPE.NORMAL && tileType != TILE_TYPE.RAINBOW_WATER) {
                breakInfo.isBreakTile = true;
                SetType(TILE_TYPE.NORMAL, 0);
            } else {
                CreateObject();
            }
        }
        return isHit;
    }

    public void EnterGoal() {
    }

    public void RotateFrontLayer(TILE_DIR dir) {
        // During play the front layer turns over one second with iTween; in any other play state
        // it snaps to the new angle at once.
        if (GameMgr.instance.playState == PLAY_STATE.PLAY) {
            switch (dir) {
                case TILE_DIR.LEFT:
                    iTween.RotateTo(imgFrontLayer.gameObject, iTween.Hash("rotation", RainbowWaterTile.dirLeft, "islocal", true, "time", 1.0f));
                    break;
                case TILE_DIR.UP:
                    iTween.RotateTo(imgFrontLayer.gameObject, iTween.Hash("rotation", RainbowWaterTile.dirUp, "islocal", true, "time", 1.0f));
                    break;
                case TILE_DIR.RIGHT:
                    iTween.RotateTo(imgFrontLayer.gameObject, iTween.Hash("rotation", RainbowWaterTile.dirRight, "islocal", true, "time", 1.0f));
                    break;
                case TILE_DIR.DOWN:
                    iTween.RotateTo(imgFrontLayer.gameObject, iTween.Hash("rotation", RainbowWaterTile.dirDown, "islocal", true, "time", 1.0f));
                    break;
            }
        } else {
            switch (dir) {
                case TILE_DIR.LEFT:
                    imgFrontLayer.transform.localEulerAngles = RainbowWaterTile.dirLeft;
                    break;
                case TILE_DIR.UP:
                    imgFrontLayer.transform.localEulerAngles = RainbowWaterTile.dirUp;
                    break;
                case TILE_DIR.RIGHT:
                    imgFrontLayer.transform.localEulerAngles = RainbowWaterTile.dirRight;
                    break;
                case TILE_DIR.DOWN:
                    imgFrontLayer.transform.localEulerAngles = RainbowWaterTile.dirDown;
                    break;
            }
        }
    }

    public void OnTileDestroy() {
        tileDef.OnTileDestroy(this);
    }

    public void OnTileCreate() {
        tileDef.OnTileCreate(this);
    }

    public bool AllowsGravity() {
        return tileDef.AllowsGravity(this);
    }

    public bool IsMatchable() {
        return tileDef.IsMatchable(this);
    }

    public bool IsSwitchable() {
        return tileDef.IsSwitchable(this);
    }

    public bool IsDestructible() {
        return tileDef.IsDestructible(this);
    }

    public bool IsBlockGuard() {
        return tileDef.IsBlockGuard(this);
    }

    public bool IsStealable() {
        bool ret = tileDef.IsStealable(this);
        // Portal A is never stealable, whatever its definition says.
        if (ret && tileType == TILE_TYPE.POTAL_A) {
            return false;
        }
        return ret;
    }

    public bool IsFillable() {
        return tileDef.IsFillable(this);
    }

    public bool IsSolid() {
        return tileDef.IsSolid(this);
    }

    /// <summary>
    /// Returns false only for EMPTY, PASS_EMPTY, STONE and RAINBOW_WATER, and true for every other
    /// type.
    /// </summary>
    public static bool IsFillBlockTileType(TILE_TYPE type) {
        if (type == TILE_TYPE.EMPTY
            || type == TILE_TYPE.PASS_EMPTY
            || type == TILE_TYPE.STONE
            || type == TILE_TYPE.RAINBOW_WATER
            ) {
            return false;
        }
        return true;
    }
}
