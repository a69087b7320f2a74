/*
 * Drives the ad reward and ad boost popups through the top menu, and checks the cash, generator
 * buffs and daily watch counts they leave in the player data. The first test pays out the reward
 * ad. It then opens the boost popup twice, so the second opening has to redraw its detail text for
 * the chosen boost id before the boost ad is watched. The second test moves the private static
 * last-reset times of both info classes back a day through reflection, so the next GetNextItem
 * call of each class starts a new day.
 */
using System;
using System.Linq;
using System.Reflection;
using Xunit;

public class AdsRewardTests : GameTest
{
    [Theory]
    [InlineData(3, "10", 1000u, "Profit x2 for 2 hours")]
    [InlineData(5, "5", 500u, "Collect time x(1 - 0.5) for 2 hours")]
    public void RewardAdGivesCashThenBoostAdBuffsTheChapterForItsHours(int boostId, string revenue, uint collectMs, string detail)
    {
        Data.UnlockGenerator(1, 101);
        Host.Run(3.5f);
        CCanvas.instance.topMenu.AdsClicked();
        Assert.True(CCanvas.instance.popupAdsReward.gameObject.activeInHierarchy);
        CCanvas.instance.popupAdsReward.WatchClicked();
        Assert.InRange(Data.Cash, 5u, 10u);
        Assert.False(CCanvas.instance.popupAdsReward.gameObject.activeInHierarchy);
        Host.Run(0.5f);
        Data.curAdsBoostID = 8 - boostId; // the other boost first: the second opening shows its own text
        CCanvas.instance.topMenu.AdsClicked();
        Host.Run(0.1f);
        CCanvas.instance.popupAdsBoost.CloseClicked();
        Data.curAdsBoostID = boostId;
        CCanvas.instance.topMenu.AdsClicked();
        Host.Run(0.1f);
        Assert.Equal(detail, CCanvas.instance.popupAdsBoost.boostDetail.GetComponent<UnityEngine.UI.Text>().text);
        CCanvas.instance.popupAdsBoost.WatchClicked();
        CPlayerGenerator gen = Data.GetChapter(1).Generators[101];
        // Each case checks one buff: boost 3 leaves 10 per loop and boost 5 a 500 ms collect time,
        // where GeneratorTests shows a plain 101 at 5 and 1000 ms.
        Assert.Equal(revenue, gen.MoneyInLoop.ToString());
        Assert.Equal(collectMs, gen.CollectDuration);
        Assert.InRange((Data.nextAdsBoost - DateTime.Now).TotalHours, 0.9, 2);
    }

    [Fact]
    public void WatchCountsOfEachListResetOnceOnANewDay()
    {
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        typeof(CAdsRewardInfo).GetField("lastTime", flags).SetValue(null, DateTime.Now.AddDays(-1));
        typeof(CAdsBoostInfo).GetField("lastTime", flags).SetValue(null, DateTime.Now.AddDays(-1));
        for (int id = 1; id <= 5; id++) Data.listAdsNumGot[id] = 2;
        CAdsRewardInfo.GetNextItem();
        // Only ids 1 and 2 are cleared by the reward list's reset; ids 3 to 5 wait for the boost
        // list's reset.
        Assert.Equal(new[] { 0, 0, 2, 2, 2 }, Data.listAdsNumGot.Skip(1));
        CAdsBoostInfo.GetNextItem();
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, Data.listAdsNumGot.Skip(1));
        Data.IncreaseAdsNumGotByID(1);
        Data.IncreaseAdsNumGotByID(3);
        CAdsRewardInfo.GetNextItem();
        CAdsBoostInfo.GetNextItem();
        // Neither class resets a second time on the same day, so the counts just added survive.
        Assert.Equal(new[] { 1, 0, 1, 0, 0 }, Data.listAdsNumGot.Skip(1));
    }
}
