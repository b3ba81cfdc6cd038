/*
 * Runs three checks: one through the example program with GameRun, two inside the test process on
 * the shared main scene. Level 1 is played and the pass reward claimed, and the saved coins are
 * compared with the amount the pass panel printed. Effects shown through ToolsManager must all
 * hide together. ShowPictrueNum fills, keeps or hides digit slots under a transform.
 */
using System.Linq;
using System.Text.RegularExpressions;
using RENTAREL;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Three slips, each caught where the game shows it (the picture numbers' test is F3's too).
[Collection("Game")]
public class SlipsTests
{
    [Fact]
    public void PassClaimAddsTheCoinsThePanelShowsWithTheRewardUpgrade()
    {
        var run = new GameRun().WithGameData("{\"coin\":0,\"currentLV\":1,\"passCoinLv\":5}");
        // Fires for 12 seconds to clear level 1, prints the pass panel, then claims the reward and
        // lets the save happen.
        run.Run("click btnPlay\nrelease\npress\nwait 12\nrelease\nshow\nclick btnLing\nwait 1");
        // Reads the coin amount printed for the pass panel's txtCoin line.
        int shown = int.Parse(Regex.Match(run.Output, @"Panel_GamePass\(Clone\)/panel/txtCoin = (\d+)").Groups[1].Value);
        Assert.True(shown > 0);
        // Reaching level 2 adds 600 on top of this level's coins.
        Assert.Matches("\"coin\":" + (shown + 600) + "\\b", run.GameData);
    }

    [Fact]
    public void RemoveAtAllEffectHidesEveryShownEffect()
    {
        MainSceneFixture.Ensure();
        // Four copies of one effect, all expected to be hidden together.
        var effects = Enumerable.Range(0, 4).Select(i => ToolsManager.Instance.ShowEffect("Die_Red", Vector3.zero, Vector3.zero, 5)).ToArray();
        ToolsManager.Instance.RemoveAtAllEffect();
        Assert.All(effects, e => Assert.False(e.activeSelf));
    }

    [Fact]
    public void F3_PictureNumbersFillEverySlot_ATooLongOneChangesNothing_AShorterOneHidesEverySlotBeforeIt()
    {
        MainSceneFixture.Ensure();
        var slots = new GameObject("slots", typeof(RectTransform));
        for (int i = 0; i < 5; i++) new GameObject("n" + i, typeof(RectTransform), typeof(RawImage)).transform.SetParent(slots.transform, false);
        RawImage[] raws = slots.transform.Cast<Transform>().Select(t => t.GetComponent<RawImage>()).ToArray();
        // -4712 needs five slots, a minus and four digits, and all five pictures differ.
        UIManager.Instance.ShowPictrueNum(slots.transform, -4712);
        Player.RunFrames(2);
        Assert.All(raws, r => Assert.True(r.gameObject.activeSelf && r.texture != null, r.name));
        Assert.Equal(5, raws.Select(r => r.texture).Distinct().Count());
        Texture[] before = raws.Select(r => r.texture).ToArray();
        UIManager.Instance.ShowPictrueNum(slots.transform, 123456);   // too long for the slots: nothing changes
        Player.RunFrames(2);
        Assert.Equal(before, raws.Select(r => r.texture));
        // 42 takes the last two slots, and the three before them are hidden.
        UIManager.Instance.ShowPictrueNum(slots.transform, 42);
        Player.RunFrames(2);
        Assert.Equal(new[] { false, false, false, true, true }, raws.Select(r => r.gameObject.activeSelf));
        Object.Destroy(slots);
        Player.RunFrame();
    }
}
