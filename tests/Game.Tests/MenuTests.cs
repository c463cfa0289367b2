using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

// The world map's menu (settings, coupon, balances, guide, language, notices, popups,
// sound), played as a guest: started as the host starts and fed the player's input lines.
[Collection("Engine")]
public class MenuTests : ProgramRun
{
	readonly List<string> log = new List<string>();

	// Starts the program (the test may change the server stand-in first) and signs in up to the world map.
	UserRecord ToWorldMap(Action<Server> seed = null, string firstRun = "click btnBack")
	{
		Play.Launch(data);
		if (seed != null) seed(Launcher.Server);
		Play.Feed("wait 5", firstRun, "wait 3", "click btnStartWorld", "wait 8");
		Application.RegisterLogCallback((text, stack, type) => log.Add(text));
		return Launcher.Server.Users["guest"];
	}

	static AudioSource Sound(string name)
	{
		return GameObject.Find(name).GetComponent<AudioSource>();
	}

	[Fact]
	public void SettingsAreChanged()
	{
		UserRecord me = ToWorldMap();
		string menu = Play.Feed("click btnMenu", "wait 1", "dump");
		Assert.Contains("lblLanguage \"EN\"", menu);
		Assert.Matches("chkSoundBGM \\(on\\)\n +chkSoundFX \\(on\\)\n +chkLineMessage \\(on\\)\n +lblTextSoundBGM \"Music\"", menu);

		// Music off mutes the map's music at once; LINE messages off reaches the server.
		string changed = Play.Feed("click chkSoundBGM", "click chkLineMessage", "wait 1", "dump");
		Assert.Contains("chkSoundBGM (off)", changed);
		Assert.True(Sound("bgm_loby").mute);
		Assert.False(Sound("snd_btn_click").mute);
		Assert.Equal(0, me.socialFlag);

		// The notice and help boards are LINE's; the SDK is asked for each.
		Play.Feed("click btnNotice", "click btnHelp", "wait 1", "click pnlSetting/btnBack", "wait 1");
		Assert.Contains("ShowBoard notice ", log);
		Assert.Contains("ShowBoard help ", log);
		Assert.Contains("serviceId:showBoard", log);
		Assert.DoesNotContain("pnlSetting", Play.Feed("dump"));
	}

	[Fact]
	public void CouponIsRedeemed()
	{
		UserRecord me = ToWorldMap();
		Assert.Contains("lblText \"Enter your coupon code.\"", Play.Feed("click btnMenu", "wait 1", "click btnCoupon", "wait 1", "dump"));
		string done = Play.Feed("type uiInput WELCOME", "click pnlCoupon/btnOk", "wait 1", "dump");
		Assert.DoesNotContain("pnlCoupon", done);
		Assert.Contains("lblText \"Coupon accepted: the reward is in your mailbox.\"", done);
		Assert.Single(me.mail);
		Assert.Equal(1, GameData.messagesCount);
	}

	[Fact]
	public void BalancesArePaidAndFree()
	{
		// A returning player who chose Japanese: the settings offer the balance display.
		Engine.DataPath = data;
		PlayerPrefs.SetString("KeySelectedLanguage", "Japanese");
		ToWorldMap(s => { UserRecord u = s.NewUser("guest"); u.paidRuby = 12; s.Users.Add("guest", u); }, "wait 1");
		string info = Play.Feed("click btnMenu", "wait 1", "click btnCoinInfo", "wait 1", "dump");
		Assert.Matches("pnlCoinInfo\n +btnBack\n +lblRuby \"12\"\n +lblFreeRuby \"30\"\n +lblGold \"0\"\n +lblFreeGold \"5,000\"\n +lblHeart \"0\"\n +lblFreeHeart \"5\"", info);
		Assert.DoesNotContain("pnlCoinInfo", Play.Feed("click pnlCoinInfo/btnBack", "wait 1", "dump"));
	}

	[Fact]
	public void GuideTurnsPagesRound()
	{
		ToWorldMap();
		Assert.Contains("lblDesc \"Swap two blocks to line up three or more of the same food.\"", Play.Feed("click btnMenu", "wait 1", "click btnHowToplay", "wait 1", "dump"));
		Assert.Contains("lblDesc \"Reach the stage goal before your moves run out.\"", Play.Feed("click btnLeft", "dump"));
		Assert.Contains("lblDesc \"Swap two blocks to line up three or more of the same food.\"", Play.Feed("click btnRight", "dump"));
		Assert.Contains("lblDesc \"Match the food your characters ask for to feed them.\"", Play.Feed("click btnRight", "dump"));
		string back = Play.Feed("click pnlHowToPlay/btnBack", "wait 1", "dump");
		Assert.DoesNotContain("pnlHowToPlay", back);
		Assert.Contains("pnlSetting", back);
	}

	[Fact]
	public void LanguageIsSwitchedFromSettings()
	{
		ToWorldMap();
		Play.Feed("click btnMenu", "wait 1", "click btnLanguage", "wait 1", "click chkJapan", "wait 1");
		Assert.Contains("lblText \"言語設定を変えました。\\nゲームを再起動します。\"", Play.Feed("dump"));

		// Yes restarts: the title and sign-in again, then the map in Japanese.
		Assert.StartsWith("scene Title", Play.Feed("click btnYes", "wait 8", "dump"));
		string menu = Play.Feed("click btnStartWorld", "wait 8", "click btnMenu", "wait 1", "dump");
		Assert.Contains("lblLanguage \"JP\"", menu);
		Assert.Contains("lblTextSoundFX \"効果音\"", menu);
		Assert.Contains("btnCoinInfo", menu);
	}

	// The server's promo: an image whose OK opens a page and reports its event, then a text notice.
	static void Notices(Server s)
	{
		s.Catalogue.notices = new[]
		{
			new P_Popup { type = "IMG", buttonType = "Notice", image = "http://127.0.0.1/notice/spring.png", actionType = "LINK", actionData = "http://127.0.0.1/spring", eventId = "EV_SPRING", eventVal = "1" },
			new P_Popup { type = "Normal", buttonType = "OK", text = "Maintenance tonight\\nfrom 2:00 to 3:00." },
		};
	}

	[Fact]
	public void NoticesAreShownOneAtATime()
	{
		UserRecord me = ToWorldMap(Notices);
		string promo = Play.Feed("dump");
		Assert.Matches("pnlImgNotice\n +photoContent\n +chkToday \\(off\\)\n +lblToday \"Do not show today\"\n +btnOk\n +btnBack", promo);
		Assert.DoesNotContain("pnlCommonPopup", promo);

		string text = Play.Feed("click pnlImgNotice/btnOk", "wait 1", "dump");
		Assert.Contains("OpenURL: http://127.0.0.1/spring", log);
		Assert.Contains("EV_SPRING", me.events);
		Assert.Contains("lblText \"Maintenance tonight\\nfrom 2:00 to 3:00.\"", text);
		Assert.DoesNotContain("pnlImgNotice", text);
		Assert.DoesNotContain("pnlCommonPopup", Play.Feed("click btnOk", "wait 1", "dump"));
	}

	// A notice shown at once whose Yes opens the mailbox: its action empties the popup queue before the notice is
	// taken off it.
	[Fact]
	public void MailboxNoticeAnsweredYesOpensTheMailbox()
	{
		UserRecord me = ToWorldMap(s => s.Catalogue.notices = new[] { new P_Popup { type = "Normal", buttonType = "YesNo", text = "Gifts are waiting.", actionType = "MAILBOX", eventId = "EV_MAIL", eventVal = "1", options = new Dictionary<string, string> { { "IMM", "1" } } } });
		Assert.Contains("lblText \"Gifts are waiting.\"", Play.Feed("dump"));
		string box = Play.Feed("click btnYes", "wait 1", "dump");
		Assert.Contains("lblMessage \"Mailbox\"", box);
		Assert.Contains("EV_MAIL", me.events);
		Assert.DoesNotContain(log, line => line.Contains("Exception"));
	}

	[Fact]
	public void QuitIsAskedOnTheMap()
	{
		ToWorldMap();
		Assert.Contains("lblText \"Quit?\"", Play.Feed("key escape", "dump"));
		Assert.DoesNotContain("pnlCommonPopup", Play.Feed("click btnNo", "wait 1", "dump"));
		Assert.False(Engine.QuitRequested);
		Play.Feed("key escape", "click btnYes");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void MusicFollowsTheScreens()
	{
		Play.Launch(data);
		Play.Feed("wait 5");
		Assert.True(Sound("bgm_title").isPlaying);
		Play.Feed("click btnBack", "wait 3", "click btnStartWorld", "wait 8");
		Assert.True(Sound("bgm_loby").isPlaying);
		Assert.Null(GameObject.Find("bgm_title"));
		Play.Feed("click btnMenu");
		Assert.True(Sound("snd_btn_click").isPlaying);
	}

	// Rules the jobs rest on.

	[Fact]
	public void RefusedCouponsAreShownAndGrantNothing()
	{
		UserRecord me = ToWorldMap(s => { UserRecord u = s.NewUser("guest"); u.usedCoupons.Add("WELCOME"); s.Users.Add("guest", u); });
		foreach (string code in new[] { "NOPE", "WELCOME" })
		{
			string shown = Play.Feed("click btnMenu", "wait 1", "click btnCoupon", "wait 1", "type uiInput " + code, "click pnlCoupon/btnOk", "wait 1", "dump");
			Assert.Contains("lblText \"This coupon code is not valid or has already been used.\"", shown);
			Play.Feed("click btnOk", "click pnlSetting/btnBack", "wait 1");
		}
		Assert.Empty(me.mail);
		Assert.Equal(5000, me.gold);
	}

	[Fact]
	public void SoundSettingSurvivesARelaunch()
	{
		ToWorldMap();
		Play.Feed("click btnMenu", "wait 1", "click chkSoundFX", "click pnlSetting/btnBack", "wait 1");
		Assert.True(Sound("snd_btn_click").mute);

		ToWorldMap(null, "wait 1");
		Assert.True(Sound("snd_btn_click").mute);
		Assert.False(Sound("bgm_loby").mute);
		Assert.Contains("chkSoundFX (off)", Play.Feed("click btnMenu", "wait 1", "dump"));
	}

	[Fact]
	public void ImageNoticeHiddenForTheDayStaysHidden()
	{
		UserRecord me = ToWorldMap(Notices);
		Play.Feed("click chkToday", "click pnlImgNotice/btnBack", "wait 1", "click btnOk", "wait 1");
		Assert.Empty(me.events);

		// Next launch the same day: the server sends both again, only the text notice shows.
		ToWorldMap(Notices, "wait 1");
		string screen = Play.Feed("dump");
		Assert.DoesNotContain("pnlImgNotice", screen);
		Assert.Contains("lblText \"Maintenance tonight\\nfrom 2:00 to 3:00.\"", screen);
	}
}
