/*
 * Loads per-costume skill tables from rows of server data and answers skill rolls from them.
 * LoadDatas must run first: it creates a table for each of five costume ids and every skill kind,
 * then turns each row's pipe-separated percents into running totals. Each Get method converts the
 * character state to a happy level with ConvertSkillHappyState, then walks those totals and
 * returns the outcome of the first threshold the rolled percent does not exceed. A single shared
 * instance is reached through the lazily created instance property.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillData {
	static private SkillData _instance = null;

	/// <summary>
	/// Each array has one table per costume id 0 to 4; a table maps a happy level 0 to 3 to
	/// ascending threshold totals. The elements stay null until LoadDatas runs.
	/// </summary>
	public Dictionary<int, List<Xint>>[] dicCreatePower = new Dictionary<int, List<Xint>>[5];
	public Dictionary<int, List<Xint>>[] dicBreakBlock = new Dictionary<int, List<Xint>>[5];
	public Dictionary<int, List<Xint>>[] dicBreakPower = new Dictionary<int, List<Xint>>[5];
	public Dictionary<int, List<Xint>>[] dicRemoveObstacle = new Dictionary<int, List<Xint>>[5];
	public Dictionary<int, List<Xint>>[] dicChangeColor = new Dictionary<int, List<Xint>> [5];
	public Dictionary<int, List<Xint>>[] dicGetGoldBlock = new Dictionary<int, List<Xint>>[5];



	public SkillData()
	{
	}

	public static SkillData instance{
		get{ 
			if (_instance == null)
			{
				_instance = new SkillData();
			}
			return _instance;
		}
	}



	/// <summary>
	/// Rebuilds every table from scratch, so calling it again discards everything loaded before.
	/// </summary>
	public void LoadDatas(List<object> dataList)
	{
		for(int i =0; i < 5 ; ++i)
		{
			dicCreatePower[i]= new Dictionary<int, List<Xint>>();
			dicBreakBlock[i]= new Dictionary<int, List<Xint>>();
			dicBreakPower[i]= new Dictionary<int, List<Xint>>();
			dicRemoveObstacle[i]= new Dictionary<int, List<Xint>>();
			dicChangeColor[i]= new Dictionary<int, List<Xint>>();
			dicGetGoldBlock[i]= new Dictionary<int, List<Xint>>();
		}

		// Each row holds the skill name at index 1, the costume id (stored as a long) at index 2,
		// the state name at index 3 and the percent list at index 4. Index 0 is not read.
		foreach(List<object> subData in dataList)
		{
			string skillName =(string) subData[1];
			int costumeId = (int)((long) subData[2]);
			string state = (string)subData[3];
			int happyLevel =0;
			// Any state text other than the four names listed keeps happyLevel at 0, the same as
			// Gloomy.
			if(state.Equals("Gloomy") ) happyLevel =0;
			else  if(state.Equals("Normal") ) happyLevel =1;
			else  if(state.Equals("Happy") ) happyLevel =2;
			else  if(state.Equals("Happy_Max") ) happyLevel =3;


			// Percents become running totals. For example, "30|40|30" yields 30, 70, 100, so a
			// roll of 50 passes the first threshold and stops at the second.
			string percentList = (string)subData[4];
			string[] percentValues = percentList.Split('|');
			List<Xint> xInts = new List<Xint>();
			int sum =0;
			foreach(string percent in percentValues)
			{
				sum += int.Parse(percent);
				xInts.Add(sum);
			}


		

			// A skill name that matches no CharaSkillKind listed here drops the row.
			// Dictionary.Add throws if the same skill, costume and state appear twice.
			if(skillName.Equals(CharaSkillKind.CreatePowerBlock.ToString()))
			{

				// costumeId indexes a five-element array, so a value outside 0 to 4 throws.
				dicCreatePower[costumeId].Add(happyLevel,xInts);
			}
			else if(skillName.Equals(CharaSkillKind.BreakNormalBlock.ToString()))
			{
				dicBreakBlock[costumeId].Add(happyLevel,xInts);
			}
			else if(skillName.Equals(CharaSkillKind.BreakPowerBlock.ToString()))
			{

				dicBreakPower[costumeId].Add(happyLevel,xInts);
			}
			else if(skillName.Equals(CharaSkillKind.RemoveObstacle.ToString()))
			{
				
			
				dicRemoveObstacle[costumeId].Add(happyLevel,xInts);
			}
			else if(skillName.Equals(CharaSkillKind.ChangeColor.ToString()))
			{
			
				
				dicChangeColor[costumeId].Add(happyLevel,xInts);
			}
			else if(skillName.Equals(CharaSkillKind.GetGoldBlock.ToString()))
			{
				
				
				dicGetGoldBlock[costumeId].Add(happyLevel,xInts);
			}

		}
	}
	/// <summary>
	/// With thresholds 40, 70, 90, 100, a percent of 75 fails 40 and 70 and meets 90, returning
	/// RAINBOW. A table with fewer than four totals throws once the roll passes its last entry.
	/// </summary>
	public BLOCK_TYPE GetCreatePowerType(int costumeId ,Character.State state, int percent)
	{
		int happyLevel =ConvertSkillHappyState(state);
		if(percent <=dicCreatePower[costumeId][happyLevel][0] ) return BLOCK_TYPE.CIRCLE;
		else if(percent <=dicCreatePower[costumeId][happyLevel][1] ) return BLOCK_TYPE.CROSS;
		else if(percent <=dicCreatePower[costumeId][happyLevel][2] ) return BLOCK_TYPE.RAINBOW;
		else if(percent <=dicCreatePower[costumeId][happyLevel][3] ) return BLOCK_TYPE.QUESTION;
		// Reached only when percent exceeds every threshold; it then falls back to the same result
		// as the first band.
		return BLOCK_TYPE.CIRCLE;
	}
	
	/// <summary>
	/// Returns 1 to 3 by the first band the roll fits. A roll above the third total returns 0.
	/// </summary>
	public int GetBreakBlockCount(int costumeId ,Character.State state, int percent)
	{
		int happyLevel =ConvertSkillHappyState(state);
		if(percent <=dicBreakBlock[costumeId][happyLevel][0] ) return 1;
		else if(percent <=dicBreakBlock[costumeId][happyLevel][1] ) return 2;
		else if(percent <=dicBreakBlock[costumeId][happyLevel][2] ) return 3;
		return 0;
	}
	
	/// <summary>
	/// Same band walk as GetCreatePowerType, but it reads the break-power table.
	/// </summary>
	public BLOCK_TYPE GetBreakPowerType(int costumeId ,Character.State state, int percent)
	{
		int happyLevel =ConvertSkillHappyState(state);
		if(percent <=dicBreakPower[costumeId][happyLevel][0] ) return BLOCK_TYPE.CIRCLE;
		else if(percent <=dicBreakPower[costumeId][happyLevel][1] ) return BLOCK_TYPE.CROSS;
		else if(percent <=dicBreakPower[costumeId][happyLevel][2] ) return BLOCK_TYPE.RAINBOW;
		else if(percent <=dicBreakPower[costumeId][happyLevel][3] ) return BLOCK_TYPE.QUESTION;
		return BLOCK_TYPE.CIRCLE;
	}
	
	/// <summary>
	/// Uses five bands mapped in order to BOMB, STONE, JELLY, LOCK and ROTTEN, so its table needs
	/// five totals once rolls reach the last band.
	/// </summary>
	public OBSTACLE_TYPE GetRemoveObstacleType(int costumeId ,Character.State state, int percent)
	{
		int happyLevel =ConvertSkillHappyState(state);
		if(percent <=dicRemoveObstacle[costumeId][happyLevel][0] ) return OBSTACLE_TYPE.BOMB;
		else if(percent <=dicRemoveObstacle[costumeId][happyLevel][1]) return OBSTACLE_TYPE.STONE;
		else if(percent <=dicRemoveObstacle[costumeId][happyLevel][2] ) return OBSTACLE_TYPE.JELLY;
		else if(percent <=dicRemoveObstacle[costumeId][happyLevel][3] ) return OBSTACLE_TYPE.LOCK;
		else if(percent <=dicRemoveObstacle[costumeId][happyLevel][4] ) return OBSTACLE_TYPE.ROTTEN;
		return OBSTACLE_TYPE.BOMB;
	}
	
	/// <summary>
	/// Same three-band count rule as GetBreakBlockCount, read from the change-colour table.
	/// </summary>
	public int GetChangeColorCount(int costumeId ,Character.State state, int percent)
	{
		int happyLevel =ConvertSkillHappyState(state);
		if(percent <=dicChangeColor[costumeId][happyLevel][0] ) return 1;
		else if(percent <=dicChangeColor[costumeId][happyLevel][1] ) return 2;
		else if(percent <=dicChangeColor[costumeId][happyLevel][2] ) return 3;
		return 0;
	}
	/// <summary>
	/// Same three-band count rule, read from the gold-block table.
	/// </summary>
	public int GetGoldBlockCount(int costumeId ,Character.State state, int percent)
	{
		int happyLevel =ConvertSkillHappyState(state);
		if(percent <=dicGetGoldBlock[costumeId][happyLevel][0] ) return 1;
		else if(percent <=dicGetGoldBlock[costumeId][happyLevel][1] ) return 2;
		else if(percent <=dicGetGoldBlock[costumeId][happyLevel][2] ) return 3;
		return 0;
	}



	/// <summary>
	/// Relies on the enum order of Character.State: every state below Normal maps to 0. A state
	/// above HappyMax, or one that matches none of the tests, also falls through to 0.
	/// </summary>
	public int ConvertSkillHappyState(Character.State state)
	{
		int happyLevel =0;
		
		if(state < Character.State.Normal) happyLevel =0;
		else if (state == Character.State.Normal) happyLevel =1;
		else if (state == Character.State.Happy) happyLevel =2;
		else if (state == Character.State.HappyMax) happyLevel =3;
		return happyLevel;
		
	}

	/// <summary>
	/// Logs every loaded threshold for each of the five costumes, grouped by skill and happy level.
	/// It needs LoadDatas to have run, or the null tables throw.
	/// </summary>
	private void DebugPrints()
	{
		for(int i=0; i < 5 ; ++i)
		{
			
			
			Debug.Log("Costume Count :"+i);
			
			Debug.Log("Break Block");
			foreach(int key in dicBreakBlock[i].Keys)
			{
				Debug.Log("Happy Level : "+key);
				
				foreach(int value in dicBreakBlock[i][key])
				{
					Debug.Log(value);
				}
				
			}
			Debug.Log("Create Power Block");
			foreach(int key in dicCreatePower[i].Keys)
			{
				Debug.Log("Happy Level : "+key);
				
				foreach(int value in dicCreatePower[i][key])
				{
					Debug.Log(value);
				}
			}
			Debug.Log("Break Power Block");
			foreach(int key in dicBreakPower[i].Keys)
			{
				Debug.Log("Happy Level : "+key);
				
				foreach(int value in dicBreakPower[i][key])
				{
					Debug.Log(value);
				}
				
			}
			Debug.Log("Change Color");
			
			foreach(int key in dicChangeColor[i].Keys)
			{
				Debug.Log("Happy Level : "+key);
				
				foreach(int value in dicChangeColor[i][key])
				{
					Debug.Log(value);
				}
				
			}

			
			
			Debug.Log("Get Gold Block");
			
			foreach(int key in dicGetGoldBlock[i].Keys)
			{
				Debug.Log("Happy Level : "+key);
				
				foreach(int value in dicGetGoldBlock[i][key])
				{
					Debug.Log(value);
				}
				
			}
			
			
			Debug.Log("Remove Obstacle ");
			foreach(int key in dicRemoveObstacle[i].Keys)
			{
				Debug.Log("Happy Level : "+key);
				
				foreach(int value in dicRemoveObstacle[i][key])
				{
					Debug.Log(value);
				}
				
			}
			
			
		}
	}
	
	
}
