namespace GameSettingDefine
{
	/// <summary>
	/// EpisodeData.unlockType seen from the ticket gate: NONE is no unlock yet (UnlockType.Lock).
	/// </summary>
	public static class TICKET_UNLOCK
	{
		public const int NONE = UnlockType.Lock;
	}
}
