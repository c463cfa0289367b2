/// <summary>
/// Six implicit values from 0 to 5; NONE is the default.
/// </summary>
public enum SCENE_STATE
{
    NONE,
    INIT,
    TITLE,
    SELECT_STAGE,
    PLAY,
    CUTSCENE,
}
