using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

// The world map and its social jobs, played as a LINE user (U001) whose LINE friends are Ann (U100,
// plays the game) and Cid (U300, does not): started as the host starts, with the server stand-in's
// records of these users seeded first, and fed the player's input lines.
[Collection("Engine")]
public class SocialTests : ProgramRun
{
	const string Me = "U001", Ann = "U100", Cid = "U300";
	Server server;

	public SocialTests()
	{
		Directory.CreateDirectory(data);
		string friends = System.IO.Path.Combine(data, "friends.json");
		File.WriteAllText(friends, "[{\"mid\":\"U100\",\"displayName\":\"Ann\",\"pictureUrl\":\"\",\"playsGame\":true},"
			+ "{\"mid\":\"U300\",\"displayName\":\"Cid\",\"pictureUrl\":\"\",\"playsGame\":false}]");
		Environment.SetEnvironmentVariable("LINE_USER", Me);
		Environment.SetEnvironmentVariable("LINE_FRIENDS_FILE", friends);
	}

	// Starts the program with my record at stage 3 (stages 1 and 2 cleared) and Ann's at stage 2,
	// lets the test change them, and signs in up to the world map.
	UserRecord Start(Action<UserRecord, UserRecord> seed = null, int won = 0)
	{
		Play.Launch(data);
		PlayResultData.Reset();
		GameData.playStageNumber = 0;
		GameData.stagePassDic.Clear();
		server = Launcher.Server;
		UserRecord me = server.NewUser(Me), ann = server.NewUser(Ann);
		me.frontier = 3;
		me.stages[1] = new P_Stage { score = 9000, star = 3 };
		me.stages[2] = new P_Stage { score = 4000, star = 1 };
		ann.frontier = 2;
		ann.stages[1] = new P_Stage { score = 5000, star = 2 };
		if (seed != null) seed(me, ann);
		server.Users.Add(Me, me);
		server.Users.Add(Ann, ann);
		Play.Feed("wait 5", "click btnBack", "wait 3", "click btnOk");
		if (won > 0) Won(won);
		Play.Feed("click btnStartWorld", "wait 8");
		return me;
	}

	// I wait at the first gate, stage 15, with stages 1 to 15 cleared; Ann gave a ticket.
	static void AtTheGate(UserRecord me, UserRecord ann)
	{
		me.frontier = 15;
		for (int n = 1; n <= 15; n++) me.stages[n] = new P_Stage { score = 1000, star = 2 };
		me.episodes[15].friends = new[] { Ann };
	}

	// The world map is entered as after winning that stage for the first time (what GameMgr leaves of a win).
	static void Won(int stage)
	{
		GameData.playStageNumber = stage;
		PlayResultData.SetClearEvent(stage);
		PlayResultData.isFirstTimeClear = true;
	}

	static P_Mail Mail(int type, string reward, int amount, string sender = null)
	{
		P_Mail m = new P_Mail { type = type, text = "From a friend", expiredTime = 7200, reward = reward, amount = amount, options = new Dictionary<string, string>() };
		if (sender != null) m.options["SENDER"] = sender;
		return m;
	}

	[Fact]
	public void WorldMapShowsStageStatesAndTheMailCount()
	{
		Start((me, ann) =>
		{
			me.mail["G1"] = Mail(20, "GOLD", 500);
			me.mail["G2"] = Mail(0, "LIFE", 1, Ann);
		});
		string map = Play.Feed("dump");
		Assert.Matches("Stage_01\n +imgPoint \\[WorldMap_Clear\\]\n +imgStars0 \\[WorldMap_Star\\]\n +imgStars1 \\[WorldMap_Star\\]\n +imgStars2 \\[WorldMap_Star\\]", map);
		Assert.Matches("Stage_02\n +imgPoint \\[WorldMap_Clear\\]\n +imgStars0 \\[WorldMap_Star\\]\n +lblStageNumber", map);
		Assert.Matches("Stage_03\n +imgPoint \\[WorldMap_Select\\]", map);
		Assert.Matches("Stage_04\n +imgPoint \\[WorldMap_Lock\\]", map);
		Assert.Matches("goMailCount\n +lblMessageCount \"2\"", map);

		// Dragging the map up brings the later map sections in and lets the first go.
		string scrolled = Play.Feed("drag 0 -600", "wait 3", "drag 0 -900", "wait 3", "dump");
		Assert.Contains("World3 <WorldMap_03:map>", scrolled);
		Assert.DoesNotContain("World0 <", scrolled);
	}

	// Back from winning stage 3, the map shows it cleared, opens stage 4 and its Ready screen.
	[Fact]
	public void WonStageIsClearedAndTheNextOneOpens()
	{
		Start((me, ann) => { me.frontier = 4; me.stages[3] = new P_Stage { score = 3000, star = 2 }; }, won: 3);
		string map = Play.Feed("wait 4", "dump");
		Assert.Matches("Stage_03\n +imgPoint \\[WorldMap_Clear\\]\n +imgStars0 \\[WorldMap_Star\\]\n +imgStars1", map);
		Assert.Matches("Stage_04\n +imgPoint \\[WorldMap_Select\\]", map);
		Assert.Contains("lblStageNum \"4\"", map);
		Assert.False(PlayResultData.IsWorldMapEvent());
	}

	[Fact]
	public void FriendOnAStageGetsAHeartFromTheMap()
	{
		Start();
		string popup = Play.Feed("click Stage_02/pnlStageOnFriends/onFriends0/friend_01", "wait 1", "dump");
		Assert.Contains("lblNickname \"Ann\"", popup);
		Assert.Contains("lblStage \"2\"", popup);

		string confirm = Play.Feed("click btnSendHeart", "wait 1", "dump");
		Assert.Contains("lblMessage \"Send a heart to this friend?\"", confirm);
		Play.Feed("click btnYes", "wait 1");
		P_Mail sent = Assert.Single(server.Users[Ann].mail.Values);
		Assert.Equal(0, sent.type);
		Assert.Equal(Me, sent.options["SENDER"]);
	}

	[Fact]
	public void HeartPanelSendsAHeartAndShowsTheCooldown()
	{
		Start();
		string list = Play.Feed("click btnSendHeart", "wait 1", "dump");
		Assert.Contains("lblNick \"Ann\"", list);

		string after = Play.Feed("click btnSend", "wait 1", "click btnYes", "wait 1", "dump");
		Assert.Equal("LIFE", Assert.Single(server.Users[Ann].mail.Values).reward);
		Assert.Matches("lblLeftTime \"(1h|59m)\"", after);
	}

	// Ann's cooldown lives on the server: a second heart within it is refused and the refusal shown.
	[Fact]
	public void SecondHeartWithinTheCooldownIsRefused()
	{
		Start();
		LormevexServer.instance.SendSendMail(Ann, 0);
		Play.Feed("wait 1");
		LormevexServer.instance.SendSendMail(Ann, 0);
		string screen = Play.Feed("wait 1", "dump");
		Assert.Single(server.Users[Ann].mail);
		Assert.Contains("lblText \"" + lormevex.ErrorMsgString.getErrStr(750).msg + "\"", screen);
		Assert.True(GameData.GetSendHeartTime(Ann) > 3500);
	}

	[Fact]
	public void MailboxAcceptsAllAndShowsTheRewards()
	{
		UserRecord me = Start((m, ann) => m.mail["G1"] = Mail(20, "GOLD", 500));
		int gold = me.gold;
		string box = Play.Feed("click btnMessage", "wait 1", "dump");
		Assert.Contains("lblDesc \"From a friend\"", box);

		string got = Play.Feed("click btnReceiveAll", "wait 1", "dump");
		Assert.Contains("lblDesc \"+500\"", got);
		Assert.Equal(gold + 500, me.gold);
		Assert.Empty(me.mail);
	}

	// A mail's reward is given once: accepting it again finds no such mail and the refusal is shown.
	[Fact]
	public void MailRewardIsGivenOnceAndAnUnknownMailRefused()
	{
		UserRecord me = Start((m, ann) => m.mail["G1"] = Mail(20, "GOLD", 500));
		int gold = me.gold;
		LormevexServer.instance.SendAcceptMail("G1", false);
		Play.Feed("wait 1");
		LormevexServer.instance.SendAcceptMail("G1", false);
		string screen = Play.Feed("wait 1", "dump");
		Assert.Equal(gold + 500, me.gold);
		Assert.Contains("lblText \"" + lormevex.ErrorMsgString.getErrStr(760).msg + "\"", screen);
	}

	// A friend's heart accepted from the mailbox: its row stays, shown as accepted, and sends no second accept.
	[Fact]
	public void AcceptedMailRowShowsAcceptedAndSendsNoSecondAccept()
	{
		Start((m, ann) => { m.life = 3; m.mail["H1"] = Mail(0, "LIFE", 1, Ann); });
		string accepted = Play.Feed("click btnMessage", "wait 1", "click btnOk", "wait 1", "dump");
		Assert.Matches("itemMessage\\(Clone\\)\n +lblDesc \"From a friend\"\n +photoFace\n +btnOk\n +imgSmallIcon", accepted);
		Assert.DoesNotContain(lormevex.ErrorMsgString.getErrStr(760).msg, Play.Feed("click btnOk", "wait 1", "dump"));
	}

	// A friend's heart request is answered through the shared confirmation: No keeps it, Yes sends the heart.
	[Fact]
	public void HeartRequestIsConfirmedBeforeTheHeartGoes()
	{
		UserRecord me = Start((m, ann) => m.mail["R1"] = Mail(1, "", 1, Ann));
		string ask = Play.Feed("click btnMessage", "wait 1", "click btnOk", "wait 1", "dump");
		Assert.Contains("popupSendMessage", ask);
		Assert.Contains("lblNickname \"Ann\"", ask);

		Play.Feed("click btnNo", "wait 1");
		Assert.True(me.mail.ContainsKey("R1"));
		Assert.Empty(server.Users[Ann].mail);

		Play.Feed("click btnOk", "wait 1", "click btnYes", "wait 1");
		Assert.Empty(me.mail);
		Assert.Equal(0, Assert.Single(server.Users[Ann].mail.Values).type);
	}

	[Fact]
	public void LineFriendIsInvitedForTheReward()
	{
		UserRecord me = Start();
		int gold = me.gold;
		string list = Play.Feed("click btnAddFriend", "wait 1", "dump");
		Assert.Contains("lblNick \"Cid\"", list);
		Assert.DoesNotContain("lblNick \"Ann\"", list);

		Play.Feed("click btnInvite", "wait 1", "click btnYes", "wait 1");
		Assert.Equal(new[] { Cid }, me.invited);
		Assert.Equal(gold + 500, me.gold);
	}

	[Fact]
	public void EpisodeIsUnlockedWithRubyAndTheNextStageOpens()
	{
		UserRecord me = Start(AtTheGate);
		int ruby = me.ruby;
		string gate = Play.Feed("click Episode_15/btnEpisode", "wait 1", "dump");
		Assert.Contains("lblCost \"20\"", gate);

		string map = Play.Feed("click btnBuy", "wait 1", "click btnYes", "wait 7", "dump");
		Assert.Equal(ruby - 20, me.ruby);
		Assert.Matches("Episode_15\n +imgOpen", map);
		Assert.Matches("Stage_16\n +imgPoint \\[WorldMap_Select\\]", map);
		Assert.Contains("lblStageNum \"16\"", map);
	}

	// Friends' tickets open the gate: the third, accepted from the mailbox, unlocks the episode.
	[Fact]
	public void ThirdTicketFromAFriendOpensTheGate()
	{
		UserRecord me = Start((m, ann) =>
		{
			AtTheGate(m, ann);
			m.episodes[15].friends = new[] { Ann, ItemCode.T_Global };
			m.mail["T1"] = Mail(5, ItemCode.T_Global, 1, "U200");
		});
		Play.Feed("click btnMessage", "wait 1", "click btnOk", "wait 1");
		Assert.Equal(16, me.frontier);
		Assert.Contains("pnlTicketNeed", Play.Feed("click btnClose", "click btnBack", "wait 1.2", "dump"));
		Assert.Equal(16, PlayerInfo.instance.currStage);
	}

	// The first clear of an episode is told, shared to the LINE timeline, and leads on to the gate's tickets.
	[Fact]
	public void EpisodeClearIsSharedThenTheGateShows()
	{
		UserRecord me = Start(AtTheGate, won: 15);
		string popup = Play.Feed("wait 1", "dump");
		Assert.Contains("lblText \"Episode 1 cleared!\\nOpen the next episode.\"", popup);

		string ask = Play.Feed("click btnShare", "wait 1", "dump");
		Assert.Contains("lblText \"Post this to your LINE timeline?\\nYour LINE friends will see it.\"", ask);
		Assert.Contains("lblText \"Posted to your LINE timeline.\"", Play.Feed("click btnYes", "wait 1", "dump"));
		Assert.Equal("1", Assert.Single(me.timeline).options["EPISODE"]);

		string gate = Play.Feed("click btnOk", "wait 2", "dump");
		Assert.Contains("pnlTicketNeed", gate);
		Assert.Contains("lblCost \"20\"", gate);
	}

	[Fact]
	public void StageRankingListsMeAndMyFriends()
	{
		Start();
		string ready = Play.Feed("click Stage_01/btnStage", "wait 2", "dump");
		Assert.Matches("stagePassItems0\n +imgRank \\[img_rank_01\\]\n +lblName \"9,000\"", ready);
		Assert.Matches("stagePassItems1\n +imgRank \\[img_rank_02\\]\n +lblName \"5,000\"", ready);
	}

	// Winning stage 1 past Ann's score: the new record goes to the timeline, the rank change to Ann's mailbox.
	[Fact]
	public void WinIsPostedAndBoastedToTheFriendPassed()
	{
		UserRecord me = Start((m, ann) => { m.frontier = 1; m.stages.Clear(); ann.stages[1] = new P_Stage { score = 1, star = 1 }; });
		Play.Feed("click Stage_01/btnStage", "wait 2", "click btnReady", "wait 1", "click btnStart", "wait 10");
		Play.Stage1Tutorial();
		Play.Feed("swipe 2 1 DOWN", "wait 12", "click btnNext", "wait 2");
		Assert.Contains("lblText \"Posted to your LINE timeline.\"", Play.Feed("click btnShare", "wait 1", "click btnYes", "wait 1", "dump"));
		ToS_WRITE_TIMELINE post = Assert.Single(me.timeline);
		Assert.Equal((int)SEND_TYPE_TIMELINE.NewRecord, post.feedNo);
		Assert.Equal("1", post.options["STAGE"]);

		string rank = Play.Feed("click btnOk", "wait 2", "dump");
		Assert.Matches("goPlayerBottom\n +photoFace\n +lblScore \"1\"\n +lblName \"Ann\"", rank);
		Play.Feed("click btnShare", "wait 1", "click btnYes", "wait 1", "click btnOk", "wait 2");
		P_Mail boast = Assert.Single(server.Users[Ann].mail.Values);
		Assert.Equal(2, boast.type);
		Assert.Equal(post.options["SCORE"], boast.options["SCORE"]);
	}

	// A mailbox holding more mails than it has rows: a drag on a row scrolls the list to the last mail, which is
	// accepted from its row; a drag past the end leaves the rows on the list's last mails.
	[Fact]
	public void MailboxListScrollsToItsLastMail()
	{
		UserRecord me = Start((m, ann) =>
		{
			for (int n = 1; n <= 12; n++) { P_Mail mail = Mail(20, "GOLD", n); mail.text = "Mail " + n; m.mail["G" + n] = mail; }
		});
		int gold = me.gold;
		Assert.DoesNotContain("lblDesc \"Mail 12\"", Play.Feed("click btnMessage", "wait 1", "dump"));
		string end = Play.Feed("drag 0 500 itemMessage(Clone)", "wait 1", "drag 0 2000 itemMessage(Clone)", "wait 1", "dump");
		Assert.Matches("itemMessage\\(Clone\\)\n +lblDesc \"Mail 9\"(.*\n)+ +itemMessage\\(Clone\\)\n +lblDesc \"Mail 12\"\n", end);
		Play.Feed("click itemMessage(Clone)/btnOk#4", "wait 1");
		Assert.Equal(gold + 12, me.gold);
		Assert.False(me.mail.ContainsKey("G12"));
		// The accepted mail keeps its row until the list is fetched again: dragging on shows each row its own mail.
		List<string> log = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => log.Add(text));
		string top = Play.Feed("drag 0 -2500 itemMessage(Clone)", "wait 1", "dump");
		Assert.Matches("itemMessage\\(Clone\\)\n +lblDesc \"Mail 1\"\n(.*\n)+ +itemMessage\\(Clone\\)\n +lblDesc \"Mail 8\"\n", top);
		Assert.Matches("itemMessage\\(Clone\\)\n +lblDesc \"Mail 9\"(.*\n)+ +itemMessage\\(Clone\\)\n +lblDesc \"Mail 12\"\n", Play.Feed("drag 0 2500 itemMessage(Clone)", "wait 1", "dump"));
		Assert.DoesNotContain(log, line => line.Contains("Exception"));
	}
}
