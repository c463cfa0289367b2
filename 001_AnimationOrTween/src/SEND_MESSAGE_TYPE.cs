/// <summary>
/// Mail types sent with SendSendMail from the result screen: passing a friend's ranking is the
/// score boast.
/// </summary>
public enum SEND_MESSAGE_TYPE
{
	ChangeRanking = (int)MailType.ScoreBoast
}
