/*
 * Drives the example program end to end through GameRun, as separate processes, so these tests
 * need no shared collection. Each test seeds GameData.json, sends a script of click, type, press,
 * wait, key and show commands, and reads values off the printed screens with At. It also counts
 * log lines and parses the saved file. Screens are indexed in the order the script's show commands
 * ran. A second Run on the same GameRun reuses its persistent folder, so the game starts from
 * whatever the first run saved.
 */
using System;
using System.Linq;
using LitJson;
using RENTAREL;
using Xunit;
using static GameRun;

// The menu-side jobs (G2 menu, G3 upgrades, G4 agreement, privacy and feedback, G11 HUD back and Q), each run
// through the example program as a user does, then the rules they rest on.
public class MenuJobsTests
{
    /// <summary>
    /// Path prefix of the upgrade buttons on the main panel; the guide test joins a button name to
    /// it so it reads the panel's button and not the guide's copy.
    /// </summary>
    const string Upgrades = "Panel_Main(Clone)/panel/imgBg/btns/";

    /// <summary>
    /// Counts non-overlapping matches: splitting yields one more piece than there are matches, e.g.
    /// "aXbX" split on "X" gives three pieces, so 2.
    /// </summary>
    static int Count(string text, string part) => text.Split(part).Length - 1;

    [Fact]
    public void G2_MenuShowsTheSavedGameAndItsSwitchesAreSavedAndReadBack()
    {
        var run = new GameRun().WithGameData(
            "{\"coin\":2000,\"currentLV\":7,\"fireTimeLv\":3,\"qiangHuaLv\":2,\"passCoinLv\":1}");
        // The first btnYinYue click and the last btnShake click come while the switches are
        // hidden, and both are refused. The clicks in between turn music, sound and shake off, as
        // the saved zeros and false below show.
        run.Run("click btnYinYue\nclick btnSet\nclick btnYinYue\nclick btnYinXiao\nclick btnShake\nclick btnSet\nclick btnShake\nshow");
        string screen = run.LastScreen;
        Assert.Equal("2000", At(screen, "imgCoin/txtCoin"));
        Assert.Equal("第7关", At(screen, "imgBg/txtLv"));
        Assert.Equal(new[] { "LV.3", "+30%", "1300" }, new[] { "txtLv", "txt", "coinBuy/txtNeedCoin" }.Select(p => At(screen, "btnFireTime/" + p)));
        Assert.Equal(new[] { "LV.2", "+2", "950" }, new[] { "txtLv", "txt", "coinBuy/txtNeedCoin" }.Select(p => At(screen, "btnQiangHua/" + p)));
        Assert.Equal(new[] { "LV.1", "+10%", "700" }, new[] { "txtLv", "txt", "coinBuy/txtNeedCoin" }.Select(p => At(screen, "btnPassCoin/" + p)));
        // The switches are hidden until the settings button shows them, and hidden again by it.
        Assert.Contains("! no active button btnYinYue", run.Output);
        Assert.Contains("! no active button btnShake", run.Output);
        var data = run.Saved;
        Assert.Equal((0.0, 0.0, false, 2000), (data.yinYueValue, data.yinXiaoValue, data.isShake, data.coin));

        // The next start reads the switches back: music turns on again, the others stay off.
        run.Run("click btnSet\nclick btnYinYue");
        data = run.Saved;
        Assert.Equal((1.0, 0.0, false), (data.yinYueValue, data.yinXiaoValue, data.isShake));
    }

    [Fact]
    public void G3_UpgradeIsBoughtWithCoinsEvenExactOnesThenGrantedByTheAdAndShutAtLevel10()
    {
        var run = new GameRun().WithGameData("{\"coin\":1250,\"fireTimeLv\":0,\"qiangHuaLv\":9}");
        // Trace: 1250 pays 550 (fire time 0 to 1), then exactly 700 (1 to 2), leaving 0. The third
        // fire-time click and the first strength click cannot pay, so each goes through an ad,
        // taking fire time to 3 and strength from 9 to 10. The last click meets the level-10 cap.
        run.Run("show\nclick btnFireTime\nclick btnFireTime\nclick btnFireTime\nclick btnQiangHua\nclick btnQiangHua\nshow");
        Assert.Equal("550", At(run.Screens[0], "btnFireTime/coinBuy/txtNeedCoin"));
        string screen = run.LastScreen;
        Assert.Equal("0", At(screen, "imgCoin/txtCoin"));       // 1250 - 550 - 700 (exactly what is left); the ads cost nothing
        Assert.Equal("LV.3", At(screen, "btnFireTime/txtLv"));
        Assert.Equal("AD", At(screen, "btnFireTime/adBuy/txtAd")); // short of 1300 coins: the ad is offered
        // The pattern ends in a newline, so OpenAdBanner lines are not counted; two ads match the
        // two upgrades granted without coins.
        Assert.Equal(2, Count(run.Output, "[AdSdk] OpenAd\n"));
        Assert.Equal("LV.10", At(screen, "btnQiangHua/txtLv"));
        Assert.Equal("MAX", At(screen, "btnQiangHua/imgMax/txtMax"));
        // At gives null when no active line shows the path, so at the cap the ad button is no
        // longer shown.
        Assert.Null(At(screen, "btnQiangHua/adBuy/txtAd"));
        Assert.Contains("! button btnQiangHua does not respond", run.Output);
        var data = run.Saved;
        Assert.Equal((0, 3, 10), (data.coin, data.fireTimeLv, data.qiangHuaLv));
    }

    [Fact]
    public void G4_AgreementAndPrivacyCallTheSdkAndFeedbackIsSubmittedClearedAndClosed()
    {
        var run = new GameRun();
        // Fills both feedback fields and shows them, submits, shows the closed state, then reopens
        // the form and shows it again: three screens in all.
        run.Run("click btnProtocol\nclick btnPrivacy\nclick btnFeedBack\ntype title Too slow\n" +
                "type description Level 3 lags\nshow\nclick btnSubmit\nshow\nclick btnFeedBack\nshow");
        Assert.Contains("[AdSdk] ShowUserAgreement", run.Output);
        Assert.Contains("[AdSdk] ShowPrivacyPolicy", run.Output);
        var screens = run.Screens;
        Assert.Equal("Too slow", At(screens[0], "PanelFeedback/window/title"));
        Assert.Equal("Level 3 lags", At(screens[0], "PanelFeedback/window/description"));
        Assert.Contains("[Toast] 提交成功", run.Output);
        Assert.DoesNotContain("PanelFeedback", screens[1]);               // closed
        Assert.Equal("", At(screens[2], "PanelFeedback/window/title"));   // reopened blank
        Assert.Equal("", At(screens[2], "PanelFeedback/window/description"));
    }

    [Fact]
    public void G11_QRestartsTheLevelAndTheHudBackButtonStopsPlayAndShowsTheMenu()
    {
        var run = new GameRun().WithGameData("{\"currentLV\":5}");   // level 5: no guide in the way
        // Screens in order: s0 at the start of play, s1 after eight seconds of firing, s2 after Q,
        // s3 after the back button, s4 after a press on the menu. No assertion reads s4; the
        // no-firing check reads the log instead.
        run.Run("click btnPlay\nshow\npress\nwait 8\nrelease\nshow\nkey Q\nwait 0.1\nshow\n" +
                "click btnBack\nwait 0.1\nshow\npress\nwait 1\nrelease\nshow");
        var s = run.Screens;
        string hp = "barracksWall/barracks1/txtHp", score = "imgScore/txtScore";
        Assert.NotEqual(At(s[0], hp), At(s[1], hp));             // soldiers hurt the barracks
        Assert.NotEqual("0", At(s[1], score));
        Assert.Equal((At(s[0], hp), "0"), (At(s[2], hp), At(s[2], score)));   // Q: the level afresh
        Assert.Null(At(s[2], "imgBg/txtLv"));
        Assert.Equal("第5关", At(s[3], "imgBg/txtLv"));                 // back: the menu, no HUD
        Assert.Null(At(s[3], score));
        Assert.Equal(At(s[0], hp), At(s[3], hp));
        // The last OpenAdBanner line is taken as the return to the menu, and nothing after it may
        // be a Shock line.
        int menu = run.Output.LastIndexOf("[AdSdk] OpenAdBanner", StringComparison.Ordinal);
        Assert.DoesNotContain("[AdSdk] Shock", run.Output.Substring(menu));   // no firing from the menu
    }

    [Fact]
    public void UpgradeGuideShowsOnceAtLevel2AndItsButtonBuysTheFireRate()
    {
        var run = new GameRun().WithGameData("{\"coin\":600,\"currentLV\":2}");
        // Clicks the guide's own fire-time button by its full path: 600 coins pay the 550 shown,
        // leaving 50, and the upgrade reaches level 1 on the main panel.
        run.Run("show\nclick PanelMainBeginnerGuidance(Clone)/panel/imgBg/btns/btnFireTime\nshow");
        var s = run.Screens;
        Assert.Equal("550", At(s[0], "PanelMainBeginnerGuidance(Clone)/panel/imgBg/btns/btnFireTime/coinBuy/txtNeedCoin"));
        Assert.DoesNotContain("PanelMainBeginnerGuidance", s[1]);
        Assert.Equal(("50", "LV.1"), (At(s[1], "txtCoin"), At(s[1], Upgrades + "btnFireTime/txtLv")));
        // A later start on the same folder shows no guide, so having shown it once is saved.
        run.Run("show");
        Assert.DoesNotContain("PanelMainBeginnerGuidance", run.LastScreen);
    }
}
