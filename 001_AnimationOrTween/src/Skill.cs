/*
 * Tracks one pending skill and the board cells it acts on. Ready flags every target cell as
 * matchReady and, for CHARACTER skills, also marks each cell and registers it with GameMgr so that
 * ClearAllMarkCell can undo the marks later. IsSkilling stays true while the skill is ready or
 * still holds targets, and DoSkill only drops the ready flag. CompleteSkill unflags the cells,
 * clears and drops the list, then reports back to SkillMgr, so Ready and CompleteSkill both need
 * targetCells to be non-null.
 */
using System.Collections.Generic;
using UnityEngine;

public class Skill {

    public SkillMgr skillMgr;

    public SkillType skillType = SkillType.NONE;

    // 타일 스킬이라면 어떤 타일이라고 표시함.
    public List<Cell> targetCells;

    // 스킬 준비 상태임.
    private bool _readySkill = false;

    /// <summary>
    /// The list is stored by reference, so when CompleteSkill or Reset clears it, the caller's list
    /// is emptied too.
    /// </summary>
    public Skill(SkillMgr skillMgr, SkillType skillType, List<Cell> targetCells) {
        this.skillMgr = skillMgr;
        this.skillType = skillType;
        this.targetCells = targetCells;
    }

    public bool readySkill
    {
        get { return _readySkill; } 
        set { _readySkill = value; } 
    }

    public void Ready() {
        this.readySkill = true;

        for(int i= 0; i<targetCells.Count;i++)
        {
            targetCells[i].matchReady = true;
        }

        // 캐릭터 스킬은 마크를 해준다.
		if(skillType == SkillType.CHARACTER)
        {
            for (int i = 0; i < targetCells.Count; i++)
            {
                targetCells[i].OnMark(MarkType.SkillTarget);
                GameMgr.instance.AddMarkCell(targetCells[i]);
            }
        }
        
    }

    private bool EmptyTargetCells(){
        if (targetCells == null || targetCells.Count == 0)
        {
            // 예외.
            return true;
        }
        return false;
    }


    public virtual bool IsSkilling() 
    {
        // A skill that has run DoSkill but not CompleteSkill still counts as skilling, because its
        // targets are kept until completion.
        if (this.readySkill || !EmptyTargetCells())
        {
            return true;
        }
        else {
            return false;
        }
    }
	
    //중복으로 해주면 double 체크 해서 일단 막음
    public virtual bool IsReadySkill() 
    {
        if (this.readySkill )
        {
            return true;
        }
        else {
            return false;
        }
    }

    public virtual void CompleteSkill() {

		GameMgr.instance.ClearAllMarkCell();

        // 해뎅 완료 시 외부에서 체크 하지 않기 위해.
		for (int i=0; i< targetCells.Count; i++) {
			if(targetCells[i] != null)
			{
				targetCells[i].matchReady = false;
			}
		}
		
        this.targetCells.Clear();
        this.targetCells = null;

        skillMgr.CompleteSkill(this);

        TutorialMgr.instance.EndSkillTalk();
    }

    public void Reset() {
        _readySkill = false;
        if (targetCells != null)
        {
            targetCells.Clear();
        }
        this.targetCells = null;
    }

	public virtual void DoSkill() {
		this.readySkill = false;
	}
    
    public virtual void Update() { }
}
