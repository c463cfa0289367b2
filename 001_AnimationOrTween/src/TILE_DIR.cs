/// <summary>
/// Adding 2 modulo 4 turns LEFT into RIGHT and UP into DOWN.
/// </summary>
public enum TILE_DIR
{
    LEFT,
    UP,
    RIGHT,
    DOWN
}
