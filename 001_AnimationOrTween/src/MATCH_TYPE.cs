/// <summary>
/// T_MATCH sits between FOUR and FIVE, so a value never equals its match length.
/// </summary>
public enum MATCH_TYPE
{
    THREE_MATCH,
    FOUR_MATCH,
    T_MATCH,
    FIVE_MATCH
}
