/*
 * Exercises the process-wide DataManager singleton and the GameDataHandle save file inside the
 * test process. Both classes are in the Game collection, so they do not run alongside other tests
 * touching that state. MoneyTests calls Init before each test and then sets the values it needs,
 * and reading back after a second Init shows what was stored. GameDataTests deletes GameData.json
 * before each test, so Init starts from a missing file. It uses a fresh handle to see what a next
 * start would read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RENTAREL;
using UnityEngine;
using Xunit;

// F10: money and the two counters (DataManager through GoldHandle), kept in PlayerPrefs.
[Collection("Game")]
public class MoneyTests
{
    public MoneyTests()
    {
        DataManager.Instance.Init();
    }

    [Fact]
    public void IncomeAndSpendingAreKeptAndReadBackAtTheNextInit()
    {
        DataManager dm = DataManager.Instance;
        dm.SetGold(0);
        // From 0: 1500 in, then 500 out, leaves the 1000 expected after Init.
        Assert.True(dm.IncomeExpensesMoney(1500));
        Assert.True(dm.IncomeExpensesMoney(-500));
        dm.SetBest(42);

        dm.Init();
        Assert.Equal(1000, dm.GetGold());
        Assert.Equal(42, dm.GetBest());
    }

    [Fact]
    public void SpendingBeyondTheBalanceIsRefusedAndStillReportsTheBalance()
    {
        DataManager dm = DataManager.Instance;
        List<string> seen = new List<string>();
        Action<string> listener = seen.Add;
        dm.SetGold(30);
        // Of the changes below, only the +1200 adds to MoneyExp.
        int exp = dm.MoneyExp;
        dm.RegisterMoneyChange(listener);
        dm.RegisterMoneyChange(listener);   // a second registration is ignored

        Assert.False(dm.IncomeExpensesMoney(-31));
        Assert.Equal(30, dm.GetGold());
        Assert.True(dm.IncomeExpensesMoney(-30));
        Assert.Equal(0, dm.GetGold());
        Assert.True(dm.IncomeExpensesMoney(1200));
        // The listener hears the balance after each change, the refused -31 included, which
        // reports the unchanged 30. Then 0 after spending all of it, and 1200 shortened to 1.2K.
        Assert.Equal(new[] { "30", "0", "1.2K" }, seen);
        Assert.Equal(exp + 1200, dm.MoneyExp);   // spending never lowers it

        dm.UnregisterMoneyChange(listener);
        dm.IncomeExpensesMoney(1);
        // After unregistering, the +1 adds no fourth entry.
        Assert.Equal(3, seen.Count);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void CountersGainSpendRefuseAndReadBack(int which)
    {
        DataManager dm = DataManager.Instance;
        // Picks the change and read methods of one counter as delegates, so one body tests either
        // counter.
        Func<int, bool> change = which == 1 ? (Func<int, bool>)dm.IncomeExpensesParameter1 : dm.IncomeExpensesParameter2;
        Func<int> get = which == 1 ? (Func<int>)dm.GetParameter1 : dm.GetParameter2;
        List<int> seen = new List<int>();
        Action<int> listener = seen.Add;
        if (which == 1) { dm.SetParameter1(5); dm.RegisterParameter1Change(listener); }
        else { dm.SetParameter2(5); dm.RegisterParameter2Change(listener); }

        // From 5: +3 gives 8, -9 is refused and reports 8, -8 gives 0, hence the 8, 8, 0 seen
        // below.
        Assert.True(change(3));
        Assert.False(change(-9));
        Assert.True(change(-8));
        Assert.Equal(new[] { 8, 8, 0 }, seen);
        Assert.True(change(4));

        if (which == 1) dm.UnregisterParameter1Change(listener); else dm.UnregisterParameter2Change(listener);
        // The last +4 (0 to 4) was made after unregistering the listener and must survive Init.
        dm.Init();
        Assert.Equal(4, get());
    }

    [Theory]
    [InlineData(1000, "1000")]
    [InlineData(499999, "499.9K")]
    [InlineData(500000, "0.5M")]
    public void CountStringGoldShortensToKAndM(int money, string text)
    {
        // 1000 stays whole, 499999 is cut to 499.9K rather than rounded up, and at 500000 the unit
        // becomes M.
        Assert.Equal(text, DataManager.Instance.CountStringGold(money));
    }
}

// GameDataHandle: GameData.json in the persistent data folder.
[Collection("Game")]
public class GameDataTests
{
    private readonly string file;

    public GameDataTests()
    {
        file = Path.Combine(Application.persistentDataPath, "GameData.json");
        // File.Delete does nothing when the file is absent, so each test starts with no save
        // either way.
        File.Delete(file);
    }

    [Fact]
    public void AMissingFileIsMadeWithDefaultsAndSavedDataIsReadAtTheNextInit()
    {
        // With no file, Init writes one holding the defaults, among them level 1 and shake on.
        GameDataHandle first = new GameDataHandle();
        first.Init();
        Assert.True(File.Exists(file));
        Assert.Equal(1, first.m_GameData.currentLV);
        Assert.True(first.m_GameData.isShake);

        first.m_GameData.coin = 777;
        first.m_GameData.currentLV = 6;
        first.m_GameData.isShake = false;
        first.m_GameData.yinYueValue = 0;
        first.SaveJson_GameData();

        GameDataHandle next = new GameDataHandle();
        next.Init();
        Assert.Equal(777, next.m_GameData.coin);
        Assert.Equal(6, next.m_GameData.currentLV);
        Assert.False(next.m_GameData.isShake);
        Assert.Equal(0, next.m_GameData.yinYueValue);
    }

    [Fact]
    public void FieldsAbsentFromTheFileKeepTheirDefaults()
    {
        // A file naming only coin: every other field keeps its default.
        File.WriteAllText(file, "{\"coin\":5}");
        GameDataHandle handle = new GameDataHandle();
        handle.Init();
        Assert.Equal(5, handle.m_GameData.coin);
        Assert.Equal(1, handle.m_GameData.currentLV);
        Assert.Equal(1, handle.m_GameData.yinXiaoValue);
        Assert.True(handle.m_GameData.isNewPlayer);
    }
}
