using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using RENTAREL;
using UnityEngine;
using Xunit;
using static GameRun;

// The battle-side jobs (G5 play, G6 battlefield, G7 waves and freeze, G8 lose, G9 win, G10 coin level), each run
// through the example program as a user does. The enemies' first wave comes at 3.2 s and, left alone, reaches the
// car between 12.8 s and 13.6 s (9.6 s to 10.4 s on the way).
public class BattleJobsTests
{
    const string Hint = "imgSongKai/txt", Guide = "PanelBeginnerGuidance(Clone)/txtTip", Failed = "Level failed", Passed = "Level passed";

    [Fact]
    public void G5_PlayOpensLevelHudAndGuide_TouchClosesIt_HeldFireChargesAtTheUpgradedIntervalUntilRelease()
    {
        // Fire rate 10 shoots every 0.3 s: the 31st shot, which fills the charge, comes 9 s after the press (15 s at
        // rate 0). At x = 33 the soldiers miss every gate, so level 4's barracks stand that long.
        var run = new GameRun().WithGameData("{\"currentLV\":4,\"fireTimeLv\":10}");
        run.Run("click btnPlay\nshow\npress\nmove 400\nshow\nwait 8.3\nshow\nwait 1.3\nshow\nrelease\nshow");
        var s = run.Screens;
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
        var s = run.Screens;
        var playing = s.TakeWhile(x => !x.Contains(Passed)).ToArray();
        Assert.Contains(playing, x => int.TryParse(At(x, "platform/cube/txtPeople"), out int n) && n > 0);
        Assert.Contains(playing, x => int.Parse(At(x, "barracks1/txtHp") ?? "0") is > 0 and < 8);
        Assert.Contains(playing, x => At(x, "barracks1/txtHp") == null && At(x, "barracks2/txtHp") == "8");
        Assert.True(playing.Length < s.Length, "the level was not won");
        Assert.True(int.Parse(At(s.Last(), "Panel_GamePass(Clone)/panel/txtCoin")) > 0);
    }

    [Fact]
    public void G7_FreezeStopsTheFirstWaveForFiveSeconds()
    {
        var run = new GameRun();
        run.Run("click btnPlay\nwait 4\nclick btnBingFeng\nwait 10\nshow\nwait 6\nshow");
        var s = run.Screens;
        Assert.Contains("[AdSdk] OpenAd\n", run.Output);
        Assert.DoesNotContain(Failed, s[0]);   // at 14 s: frozen from 4 s to 9 s, the wave is 5 s late
        Assert.Contains(Failed, s[1]);
    }

    [Fact]
    public void G8_LostLevel_ReviveClearsTheEnemiesAndPlayGoesOn_ReplayRestartsTheLevel()
    {
        // Waves leave the barracks every 6 s from 3.2 s.
        var run = new GameRun();
        run.Run("click btnPlay\nwait 14.5\nshow\nclick btnRevive\nshow\nwait 7\nshow\nwait 8\nshow\nclick btnRePlay\nshow\nwait 11\nshow");
        var s = run.Screens;
        Assert.Contains(Failed, s[0]);
        Assert.Equal("0", At(s[0], "Panel_GameFail(Clone)/panel/imgCoin/txtCoin"));
        Assert.Contains("[AdSdk] OpenAdExpress 700 37 925 222", run.Output);   // AdPage's top-left corner, as in G12
        Assert.DoesNotContain(Failed, s[1]);
        Assert.Equal("0", At(s[1], "txtScore"));
        Assert.DoesNotContain(Failed, s[2]);   // at 21.7 s: the wave sent at 9.2 s is gone
        Assert.Contains(Failed, s[3]);         // the one sent at 15.2 s still comes
        Assert.DoesNotContain(Failed, s[4]);
        Assert.Equal("8", At(s[4], "barracks1/txtHp"));
        Assert.DoesNotContain(Failed, s[5]);   // at 40.7 s: a fresh level's waves start again at 3.2 s
    }

    [Fact]
    public void G9_WonLevel_TheDialsClaimAddsCoinsAdvancesTheLevelAndSaves_OrGoesOnWhenAllUpgradesAreAt10()
    {
        var run = new GameRun();
        run.Run("click btnPlay\npress\nwait 12\nrelease\nshow\n" + string.Concat(Enumerable.Repeat("wait 0.1\nshow\n", 32)) + "click btnADLing\nshow");
        var s = run.Screens;
        int score = int.Parse(At(s[0], "Panel_GamePass(Clone)/panel/txtCoin"));
        Assert.True(score > 0);
        Assert.Contains("[AdSdk] OpenAdExpress 700 37 925 222", run.Output);   // AdPage's top-left corner, as in G12
        var offers = s.Take(33).Select(x => int.Parse(At(x, "btnADLing/txtADCoin"))).Distinct().OrderBy(x => x);
        Assert.Equal(new[] { 2, 3, 4, 5 }.Select(m => m * score), offers);
        var data = run.Saved;
        Assert.Equal(2, data.currentLV);
        Assert.Contains(data.coin - 600, new[] { 2, 3, 4, 5 }.Select(m => m * score));   // +600 on reaching level 2
        Assert.Equal("第2关", At(s.Last(), "imgBg/txtLv"));

        // With every upgrade at 10 the claim goes straight on to the next level.
        run = new GameRun().WithGameData("{\"currentLV\":1,\"fireTimeLv\":10,\"qiangHuaLv\":10,\"passCoinLv\":10}");
        run.Run("click btnPlay\npress\nwait 12\nrelease\nshow\nclick btnLing\nshow");
        s = run.Screens;
        Assert.Contains(Passed, s[0]);
        Assert.Equal("10", At(s[1], "Lv_2(Clone)/barracksWall/barracks1/txtHp"));
        Assert.Equal("0", At(s[1], "txtScore"));
        Assert.Null(At(s[1], "imgBg/txtLv"));
        Assert.Equal(2, run.Saved.currentLV);
    }

    [Fact]
    public void G10_CoinLevelAfterLevel5_CountsDown20SecondsToThePassPanelWithoutAdvancing()
    {
        var run = new GameRun().WithGameData("{\"currentLV\":5,\"fireTimeLv\":10,\"coin\":100}");
        run.Run("click btnPlay\npress\nwait 14\nrelease\nclick btnLing\nshow\nclick btnPlay\nshow\npress\nwait 9.5\nshow\nwait 11\nrelease\nshow\nclick btnLing\nshow");
        var s = run.Screens;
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
        var data = run.Saved;
        Assert.Equal((6, afterLevel5 + score), (data.currentLV, data.coin));
    }
}

// The rules those jobs rest on, in the running main scene (MainSceneFixture): each test plays a level as the Play
// button does and leaves the game in the menu as it found it.
[Collection("Game")]
public class BattleRulesTests : IDisposable
{
    static MainManager Main => MainManager.Instance;
    static GameData Data => Main.GetGameData();
    static Transform Car => GameObject.Find("car").transform;
    static Transform Soldiers => GameObject.Find("OwnSolider").transform;
    static Vector2 Touch(float dx = 0) => new Vector2(540 + dx, 1124);
    readonly (int, int, int) saved;
    readonly GameState state;

    public BattleRulesTests()
    {
        MainSceneFixture.Ensure();
        saved = (Data.currentLV, Data.fireTimeLv, Data.qiangHuaLv);
        state = Main.State;
    }

    public void Dispose()
    {
        Player.PointerUp();
        Player.Flush();
        Clear();
        (Data.currentLV, Data.fireTimeLv, Data.qiangHuaLv) = saved;
        UIManager.Instance.HidePanel<PanelBeginnerGuidance>();
        UIManager.Instance.HidePanel<Panel_GamePass>();
        UIManager.Instance.HidePanel<Panel_GameFail>();
        UIManager.Instance.HidePanel<Panel_Game>();
        Main.ExitGame();
        Main.State = state;
        UIManager.Instance.ShowPanel<Panel_Main>();
        Player.RunFrame();
    }

    /// <summary>Plays `level` as the Play button does; returns the level's root.</summary>
    static Transform Play(int level, int fireTimeLv = 0, int qiangHuaLv = 0)
    {
        (Data.currentLV, Data.fireTimeLv, Data.qiangHuaLv) = (level, fireTimeLv, qiangHuaLv);
        UIManager.Instance.HidePanel<Panel_Main>();
        Main.RestartGame();   // drops the loaded level, loads this one and enters it
        Player.RunFrame();
        return Player.SceneObjects.First(g => g.activeInHierarchy && g.GetComponent<BarracksWallCtrl>() != null).transform.parent;
    }

    static List<GameObject> Alive() => Soldiers.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.gameObject).ToList();

    /// <summary>Takes every soldier off the field: moved away from what they touch, and the fallen ones given time to
    /// go back to the pool.</summary>
    static void Clear()
    {
        foreach (var s in Alive()) s.transform.position = new Vector3(500, 0, 0);
        Player.RunSeconds(0.35f);
        Main.SH.RemoveAtAll();
    }

    /// <summary>Runs frames until one physics step has moved `body` (a live soldier moves in every step).</summary>
    static void Step(Transform body)
    {
        Vector3 at = body.position;
        for (int i = 0; i < 2 && Vector3.Distance(at, body.position) == 0; i++) Player.RunFrame();
    }

    /// <summary>Fires one soldier of `hp` at `pos` and runs a physics step. A pooled soldier keeps its old speed:
    /// it may cover 4 in that step.</summary>
    static GameObject Soldier(Vector3 pos, int hp, Quaternion? rotation = null)
    {
        var before = Alive();
        Main.CreateSoldier(pos, rotation ?? Quaternion.identity, Soldiers, hp);
        var made = Alive().Except(before).Single();
        Step(made.transform);
        return made;
    }

    static bool Shown(string panelPath) => UIManager.Instance.GetPanel<Panel_Game>().m_myTran.Find(panelPath).gameObject.activeSelf;

    [Fact]
    public void MousePos_NoGuideFromLevel5_DragMovesTheCarWithinX33_APressOnTheUiIsIgnored_AFullChargeReleasesAStrongSoldier()
    {
        Play(5, fireTimeLv: 25, qiangHuaLv: 3);   // 0.5 - 25 * 0.02 = 0: a shot every frame
        Assert.Null(UIManager.Instance.GetPanel<PanelBeginnerGuidance>());   // the guide is for levels 1-4
        Player.PointerDown(Touch(), overUI: true);
        Player.PointerMove(Touch(100));
        Player.Flush();
        Assert.Equal((0f, 0), (Car.position.x, Alive().Count));
        Player.PointerUp();
        Player.PointerDown(Touch());
        Player.PointerMove(Touch(100));   // 0.09 a pixel
        Player.Flush();
        Assert.Equal(9f, Car.position.x, 3);
        Player.PointerMove(Touch(1000));
        Player.Flush();
        Assert.Equal(33f, Car.position.x);
        Player.PointerMove(Touch(-1000));
        Player.Flush();
        Assert.Equal(-33f, Car.position.x);

        // A release before the charge is full fires nothing more; the charge is kept for the next hold.
        Player.PointerUp();
        Player.Flush();
        Assert.DoesNotContain(Alive(), s => Main.GetSoldierHP(s) > 1);
        Player.PointerDown(Touch(-1000));
        Player.Flush();
        Player.RunFrames(27);   // 4 shots kept + 28: past 30 (28 alone would not be)
        Assert.True(Shown("panel/imgSongKai"));
        Player.PointerUp();
        Player.Flush();
        Assert.False(Shown("panel/imgSongKai"));
        Assert.Single(Alive(), s => Main.GetSoldierHP(s) == 8);   // 5 + strong-shot level 3
    }

    [Fact]
    public void AFallingSoldierIsPooledOnce_WhenHitAgainOrWhenTheLevelIsLeft_AndSoIsAFallingEnemy()
    {
        Play(1);
        Vector3 far = new Vector3(500, 0, 0);
        foreach (bool leave in new[] { false, true })
        {
            var fallen = Soldier(far, 2);
            Main.SoldierDie(fallen);
            if (leave) Main.SH.RemoveAtAll(); else Main.SoldierBeAttack(fallen, 1);
            Player.RunSeconds(0.35f);
            // The pool hands soldiers out first in, first out: once the fallen one is out again, the next one is another.
            for (int i = 0; i < 1000 && !fallen.activeSelf; i++) Main.CreateSoldier(far, Quaternion.identity, Soldiers, 1);
            int alive = Alive().Count;
            Main.CreateSoldier(far, Quaternion.identity, Soldiers, 1);
            Assert.Equal(alive + 1, Alive().Count);
            Clear();
        }
        // An enemy falling as the level is left is pooled once, and its fall scores nothing then.
        var before = Main.EH.m_enemyDic.Keys.ToList();
        Main.CreateEnemy(far, Quaternion.identity, null, 1);
        var dying = Main.EH.m_enemyDic.Keys.Except(before).Single();
        int score = Main.GetSocre();
        Main.EH.m_enemyDic[dying].ReduceHp(1);
        Main.EH.RemoveAtAll();
        Player.RunSeconds(0.35f);
        for (int i = 0; i < 1000 && !dying.activeSelf; i++) Main.CreateEnemy(far, Quaternion.identity, null, 1);
        int enemies = Main.EH.m_enemyDic.Count;
        Main.CreateEnemy(far, Quaternion.identity, null, 1);
        Assert.Equal((score, enemies + 1), (Main.GetSocre(), Main.EH.m_enemyDic.Count));
        Main.EH.RemoveAtAll();
    }

    [Fact]
    public void CopySoldier_EachGateCopiesItsNumberLessOne_OncePerSoldierAndItsCopies()
    {
        var root = Play(1);
        for (int n = 2; n <= 7; n++)
        {
            Clear();
            var gate = root.Find("gate" + n);
            var soldier = Soldier(gate.position + Vector3.back * 2, 3);
            Assert.Equal(Enumerable.Repeat(3, n), Alive().Select(s => Main.GetSoldierHP(s)));
            if (n > 3) continue;   // from 4 up the copies land at random within 10 and may meet other gates
            // The copies stand in the gate too, and the soldier comes through it again: no more copies.
            soldier.transform.position = gate.position + Vector3.back * 10;
            Step(soldier.transform);
            soldier.transform.position = gate.position;
            Step(soldier.transform);
            Assert.Equal(n, Alive().Count);
        }
    }

    [Fact]
    public void CubeCtrl_AWallTakesTheSoldiersHp_KillsOrWoundsIt_AndAGunWallRaisesTheGun()
    {
        var root = Play(1);
        Transform wall = root.Find("nomalWall"), guns = Car.GetChild(0);
        var soldier = Soldier(wall.position + Vector3.back * 2, 4);   // 10 >= 4: the soldier dies, the wall keeps 6
        Assert.True(Main.GetSoldierHP(soldier) <= 0);
        Assert.Equal("6", wall.Find("txtHp").GetComponent<UnityEngine.UI.Text>().text);
        soldier = Soldier(wall.position + Vector3.back * 2, 9);      // 6 < 9: the soldier keeps 3, the wall falls
        Assert.Equal(3, Main.GetSoldierHP(soldier));
        Player.RunFrame();
        Assert.True(root.Find("nomalWall") == null);
        Assert.True(guns.GetChild(0).gameObject.activeSelf);   // a plain wall leaves the gun as it is

        Soldier(root.Find("doubleGunWall").position + Vector3.back * 2, 10);
        Assert.Equal(new[] { false, true, false }, guns.Cast<Transform>().Select(g => g.gameObject.activeSelf));
        Soldier(root.Find("threeGunWall").position + Vector3.back * 2, 15);
        Assert.Equal(new[] { false, false, true }, guns.Cast<Transform>().Select(g => g.gameObject.activeSelf));
    }

    [Fact]
    public void Platform_TalliesSlowSoldiersHpLessSlowEnemies_MovesThatWayAndSinksPastItsLimit()
    {
        var root = Play(1);
        UnityEngine.Object.Destroy(root.Find("barracksWall").GetComponent<BoxCollider>());   // no turning towards the barracks
        Player.RunFrame();
        var cube = root.Find("platform/cube").GetComponent<MoveCubeCtrl>();
        Vector3 at = cube.transform.position;
        // Put back in place each frame: two walk sideways (counted by hp), one forward at 29 (left out).
        var held = new List<Transform>();
        Vector3 spot = at + new Vector3(-2, 0, 4);
        foreach (var (hp, yaw) in new[] { (3, 90f), (2, 90f), (5, 0f) }) held.Add(Soldier(spot, hp, Quaternion.Euler(0, yaw, 0)).transform);
        void Run(float seconds)
        {
            for (int i = 0; i < seconds * 60; i++) { Player.RunFrame(); foreach (var s in held) s.position = spot; }
        }
        Run(0.7f);
        Assert.Equal("5", cube.txtPeople.text);
        Assert.Equal((true, false), (cube.transform.GetChild(0).gameObject.activeSelf, cube.transform.GetChild(1).gameObject.activeSelf));
        Assert.True(cube.transform.position.z > at.z);

        // Twenty frozen enemies (1 each) outweigh them: back at the top speed of 10.
        at = cube.transform.position;
        for (int i = 0; i < 20; i++) Main.CreateEnemy(at + new Vector3(4, 0, -2), Quaternion.Euler(0, 180, 0), GameObject.Find("EnemyParent").transform, 1);
        Main.BingFeng();
        Run(0.4f);
        Assert.Equal("-15", cube.txtPeople.text);
        Assert.Equal((false, true), (cube.transform.GetChild(0).gameObject.activeSelf, cube.transform.GetChild(1).gameObject.activeSelf));
        float z = cube.transform.position.z;
        Run(0.25f);
        Assert.Equal(z - 2.5f, cube.transform.position.z, 0.2f);

        cube.transform.position = new Vector3(at.x, at.y, cube.Min_Z - 0.5f);   // past a limit it stops, sinks for 1 s and is gone
        Player.RunFrame();
        Assert.Equal("", cube.txtPeople.text);
        Player.RunSeconds(1.1f);
        Assert.True(root.Find("platform") == null);
    }

    [Fact]
    public void Battlefield_WavesFrom3sHeldByTheFreeze_PropsSwingAndMove_DeathAreaClashAndBarracksRubbleThenTheWin()
    {
        var root = Play(1);
        Transform move = root.Find("propMove"), swing = root.Find("propSwing");
        float maxX = 0, minYaw = 0, maxYaw = 0;
        void Run(float seconds)
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                Player.RunFrame();
                float yaw = (swing.eulerAngles.y + 180) % 360 - 180;
                (maxX, minYaw, maxYaw) = (Math.Max(maxX, move.position.x), Math.Min(minYaw, yaw), Math.Max(maxYaw, yaw));
            }
        }
        var enemies = Main.EH.m_enemyDic;
        Run(2.9f);
        Assert.Empty(enemies);
        Run(0.5f);
        Assert.NotEmpty(enemies);
        Main.BingFeng();
        Run(0.1f);
        var held = enemies.Keys.Select(e => e.transform.position).ToList();
        Run(4.7f);
        Assert.Equal(held, enemies.Keys.Select(e => e.transform.position));
        Run(0.4f);
        Assert.All(enemies.Keys.Zip(held), p => Assert.True(p.First.transform.position.z < p.Second.z));
        // The moving gate turns at right_X 20 (4 s out at 5 a second); the swinging bar turns at +-60 degrees.
        Assert.InRange(maxX, 19.9f, 20.2f);
        Assert.True(move.position.x < 10);
        Assert.InRange(minYaw, -61.5f, -58.5f);
        Assert.InRange(maxYaw, 58.5f, 61.5f);

        Assert.True(Main.GetSoldierHP(Soldier(root.Find("deathArea").position, 2)) <= 0);
        int score = Main.GetSocre();
        var before = enemies.Keys.ToList();
        Main.CreateEnemy(new Vector3(45, 0, 20), Quaternion.Euler(0, 180, 0), GameObject.Find("EnemyParent").transform, 1);
        var foe = enemies.Keys.Except(before).Single();
        var soldier = Soldier(new Vector3(45, 0, 18), 3);   // running into it: a clash costs each side 1 hp
        Assert.Equal(2, Main.GetSoldierHP(soldier));
        Player.RunSeconds(0.35f);
        Assert.Equal(score + 1, Main.GetSocre());
        for (int i = 0; i < 100 && !foe.activeSelf; i++) Main.CreateEnemy(new Vector3(500, 0, 0), Quaternion.identity, GameObject.Find("EnemyParent").transform, 1);
        Assert.Equal(1, foe.GetComponent<Rigidbody>().mass);   // the fallen one, reused, is no longer pinned by its death mass

        Transform barracks1 = root.Find("barracksWall/barracks1"), barracks2 = root.Find("barracksWall/barracks2");
        Soldier(barracks1.position, 6);   // 8 - 6 = 2, under 30%: the rubble shows
        Assert.Equal(("2", true), (barracks1.Find("txtHp").GetComponent<UnityEngine.UI.Text>().text, barracks1.GetChild(1).gameObject.activeSelf));
        Soldier(barracks1.position, 2);
        Assert.False(barracks1.gameObject.activeSelf);
        Assert.Equal(GameState.Runtime, Main.State);
        Soldier(barracks2.position, 8);
        Assert.Equal(GameState.Stop, Main.State);
        Assert.NotNull(UIManager.Instance.GetPanel<Panel_GamePass>());
    }
}
