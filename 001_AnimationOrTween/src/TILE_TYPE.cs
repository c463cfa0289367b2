/// <summary>
/// Ten implicit values from 0 to 9, with NULL last at 9.
/// </summary>
public enum TILE_TYPE
{
    NORMAL,
    EMPTY,
    PASS_EMPTY,
    STONE,
    LOCK,
    RAINBOW_WATER,
    POTAL_A,
    POTAL_B,
    GOAL,
    NULL
}
