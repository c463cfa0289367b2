/*
 * Plain block with no power of its own; PowerMatched declines every pairing.
 */
using UnityEngine;

public class NormalBlock : BlockDef {
    public NormalBlock() {
    }

    public override void PerformPower(int x, int y) {
        
    }

    public override bool PowerMatched(int posX1, int posY1, int posX2, int posY2, BLOCK_TYPE otherType) {
        return false;
    }
}
