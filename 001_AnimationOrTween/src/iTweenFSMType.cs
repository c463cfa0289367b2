/// <summary>
/// Eight lowercase values from 0 to 7; all is the default.
/// </summary>
public enum iTweenFSMType
{
    all,
    move,
    rotate,
    scale,
    shake,
    position,
    value,
    look
}
