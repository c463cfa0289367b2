/// <summary>
/// Extends ToS_BASE with one string field, errorLog, and nothing else.
/// </summary>
public class ToS_ERROR_LOG : ToS_BASE
{
	public string errorLog;
}
