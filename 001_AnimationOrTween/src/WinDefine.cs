/*
 * Maps game goals to UI slots and counts. SetBerakType fills three shared static collections from
 * a WinInfo: typeOrder gives the goal type for each slot, dicBreakTypeCount its target, and
 * dicSlotIdx its slot. The getters then look up either the target for a slot or the live count
 * from InGameData and GameMgr, so SetBerakType must run before them for each stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class WinDefine
{
	public const string IMG_C1			= "block_01S";
	public const string IMG_C2			= "block_02S";
	public const string IMG_C3			= "block_03S";
	public const string IMG_C4			= "block_04S";
	public const string IMG_C5			= "block_05S";
	public const string IMG_C6			= "block_06S";

	public const string IMG_RING		= "Block_Mission_RainbowRing";
	public const string IMG_CROSS		= "Block_Mission_RainbowCross";
	public const string IMG_RAINBOW_CANDY		= "block_super_bombS";
	
	public const string IMG_FORK		= "block_goal_1S";
	public const string IMG_KNIFE		= "block_goal_2S";

	public const string IMG_JELLY		= "jelly_01";
	public const string IMG_RIBON		= "block_ribbon_1";
	public const string IMG_BOMB		= "block_bomb_S";
	public const string IMG_STONE		= "Block_Rock01S";

	public const string IMG_TILE_CENTER_G = "Tile_Center_G";
	public const string IMG_TILE_CENTER_B = "Tile_Center_B";

	public const string IMG_COIN		= "Block_Mission_Coin";

	public const string IMG_DEFENCE     = "block_spring_1";
	public const string IMG_FEVER_BOX = "Block_Mission_FerverBox";

	public const string IMG_JELLY2		= "jelly_02";
	public const string IMG_STONE2		= "Block_Rock02S";
	public const string IMG_STONE3		= "Block_Rock03S";

	public const string IMG_ROT_BLOCK	= "block_01_R";

	public const string IMG_RAINBOW_WATER = "block_water";
	public const string IMG_POTAL = "potal_02";
	public const string IMG_BLOCK_Q = "block_QS";
	
	private static WinDefine _instance;

	/// <summary>
	/// Indexed by GoalType ordinal, so its order must match the enum: entry 17 is the coin image
	/// used for GOLD and entry 18 is for FEVER. NULL has no entry.
	/// </summary>
	public string[] _spriteName = 
	{
		IMG_C1,  IMG_C2,  IMG_C3,  IMG_C4,  IMG_C5,  IMG_C6,
		IMG_RING, IMG_CROSS, IMG_RAINBOW_CANDY, IMG_FORK, IMG_KNIFE, 
		IMG_JELLY, IMG_RIBON, IMG_BOMB, IMG_STONE, 
		IMG_TILE_CENTER_G, IMG_TILE_CENTER_B,
		IMG_COIN, IMG_FEVER_BOX,
	};

	public enum GoalType
	{
		C1,  C2,  C3,  C4,  C5,  C6,
		RING,
		CROSS,
		RAINBOW_CANDY,
		FORK,
		KNIFE,
		JELLY,
		RIBON,
		BOMB,
		STONE,
		FILL_TILE1,
		FILL_TILE2,
		GOLD,
		FEVER,
		NULL,
	}


	/// <summary>
	/// Holds the three goals of the last WinInfo passed to SetBerakType.
	/// </summary>
	public static GAME_GOAL[] goals = new GAME_GOAL[3];

	public static List<GoalType>typeOrder = new List<GoalType>();
	public static Dictionary<GoalType,int>dicBreakTypeCount = new Dictionary<GoalType,int>();
	public static Dictionary<GoalType,int>dicSlotIdx = new Dictionary<GoalType, int>();

	/// <summary>
	/// Slots are numbered in the order goals are met, and within a goal in a fixed type order.
	/// Example: goal1 BREAK_NORMAL with breakBlocks {0,5,0,3,0,0} gives C2 at slot 0 (target 5) and
	/// C4 at slot 1 (target 3); goal2 BREAK_JELLY then puts JELLY at slot 2. Dictionary.Add throws
	/// if a goal type repeats across the three goals, e.g. two BREAK_NORMAL goals with the same
	/// colour.
	/// </summary>
	public static void SetBerakType(WinInfo winInfo)
	{
		dicBreakTypeCount.Clear();
		typeOrder.Clear();

		goals[0] = winInfo.goal1;
		goals[1] = winInfo.goal2;
		goals[2] = winInfo.goal3;

		int slotIdx = 0;

		dicSlotIdx.Clear();

		// Only entries with a target above zero get a slot, so the slot count can be smaller than
		// the number of goals times types.
		for(int idx=0;idx<3;idx++) {
			if(goals[idx] == GAME_GOAL.BREAK_NORMAL) {
				for(int c=0;c<6;c++) {
					if(winInfo.breakBlocks[c] > 0) {
						// GoalType.C1 is 0, so colour index c maps straight to GoalType C1..C6.
						dicBreakTypeCount.Add((GoalType)c+(int)GoalType.C1, winInfo.breakBlocks[c]);
						typeOrder.Add((GoalType)c+(int)GoalType.C1);
						dicSlotIdx.Add((GoalType)c+(int)GoalType.C1,slotIdx++);
					}
				}
			}else if(goals[idx] == GAME_GOAL.BREAK_SPECIAL) {

				// breakSpecials index 0 is RING, 1 CROSS, 2 RAINBOW_CANDY, 5 RIBON, 6 STONE, 8
				// BOMB and 7 GOLD; BOMB is checked before GOLD, so it takes the earlier slot.
				// Indices 3 and 4 are not read here.
				if(winInfo.breakSpecials[0] > 0) {
					dicBreakTypeCount.Add(GoalType.RING, winInfo.breakSpecials[0]);
					typeOrder.Add(GoalType.RING);
					dicSlotIdx.Add(GoalType.RING,slotIdx++);
				}

				if(winInfo.breakSpecials[1] > 0) {
					dicBreakTypeCount.Add(GoalType.CROSS, winInfo.breakSpecials[1]);
					typeOrder.Add(GoalType.CROSS);
					dicSlotIdx.Add(GoalType.CROSS,slotIdx++);
				}

				if(winInfo.breakSpecials[2] > 0) {
					dicBreakTypeCount.Add(GoalType.RAINBOW_CANDY, winInfo.breakSpecials[2]);
					typeOrder.Add(GoalType.RAINBOW_CANDY);
					dicSlotIdx.Add(GoalType.RAINBOW_CANDY,slotIdx++);
				}

				if(winInfo.breakSpecials[5] > 0) {
					dicBreakTypeCount.Add(GoalType.RIBON, winInfo.breakSpecials[5]);
					typeOrder.Add(GoalType.RIBON);
					dicSlotIdx.Add(GoalType.RIBON,slotIdx++);
				}

				if(winInfo.breakSpecials[6] > 0) {
					dicBreakTypeCount.Add(GoalType.STONE, winInfo.breakSpecials[6]);
					typeOrder.Add(GoalType.STONE);
					dicSlotIdx.Add(GoalType.STONE,slotIdx++);
				}

				if(winInfo.breakSpecials[8] > 0) {
					dicBreakTypeCount.Add(GoalType.BOMB, winInfo.breakSpecials[8]);
					typeOrder.Add(GoalType.BOMB);
					dicSlotIdx.Add(GoalType.BOMB,slotIdx++);
				}

				if(winInfo.breakSpecials[7] > 0) {
					dicBreakTypeCount.Add(GoalType.GOLD, winInfo.breakSpecials[7]);
					typeOrder.Add(GoalType.GOLD);
					dicSlotIdx.Add(GoalType.GOLD,slotIdx++);
				}
			}else if(goals[idx] == GAME_GOAL.BREAK_JELLY) {
				// Jelly always gets a slot, even when its target count is zero.
				dicBreakTypeCount.Add(GoalType.JELLY, winInfo.breakJellyCount);
				typeOrder.Add(GoalType.JELLY);
				dicSlotIdx.Add(GoalType.JELLY,slotIdx++);
			}else if(goals[idx] == GAME_GOAL.DROP_BLOCK) {

				if(winInfo.goalDropBlocks[0] > 0) {
					dicBreakTypeCount.Add((GoalType)GoalType.FORK, winInfo.goalDropBlocks[0]);
					typeOrder.Add(GoalType.FORK);
					dicSlotIdx.Add(GoalType.FORK,slotIdx++);
				}

				if(winInfo.goalDropBlocks[1] > 0) {
					dicBreakTypeCount.Add((GoalType)GoalType.KNIFE, winInfo.goalDropBlocks[1]);
					typeOrder.Add(GoalType.KNIFE);
					dicSlotIdx.Add(GoalType.KNIFE,slotIdx++);
				}
			}else if(goals[idx] == GAME_GOAL.FILL_GOLD_TILE) {
				// The target is the number of valid cells on the board of the stage being played;
				// optionValue picks tile kind 1 or 2, and any other value adds no slot.
				StageInfo stageInfo = StagesData.instance.GetStage(GameData.playStageNumber);
				int fillCount = stageInfo.boardInfo.GetValidCelCount();
				if(winInfo.optionValue == 1) {
					dicBreakTypeCount.Add((GoalType)GoalType.FILL_TILE1, fillCount);
					typeOrder.Add(GoalType.FILL_TILE1);
					dicSlotIdx.Add(GoalType.FILL_TILE1,slotIdx++);
				}else if(winInfo.optionValue == 2) {
					dicBreakTypeCount.Add((GoalType)GoalType.FILL_TILE2, fillCount);
					typeOrder.Add(GoalType.FILL_TILE2);
					dicSlotIdx.Add(GoalType.FILL_TILE2,slotIdx++);
				}
			}else if(goals[idx] == GAME_GOAL.GET_FEVER_BOX) {
				// For the fever goal, optionValue is used as the target count.
				dicBreakTypeCount.Add(GoalType.FEVER, winInfo.optionValue);
				typeOrder.Add(GoalType.FEVER);
				dicSlotIdx.Add(GoalType.FEVER,slotIdx++);
			}

		}


	} 

	public static string GetBreakTypeimgName(GoalType type)
	{
		if(null == _instance) {
			_instance = new WinDefine();
		}
		// Lazily builds one instance only to reach the sprite name array, then indexes it by the
		// enum's ordinal.
		return _instance._spriteName[(int)type];
	}

	/// <summary>
	/// Returns the live progress for a goal type; types with no case, such as NULL, give 0.
	/// </summary>
	public static int  GetGameDataBreakCount(GoalType type)
	{
		int goalTypeCount = 0;

		switch(type) 
		{
			case GoalType.C1: case GoalType.C2: case GoalType.C3: case GoalType.C4: case GoalType.C5: case GoalType.C6:
				// Relies on C1..C6 sharing ordinals with BLOCK_COLOR.
				BLOCK_COLOR normalColor = (BLOCK_COLOR)type;
				goalTypeCount = InGameData.GetBreakNormalCount(normalColor);
				break;

			case GoalType.RING:
				goalTypeCount = InGameData.GetBreakBlockTypeCount(BLOCK_TYPE.CIRCLE);
				break;

			case GoalType.CROSS:
				goalTypeCount = InGameData.GetBreakBlockTypeCount(BLOCK_TYPE.CROSS);
				break;

			case GoalType.RAINBOW_CANDY:
				goalTypeCount = InGameData.GetBreakBlockTypeCount(BLOCK_TYPE.RAINBOW);
				break;

			case GoalType.STONE:
				goalTypeCount = InGameData.GetBreakStoneCount();
				break;

			case GoalType.RIBON:
				goalTypeCount = InGameData.GetBreakLockTileCount();
				break;

			case GoalType.BOMB:
				goalTypeCount = InGameData.GetBreakAllBombCount();
				break;

			case GoalType.JELLY:
				goalTypeCount = InGameData.GetBreakJellyCount();
				break;

			case GoalType.FORK:
 				// FORK progress is the drop count for colour C1 and KNIFE for colour C2.
 				goalTypeCount = InGameData.GetGoalDropBlock(BLOCK_COLOR.C1);
				break;

			case GoalType.KNIFE:
				goalTypeCount = InGameData.GetGoalDropBlock(BLOCK_COLOR.C2);
				break;


			case GoalType.FILL_TILE1:
				goalTypeCount = GameMgr.instance.GetFillTileCount(1);
				break;

			case GoalType.FILL_TILE2:
				goalTypeCount = GameMgr.instance.GetFillTileCount(2);
				break;

			case GoalType.GOLD:
				goalTypeCount = InGameData.GetBreakAllGoldCount();
				break;
			case GoalType.FEVER:
				goalTypeCount = InGameData.GetFeaverSuccessCount();
				break;
		}

		return goalTypeCount;
	}

	public static int GetGoalBreakCount(int slotIdx)
	{
		// The dictionary and typeOrder grow together, so the dictionary count is also the slot
		// count; a slot at or past it returns -1.
		if(dicBreakTypeCount.Count > slotIdx) {
			GoalType type = typeOrder[slotIdx];
			return GetGameDataBreakCount(type);
		}

		return -1;
	}

	public static int GetGoalCount(GoalType type)
	{
		// Throws if the type has no slot in the current goal set.
		return dicBreakTypeCount[type];
	}

	public static int GetGoalCount(int slotIdx)
	{
		if(dicBreakTypeCount.Count > slotIdx) {
			GoalType type = typeOrder[slotIdx];
			return dicBreakTypeCount[type];
		}

		return -1;
	}


}
