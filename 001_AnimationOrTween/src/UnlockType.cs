/// <summary>
/// EpisodeData.unlockType values: 0 while the episode is locked, anything else once unlocked.
/// </summary>
public static class UnlockType
{
	public const int Lock = 0;
}
