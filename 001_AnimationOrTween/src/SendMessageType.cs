/// <summary>
/// Holds the string tags for message kinds; PopupSendHeart appends SendHeart after a user id and
/// "|" to build the SendMessage popup's data string.
/// </summary>
public class SendMessageType
{
	public static string InviteFriend = "InviteFriend";
	public static string SendHeart = "SendHeart";
	public static string RequestHeart = "RequestHeart";
	public static string RequestHeartAccept = "RequestHeartAccept";
	public static string RequestTicket = "RequestTicket";
	public static string RequestTicketAccept = "RequestTicketAccept";
    public static string BoastScore = "BoastScore";
    public static string BoastStage = "BoastStage";
}
