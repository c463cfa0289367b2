/// <summary>
/// Extends ToC_BASE with one integer, socialFlag, the same name and type as in ToS_SOCIAL_FLAG.
/// </summary>
public class ToC_SOCIAL_FLAG : ToC_BASE
{
	public int socialFlag;
}
