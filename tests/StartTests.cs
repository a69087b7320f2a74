using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void NewGameOpensChapterOneWithStartMoneyAndShowsFirstTutorialStep()
    {
        Assert.NotNull(Data.GetChapter(1));
        Assert.Null(Data.GetChapter(2));
        Assert.Equal(SystemController.instance.ConfigManager.InitConst.DataConst["Chapter_1_Money"], Data.GetMoney(1).ToString());
        Assert.False(string.IsNullOrEmpty(Data.Name));
        Assert.Equal(Data.Name, CCanvas.instance.topMenu.catName.text);
        Assert.Equal(StepTutorial.ShowHintWelcome, CCanvas.instance.popupTutorial.curStep);
        Assert.True(CCanvas.instance.popupTutorial.gameObject.activeInHierarchy);
        Assert.Empty(Engine.Exceptions);
    }
}
