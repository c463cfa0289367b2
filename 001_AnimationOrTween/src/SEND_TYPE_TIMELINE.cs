/// <summary>
/// Timeline feed numbers sent with SendTimeLine (after TIME_LINE_TYPE.TODAY): a new stage record.
/// </summary>
public enum SEND_TYPE_TIMELINE
{
	NewRecord = 1
}
