/// <summary>
/// Eight values from 0 to 7; SCORE is the default and NULL is 7.
/// </summary>
public enum GAME_GOAL
{
    SCORE,
    BREAK_NORMAL,
    BREAK_SPECIAL,
    BREAK_JELLY,
    DROP_BLOCK,
    FILL_GOLD_TILE,
    GET_FEVER_BOX,
    NULL
}
