/// <summary>
/// Six implicit values from 0 to 5, with NULL last at 5.
/// </summary>
public enum OBSTACLE_TYPE
{
    BOMB,
    STONE,
    JELLY,
    LOCK,
    ROTTEN,
    NULL
}
