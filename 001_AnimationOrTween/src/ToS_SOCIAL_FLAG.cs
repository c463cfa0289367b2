/// <summary>
/// Extends ToS_BASE with one integer, socialFlag, the same name and type as in ToC_SOCIAL_FLAG.
/// </summary>
public class ToS_SOCIAL_FLAG : ToS_BASE
{
	public int socialFlag;
}
