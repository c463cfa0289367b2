/// <summary>
/// Thirteen values from 0 to 12; the default is ANGRY_01, not NONE.
/// </summary>
public enum CharaEffectKind
{
    ANGRY_01,
    ANGRY_02,
    HAPPY_01,
    HAPPY_02,
    HAPPY_03,
    HAPPY_04,
    HEART_01,
    SAD_01,
    SAD_02,
    STUN_01,
    TWIRL,
    GHOST_01,
    NONE,
}
