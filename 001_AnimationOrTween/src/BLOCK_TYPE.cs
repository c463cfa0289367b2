/// <summary>
/// NULL marks an absent block type; MAX follows it and sizes the per-type spawn arrays.
/// </summary>
public enum BLOCK_TYPE
{
    NORMAL,
    CIRCLE,
    CROSS,
    RAINBOW,
    GUARD,
    QUESTION,
    GOAL,
    NULL,
    MAX
}
