/*
 * Checks the analytics design events the game sends. The tutorial step is sent at startup.
 * Generator 101 is then unlocked and nine posts are bought to reach ten. Regaining focus a day
 * after the last session, followed by a pause, adds the daily, session, ad-count and profit events
 * in this exact order.
 */
using System;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class AnalyticsTests : GameTest
{
    [Fact]
    public void DesignEventsCarryTheValuesTheGameBuilds()
    {
        Assert.Contains("GATutorial:Step01", GameAnalytics.DesignEvents);
        int seen = GameAnalytics.DesignEvents.Count;
        Data.GetChapter(1).Money = 1000;
        Assert.True(Data.UnlockGenerator(1, 101) && Data.BuyGenerator(1, 101, 9));
        Data.lastSes = DateTime.Now.AddDays(-1);
        Engine.ApplicationFocus(true);
        Engine.ApplicationPause(true);
        Assert.Equal(new[] {
            "GAUnlockGeneratorOnFirstDay:Generator101", "GABuyPostGeneratorOnFirstDay:Generator101:Post0010",
            "GAResetPerDay:Chapter01:Day01:Reset00", "GAResetPerDay:Chapter02:Day01:Reset00", "GALogSession:Session01",
            "GAWatchADForBuff:WatchCount00", "GAWatchADForCash:WatchCount00", "GAWatchADForDoubleOfflineCoin:WatchCount00",
            "GAProFitFirstChapterFirstDay:Profit02", "GALogMinuteBySession:Minute00" }, GameAnalytics.DesignEvents.Skip(seen));
    }
}
