/*
 * Pass-through gap: it takes no hits and is never matched, swapped, destroyed, filled or used as a
 * guard. It is not solid, can be stolen, and allows gravity only depending on board state.
 */
using UnityEngine;

public class PassEmptyTile : TileDef {

    public PassEmptyTile() {

    }

    public override bool GotHit(Tile tile) {
        return false;
    }

    public override bool AllowsGravity(Tile tile) {
        // Gravity is allowed only when GameMgr counts at least one blocked, unfilled cell for this
        // position with the flag true; a count of zero or less blocks it.
        int n = GameMgr.instance.CountBlockedUnfilled(tile.master.posX, tile.master.posY, true);
        if (n > 0) {
            return true;
        }
        return false;
    }

    public override bool IsMatchable(Tile tile) {
        return false;
    }

    public override bool IsSwitchable(Tile tile) {
        return false;
    }

    public override bool IsDestructible(Tile tile) {
        return false;
    }

    public override bool IsBlockGuard(Tile tile) {
        return false;
    }
    public override bool IsStealable(Tile tile) {
        return true;
    }

    public override bool IsFillable(Tile tile) {
        return false;
    }

    public override bool IsSolid(Tile tile) {
        return false;
    }
}
