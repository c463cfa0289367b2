/*
 * Holds the string item codes used by store, stage and reward data, and two plain records built
 * from them. StoreItemData takes its values from a P_Ruby record, a P_BasePrice record or another
 * StoreItemData through its Copy overloads, and each overload fills a different subset of fields.
 * RandomBoxData describes one possible result of a random box: what kind of reward it is, which
 * ids it targets, how many and at what percent.
 */
using System;

/// <summary>
/// Every constant's value is exactly its own name, so a code read from data or sent elsewhere
/// matches the constant by plain string comparison; StageInfo's default item helpers return the I_
/// and S_ codes.
/// </summary>
public class ItemCode
{
	public const string NONE = "NONE";
	public const string I_AddMove = "I_AddMove";
	public const string I_SwitchBlock = "I_SwitchBlock";
	public const string I_RemoveBlock = "I_RemoveBlock";
	public const string I_Topping = "I_Topping";
	public const string I_Recovery_Rblocks = "I_Recovery_Rblocks";
	public const string I_Shuffle_Block = "I_Shuffle_Block";
	public const string I_AddBomb = "I_AddBomb";
	
	public const string S_AddMove_3 = "S_AddMove_3";
	public const string S_Ring	= "S_Ring";
	public const string S_Cross = "S_Cross";
	public const string S_RainBowCandy = "S_RainBowCandy";
	public const string S_RingCross	= "S_RingCross";
	public const string S_RainbowWater = "S_RainbowWater";

	public const string H_Full = "H_Full";
	public const string H_FreePlay_01 = "H_FreePlay_01"	;
	public const string H_FreePlay_02 = "H_FreePlay_02"	;
	public const string H_Slot_01 = "H_Slot_01";
	
	
	public const string C_Move_01 = "C_Move_01";
	public const string C_Bomb_01 = "C_Bomb_01";
	public const string C_Both_01 = "C_Both_01";
	
	public const string C_MoveItem_01 = "C_MoveItem_01";
	public const string C_BombItem_01 = "C_BombItem_01";
	public const string C_BothItem_01 = "C_BothItem_01";
	
	public const string C_MoveItem_02 = "C_MoveItem_02";
	public const string C_BombItem_02 = "C_BombItem_02";
	public const string C_BothItem_02 = "C_BothItem_02";
	
	public const string C_MoveItem_03 = "C_MoveItem_03";
	public const string C_BombItem_03 = "C_BombItem_03";
	public const string C_BothItem_03 = "C_BothItem_03";


	
	
	public const string GOLD1 = "GOLD1";
	public const string GOLD2 = "GOLD2";
	public const string GOLD3 = "GOLD3";
	public const string GOLD4 = "GOLD4";
	public const string GOLD5 = "GOLD5";
	
	public const string RUBY1 = "RUBY1";
	public const string RUBY2 = "RUBY2";
	public const string RUBY3 = "RUBY3";
	public const string RUBY4 = "RUBY4";
	public const string RUBY5 = "RUBY5";
	
	public const string R_Normal_01 = "R_Normal_01";
	public const string R_Normal_02 = "R_Normal_02";
	public const string R_Normal_03 = "R_Normal_03";
	public const string R_Normal_04 = "R_Normal_04";
	public const string R_Premium_01 = "R_Premium_01";
	public const string R_Friend_01 = "R_Friend_01";
	public const string R_Badge_01 = "R_Badge_01";
	
	public const string T_Global = "T_Global";
	public const string E_Unlock1 = "E_Unlock1";
	public const string E_Unlock2 = "E_Unlock2";
	public const string E_Unlock3 = "E_Unlock3";
	public const string B_Store_01 = "B_Store_01";
}

/// <summary>
/// Which fields hold values depends on the Copy overload that filled the entry; fields no overload
/// touched keep their defaults of null or 0.
/// </summary>
public class StoreItemData
{
	
	public string itemCode;	
	public string type;		
	public string desc;		
	
	public string priceType;	
	public int price;		
	public int original_price;
	
	public int need_star;
	
	public int quentity;
	public int bonus;
	
	public string specialOffer;	
	
	public string p_code;
	public int cash;	
	public string displayCash;
	
	public StoreItemData()
	{
		
	}
	
	/// <summary>
	/// Fills the cash-side fields p_code, cash and displayCash, maps amount to quentity and icon to
	/// specialOffer, and leaves priceType, price and original_price as they were.
	/// </summary>
	public void Copy(P_Ruby data)
	{
		itemCode = data.itemCode;	
		p_code = data.p_code ;
		cash = data.cash;
		displayCash = data.displayCash;
		quentity = data.amount;
		specialOffer = data.icon;
		desc = data.desc;
	}
	/// <summary>
	/// Fills the price-side fields priceType, price and original_price from a P_BasePrice record,
	/// and leaves p_code, cash and displayCash as they were.
	/// </summary>
	public void Copy(P_BasePrice data)
	{
		itemCode = data.itemCode;	
		priceType = data.priceType ;
		price = data.price;
		original_price = data.original_price;
		quentity = data.amount;
		need_star = data.amount;	
		specialOffer = data.icon;
		desc = data.desc;
	}
	
	/// <summary>
	/// Assigns field by field onto this instance, so later changes to one entry do not alter the
	/// other's numbers.
	/// </summary>
	public void Copy(StoreItemData data)
	{
		itemCode = data.itemCode;		
		type = data.type;			
		priceType = data.priceType;		
		price = data.price;			
		original_price = data.original_price;
		

		need_star = data.need_star;
		quentity = data.quentity;
		bonus = data.bonus;
		specialOffer = data.specialOffer;	
	}		
}


/// <summary>
/// The itemType decides which of charId, costumeId or itemCode a consumer reads, and percent is
/// stored as given, with no check on its range.
/// </summary>
public class RandomBoxData
{
	public enum ItemType : int
	{
		Char =0,
		Badge,
		Gold,
		Heart,
		Ticket,
		Cube,
		Item
	}
	public string name;
	
	public ItemType itemType;
	public int charId;
	public int costumeId;
	public string itemCode;
	public int quentity;
	public float percent;
	
	public RandomBoxData()
	{
	}
	
	/// <summary>
	/// Overwrites all seven fields of this entry from data.
	/// </summary>
	public void Copy( RandomBoxData data)
	{
		name =data.name;
		
		itemType = data.itemType;
		charId = data.charId;
		costumeId = data.costumeId;
		itemCode = data.itemCode;
		quentity = data.quentity;
		percent = data.percent;
	}	
}
