/// <summary>
/// Six implicit values from 0 to 5, with NULL last at 5.
/// </summary>
public enum FX_BLOCK_TYPE
{
    ROTTEN,
    RING,
    CROSS,
    GOLD,
    RAIN_BOW,
    NULL
}
