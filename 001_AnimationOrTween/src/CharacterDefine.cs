using System;
using GameMessage;

/// <summary>
/// Names of the characters. A character is a type (0 to NPC.CHARA_TYPE_CNT - 1) in a costume
/// (0 to NPC.COSTUME_CNT - 1); the server knows it as "TYPENAME_costume", e.g. "CHARA2_3".
/// Shown names come from the Character text table: type names at 0 to 5, full names at
/// 10 + type * 5 + costume, skill descriptions at 40 + type.
/// </summary>
public static class CharacterDefine
{
	static readonly string[] typeNames = { "CHARA0", "CHARA1", "CHARA2", "CHARA3", "CHARA4", "CHARA5" };

	/// <summary>
	/// -1 for a name that is not a type.
	/// </summary>
	public static int GetCharacterTypeId(string typeName)
	{
		return Array.IndexOf(typeNames, typeName);
	}

	/// <summary>
	/// The code name ("CHARA2"), or with isCodeName false the name shown to the player.
	/// </summary>
	public static string GetCharacterTypeName(int typeId, bool isCodeName = true)
	{
		if (isCodeName)
			return typeNames[typeId];
		return TextDatas.GetText(TEXT_CATEGORY.Character, typeId);
	}

	public static string GetCharacterStringID(int typeId, int costumeId)
	{
		return typeNames[typeId] + "_" + costumeId;
	}

	public static string GetFullName(int typeId, int costumeId)
	{
		return TextDatas.GetText(TEXT_CATEGORY.Character, 10 + typeId * NPC.COSTUME_CNT + costumeId);
	}

	public static string GetSkillInfo(int typeId, int costumeId)
	{
		return TextDatas.GetText(TEXT_CATEGORY.Character, 40 + typeId);
	}

	// Atlas sprite names and prefab names, e.g. type 2 costume 3: "Img_C_02_03", "Icon_H_02_03",
	// "Chara_02_03" under Prefabs/Character, "GachaChara_02_03" under Prefabs/GachaCharacter.
	public static string CharacterImage(int typeId, int costumeId)
	{
		return string.Format("Img_C_{0:D2}_{1:D2}", typeId, costumeId);
	}

	public static string IconHeadImage(int typeId, int costumeId)
	{
		return string.Format("Icon_H_{0:D2}_{1:D2}", typeId, costumeId);
	}

	public static string PrefabName(int typeId, int costumeId)
	{
		return string.Format("Chara_{0:D2}_{1:D2}", typeId, costumeId);
	}

	public static string GachaPrafbName(int typeId, int costumeId)
	{
		return string.Format("GachaChara_{0:D2}_{1:D2}", typeId, costumeId);
	}
}
