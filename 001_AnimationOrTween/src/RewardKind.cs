/// <summary>
/// Four implicit values from 0 to 3; HEART is the default.
/// </summary>
public enum RewardKind
{
    HEART,
    RUBY,
    GOLD,
    BOX,
}
