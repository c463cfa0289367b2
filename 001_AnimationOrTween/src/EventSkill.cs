/*
 * A skill that records its event kind and bullet start point and passes execution to
 * SkillMgr.DoEventSkill. For the SHOT_XTYPE_BULLET kind it also polls SkillMgr every frame until
 * its target list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventSkill : Skill {
    public EventSubType eventSubType;
    public Cell srcCell;
    public Vector3 bulletBeginPos;
    public EventSkill(SkillMgr skillMgr, List<Cell> targetCells, EventSubType eventSubType)
        : base(skillMgr, SkillType.EVENT, targetCells) {
        this.eventSubType = eventSubType;
    }

    public EventSkill(SkillMgr skillMgr, List<Cell> targetCells, EventSubType eventSubType, Cell srcCell)
        : base(skillMgr, SkillType.EVENT, targetCells) {
        this.eventSubType = eventSubType;
        this.srcCell = srcCell;
        // worldPos is copied once into a Vector3 here, so the start point does not follow the cell
        // later; a null srcCell throws.
        this.bulletBeginPos = srcCell.worldPos;
    }

    public EventSkill(SkillMgr skillMgr, List<Cell> targetCells, EventSubType eventSubType, Vector3 beginPos)
        : base(skillMgr, SkillType.EVENT, targetCells) {
        this.eventSubType = eventSubType;
        this.bulletBeginPos = beginPos;
    }

    public override void DoSkill() {
        base.DoSkill();
        skillMgr.DoEventSkill(this);
    }

    public override void Update() {
        base.Update();
        if (this.eventSubType == EventSubType.SHOT_XTYPE_BULLET) {
            this.skillMgr.CheckShotBullets(this);
            // Completion depends on targetCells becoming null or empty, which this class never
            // does itself; other event kinds never complete here.
            if (targetCells == null || targetCells.Count == 0) {
                CompleteSkill();
            }
        }
    }
}
