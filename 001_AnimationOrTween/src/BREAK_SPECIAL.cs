/// <summary>
/// Eleven implicit values from 0 to 10, with NULL last at 10.
/// </summary>
public enum BREAK_SPECIAL
{
    RING,
    CROSS,
    RAINBOW_CANDY,
    QUESTION,
    GUARD,
    LOCK,
    STONE,
    GOLD,
    BOMB,
    RAINBOW_WATER,
    NULL
}
