/*
 * Locked-block behaviour: every hit plays the ribbon-destroy effect and sound at the cell and
 * returns true, while splash damage is ignored. The block can be matched, fall, be filled and
 * guard, but cannot be swapped or stolen.
 */
using UnityEngine;

public class LockTile : TileDef {

    public LockTile()
        : base() {
        
    }

    /// <summary>
    /// Nothing on the tile changes here, durability included; only the effect, the sound and the
    /// true result come from this method.
    /// </summary>
    public override bool GotHit(Tile tile) {
        BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.RIBON_DESTORY, tile.master.posX, tile.master.posY);
        SoundManager.instance.Play(Sound.ribon_pang);
        return true;
    }

    public override bool SplashDamage(Tile tile) {
        return false;
    }

    public override bool AllowsGravity(Tile tile) {
        return true;
    }

    public override bool IsMatchable(Tile tile) {
        return true;
    }

    public override bool IsSwitchable(Tile tile) {
        return false;
    }

    public override bool IsDestructible(Tile tile) {
        return true;
    }

    public override bool IsBlockGuard(Tile tile) {
        return true;
    }
    public override bool IsStealable(Tile tile) {
        return false;
    }

    public override bool IsFillable(Tile tile) {
        return true;
    }

    public override bool IsSolid(Tile tile) {
        return true;
    }
}
