/*
 * Reverse is -1, Forward 1 and Toggle 0, so Reverse is Forward negated.
 */
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1
    }
}
