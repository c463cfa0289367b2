/*
 * Decides what each new block becomes: type, colour and ability are rolled against per-spawn-point
 * or default percent tables, then held under per-kind board caps counted through GameMgr. Awake
 * registers the instance with GameMgr, and Init must receive a SpawnInfo before any roll or spawn
 * lookup. For a drop-block goal, OnStabilize ages a turn counter for each of three goal colours
 * still needed, and GetGoalTypeIdx picks the first due colour and resets its counter. Gold blocks
 * work as a countdown started by OnSpawnGoldBlock and consumed by SpawnGoldBlock.
 */
using UnityEngine;

public class SpawnBlockMgr : MonoBehaviour
{
	// 種類最大数
	public const int SPAWN_TYPE_MAX = 6;
	public const int SPAWN_COLOR_MAX = 7;
	public const int SPAWN_ABLILITY_MAX = 4;
	public const int TOPPING_KIND_MAX = 9;
	
	private GameMgr _gm = null;
	
	private SpawnInfo _spawnInfo = null;
	private SpawnData _defaultData = null;
	
	/// <summary>
	/// Holds this value only until Init counts the colours whose cap is not 0.
	/// </summary>
	private int _colorKindNum = SPAWN_COLOR_MAX - 1;
	private int _typeKindNum;
	
	public bool IsGoalDropBlock;
	public bool IsSpawnGoldBlock;
	
	private int _willSpawnGoldBlockCount;
	/// <summary>
	/// Indexed per goal colour: the target copied from WinInfo, and the turns since that colour
	/// last dropped.
	/// </summary>
	private int[] goalDropBlockCounts = new int[3];
	private int[] goalDropBlockTurn = new int[3];
	
	//==================================================================================
	static private SpawnBlockMgr _instance = null;
	
	//==================================================================================

	public void Awake()
	{
		// Registers itself with GameMgr, so GameMgr.instance must already exist when this Awake
		// runs.
		_instance = this;
		
		GameMgr.instance.spBlockMgr = this;
		
		_gm = GameMgr.instance;
	}

	public void OnDestroy()
	{
		_instance = null;
	}

	public void Init(SpawnInfo spawnInfo)
	{
		_spawnInfo = spawnInfo;
		
		_defaultData = spawnInfo.defaultData;
		
		_typeKindNum = 0;
		// A cap of 0 disables a kind, while -1 means unlimited and still counts. These counts
		// bound the draws in RandomType and RandomColor.
		for( int idx = 0; idx < SPAWN_TYPE_MAX; idx++ )
		{
			if( _spawnInfo.typeMaxCounts[idx] != 0 ) 
			{
				_typeKindNum++;
			}
		}

		_colorKindNum = 0;
		for( int idx = 0; idx < SPAWN_COLOR_MAX; idx++ )
		{
			if( _spawnInfo.colorMaxCounts[idx] != 0 ) 
			{
				_colorKindNum++;
			}
		}

		WinInfo winInfo = _gm.winInfo;
		// Without a drop-block goal, the goal arrays keep whatever they already held.
		if( winInfo.HasGoal(GAME_GOAL.DROP_BLOCK) )
		{
			IsGoalDropBlock = true;
			for( int idx = 0; idx < goalDropBlockCounts.Length; idx++ )
			{
				goalDropBlockCounts[idx] = winInfo.goalDropBlocks[idx];
				goalDropBlockTurn[idx] = 0;
			}
		}
		else
			IsGoalDropBlock = false;
	}

    /// <summary>
    /// The returned height is the matching entry's posY, which equals the posY argument. It returns
    /// -1 when no spawn point sits at that cell.
    /// </summary>
    public int GetSpawnHeight(int posX, int posY)
    {
        for (int idx = 0; idx < _spawnInfo.spawnList.Count; ++idx)
        {
            if (_spawnInfo.spawnList[idx].posX == posX && _spawnInfo.spawnList[idx].posY == posY)
                return _spawnInfo.spawnList[idx].posY;
        }
        return -1;
    }

    public bool ContainSpawnPoint(int posX, int posY)
    {
        for (int idx = 0; idx < _spawnInfo.spawnList.Count; ++idx)
        {
            if (_spawnInfo.spawnList[idx].posX == posX && _spawnInfo.spawnList[idx].posY == posY)
                return true;
        }
        return false;
    }
	
	/// <summary>
	/// Returns the first match in list order; this index is the spawnIdx that the GetBlock* rolls
	/// expect.
	/// </summary>
	public int GetSpawnIdx(int posX, int posY)
	{
		for( int idx = 0; idx < _spawnInfo.spawnList.Count; idx++ )
		{
			if( _spawnInfo.spawnList[idx].posX == posX && _spawnInfo.spawnList[idx].posY == posY )
			{
				return idx;
			}
		}

        return -1;
	}

	/// <summary>
	/// Called on each stabilize. Only colours still droppable age, so a counter stops growing once
	/// its goal is met.
	/// </summary>
	public void OnStabilize()
	{
		for( int idx = 0; idx < goalDropBlockTurn.Length; idx++ )
		{
			if( CanGoalDropBlockSubType(idx))
			{
				goalDropBlockTurn[idx]++;
			}
		}
	}
	
	/// <summary>
	/// A colour is droppable while board count plus already-dropped count stays below the target
	/// and the board count is below the cap (-1 means no cap). Example: target 5, 2 on board, 2
	/// dropped gives 4 &lt; 5, but a cap of 2 rejects it because 2 &gt; 2 fails.
	/// </summary>
	private bool CanGoalDropBlockSubType(int subTypeIdx)
	{
		BLOCK_COLOR color = (BLOCK_COLOR)subTypeIdx;
		
		int spawnMaxCount = _spawnInfo.goalBlockMaxCount[subTypeIdx];
		int goalDropCount = goalDropBlockCounts[subTypeIdx];
		int containCount = _gm.GetBoardGoalSubCount(color);
		
		int dropCount = InGameData.GetGoalDropBlock(color);
		
		if( containCount + dropCount < goalDropCount )
		{
			if( spawnMaxCount == -1 || spawnMaxCount > containCount)
			{
				return true;
			}
		}
		
		return false;
	}
	
	// ゴールブロックを生成するか
	public int GetGoalTypeIdx()
	{
		int iRet = -1;
		
		for( int idx = 0; idx < goalDropBlockTurn.Length; idx++ )
		{
			int dropTurn = _spawnInfo.goalBlockDropTurn[idx];
			int containCount = _gm.GetBoardGoalSubCount((BLOCK_COLOR)idx);

			if( CanGoalDropBlockSubType(idx) )
			{
				// The first eligible colour in index order wins, either because none of it is on
				// the board or because its counter reached the configured drop turn. Its counter
				// then restarts at 0, and -1 means no goal block this time.
				if( containCount == 0 || dropTurn <= goalDropBlockTurn[idx] )
				{
					iRet = idx;
					goalDropBlockTurn[idx] = 0;
					
					break;
				}
			}
		}

		return iRet;
	}
	
	public void OnSpawnGoldBlock(int spawnGoldCount)
	{
		IsSpawnGoldBlock = true;
		_willSpawnGoldBlockCount = spawnGoldCount;
	}
	
	/// <summary>
	/// Each gold spawn uses one unit of the count set by OnSpawnGoldBlock. The flag clears at 0 or
	/// below, so a starting count of 0 or less ends after one call.
	/// </summary>
	public void SpawnGoldBlock()
	{
		_willSpawnGoldBlockCount--;
		
		if( _willSpawnGoldBlockCount <= 0 )
		{
			IsSpawnGoldBlock = false;
		}
	}


	// スポーンブロック　==========================================================
	public BLOCK_TYPE GetBlockType(int spawnIdx)
	{
		BLOCK_TYPE randType = BLOCK_TYPE.NULL;

		SpawnData spawnData = _spawnInfo.spawnList[spawnIdx];
		
		if( spawnData.isDefault )
		{
			spawnData = _defaultData;
		}

		// Range(1, 101) yields 1..100.
		int percent = UnityEngine.Random.Range(1, 101);
		// typePercents act as cumulative thresholds. With 60, 85, 100, a roll of 70 stops at index
		// 1 and gives NORMAL + 1.
		for( int idx = 0; idx < SPAWN_TYPE_MAX; ++idx )
		{
			if(percent <= spawnData.typePercents[idx])
			{
				randType = (BLOCK_TYPE)((int)BLOCK_TYPE.NORMAL + idx); // 通常から設定しているため
				break;
			}
		}

		// If the type has a cap (not -1) and the board already holds that many or more, the type
		// falls back to NORMAL.
		if( _spawnInfo.typeMaxCounts[(int)randType] != -1 && 
			_spawnInfo.typeMaxCounts[(int)randType] <= _gm.GetBoardTypeCount(randType, false))
		{
			randType = BLOCK_TYPE.NORMAL;
		}
		

		
		return randType;
	}

	public BLOCK_COLOR GetBlockColor(int spawnIdx)
	{
		BLOCK_COLOR randColor = BLOCK_COLOR.NULL;

		SpawnData spawnData = _spawnInfo.spawnList[spawnIdx];
		
		if( spawnData.isDefault )
		{
			spawnData = _defaultData;
		}
		
		int percent = UnityEngine.Random.Range(1, 101);
		
		// The colour roll works the same way. A roll that matches no threshold falls back to
		// RandomColor. After that, a capped colour is redrawn while HasColorBelowCap still finds
		// room; if every colour is capped, the last draw is kept.
		for( int idx = 0; idx < SPAWN_COLOR_MAX; ++idx )
		{
			if(percent <= spawnData.colorPercents[idx])
			{
				randColor = (BLOCK_COLOR)((int)BLOCK_COLOR.C1 + idx);
				break;
			}
		}

		// 有効な色を引いていない num-1を超えないようにするために書くこと
		if( randColor == BLOCK_COLOR.NULL ) randColor = this.RandomColor();
		

		// スポーン色の順番が決まっていないため、固定で持って上限設定
		for( ;_spawnInfo.colorMaxCounts[(int)randColor] != -1 && 
			_spawnInfo.colorMaxCounts[(int)randColor] <= _gm.GetBoardColorCount(randColor) && HasColorBelowCap();
			randColor = this.RandomColor())
			;
		
		// Tutorial logic gets the last word and may replace the colour through the ref argument.
		TutorialMgr.instance.SpawnBlockColor(ref randColor);
		
		return randColor;
	}

	public BLOCK_A_TYPE GetBlockAbility(int spawnIdx)
	{
		BLOCK_A_TYPE randAbil = BLOCK_A_TYPE.NULL;

		SpawnData spawnData = _spawnInfo.spawnList[spawnIdx];
		
		if( spawnData.isDefault )
		{
			spawnData = _defaultData;
		}
		
		int percent = UnityEngine.Random.Range(1, 101);
		
		for( int idx = 0; idx < SPAWN_ABLILITY_MAX; ++idx )
		{
			if(percent <= spawnData.abilityPercents[idx])
			{
				randAbil = (BLOCK_A_TYPE)((int)BLOCK_A_TYPE.GOLD + idx);
				break;
			}
		}
		

		// At the cap the block spawns with no ability (NULL), rather than falling back to another
		// ability.
		if( _spawnInfo.abilityMaxCounts[(int)randAbil] != -1 &&
			_spawnInfo.abilityMaxCounts[(int)randAbil] <= _gm.GetBoardAbilityCount(randAbil))
		{
			randAbil = BLOCK_A_TYPE.NULL;
		}
		
		return randAbil;
	}
	
	/// <summary>
	/// Returns true as soon as one colour is unlimited or below its cap; false ends the redraw loop
	/// in GetBlockColor.
	/// </summary>
	private bool HasColorBelowCap()
	{
		for( int idx = 0; idx < SPAWN_COLOR_MAX; ++idx )
		{
			// A cap of 0 leaves the colour out: no board count is below it.
			BLOCK_COLOR c = (BLOCK_COLOR)((int)BLOCK_COLOR.C1 + idx);
			if( _spawnInfo.colorMaxCounts[(int)c] == -1 ||
				_spawnInfo.colorMaxCounts[(int)c] > _gm.GetBoardColorCount(c) )
				return true;
		}
		return false;
	}

	public BLOCK_COLOR RandomColor()
	{
		// Picks the randCol-th colour whose cap is not 0. Example: caps 0, -1, 5, 0, 0, 0, 0 give
		// _colorKindNum 2. A draw of 1 skips index 0, matches index 2 and returns C1 + 2.
		int randCol = UnityEngine.Random.Range(0, _colorKindNum);
		
		BLOCK_COLOR col = BLOCK_COLOR.C1;
		
		int colCnt = 0;
		for( int idx = 0; idx < SPAWN_COLOR_MAX; ++idx )
		{
			if( _spawnInfo.colorMaxCounts[idx] != 0 )
			{
				if(randCol == colCnt)
				{   
					col = (BLOCK_COLOR)((int)BLOCK_COLOR.C1 + idx); // C1から定義しているため
				}
				colCnt++;   
			}
		}
		
		if( col == BLOCK_COLOR.NULL )
			col = this.RandomColor();
		
		return col;
	}

	public BLOCK_TYPE RandomType()
	{
		// The scan starts one past NORMAL while _typeKindNum counts enabled indices from 0. A draw
		// that matches no scanned entry therefore returns NORMAL.
		int randType = UnityEngine.Random.Range(0, _typeKindNum);
		
		int typeCnt = 0;
		
		BLOCK_TYPE type = BLOCK_TYPE.NORMAL;
		
		// Stone等　onCount0で存在しない場合、次のナンバーに進んでしまうための処理
		for( int idx = (int)BLOCK_TYPE.NORMAL + 1; idx < SPAWN_TYPE_MAX; ++idx )
		{
			if( _spawnInfo.typeMaxCounts[idx] != 0 )
			{
				if(randType == typeCnt)
				{   
					type = (BLOCK_TYPE)((int)BLOCK_TYPE.NORMAL + idx); // 通常から定義しているため
				}
				typeCnt++;   
			}
		}
		
		return type;
	}

	public BLOCK_TYPE RandomQusetionType()
	{
		QuestionBlockInfo questionInfo = InGameSpecialData.instance.questionBlockInfo;
		
		int rate = 0;
		
		for( int idx = 0; idx < questionInfo.makePercents.Length; idx++ )
		{
			rate += questionInfo.makePercents[idx];
		}
		
		// Weighted draw: the weights sum to rate, the roll is 1..rate, and the first index whose
		// running sum reaches the roll wins. With weights 50, 30, 20, a roll of 65 passes 50 and
		// stops at 80, giving index 1.
		int cfpRand = UnityEngine.Random.Range(1, rate+1);
		
		int cpfNext = 0;
		
		QUESTION_MAKE_KIND kind = QUESTION_MAKE_KIND.RING;
		
		for( int idx = 0; idx < questionInfo.makePercents.Length+1; ++idx )
		{   
			cpfNext += questionInfo.makePercents[idx];         
			
			if( cfpRand <= cpfNext )
			{   
				kind = (QUESTION_MAKE_KIND)((int)QUESTION_MAKE_KIND.RING + idx);                
				break;
			}         
		}

		// Any kind other than the three listed falls back to CIRCLE.
		if ((int)kind == (int)QUESTION_MAKE_KIND.RING)
			return BLOCK_TYPE.CIRCLE;
		else if (kind == QUESTION_MAKE_KIND.CROSS)
			return BLOCK_TYPE.CROSS;
		else if (kind == QUESTION_MAKE_KIND.RAINBOW_CANDY)
			return BLOCK_TYPE.RAINBOW;

		return BLOCK_TYPE.CIRCLE;
	}



	public TOPPING_KIND GetToppingKind()
	{
		TOPPING_KIND kind = TOPPING_KIND.RING;

		ToppingInfo toppingInfo = InGameSpecialData.instance.toppingInfo;

		int rate = 0;

		for( int idx = 0; idx < toppingInfo.makePercents.Length; idx++ )
		{
			rate += toppingInfo.makePercents[idx];
		}

		int cfpRand = UnityEngine.Random.Range(1, rate+1);


		int cpfNext = 0;

		// Same running-sum pick over TOPPING_KIND_MAX weights; RING is returned when nothing
		// matches.
		for( int idx = 0; idx < TOPPING_KIND_MAX; ++idx )
		{   
			cpfNext += toppingInfo.makePercents[idx];         
			
			if( cfpRand <= cpfNext )
			{   
				kind = (TOPPING_KIND)((int)TOPPING_KIND.RING + idx);                
				break;
			}         
		}

		return kind;
	}
}
