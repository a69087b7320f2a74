/*
 * Checks the notification schedule. Pausing queues one message per reason, all in the future;
 * focus clears them, and turning notifications off in settings stops later pauses from queuing
 * any. The theories call CNotification directly with a fixed clock, so the expected push times are
 * exact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using Xunit;

public class NotificationTests : GameTest
{
    [Fact]
    public void PauseSchedulesNotificationsAndFocusClearsThem()
    {
        CPlayerChapter chapter = Data.GetChapter(1);
        // 60 money is enough to unlock both generators, which the assert checks.
        chapter.Money = 60;
        Assert.True(chapter.UnlockGenerator(101) && chapter.UnlockGenerator(102));
        chapter.Generators[101].AddModeratorId(1);
        // With collection due 3 s from now on generator 102, the pause includes the
        // ready-to-collect message.
        chapter.Generators[102].NextCollectTime = DateTime.UtcNow.AddSeconds(3);
        Engine.ApplicationPause(true);
        var texts = NotificationManager.Notifications.Select(n => n.Message).ToList();
        // Six reasons are expected, one message each, with no duplicates.
        Assert.Equal(6, texts.Count);
        Assert.Contains("Yarn Play has LOVE ready to collect!", texts);
        Assert.Contains("Your daily reward is waiting!", texts);
        Assert.Contains("Your cats miss you!", texts);
        Assert.Contains("The cats saved up lots of love for you.", texts);
        Assert.Contains("Come back and play with your cats!", texts);
        Assert.Contains("You can open a new room now!", texts);
        Assert.All(NotificationManager.Notifications, n => Assert.True(n.Delay > TimeSpan.Zero));
        Engine.ApplicationFocus(true);
        // Focus must clear the queue as well as keep it from being sent.
        Assert.Empty(NotificationManager.Notifications);
        CCanvas.instance.popUpSetting.NotifyClicked();
        // With notifications switched off, a second pause must queue nothing.
        Engine.ApplicationPause(true);
        Assert.Empty(NotificationManager.Notifications);
    }

    [Fact]
    public void AutoCollectorsDueAtOneTimeStillGiveTheNewRoomNotification()
    {
        CPlayerChapter chapter = Data.GetChapter(1);
        chapter.Money = 60;
        Assert.True(chapter.UnlockGenerator(101) && chapter.UnlockGenerator(102));
        chapter.Generators[101].AddModeratorId(1);
        chapter.Generators[102].AddModeratorId(3);
        DateTime started = DateTime.UtcNow; // loops of 1 s and 3 s started together both end at 3 s
        // Each loop ends one collect duration after the shared start, so both generators fall due
        // at the same moment. The new-room message must still be queued.
        foreach (CPlayerGenerator g in chapter.Generators.Values) g.NextCollectTime = started.AddMilliseconds(g.CollectDuration);
        Engine.ApplicationPause(true);
        Assert.Contains("You can open a new room now!", NotificationManager.Notifications.Select(n => n.Message));
    }

    /// <summary>
    /// Builds times in one fixed month, so only the day and time of day matter.
    /// </summary>
    static DateTime At(int day, int hour, int minute = 0) { return new DateTime(2026, 1, day, hour, minute, 0); }

    [Theory]
    [InlineData(6, 30, 5, 7)]
    [InlineData(7, 30, 6, 7)]
    [InlineData(20, 0, 6, 7)]
    public void DailyRewardIsAtTheNextSevenOClock(int hour, int minute, int day, int pushHour)
    {
        var list = new List<TimeContent>();
        new CNotification().DailyRewardNotification(ref list, At(5, hour, minute));
        Assert.Equal(At(day, pushHour), list.Single().pushTime);
    }

    [Theory]
    [InlineData(5, 5, "6:00 6:30", "7:00 10:00")]              // morning ones wait for 7:00, then 3 h apart
    [InlineData(5, 12, "13:00 14:00 14:30 18:00 19:00", "13:00 16:00 18:00 20:00 22:00")] // 3 h apart until 17:00, then 2 h
    [InlineData(5, 12, "+13:00 +14:00", "+13:00 +16:00")]      // tomorrow's are spaced as tomorrow's day
    public void ConductNotificationSpacesPushTimes(int day, int hour, string pushed, string expected)
    {
        DateTime now = At(day, hour);
        // A "+" prefix puts the time on the next day, for example "+13:00" on day 5 becomes day 6
        // at 13:00.
        Func<string, DateTime> parse = s => now.Date.AddDays(s.StartsWith("+") ? 1 : 0).Add(TimeSpan.Parse(s.TrimStart('+')));
        // Names are n0, n1 and so on, and the third argument alternates between 4 and 3.
        var list = pushed.Split(' ').Select((s, i) => new TimeContent(0, "n" + i, 4 - i % 2, parse(s))).ToList();
        new CNotification().ConductNotification(ref list, now);
        // Push times are compared in sorted order, so the method may return them in any order.
        Assert.Equal(expected.Split(' ').Select(parse), list.Select(t => t.pushTime).OrderBy(t => t));
    }
}
