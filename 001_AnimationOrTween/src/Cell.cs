/*
 * Holds the state of one board square: its grid coordinates, its Tile, the Block resting on it,
 * and flags (isFalling, matchReady, isActive) that GameMgr reads to decide whether the square can
 * be matched, swapped, refilled or left alone. DestroyBox, SplashDamage and ConvertAfterMatch each
 * reset the shared _breakInfo, let the tile and block record what changed into it, and pass it to
 * InGameData.AddBreakInfo. The score getters read that same _breakInfo later, so they reflect only
 * the most recent of those calls. SetMove and ExitPotal start the block's animation with
 * DropComplete as the callback, which either settles the block or asks GameMgr to keep dropping at
 * the stored nextX/nextY. CreateTile must run before Init or InitStateValue, since both
 * dereference tile.
 */
using UnityEngine;

public class Cell {

	/// <summary>
	/// Set only in Init, from boardTrans.TransformPoint(localPos), so it reads as zero until Init
	/// has run.
	/// </summary>
	private Vector3 _worldPos;

	/// <summary>
	/// Board-local position; blocks rest here, and score popups for this cell are placed here.
	/// </summary>
	public Vector3 localPos;

	public Block block;
	public Tile tile;

	public GameMgr gm;

	public int posX;
	public int posY;

	/// <summary>
	/// Copied from TileData in CreateTile; EnterPotal hands this cell's block to the cell at these
	/// coordinates, and DropComplete checks that cell.
	/// </summary>
	public int linkPosX;
	public int linkPosY;

	public bool isBulletHit = false;

	/// <summary>
	/// IsIdleState needs isFalling and matchReady false and the block not marked for destroy.
	/// </summary>
	public bool isFalling = false;
	public bool isActive = false;
	public bool matchReady = false;
	public int  destroyOrder;

	private SpawnData _spawnData = null;
	/// <summary>
	/// Target stored by SetMove and passed to gm.DropBlocks when DropComplete finds the fall is not
	/// finished.
	/// </summary>
	private int nextX, nextY;

	/// <summary>
	/// One instance reused for every break action on this cell; it is cleared with BreakInfo.Reset
	/// at the start of each action rather than reallocated.
	/// </summary>
	private BreakInfo _breakInfo = new BreakInfo();

	public Cell(GameMgr gameManager, int posX, int posY, Vector3 pos)
	{
		this.gm = gameManager;
		this.localPos = pos;
		this.posX = posX;
		this.posY = posY;
        // Spawn data is looked up once here; tile and block are not created, so CreateTile must
        // follow before the cell is used.
        _spawnData = gm.GetSpawnData(posX, posY);
	}

	// ---------------------------------------------------------- //
	// Properties
	// ---------------------------------------------------------- //
	public Vector3 worldPos
	{
		get { return _worldPos; }
	}

	public bool isFilled
	{
		get
		{
			// A Block whose blockObj is gone counts as empty, even though the block reference is
			// still set.
			if (block == null || block.blockObj == null || block.blockType == BLOCK_TYPE.NULL)
			{
				return false;
			}

			return true;
		}
	}

	public bool markedForDestroy
	{
		get 
		{
			// Guarded by isFilled so empty cells report false instead of dereferencing a null
			// block.
			if( isFilled == true )    return block.markedForDestroy;
			else                      return false;
		}
	}

	// ---------------------------------------------------------- //
	// (Public) 관리용/생성 함수
	// ---------------------------------------------------------- //
	public void InitStateValue()
	{
		// Clears per-turn flags and marks the cell active; tile must already exist because its
		// lock is cleared here.
		isFalling = false;
		matchReady = false;
		isBulletHit = false;
		isActive = true;
		tile.isLock = false;
	}

	public void CreateTile(TileData tileData)
	{
		linkPosX = tileData.linkPosX;
		linkPosY = tileData.linkPosY;
		tile = new Tile(tileData, this);
	}

	public void CreateRandomBlock()
	{
		// Keeps the current block's type and only picks a new color, so block must already be
		// non-null.
		BLOCK_COLOR blockColor = gm.spBlockMgr.RandomColor();
		CreateBlock(block.blockType, blockColor);
	}

	public void CreateRandomBlock(BLOCK_TYPE blockType)
	{
		BLOCK_COLOR blockColor = gm.spBlockMgr.RandomColor();
		CreateBlock(blockType, blockColor);
	}

	public void CreateBlock(BLOCK_TYPE blockType, BLOCK_COLOR color)
	{
		// Unlike SpawnNew, the new block sits directly at localPos with no offset.
		block = new Block(blockType, this, color, localPos);
		InitStateValue();
	}

	public void Init()
	{
		// Order matters: flags reset, then block and tile init, then worldPos is computed;
		// worldPos stays stale until this line runs.
		InitStateValue();

		if (block != null)
		{
			block.Init();
		}

		tile.InitTile();

		_worldPos = gm.boardTrans.TransformPoint(this.localPos);
	}

    public void ShowSplashScoreFromHere(ScoreType type)
    {
        int score = 0;

        // Checks the four orthogonal neighbors (left, right, posY+1, posY-1); GetCell returns null
        // off the board, and each neighbor's score comes from its own _breakInfo as left by its
        // last SplashDamage, added even when zero.
        Cell cell = gm.GetCell(posX - 1, posY);
        if (cell != null)
        {
            score = cell.GetScoreAfterSplash(type);
            gm.AddScore(score, cell.localPos);
        }

        cell = gm.GetCell(posX + 1, posY);
        if (cell != null)
        {
            score = cell.GetScoreAfterSplash(type);
            gm.AddScore(score, cell.localPos);
        }

        cell = gm.GetCell(posX, posY + 1);
        if (cell != null)
        {
            score = cell.GetScoreAfterSplash(type);
            gm.AddScore(score, cell.localPos);
        }

        cell = gm.GetCell(posX, posY - 1);
        if (cell != null)
        {
            score = cell.GetScoreAfterSplash(type);
            gm.AddScore(score, cell.localPos);
        }
    }

    public int GetScoreAfterSplash(ScoreType type)
    {
        int score = 0;
        ScoreData data = ScoreData.instance;

        // Example: a stone tile whose durability changed adds stoneTile; a splashed NORMAL block
        // then adds combo × normal, so combo 3 with normal 10 adds 30.
        if (_breakInfo.isSpalshTile == true)
        {
            if (_breakInfo.tileType == TILE_TYPE.STONE && _breakInfo.isChangeTileDurability == true)
            {
                score += (int)data.stoneTile;
            }
        }

        if (_breakInfo.isSpalshBlock == true)
        {
            // Reads the live block rather than _breakInfo.blockType, so block must still exist
            // when isSpalshBlock was set.
            if (block.blockType == BLOCK_TYPE.NORMAL)
            {
                int mult = InGameData.GetCombo();
                score += mult * (int)data.normal;
            }
            else if (block.blockType == BLOCK_TYPE.GUARD)
            {
                score += (int)data.guardBlock;
            }
        }

        return score;
    }

    public int GetScoreAfterDestroy(ScoreType type)
    {
        int score = 0;
        ScoreData data = ScoreData.instance;

        if (_breakInfo.isBreakBlock == true && _breakInfo.blockType == BLOCK_TYPE.NORMAL)
        {
            // Types not listed in the switch, such as LAST_EVENT, keep a multiplier of 1.
            int mult = 1;
            switch (type)
            {
                case ScoreType.NORMAL             : mult = InGameData.GetCombo();           break;
                case ScoreType.RING               : mult = (int)data.ringAroundMult;        break;
                case ScoreType.CROSS              : mult = (int)data.crossAroundMult;       break;
                case ScoreType.RAINBOW_CANDY      : mult = (int)data.rainBowAroundMult;     break;
                case ScoreType.MERGE_CROSS_2X     : mult = (int)data.mergeCrossCrossMult;   break;
                case ScoreType.MERGE_RING_2X      : mult = (int)data.mergeRingRingMult;     break;
                case ScoreType.MERGE_RING_CROSS   : mult = (int)data.mergeRingCrossMult;    break;
                case ScoreType.MERGE_RAINBOW_2X    : mult = (int)data.mergeRainbowRainbowMult; break;
                case ScoreType.CHACTER_SKILL: mult = (int)data.characterBreakMult; break;
            }

            // Example: ScoreType.RING with ringAroundMult 2 and normal 10 gives 20; the later
            // checks add on top of this.
            score = mult * (int)data.normal;
        }

        if (type == ScoreType.LAST_EVENT)
        {
            score += (int)data.lastEvent;
        }

        if (_breakInfo.isBreakBlock == true && _breakInfo.blockType == BLOCK_TYPE.GUARD)
        {
            score += (int)data.guardBlock;
        }

        if (_breakInfo.isChangeTileDurability == true && _breakInfo.tileType == TILE_TYPE.STONE)
        {
            score += (int)data.stoneTile;
        }

        if (_breakInfo.isBreakTile == true && _breakInfo.tileType == TILE_TYPE.LOCK)
        {
            score += (int)data.lockTile;
        }

        if (_breakInfo.isChangeJellyCount == true)
        {
            score += (int)data.jelly;
        }

        return score;
    }

    public bool IsEmptyCell()
    {
        // EMPTY and PASS_EMPTY count as no square at all; OnMark and OffMark skip them.
        if( tile.tileType == TILE_TYPE.EMPTY || tile.tileType == TILE_TYPE.PASS_EMPTY )
        {
            return true;
        }

        return false;
    }

	public bool IsSwitchable()
	{
        if (tile.IsSwitchable() == true && isFilled == true)
		{
			return true;
		}
		
		return false;
	}

	public bool IsChangeNoAbilityNormalState()
	{
		if (IsIdleState() == true && isFilled == true)
		{
			if (block.blockType == BLOCK_TYPE.NORMAL && block.abilityType == BLOCK_A_TYPE.NULL) 
			{
				return true;
			}

			return false;
		}
		return false;
	}

	public bool IsChangeNormalState()
	{
		if( IsIdleState() == true && isFilled == true )
		{
			if( block.blockType == BLOCK_TYPE.NORMAL )
			{
				return true;
			}

			return false;
		}

		return false;
	}

    public bool IsObstacleType()
    {
        // Same conditions as GetObstacleType, answered as a yes/no.
        if (tile.tileType == TILE_TYPE.EMPTY || tile.tileType == TILE_TYPE.PASS_EMPTY)
        {
            return false;
        }

        bool isContain = false;

        if (tile.tileType == TILE_TYPE.LOCK || tile.tileType == TILE_TYPE.STONE)
        {
            isContain = true;
        }

        if (tile.jellyCount > 0)
        {
            isContain = true;
        }

        if (isFilled == true)
        {
            if (block.blockType == BLOCK_TYPE.NORMAL && block.abilityType == BLOCK_A_TYPE.ROTTEN) 
            {
                isContain = true;
            }

			if (block.blockType == BLOCK_TYPE.NORMAL && block.abilityType == BLOCK_A_TYPE.BOMB) 
			{
				isContain = true;
			}
        }

        return isContain;
    }

    public OBSTACLE_TYPE GetObstacleType()
    {
        // Checks run in a fixed priority, so a LOCK tile that also holds jelly returns LOCK, and
        // tile obstacles win over ROTTEN or BOMB blocks.
        if (tile.tileType == TILE_TYPE.EMPTY || tile.tileType == TILE_TYPE.PASS_EMPTY)
        {
            return OBSTACLE_TYPE.NULL;
        }

        if (tile.tileType == TILE_TYPE.LOCK)
        {
            return OBSTACLE_TYPE.LOCK;
        }

        if (tile.tileType == TILE_TYPE.STONE)
        {
            return OBSTACLE_TYPE.STONE;
        }

        if (tile.jellyCount > 0)
        {
            return OBSTACLE_TYPE.JELLY;
        }

        if (isFilled == true)
        {
            if (block.blockType == BLOCK_TYPE.NORMAL && block.abilityType == BLOCK_A_TYPE.ROTTEN)
            {
                return OBSTACLE_TYPE.ROTTEN;
            }

			if (block.blockType == BLOCK_TYPE.NORMAL && block.abilityType == BLOCK_A_TYPE.BOMB) 
			{
				return OBSTACLE_TYPE.BOMB;
			}
        }

        return OBSTACLE_TYPE.NULL;
    }

	public bool IsIdleState()
	{
		if( isFalling == false && matchReady == false && markedForDestroy == false )
		{
			return true;
		}

		return false;
	}

	public bool CanBeMatchedType()
	{
		// Ignores motion flags; CanBeMatchedInPlay adds the isFalling, matchReady and destroy
		// checks for use during live play.
		if( isFilled == true && tile.IsMatchable() == true && block.IsSpecial() == false )
		{
			return true;
		}

		return false;
	}

	public bool CanBeMatchedInPlay()
	{
		if( isFalling == false && matchReady == false && markedForDestroy == false && 
			isFilled == true && tile.IsMatchable() == true && block.IsSpecial() == false )
		{
			return true;
		}

		return false;
	}

	public bool ReplacementNeeded()
	{
		// True for an empty cell under gravity that is not already waiting for a falling block.
		if( tile.AllowsGravity() == true && isFilled == false && isFalling == false	)
		{
			return true;
		}

		return false;
	}

	public bool IsPotalA()
	{
		if (tile.tileType == TILE_TYPE.POTAL_A) 
		{
			return true;
		}

		return false;
	}

	public bool IsPotalB()
	{
		if (tile.tileType == TILE_TYPE.POTAL_B) 
		{
			return true;
		}
		
		return false;
	}

	public void SpawnNew( Vector3 pos )
	{
		isActive   = true;
		matchReady = false;

		// Choice order: gold spawn first, then a forced goal drop, then the spawn point's normal
		// type and color.
		BLOCK_TYPE blockType = BLOCK_TYPE.NULL;
		BLOCK_COLOR block_color;

		SpawnBlockMgr spBlockMgr = gm.spBlockMgr;
		int spIdx = spBlockMgr.GetSpawnIdx( posX, posY );

		if (spBlockMgr.IsSpawnGoldBlock == true) 
		{
			blockType = BLOCK_TYPE.NORMAL;
			block_color = spBlockMgr.GetBlockColor(spIdx);
		}
		else if(spBlockMgr.IsGoalDropBlock == true && spBlockMgr.IsSpawnGoldBlock == false)
		{
			int goalTypeIdx = spBlockMgr.GetGoalTypeIdx();

			// An index of -1 means no goal block is forced, so the regular spawn table is used.
			if(goalTypeIdx == -1)
			{
				//스폰타입을 넘길때 GOALTYPE_NONE 으로 넘기면 일반 스폰
				blockType = spBlockMgr.GetBlockType(spIdx);
				block_color = spBlockMgr.GetBlockColor(spIdx);
			}
			else
			{
				//인덱스 넘기강제 스폰
				blockType = BLOCK_TYPE.GOAL;
				// The goal index is used directly as the color, so index 0 gives C0.
				block_color = (BLOCK_COLOR)goalTypeIdx;

				//goal 블록이 생성될때. 보드업데이트중 spBlockMgr.AddColor..에 합산되지 않으므로 여기서 대신 해준다.
				gm.AddBoardGoalSubCount((BLOCK_COLOR)goalTypeIdx, 1);
			}
		}
		else 
		{
			blockType   = spBlockMgr.GetBlockType( spIdx );
			block_color = spBlockMgr.GetBlockColor( spIdx );
		}

		if( blockType != BLOCK_TYPE.NULL )
		{
			gm.AddBoardTypeCell( blockType, this );
		}

		// The block starts offset by pos from its resting place.
		block = new Block( blockType, this, block_color, this.localPos - pos);

		// Abilities, gold and bomb registration and color counts apply only to NORMAL blocks; a
		// gold spawn consumes its pending gold through SpawnGoldBlock.
		if (block.blockType == BLOCK_TYPE.NORMAL) 
		{
			BLOCK_A_TYPE blockAbil;

			if (spBlockMgr.IsSpawnGoldBlock == true)
			{
				blockAbil = BLOCK_A_TYPE.GOLD;
				spBlockMgr.SpawnGoldBlock();
			}
			else 
			{
				blockAbil = spBlockMgr.GetBlockAbility(spIdx);
			}

			block.abilityType = blockAbil;

			if (blockAbil != BLOCK_A_TYPE.NULL) 
			{
				gm.AddBoadAbilityCount(blockAbil, 1);

				if(blockAbil == BLOCK_A_TYPE.GOLD)
				{
					gm.AddGoldCell(this);
				}

				if (blockAbil == BLOCK_A_TYPE.BOMB) 
				{
					gm.AddBombCell(this);
				}
			}

			gm.AddBoardColorCount(block_color, 1);
		}

		block.Init();
		block.blockObj.SetClippedBlock();
	}

	public bool IsGoalDropBlockComplete()
	{
		// block must be non-null here; true only for a GOAL block on a GOAL tile.
		if(this.tile.tileType == TILE_TYPE.GOAL && this.block.blockType == BLOCK_TYPE.GOAL)
		{
			return true;
		}

		return false;
	}

	public void GoalDropBlockProcess()
	{
		isFalling = false;
		isActive = true;
		
		// The collection is counted before the tile and block play their goal entry.
		InGameData.AddGoalDropBlocks(this.block.blockColor, 1);
		
		this.tile.EnterGoal();
		this.block.EnterGoal();			
	}

	private void DropComplete() 
	{
		isFalling = false;
		isActive = true;

			// A finished goal drop ends the move here, so no further drop is started from this
			// cell.
			if(IsGoalDropBlockComplete() == true)
			{	
				GoalDropBlockProcess();
				return;
			}

		int up = gm.CountUnfilled( posX, posY, false );

		// Zero means the fall is finished; otherwise gm.DropBlocks continues from the target
		// stored in SetMove.
		if( up < 1 )
		{
			if( block != null )
			{
				if( IsPotalA() == true )
				{
					Cell linkCell = gm.GetCell( linkPosX, linkPosY );

					// On a POTAL_A cell, the block is settled only when the linked cell does not
					// need a replacement.
					if( linkCell.ReplacementNeeded() == false )
					{
						block.blockObj.DropComplete();
					}
				}
				else 
				{
					block.blockObj.DropComplete();
				}
			}
		}
		else
		{
			gm.DropBlocks( nextX, nextY );
		}
	}

	public void SetMove( int nX, int nY )
	{
		if( !isFilled )
		{
			isFalling = false;
			return;
		}

		this.block.master   = this;
		this.block.localPos = localPos;
	
		if( block.blockObj != null )
		{
			Vector3 pos = localPos;
			// The target cell is remembered for DropComplete, which runs when the drop animation
			// ends.
			nextX = nX;	nextY = nY;

			block.blockObj.SetBoardPosition( posX, posY );
			// Positions are truncated to int, so a local x of 12.7 becomes 12.
			block.blockObj.SetDropMove( (int)pos.x, (int)pos.y, DropComplete );
		}
		else
		{
			// Clearing isFalling when there is nothing to animate keeps the cell from staying
			// stuck in a falling state.
			isFalling = false;
		}
	}

	public void EnterPotal()
	{
		if( block != null && block.blockObj != null )
		{
			// The Block moves to the linked cell and this cell is left empty; a clone of its
			// object plays the entry one row below (posY - 1), while the original object travels
			// with the Block to be animated by the linked cell's ExitPotal.
			Block tmpBlock = block;
			block = null;

			Cell linkCell = gm.GetCell( linkPosX, linkPosY );
			linkCell.block = tmpBlock;

			BlockObj tmpBlockObj = gm.blockMgr.CreateCloneObject( tmpBlock.blockObj );
			tmpBlockObj.SetBoardPosition( posX, posY - 1);
			tmpBlockObj.EnterPotal();
		}
		else
		{
			isFalling = false;
		}
	}

	public void ExitPotal()
	{
		if( isFilled && block.blockObj != null )
		{
			// isFalling is cleared again by DropComplete when the exit animation finishes.
			isFalling = true;
			this.block.master   = this;
			this.block.localPos = localPos;

			block.blockObj.ExitPotal( posX, posY, DropComplete );
		}
	}

    public void SwtichTweening(float duration)
    {
        if (!isFilled)
        {
            isFalling = false;
            return;
        }

        this.block.master   = this;
        this.block.localPos = localPos;

        if (block.blockObj != null)
        {
            // Same repositioning as SetMove, but there is no completion callback and isFalling is
            // left unchanged.
            Vector3 pos = localPos;
            block.blockObj.SetBoardPosition(posX, posY);
            block.blockObj.SwtichTweening(pos, duration);
        }
        else
        {
            isFalling = false;
        }
    }

	public void ConvertAfterMatch( BLOCK_TYPE convertType )
	{
		if( markedForDestroy == true )
		{
			return;
		}

		BreakInfo.Reset(_breakInfo);

		BoardEffectMgr.instance.DoBoardEffect(EFFECT_TYPE.JOIN, posX, posY);

		_breakInfo.isBreakBlock = true;
		// The block is recorded before conversion, so block must be non-null on entry.
		_breakInfo.blockColor = block.blockColor;
		_breakInfo.blockType = block.blockType;
		_breakInfo.blockAbility = block.abilityType;

		if( tile.IsDestructible() == true )
		{
			TileHit( _breakInfo );
		}

		if( isFilled == true )
		{
			if( tile.IsBlockGuard() == false )
			{
				// A guarding tile keeps the block's power from firing, but the block is still
				// converted and marked.
				block.PerformPower();
			}

			SetChangeBlock( convertType );
			block.markedForDestroy = true;

			// Holds the new power block for 0.3 s.
			LockJustCreated(0.3f);
		}
		

		InGameData.AddBreakInfo(_breakInfo);
	}

	public void DestroyBox( Cell targetCell = null, bool isPerforPower = true )
	{
		if( markedForDestroy == true )
		{
			return;
		}

		BreakInfo.Reset(_breakInfo);

		bool isBreakBlock = false;

		// The block breaks only if both tile and block are destructible, it is not already marked,
		// and the tile does not guard it.
		if( tile.IsDestructible() == true && isFilled == true && block.markedForDestroy == false && 
			block.IsDestructible() == true && tile.IsBlockGuard() == false )
		{
			isBreakBlock            = true;
			if(isPerforPower)	block.PerformPower();

			//일반블럭은 target셀과 연동해서 Destroy한다. block.targetColor에 타겟셀 색상값 전달
			if(targetCell != null && block.blockType == BLOCK_TYPE.NORMAL)
			{
				// NORMAL blocks destroy together with targetCell's block; otherwise no target is
				// passed.
				block.Destroy(targetCell.block, _breakInfo);
			}
			else
			{
				block.Destroy(null, _breakInfo);
			}
		}
		                                            
		// The tile is hit even when the block survives; block.markedForDestroy is assigned only
		// after this, and TileHit returns early on marked cells.
		if( tile.IsDestructible() == true )
		{
			TileHit( _breakInfo );
		}

		if( isFilled == true )
		{
			block.markedForDestroy = isBreakBlock;
		}

        if (gm.winInfo.HasGoal(GAME_GOAL.FILL_GOLD_TILE))
        {
            // Rotten blocks and cells in the current match do not advance the gold-tile goal.
            if (!isFilled || block.abilityType != BLOCK_A_TYPE.ROTTEN)
            {
                if ( gm.mgMgr.IsMatchContain(this) == false )
                {
                    ChangeGoldTile();
                }
            }
        }

		isFalling = false;
		isActive = true;

		InGameData.AddBreakInfo(_breakInfo);
	}

	public void SplashDamage()
	{
		if( markedForDestroy == true )
		{
			return;
		}

		BreakInfo.Reset(_breakInfo);

		// The tile and the block may both take damage in one splash; each records its result into
		// _breakInfo.
		if( tile.SplashDamage(_breakInfo) == true )
		{
			_breakInfo.isSpalshTile = true;
			isActive = true;
		}

		if( isFilled == true ) 
		{ 
			block.SplashDamage( _breakInfo );
		}

		InGameData.AddBreakInfo(_breakInfo);
	}

	public void TileHit( BreakInfo breakInfo )
	{
		if( markedForDestroy == true )
		{
			return;
		}

		// isActive is raised only when the tile reports a real hit.
		if( tile.GotHit( breakInfo ) == true )
		{
			isActive = true;
		}
	}

	public void OnMark( MarkType type )
	{
		if( IsEmptyCell() == true )
		{
			return;
		}

		// Types other than DotLine and SkillTarget only show the mark with its current sprite.
		tile.imgMark.gameObject.SetActive( true );

        if( type == MarkType.DotLine )
        {
            tile.imgMark.SetSprite("DOTLINE");
        }
		else if( type == MarkType.SkillTarget )
        {
            tile.imgMark.SetSprite("skill_target");
        }
	}

	public void OffMark()
	{
		if( IsEmptyCell() == true )
		{
			return;
		}

		tile.imgMark.gameObject.SetActive( false );
	}

	public bool AllowGravity()
	{
		// A POTAL_A cell never lets its block be pulled away by gravity.
		if (tile.tileType == TILE_TYPE.POTAL_A) 
		{
			return false;
		}

		if( tile.IsStealable() == true && isFilled == true && 
			isFalling == false && block.IsAllowGravity() == true )
		{
			return true;
		}
		
		return false;
	}

	public void LockJustCreated( float time)
	{
		// block must be non-null; only the object is locked.
		if( block.blockObj != null )
		{
			block.blockObj.LockingConvetPowerBlock(time);
		}
	}

	public void SetWillChangeBlock( BLOCK_TYPE blockType, BLOCK_COLOR color )
	{
		this.block.WillChangeBlock( blockType, color );
	}

	public void SetChangeBlock( BLOCK_TYPE blockType )
	{
		SetChangeBlock( blockType, this.block.blockColor );
	}

	public void SetChangeBlock( BLOCK_TYPE blockType, BLOCK_COLOR color )
	{
		BlockDef blockInfo   = BlockMgr.GetBlockDef( blockType );
		BLOCK_TYPE prevType  = blockType;

		// Only NORMAL blocks lose their ability; the old object is removed and DressMe builds a
		// new one.
		if( this.block.blockType == BLOCK_TYPE.NORMAL )
		{
			this.block.abilityType = BLOCK_A_TYPE.NULL;
		}

		this.block.RemoveObj();

		// Special block types get no color; other types take the given color.
		if( blockInfo.isSpecial == true )	this.block.blockColor = BLOCK_COLOR.NULL;
		else								this.block.blockColor = color;
		
		this.block.blockType = blockType;
		this.block.DressMe();
	}
	
	public void SetChangeColor( BLOCK_COLOR color )
	{
		if(isFilled == true)
		{
			this.block.ConvertBlockColor( color );
		}
	}

	public void SetChangeAbility( BLOCK_A_TYPE newAbility )
	{
		if(isFilled == true)
		{
			this.block.abilityType = newAbility;
		}
		
		this.block.DressMe();
	}

	public void SetChangeTile( TILE_TYPE newType )
	{
		if( newType == TILE_TYPE.STONE )
		{
			// The block is destroyed. Random.Range with ints excludes the maximum, so durability
			// is 1 or 2.
			block.DestroyCall();
			block = null;

            tile.durability = UnityEngine.Random.Range(1, 3 );
			tile.tileType = newType;
		}
        else if (newType == TILE_TYPE.RAINBOW_WATER)
        {
            block.DestroyCall();
            block = null;

            tile.durability = 3;
            tile.tileType = newType;
        }
		else
		{
			// Other tile types keep the current block.
			tile.tileType = newType;
		}
	}

    public void RemoveObstacle()
    {
        BreakInfo.Reset(_breakInfo);

        if (isFilled == true && block.blockType == BLOCK_TYPE.NORMAL)
        {
            // A ROTTEN or BOMB ability is stripped and recorded as a broken block, and the tile is
            // then left untouched.
            if (block.abilityType == BLOCK_A_TYPE.ROTTEN
				|| block.abilityType == BLOCK_A_TYPE.BOMB)
            {
                _breakInfo.isBreakBlock = true;
                _breakInfo.blockType = block.blockType;
                _breakInfo.blockColor = block.blockColor;
                _breakInfo.blockAbility = block.abilityType;
                block.abilityType = BLOCK_A_TYPE.NULL;
            }
            else if (tile.IsDestructible() == true)
            {
                TileHit(_breakInfo);
            }
        }
        else if (tile.IsDestructible() == true)
        {
            TileHit(_breakInfo);
        }

        InGameData.AddBreakInfo(_breakInfo);
    }

    public void ChangeGoldTile()
    {
        // The count stops at optionValue, so with 2 it goes 0, 1, 2 and stays at 2; stone tiles
        // never gain. The animation plays either way.
        if (tile.fillGoldTile < gm.winInfo.optionValue && tile.tileType != TILE_TYPE.STONE )
        {
            ++tile.fillGoldTile;
        }

        tile.PlayTileAnimation();
    }

	public void MakeTopping()
	{
		TOPPING_KIND topping = gm.spBlockMgr.GetToppingKind();

		// The bomb is counted before the change, because SetChangeBlock clears the ability of
		// NORMAL blocks.
		if(isFilled == true && block.abilityType == BLOCK_A_TYPE.BOMB)
		{
			InGameData.AddBreakBombCount(block.blockColor, 1);
		}

		// NULL and MAX toppings fall through and change nothing.
		switch( topping )
		{
			case TOPPING_KIND.RING			: SetChangeBlock( BLOCK_TYPE.CIRCLE );			break;
			case TOPPING_KIND.CROSS			: SetChangeBlock( BLOCK_TYPE.CROSS );			break;
			case TOPPING_KIND.RAINBOW_CANDY	: SetChangeBlock( BLOCK_TYPE.RAINBOW );			break;
			case TOPPING_KIND.GOLD			: SetChangeAbility( BLOCK_A_TYPE.GOLD );		break;
		}
	}

    public void CompleteRainbowWater()
    {
        RainbowWaterInfo info = InGameSpecialData.instance.rainbowWaterInfo;

        // Refills durability and turns the tile LEFT→UP→RIGHT→DOWN→LEFT, wrapping at DOWN.
        tile.durability = info.fillCount;
        tile.DressMe();

        if(tile.tileDir == TILE_DIR.DOWN)
        {
			tile.tileDir = TILE_DIR.LEFT;
        }
		else
		{
			++tile.tileDir;
		}
    }

    public void OnMove()
    {
        if (isFilled == true)
        {
            block.blockObj.StopHint();
        }

        // Each move ticks bomb counters down, except in fever mode.
        if (isFilled == true && block.abilityType == BLOCK_A_TYPE.BOMB && 
            gm.charaMgr.IsFeverMode == false )
        {
			block.DecreaseBombCount();
        }
    }

	public bool IsGuard()
	{
		if (isFilled == true) 
		{
			return block.IsGuard();
		}

		return false;
	}

    public void OnStabilize()
    {
        if (isFilled == true)
        {
            block.OnBoardStabilize();
        }


        // Flags are reset after the block reacts to the board settling.
        InitStateValue();
    }
}
