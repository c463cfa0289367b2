using System.Collections.Generic;

/// <summary>
/// The users standing on one stage of the world map.
/// </summary>
public class StageOnData
{
	public List<string> userIDs = new List<string>();

	public void Copy(StageOnData src)
	{
		userIDs = new List<string>(src.userIDs);
	}
}
