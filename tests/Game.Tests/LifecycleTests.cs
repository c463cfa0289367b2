using System;
using System.IO;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

// Around the world map (a guest's social buttons, the lobby tutorial, restart
// after a server error, suspend and resume): started as the host starts and fed the player's input lines.
[Collection("Engine")]
public class LifecycleTests : ProgramRun
{
	// Starts the program with the guest's record (the test may change it first) and signs in up to the world map.
	UserRecord ToWorldMap(Action<UserRecord> seed = null)
	{
		Play.Launch(data);
		PlayResultData.Reset();
		GameData.playStageNumber = 0;
		UserRecord me = Launcher.Server.NewUser("guest");
		if (seed != null) seed(me);
		Launcher.Server.Users.Add(me.userId, me);
		Play.ToWorldMap();
		return me;
	}

	[Fact]
	public void GuestSocialButtonsLeadToLineLogin()
	{
		ToWorldMap();
		foreach (string button in new[] { "btnAddFriend", "btnSendHeart" })
		{
			string waiting = Play.Feed("click " + button, "wait 1", "dump");
			Assert.Contains("    LoadingProgress\n", waiting);
			Assert.DoesNotContain("pnlFriend", waiting);
			Assert.DoesNotContain("pnlHeart", waiting);

			// Back from LINE's login screen the spinner goes.
			Assert.DoesNotContain("LoadingProgress", Play.Feed("pause", "resume", "wait 1", "dump"));
		}
	}

	[Fact]
	public void LobbyTutorialLeadsToTheLineup()
	{
		ToWorldMap(me =>
		{
			me.frontier = 4;
			for (int n = 1; n < 4; n++) me.stages[n] = new P_Stage { score = 1000, star = 2 };
		});
		string talk = Play.Feed("click Stage_04/btnStage", "wait 2", "dump");
		Assert.Matches("pnlTutorial\n +bubbleText\n +lblText \"Before a stage you can check its goal and your team.\"", talk);

		string touch = Play.Feed("click bubbleText/btnClick", "dump");
		Assert.Contains("lblText \"Tap here to change your team.\"", touch);
		Assert.Contains("imgTouch [tutorial_touch]", touch);

		// Touching the marker opens the lineup, where the tutorial goes on.
		string lineup = Play.Feed("click imgTouch", "wait 1", "dump");
		Assert.Contains("pnlCharacterSelect", lineup);
		Assert.Contains("lblText \"Tap a character to put it in your team.\"", lineup);
		Assert.Contains("lblText \"You can change your team at any time. Good luck!\"", Play.Feed("click imgTouch", "dump"));
		string after = Play.Feed("click bubbleText/btnClick", "wait 1", "dump");
		Assert.DoesNotContain("pnlTutorial", after);
		Assert.True(UIMgr.instance.IsTopView(UI_VIEW.CHARACTER_SELECT));
		Assert.False(TutorialMgr.instance.IsLobyStage());
	}

	[Fact]
	public void ServerErrorRestartsTheGame()
	{
		UserRecord me = ToWorldMap();
		// The session ends on the server (signed in elsewhere): the next request is refused with a restart.
		me.accessToken = "elsewhere";
		string error = Play.Feed("pause", "resume", "wait 2", "dump");
		Assert.Contains("lblText \"" + lormevex.ErrorMsgString.getErrStr(100).msg.Replace("\n", "\\n") + "\"", error);

		Assert.StartsWith("scene Title", Play.Feed("click btnOk", "wait 6", "dump"));
		Assert.NotEqual("elsewhere", me.accessToken);
		string map = Play.Feed("click btnStartWorld", "wait 8", "dump");
		Assert.StartsWith("scene StageSelect", map);
		Assert.Contains("lblRuby \"30\"", map);
	}

	[Fact]
	public void ResumeRefreshesRubyAndMusic()
	{
		UserRecord me = ToWorldMap();
		Play.Feed("click btnMenu", "click pnlSetting/btnBack", "wait 1");
		AudioSource click = GameObject.Find("snd_btn_click").GetComponent<AudioSource>();
		AudioSource music = GameObject.Find("bgm_loby").GetComponent<AudioSource>();
		Play.Feed("pause");
		Assert.False(click.isPlaying);

		// While away a purchase was credited: back in the game the balance is asked for again.
		me.paidRuby += 50;
		string back = Play.Feed("resume", "wait 2", "dump");
		Assert.Contains("lblRuby \"80\"", back);
		Assert.True(music.isPlaying);
	}

	// Stage 3, the jelly tutorial, opens with the jelly's block popup; once it is closed two swipes, with the
	// skills of the characters they feed, break its six jellies; clearing it plays its cut scene, which leaves
	// for the map at its clip's end.
	[Fact]
	public void CutSceneFollowsTheJellyTutorialStage()
	{
		ToWorldMap(me =>
		{
			me.frontier = 3;
			for (int n = 1; n < 3; n++) me.stages[n] = new P_Stage { score = 1000, star = 2 };
		});
		string start = Play.Feed("click Stage_03/btnStage", "wait 2", "click btnReady", "wait 1", "click btnStart", "wait 10", "dump");
		Assert.Contains("  1233431\n", start);
		Assert.Matches("popupBlockInfo\n +btnBack\n +goTitle\n +lblTitle \"Jelly\"\n +imgIcon \\[jelly_01\\]", start);
		Assert.Contains("pnlGameWin", Play.Feed("click popupBlockInfo/btnBack", "wait 1", "swipe 4 1 RIGHT", "wait 10", "swipe 4 0 RIGHT", "wait 40", "dump"));
		Play.Feed("click btnNext", "wait 2", "click btnClose", "wait 1");
		Assert.Equal("CutScene", Application.loadedLevelName);
		Assert.True(GameObject.Find("stages0").activeInHierarchy);
		Assert.StartsWith("scene StageSelect", Play.Feed("wait 8", "dump"));
		Assert.Equal(4, PlayerInfo.instance.currStage);
	}
}
