/*
 * Checks saving and loading. A pause writes three files and a restart reads back the name, the
 * music flag and the chapter start time, then pays the offline earnings through the welcome-back
 * popup. Further tests check that a shorter save shrinks the file and that offline loops are
 * capped.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ScottGarland;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void PauseSavesAndNextStartPaysOfflineEarningsThroughWelcomeBack()
    {
        // Unlocks 101 through its locked placeholder, then collects from the live generator, which
        // is not a CLockedGenerator.
        CCanvas.instance.listMiniGenerator[0].GetComponentsInChildren<CLockedGenerator>().First(g => g.id == 101).UnlockClicked();
        Host.Run(0.2f);
        CCanvas.instance.listMiniGenerator[0].GetComponentsInChildren<CGenerator>().First(g => g.id == 101 && !(g is CLockedGenerator)).CollectMoneyClicked();
        CCanvas.instance.ActivePopupSetting();
        CCanvas.instance.popUpSetting.MusicClicked();
        CCanvas.instance.popUpSetting.CloseButtonClicked();
        Host.Run(0.2f);
        DateTime started = CPlayerController.instance.GdSetting.chapterStartTime[0];
        string name = Data.Name;
        Engine.ApplicationPause(true);
        Assert.All(new[] { "player.dat", "player.set", "gdSetting.set" }, f => Assert.True(File.Exists(Path.Combine(Folder, f)), f));
        SystemController.instance.QuitGame();
        Assert.True(Engine.QuitRequested);
        // Lets at least one second pass, so the next start sees time away.
        Thread.Sleep(1100);

        StartGame();
        Assert.Equal(name, Data.Name);
        Assert.False(CPlayerController.instance.PlayerSetting.IsMusicOn);
        Assert.Equal(started, CPlayerController.instance.GdSetting.chapterStartTime[0]);
        CUiWelcomeBack popup = CCanvas.instance.welcomeBackPopup;
        Assert.Contains(popup, SystemController.listPopup);
        // The away time must show zero hours and minutes, as only about a second passed.
        Assert.StartsWith("You were away for  <color=#000000>00h 00m 0", popup.offlineTime.text);
        popup.OnScreen1WatchAdsClicked();
        Host.Run(1f);
        Data.Cash = 10;
        popup.OnScreen2CashPayClicked();
        // Paying on the second screen takes all 10 cash.
        Assert.Equal(0u, Data.Cash);
        popup.CollectAndCloseClicked();
        Assert.Equal(new BigInteger(5 * 2 * 3), Data.GetMoney(1));
        Host.Run(1f);
        Assert.DoesNotContain(popup, SystemController.listPopup);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASaveShorterThanTheLastLeavesNoOldBytes()
    {
        string file = Path.Combine(Folder, "player.dat");
        Data.Name = new string('x', 1000);
        CPlayerController.instance.Save(true);
        long longer = new FileInfo(file).Length;
        Data.Name = "Tom";
        CPlayerController.instance.Save(true);
        // The file must shrink by more than 900 of the removed 1000 name characters, so no tail of
        // the longer save remains.
        Assert.True(new FileInfo(file).Length < longer - 900);
    }

    [Theory]
    [InlineData(false, 2, 1)]
    [InlineData(true, 2, 2 * 3600 + 1)]
    [InlineData(true, 20, 8 * 3600 + 1)]
    public void OfflineEarningsAreCappedAtOfflineMax(bool autoTap, int hoursAway, int loops)
    {
        CPlayerChapter chapter = Data.GetChapter(1);
        Assert.True(chapter.UnlockGenerator(101));
        if (autoTap) chapter.Generators[101].AddModeratorId(1);
        // The extra 500 ms moves the due time past a whole second, so the loop count is exact.
        chapter.Generators[101].NextCollectTime = CPlayerController.instance.StartGameTime.ToUniversalTime().AddHours(-hoursAway).AddMilliseconds(-500);
        Assert.Equal(new BigInteger(5 * loops), chapter.GetMoneyCanCollect(101));
        // Collecting with factor 2 pays double, so chapter money becomes 10 per loop.
        Assert.True(chapter.CollectMoney(101, 2, true));
        Assert.Equal(new BigInteger(10 * loops), chapter.Money);
    }
}
