/// <summary>
/// Extends ToC_BASE with one integer field, couponFlag, and has no logic.
/// </summary>
public class ToC_COUPON : ToC_BASE
{
	public int couponFlag;
}
