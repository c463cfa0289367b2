/*
 * A multi-hit tile: the first two counted hits each play a filling animation, and reaching zero
 * durability triggers SkillMgr.UseRainbowWater with the tile's position and direction. Splash
 * damage never touches it, and it is never matched, swapped, stolen, filled or moved by gravity.
 */
using UnityEngine;
using System.Collections;

public class RainbowWaterTile : TileDef {
    
    public const int MAX_READY_COUNT = 3;
    public const int MIN_BONUS_NUM = 2;
    public const int MAX_BONUS_NUM = 6;
    public const float ROTATE_TIME = 1f;
    public static Vector3 dirLeft = new Vector3(0f, 0f, 90f);
    public static Vector3 dirUp = new Vector3(0f, 0f, 0f);
    public static Vector3 dirRight = new Vector3(0f, 0f, 270f);
    public static Vector3 dirDown = new Vector3(0f, 0f, 180f);
    public GameObject aniPrefab;

    public RainbowWaterTile()  {
        
    }

    public override bool GotHit(Tile tile) {
        return DoHit(tile);
    }

    public override bool SplashDamage(Tile tile) {
        return false;
    }

    private bool DoHit(Tile tile) {
        // isLock is set on the first accepted hit and is not cleared here, so later hits return
        // false until something else resets it. Example: durability 3 drops to 2 and plays fill
        // level 1; a later accepted hit drops it to 1 and plays level 2; the next reaches 0 and
        // fires. Any other value still returns true with no effect.
        if(!tile.isLock) {
            tile.isLock = true;
            tile.durability--;
            if (tile.durability == 2) {
                FillRainbowWater(tile, 1);
            } else if (tile.durability == 1) {
                FillRainbowWater(tile, 2);
            } else if (tile.durability == 0) {
                SkillMgr.instance.UseRainbowWater(tile.master.posX, tile.master.posY, tile.tileDir);
            }
            return true;
        }
        return false;
    }

    private  void FillRainbowWater(Tile tile, int fillLv) {
        Transform boardTrans = GameMgr.instance.boardTrans;
        // The animation object is parented to the board, placed at the cell's world position and
        // turned to tileDir before the coroutine starts.
        GameObject o = Util.CreateGameObject(boardTrans.gameObject, aniPrefab);
        o.transform.position = tile.master.worldPos;
        AniRainbowWater ani = o.GetComponent<AniRainbowWater>();        
        ani.Rotate(tile.tileDir);
        StartCoroutine(FillAnimation(ani, fillLv));
    }

    private IEnumerator FillAnimation(AniRainbowWater aniRainbowWater, int fillLv) {
        // PlayFill waits until the end of the frame in which the object was created. The loop then
        // yields once per frame until IsPlay is false and stops the animation.
        yield return new WaitForEndOfFrame();
        aniRainbowWater.PlayFill(fillLv);
        while(aniRainbowWater.IsPlay()) {
            yield return null;
        }
        aniRainbowWater.Stop();
    }

    public override bool AllowsGravity(Tile tile) {
        return false;
    }

    public override bool IsMatchable(Tile tile) {
        return false;
    }

    public override bool IsSwitchable(Tile tile) {
        return false;
    }

    public override bool IsDestructible(Tile tile) {
        return true;
    }

    public override bool IsBlockGuard(Tile tile) {
        return false;
    }
    public override bool IsStealable(Tile tile) {
        return false;
    }

    public override bool IsFillable(Tile tile) {
        return false;
    }

    public override bool IsSolid(Tile tile) {
        return true;
    }
}
