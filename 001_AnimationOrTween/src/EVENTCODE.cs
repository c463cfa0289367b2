using lormevex;

/// <summary>
/// Event ids of the server's events.
/// </summary>
public static class EVENTCODE
{
	/// <summary>
	/// True for an event id the server has announced in GAME_DATA.eventDatas.
	/// </summary>
	public static bool checkEventStr(string eventId)
	{
		return !string.IsNullOrEmpty(eventId) && GAME_DATA.eventDatas.ContainsKey(eventId);
	}
}
