/*
 * Plain cell behaviour: hits and splash damage return false, the cell is neither solid nor a
 * guard, and every other check (gravity, matching, swapping, destruction, stealing, filling)
 * returns true without reading the tile.
 */
using UnityEngine;

public class NormalTile : TileDef {

    public NormalTile() {

    }

    public override bool GotHit(Tile tile) {
        return false;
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
        return true;
    }

    public override bool IsDestructible(Tile tile) {
        return true;
    }

    public override bool IsBlockGuard(Tile tile) {
        return false;
    }
    public override bool IsStealable(Tile tile) {
        return true;
    }

    public override bool IsFillable(Tile tile) {
        return true;
    }

    public override bool IsSolid(Tile tile) {
        return false;
    }
}
