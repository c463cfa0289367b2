/// <summary>
/// MAX sizes the per-goal-block spawn arrays, one for each of the three goal blocks.
/// </summary>
public enum goalDropLevel
{
    MAX = 3
}
