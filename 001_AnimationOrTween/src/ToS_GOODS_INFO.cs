/// <summary>
/// Adds no members, so instances carry only what ToS_BASE defines.
/// </summary>
public class ToS_GOODS_INFO : ToS_BASE
{
}
