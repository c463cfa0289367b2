/// <summary>
/// Slots of the spawn ability tables: GOLD, ROTTEN and BOMB match BLOCK_A_TYPE, NONE spawns no
/// ability, and MAX sizes the arrays.
/// </summary>
public enum BLOCK_ABILITY
{
    GOLD,
    ROTTEN,
    BOMB,
    NONE,
    MAX
}
