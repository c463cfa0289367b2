/// <summary>
/// Ten implicit values from 0 to 9; NORMAL is the default.
/// </summary>
public enum ScoreType
{
    NORMAL,
    RING,
    CROSS,
    RAINBOW_CANDY,
    MERGE_RING_2X,
    MERGE_CROSS_2X,
    MERGE_RAINBOW_2X,
    MERGE_RING_CROSS,
    CHACTER_SKILL,
    LAST_EVENT
}
