/// <summary>
/// TEXT_0000 is 0xf4240 (1000000), so the default 0 matches no member.
/// </summary>
public enum TEXT_CODE
{
    TEXT_0000 = 0xf4240,
}
