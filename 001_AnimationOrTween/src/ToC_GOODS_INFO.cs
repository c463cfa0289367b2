/// <summary>
/// Holds six integer counts, a paid and a free count each for ruby, life and gold.
/// </summary>
public class ToC_GOODS_INFO : ToC_BASE
{
	public int paidRuby;
	public int freeRuby;
	public int paidLife;
	public int freeLife;
	public int paidGold;
	public int freeGold;
}
