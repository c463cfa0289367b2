public static partial class Consts
{
    /// <summary>
    /// BLOCK_MAX_SPEED (28.5) is 19 times BLOCK_DEFAULT_ACCEL (1.5).
    /// </summary>
    public const float BLOCK_DEFAULT_ACCEL = 1.5f;
    /// <summary>
    /// BLOCK_MAX_EAT_SPEED is six times this value: 0.06 / 0.01 = 6.
    /// </summary>
    public const float BLOCK_DEFAULT_EAT_ACCEL = 0.01f;
    public const float BLOCK_MAX_EAT_SPEED = 0.06f;
    public const float BLOCK_MAX_SPEED = 28.5f;
    public const float BULLET_BOARD_EFFECT_SPEED = 0.04f;
    /// <summary>
    /// The default bullet max speed is four times this accel (0.04 / 0.01); the LAST accel, max
    /// speed and angle rate are each lower than their default counterparts.
    /// </summary>
    public const float BULLET_DEFAULT_ACCEL = 0.01f;
    public const float BULLET_DEFAULT_MAX_SPEED = 0.04f;
    public const float BULLET_LAST_ACCEL = 0.003f;
    public const float BULLET_LAST_ANGLE_RATE = 0.3f;
    public const float BULLET_LAST_MAX_SPEED = 0.02f;
    public const float BULLET_MAX_ANGLE_RATE = 0.5f;
    /// <summary>
    /// 0x4c is 76; seven steps of 76 from CELL_START_POS_X land on +266 (-266 + 7 * 76).
    /// </summary>
    public const int CELL_SIZE = 0x4c;
    public const int CELL_START_POS_X = -266;
    public const int CELL_START_POS_Y = -430;
    public const float CHANGE_GOLD_TILE_TIME = 0.2f;
    /// <summary>
    /// CREATE_BLOCK_TIME and DESTROY_BLOCK_TIME are equal at 0.3.
    /// </summary>
    public const float CREATE_BLOCK_TIME = 0.3f;
    public const float DESTROY_BLOCK_TIME = 0.3f;
    public const float EPISODE_HEIGHT = 1136f;
    public const float FLOOR_DEPTH = 1.5f;
    public const float FLOOR_LONG_WIDTH = 3.4f;
    public const float FLOOR_POS_Y = 0.2f;
    public const float FLOOR_SHORT_WIDTH = 2.8f;
    /// <summary>
    /// FLOOR_START_X is minus half of FLOOR_SHORT_WIDTH: 2.8 / 2 = 1.4.
    /// </summary>
    public const float FLOOR_START_X = -1.4f;
    public const float FLOOR_START_Z = 3.5f;
    /// <summary>
    /// Equals FLOOR_LONG_WIDTH / FLOOR_SHORT_WIDTH: 3.4 / 2.8 ≈ 1.2142857.
    /// </summary>
    public const float FLOOR_WIDTH_RATIO = 1.2142857f;
    public const int GENERATE_GOLD_COMBO = 5;
    public const float GLOW_DELAY_TIME = 0.2f;
    public const float GRAVITY_DELAY_TIME = 0.02f;
    /// <summary>
    /// Holds the same 0.42 as SHOW_BLOCK_DELAY_TIME.
    /// </summary>
    public const float HIDE_BLOCK_DELAY_TIME = 0.42f;
    public const float HINT_DELAY_TIME = 0.6f;
    /// <summary>
    /// In-game and start item slots share the same bounds, 0 to 5.
    /// </summary>
    public const int INGAME_ITEM_MAX_SLOT = 5;
    public const int INGAME_ITEM_MIN_SLOT = 0;
    public const int MAX_EPISODE_MAP = 7;
    public const int MAX_HEART_5 = 5;
    public const int MAX_HEART_8 = 8;
    public const int MAX_MAILBOX_COUNT = 100;
    public const int MAX_STAGE = 90;
    /// <summary>
    /// Equals UPDATE_SPEED at 0.05.
    /// </summary>
    public const float REFRESH_SPEED = 0.05f;
    public const float REVERT_DELAY = 0.04f;
    public const float SHOW_BLOCK_DELAY_TIME = 0.42f;
    public const float SHUFFLEITEM_DEALY_TIME = 0.6f;
    public const int START_ITEM_MAX_SLOT = 5;
    public const int START_ITEM_MIN_SLOT = 0;
    public const float SWITCH_SPEED = 0.13f;
    /// <summary>
    /// TABLE_PATH is a string among numeric values and, like the other folder paths, ends with a
    /// slash.
    /// </summary>
    public const string TABLE_PATH = "TableData/";
    public const float UPDATE_SPEED = 0.05f;
}
