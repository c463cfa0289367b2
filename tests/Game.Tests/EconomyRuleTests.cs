using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

// The rules under the shop and the hearts as the player meets them: prices checked before and by the
// server, and the heart label for free play and a full count.
[Collection("Engine")]
public class EconomyRuleTests : ProgramRun
{
	public EconomyRuleTests()
	{
		Play.Launch(data);
		Play.ToWorldMap();
	}

	static UserRecord Me()
	{
		return Launcher.Server.Users[GameData.localUser.userID];
	}

	// Too dear for the balance shown: the player is offered the ruby tab instead. Dearer than the
	// server's balance: the server refuses and its message is shown; nothing is charged.
	[Fact]
	public void PricesAreCheckedBeforeBuyingAndByTheServer()
	{
		Play.Feed("click btnGlodPlus", "wait 1");
		Assert.Contains("lblText \"Not enough ruby. Go to the shop?\"", Play.Feed("click btnBuy#5", "dump"));
		Assert.Contains("tabRuby (on)", Play.Feed("click btnYes", "wait 1", "dump"));

		Me().freeRuby = 2;
		Play.Feed("click tabGold", "wait 1", "click btnBuy#1", "click btnYes", "wait 1");
		string refused = Play.Feed("dump");
		Assert.Contains("lblText \"" + lormevex.ErrorMsgString.getErrStr(731).msg + "\"", refused);
		Assert.Contains("lblGold \"5,000\"", refused);
		Assert.Equal(2, Me().ruby);
		Assert.Equal(5000, Me().gold);
	}

	// Free play shows the cap and a coarse time left; while it runs, and while hearts are full, the
	// refills cannot be bought.
	[Fact]
	public void FreePlayShowsTheCapAndFullHeartsCannotBeRefilled()
	{
		Play.Feed("click btnHeartPlus", "wait 1");
		Assert.DoesNotContain("pnlCommonPopup", Play.Feed("click btnBuy#1", "dump"));

		Assert.Contains("lblText \"Buy Free Play 1 Hour for 20 ruby?\"", Play.Feed("click btnBuy#2", "dump"));
		string free = Play.Feed("click btnYes", "wait 1", "dump");
		Assert.Contains("lblHeart \"5\"\n        lblHeartLeftTime \"1h\"", free);
		Assert.Equal(-1, Me().life);
		Assert.DoesNotContain("pnlCommonPopup", Play.Feed("click btnBuy#3", "dump"));
	}

	// A badge box whose rewards list the random badge, their chances written with a decimal point, loads whole
	// on a device whose language writes decimals with a comma.
	[Fact]
	public void BadgeBoxWithTheRandomBadgeLoadsOnACommaDecimalDevice()
	{
		string table = "{\"data\": [[40, \"R_Badge_02\", \"\", \"RandomBoxItem\", 0, 0, 100, \"RANDOM_BG|COIN\", \"RANDOM_BG:1:12.5|COIN:300:87.5\", 0]]}";
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			StoreDatas.instance.LoadDatas((List<object>)((Dictionary<string, object>)MiniJSON.Json.Deserialize(table))["data"]);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}

		List<RandomBoxData> rewards = StoreDatas.instance.randomBoxDatas["R_Badge_02"];
		Assert.Equal(RandomBoxData.ItemType.Badge, rewards[0].itemType);
		Assert.Equal(12.5f, rewards[0].percent);
		Assert.Equal(87.5f, rewards[1].percent);
	}
}
