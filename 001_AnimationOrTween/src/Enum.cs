// -------------------------------------------------------- //
// Tile
// -------------------------------------------------------- //
public enum TILE_TYPE
{
	/// <summary>
	/// Members after NULL number upward implicitly, so inserting one shifts the values of all later
	/// members.
	/// </summary>
	NULL = 0,
	EMPTY,
	ICE,
	ICEE,
	LOCK,
	JELLY_SINGLE,
	JELLY_DOUBLE,
	WALL,	
	PORTAL,
	SPAWN,	

    STONE,
    RAINBOW_WATER, 

	PASS_NULL,
	PASS_EMPTY,

	BONUS_EVENT,
	BONUS_FEVER,
    BONUS_BUFF_STAR,
	BONUS_TICKETEVENT,
	BONUS_SCORE,    

	POTAL_A,
	POTAL_B,

	GOAL,

    MAX,
}

public enum TILE_SHAPE
{
	NULL,
	SINGLE,
	DOUBLE_R,
	DOUBLE_D,
	DOUBLE_LD,
	DOUBLE_RD,
	JELLY,

	MAX
}

public enum TILE_DIR
{
    /// <summary>
    /// CompleteRainbowWater steps through this order and wraps DOWN to LEFT, so the order defines
    /// the rotation.
    /// </summary>
    LEFT = 0,
    UP,
    RIGHT,
    DOWN
}

// -------------------------------------------------------- //
// BLOCK
// -------------------------------------------------------- //
public enum BLOCK_TYPE
{
	NULL,
	NORMAL,
	CIRCLE,
	CROSS,
	RAINBOW,
	OCTOPUS,
	WRAP,
    GUARD,
    GOAL,

    MAX_TYPE,
}

public enum BLOCK_COLOR
{
    /// <summary>
    /// With NULL at -1, C0 is 0; SpawnNew casts a goal index straight to this type.
    /// </summary>
    NULL = -1,
    C0,
    C1,
    C2,
    C3,
    C4,
    C5,

    MAX_COLOR,
}

public enum BLOCK_A_TYPE
{
    NULL,
    ROTTEN,
    HYPER,
    GOLD,
    BOMB,

    MAX
}

public enum BLOCK_CREATE_TYPE
{
	NULL,
	RANDOM_CREATE,
	SPECIAL_NORMAL_CREATE,
	ON_GIMMICK_CREATE,
	ROTTEN_CREATE,

	ON_TOPPING_CREATE,

	MAX
}

// -------------------------------------------------------- //
// SPAWN
// -------------------------------------------------------- //
public enum SPAWN_TYPE		// 스폰 할 블럭의 종류
{
	NULL,
	BASIC,
	COLOR_PERCENT,
	CUSTOM,

	MAX
}


// -------------------------------------------------------- //
// OBSTACLE
// -------------------------------------------------------- //
public enum OBSTACLE_TYPE
{
    /// <summary>
    /// The member order here sets no priority; GetObstacleType's checks decide which value a cell
    /// reports.
    /// </summary>
    NULL = 0,
    ROTTEN,
    BOMB,
    LOCK,
    STONE,
    JELLY,
}

// -------------------------------------------------------- //
// OPTIONAL
// -------------------------------------------------------- //

public enum SKILL_TYPE
{
	NULL			= -1,

	ADD_TICKET,
	ADD_STAR,
	BALLON,
	FEVER_TIME,
	SCORE_UP,

	MAX
}

public enum TOPPING_KIND
{
	/// <summary>
	/// MakeTopping acts on RING through GOLD only; NULL and MAX change nothing.
	/// </summary>
	NULL = -1,
	RING = 0,
	CROSS,
	RAINBOW_CANDY,
	GOLD,

	MAX
}

public enum EFFECT_TYPE
{
    SPARK = 0,
    SHINE,
	JOIN,
	WATER_BALLOON,
}

public enum POPUP_INCHARA_MODE
{
	NULL = 0,
	HYPER,
	CUSTOM,
	COMPLETE,

	ONLY_CHARACTER,
	AD,

    MAX
}

public enum COMBO_ANI_MODE
{
    HYPER,
    CUSTOM
}

public enum POPUP_ANI_MODE
{
    POPUP,
    MISSION
}

public enum MarkType
{
    Color,
    DotLine
}

// -------------------------------------------------------- //
// FEVER
// -------------------------------------------------------- //

public enum FEVER_STATE
{
    FEVER_NONE,
    FEVER_STOP,
    FEVER_START,
    FEVER_PLAY,
}

// -------------------------------------------------------- //
// SCORE
// -------------------------------------------------------- //

public enum ScoreType
{
	/// <summary>
	/// GetScoreAfterDestroy gives every member except LAST_EVENT its own multiplier; LAST_EVENT
	/// adds a flat bonus instead.
	/// </summary>
	NORMAL = 0,
    RING,
    CROSS,
    RAINBOW_CANDY,
    MERGE_RING_2X,
    MERGE_CROSS_2X,
    MERGE_RING_CROSS,
    MERGE_RAINBOW_2X,
	CHACTER_SKILL,
	LAST_EVENT,
}

public enum PuzzleOptionGoalType
{
	NONE = -1,
	COLLECT_COLOR,
	CRUSH_OBSTACLE,
	CRUSH_JELLY,
	COLLECT_GOLD,
	COLLECT_GUARD,
	COMPLETE_WHEN_CLEAR_JELLY,
	COMPLETE_IRELATION,
	USING_ITEM,
	CRUSH_GUARD,
	COLLECT_SPECIAL,

	MAX
}

public enum WorldMapMarkImageType
{
    NONE = 0,
    CAPTION,
    NEXT,
    NEW,
    EVENT,
    EXTRA
}
