using System;
using System.IO;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

// From launch to the world map, started as the host starts (scene Init, the game server stand-in
// in-process on a free loopback port) and fed the player's input lines.
[Collection("Engine")]
public class LaunchTests : ProgramRun
{
	void Launch()
	{
		Play.Launch(data);
	}

	static string Feed(params string[] input)
	{
		return Play.Feed(input);
	}

	static void AssertWorldMap(string screen)
	{
		Assert.StartsWith("scene StageSelect", screen);
		Assert.Matches("lblHeart \"[0-9,]+\"", screen);
		Assert.Matches("lblGold \"[0-9,]+\"", screen);
		Assert.Matches("Stage_01\n +imgPoint \\[WorldMap_Select\\]\n +lblStageNumber \"1\"", screen);
		Assert.Matches("Stage_02\n +imgPoint \\[WorldMap_Lock\\]", screen);
	}

	[Fact]
	public void GuestReachesTheWorldMap()
	{
		Launch();
		Assert.Contains("popupLangSetting", Feed("wait 5", "dump"));

		AssertWorldMap(Feed("click btnBack", "wait 3", "click btnStartWorld", "wait 8", "dump"));
		Assert.True(GameData.guestLogin);
	}

	[Fact]
	public void LineUserReachesTheWorldMap()
	{
		Environment.SetEnvironmentVariable("LINE_USER", "U0a1b2c3d");
		Launch();
		Feed("wait 5", "click btnBack", "wait 3");

		// A first LINE sign-in is told so once.
		Assert.Contains("lblTitle \"LINE login\"", Feed("dump"));
		AssertWorldMap(Feed("click btnOk", "click btnStartWorld", "wait 8", "dump"));
		Assert.False(GameData.guestLogin);
		Assert.Equal("U0a1b2c3d", GameData.localUser.userID);
	}

	[Fact]
	public void FirstRunLanguageChoiceIsKept()
	{
		Launch();
		Feed("wait 5", "click chkJapan", "wait 1");
		Assert.Contains("lblText \"言語設定を変えました。\\nゲームを再起動します。\"", Feed("dump"));

		// Yes restarts the game in Japanese: the title's quit question (Esc) is asked in it.
		string title = Feed("click btnYes", "wait 8", "key escape", "dump");
		Assert.Contains("btnStartWorld", title);
		Assert.Contains("lblText \"ゲームを終了しますか？\"", title);

		Launch();
		string second = Feed("wait 6", "key escape", "dump");
		Assert.DoesNotContain("popupLangSetting", second);
		Assert.Contains("lblText \"ゲームを終了しますか？\"", second);
	}
}
