/// <summary>
/// Eight implicit values from 0 to 7; NONE is the default.
/// </summary>
public enum PLAY_STATE
{
    NONE,
    LOADING,
    START,
    PLAY,
    PAUSE,
    CONTINUE,
    OVER,
    WIN
}
