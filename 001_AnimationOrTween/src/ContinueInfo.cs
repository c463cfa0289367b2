/// <summary>
/// State of the continue offer for the stage being played: why the game failed, how many continues
/// were bought, and the items that come with the next one. The item codes are filled from the
/// server's play-game reply, so ResetData leaves them alone.
/// </summary>
public class ContinueInfo
{
	/// <summary>
	/// Move is another name for Move_Zero: the game sets Move_Zero and the continue panel tests Move.
	/// </summary>
	public enum FailType
	{
		Move_Zero,
		Move = Move_Zero,
		Bomb,
		Move_And_Bomb
	}

	public FailType failType = FailType.Move_Zero;
	public bool inProgress = false;
	public int continueCount = 0;
	public string[] withItemCodes;
	public string[] nextItemCodes;

	/// <summary>
	/// The continue on offer comes with items when there are item codes for it.
	/// </summary>
	public bool withItem
	{
		get { return withItemCodes != null && withItemCodes.Length > 0; }
	}

	public void ResetData()
	{
		failType = FailType.Move_Zero;
		inProgress = false;
		continueCount = 0;
	}

	/// <summary>
	/// true gives the first button's code (C_MoveItem_01.._03 by continue count when items come
	/// with it, else C_Move_01); false gives the second, plain continue, or "" when the first is
	/// already the plain one. Bomb and Both stand for Move by the fail type.
	/// </summary>
	public string GetItemCode(bool first)
	{
		string kind = "Move";
		if (failType == FailType.Bomb)
			kind = "Bomb";
		else if (failType == FailType.Move_And_Bomb)
			kind = "Both";

		if (first && withItem)
			return "C_" + kind + "Item_0" + System.Math.Min(continueCount + 1, 3);
		if (first || withItem)
			return "C_" + kind + "_01";
		return string.Empty;
	}

	/// <summary>
	/// Every continue brings the star item (the panel always adds its slot), which revives the
	/// characters.
	/// </summary>
	public bool IsRevival()
	{
		return true;
	}

	/// <summary>
	/// The item codes that SkillMgr.UseStartItem turns into special blocks on the board.
	/// </summary>
	public static bool IsMakeBlockItem(string itemCode)
	{
		return itemCode == ItemCode.S_Ring || itemCode == ItemCode.S_Cross || itemCode == ItemCode.S_RingCross
			|| itemCode == ItemCode.S_RainBowCandy || itemCode == ItemCode.S_RainbowWater;
	}
}
