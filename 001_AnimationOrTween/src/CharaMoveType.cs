/// <summary>
/// Three implicit values from 0 to 2; ClockWIse is the default.
/// </summary>
public enum CharaMoveType
{
    ClockWIse,
    CounterClockWise,
    Move
}
