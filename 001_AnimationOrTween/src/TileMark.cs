/*
 * Draws a portal A, portal B or goal marker with two sprites and one animation clip per type.
 * Assigning type redraws both sprites at once. DressMark finds the child sprites itself when Awake
 * has not filled them yet, so type can be set right after the mark object is created.
 */
using UnityEngine;

public class TileMark : MonoBehaviour {

    private TILE_MARK_TYPE _type;
    private tk2dSprite imgMark;
    private tk2dSprite imgMarkSign;

    public TILE_MARK_TYPE type {
        get {
            return _type;
        }
        set {
            _type = value;
            DressMark();
        }
    }

	void Awake () {
        // Both child objects must exist under these names, because FindChild results are used
        // without a check.
        imgMark = transform.FindChild("imgMark").GetComponent<tk2dSprite>();
        imgMarkSign = transform.FindChild("imgMarkSign").GetComponent<tk2dSprite>();
    }

    void Start () {
	}
	
	void Update () {
	
	}

    void DressMark() {
        if (imgMark == null) {
            imgMark = transform.FindChild("imgMark").GetComponent<tk2dSprite>();
        }
        if (imgMarkSign == null) {
            imgMarkSign = transform.FindChild("imgMarkSign").GetComponent<tk2dSprite>();
        }
        // Each type sets both the base mark and its arrow sign; other values leave the sprites as
        // they were.
        if (type == TILE_MARK_TYPE.GOAL) {
            imgMark.SetSprite(TileMgr.instance.sIdGoal);
            imgMarkSign.SetSprite(TileMgr.instance.sIdGoalArrow);
        } else if (type == TILE_MARK_TYPE.POTAL_A) {
            imgMark.SetSprite(TileMgr.instance.sidPotalA);
            imgMarkSign.SetSprite(TileMgr.instance.sIdPotalA_arrow);
        } else if (type == TILE_MARK_TYPE.POTAL_B) {
            imgMark.SetSprite(TileMgr.instance.sIdPotalB);
            imgMarkSign.SetSprite(TileMgr.instance.sIdPotalB_arrow);
        }
    }

    public void PlayAnimation() {
        // Each of the three types plays its own clip; any other type leaves the name empty before
        // Play is called.
        string animName = string.Empty;
        if (type == TILE_MARK_TYPE.POTAL_A) {
            animName = "block_goal02_ani";
        } else if (type == TILE_MARK_TYPE.POTAL_B) {
            animName = "block_goal01_ani";
        } else if (type == TILE_MARK_TYPE.GOAL) {
            animName = "block_goal03_ani";
        }
        animation.Play(animName);
    }

    public void StopAnimation() {
        animation.Stop();
    }
}
