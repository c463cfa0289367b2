/// <summary>
/// MOVE is 0 and TIME is 1; the default is MOVE.
/// </summary>
public enum GAME_TYPE
{
    MOVE,
    TIME
}
