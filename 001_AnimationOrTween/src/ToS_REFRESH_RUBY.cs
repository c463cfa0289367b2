/// <summary>
/// Adds no members, so instances carry only what ToS_BASE defines.
/// </summary>
public class ToS_REFRESH_RUBY : ToS_BASE
{
}
