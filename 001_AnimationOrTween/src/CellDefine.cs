/*
 * Defines BreakInfo, the record Cell fills in when its block or tile is broken, splashed or
 * weakened, alongside an empty CellDefine class that has only a constructor. Cell keeps one
 * BreakInfo, clears it with Reset before each action and passes it to InGameData.AddBreakInfo;
 * Copy duplicates every field into another instance.
 */
using UnityEngine;

public class CellDefine
{
	public CellDefine()
	{
	}
}

// -------------------------------------------------------- //
// BreakInfo
// -------------------------------------------------------- //
public class BreakInfo
{
	/// <summary>
	/// Reset and Copy handle this field, but Cell never sets it.
	/// </summary>
	public float time                    = 0f;

	public bool isBreakBlock             = false;		// 블럭이 파괴됨
	public BLOCK_TYPE blockType          = BLOCK_TYPE.NULL;
	public BLOCK_COLOR blockColor        = BLOCK_COLOR.NULL;
	public BLOCK_A_TYPE blockAbility 	 = BLOCK_A_TYPE.NULL;

	public bool isSpalshBlock            = false;		// 블럭이 스플래시 받음
	public bool isSpalshTile             = false;		// 스플래시를 타일에서 받았나?

	public bool isBreakTile              = false;		// 타일 파괴됨
	/// <summary>
	/// Set together with isBreakTile or isChangeTileDurability; Cell's score getters check it
	/// against STONE and LOCK.
	/// </summary>
	public TILE_TYPE tileType            = TILE_TYPE.NULL;
	public bool isChangeTileDurability   = false;		// 내구도 변경됨

	public bool isChangeJellyCount       = false;		// 젤리가 하나라도 파괴됐는가?
	public bool isBreakJelly             = false;

	public static void Reset(BreakInfo info)
	{
		// Restores exactly the field initializer values, so a reset instance matches a new one.
		info.time                    = 0f;

		info.isBreakBlock            = false;
		info.blockType               = BLOCK_TYPE.NULL;
		info.blockColor              = BLOCK_COLOR.NULL;
		info.blockAbility            = BLOCK_A_TYPE.NULL;

		info.isSpalshBlock           = false;
		info.isSpalshTile            = false;

		info.isBreakTile             = false;
		info.tileType                = TILE_TYPE.NULL;
		info.isChangeTileDurability  = false;

		info.isChangeJellyCount      = false;
		info.isBreakJelly            = false;
	}

	public static void Copy(BreakInfo from, BreakInfo to)
	{
		// Copies into an existing instance, so to must be non-null; every field is copied.
		to.time                    = from.time;
		to.isBreakBlock            = from.isBreakBlock;
		to.blockType               = from.blockType;
		to.blockColor 			   = from.blockColor;
		to.blockAbility            = from.blockAbility;
		to.isSpalshBlock           = from.isSpalshBlock;
		to.isSpalshTile            = from.isSpalshTile;
		to.isBreakTile             = from.isBreakTile;
		to.tileType                = from.tileType;
		to.isChangeTileDurability  = from.isChangeTileDurability;
		to.isChangeJellyCount      = from.isChangeJellyCount;
		to.isBreakJelly            = from.isBreakJelly;
	}
}
