/// <summary>
/// A price entry of the older shop lists (lormevex.Shop); nothing reads its fields.
/// </summary>
public class ItemPrice
{
}
