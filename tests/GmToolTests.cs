/*
 * Opens the GM tools from the first bottom list entry and uses them one after another. It adds and
 * takes cash, sets chapter money as a number times a power of ten, skips collect time, checks the
 * best generator and moves the daily reward clock. It then plays an ad and resets data for one
 * chapter and then for all.
 */
using System;
using UnityEngine;
using Xunit;

public class GmToolTests : GameTest
{
    [Fact]
    public void GmToolsEntryOpensToolsThatChangeCashMoneyTimeDaysMarkerAndData()
    {
        var entry = UnityEngine.Object.FindObjectOfType<CBottomItemList>().content.GetChild(0).GetComponent<CBottomItem>();
        Assert.Equal(CBottomItem.Screen.Debug, entry.screen);
        entry.clickHandle();
        var gm = CCanvas.instance.debugSetting;
        Assert.True(gm.gameObject.activeSelf);
        // A negative amount takes cash back: 25 then -5 leaves 20.
        gm.cashNum.text = "25"; gm.AddCashClicked();
        gm.cashNum.text = "-5"; gm.AddCashClicked();
        Assert.Equal(20u, Data.Cash);
        Assert.Equal("20", CCanvas.instance.topMenu.cashValue.text);
        // 3 with power 2 gives 300 in chapter 3.
        gm.powerNum.text = "3"; gm.powerPower.text = "2"; gm.PowerMoneyClicked();
        Assert.Equal("300", Data.GetMoney(3).ToString());

        ((CLockedGenerator)CCanvas.instance.GetGeneratorById(101)).UnlockClicked();
        var gen = Data.GetChapter(1).Generators[101];
        DateTime next = gen.NextCollectTime;
        // The text reads as hours, minutes and seconds, so the next collect comes 90 minutes
        // sooner.
        gm.skipTimeAllGens.text = "1:30:00"; gm.SkiptimeAllGens();
        Assert.Equal(TimeSpan.FromMinutes(90), next - gen.NextCollectTime);
        gm.CheckGDClicked();
        Assert.True(CCanvas.instance.GetGeneratorById(101).bestRevIcon.activeSelf);

        double days = Data.DaysSinceReceiveDailyReward;
        gm.CheatNextDay();
        Assert.InRange(Data.DaysSinceReceiveDailyReward - days, 0.9, 1);
        // Skip day moves the clock about a day and a half further, for 2.4 to 2.5 days in all.
        gm.CheatSkipDay();
        Assert.InRange(Data.DaysSinceReceiveDailyReward - days, 2.4, 2.5);

        Host.Run(3f);
        gm.AdsClicked();
        Assert.Contains("Ads is watched completely!", Debug.Lines);

        gm.ResetDataClicked(4);
        gm.happinessNum.text = "5"; gm.happinessPower.text = "1"; gm.HappinessMoneyClicked();
        Assert.Equal("50", Data.GetMoney(4).ToString());
        gm.furllowerNum.text = "1"; gm.furllowerPower.text = "0"; gm.FurllowerMoneyClicked();
        ((CLockedGenerator)CCanvas.instance.GetGeneratorById(201)).UnlockClicked();
        CCanvas.instance.SelectChapter(2);
        Host.Run(0.2f);
        gm.ResetDataClicked(0);
        Assert.Null(Data.GetChapter(4));
        Assert.Equal("10", Data.GetMoney(1).ToString());
        Assert.Equal(0u, Data.Cash);
        Host.Run(0.2f); // the old room views, until they go, find no generator data, chapter 2's not even its chapter
        Assert.Empty(Engine.Exceptions);
    }
}
