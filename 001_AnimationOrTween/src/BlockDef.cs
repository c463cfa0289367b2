/*
 * Base component for a block kind's behaviour, looked up by Block through BlockMgr.GetBlockDef.
 * Its flags answer Block's IsSpecial, IsDestructible and IsAllowGravity. Each On... entry point
 * starts a coroutine that plays a board effect or movement, frees or hands off the BlockObj, and
 * after a short wait sets the block's type to NULL and clears markedForDestroy. Subclasses must
 * supply PerformPower and PowerMatched, and may override the empty hooks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BlockDef : MonoBehaviour
{
	public bool isSpecial = false;
	public bool isDestructible = true;
    public bool allowGravity = true;
	
    /// <summary>
    /// 블록 파워
    /// </summary>
    /// <param name="x">Position x.</param>
    /// <param name="y">Position y.</param>    
    public abstract void PerformPower(int x, int y);

    public abstract bool PowerMatched(int posX1, int posY1, int posX2, int posY2, BLOCK_TYPE otherType);

    protected GameMgr gm
    {
        get { return GameMgr.instance; }
    }

    protected BlockMgr blockMgr;

    public void Awake()
    {
        // Expects a BlockMgr on the same GameObject; OnFlyChacter uses it.
        this.blockMgr = this.GetComponent<BlockMgr>();
    }

    public virtual void OnGameStart(Cell board)
    {

    }

    public virtual void OnBlockCreated(Block block)
    {

    }

    public virtual void OnBlockDestroyed(Block block)
    {
        if (block != null)
        {
            StartCoroutine(DoDestroy(block));
        }
    }

    public virtual void OnDestroyAfterLink(Block block, Block targetBlock)
    {
        if (block != null)
        {
            StartCoroutine(DoLinkedAni(block, targetBlock));
        }
    }

    public virtual void OnFlyChacter(Block block)
    {
        if (block != null)
        {
            blockMgr.AddFlyBlockObj(block.blockObj);
            StartCoroutine(DoFlyChacter(block));
        }
    }

    public virtual void OnBlockChange(Block block)
    {
        if (block != null)
        {
            StartCoroutine(DoChange(block));
        }
    }

	/// <summary>
	/// The effect follows ability first, then type, so a GOAL block without ability gets none. The
	/// object goes at once, and the type is cleared 0.3 seconds later.
	/// </summary>
	IEnumerator DoDestroy(Block block){

        if(block.HasAbility(BLOCK_A_TYPE.ROTTEN)) {
            BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.ROT_DESTROY, block.master.posX, block.master.posY );
        }
        else if( block.HasAbility(BLOCK_A_TYPE.GOLD)) {
            BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.GOLD_DESTROY, block.master.posX, block.master.posY );
        }
        else if( block.HasAbility(BLOCK_A_TYPE.BOMB )) {
            BoardEffectMgr.instance.DoBoardEffect (EFFECT_TYPE.BOMB_DESTROY, block.master.posX, block.master.posY);
        }
		else if(block.blockType != BLOCK_TYPE.GOAL) {
			BoardEffectMgr.instance.DoBoardEffect (EFFECT_TYPE.NORMAL_DESTROY, block.master.posX, block.master.posY);
		}

        block.DestroyCall();

        yield return new WaitForSeconds(0.3f);

        block.blockType = BLOCK_TYPE.NULL;
		block.markedForDestroy = false;
	}

    IEnumerator DoLinkedAni(Block block, Block targetBlock)
    {
        
        // The 0.3-second tween is cut off when the object is freed at 0.25 seconds.
        block.blockObj.SwtichTweening(targetBlock.master.localPos, 0.3f);
        yield return new WaitForSeconds(0.25f);

        block.DestroyCall();
        block.blockType = BLOCK_TYPE.NULL;
        block.markedForDestroy = false;   
    }

    /// <summary>
    /// The object is registered as flying and handed to the move, and the block drops its
    /// reference, so DestroyCall never frees it; FlymoveComplete runs on arrival.
    /// </summary>
    IEnumerator DoFlyChacter(Block block)
    {
        BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.NORMAL_DESTROY, block.master.posX, block.master.posY);

        Vector3 targetPos = gm.charaMgr.GetTargetMouthPos();

        if (block.blockObj) {
            block.blockObj.SetTargetMove(targetPos, FlymoveComplete);
        }

        block.blockObj = null;

        yield return new WaitForSeconds(0.3f);

        block.blockType = BLOCK_TYPE.NULL;
        block.markedForDestroy = false;
    }

    void FlymoveComplete()
    {
        Vector3 targetPos = gm.charaMgr.GetTargetMouthPos();
        BoardEffectMgr.instance.DoEffect(EFFECT_TYPE.REACT_EAT, targetPos);

        gm.charaMgr.EatFood();
    }


    /// <summary>
    /// The same effect choice as DoDestroy, but the object is not freed here; after 0.3 seconds the
    /// cell rebuilds the block from willData.
    /// </summary>
    IEnumerator DoChange(Block block)
    {
        if(block.HasAbility(BLOCK_A_TYPE.ROTTEN)) {
            BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.ROT_DESTROY, block.master.posX, block.master.posY );
        }
        else if( block.HasAbility(BLOCK_A_TYPE.GOLD)) {
            BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.GOLD_DESTROY, block.master.posX, block.master.posY );
        }
        else if( block.HasAbility(BLOCK_A_TYPE.BOMB )) {
            BoardEffectMgr.instance.DoBoardEffect (EFFECT_TYPE.BOMB_DESTROY, block.master.posX, block.master.posY);
        }
        else if(block.blockType != BLOCK_TYPE.GOAL) {
            BoardEffectMgr.instance.DoBoardEffect (EFFECT_TYPE.NORMAL_DESTROY, block.master.posX, block.master.posY);
        }

        yield return new WaitForSeconds(0.3f);

        block.master.SetChangeBlock(block.willData.type, block.willData.color);
        block.willChange = false;
        block.markedForDestroy = false;
    }

    /// <summary>
    /// These hooks do nothing by default, so only subclasses that override them react.
    /// </summary>
    public virtual void SplashDamage(Cell cell, BreakInfo breakInfo)
	{

	}

    public virtual void OnPlayerMove(Cell cell)
    {
    }

    public virtual void onBoardStabilize(Cell cell)
    {
    }

    public virtual bool IsGuard()
    {
        return false;
    }
}// BlockDef
