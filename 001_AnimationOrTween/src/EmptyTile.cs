/*
 * Behaviour for a board hole: every query returns false (hits, gravity, matching, swapping,
 * destruction, guarding, stealing, filling) except IsSolid, which returns true, and the tile
 * argument is never read.
 */
using UnityEngine;

public class EmptyTile : TileDef {

    public EmptyTile() {
        
    }

    public override bool GotHit(Tile tile) {
        return false;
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
        return false;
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
