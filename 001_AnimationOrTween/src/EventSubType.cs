/// <summary>
/// LAST_BONUS and SHOT_XTYPE_BULLET share 0, so ToString on 0 may return either.
/// </summary>
public enum EventSubType
{
    LAST_BONUS,
    SHOT_XTYPE_BULLET = LAST_BONUS,
    RAINBOW_WATER
}
