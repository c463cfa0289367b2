/// <summary>
/// Extends ToC_BASE with two string fields, optionType and optionFlag.
/// </summary>
public class ToC_OPTION : ToC_BASE
{
	public string optionType;
	public string optionFlag;
}
