/// <summary>
/// Eighteen implicit values from 0 to 17; with no NULL or NONE entry, the default is
/// NORMAL_DESTROY.
/// </summary>
public enum EFFECT_TYPE
{
    NORMAL_DESTROY,
    ROT_DESTROY,
    GOLD_DESTROY,
    RING,
    CROSS,
    RIBON_DESTORY,
    JOIN,
    REACT_EAT,
    JELLY_DESTROY,
    STONE_DESTROY,
    POTALA,
    POTALB,
    RING_CROSS,
    ROT_CHANGE,
    ROT_REFRESH,
    BOMB_DESTROY,
    REMOVE_BLOCK,
    BOMB_GAMEOVER
}
