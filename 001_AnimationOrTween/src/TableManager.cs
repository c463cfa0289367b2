/*
 * Loads JSON data tables and localized text tables into data singletons and static dictionaries.
 * loadTables asks ResourceManager to load each table asset, with onCompleteLoadTableAsset as the
 * callback. That callback parses the JSON object, takes its "data" list and passes it to the
 * singleton that matches the asset name. loadTextTables clears textDatas and loads each text
 * asset; every callback adds its rows for the current language, so all files share one dictionary
 * and the file whose callback runs first keeps a shared key. loadTitleText instead reads one title
 * table synchronously from Resources.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;
using GameSettingDefine;		// Skill 에서 사용함

public class  TableManager {

    /// <summary>
    /// Each name must match a branch in onCompleteLoadTableAsset exactly, or its rows are parsed
    /// and then dropped.
    /// </summary>
    private static string[] table_file_names = new string[] { "tabledata_skills"
						        ,"tabledata_score"
						        ,"tabledata_special"
						        ,"tabledata_level"
						        , "tabledata_tutorial_dialog"
						        , "tabledata_goals"};

	static string textTable_title_path = "dataTable/textdata_120_title";

	private static string[] textTable_file_names = new string[] { "textdata_100_common" 
		, "textdata_101_shop"
		, "textdata_102_gacha"
		, "textdata_103_tutorial"
		, "textdata_104_character"
		, "textdata_105_social"
		, "textdata_106_induction"
		, "textdata_107_system"
		, "textdata_108_linemsg"
		, "textdata_109_loadingtip"
	};

	public static Dictionary<int, string > commonTextDatas = new Dictionary<int, string>();

	public static Dictionary<int, string > textDatas = new Dictionary<int, string>();

	public static void loadTables()
	{
        var TableKey = new string[2] { "TABLE_KEY_PLACEHOLDER_1", "TABLE_KEY_PLACEHOLDER_2" };

        for (int i = 0; i < table_file_names.Length; ++i)
        {
            ResourceManager.instance.LoadTextResourceFromAsset(table_file_names[i], onCompleteLoadTableAsset);
        }
    }
    
	public static void onCompleteLoadTableAsset(string name, UnityEngine.Object loadObj)
	{
		TextAsset loadAsset = loadObj as TextAsset;

		byte[] buffer = System.Text.Encoding.UTF8.GetBytes(loadAsset.text);

		Dictionary<string, object> dataListJson = Json.Deserialize(loadAsset.text) as Dictionary<string, object>;

		// Every table file is expected to be a JSON object whose rows sit in a "data" array;
		// without it the file is logged and skipped.
		if(!dataListJson.ContainsKey("data"))
		{
			Debug.LogError("loadTables data missing " + name);
			return;
		}

		List<object> dataList = dataListJson["data"] as List<object>;

        // Dispatch is by asset name, so the callback order does not matter here.
        if (name.Equals("tabledata_skills"))            { SkillData.instance.LoadDatas(dataList); }
        else if (name.Equals("tabledata_score"))        { ScoreData.instance.LoadDatas(dataList); }
        else if (name.Equals("tabledata_special"))      { InGameSpecialData.instance.LoadDatas(dataList); }
        else if (name.Equals("tabledata_level"))        { LevelData.instance.LoadDatas(dataList); }
        else if( name.Equals( "tabledata_tutorial_dialog" ) )  
                                                               { TutorialMgr.instance.LoadTalkDialogData(dataList); }
        else if (name.Equals("tabledata_goals")){ GoalData.instance.LoadDatas(dataList);}
        else if (name.Equals("tabledata_store"))        { StoreDatas.instance.LoadDatas(dataList); }
    }


	public static void loadTitleText()
	{
		// Clears the shared dictionary, so calling this after loadTextTables discards those texts,
		// and the reverse is also true.
		textDatas.Clear();

		TextAsset loadAsset = (TextAsset)Resources.Load(textTable_title_path, typeof(UnityEngine.TextAsset));

		byte[] buffer = System.Text.Encoding.UTF8.GetBytes(loadAsset.text);

		Dictionary<string, object> dataListJson = Json.Deserialize(loadAsset.text) as Dictionary<string, object>;
		List<object> dataList = dataListJson["data"] as List<object>;

		load_textData(dataList, LanguageManager.setLang);

	}
	
	
	public static void loadTextTables()
	{
		textDatas.Clear();

		for (int i = 0; i < textTable_file_names.Length; ++i)
		{
			ResourceManager.instance.LoadTextResourceFromAsset(textTable_file_names[i], onCompleteLoadTextAsset);
		}
	}
	private static void onCompleteLoadTextAsset(string name, UnityEngine.Object loadObj)
	{
		TextAsset loadAsset = loadObj as TextAsset;
		
		byte[] buffer = System.Text.Encoding.UTF8.GetBytes(loadAsset.text);
		
		Dictionary<string, object> dataListJson = Json.Deserialize(loadAsset.text) as Dictionary<string, object>;
		 
		if (!dataListJson.ContainsKey ("data")) {
			
			Debug.LogError ("loadTables data missing " + name);
			return;
		}
		
		List<object> dataList = dataListJson ["data"] as List<object>;

		load_textData(dataList, LanguageManager.setLang);
	}
	
	/// <summary>
	/// Rows are arrays with the integer key in column 0 and one text column per language; the
	/// language picks the column (Korean 1, Japanese 2, English 3, Taiwan 4, Thailand 5), and any
	/// other language reads column 1.
	/// </summary>
	static void load_textData(List<object> dataList, LanguageManager.LANG lang)
	{
		int key = 0;
		
		int useLang = 1;
		
		if (lang == LanguageManager.LANG.KOREAN)
		{
			useLang = 1;
		}
		else if (lang == LanguageManager.LANG.JAPAN)
		{
			useLang = 2;
		}
		else if (lang == LanguageManager.LANG.ENGLISH)
		{
			useLang = 3;
		}
        else if (lang == LanguageManager.LANG.TAIWAN)
        {
            useLang = 4;
        }
        else if (lang == LanguageManager.LANG.THAILAND)
        {
            useLang = 5;
        }

		Debug.Log("Language load_textData " + useLang );

		foreach (List<object> row in dataList)
		{
			// An empty row ends the table; rows after it are ignored.
			if(row.Count == 0)
			{
				break;
			}
			
			// MiniJSON yields whole numbers as boxed long, and unboxing straight to int would
			// throw, so it unboxes to long first.
			key = (int)(long)row[0];
		
			string text = string.Empty;

			// For example, with English (column 3), the row [7, "a", "b"] has Count 3, so this
			// fails and "a" from column 1 is stored.
			if( useLang < row.Count)
			{
				text = (string)row[useLang];
			}
			else
			{
				// A row too short for the chosen language falls back to column 1 for that row only,
				// or stores an empty string if it has no text column.
				if( 1 < row.Count)
				{
					text = (string)row[1];
				}
			}
			// When a key appears again, in this file or another, the first text is kept.
			if( textDatas.ContainsKey(key) == false)
			{
				textDatas.Add( key, text);
			}
		}
	}
	
	
	public static string GetTextData( int code)
	{
		string outText = string.Empty;
		
		// On a miss TryGetValue sets outText to null, so the check below turns unknown codes into
		// an empty string.
		textDatas.TryGetValue( code, out outText);
		if( outText == null)
		{
			outText = string.Empty;
		}
		
		return outText;
		
	}


	/// <summary>
	/// Only three languages are mapped here; a row too short for the chosen column stores an empty
	/// string, and a repeated key makes Add throw.
	/// </summary>
	private static void load_commontextData(List<object> dataList, LanguageManager.LANG lang)
	{
		commonTextDatas.Clear();

		int key = 0;
		
		int useLang = 1;
		
		if (lang == LanguageManager.LANG.KOREAN)
		{
			useLang = 1;
		}
		else if (lang == LanguageManager.LANG.JAPAN)
		{
			useLang = 2;
		}
		else if (lang == LanguageManager.LANG.ENGLISH)
		{
			useLang = 3;
		}
		
		foreach (List<object> row in dataList)
		{
			if(row.Count == 0)
			{
				break;
			}
			
			key = (int)(long)row[0];
			
			string text = string.Empty;
			
			if( useLang < row.Count)
			{
				text = (string)row[useLang];
			}
			
			commonTextDatas.Add( key, text);
		}
	}
	
	
	public static string GetCommonTextData( int code)
	{
		string outText = string.Empty;
		
		// Unlike GetTextData, an unknown code returns null here.
		commonTextDatas.TryGetValue( code, out outText);

		return outText;
		
	}

	private static void load_testFriendData(List<object> dataList)
	{
		GameData.appFriends.Clear();


		foreach (List<object> row in dataList)
		{
			if(row.Count == 0)
			{
				break;
			}
			
			lormevex.GameUser gameUser = new lormevex.GameUser();

			// Column 0 is skipped; columns 1 to 3 hold the user ID, nickname and image URL, and
			// the ID becomes the dictionary key.
			int idx = 1;
			gameUser.userID = (string)row[idx++];
			gameUser.nickname = (string)row[idx++];
			gameUser.image_url = (string)row[idx++];

			GameData.appFriends.Add(gameUser.userID, gameUser);
		}
	}

	private static void load_testStageOnFriendData(List<object> dataList)
	{
		GameData.stageOnDic.Clear();
		
		foreach (List<object> row in dataList)
		{
			if(row.Count == 0)
			{
				break;
			}
			
			StageOnData stageOnData = new StageOnData();
			
			int idx = 1;
			int stageNum = (int)(long)row[idx++];
			string uidString = (string)row[idx++];
			// The user ID column is pipe-separated, so "a|b" adds two IDs to that stage.
			string[] uidStrings = uidString.Split('|');
			foreach (string s in uidStrings)
			{
				stageOnData.userIDs.Add(s);
			}
			
			// A repeated stage number makes Add throw.
			GameData.stageOnDic.Add(stageNum, stageOnData);
		}
	}
}
