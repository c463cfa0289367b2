public static partial class Consts
{
    public const int GOAL_BLOCK_KIND_NUM = 3;
    public const int MAX_BOMB_COUNT = 15;
    public const int MAX_TURN = 4;
    public const int NICKNAME_LEN_1 = 8;
    /// <summary>
    /// 0x10 is 16, which is double NICKNAME_LEN_1.
    /// </summary>
    public const int NICKNAME_LEN_2 = 0x10;
}
