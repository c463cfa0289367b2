/// <summary>
/// A message entry of the older GAME_DATA.messageList; nothing reads its fields.
/// </summary>
public class MsgData
{
}
