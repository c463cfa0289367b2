/*
 * Random block: when triggered, it draws a type and a colour from the special-block manager and
 * marks its cell to change into them. It ignores splash damage and pairs with nothing.
 */
using UnityEngine;

public class QuestionBlock : BlockDef {

	public QuestionBlock()
		: base() {

    }

    public override void PerformPower(int x, int y) {
        BLOCK_TYPE nextType = gm.spBlockMgr.RandomQusetionType();
        BLOCK_COLOR nextColor = gm.spBlockMgr.RandomColor();
        gm.GetCell(x, y).SetWillChangeBlock(nextType, nextColor);
    }

    public override void SplashDamage(Cell cell, BreakInfo breakInfo) {
        
    }

    public override bool PowerMatched(int posX1, int posY1, int posX2, int posY2, BLOCK_TYPE otherType) {
        return false;
    }
}
