/// <summary>
/// User record with ID, image URL, nicknames and two flags; supported_device starts true.
/// </summary>
public class LineUser
{

	public string 		userID;
	public string 		image_url;
	public string 		nickname;
	public string 		f_Nick;
	public bool 		messageBlock;
	public bool 		supported_device = true;
}
