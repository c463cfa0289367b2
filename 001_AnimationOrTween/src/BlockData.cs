/*
 * Defines the serializable description of a block and the runtime Block that sits in a board Cell.
 * Setting a Block's type looks up its BlockDef, which supplies its flags and destruction
 * behaviour. Setting its ability type creates or drops a BlockAbility and refreshes the visuals.
 * Init or DressMe builds the visible BlockObj from the current state, so type and color must
 * already be set. Destroy records what broke in a BreakInfo and hands the block to a BlockDef
 * coroutine, which frees the object and clears the type; power, splash and stabilize calls go to
 * the BlockDef first and then to the ability.
 */
using UnityEngine;
using System.Xml.Serialization;



[System.Serializable]
public class BlockData
{
    [XmlAttribute]
    public BLOCK_TYPE type;
    [XmlAttribute]
    public BLOCK_COLOR color;
    [XmlAttribute]
    public BLOCK_A_TYPE abilityType = BLOCK_A_TYPE.NULL;


    /// <summary>
    /// Overwrites all three fields of the given instance, so data must be non-null; Block keeps its
    /// pending conversion in willData this way.
    /// </summary>
    public void CopyTo(BlockData data)
    {
        data.type = this.type;
        data.color = this.color;
        data.abilityType = this.abilityType;
    }
}// BlockData

public class Block
{
    /// <summary>
    /// blockType is assigned through its property so the BlockDef lookup happens here. No BlockObj
    /// exists until Init or DressMe runs, and suggestData is pointed back at this block.
    /// </summary>
    public Block(BLOCK_TYPE blockType, Cell newMaster, BLOCK_COLOR color, Vector3 newLocalPos)
    {
        this.blockType = blockType;
        master = newMaster;
        blockColor = color;
        localPos = newLocalPos;

        this.suggestData.targetBlock = this;
    }

    BLOCK_TYPE _blockType = BLOCK_TYPE.NULL;


    /// <summary>
    /// The owning cell; its posX, posY, localPos and gm are read for effects, scoring and bomb
    /// tracking.
    /// </summary>
    public Cell master;

    /// <summary>
    /// Assigned only when blockType is set to a non-NULL value. Setting NULL, as RemoveObj and the
    /// BlockDef coroutines do, leaves the previous def here.
    /// </summary>
    private BlockDef _blockDef;

    public BLOCK_TYPE blockType
    {
        get { return _blockType; }
        set
        {
            _blockType = value;
            // A failed lookup only logs and leaves _blockDef null. IsSpecial, IsDestructible,
            // IsAllowGravity and IsGuard then return false, and Destroy just clears
            // markedForDestroy.
            if (_blockType != BLOCK_TYPE.NULL)
            {
                _blockDef = BlockMgr.GetBlockDef(value);
                if (_blockDef == null)
                {
                    Debug.LogError("Block Def Null!!");
                }
            }
        }
    }

    private BLOCK_COLOR _blockColor;
    public BLOCK_COLOR blockColor
    {
        get { return _blockColor; }
        set
        {
            _blockColor = value;
        }
    }

    BLOCK_A_TYPE _abilityType = BLOCK_A_TYPE.NULL;
    private BlockAbility _ability;

    public BLOCK_A_TYPE abilityType
    {
        get
        {
            return _abilityType;
        }
        set
        {
            // Assigning the same value does nothing, so visuals are not redrawn needlessly.
            if (_abilityType != value)
            {
                BLOCK_A_TYPE oldAbilityType = _abilityType;

                _abilityType = value;

                if (_abilityType != BLOCK_A_TYPE.NULL)
                {
                    AddAbility(_abilityType);
                }
                else
                {
                    // Only a block losing BOMB is taken out of the game manager's bomb cells.
                    // ResetAbility also clears the effects on blockObj.
                    if( oldAbilityType == BLOCK_A_TYPE.BOMB ) {
                        master.gm.RemoveBombCell(master);
                    }
                    ResetAbility ();
                }

                // Before DressMe has run there is no object, so only the state changes; DressMe
                // later draws from the current abilityType.
                if (blockObj != null)
                {
                    blockObj.SetBlockImage(blockType, blockColor, _abilityType);

                    // ROTTEN is the only ability given an effect here; the GOLD effect is added
                    // only in DressMe.
                    if ( _abilityType == BLOCK_A_TYPE.ROTTEN) {
                        blockObj.SetBlockEffect(FX_BLOCK_TYPE.ROTTEN);
                    }//if
                }//if
            }//if
        }//set
    }//abilityType

    /// <summary>
    /// Pending conversion set by WillChangeBlock. While true, Destroy routes to OnBlockChange,
    /// which after its delay rebuilds the cell from willData; DressMe clears it.
    /// </summary>
    public bool willChange = false;
    public BlockData willData = new BlockData();

    public Vector3 localPos;

    /// <summary>
    /// Set by EnterGoal and cleared by DressMe, by Destroy when there is no def, and at the end of
    /// each BlockDef destroy coroutine.
    /// </summary>
    public bool markedForDestroy = false;

    public BlockObj blockObj;
    public SuggestBlockData suggestData = new SuggestBlockData();

    
    public void ChangeRotten()
    {
        // Rotten and bomb blocks are left untouched. The type is set to NORMAL before the ability
        // so the def lookup and the image refresh use NORMAL.
        if (!HasAbility(BLOCK_A_TYPE.ROTTEN) && !HasAbility(BLOCK_A_TYPE.BOMB)) {
            BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.ROT_CHANGE, master.posX, master.posY);

            blockType = BLOCK_TYPE.NORMAL;
            abilityType = BLOCK_A_TYPE.ROTTEN;
        }//if
    }//ChangeRotten

    public void WillChangeBlock(BLOCK_TYPE changeType, BLOCK_COLOR changeColor)
    {
        willChange = true;
        willData.type = changeType;
        willData.color = changeColor;    
    }

    /// <summary>
    /// A block carries at most one ability, so this compares the type stored on _ability itself.
    /// </summary>
    public bool HasAbility(BLOCK_A_TYPE type)
    {
        if (_ability == null) return false;
        if (_ability.type == type) return true;

        return false;
    }

    public void ResetAbility()
    {
        _ability = null;

        blockObj.RemoveAllEffect();
    }


    /// <summary>
    /// The existing object is kept only when it already has this type; otherwise a new one replaces
    /// it with default counts, e.g. BOMB then GOLD leaves bombCount at 1, not 10.
    /// </summary>
    public void AddAbility(BLOCK_A_TYPE abilityType)
    {
        if (!HasAbility(abilityType))
        {
            _ability = new BlockAbility();
        }//if

        _ability.SetBlock(this);
        _ability.type = abilityType;

        /* 각종 어빌리티 기본 설정 */
        // 폭탄 블릭
        if (abilityType == BLOCK_A_TYPE.BOMB)
        {
            _ability.bombCount = 10;
        }

    }//AddAbility

    public int GetBombCount()
    {
        if (abilityType == BLOCK_A_TYPE.BOMB)
        {
            return _ability.bombCount;
        }

        // -1 means the block is not a bomb.
        return -1;
    }
    public void AddBombCount(int addCount, bool animation)
    {
        if (abilityType == BLOCK_A_TYPE.BOMB)
        {
            int calc = _ability.bombCount;
            calc += addCount;
            // Capped at 15 only: 12 + 5 gives 15, while a negative addCount can take it below
            // zero.
            if (calc > 15) calc = 15;

            if (animation)
            {
                // The animation receives both the old and the new count, so the stored value
                // changes only after it is called.
                blockObj.AniAddBombCount(_ability.bombCount, calc);
                _ability.bombCount = calc;
            }
            else
            {
                _ability.bombCount = calc;
                blockObj.SetImgCount(_ability.bombCount);
            }

        }
    }



    #region BlockFunc

    /// <summary>
    /// Block이 처음 생성되었을 시 1번 호출되는 함수
    /// </summary>
    public void Init()
    {
        DressMe();
    }

    // _blockColor와 _blockType은 데이터가 셋팅되어 있다는 가정 하에 실행
    public void DressMe()
    {
        // Removes any previous object first, so re-dressing a block registers only one object with
        // the block manager.
        DestroyCall();
        markedForDestroy = false;
        willChange = false;


        // Returning here leaves blockObj null, so later calls that use blockObj directly need a
        // def to have been found.
        if (_blockDef == null)
        {
            Debug.LogError(" There is not Block Def!!");
            return;
        }

        // Special blocks other than GOAL are forced to C1, so their color takes no part in the
        // image.
        if (IsSpecial() && blockType != BLOCK_TYPE.GOAL)
        {
            blockColor = BLOCK_COLOR.C1;
        }//if

        blockObj = GameMgr.instance.blockMgr.CreateObject();
        blockObj.Init(this, master.posX, master.posY, localPos);

        if (abilityType != BLOCK_A_TYPE.NULL)
        {
            blockObj.SetBlockImage(blockType, blockColor, abilityType);

            if (abilityType == BLOCK_A_TYPE.ROTTEN)
            {
                blockObj.SetBlockEffect(FX_BLOCK_TYPE.ROTTEN);

            }   // 골드블록
            else if (abilityType == BLOCK_A_TYPE.GOLD)
            {
                blockObj.SetBlockEffect(FX_BLOCK_TYPE.GOLD);


            }//if~else if
        }
        else
        {
            blockObj.SetBlockImage(blockType, blockColor, BLOCK_A_TYPE.NULL);

            if (blockType == BLOCK_TYPE.CIRCLE)
            {
                blockObj.SetBlockEffect(FX_BLOCK_TYPE.RING);
            }
            else if (blockType == BLOCK_TYPE.CROSS)
            {
                blockObj.SetBlockEffect(FX_BLOCK_TYPE.CROSS);
            }
            else if (blockType == BLOCK_TYPE.RAINBOW)
            {
                blockObj.SetBlockEffect(FX_BLOCK_TYPE.RAIN_BOW);
            }//if~else if
        }//if~else

    }//DressMe


    public void ConvertBlockColor(BLOCK_COLOR color)
    {
        blockColor = color;

        blockObj.SetBlockImage(blockType, blockColor, abilityType);
    }

    /// <summary>
    /// Rotten blocks are never eaten; during fever any other block is; otherwise only a NORMAL
    /// block whose color the character wants, which also sets isFlyFood.
    /// </summary>
    bool IsEatCharacter()
    {
        if (HasAbility(BLOCK_A_TYPE.ROTTEN)) return false;

        CharacterMgr charaMgr = GameMgr.instance.charaMgr;
        
        if (master.gm.charaMgr.IsFeverEatFood())
        {
            return true;
        }
        else if (blockType == BLOCK_TYPE.NORMAL && master.gm.charaMgr.IsEatFood(blockColor))
        {
            master.gm.charaMgr.isFlyFood = true;
            return true;
        }

        return false;
    }
    /// <summary>
    /// Destroy 
    /// </summary>
    public void Destroy(Block targetBlock, BreakInfo breakInfo)
    {
        if (_blockDef != null)
        {
            if (this.blockObj != null)
            {
                blockObj.StopSwtich();
            }

            breakInfo.isBreakBlock = true;
            breakInfo.blockColor = this.blockColor;
            breakInfo.blockType = this.blockType;
            breakInfo.blockAbility = this.abilityType;

            if (willChange)
            {
                _blockDef.OnBlockChange(this);
            }
            else if (IsEatCharacter())
            {
                _blockDef.OnFlyChacter(this);
            }
            else if (targetBlock != null)
            {
                _blockDef.OnDestroyAfterLink(this, targetBlock);
            }
            else
            {
                _blockDef.OnBlockDestroyed(this);
            }
        }
        else
        {
            this.markedForDestroy = false;
        }
    }

    public void EnterGoal()
    {
        // Marks, scores at localPos, then destroys plainly; _blockDef must be set.
        markedForDestroy = true;

        master.gm.AddScore((int)ScoreData.instance.goalBlock, localPos);

        _blockDef.OnBlockDestroyed(this);
    }

    /// <summary>
    /// Clears the type and frees the object with no effect or delay; _blockDef is kept.
    /// </summary>
    public void RemoveObj()
    {
        blockType = BLOCK_TYPE.NULL;
        DestroyCall();
    }

    public void Hide()
    {
        if (blockObj != null)
        {
            // The hint is stopped before hiding so it does not keep playing on a hidden object.
            blockObj.StopHint();
            blockObj.Hide();
        }//if
    }//Hide

    public void Show()
    {
        if (blockObj != null)
        {
            blockObj.Show();
        }//if
    }//Show

    // Destroy 보다 직관적으로 이해할 수 있도록
    public void DestroyCall()
    {
        // Returns the object to the block manager and drops the reference, so repeat calls do
        // nothing.
        if(blockObj != null) 
        {
            GameMgr.instance.blockMgr.RemoveBlockObject(blockObj);

            blockObj = null;
        }//if
    }//DestroyCall

    
    public bool IsSpecial()
    {
        if (_blockDef != null)
        {
            return _blockDef.isSpecial;
        }//if

        return false;
    }



    public bool IsDestructible()
    {
        if(_blockDef != null) 
        {
            return _blockDef.isDestructible;
        }//if

        return false;
    }

    public bool IsAllowGravity()
    {
        if (_blockDef != null)
        {
            return _blockDef.allowGravity;
        }//if

        return false;
    }//

    public void DecreaseBombCount()
    {
        // Stops at 0 and shows the count either way; it needs _ability and blockObj to exist.
        if (_ability.bombCount > 0)
        {
            _ability.bombCount--;
        }//if

        blockObj.SetImgCount(_ability.bombCount);
    }//DecreaseBombCount

    public void OnBoardStabilize()
    {
        // The ability is consulted only when a def exists; blockObj is notified regardless.
        if (_blockDef != null)
        {
            _blockDef.onBoardStabilize(this.master);
            if (_ability != null)
            {
                _ability.OnBoardStabilize();
            }
        }//if

        if (blockObj != null)
        {
            blockObj.OnBoardStabilize();
        }//if
    }//OnBoardStabilize

    /// <summary>
    /// 파워
    /// </summary>
    public void PerformPower()
    {
        if ( _blockDef != null)
        {
            // Both receive the owning cell's coordinates, def first, then ability.
            _blockDef.PerformPower(this.master.posX, this.master.posY);
            if (_ability != null)
            {
                _ability.PerformPower(this.master.posX, this.master.posY);
            }//if
        }//if
    }//PerformPaower

    public void SplashDamage(BreakInfo breakInfo)
    {
        if (_blockDef != null)
        {
            // The def gets the cell and the BreakInfo, the ability only the cell.
            _blockDef.SplashDamage(master, breakInfo);
            if (_ability != null)
            {
                _ability.SplashDamage(master);
            }//if
        }//if
    }


    public bool IsGuard()
    {
        if (_blockDef != null)
        {
            return _blockDef.IsGuard();
        }

        return false;
    }
    #endregion BlockFunc

}//Block
