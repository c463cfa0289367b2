/*
 * Goal block: when destroyed, it plays a sound, registers its visual with the block manager and
 * flies it towards the goal's UI position. After 0.3 seconds it clears the block's type and
 * destroy mark.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoalBlock : BlockDef {
    public GoalBlock() {
    }

    public override void PerformPower(int x, int y) {

    }

    public override bool PowerMatched(int posX1, int posY1, int posX2, int posY2, BLOCK_TYPE otherType) {
        return false;
    }

    public override void OnBlockDestroyed(Block block) {
        if (block != null) { 
            SoundManager.instance.Play(Sound.item_disappear);
            blockMgr.AddFlyBlockObj(block.blockObj);
            StartCoroutine(DoFlyGoal(block));
        }
    }

    private IEnumerator DoFlyGoal(Block block) {
        Vector3 targetPos = gm.GetUIGoalPosition(block);
        if (block.blockObj) {
            block.blockObj.SetTargetMove(targetPos, FlymoveComplete);
        }

        // The visual is detached before the wait, while the block only becomes NULL after 0.3 s.
        block.blockObj = null;
        
        yield return new WaitForSeconds(0.3f);

        block.blockType = BLOCK_TYPE.NULL;
        block.markedForDestroy = false;
    }

    private void FlymoveComplete() {
    }
}
