/// <summary>
/// Extends ToS_BASE with one string field, couponCode, and nothing else.
/// </summary>
public class ToS_COUPON : ToS_BASE
{
	public string couponCode;
}
