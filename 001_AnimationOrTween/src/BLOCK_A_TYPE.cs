/// <summary>
/// Four implicit values from 0 to 3, with NULL last at 3.
/// </summary>
public enum BLOCK_A_TYPE
{
    GOLD,
    ROTTEN,
    BOMB,
    NULL
}
