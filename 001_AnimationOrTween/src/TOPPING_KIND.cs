/// <summary>
/// Four implicit values from 0 to 3; the first three match QUESTION_MAKE_KIND.
/// </summary>
public enum TOPPING_KIND
{
    RING,
    CROSS,
    RAINBOW_CANDY,
    GOLD
}
