/*
 * Carries a character-triggered skill's target cells and options, and hands the work to
 * SkillMgr.DoCharacterSkill after the base Skill step. ShotBullets is the visual part: it fires
 * one bullet from the character toward each target cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharaSkill : Skill {
    public Character character;
    public CharaSkillKind kind;
    public BLOCK_COLOR changeColor;
    public BLOCK_TYPE changeType;
    /// <summary>
    /// Each constructor fills only its own extra option, so changeColor or changeType keeps its
    /// enum default value unless the matching overload is used.
    /// </summary>
    public CharaSkill(SkillMgr skillMgr, List<Cell> targetCells, Character character, CharaSkillKind skillKind)
        : base(skillMgr, SkillType.CHARACTER, targetCells) {
        this.character = character;
        this.kind = skillKind;
    }

    public CharaSkill(SkillMgr skillMgr, List<Cell> targetCells, Character character, CharaSkillKind skillKind, BLOCK_TYPE changeType)
        : base(skillMgr, SkillType.CHARACTER, targetCells) {
        this.character = character;
        this.kind = skillKind;
        this.changeType = changeType;
    }

    public CharaSkill(SkillMgr skillMgr, List<Cell> targetCells, Character character, CharaSkillKind skillKind, BLOCK_COLOR changeColor)
        : base(skillMgr, SkillType.CHARACTER, targetCells) {
        this.character = character;
        this.kind = skillKind;
        this.changeColor = changeColor;
    }

    public override void DoSkill() {
        base.DoSkill();
        skillMgr.DoCharacterSkill(this);
    }

    public void ShotBullets() {
        // An empty target list creates no bullet. The start point is recomputed for each bullet
        // from the character's bubble transform and converted into tk2d space.
        for (int i = 0; i < this.targetCells.Count; i++) {
            Bullet bullet = BulletMgr.instance.NewBullet(BULLET_TYPE.CHARA_SKILL1);
            Vector3 worldPos = CameraMgr.instance.ConvertMainToTk2dPos(character.bubbleTrans.position);
            bullet.transform.position = worldPos;
            bullet.SetMoveCell(targetCells[i]);
            bullet.Play(false);
        }
    }
}
