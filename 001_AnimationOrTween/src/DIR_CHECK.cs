/// <summary>
/// RIGHT, LEFT, DOWN, UP order differs from TILE_DIR, so casts between them mismatch.
/// </summary>
public enum DIR_CHECK
{
    RIGHT,
    LEFT,
    DOWN,
    UP
}
