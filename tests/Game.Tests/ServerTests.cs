/*
 * Exercises the game's server client (LormevexServer with its connecter on one GameObject) against
 * an in-process Server on a loopback port. Each request is answered by stepping engine frames
 * until a completion or error callback fires. The constructor gives each test its own data
 * directory, resets the engine, starts the server and copies every callback's arguments into
 * fields that the asserts read, and Dispose undoes this. Requests other than auth need Login
 * first, which runs auth and then init. One test checks the client's state and store purchases
 * against the server's record, the other relays a reply altered in its first character.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

// The game's LormevexServer and LormevexServerConnecter on one object, driven by the engine's
// frame loop, against the game server stand-in running in-process on a free loopback port.
[Collection("Engine")]
public class ServerExchangeTests : IDisposable
{
	readonly Server server;
	readonly GameObject go;
	string completed;
	string errorCmd;
	int errorAction;
	string errorMessage;

	public ServerExchangeTests()
	{
		// A new GUID per test instance keeps saved data from leaking between tests.
		Engine.DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "h7-server-tests-" + Guid.NewGuid().ToString("N"));
		Engine.Reset();
		server = new Server(FreePort());
		server.Start();
		go = new GameObject("LormevexServer");
		go.AddComponent<LormevexServerConnecter>();
		LormevexServer ls = go.AddComponent<LormevexServer>();
		ls.authURL = server.BaseUrl;
		ls.onServerReqComplete += (cmd, data) => completed = cmd;
		ls.onServerReqError += (cmd, action, message) => { errorCmd = cmd; errorAction = action; errorMessage = message; };
	}

	public void Dispose()
	{
		server.Stop();
		Engine.Reset();
	}

	/// <summary>
	/// Port 0 lets the OS pick an unused loopback port, which is read back and released for the
	/// Server or relay to bind.
	/// </summary>
	internal static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// Runs frames until a reply or an error arrives.
	void RunUntilAnswer()
	{
		// Clearing first stops a previous request's result from ending the wait at once.
		completed = null;
		errorCmd = null;
		// Gives up after 600 frames, so a lost answer leaves both fields null and the caller's
		// assert fails.
		for (int i = 0; i < 600 && completed == null && errorCmd == null; i++) Engine.Frame();
	}

	void Login(string userId)
	{
		// Set before SendAuth so the client's user matches the record the server creates.
		GameData.localUser.userID = userId;
		LormevexServer.instance.SendAuth(userId);
		RunUntilAnswer();
		Assert.Equal("ToC_AUTH", completed);
		LormevexServer.instance.SendInit();
		RunUntilAnswer();
		Assert.Equal("ToC_INIT", completed);
	}

	[Fact]
	public void AuthThenInitFillsTheClientAndBuyItemChecksTheMoney()
	{
		Login("h7-user-1");
		UserRecord rec = server.Users["h7-user-1"];
		PlayerInfo pi = PlayerInfo.instance;
		Assert.Equal(rec.ruby, pi.ruby);
		Assert.Equal(rec.gold, pi.gold);
		Assert.Equal(rec.life, pi.heart);
		Assert.Equal(rec.frontier, pi.currStage);
		Assert.NotNull(pi.GetStageResult(rec.frontier));
		CharaData slot0 = pi.GetCharaSlotsData(0);
		Assert.Equal(rec.equipped[0], CharacterDefine.GetCharacterStringID(slot0.charaTypeId, slot0.costumeId));
		Assert.NotNull(StoreDatas.instance.GetStoreItem("H_Full"));
		Assert.Equal(rec.items["I_AddMove"], StoreDatas.instance.myItemDic["I_AddMove"].quentity);
		Assert.True(GameData.textDatas.ContainsKey("1100002"));

		// Affordable: 5000 gold for 5 ruby changes both sides.
		StoreItemData gold1 = StoreDatas.instance.GetStoreItem("GOLD1");
		// Captured before buying so the deltas can be checked against the item's price and
		// quantity.
		int ruby = rec.ruby, gold = rec.gold;
		LormevexServer.instance.SendBuyItem(gold1.itemCode, gold1.priceType, gold1.price, gold1.quentity, null);
		RunUntilAnswer();
		Assert.Equal("ToC_BUY_ITEM", completed);
		Assert.Equal(ruby - gold1.price, rec.ruby);
		Assert.Equal(gold + gold1.quentity, rec.gold);
		Assert.Equal(rec.ruby, pi.ruby);
		Assert.Equal(rec.gold, pi.gold);

		// Not affordable: the heart slot costs more ruby than is left; the refusal is the error popup's action 1.
		StoreItemData slot = StoreDatas.instance.GetStoreItem("H_Slot_01");
		// Guarantees the refusal path: the first purchase must have left less ruby than this
		// price.
		Assert.True(slot.price > rec.ruby);
		LormevexServer.instance.SendBuyItem(slot.itemCode, slot.priceType, slot.price, slot.quentity, null);
		RunUntilAnswer();
		Assert.Null(completed);
		Assert.Equal(1, errorAction);
		Assert.Equal(lormevex.ErrorMsgString.getErrStr(731).msg, errorMessage);
		// A refused purchase leaves the server's ruby as it was after the first purchase.
		Assert.Equal(ruby - gold1.price, rec.ruby);
		Assert.Equal(rec.ruby, pi.ruby);
	}

	[Fact]
	public void TamperedReplyReachesOnServerReqError()
	{
		// A relay that hands on the stand-in's real answer with one hash character changed.
		HttpListener relay = new HttpListener();
		string relayUrl = "http://127.0.0.1:" + FreePort() + "/";
		relay.Prefixes.Add(relayUrl);
		relay.Start();
		// GetContext blocks until exactly one request arrives, so the relay serves only the auth
		// call.
		Thread t = new Thread(() =>
		{
			HttpListenerContext ctx = relay.GetContext();
			string answer = server.Answer(new StreamReader(ctx.Request.InputStream).ReadToEnd());
			// A leading '0' becomes '1' and anything else becomes '0', so the first character
			// always changes.
			byte[] body = Encoding.UTF8.GetBytes((answer[0] == '0' ? "1" : "0") + answer.Substring(1));
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		});
		t.Start();
		LormevexServer.instance.authURL = relayUrl;
		LormevexServer.instance.SendAuth("h7-user-2");
		RunUntilAnswer();
		// Join before Close so the relay finishes writing before its listener is shut.
		t.Join();
		relay.Close();
		Assert.Null(completed);
		Assert.Equal("AUTH", errorCmd);
		Assert.Equal(3, errorAction);
	}
}
