/*
 * Defines the stage data that is saved as XML and exported as JSON. A StageList holds StageInfo
 * entries; each pairs a board and win conditions with a SpawnInfo that describes where blocks
 * enter the board and with what type, colour and ability percents. Every CopyTo writes into an
 * existing target object, copying nested arrays element by element and rebuilding the lists.
 * StagesData is the scene component that owns the current StageList: it loads and saves it through
 * XMLSupport, copies it, reorders stages, and produces the server JSON via ServerStagesList.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// The three percent arrays are sized by the MAX member of their enums, so each index is one enum
/// value.
/// </summary>
[Serializable]
public class SpawnData
{
	[XmlAttribute]
	public int posX;
	[XmlAttribute]
	public int posY;
	[XmlAttribute]
	public bool isDefault;
	
	[XmlElement("TypePercents")]
	public int[] typePercents = new int[(int)BLOCK_TYPE.MAX];
	[XmlElement("ColorPercents")]
	public int[] colorPercents = new int[(int)BLOCK_COLOR.MAX];
	[XmlElement("AbilityPercents")]
	public int[] abilityPercents = new int[(int)BLOCK_ABILITY.MAX];
	
	public SpawnData()
	{
	}

	/// <summary>
	/// Writes into s's existing arrays, so s must have been built with the same enum sizes.
	/// </summary>
	public void CopyTo(SpawnData s)
	{
		s.posX = posX;
		s.posY = posY;
		s.isDefault = isDefault;
		
		for (int i = 0; i < (int)BLOCK_TYPE.MAX; i++)
		{
			s.typePercents[i] = typePercents[i];
		}
		for (int i = 0; i < (int)BLOCK_COLOR.MAX; i++)
		{
			s.colorPercents[i] = colorPercents[i];
		}
		for (int i = 0; i < (int)BLOCK_ABILITY.MAX; i++)
		{
			s.abilityPercents[i] = abilityPercents[i];
		}
	}
}

/// <summary>
/// spawnCount is kept equal to spawnList.Count by the add and remove methods. The lookup loops run
/// to spawnCount, so setting it above the list size makes them throw.
/// </summary>
[Serializable]
public class SpawnInfo
{
	[XmlAttribute]
	public int spawnCount = 8;
	[XmlElement]
	public SpawnData defaultData = new SpawnData();
	[XmlElement("SpawnList")]
	public List<SpawnData> spawnList = new List<SpawnData>();
	[XmlElement("GoalBlockDropTurn")]
	public int[] goalBlockDropTurn = new int[(int)goalDropLevel.MAX];
	[XmlElement("GoalBlockMaxCount")]
	public int[] goalBlockMaxCount = new int[(int)goalDropLevel.MAX];

	[XmlElement("TypeMaxCounts")]
	public int[] typeMaxCounts = new int[(int)BLOCK_TYPE.MAX];
	[XmlElement("ColorMaxCounts")]
	public int[] colorMaxCounts = new int[(int)BLOCK_COLOR.MAX];
	[XmlElement("AbilityMaxCounts")]
	public int[] abilityMaxCounts = new int[(int)BLOCK_ABILITY.MAX];
	
	public SpawnInfo()
	{
	}
	/// <summary>
	/// Fills the list with spawnCount blank SpawnData entries at position 0,0.
	/// CreateDefaultSpawnInfo then gives them positions and percents.
	/// </summary>
	public SpawnInfo(int spawnCount)
	{
		this.spawnCount = spawnCount;
		for (int i = 0; i < spawnCount; i++)
		{
			spawnList.Add(new SpawnData());
		}
	}

	/// <summary>
	/// Rebuilds info.spawnList from fresh copies instead of sharing entries, so edits to one
	/// SpawnInfo do not leak into the other.
	/// </summary>
	public void CopyTo(SpawnInfo info)
	{
		info.spawnCount = this.spawnCount;
		defaultData.CopyTo(info.defaultData);
		info.spawnList.Clear();
		for (int i = 0; i < spawnList.Count; i++)
		{
			SpawnData d = new SpawnData();
			spawnList[i].CopyTo(d);
			info.spawnList.Add(d);
		}
		for (int i = 0; i < (int)goalDropLevel.MAX; ++i)
		{
			info.goalBlockDropTurn [i] = this.goalBlockDropTurn [i];
			info.goalBlockMaxCount [i] = this.goalBlockMaxCount [i];
		}

		for (int i = 0; i < (int)BLOCK_TYPE.MAX; i++)
		{
			info.typeMaxCounts[i] = this.typeMaxCounts[i];
		}
		for (int i = 0; i < (int)BLOCK_COLOR.MAX; i++)
		{
			info.colorMaxCounts[i] = this.colorMaxCounts[i];
		}
		for (int i = 0; i < (int)BLOCK_ABILITY.MAX; i++)
		{
			info.abilityMaxCounts[i] = this.abilityMaxCounts[i];
		}
	}


	/// <summary>
	/// Builds eight spawn points on row 7, at x = 0 to 7, each a copy of the default data.
	/// </summary>
	public static SpawnInfo CreateDefaultSpawnInfo()
	{
		int spawnCount = 8;
		SpawnInfo info = new SpawnInfo(spawnCount);
		SpawnData def = info.defaultData;
		
		for (int i = 0; i < (int)BLOCK_TYPE.MAX; i++)
		{
			def.typePercents[i] = 0;
			info.typeMaxCounts[i] = -1;
		}
		def.typePercents[(int)BLOCK_TYPE.NORMAL] = 100;
		info.typeMaxCounts[(int)BLOCK_TYPE.NORMAL] = -1;

		// Colour percents are stored as running totals that grow by 16 and are capped at 100: 16,
		// 32, 48, and so on, with the seventh colour giving 112, which is capped to 100.
		int colorDivide = 16;
		int colorPercent = 0;

		for (int i = 0; i < (int)BLOCK_COLOR.MAX; i++)
		{
			colorPercent += colorDivide;
			colorPercent = Mathf.Min(colorPercent, 100);
			def.colorPercents[i] = colorPercent;
			// Every colour max count starts at -1 except BLOCK_COLOR.NULL, which is set to 0 just
			// after.
			info.colorMaxCounts[i] = -1;
		}
		info.colorMaxCounts[(int)BLOCK_COLOR.NULL] = 0;
		
		for (int i = 0; i < (int)BLOCK_ABILITY.MAX; i++)
		{
			def.abilityPercents[i] = 0;
			info.abilityMaxCounts[i] = -1;
		}
		def.abilityPercents[(int)BLOCK_ABILITY.NONE] = 100;
		def.isDefault = true;
		
		int posX = 0;
		foreach (SpawnData d in info.spawnList)
		{
			d.posX = posX;
			d.posY = spawnCount - 1;
			d.isDefault = true;
			// Copies values instead of sharing the default arrays, so later edits to one point
			// leave the rest untouched.
			for (int i = 0; i < (int)BLOCK_TYPE.MAX; i++)
			{
				d.typePercents[i] = def.typePercents[i];
			}
			for (int i = 0; i < (int)BLOCK_COLOR.MAX; i++)
			{
				d.colorPercents[i] = def.colorPercents[i];
			}
			for (int i = 0; i < (int)BLOCK_ABILITY.MAX; i++)
			{
				d.abilityPercents[i] = def.abilityPercents[i];
			}
			posX++;
		}

		return info;
	}

	/// <summary>
	/// A tile is a spawn point if it is not empty and either lies on the last row, or the tile at y
	/// + 1 is EMPTY and both diagonal tiles at y + 1 are off the board (null) or not EMPTY. It is
	/// private and has no caller in this class.
	/// </summary>
	bool IsSpawnPoint(BoardInfo boardInfo, int x, int y)
	{
		TileData tileData = boardInfo.GetTileData(x, y);
		// The tile at the given x and y is dereferenced without a null check, so the coordinates
		// must be on the board.
		if (tileData.type == TILE_TYPE.EMPTY || tileData.type == TILE_TYPE.PASS_EMPTY)
		{
			return false;
		}

		if (y == boardInfo.height - 1)
		{
			return true;
		}
		TileData tileDataDown = boardInfo.GetTileData(x, y + 1);

		if (tileDataDown.type == TILE_TYPE.EMPTY)
		{
			TileData leftDown = boardInfo.GetTileData(x - 1, y + 1);
			TileData rightDown = boardInfo.GetTileData(x + 1, y + 1);

			bool bLeft = false;
			bool bRight = false;
			if (leftDown == null || leftDown.type != TILE_TYPE.EMPTY)
			{
				bLeft = true;
			}
			if (rightDown == null ||rightDown.type != TILE_TYPE.EMPTY)
			{
				bRight = true;
			}

			if (bLeft && bRight)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns true only for EMPTY, LOCK, STONE and RAINBOW_WATER tiles; every other tile type
	/// returns false.
	/// </summary>
	bool CanSpawnPoint(BoardInfo boardInfo, int posX, int posY)
	{
		TileData tileData = boardInfo.GetTileData(posX, posY);
		if (
			tileData.type == TILE_TYPE.EMPTY || 
			tileData.type == TILE_TYPE.LOCK || 
			tileData.type == TILE_TYPE.STONE || 
			tileData.type == TILE_TYPE.RAINBOW_WATER
		)
		{
			return true;
		}
		
		return false;
	}

	public bool ContainSpawnList(int posX, int posY)
	{
		for (int i = 0; i < spawnCount; i++)
		{
			if (spawnList[i].posX == posX && spawnList[i].posY == posY)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds at most one entry per position, as a copy of defaultData marked isDefault, then resyncs
	/// spawnCount.
	/// </summary>
	public void AddDefaultSpawnData(int posX, int posY)
	{
		if (!ContainSpawnList(posX, posY))
		{
			SpawnData d = new SpawnData();
			this.defaultData.CopyTo(d);
			d.posX = posX;
			d.posY = posY;
			d.isDefault = true;
			spawnList.Add(d);
		}
		spawnCount = spawnList.Count;
	}

	/// <summary>
	/// Removes only the first entry found at that position, and breaks out before the shrinking
	/// list can shift the loop.
	/// </summary>
	public void RemoveSpawnData(int posX, int posY)
	{
		for (int i = 0; i < spawnCount; i++)
		{
			if (spawnList[i].posX == posX && spawnList[i].posY == posY)
			{
				SpawnData d = spawnList[i];
				spawnList.Remove(d);
				break;
			}
		}
		spawnCount = spawnList.Count;
	}
	public void RemoveSpawnData(SpawnData data)
	{
		if (spawnList.Contains(data))
		{
			spawnList.Remove(data);
		}
		spawnCount = spawnList.Count;
	}
	/// <summary>
	/// Entries marked isDefault are treated as placeholders: their position is matched, but
	/// defaultData is returned. Only the first match at a position is considered.
	/// </summary>
	public SpawnData GetSpawnData(int posX, int posY)
	{
		SpawnData d = defaultData;
		for (int i = 0; i < spawnCount; i++)
		{
			if (spawnList[i].posX == posX && spawnList[i].posY == posY)
			{
				if (!spawnList[i].isDefault)
				{
					d = spawnList[i];
				}
				break;
			}
		}
		return d;
	}
}

/// <summary>
/// The parameterless constructor gives XML deserialization empty board, win and spawn objects to
/// fill. Its lists start empty.
/// </summary>
[Serializable]
public class StageInfo {
	[XmlAttribute]
	public string stageName;
	[XmlAttribute]
	public int stageNum;
	[XmlElement]
	public BoardInfo boardInfo;
	[XmlElement]
	public WinInfo winInfo;
	[XmlElement]
	public SpawnInfo spawnInfo;
	[XmlElement("CharacterCondList")]
	public List<CharaCondition> characterConds = new List<CharaCondition>();

	[XmlElement("InGameItemList")]
	public List<string> useInGameItems = new List<string>();
	[XmlElement("StartItemList")]
	public List<string> useStartItems = new List<string>();

	
	public StageInfo()
	{
		boardInfo = new BoardInfo();
		winInfo = new WinInfo();
		spawnInfo = new SpawnInfo();
	}

	/// <summary>
	/// Starts a stage with 30 NORMAL character conditions and the five default in-game and start
	/// item codes for indices 0 to 4.
	/// </summary>
	public StageInfo(BoardInfo boardInfo, WinInfo winInfo, SpawnInfo spawnInfo)
	{
		this.boardInfo = boardInfo;
		this.winInfo = winInfo;
		this.spawnInfo = spawnInfo;

		for (int i = 0; i < 30; ++i)
		{
			characterConds.Add(CharaCondition.NORMAL);
		}

		for(int i = 0; i< 5;++i )
		{
			useInGameItems.Add(GetDefualtInGameItemCode(i));
		}
		for(int i = 0; i< 5;++i )
		{
			useStartItems.Add(StageInfo.GetDefualtStartItemCode(i));
		}
	}

	/// <summary>
	/// Copies into info's existing board, win and spawn objects. Exactly 30 character conditions
	/// are copied, so a source with fewer throws; ResetCharacterConditions pads a list up to 30.
	/// </summary>
	public void CopyTo(StageInfo info)
	{
		info.stageNum = this.stageNum;
		info.stageName = this.stageName;

		boardInfo.CopyTo(info.boardInfo);
		winInfo.CopyTo(info.winInfo);
		spawnInfo.CopyTo(info.spawnInfo);

		info.characterConds.Clear();
		for (int i = 0; i < 30; ++i)
		{
			info.characterConds.Add(characterConds[i]);
		}

		info.useInGameItems.Clear();
		for (int i = 0; i < useInGameItems.Count; ++i)
		{
			info.useInGameItems.Add(useInGameItems[i]);
		}
		
		info.useStartItems.Clear();
		for (int i = 0; i < useStartItems.Count; ++i)
		{
			info.useStartItems.Add(useStartItems[i]);
		}
	}

	/// <summary>
	/// Walks the list backwards so removing an entry does not skip the next one. Spawn points on
	/// EMPTY, PASS_EMPTY or either portal tile are dropped.
	/// </summary>
	public void RecheckSpawnList()
	{
		for (int i = spawnInfo.spawnCount - 1; i >= 0; i--)
		{
			int x = spawnInfo.spawnList[i].posX;
			int y = spawnInfo.spawnList[i].posY;
			TileData tile = boardInfo.GetTileData(x, y);
			if (tile.type == TILE_TYPE.EMPTY ||
			    tile.type == TILE_TYPE.PASS_EMPTY ||
			    tile.type == TILE_TYPE.POTAL_A ||
			    tile.type == TILE_TYPE.POTAL_B)
			{
				spawnInfo.RemoveSpawnData(spawnInfo.spawnList[i]);
			}
		}
	}

	public void ResetCharacterConditions()
	{
		for (int i = characterConds.Count; i < 30; i++)
		{
			characterConds.Add(CharaCondition.NORMAL);
		}
	}

	public void ResetUseItems()
	{
		useInGameItems.Clear();
		useStartItems.Clear();
	}

	/// <summary>
	/// Resizes breakSpecials to GoalSpecial.MAX, keeping old values by index and filling new slots
	/// with 0. For example, with MAX 5, an old array [a,b,c] becomes [a,b,c,0,0]; a longer array is
	/// cut to MAX.
	/// </summary>
	public void ReSetWinInfos()
	{
		int[] temp = new int[winInfo.breakSpecials.Length];

		winInfo.breakSpecials.CopyTo(temp, 0);

		if( winInfo.breakSpecials.Length != (int)WinInfo.GoalSpecial.MAX)
		{
			winInfo.breakSpecials = new int[(int)WinInfo.GoalSpecial.MAX];
		}

		for(int i =0; i < (int)WinInfo.GoalSpecial.MAX ; ++ i)
		{
			if( temp.Length > i )
			{
				winInfo.breakSpecials[i] = temp[i];
			}
			else
			{
				winInfo.breakSpecials[i] = 0;
			}
		}

	}

	/// <summary>
	/// Any index outside 0 to 4 returns I_AddMove.
	/// </summary>
	public static string GetDefualtInGameItemCode(int index)
	{
		switch(index)
		{
		case 0:
			return ItemCode.I_AddMove;
		case 1:
			return ItemCode.I_SwitchBlock;
		case 2:
			return ItemCode.I_RemoveBlock;
		case 3:
			return ItemCode.I_Topping;
		case 4:
			return ItemCode.I_Shuffle_Block;
		default:
			return ItemCode.I_AddMove;
		}
			
	}

	/// <summary>
	/// Any index outside 0 to 4 returns S_Cross.
	/// </summary>
	public static string GetDefualtStartItemCode(int index)
	{
		switch(index)
		{
		case 0:
			return ItemCode.S_AddMove_3;
		case 1:
			return ItemCode.S_Ring;
		case 2:
			return ItemCode.S_Cross;
		case 3:
			return ItemCode.S_RingCross;
		case 4:
			return ItemCode.S_RainBowCandy;
		default:
			return ItemCode.S_Cross;
		}
		
	}
}

/// <summary>
/// Root element of the XML that SaveXMLData writes and LoadXMLData reads.
/// </summary>
[XmlRoot("StageList")]
[Serializable]
public class StageList
{
	[XmlAttribute]
	public int stageVer = 0;
	[XmlElement("Stages")]
	public List<StageInfo> datas = new List<StageInfo>();
}

public class ServerStageData
{
	public int stageNum;
	public List<int> scores;
	public List<string> startItems;
	public List<string> inGameItems;
}

/// <summary>
/// Flattens the stage list into the JSON form written by MakeJsonTextFile. MakeData must run first,
/// or the last built (or empty) list is written.
/// </summary>
public class ServerStagesList
{
	
	private List<ServerStageData> datas = new List<ServerStageData>();
	public ServerStagesList()
	{
		
	}
	
	/// <summary>
	/// For each stage, records its number, the three star score targets in order 1, 2, 3, and
	/// copies of its start and in-game item lists.
	/// </summary>
	public void MakeData(StageList list)
	{
		datas.Clear();
		
		for(int i = 0; i < list.datas.Count; ++i )
		{
			StageInfo data = list.datas[i];
			ServerStageData ssdata = new ServerStageData();
			ssdata.stageNum = data.stageNum;
			ssdata.scores = new List<int>();
			ssdata.scores.Add(data.winInfo.scoreStar1);
			ssdata.scores.Add(data.winInfo.scoreStar2);
			ssdata.scores.Add(data.winInfo.scoreStar3);
			ssdata.startItems = new List<string>(data.useStartItems);
			ssdata.inGameItems = new List<string> (data.useInGameItems);
			datas.Add(ssdata);
			
		}
	}
	
	public void MakeJsonTextFile(string path)
	{	
		string JsonString = JsonFx.Json.JsonWriter.Serialize(datas);
		
		// FileMode.Create replaces any existing file at path.
		StreamWriter writer = new StreamWriter (new FileStream (path, FileMode.Create));
				
		writer.Write(JsonString);
		
		writer.Close ();
	}
}

/// <summary>
/// The single instance is set in Awake, so access before that logs an error and returns null.
/// </summary>
public class StagesData : MonoBehaviour
{
	static private StagesData _instance = null;
	public static StagesData instance
	{
		get
		{
			if (_instance == null)
			{
				Debug.LogError("StagesData is not instantiate");
			}
			return _instance;
		}
	}


	public StageList stageList = new StageList();
	public ServerStagesList serverList = new ServerStagesList();
	void Awake()
	{
		_instance = this;
	}
	/// <summary>
	/// Clears the target's stages first, then adds a fresh copy of every stage, so the two
	/// components share no StageInfo objects.
	/// </summary>
	public void CopyTo(StagesData data)
	{
		data.Clear();
		for (int i = 0; i < GetMaxStage(); i++)
		{
			StageInfo b = GetStage(i);
			StageInfo o = new StageInfo();
			b.CopyTo(o);
			data.AddStage(o);
		}
	}
	public int GetMaxStage()
	{
		return stageList.datas.Count;
	}
	/// <summary>
	/// Indexes the list by position, not by the stageNum field; the two agree only after
	/// ResetStateNumber or SwapStage.
	/// </summary>
	public StageInfo GetStage(int stageNum)
	{
		return stageList.datas[stageNum];
	}
	public void Clear()
	{
		stageList.datas.Clear();
	}
	public void AddStage(StageInfo item)
	{
		stageList.datas.Add(item);
	}
	public void DeleteStage(StageInfo item)
	{
		stageList.datas.Remove(item);

	}
	/// <summary>
	/// Swaps the two entries, then rewrites each stageNum to its new index so numbers follow
	/// positions.
	/// </summary>
	public void SwapStage(int stageNum1, int stageNum2)
	{
		StageInfo s = stageList.datas[stageNum1];
		stageList.datas[stageNum1] = stageList.datas[stageNum2];
		stageList.datas[stageNum2] = s;
		stageList.datas[stageNum1].stageNum = stageNum1;
		stageList.datas[stageNum2].stageNum = stageNum2;
	}

	public string GetXMLData()
	{
		string xmlFilename = XMLSupport.SerializeXml(stageList);
		
		return xmlFilename;
	}
	/// <summary>
	/// Replaces the whole stage list with the one deserialized from xmlData.
	/// </summary>
	public void LoadStage(string xmlData)
	{
		stageList = XMLSupport.DeserializeXml<StageList>(xmlData);
	}
	public void SaveXMLData()
	{
		string xmlFilename = XMLSupport.SerializeXml(stageList);

		XMLSupport.CreateXML("/StageData/stage.xml", xmlFilename);

		
	}
	
	public void LoadXMLData()
	{		
		string xmlFilename = XMLSupport.LoadXML("/StageData/stage.xml");
		
		stageList = XMLSupport.DeserializeXml<StageList>(xmlFilename);
	}

	public void MakeScoreData (string path)
	{

	}
	/// <summary>
	/// Builds the server list from the current stages, then writes it as JSON to path; the order
	/// matters, since writing reads the built list.
	/// </summary>
	public void MakeServerData (string path)
	{
		serverList.MakeData (stageList);

		serverList.MakeJsonTextFile (path);
	}
	/// <summary>
	/// Sets each stage's number to its list index, for example after a stage has been deleted or
	/// moved.
	/// </summary>
	public void ResetStateNumber()
	{
		for (int i = 0; i < stageList.datas.Count; i++)
		{
			stageList.datas[i].stageNum = i;
		}
	}
}
