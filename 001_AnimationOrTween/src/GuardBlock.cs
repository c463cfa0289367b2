/*
 * Solid block: IsGuard returns true, which stops CrossBlock and RingBlock sweeps in that lane, and
 * splash damage flags the break as splash before destroying the cell's block.
 */
using UnityEngine;

public class GuardBlock : BlockDef {
    public GuardBlock() {
    }

    public override void PerformPower(int x, int y) {

    }

    public override bool PowerMatched(int posX1, int posY1, int posX2, int posY2, BLOCK_TYPE otherType) {
        return false;
    }

    /* 고체 블록은 파괴되지 않고 부서지는 특징를 가짐 */
    public override bool IsGuard() {
        return true;
    }

    public override void SplashDamage(Cell cell, BreakInfo breakInfo) {
        breakInfo.isSpalshBlock = true;
        cell.block.Destroy(null, breakInfo);
    }
}
