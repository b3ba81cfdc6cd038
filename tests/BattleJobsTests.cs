using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using RENTAREL;
using UnityEngine;
using Xunit;

// The battle-side jobs (G5 play, G6 battlefield, G7 waves and freeze, G8 lose, G9 win, G10 coin level), each run
// through the example program as a user does. The enemies' first wave comes at 3.2 s and, left alone, reaches the
// car at about 12.8 s.
public class BattleJobsTests
{
    const string Hint = "imgSongKai/txt", Guide = "PanelBeginnerGuidance(Clone)/txtTip", Failed = "Level failed", Passed = "Level passed";

    static string[] Screens(GameRun run) =>
        run.Output.Split("--- screen ---").Skip(1).Select(s => s.Split("--- end ---")[0]).ToArray();

    /// <summary>The text shown at the path ending in `path`, or null when nothing active shows it.</summary>
    static string At(string screen, string path) =>
        screen.Split('\n').Select(l => l.TrimEnd('\r').Split(" = ", 2))
            .Where(p => p.Length == 2 && p[0].EndsWith("/" + path)).Select(p => p[1]).FirstOrDefault();

    static GameData Saved(GameRun run) => JsonMapper.ToObject<GameData>(run.GameData);

    [Fact]
    public void G5_PlayOpensLevelHudAndGuide_TouchClosesIt_HeldFireChargesAtTheUpgradedIntervalUntilRelease()
    {
        // Fire rate 10 shoots every 0.3 s: the 31st shot, which fills the charge, comes 9 s after the press (15 s at
        // rate 0). At x = 33 the soldiers miss every gate, so level 4's barracks stand that long.
        var run = new GameRun().WithGameData("{\"currentLV\":4,\"fireTimeLv\":10}");
        run.Run("click btnPlay\nshow\npress\nmove 400\nshow\nwait 8.3\nshow\nwait 1.3\nshow\nrelease\nshow");
        var s = Screens(run);
        Assert.Equal("14", At(s[0], "Lv_4(Clone)/barracksWall/barracks1/txtHp"));
        Assert.Equal("0", At(s[0], "Panel_Game(Clone)/panel/imgScore/txtScore"));
        Assert.NotNull(At(s[0], Guide));
        Assert.Null(At(s[1], Guide));
        Assert.Null(At(s[2], Hint));
        Assert.True(int.Parse(At(s[2], "txtScore")) > 0);
        Assert.Equal("Release to fire", At(s[3], Hint));
        Assert.Null(At(s[3], "Panel_GamePass(Clone)/panel/txtTitle"));
        Assert.Null(At(s[4], Hint));
        Assert.NotNull(At(s[4], Guide));   // shown again after each release on levels 1-4
    }

    [Fact]
    public void G6_LevelPlayedUntilItsBarracksFall_PlatformTallyAndBarracksDamageShown()
    {
        var run = new GameRun();
        run.Run("click btnPlay\npress\nmove 311\n" + string.Concat(Enumerable.Repeat("wait 0.5\nshow\n", 28)));
        var s = Screens(run);
        var playing = s.TakeWhile(x => !x.Contains(Passed)).ToArray();
        Assert.Contains(playing, x => int.TryParse(At(x, "platform/cube/txtPeople"), out int n) && n > 0);
        Assert.Contains(playing, x => int.Parse(At(x, "barracks1/txtHp") ?? "0") is > 0 and < 8);
        Assert.Contains(playing, x => At(x, "barracks1/txtHp") == null && At(x, "barracks2/txtHp") == "8");
        Assert.True(playing.Length < s.Length, "the level was not won");
        Assert.True(int.Parse(At(s.Last(), "Panel_GamePass(Clone)/panel/txtCoin")) >= 16);   // each barracks hp scores
    }

    [Fact]
    public void G7_FreezeStopsTheFirstWaveForFiveSeconds()
    {
        var run = new GameRun();
        run.Run("click btnPlay\nwait 4\nclick btnBingFeng\nwait 9\nshow\nwait 6\nshow");
        var s = Screens(run);
        Assert.Contains("[AdSdk] OpenAd\n", run.Output);
        Assert.DoesNotContain(Failed, s[0]);   // at 13 s: frozen from 4 s to 9 s, the wave is 5 s late
        Assert.Contains(Failed, s[1]);
    }

    [Fact]
    public void G8_LostLevel_ReviveClearsTheEnemiesAndPlayGoesOn_ReplayRestartsTheLevel()
    {
        // One shot down the double-gun wall's lane before the enemies come.
        var run = new GameRun();
        run.Run("click btnPlay\npress\nmove -178\nwait 0.5\nrelease\nwait 13\nshow\nclick btnRevive\nshow\nwait 7\nshow\n" +
                "wait 6\nshow\nclick btnRePlay\nshow");
        var s = Screens(run);
        Assert.Contains(Failed, s[0]);
        Assert.Equal("0", At(s[0], "Panel_GameFail(Clone)/panel/imgCoin/txtCoin"));
        Assert.NotEqual("10", At(s[0], "doubleGunWall/txtHp"));
        Assert.DoesNotContain(Failed, s[1]);
        Assert.Equal("0", At(s[1], "txtScore"));
        Assert.DoesNotContain(Failed, s[2]);   // the wave that was on its way is gone
        Assert.Contains(Failed, s[3]);         // the next wave still comes
        Assert.DoesNotContain(Failed, s[4]);
        Assert.Equal("10", At(s[4], "doubleGunWall/txtHp"));   // a fresh level
        Assert.NotNull(At(s[4], "txtScore"));
    }

    [Fact]
    public void G9_WonLevel_TheDialsClaimAddsCoinsAdvancesTheLevelAndSaves_OrGoesOnWhenAllUpgradesAreAt10()
    {
        var run = new GameRun();
        run.Run("click btnPlay\npress\nwait 12\nrelease\nshow\n" + string.Concat(Enumerable.Repeat("wait 0.1\nshow\n", 32)) + "click btnADLing\nshow");
        var s = Screens(run);
        int score = int.Parse(At(s[0], "Panel_GamePass(Clone)/panel/txtCoin"));
        Assert.True(score >= 16);
        var offers = s.Take(33).Select(x => int.Parse(At(x, "btnADLing/txtADCoin"))).Distinct().OrderBy(x => x);
        Assert.Equal(new[] { 2, 3, 4, 5 }.Select(m => m * score), offers);
        var data = Saved(run);
        Assert.Equal(2, data.currentLV);
        Assert.Contains(data.coin - 600, new[] { 2, 3, 4, 5 }.Select(m => m * score));   // +600 on reaching level 2
        Assert.Equal("第2关", At(s.Last(), "imgBg/txtLv"));

        // With every upgrade at 10 the claim goes straight on to the next level.
        run = new GameRun().WithGameData("{\"currentLV\":1,\"fireTimeLv\":10,\"qiangHuaLv\":10,\"passCoinLv\":10}");
        run.Run("click btnPlay\npress\nwait 12\nrelease\nshow\nclick btnLing\nshow");
        s = Screens(run);
        Assert.Contains(Passed, s[0]);
        Assert.Equal("10", At(s[1], "Lv_2(Clone)/barracksWall/barracks1/txtHp"));
        Assert.Equal("0", At(s[1], "txtScore"));
        Assert.Null(At(s[1], "imgBg/txtLv"));
        Assert.Equal(2, Saved(run).currentLV);
    }

    [Fact]
    public void G10_CoinLevelAfterLevel5_CountsDown20SecondsToThePassPanelWithoutAdvancing()
    {
        var run = new GameRun().WithGameData("{\"currentLV\":5,\"fireTimeLv\":10,\"coin\":100}");
        run.Run("click btnPlay\npress\nwait 14\nrelease\nclick btnLing\nshow\nclick btnPlay\nshow\npress\nwait 9.5\nshow\nwait 11\nrelease\nshow\nclick btnLing\nshow");
        var s = Screens(run);
        Assert.Equal("第6关", At(s[0], "imgBg/txtLv"));
        int afterLevel5 = int.Parse(At(s[0], "imgCoin/txtCoin"));
        Assert.True(afterLevel5 > 100);
        Assert.Contains("LvCoin_", s[1]);
        Assert.Equal("20s", At(s[1], "imgJiShi/txtTime"));
        Assert.Equal("11s", At(s[2], "imgJiShi/txtTime"));
        Assert.Contains(Passed, s[3]);
        int score = int.Parse(At(s[3], "Panel_GamePass(Clone)/panel/txtCoin"));
        Assert.True(score > 0);
        Assert.Equal("第6关", At(s[4], "imgBg/txtLv"));
        var data = Saved(run);
        Assert.Equal((6, afterLevel5 + score), (data.currentLV, data.coin));
    }
}
