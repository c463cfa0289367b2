/// <summary>
/// Two values, SkillTarget 0 and DotLine 1; SkillTarget is the default.
/// </summary>
public enum MarkType
{
    SkillTarget,
    DotLine
}
