/// <summary>
/// NULL is the last value and marks no colour; C1 to C6 are 0 to 5.
/// </summary>
public enum BLOCK_COLOR
{
    C1,
    C2,
    C3,
    C4,
    C5,
    C6,
    NULL
}
