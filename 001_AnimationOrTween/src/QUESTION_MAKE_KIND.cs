/// <summary>
/// Its three names match TOPPING_KIND's first three at the same values.
/// </summary>
public enum QUESTION_MAKE_KIND
{
    RING,
    CROSS,
    RAINBOW_CANDY
}
