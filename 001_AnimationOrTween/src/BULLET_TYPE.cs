/// <summary>
/// Five implicit values from 0 to 4; CHARA_SKILL1 is the default.
/// </summary>
public enum BULLET_TYPE
{
    CHARA_SKILL1,
    CHARA_LAST,
    ONE_LINE_BOMB,
    ONE_LINE_BOMB2,
    THREE_LINE_BOMB
}
