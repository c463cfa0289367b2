/// <summary>
/// Build switches.
/// </summary>
public static class Config
{
	// An episode shows the friends standing on its stages.
	public const bool CONFIG_IS_ONE_STAGE = true;
}
