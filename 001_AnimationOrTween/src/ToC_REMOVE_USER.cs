/// <summary>
/// Adds no members, so instances carry only what ToC_BASE defines.
/// </summary>
public class ToC_REMOVE_USER : ToC_BASE
{
}
