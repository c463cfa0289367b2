/// <summary>
/// Holds an optionType string and three string values; this class does no checking.
/// </summary>
public class ToS_OPTION : ToS_BASE
{
    public string optionType;
    public string optionValue1;
    public string optionValue2;
    public string optionValue3;
}
