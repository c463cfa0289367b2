/// <summary>
/// NULL marks an absent block type and stays last.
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
    NULL
}
