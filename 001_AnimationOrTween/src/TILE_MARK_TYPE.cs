/// <summary>
/// The same three names appear in TILE_TYPE at 6 to 8, an offset of six.
/// </summary>
public enum TILE_MARK_TYPE
{
    POTAL_A,
    POTAL_B,
    GOAL
}
