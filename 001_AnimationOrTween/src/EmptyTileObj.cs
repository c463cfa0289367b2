/*
 * Draws the border around a hole in the board and recolours it in fever mode. DressTile, or one of
 * the four DressOutLineTile methods, reads neighbouring cells and switches nine child sprites on
 * or off. DressTile also chooses the centre merge sprite and records its shape in mergeType.
 * Update watches the character manager's fever flag: on entering fever it swaps every piece to its
 * highlight sprite and blinks between two colours, and on leaving it restores the normal sprites
 * and a white tint.
 */
using UnityEngine;

public class EmptyTileObj : MonoBehaviour {

    private GameMgr _gm;
    private TileMgr _tileMgr;
    /// <summary>
    /// These nine pieces are toggled one by one by the Dress methods; this class never assigns
    /// them, so they must be set before any Dress call.
    /// </summary>
    public tk2dSprite imgDown;
    public tk2dSprite imgLeft;
    public tk2dSprite imgLeftDown_s;
    public tk2dSprite imgLeftUp_s;
    public tk2dSprite imgMerge;
    public tk2dSprite imgRight;
    public tk2dSprite imgRightDown_s;
    public tk2dSprite imgRightUp_s;
    public tk2dSprite imgUp;
    /// <summary>
    /// Filled in Awake with every tk2dSprite below this object, inactive ones included, so tint
    /// changes also reach hidden pieces and stay on them when they are shown later.
    /// </summary>
    private tk2dSprite[] _sprites;

    /// <summary>
    /// The shape last chosen by DressTile, used by the sprite swaps to pick imgMerge's id. Before
    /// any DressTile call it holds AllEmpty, the enum's zero value, and the outline methods never
    /// change it.
    /// </summary>
    private MergeType mergeType;
    private enum MergeType{
        AllEmpty,
        LeftCap,
        RightCap,
        UpCap,
        DownCap,
        LeftUP,
        RightUp,
        LeftDown,
        RightDown,
        None,
    }

    /// <summary>
    /// _timer counts seconds since the last colour flip, and _converFeaverTime (0.2 s) is the flip
    /// interval. _isLight selects the current fever colour, and _isFeaverInit records whether the
    /// one-time fever swap has been applied.
    /// </summary>
    private float _timer = 0;
    private bool _isLight;
    private float _converFeaverTime = 0.2f;
    private bool _isFeaverInit = false;

    /// <summary>
    /// Looks up GameMgr.instance on first use and caches it; the lookup repeats while the instance
    /// is still null.
    /// </summary>
    public GameMgr gm {
        get {
            if (_gm == null) {
                _gm = GameMgr.instance;
            }
            return _gm;
        }
    }
    /// <summary>
    /// SetNormalTile and the colour flips use these caches, so they depend on Awake having run.
    /// </summary>
    private void Awake() {
        _tileMgr = TileMgr.instance;
        _sprites = transform.GetComponentsInChildren<tk2dSprite>(true);
    }

    /// <summary>
    /// Checks only the row below (posY - 1) in boardInfo. If the cell directly below is not empty,
    /// imgDown shows and both lower corner pieces hide. If it is empty, imgDown hides and each
    /// lower corner piece shows only when its diagonal cell is not empty. All other pieces,
    /// imgMerge included, are hidden.
    /// </summary>
    public  void DressOutLineTileUP(BoardInfo boardInfo,int posX, int posY) {
        if (boardInfo.IsEmptyTile(posX, (posY - 1))) {
            imgDown.gameObject.SetActive(false);
            if (boardInfo.IsEmptyTile(posX - 1, posY - 1)) {
                imgLeftDown_s.gameObject.SetActive(false);
            } else {
                imgLeftDown_s.gameObject.SetActive(true);
            }
            if (boardInfo.IsEmptyTile(posX + 1, posY - 1)) {
                imgRightDown_s.gameObject.SetActive(false);
            } else {
                imgRightDown_s.gameObject.SetActive(true);
            }
        } else {
            imgDown.gameObject.SetActive(true);
            imgLeftDown_s.gameObject.SetActive(false);
            imgRightDown_s.gameObject.SetActive(false);
        }
        imgLeft.gameObject.SetActive(false);
        imgLeftUp_s.gameObject.SetActive(false);
        imgMerge.gameObject.SetActive(false);
        imgRight.gameObject.SetActive(false);
        imgRightUp_s.gameObject.SetActive(false);
        imgUp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same scheme for the row above (posY + 1): it drives imgUp and the two upper corner pieces
    /// after switching every other piece off.
    /// </summary>
    public  void DressOutLineTileDown(BoardInfo boardInfo, int posX, int posY) {
        imgDown.gameObject.SetActive(false);
        imgLeft.gameObject.SetActive(false);
        imgLeftDown_s.gameObject.SetActive(false);
        imgMerge.gameObject.SetActive(false);
        imgRight.gameObject.SetActive(false);
        imgRightDown_s.gameObject.SetActive(false);
        if (boardInfo.IsEmptyTile(posX, (posY + 1))) {
            imgUp.gameObject.SetActive(false);
            if (boardInfo.IsEmptyTile(posX - 1, posY + 1)) {
                imgLeftUp_s.gameObject.SetActive(false);
            } else {
                imgLeftUp_s.gameObject.SetActive(true);
            }
            if (boardInfo.IsEmptyTile(posX + 1, posY + 1)) {
                imgRightUp_s.gameObject.SetActive(false);
            } else {
                imgRightUp_s.gameObject.SetActive(true);
            }
        } else {
            imgUp.gameObject.SetActive(true);
            imgLeftUp_s.gameObject.SetActive(false);
            imgRightUp_s.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks the column to the right (posX + 1) and drives imgRight, imgRightUp_s and
    /// imgRightDown_s the same way. The left-side pieces, imgDown, imgUp and imgMerge are hidden.
    /// </summary>
    public  void DressOutLineTileLeft(BoardInfo boardInfo, int posX, int posY) {
        imgDown.gameObject.SetActive(false);
        imgLeft.gameObject.SetActive(false);
        imgLeftDown_s.gameObject.SetActive(false);
        imgLeftUp_s.gameObject.SetActive(false);
        imgMerge.gameObject.SetActive(false);
        if (boardInfo.IsEmptyTile((posX + 1), posY)) {
            imgRight.gameObject.SetActive(false);
            if (boardInfo.IsEmptyTile(posX + 1, (posY + 1))) {
                imgRightUp_s.gameObject.SetActive(false);
            } else {
                imgRightUp_s.gameObject.SetActive(true);
            }
            if (boardInfo.IsEmptyTile(posX + 1, (posY - 1))) {
                imgRightDown_s.gameObject.SetActive(false);
            } else {
                imgRightDown_s.gameObject.SetActive(true);
            }
        } else {
            imgRight.gameObject.SetActive(true);
            imgRightDown_s.gameObject.SetActive(false);
            imgRightUp_s.gameObject.SetActive(false);
        }
        imgUp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks the column to the left (posX - 1) and drives imgLeft, imgLeftUp_s and imgLeftDown_s.
    /// Every right-side piece, imgDown, imgUp and imgMerge are hidden.
    /// </summary>
    public  void DressOutLineTileRight(BoardInfo boardInfo, int posX, int posY) {
        imgDown.gameObject.SetActive(false);
        if (boardInfo.IsEmptyTile((posX - 1), posY)) {
            imgLeft.gameObject.SetActive(false);
            if (boardInfo.IsEmptyTile(posX - 1, (posY + 1))) {
                imgLeftUp_s.gameObject.SetActive(false);
            } else {
                imgLeftUp_s.gameObject.SetActive(true);
            }
            if (boardInfo.IsEmptyTile(posX - 1, (posY - 1))) {
                imgLeftDown_s.gameObject.SetActive(false);
            } else {
                imgLeftDown_s.gameObject.SetActive(true);
            }
        } else {
            imgLeft.gameObject.SetActive(true);
            imgLeftUp_s.gameObject.SetActive(false);
            imgLeftDown_s.gameObject.SetActive(false);
        }
        imgMerge.gameObject.SetActive(false);
        imgRight.gameObject.SetActive(false);
        imgRightDown_s.gameObject.SetActive(false);
        imgRightUp_s.gameObject.SetActive(false);
        imgUp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses GameMgr.IsEmptyTile for all eight neighbours, unlike the outline methods, which read a
    /// BoardInfo.
    /// </summary>
    public void DressTile(int posX, int posY) {
        bool upLeftEmpty = gm.IsEmptyTile(posX - 1, posY + 1);
        bool leftEmpty = gm.IsEmptyTile(posX - 1, posY);
        bool downLeftEmpty = gm.IsEmptyTile(posX - 1, posY - 1);
        bool upEmpty = gm.IsEmptyTile(posX, posY + 1);
        bool downEmpty = gm.IsEmptyTile(posX, posY - 1);
        bool upRightEmpty = gm.IsEmptyTile(posX + 1, posY + 1);
        bool rightEmpty = gm.IsEmptyTile(posX + 1, posY);
        bool downRightEmpty = gm.IsEmptyTile(posX + 1, posY - 1);
        // An edge strip needs both neighbours across from it to be empty and the neighbour on its
        // own side not empty. Example: left and right empty with the cell above occupied shows
        // imgUp, and if the cell below is also occupied, imgDown shows as well.
        if (leftEmpty && rightEmpty && !upEmpty) {
            imgUp.gameObject.SetActive(true);
        } else {
            imgUp.gameObject.SetActive(false);
        }
        if (leftEmpty && rightEmpty && !downEmpty) {
            imgDown.gameObject.SetActive(true);
        } else {
            imgDown.gameObject.SetActive(false);
        }
        if (upEmpty && downEmpty && !leftEmpty) {
            imgLeft.gameObject.SetActive(true);
        } else {
            imgLeft.gameObject.SetActive(false);
        }
        if (upEmpty && downEmpty && !rightEmpty) {
            imgRight.gameObject.SetActive(true);
        } else {
            imgRight.gameObject.SetActive(false);
        }
        // Corner pieces follow the same rule on the diagonal. Example: left and down empty with
        // the down-left cell occupied turns on imgLeftDown_s.
        if (leftEmpty && downEmpty && !downLeftEmpty) {
            imgLeftDown_s.gameObject.SetActive(true);
        } else {
            imgLeftDown_s.gameObject.SetActive(false);
        }
        if (leftEmpty && upEmpty && !upLeftEmpty) {
            imgLeftUp_s.gameObject.SetActive(true);
        } else {
            imgLeftUp_s.gameObject.SetActive(false);
        }
        if (rightEmpty && downEmpty && !downRightEmpty) {
            imgRightDown_s.gameObject.SetActive(true);
        } else {
            imgRightDown_s.gameObject.SetActive(false);
        }
        if (rightEmpty && upEmpty && !upRightEmpty) {
            imgRightUp_s.gameObject.SetActive(true);
        } else {
            imgRightUp_s.gameObject.SetActive(false);
        }
        // Branches are mutually exclusive; FlipX is cleared first and set only by the mirrored
        // shapes.
        bool isActive = false;
        imgMerge.FlipX = false;
        // Only nine patterns choose a merge sprite: no side empty, exactly one side empty, or two
        // sides meeting at a corner. Opposite pairs, three open sides and four open sides match
        // nothing and fall through to the None case below. Mirrored shapes share a sprite name
        // with one of the pair flipped. Example: only the left neighbour empty gives Tile_Three_1
        // flipped, recorded as RightCap.
        if (!leftEmpty && !rightEmpty && !upEmpty && !downEmpty) {
            imgMerge.gameObject.SetActive(true);
            imgMerge.SetSprite("Tile_AllEmpty");
            mergeType = MergeType.AllEmpty;
            isActive = true;
        } else if (!leftEmpty && !upEmpty && !downEmpty && rightEmpty) {
            imgMerge.gameObject.SetActive(true);
            imgMerge.SetSprite("Tile_Three_1");
            mergeType = MergeType.LeftCap;
            isActive = true;
        } else if (leftEmpty && !upEmpty && !downEmpty && !rightEmpty) {
            imgMerge.gameObject.SetActive(true);
            imgMerge.SetSprite("Tile_Three_1");
            imgMerge.FlipX = true;
            mergeType = MergeType.RightCap;
            isActive = true;
        } else if (!leftEmpty && !upEmpty && downEmpty && !rightEmpty) {
            imgMerge.gameObject.SetActive(true);
            imgMerge.SetSprite("Tile_Three_3");
            mergeType = MergeType.UpCap;
            isActive = true;
        } else if (!leftEmpty && upEmpty && !downEmpty && !rightEmpty) {
            imgMerge.gameObject.SetActive(true);
            imgMerge.SetSprite("Tile_Three_2");
            mergeType = MergeType.DownCap;
            isActive = true;
        } else if (!leftEmpty && !upEmpty && downEmpty && rightEmpty) {
            imgMerge.gameObject.SetActive(true);
            imgMerge.SetSprite("Tile_LeftUp");
            mergeType = MergeType.LeftUP;
            isActive = true;
        } else if (leftEmpty && !upEmpty && downEmpty && !rightEmpty) {
            imgMerge.gameObject.SetActive(true);
            imgMerge.SetSprite("Tile_LeftUp");
            imgMerge.FlipX = true;
            mergeType = MergeType.RightUp;
            isActive = true;
        } else if (!leftEmpty && upEmpty && !downEmpty && rightEmpty) {
            imgMerge.gameObject.SetActive(true);
            imgMerge.SetSprite("Tile_RightDown");
            imgMerge.FlipX = true;
            mergeType = MergeType.LeftDown;
            isActive = true;
        } else if (leftEmpty && upEmpty && !downEmpty && !rightEmpty) {
            imgMerge.gameObject.SetActive(true);
            imgMerge.SetSprite("Tile_RightDown");
            mergeType = MergeType.RightDown;
            isActive = true;
        }
        // Setting None here means the later sprite swaps match no case and leave imgMerge's id
        // alone.
        if (!isActive) {
            imgMerge.gameObject.SetActive(false);
            mergeType = MergeType.None;
        }
    }

    /// <summary>
    /// On the first fever frame, the highlight sprites are applied and a colour flip follows at
    /// once, so highLightColor is overwritten in the same frame and never appears. While fever
    /// lasts, the timer flips the colour each time it passes 0.2 s and then resets to zero,
    /// dropping the overshoot. Leaving fever restores the normal sprites once.
    /// </summary>
    private void Update() {
        if (gm.charaMgr.IsFeverMode) {
            if(!_isFeaverInit) {
                SetHightLight();
                ConverFeaverTile();
                _isFeaverInit = true;
            }
            _timer += Time.deltaTime;
            if (_timer > _converFeaverTime) {
                ConverFeaverTile();
                _timer = 0;
            }
        }else {
            if(_isFeaverInit) {
                SetNormalTile();
                _isFeaverInit = false;
            }
        }
    }

    /// <summary>
    /// Switches every piece to index 1 of its TileMgr sprite-id array, where SetNormalTile uses
    /// index 0. imgRight takes its id from sIdLeft, and the left and right corner pieces share
    /// s_Down_s and s_Up_s. All cached sprites are then tinted with highLightColor.
    /// </summary>
    public void SetHightLight() {
        TileMgr tm = TileMgr.instance;
        imgDown.spriteId = tm.sIdDown[1];
        imgLeft.spriteId = tm.sIdLeft[1];
        imgLeftDown_s.spriteId = tm.s_Down_s[1];
        imgLeftUp_s.spriteId = tm.s_Up_s[1];
        imgRight.spriteId = tm.sIdLeft[1];
        imgRightDown_s.spriteId = tm.s_Down_s[1];
        imgRightUp_s.spriteId = tm.s_Up_s[1];
        imgUp.spriteId = tm.sIdUp[1];
        // Mirrored merge shapes read the same array, for example LeftCap and RightCap both use
        // s_IdThree1, and keep the FlipX that DressTile left on imgMerge. None matches no case.
        switch (mergeType) {
        case MergeType.AllEmpty:
            imgMerge.spriteId = tm.sIdAllEmpty[1];
            break;
        case MergeType.DownCap:
            imgMerge.spriteId = tm.s_IdThree2[1];
            break;
        case MergeType.LeftCap:
            imgMerge.spriteId = tm.s_IdThree1[1];
            break;
        case MergeType.LeftDown:
            imgMerge.spriteId = tm.s_IdRightDown[1];
            break;
        case MergeType.LeftUP:
            imgMerge.spriteId = tm.s_IdLeftUp[1];
            break;
        case MergeType.RightCap:
            imgMerge.spriteId = tm.s_IdThree1[1];
            break;
        case MergeType.RightDown:
            imgMerge.spriteId = tm.s_IdRightDown[1];
            break;
        case MergeType.RightUp:
            imgMerge.spriteId = tm.s_IdLeftUp[1];
            break;
        case MergeType.UpCap:
            imgMerge.spriteId = tm.s_IdThree3[1];
            break;
        }
        for (int i = 0; i < _sprites.Length; i++) {
            _sprites[i].color = _tileMgr.highLightColor;
        }
    }

    /// <summary>
    /// Reverses SetHightLight: index 0 ids for every piece and for mergeType, then an opaque white
    /// tint (1, 1, 1, 1) on every cached sprite, hidden ones included.
    /// </summary>
    public void SetNormalTile() {
        imgDown.spriteId = _tileMgr.sIdDown[0];
        imgLeft.spriteId = _tileMgr.sIdLeft[0];
        imgLeftDown_s.spriteId = _tileMgr.s_Down_s[0];
        imgLeftUp_s.spriteId = _tileMgr.s_Up_s[0];
        imgRight.spriteId = _tileMgr.sIdLeft[0];
        imgRightDown_s.spriteId = _tileMgr.s_Down_s[0];
        imgRightUp_s.spriteId = _tileMgr.s_Up_s[0];
        imgUp.spriteId = _tileMgr.sIdUp[0];
        switch (mergeType) {
        case MergeType.AllEmpty:
            imgMerge.spriteId = _tileMgr.sIdAllEmpty[0];
            break;
        case MergeType.DownCap:
            imgMerge.spriteId = _tileMgr.s_IdThree2[0];
            break;
        case MergeType.LeftCap:
            imgMerge.spriteId = _tileMgr.s_IdThree1[0];
            break;
        case MergeType.LeftDown:
            imgMerge.spriteId = _tileMgr.s_IdRightDown[0];
            break;
        case MergeType.LeftUP:
            imgMerge.spriteId = _tileMgr.s_IdLeftUp[0];
            break;
        case MergeType.RightCap:
            imgMerge.spriteId = _tileMgr.s_IdThree1[0];
            break;
        case MergeType.RightDown:
            imgMerge.spriteId = _tileMgr.s_IdRightDown[0];
            break;
        case MergeType.RightUp:
            imgMerge.spriteId = _tileMgr.s_IdLeftUp[0];
            break;
        case MergeType.UpCap:
            imgMerge.spriteId = _tileMgr.s_IdThree3[0];
            break;
        }
        for (int i = 0; i < _sprites.Length; i++) {
            _sprites[i].color = new Color(1f, 1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Toggles _isLight and tints every cached sprite with feaverColor1 when it becomes true and
    /// feaverColor2 otherwise. _isLight is never reset, so a new fever period starts on the colour
    /// after the last one shown.
    /// </summary>
    private void ConverFeaverTile() {
        _isLight = !_isLight;
        for (int i = 0; i < _sprites.Length; i++) {
            if (_isLight) {
                _sprites[i].color = _tileMgr.feaverColor1;
            } else {
                _sprites[i].color = _tileMgr.feaverColor2;
            }
        }
    }
}
