/// <summary>
/// Four implicit values from 0 to 3, with NONE last at 3.
/// </summary>
public enum SkillType
{
    EVENT,
    ITEM,
    CHARACTER,
    NONE
}
