using System;
using Host;
using UnityEngine;
using Xunit;

// The in-game tutorial (tabledata_tutorial_dialog's rows of stage 1), started as the host starts and fed the
// player's input lines.
[Collection("Engine")]
public class TutorialTests : ProgramRun
{
	static string Grid(string screen)
	{
		return screen.Substring(screen.IndexOf("board ", StringComparison.Ordinal));
	}

	// A new player's first stage opens with the tutorial's talk, then asks for a tap on the character in slot 1,
	// whose info panel opens; once it is closed the hand allows only the swap it shows, which feeds the
	// character asking for that food, whose skill makes a ring and is talked through.
	[Fact]
	public void ForcedSwapLeadsTheFirstStage()
	{
		Play.Launch(data);
		Play.ToWorldMap();
		string talk = Play.Feed("click Stage_01/btnStage", "wait 2", "click btnReady", "wait 1", "click btnStart", "wait 10", "dump");
		Assert.Matches("pnlTutorial\n +bubbleText\n +lblText \"Hello! Welcome to our little restaurant.\"", talk);

		string select = Play.Feed("click btnClick", "wait 1", "click btnClick", "wait 1", "click Chara_00_00", "wait 1", "dump");
		Assert.Matches("lblText \"Every friend has a skill. Tap this friend to see its skill!\"\n( .*\n)* +imgTouch ", select);
		Assert.DoesNotContain("pnlCharaInfo", select);
		Assert.Contains("lblCharaName \"Mint\"", Play.Feed("click Chara_01_00", "wait 1", "dump"));

		string hand = Play.Feed("click pnlCharaInfo/btnBack", "wait 2", "dump");
		Assert.Matches("lblText \"Your friend wants this food. Swipe the block up to line up three of it!\"\n( .*\n)* +hand2 \\[\\]", hand);
		// The few-moves notice gives way to the hand.
		Assert.DoesNotContain("pnlInGameInfo", hand);
		CharacterMgr chara = GameMgr.instance.charaMgr;
		Assert.Equal(BLOCK_COLOR.C1, chara.wantFood);

		// 2,1 down would match three, but the hand is on 2,5.
		string refused = Play.Feed("swipe 2 1 DOWN", "wait 2", "dump");
		Assert.Equal(Grid(hand), Grid(refused));
		Assert.Contains("lblMove \"2\"", refused);

		string fed = Play.Feed("swipe 2 5 UP", "wait 3", "dump");
		Assert.Contains("lblMove \"1\"", fed);
		Assert.Equal(1, chara.characters[0].happyLevel);
		Assert.Equal(BLOCK_TYPE.CIRCLE, GameMgr.instance.GetCell(0, 5).block.blockType);
		Assert.Contains("lblText \"Well fed, your friend used a skill and made a ring block. Match it to burst the blocks around it!\"", fed);

		Assert.DoesNotContain("pnlTutorial", Play.Feed("click btnClick", "wait 1", "dump"));
		Assert.True(TutorialMgr.instance.IsEndTutorial());
	}
}
