using System;
using System.IO;
using System.Linq;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

// The lineup and character info, pause, in-game sound settings, the continue and the
// boosters, started as the host starts and fed the player's input lines; then the rules they rest on.
[Collection("Engine")]
public class PartyAndPauseTests : ProgramRun
{
	// The guest's record on the game server stand-in.
	static UserRecord Record { get { return Launcher.Server.Users.Values.Single(); } }

	static void ToReady()
	{
		Play.ToWorldMap();
		Play.Feed("click Stage_01/btnStage", "wait 2");
	}

	// The board in open play, once stage 1's tutorial has made its first move.
	static void ToBoard()
	{
		ToReady();
		Play.Feed("click btnReady", "wait 1", "click btnStart", "wait 10");
		Play.Stage1Tutorial();
	}

	// Stage 1 is won in its two moves, which leads to stage 2's Ready screen.
	static void WinStage1()
	{
		ToBoard();
		Play.Feed("swipe 2 1 DOWN", "wait 12", "click btnNext", "wait 2", "click btnClose", "wait 10");
	}

	// Stage 6, opened on the guest's record: the first after stage 1 with item slots on its board, and with
	// the player's own lineup (stage 1's tutorial locks both).
	static void ToReadyOfStage6()
	{
		UserRecord me = Launcher.Server.NewUser("guest");
		me.frontier = 6;
		for (int n = 1; n < 6; n++) me.stages[n] = new P_Stage { score = 1000, star = 2 };
		Launcher.Server.Users.Add(me.userId, me);
		Play.ToWorldMap();
		Play.Feed("click Stage_06/btnStage", "wait 2");
	}

	// Stage 2 allows one move, after which the continue is offered.
	static string FailStage2()
	{
		return Play.Feed("click btnReady", "wait 1", "click btnStart", "wait 10", "swipe 2 5 UP", "wait 5", "dump");
	}

	[Fact]
	public void LineupChangeIsSavedOnTheServerAndShownOnTheReadyScreen()
	{
		Play.Launch(data);
		ToReadyOfStage6();

		// Slot 2 is chosen and Peach, owned but not in the party, takes it; a tap on her shows her info.
		string info = Play.Feed("click btnChange", "wait 1", "click Slot_01/btnChange", "click Item_01/Slot_01/btnEquip", "wait 1", "click Slot_01/imgCharacter", "wait 1", "dump");
		Assert.Matches("Slot_01\n +btnChange\n +imgBtn \\[Btn_ChangeDisable\\]\n +imgCharacter \\[Img_C_04_00\\]", info);
		Assert.Matches("pnlCharaInfo\n +btnBack\n +goNameBar\n +lblCharaName \"Peach\"\n +imgCharacter \\[Img_C_04_00\\]\n +lblCharaDesc \"Peach uses a skill[^\"]*\"", info);

		string ready = Play.Feed("click pnlCharaInfo/btnBack", "wait 1", "click pnlCharacterSelect/btnBack", "wait 2", "dump");
		Assert.Matches("Slot2\n +imgPicture \\[Icon_H_04_00\\]", ready);
		Assert.Equal(new[] { "CHARA0_0", "CHARA4_0", "CHARA2_0", "CHARA3_0" }, Record.equipped);
	}

	[Fact]
	public void PauseResumesThenGivesUpToTheMap()
	{
		Play.Launch(data);
		ToBoard();

		string paused = Play.Feed("click btnPopupMenu", "wait 1", "dump");
		Assert.Matches("pnlPausePopup\n +lblStage \"Stage 1\"\n +btnResume\n +lblInfo \"Resume\"", paused);
		Assert.Equal(0f, Time.timeScale);
		string resumed = Play.Feed("click btnResume", "wait 1", "dump");
		Assert.DoesNotContain("pnlPausePopup", resumed);
		Assert.Equal(1f, Time.timeScale);

		Assert.Contains("lblText \"Give up and go back to the map?\"", Play.Feed("click btnPopupMenu", "wait 1", "click btnLoby", "dump"));
		string map = Play.Feed("click btnYes", "wait 10", "dump");
		Assert.StartsWith("scene StageSelect", map);
		Assert.Contains("lblHeart \"4\"", map);
		// Giving up ends the play on the server: the heart spent at the start is gone, nothing is won.
		Assert.Null(Record.session);
		Assert.Equal(4, Record.life);
		Assert.Equal(30, Record.ruby);
		Assert.Equal(5000, Record.gold);
		Assert.Equal(0, PlayerInfo.instance.GetStageResult(1).bestScore);
	}

	[Fact]
	public void MusicSwitchedOffInGameStaysOff()
	{
		Play.Launch(data);
		ToBoard();

		string settings = Play.Feed("click btnPopupMenu", "wait 1", "click btnSetting", "wait 1", "dump");
		Assert.Matches("pnlIngameSetting\n +btnBack\n +btnHowToplay\n +chkSoundBGM \\(on\\)\n +chkSoundFX \\(on\\)\n +lblTextSoundBGM \"Music\"", settings);
		Assert.Contains("chkSoundBGM (off)", Play.Feed("click chkSoundBGM", "dump"));
		Assert.Contains("pnlPausePopup", Play.Feed("click pnlIngameSetting/btnBack", "wait 1", "dump"));

		Play.Launch(data);
		Assert.Equal(0, PlayerInfo.instance.soundBGM);
		Assert.Equal(1, PlayerInfo.instance.soundFX);
	}

	[Fact]
	public void ContinueIsBoughtWithRubyAndBringsItsItems()
	{
		Play.Launch(data);
		WinStage1();
		string offer = FailStage2();
		Assert.Matches("pnlContinue\n(.*\n)* +lblRubyNum \"31\"", offer);
		Assert.Matches("lblResultDesc \"You are out of moves!\"", offer);
		Assert.Matches("ItemSlot_00\n +imgItem \\[Icon_S_Ring\\]\n +ItemSlot_01\n +imgItem \\[Icon_S_Cross\\]", offer);
		Assert.Matches("btnContinue\n +imgIcon \\[img_move_plus\\]\n +imgPrice \\[Icon_SRuby\\]\n +lblPriceNum \"12\"", offer);

		Assert.Contains("lblText \"Buy a continue of this game for 12 ruby?\"", Play.Feed("click btnContinue", "wait 1", "dump"));
		string board = Play.Feed("click btnYes", "wait 8", "dump");
		Assert.DoesNotContain("pnlContinue", board);
		Assert.Contains("lblMove \"5\"", board);
		// The continue's ring and cross candies are on the board.
		string grid = board.Substring(board.IndexOf("board 7x7"));
		Assert.Contains("o", grid);
		Assert.Contains("+", grid);
		// Their marks are gone once the bonus clip has ended.
		Assert.Null(GameObject.Find("ImgMark"));
		Assert.Equal(19, Record.ruby);
	}

	[Fact]
	public void BoostersAreSpentFromTheReadyScreenAndDuringPlay()
	{
		Play.Launch(data);
		ToReadyOfStage6();

		string items = Play.Feed("click btnReady", "wait 1", "click ItemSlot2/imgCheck", "dump");
		Assert.Matches("ItemSlot2\n +imgCheck \\[Btn_Used\\]\n +imgItem \\[Icon_S_Ring\\]\n", items);
		string board = Play.Feed("click btnStart", "wait 10", "dump");
		Assert.Contains("o", board.Substring(board.IndexOf("board 7x")));
		Assert.Equal(2, Record.items["S_Ring"]);

		// Extra moves: five more moves, and one of the three is used up.
		int moves = GameMgr.instance.GetAllowMoveCount();
		Assert.Matches("btnItem_00\n +imgItem \\[Icon_I_AddMove\\]\n +lblCount \"3\"", board);
		string used = Play.Feed("click btnItem_00", "wait 4", "dump");
		Assert.Contains("lblMove \"" + (moves + 5) + "\"", used);
		Assert.Matches("btnItem_00\n +imgItem \\[Icon_I_AddMove\\]\n +lblCount \"2\"", used);
		Assert.Equal(2, Record.items["I_AddMove"]);
	}

	[Fact]
	public void AnItemThePlayerLacksIsSoldDuringPlay()
	{
		Play.Launch(data);
		ToReadyOfStage6();
		Record.items["I_AddMove"] = 0;
		string board = Play.Feed("click btnReady", "wait 1", "click btnStart", "wait 10", "dump");
		Assert.Matches("btnItem_00\n +imgItem \\[Icon_I_AddMove\\]\n +lblCount \"\\+\"", board);

		// A tap on the empty slot offers its bundles; the one bought fills the slot on the spot.
		Assert.Contains("popupItemSale", Play.Feed("click btnItem_00", "wait 1", "dump"));
		Assert.Contains("lblText \"Buy Extra Moves x1 for 900 gold?\"", Play.Feed("click btnBuy01", "wait 1", "dump"));
		Assert.Matches("btnItem_00\n +imgItem \\[Icon_I_AddMove\\]\n( .*\n)* +lblCount \"1\"", Play.Feed("click btnYes", "wait 2", "dump"));
		Assert.Equal(1, Record.items["I_AddMove"]);
		Assert.Equal(4100, Record.gold);
	}

	[Fact]
	public void ContinueThePlayerCannotAffordIsRefusedAndLeadsToTheRubyShop()
	{
		Play.Launch(data);
		WinStage1();
		Record.freeRuby = 5;
		string offer = FailStage2();
		Assert.Contains("lblRubyNum \"5\"", offer);

		Assert.Contains("lblText \"Not enough ruby. Go to the shop?\"", Play.Feed("click btnContinue", "wait 1", "dump"));
		Assert.Contains("pnlShop", Play.Feed("click btnYes", "wait 1", "dump"));
		Assert.Equal(5, Record.ruby);
		Assert.NotNull(Record.session);
	}

	[Fact]
	public void LineupRefusesACharacterAlreadyInThePartyAndOffersTheGachaForOneNotOwned()
	{
		Play.Launch(data);
		ToReadyOfStage6();

		string twice = Play.Feed("click btnChange", "wait 1", "click Item_00/Slot_01/btnEquip", "wait 1", "dump");
		Assert.Contains("lblText \"This character is already in the party.\"", twice);
		string unowned = Play.Feed("click btnOk", "wait 1", "click Item_02/Slot_00/btnEquip", "wait 1", "dump");
		Assert.Contains("lblText \"This character comes from the gacha. Go there now?\"", unowned);

		Play.Feed("click btnNo", "wait 1", "click pnlCharacterSelect/btnBack", "wait 2");
		Assert.Equal(new[] { "CHARA0_0", "CHARA1_0", "CHARA2_0", "CHARA3_0" }, Record.equipped);
	}

	[Fact]
	public void RestartCostsAHeartAndWithoutOneGivesUpToTheHeartOffer()
	{
		Play.Launch(data);
		ToReady();
		Record.life = 2;
		Play.Feed("click btnReady", "wait 1", "click btnStart", "wait 10");
		Play.Stage1Tutorial();

		// With a heart left the round is given up and the Ready screen starts a new one for it.
		Assert.Contains("pnlReady", Play.Feed("click btnPopupMenu", "wait 1", "click btnRestart", "click btnYes", "wait 2", "dump"));
		Assert.Contains("lblMove \"2\"", Play.Feed("click btnReady", "wait 1", "click btnStart", "wait 10", "dump"));
		Assert.Equal(0, Record.life);
		Play.Stage1Tutorial();

		// With none the restart is refused, the round given up, and the map offers hearts.
		Assert.Contains("lblText \"You have no hearts left.\"", Play.Feed("click btnPopupMenu", "wait 1", "click btnRestart", "click btnYes", "dump"));
		string map = Play.Feed("click btnOk", "wait 10", "dump");
		Assert.StartsWith("scene StageSelect", map);
		Assert.Contains("pnlHeartNeed", map);
		Assert.Null(Record.session);
	}
}
