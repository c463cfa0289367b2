using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Small shared helpers: object creation, NGUI screen sizes and positions, and text and number
/// formats.
/// </summary>
public static class Util
{
	// The UI root keeps this height fixed (the episode height of the world map); the width follows
	// the screen's aspect.
	const float NGUI_HEIGHT = Consts.EPISODE_HEIGHT;

	/// <summary>
	/// Groups thousands with commas: 1234567 gives "1,234,567".
	/// </summary>
	public static string GetCommaScore(int score)
	{
		return score.ToString("#,##0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A clone of prefab under parent (none when parent is null), keeping the prefab's local
	/// position, rotation and scale. The clone keeps Unity's "(Clone)" name.
	/// </summary>
	public static GameObject CreateGameObject(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = prefab.transform.localPosition;
			t.localRotation = prefab.transform.localRotation;
			t.localScale = prefab.transform.localScale;
			go.layer = parent.layer;
		}
		return go;
	}

	public static GameObject CreateGameObject(GameObject parent, string resourcePath, string name)
	{
		GameObject go = CreateGameObject(parent, (GameObject)Resources.Load(resourcePath, typeof(GameObject)));
		go.name = name;
		return go;
	}

	public static void DontDestroyObject(GameObject go)
	{
		UnityEngine.Object.DontDestroyOnLoad(go);
	}

	/// <summary>
	/// Names longer than maxLen are cut to maxLen characters and end in "..."; a missing name gives
	/// an empty string.
	/// </summary>
	public static string GetShortName(string nickname, int maxLen)
	{
		if (string.IsNullOrEmpty(nickname))
			return string.Empty;
		if (nickname.Length <= maxLen)
			return nickname;
		return nickname.Substring(0, maxLen) + "...";
	}

	/// <summary>
	/// The UI root's scale (2 / its height, as NGUI sets it), for effects made in world units.
	/// </summary>
	public static float GetConvertUIToWorldScale()
	{
		return 2f / NGUI_HEIGHT;
	}

	/// <summary>
	/// A screen position in UI root units, measured from the screen's centre.
	/// </summary>
	public static Vector2 ConvertScreenToNGUIPos(Vector2 screenPos)
	{
		float scale = NGUI_HEIGHT / Screen.height;
		return new Vector2((screenPos.x - Screen.width * 0.5f) * scale, (screenPos.y - Screen.height * 0.5f) * scale);
	}

	public static float NGUIWidth()
	{
		return Screen.width * NGUI_HEIGHT / Screen.height;
	}

	public static float NGUIHeight()
	{
		return NGUI_HEIGHT;
	}

	/// <summary>
	/// Only the iOS version is asked for; elsewhere it is unknown (-1).
	/// </summary>
	public static float GetOsVersion()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
			return -1f;
		Version v = Environment.OSVersion.Version;
		return v.Major + v.Minor / 10f;
	}

	// 3725 seconds are 1 hour, 2 minutes and 5 seconds.
	public static int getHourBySec(int sec)
	{
		return sec / 3600;
	}

	public static int getMinuteBySec(int sec)
	{
		return sec % 3600 / 60;
	}

	public static int getSecondBySec(int sec)
	{
		return sec % 60;
	}

	/// <summary>
	/// A shuffled copy of the list.
	/// </summary>
	public static List<T> Randomize<T>(List<T> list)
	{
		List<T> result = new List<T>(list);
		for (int i = result.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = result[i];
			result[i] = result[j];
			result[j] = tmp;
		}
		return result;
	}

	public static Dictionary<string, string> StringToDictionary(string text)
	{
		return StringToDictionary(text, new char[] { '|', ';' });
	}

	/// <summary>
	/// Reads "KEY:VALUE" fields split by the separators. A value keeps any further ':' ("PRICE:X:30"
	/// gives PRICE = "X:30"), a field with no ':' has an empty value, and a repeated key keeps the
	/// last value.
	/// </summary>
	public static Dictionary<string, string> StringToDictionary(string text, char[] separators)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		foreach (string field in text.Split(separators, StringSplitOptions.RemoveEmptyEntries))
		{
			int colon = field.IndexOf(':');
			if (colon < 0)
				dic[field] = string.Empty;
			else
				dic[field.Substring(0, colon)] = field.Substring(colon + 1);
		}
		return dic;
	}

	/// <summary>
	/// False for a null dictionary as well as for a missing key.
	/// </summary>
	public static bool ContainsKey(Dictionary<string, string> dic, string key)
	{
		return dic != null && dic.ContainsKey(key);
	}

	/// <summary>
	/// 0 when the text is not a whole number.
	/// </summary>
	public static int GetInt(string text)
	{
		int value;
		int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		return value;
	}
}
