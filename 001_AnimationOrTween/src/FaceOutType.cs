/// <summary>
/// Three implicit values from 0 to 2; ONE is the default.
/// </summary>
public enum FaceOutType
{
    ONE,
    RANDOM,
    HAPPY_LEVEL
}
