/// <summary>
/// Five implicit values from 0 to 4; MAIN is the default.
/// </summary>
public enum CAMERA_KIND
{
    MAIN,
    UI,
    EFFECT,
    TD2K,
    LOADING,
}
