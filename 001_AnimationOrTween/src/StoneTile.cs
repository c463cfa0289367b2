/*
 * Stone block: a direct hit plays the stone-destroy effect and the tea_pang sound, then returns
 * the result of the base TileDef.GotHit. Splash damage plays the same effect and lowers durability
 * by one. The stone is solid and destructible but never matched, swapped, stolen, filled or moved
 * by gravity.
 */
using UnityEngine;

public class StoneTile : TileDef {

    public StoneTile() {
        
    }

    public override bool GotHit(Tile tile) {
        BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.STONE_DESTROY, tile.master.posX, tile.master.posY);
        SoundManager.instance.Play(Sound.tea_pang);
        return base.GotHit(tile);
    }

    public override bool SplashDamage(Tile tile) {
        // Durability drops by one on every splash, true is always returned, and no sound plays on
        // this path.
        tile.durability--;
        BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.STONE_DESTROY, tile.master.posX, tile.master.posY);
        return true;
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
