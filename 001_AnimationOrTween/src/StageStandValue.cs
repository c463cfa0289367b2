/*
 * Defines animation name string constants and a per-animation settings record that pairs a name
 * with playback speed, a Unity wrap mode and per-expression face pattern lists.
 */
using UnityEngine;

public class AniName {
	public const string BIG			= "big";
	public const string CLEAR		= "clear";
	public const string DANCE		= "dance";
	public const string EATTING		= "eatting";
	public const string FAT			= "fat";
	public const string GAMEOVER	= "gameover";
	public const string GLOOMY_MAX	= "gloomy_max";
	public const string GLOOMY_REACT = "gloomy_react";
	public const string GLOOMY_WALK	= "gloomy_walk";
	public const string GLOOMY_DOWN	= "gloomy_down";
	public const string HAPPY_MAX	= "happy_max";
	public const string HAPPY_REACT	= "happy_react";
	public const string HAPPY_WALK	= "happy_walk";
	public const string IDLE		= "idle";
	public const string KNOCKDOWN	= "knockdown";
	public const string RANDOM1		= "random1";
	public const string RANDOM2		= "random2";
	public const string REST		= "rest";
	public const string START		= "start";
	public const string WALK		= "walk";
}

public class AniData {
	public string aniName;
	public float speed;
	/// <summary>
	/// Unity WrapMode, which sets whether playback stops once, loops or ping-pongs.
	/// </summary>
	public WrapMode wrapMode;
	public System.Collections.Generic.Dictionary<int,System.Collections.Generic.List<int>>	dicFaceIds;	// 表情ごとの表情パターンNO

	/// <summary>
	/// Sets no fields, so the name and dictionary stay null, speed stays zero and wrapMode is
	/// WrapMode.Default.
	/// </summary>
	public AniData() {
	}
}
