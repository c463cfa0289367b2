/// <summary>
/// Holds a message's recipient, text, template ID, image and parameter strings.
/// </summary>
public class P_MessengerData
{
	public string to;
	public string text;
	public string templateId;
	public string image;
	public string param;
}
