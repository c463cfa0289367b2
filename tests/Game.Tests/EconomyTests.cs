using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

// The world map's shop, lucky draw and hearts, started as the host starts and fed the player's input
// lines: one test per job.
[Collection("Engine")]
public class EconomyTests : ProgramRun
{
	static UserRecord Me()
	{
		return Launcher.Server.Users[GameData.localUser.userID];
	}

	[Fact]
	public void ShopSellsGoldForRuby()
	{
		Play.Launch(data);
		Play.ToWorldMap();
		string shop = Play.Feed("click btnGlodPlus", "wait 1", "dump");
		Assert.Contains("tabGold (on)", shop);
		Assert.Matches("lblQuentity \"X 5,000\"\n +imgIcon \\[Icon_GOLD1\\]\n +imgCoin \\[Icon_SRuby\\]\n +lblPrice \"5\"", shop);

		Assert.Contains("lblText \"Buy 5,000 gold for 5 ruby?\"", Play.Feed("click btnBuy#1", "dump"));
		string after = Play.Feed("click btnYes", "wait 1", "dump");
		Assert.Contains("lblGold \"10,000\"", after);
		Assert.Contains("lblRuby \"25\"", after);
		Assert.Equal(10000, Me().gold);
		Assert.Equal(25, Me().ruby);
	}

	[Fact]
	public void ItemSaleSellsABundleOfTheShopsItem()
	{
		Play.Launch(data);
		Play.ToWorldMap();
		Play.Feed("click btnShop", "wait 1");
		string sale = Play.Feed("click btnBuy#2", "wait 1", "dump");
		Assert.Contains("lblName \"Switch\"", sale);
		Assert.Matches("btnBuy02\n +imgCost \\[Icon_SGold\\]\n +lblCost \"2,750\"\n +lblCount \"X3\"", sale);

		Assert.Contains("lblText \"Buy Switch x3 for 2,750 gold?\"", Play.Feed("click btnBuy02", "dump"));
		Assert.Contains("lblGold \"2,250\"", Play.Feed("click btnYes", "wait 1", "dump"));
		Assert.Equal(6, Me().items["I_SwitchBlock"]);
		Assert.Equal(6, StoreDatas.instance.myItemDic["I_SwitchBlock"].quentity);
	}

	// The billing stand-in answers unpaid: the spinner shows while the store is asked, then clears,
	// and the balance the server reports afterwards is unchanged.
	[Fact]
	public void RubyPackPaidWithRealMoneyEndsUnpaid()
	{
		Play.Launch(data);
		Play.ToWorldMap();
		string tab = Play.Feed("click btnRuby", "wait 1", "dump");
		Assert.Contains("tabRuby (on)", tab);
		Assert.Contains("lblPrice \"$1.99\"", tab);

		Assert.Contains("    LoadingProgress\n", Play.Feed("click btnBuy#1", "dump"));
		string after = Play.Feed("wait 1", "dump");
		Assert.DoesNotContain("LoadingProgress", after);
		Assert.Contains("lblRuby \"30\"", after);
		Assert.Equal(30, Me().ruby);
		Assert.Equal(0, Me().paidRuby);
	}

	// With both character series owned the normal box is the badge box; the tenth badge of a
	// character turns into its badge costume.
	[Fact]
	public void BadgeBoxCompletesACharactersBadgeCostume()
	{
		Environment.SetEnvironmentVariable("LINE_USER", "U0badge");
		Play.Launch(data);
		UserRecord u = Launcher.Server.NewUser("U0badge");
		for (int type = 0; type < 6; type++)
		{
			u.characters.Add(CharacterDefine.GetCharacterStringID(type, 1));
			u.characters.Add(CharacterDefine.GetCharacterStringID(type, 2));
			u.badges[type.ToString()] = 9;
		}
		Launcher.Server.Users.Add(u.userId, u);
		Play.Feed("wait 5", "click btnBack", "wait 3", "click btnOk", "click btnStartWorld", "wait 8");

		string box = Play.Feed("click btnGacha", "wait 1", "click btnNomalGacha", "wait 1", "dump");
		Assert.Contains("lblGachaDesc \"Badge Box\\nCollect badges to win costumes.\"", box);
		Assert.Contains("lblBadge \"9\"", box);
		Play.Feed("click btnBuy", "wait 1", "click btnAccept", "click btnYes", "wait 20");

		string name = Assert.Single(u.characters, c => c.EndsWith("_4"));
		int type4 = CharacterDefine.GetCharacterTypeId(name.Substring(0, name.LastIndexOf('_')));
		Assert.True(PlayerInfo.instance.IsCharaBelongTo(type4, 4));
		Assert.Equal(0, PlayerInfo.instance.myBadgeData.GetCount(type4));
		Assert.Contains("lblText \"Badge level 4 complete! You got " + CharacterDefine.GetFullName(type4, 4) + "!\"", Play.Feed("dump"));
		Assert.Equal(5000 - 3000, u.gold);
	}

	[Fact]
	public void BadgeCollectionShowsEachCharactersProgress()
	{
		Environment.SetEnvironmentVariable("LINE_USER", "U0badges");
		Play.Launch(data);
		UserRecord u = Launcher.Server.NewUser("U0badges");
		u.badges["1"] = 3;
		u.badges["2"] = 10;
		u.characters.Add(CharacterDefine.GetCharacterStringID(2, 4));
		Launcher.Server.Users.Add(u.userId, u);
		Play.Feed("wait 5", "click btnBack", "wait 3", "click btnOk", "click btnStartWorld", "wait 8");

		string badges = Play.Feed("click btnGacha", "wait 1", "click btnFriendGacha", "wait 1", "click btnBadge", "wait 1", "dump");
		Assert.Contains("lblBadgeLevel \"Series4\"", badges);
		Assert.Matches("badgeSlot0\n +imgChara \\[Img_C_00_04\\]\n.*\n +sldBadge\n +lblNum \"-/10\"", badges);
		Assert.Matches("badgeSlot1\n(.*\n){3} +lblNum \"3/10\"", badges);
		// An owned badge costume is shown as such.
		Assert.Matches("badgeSlot2\n(.*\n){3} +lblNum \"MAX\"\n +imgCommingSoon", badges);
	}

	// A new player starts without hearts here; the label counts the server's refill time down and a
	// refilled heart arrives when it runs out.
	[Fact]
	public void HeartRefillsWhenTheTimerRunsOut()
	{
		Play.Launch(data);
		Launcher.Server.Catalogue.newUser.life = 0;
		Launcher.Server.Catalogue.lifeSeconds = 6;
		string map = Play.ToWorldMap() + Play.Feed("dump");
		Assert.Contains("lblHeart \"0\"", map);
		Match left = Regex.Match(map, "lblHeartLeftTime \"00:0([0-6])\"");
		Assert.True(left.Success);

		Thread.Sleep(int.Parse(left.Groups[1].Value) * 1000 + 500);
		string after = Play.Feed("wait 1", "dump");
		Assert.Matches("lblHeart \"[1-5]\"", after);
		Assert.Equal(Me().life, PlayerInfo.instance.heart);
	}

	[Fact]
	public void HeartNeedPanelSellsAFullRefill()
	{
		Play.Launch(data);
		Launcher.Server.Catalogue.newUser.life = 0;
		Play.ToWorldMap();
		string need = Play.Feed("click Stage_01/btnStage", "wait 2", "click btnReady", "wait 1", "click btnStart", "wait 1", "dump");
		Assert.Contains("lblDesc \"You have no hearts. Ask friends or refill now.\"", need);
		Assert.Matches("lblHeartLeftTime \"[23][0-9]:[0-9][0-9]\"", need);
		Assert.Matches("btnBuyHeartMax\n +lblCost \"5\"", need);

		Assert.Contains("lblText \"Buy Full Hearts for 5 ruby?\"", Play.Feed("click btnBuyHeartMax", "wait 1", "dump"));
		string after = Play.Feed("click btnYes", "wait 1", "dump");
		Assert.Contains("lblHeart \"5\"", after);
		Assert.Contains("lblRuby \"25\"", after);
		Assert.Equal(5, Me().life);
	}

	// While series 1 is not complete the normal box's carousel holds series 1 and 2: a drag on the box turns it to the
	// series-2 box, whose text and prize list follow.
	[Fact]
	public void NormalBoxCarouselTurnsToTheSecondSeries()
	{
		Play.Launch(data);
		Play.ToWorldMap();
		Assert.Contains("lblGachaDesc \"Normal Box\\nHolds the series 1 costumes.\"", Play.Feed("click btnGacha", "wait 1", "click btnNomalGacha", "wait 1", "dump"));
		Assert.Contains("lblGachaDesc \"Normal Box 2\\nHolds the series 2 costumes.\"", Play.Feed("drag -400 0 gachaItem(Clone)", "wait 1", "dump"));
		Assert.Matches("gachaSlots0\n +imgChar \\[Img_C_00_02\\]", Play.Feed("click btnItem#2", "wait 1", "dump"));

		// The coins prize's info popup, shown again, sits at the same depth as the first time.
		Play.Feed("click gachaSlots6/btnSlot", "wait 1");
		int depth = GameObject.Find("popupItemInfo").GetComponent<UIPanel>().depth;
		Play.Feed("click popupItemInfo/btnBack", "wait 1", "click gachaSlots6/btnSlot", "wait 1");
		Assert.Equal(depth, GameObject.Find("popupItemInfo").GetComponent<UIPanel>().depth);
	}
}
