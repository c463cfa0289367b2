using System;
using System.Collections.Generic;
using GameServer;
using JsonFx.Json;
using Xunit;

// The game server stand-in's rules, asked through its protocol with the game's own crypto helpers
// (dlszhemString / elzhemString / SecurityData.SHAstring) and message classes.
public class ServerRuleTests
{
	/// <summary>
	/// xUnit creates a new instance for each fact, so every test gets its own server, users and
	/// clock.
	/// </summary>
	readonly Server server = new Server(0);
	DateTime now = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	string userId, token;

	public ServerRuleTests()
	{
		// The lambda reads the field on each call, so moving now between calls moves the server's
		// time.
		server.Clock = () => now;
	}

	// One exchange as LormevexServerConnecter makes it; a refusal comes back as ToC_ERROR.
	object Call(string cmd, object req)
	{
		ToS_BASE b = req as ToS_BASE;
		if (b != null) { b.userId = userId; b.accessToken = token; }
		string json = JsonWriter.Serialize(req);
		// The hash covers the plain JSON with the to-server salt; data carries the encrypted JSON,
		// escaped for the form body.
		string body = "seq=1&hash=" + SecurityData.SHAstring("HASH_SALT_TO_SERVER" + json) + "&cmd=" + cmd
			+ "&data=" + Uri.EscapeDataString(LormevexServerConnecter.dlszhemString(json));
		string reply = server.Answer(body);
		// A reply is a hash or ERROR, a bar, then the encrypted JSON, so the text after the bar
		// decodes either way.
		int bar = reply.IndexOf('|');
		string j = LormevexServerConnecter.elzhemString(reply.Substring(bar + 1));
		if (reply.StartsWith("ERROR|")) return JsonReader.Deserialize<ToC_ERROR>(j);
		// Only successful replies are hash-checked, with the to-client salt over the decrypted
		// JSON.
		Assert.Equal(SecurityData.SHAstring("HASH_SALT_TO_CLIENT" + j), reply.Substring(0, bar));
		// The reply's cmd names its concrete class, found in the assembly of ToC_BASE; the JSON is
		// read again as that type.
		return JsonReader.Deserialize(j, typeof(ToC_BASE).Assembly.GetType(JsonReader.Deserialize<BaseJsonObj>(j).cmd));
	}

	UserRecord Login(string id)
	{
		ToC_AUTH auth = (ToC_AUTH)Call("AUTH", new ToS_AUTH { userId = id });
		userId = auth.userId;
		token = auth.accessToken;
		// Returns the server's own record, so a test can read or change the user directly.
		return server.Users[id];
	}

	ToC_PLAY_GAME Play(int stage)
	{
		return (ToC_PLAY_GAME)Call("PLAY_GAME", new ToS_PLAY_GAME { stageNumber = stage, items = new string[0], equipCharacter = new string[0] });
	}

	ToC_FINISH_GAME Finish(string sKey, int score, int star)
	{
		// Asks for 2 gold, yet the win below pays 120, so the reward comes from the server.
		return (ToC_FINISH_GAME)Call("FINISH_GAME", new ToS_FINISH_GAME { playScore = score, sCode = sKey, playReward = new Dictionary<string, int> { { "GOLD", 2 } }, options = new Dictionary<string, string> { { "STAR", star.ToString() } } });
	}

	[Fact]
	public void HeartsRefillOnePerPeriodUpToTheCapAndPlayNeedsOne()
	{
		UserRecord u = Login("rule-hearts");
		int period = server.Catalogue.lifeSeconds;
		// Five plays at one instant leave no heart; the sixth is refused with error 720's message.
		for (int i = 0; i < 5; i++) Play(1);
		ToC_ERROR refused = Assert.IsType<ToC_ERROR>(Call("PLAY_GAME", new ToS_PLAY_GAME { stageNumber = 1 }));
		Assert.Equal(lormevex.ErrorMsgString.getErrStr(720).msg, refused.message);

		// One second short of a period: still 0 hearts, the next due in 1 second.
		now = now.AddSeconds(period - 1);
		ToC_LIFE_TICK tick = (ToC_LIFE_TICK)Call("LIFE_TICK", new ToS_LIFE_TICK());
		Assert.Equal(0, tick.C_Life.life);
		Assert.Equal(1, tick.C_Life.nextLifeTime);

		// Elapsed is now 2 × period: two hearts, the next a full period away.
		now = now.AddSeconds(1 + period);
		tick = (ToC_LIFE_TICK)Call("LIFE_TICK", new ToS_LIFE_TICK());
		Assert.Equal(2, tick.C_Life.life);
		Assert.Equal(period, tick.C_Life.nextLifeTime);

		// Ten more periods would overshoot: life stops at maxLife and nextLifeTime drops to 0.
		now = now.AddSeconds(period * 10);
		tick = (ToC_LIFE_TICK)Call("LIFE_TICK", new ToS_LIFE_TICK());
		Assert.Equal(server.Catalogue.maxLife, tick.C_Life.life);
		Assert.Equal(0, tick.C_Life.nextLifeTime);
	}

	[Fact]
	public void BuyItemChargesTheCataloguePriceAndRefusesAnyOther()
	{
		UserRecord u = Login("rule-price");
		int ruby = u.ruby;
		// Too low a price (721), an unknown code and a zero price are all refused, and ruby stays
		// unchanged.
		ToC_ERROR cheap = Assert.IsType<ToC_ERROR>(Call("BUY_ITEM", new ToS_BUY_ITEM { itemCode = "H_Full", priceType = "RUBY", price = 1, amount = 5 }));
		Assert.Equal(lormevex.ErrorMsgString.getErrStr(721).msg, cheap.message);
		Assert.IsType<ToC_ERROR>(Call("BUY_ITEM", new ToS_BUY_ITEM { itemCode = "NO_SUCH_ITEM", priceType = "RUBY", price = 5, amount = 1 }));
		Assert.IsType<ToC_ERROR>(Call("BUY_ITEM", new ToS_BUY_ITEM { itemCode = "RUBY1", priceType = "RUBY", price = 0, amount = 10 }));
		Assert.Equal(ruby, u.ruby);

		// The catalogue price of 5 is accepted and reported as a change of -5.
		ToC_BUY_ITEM bought = (ToC_BUY_ITEM)Call("BUY_ITEM", new ToS_BUY_ITEM { itemCode = "H_Full", priceType = "RUBY", price = 5, amount = 5 });
		Assert.Equal(ruby - 5, bought.C_Ruby.ruby);
		Assert.Equal(-5, bought.C_Ruby.changed);
		Assert.Equal(ruby - 5, u.ruby);
	}

	[Fact]
	public void FinishGameKeepsTheBestAndMovesTheFrontierUntilALockedGate()
	{
		UserRecord u = Login("rule-finish");
		ToC_ERROR noGame = Assert.IsType<ToC_ERROR>(Call("FINISH_GAME", new ToS_FINISH_GAME { playScore = 100, sCode = "none" }));
		Assert.Equal(lormevex.ErrorMsgString.getErrStr(700).msg, noGame.message);

		int gold = u.gold;
		ToC_FINISH_GAME win = Finish(Play(1).sKey, 1200, 2);
		Assert.Equal(1200, win.bestScore);
		Assert.Equal(2, win.bestStar);
		Assert.Equal(2, win.stageNumber);
		Assert.Equal(120, win.playReward["GOLD"]);
		Assert.Equal(gold + 120, u.gold);
		Assert.Contains(win.nearScore, s => s.userId == "rule-finish" && s.score == 1200);

		// A lower score keeps best 1200 while the higher star 3 is taken: each best is kept on its
		// own.
		ToC_FINISH_GAME again = Finish(Play(1).sKey, 800, 3);
		Assert.Equal(800, again.playScore);
		Assert.Equal(1200, again.bestScore);
		Assert.Equal(3, again.bestStar);
		Assert.Equal(2, again.stageNumber);

		// A score of 0 on stage 2 sets no best and leaves the frontier at 2.
		ToC_FINISH_GAME lost = Finish(Play(2).sKey, 0, 0);
		Assert.Equal(0, lost.bestScore);
		Assert.Equal(2, lost.stageNumber);

		// At a gate still locked the frontier stays until the episode is unlocked.
		u.frontier = 15;
		// Hearts are topped up so the stage 15 play cannot be refused.
		u.life = 5;
		Assert.Equal(15, Finish(Play(15).sKey, 500, 1).stageNumber);
		ToC_BUY_ITEM unlock = (ToC_BUY_ITEM)Call("BUY_ITEM", new ToS_BUY_ITEM { itemCode = "E_Unlock3", priceType = "RUBY", price = 30, amount = 1 });
		Assert.Equal(16, unlock.openStage);
		Assert.Equal(16, u.frontier);
	}
}
