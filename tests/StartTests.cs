/*
 * Checks a fresh start: the config tables load, only chapter 1 exists with the configured start
 * money, and the top menu shows the name, 10 hearts and 0 cash while the tutorial's welcome step
 * is visible.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void NewGameOpensChapterOneWithStartMoneyAndShowsFirstTutorialStep()
    {
        ConfigurationManager config = SystemController.instance.ConfigManager;
        Assert.NotNull(config.ChapterConstInfo.GetGeneratorInfo(205));
        Assert.NotNull(config.GetDailyRewardByDay(Day.Day5));
        Assert.NotEmpty(config.GetUpgradesInfo());
        Assert.NotEmpty(config.GetShopItems());
        Assert.NotNull(Data.GetChapter(1));
        // A new game must not open chapter 2.
        Assert.Null(Data.GetChapter(2));
        Assert.Equal(config.InitConst.DataConst["Chapter_1_Money"], Data.GetMoney(1).ToString());
        Assert.False(string.IsNullOrEmpty(Data.Name));
        // After the first start the player is no longer a first-timer, and the login count is 1.
        Assert.False(Data.IsFirstTimer);
        Assert.Equal(1, Data.ContinuousLoginCount);
        Assert.True(Time.time > 6f, "loading (3 s) then the intro story (3 s)");
        CTopMenu top = CCanvas.instance.topMenu;
        Assert.Equal(Data.Name, top.catName.text);
        Assert.Equal("10", top.heartValue.text);
        Assert.Equal("0", top.cashValue.text);
        Assert.Equal(StepTutorial.ShowHintWelcome, CCanvas.instance.popupTutorial.curStep);
        Assert.True(CCanvas.instance.popupTutorial.gameObject.activeInHierarchy);
        Assert.Empty(Engine.Exceptions);
    }
}
