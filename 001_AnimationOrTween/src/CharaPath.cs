/// <summary>
/// Five implicit values from 0 to 4; NORMAL is the default.
/// </summary>
public enum CharaPath
{
    NORMAL,
    START,
    GAMEOVER,
    GAMEWIN_RUN,
    GAMEWIN_CLEAR,
}
