/// <summary>
/// Six implicit values from 0 to 5; Text_Start is the default.
/// </summary>
public enum PLAY_POPUP_TEXT
{
    Text_Start,
    Text_LevelC,
    Text_Clear,
    Text_GameO,
    Text_LBonus,
    Text_Fever
}
