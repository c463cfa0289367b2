/// <summary>
/// One reward of accepted mail: its code and how many.
/// </summary>
public class MailRewadData
{
	public string rewadItemCode;
	public int amount;
}
