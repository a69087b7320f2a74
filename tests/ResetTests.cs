/*
 * Checks the reset cycle. Chapter 1 is reset from the bottom menu or from the popup, chapter 2 is
 * credited by the no-ad, watch-ad or cash path, and the claim formula is checked on its own. Earn
 * fills the debug panel's love fields and clicks it to give the open chapter money.
 */
using System.Collections.Generic;
using System.Threading;
using ScottGarland;
using UnityEngine;
using Xunit;

public class ResetTests : GameTest
{
    static void Earn(string num, string power)
    {
        var gm = CCanvas.instance.debugSetting;
        gm.loveNum.text = num; gm.lovePower.text = power;
        gm.LoveMoneyClicked();
    }

    /// <summary>
    /// Opens the reset popup for chapter 1, ready for one of its buttons.
    /// </summary>
    static CUiResetPopup OpenResetPopup()
    {
        var popup = CCanvas.instance.resetPopup;
        popup.SetChapter(1);
        popup.SetActive(true);
        return popup;
    }

    [Fact]
    public void ResetFromBottomMenuRestartsChapterAndOpensNextWithClaim()
    {
        Data.UnlockGenerator(1, 101);
        Earn("4", "5");
        // Waits out the bottom menu's click cooldown, so the next tap registers.
        Thread.Sleep(1600);
        CCanvas.instance.bottomMenu.items[(int)UiBottomMenuItem.Item.Reset].OnClicked();
        var main = CCanvas.instance.resetMainScreen;
        Assert.Equal("<sprite index=2> 20", main.receivedC2Num.text);
        main.OnResetClicked();
        CCanvas.instance.resetPopup.OnResetClicked();
        CCanvas.instance.resetPopupWithAds.OnNoButtonClicked();
        Host.Run(0.5f);
        Assert.Empty(SystemController.listPopup);
        // After the reset, chapter 1 keeps only its start money of 10 and has no generators, while
        // chapter 2 is credited 20.
        Assert.Equal("10", Data.GetMoney(1).ToString());
        Assert.Empty(Data.GetChapter(1).Generators);
        Assert.Equal("20", Data.GetMoney(2).ToString());
        for (int i = 0; i < 2; i++) // the item stayed on: the first tap turns it off, the second opens the screen again
        {
            Thread.Sleep(1600);
            CCanvas.instance.bottomMenu.items[(int)UiBottomMenuItem.Item.Reset].OnClicked();
            Host.Run(0.5f);
        }
        Assert.True(main.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
        Data.UnlockGenerator(1, 101);
        Assert.Equal("100", Data.GetChapter(1).GetMoneyInLoop(101).ToString()); // 5 x chapter 2 money x buff 1
    }

    [Fact]
    public void ResetScreenOfAChapterNotOpenShowsNothingToClaim()
    {
        // Chapter 2 is not open in a new game, so its reset screen must show zero without
        // throwing.
        CCanvas.instance.SelectChapter(2);
        Thread.Sleep(1600);
        CCanvas.instance.bottomMenu.items[(int)UiBottomMenuItem.Item.Reset].OnClicked();
        var main = CCanvas.instance.resetMainScreen;
        Assert.StartsWith("+ 0.00% <sprite index=2>", main.C2Percent.text);
        Assert.Equal("<sprite index=3> 0", main.receivedC2Num.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LaterResetsCreditTheOpenChapterByNoAdOrCash()
    {
        Earn("4", "5");
        // The no-ad path credits chapter 2 the plain claim of 20.
        OpenResetPopup().OnResetClicked();
        CCanvas.instance.resetPopupWithAds.OnNoButtonClicked();
        Assert.Equal("20", Data.GetMoney(2).ToString());
        Host.Run(3f);
        Earn("9", "5");
        OpenResetPopup().OnResetClicked();
        // Watching the ad credits the claim of 30 plus half, 45, so chapter 2 goes from 20 to 65.
        CCanvas.instance.resetPopupWithAds.OnWatchAdsClicked();
        Assert.Equal("65", Data.GetMoney(2).ToString()); // + 30 + 50 %
        Earn("4", "5");
        OpenResetPopup().OnResetClicked();
        CCanvas.instance.resetPopupWithAds.OnNoButtonClicked();
        Assert.Equal("85", Data.GetMoney(2).ToString());
        // Paying cash doubles a 20 claim to 40, giving 85 + 40 = 125, and it takes 20 of the 25
        // cash.
        Data.Cash = 25;
        Earn("4", "5");
        OpenResetPopup().OnCashPayClicked();
        Assert.Equal("125", Data.GetMoney(2).ToString()); // + 20 x 2
        Assert.Equal(5u, Data.Cash);
    }
}

public class ResetClaimTests
{
    [Theory]
    [InlineData(1, "99999", "100000", "0")]
    [InlineData(1, "100000", "100000", "10")]
    [InlineData(1, "1000000", "100000", "32")]
    [InlineData(2, "44443", "44444", "0")]
    [InlineData(2, "1000000", "44444", "95")]
    [InlineData(3, "1000000000", "0", "0")]
    public void ClaimIsConvertNumTimesSqrtOfEarnedOverQuotient(int chapter, string earned, string first, string claim)
    {
        var misc = new CDataMiscConst(new List<string[]> {
            new[] { "Reset_Claim_Min", "10,20" }, new[] { "Reset_Convert_Num", "1,3" }, new[] { "Reset_Quotient_In_Sqrt", "1000" } });
        Assert.Equal(first, misc.GetFirstValueCanReset(chapter).ToString());
        Assert.Equal(claim, misc.GetClaimResetValue(chapter, new BigInteger(earned)).ToString());
    }
}
