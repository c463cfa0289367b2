using System.Collections.Generic;

/// <summary>
/// Atlas sprite names of item and mail icons: "Icon_" plus the key, for the keys that have an icon
/// (item codes, mail type names, "MailSend_" + mail type, "Mail_" + mail reward code).
/// </summary>
public static class ImageNameData
{
	static readonly string[] itemCodes = {
		ItemCode.I_AddMove, ItemCode.I_SwitchBlock, ItemCode.I_RemoveBlock, ItemCode.I_Topping,
		ItemCode.I_Recovery_Rblocks, ItemCode.I_Shuffle_Block, ItemCode.I_AddBomb,
		ItemCode.S_AddMove_3, ItemCode.S_Ring, ItemCode.S_Cross, ItemCode.S_RainBowCandy,
		ItemCode.S_RingCross, ItemCode.S_RainbowWater,
		ItemCode.H_Full, ItemCode.H_FreePlay_01, ItemCode.H_FreePlay_02, ItemCode.H_Slot_01,
		ItemCode.C_Move_01, ItemCode.C_Bomb_01, ItemCode.C_Both_01,
		ItemCode.C_MoveItem_01, ItemCode.C_BombItem_01, ItemCode.C_BothItem_01,
		ItemCode.C_MoveItem_02, ItemCode.C_BombItem_02, ItemCode.C_BothItem_02,
		ItemCode.C_MoveItem_03, ItemCode.C_BombItem_03, ItemCode.C_BothItem_03,
		ItemCode.GOLD1, ItemCode.GOLD2, ItemCode.GOLD3, ItemCode.GOLD4, ItemCode.GOLD5,
		ItemCode.RUBY1, ItemCode.RUBY2, ItemCode.RUBY3, ItemCode.RUBY4, ItemCode.RUBY5,
		ItemCode.T_Global, ItemCode.E_Unlock1, ItemCode.E_Unlock2, ItemCode.E_Unlock3, "HappyDrink",
		// reward codes of mail besides item codes
		"LIFE", "GOLD", "RUBY", "FP",
	};
	static readonly HashSet<string> keys = new HashSet<string> {
		"HeartReceive", "HeartRequest", "ScoreBoast", "StageBoast", "TicketRequest", "TicketReceive",
		"CubeReceive", "ItemReceive",
		"MailSend_HeartReceive", "MailSend_HeartRequest", "MailSend_TicketRequest",
	};

	static ImageNameData()
	{
		foreach (string code in itemCodes)
		{
			keys.Add(code);
			keys.Add("Mail_" + code);
		}
	}

	/// <summary>
	/// An empty string for a key with no icon.
	/// </summary>
	public static string GetImage(string key)
	{
		return key != null && keys.Contains(key) ? "Icon_" + key : string.Empty;
	}
}
