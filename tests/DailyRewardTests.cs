/*
 * Covers the daily reward popup: streak payouts, the rating popup that follows the first collect,
 * the recover popup after a missed day, and how the gap since the last reward sets the popup's day
 * and missing day. The private last-reward time is set through reflection, and NextLogin saves and
 * restarts the game so the startup check reads it.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DailyRewardTests : GameTest
{
    static void LastReward(DateTime t) { typeof(CPlayerData).GetField("lastReceiveDailyReward", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Data, t); }
    static UiDailyRewardPopup Popup { get { return CCanvas.instance.dailyRewardPopup; } }

    void NextLogin(DateTime lastReward)
    {
        LastReward(lastReward);
        CPlayerController.instance.Save(true);
        StartGame();
    }

    [Fact]
    public void NewDayCollectPaysDayOneThenRatingShowsOnceAndOpensStorePage()
    {
        // The last tick of yesterday puts the login on a new day with no day missed.
        NextLogin(DateTime.Now.Date.AddTicks(-1));
        Assert.True(Popup.gameObject.activeInHierarchy);
        Assert.Equal(1, Popup.today);
        Popup.ButtonCollectClicked();
        Host.Run(0.3f);
        Assert.Equal(5u, Data.Cash);
        Assert.Equal(2, Data.ContinuousLoginCount);
        Assert.True(CCanvas.instance.popupRating.gameObject.activeInHierarchy);
        CCanvas.instance.popupRating.OpenRatingApp();
        Host.Run(0.3f);
        Assert.Equal("http://play.google.com/store/apps/details?id=" + Application.identifier, Application.OpenedURLs.Last());
        Assert.False(CCanvas.instance.popupRating.gameObject.activeInHierarchy);
        // Once the store page has been opened, the rating popup is no longer due.
        Assert.False(CCanvas.instance.CheckRatingAppear());
    }

    [Theory]
    [InlineData(true, 25u, 4)]
    [InlineData(false, 5u, 2)]
    public void MissedDayGoesToRecoverPopupWhereAdRecoversAndRefusalResets(bool watch, uint cash, int count)
    {
        Data.ContinuousLoginCount = 2;
        // Thirty hours after the last reward, with a streak of 2, day 2 is the missing day and the
        // collect button stays hidden.
        NextLogin(DateTime.Now.AddHours(-30));
        Assert.Equal(2, Popup.missingDay);
        Assert.False(Popup.buttonCollect.gameObject.activeSelf);
        // After 2.5 s the reward popup gives way to the recover popup.
        Host.Run(2.5f);
        UiRecoverDailyRewardPopup recover = CCanvas.instance.dailyRewardRecoverPopup;
        Assert.True(recover.gameObject.activeInHierarchy && !Popup.gameObject.activeInHierarchy);
        // Watching the ad keeps the streak, so the collect pays 25 cash and moves the count to 4;
        // refusing restarts it, paying 5 cash and leaving 2.
        if (watch) recover.WatchAd(); else recover.RefuseWatchingAd();
        Host.Run(0.3f);
        Assert.True(Popup.gameObject.activeInHierarchy && Popup.buttonCollect.gameObject.activeSelf);
        Popup.ButtonCollectClicked();
        Assert.Equal(cash, Data.Cash);
        Assert.Equal(count, Data.ContinuousLoginCount);
    }

    [Theory]
    [InlineData(1, 0, "RLLLL")]
    [InlineData(2, 0, "CRLLL")]
    [InlineData(3, 2, "CMRLL")]
    [InlineData(7, 0, "CCCCR")]
    [InlineData(6, 5, "CCCCM")]
    public void StreakDaysShowClaimedReadyLockedMissed(int today, int missingDay, string states)
    {
        // Each prefab's day label is overwritten with a letter for claimed, ready, locked or
        // missed, so the clones spell out the state of the four normal days followed by the day-5
        // slot.
        Popup.normalDayRewardClaimedPrefab.day.text = "C";
        Popup.normalDayRewardPrefab.day.text = Popup.day5ReadyPrefab.day.text = "R";
        Popup.normalDayRewardLockedPrefab.day.text = Popup.day5LockedPrefab.day.text = "L";
        Popup.normalDayRewardMissedPrefab.day.text = Popup.day5MissedPrefab.day.text = "M";
        Popup.SetActive(true);
        Popup.today = today;
        Popup.missingDay = missingDay;
        Popup.Init();
        Host.Run(0.1f);
        var items = Popup.normalDayContainer.GetComponentsInChildren<UiDailyRewardItem>().Concat(Popup.day5Container.GetComponentsInChildren<UiDailyRewardItem>());
        Assert.Equal(states, string.Concat(items.Select(i => i.day.text)));
    }

    [Theory]
    [InlineData(1, 5u)]
    [InlineData(3, 15u)]
    [InlineData(8, 50u)]
    public void EachCollectPaysTheStreakDayAndCountsOn(int count, uint cash)
    {
        // Per the cases, streak 1 pays 5 cash, 3 pays 15 and 8 pays 50, and each collect raises
        // the count by one.
        Data.ContinuousLoginCount = count;
        Data.ReceiveDailyReward(1);
        Assert.Equal(cash, Data.Cash);
        Assert.Equal(count + 1, Data.ContinuousLoginCount);
    }

    [Theory]
    [InlineData(-1, 3, 0)]
    [InlineData(30, 4, 3)]
    [InlineData(60, 1, 0)]
    public void LoginAfterAGapContinuesMissesOrRestartsTheStreak(int hoursAgo, int today, int missingDay)
    {
        Data.ContinuousLoginCount = 3;
        // A negative hours value stands for the last tick of yesterday, so the streak of 3 goes on
        // to day 4; 30 hours ago marks day 3 as missed; 60 hours ago starts again at day 1.
        LastReward(hoursAgo < 0 ? DateTime.Now.Date.AddTicks(-1) : DateTime.Now.AddHours(-hoursAgo));
        Assert.True(CCanvas.instance.CheckDailyReward());
        Assert.Equal(today, Popup.today);
        Assert.Equal(missingDay, Popup.missingDay);
    }
}
