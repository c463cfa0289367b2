/// <summary>
/// Eight implicit values from 0 to 7; CIRCLE is the default.
/// </summary>
public enum POWER_TYPE
{
    CIRCLE,
    CROSS,
    FIVE,
    MERGE_CIRCLE_2X,
    MERGE_CROSS_2X,
    MERGE_RING_CROSS,
    MERGE_FIVE_OTHER,
    MERGE_FIVE_2X
}
