/// <summary>
/// Three implicit values from 0 to 2; GOOD is the default.
/// </summary>
public enum CharaCondition
{
    GOOD,
    NORMAL,
    BAD,
}
