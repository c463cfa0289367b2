/// <summary>
/// Timeline feed numbers sent with SendTimeLine: the episode cleared today.
/// </summary>
public static class TIME_LINE_TYPE
{
	public const int TODAY = 0;
}
