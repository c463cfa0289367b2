/// <summary>
/// Adds no members, so instances carry only what ToC_BASE defines.
/// </summary>
public class ToC_ERROR_LOG : ToC_BASE
{
}
