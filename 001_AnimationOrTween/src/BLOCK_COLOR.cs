/// <summary>
/// NULL marks no colour and MAX follows it; C1 to C6 are 0 to 5.
/// </summary>
public enum BLOCK_COLOR
{
    C1,
    C2,
    C3,
    C4,
    C5,
    C6,
    NULL,
    MAX
}
