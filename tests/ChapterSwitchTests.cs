/*
 * Switches between chapters 1 and 2, first with the chapter popup's buttons and then with
 * horizontal swipes on the mini generator lists. After each switch it checks which list is shown,
 * the money in the top menu, the chapter rooms and a skinned image's sprite. Chapter 2 is first
 * given money through the GM tool, so the two chapters show different amounts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ChapterSwitchTests : GameTest
{
    /// <summary>
    /// The other chapter's list is indexed as 2 - chapter, which fits only chapters 1 and 2:
    /// chapter 1 checks that list 1 is hidden, chapter 2 checks list 0.
    /// </summary>
    static void AssertShows(int chapter, string money)
    {
        var canvas = CCanvas.instance;
        Assert.Equal(chapter, canvas.chapterId);
        Assert.True(canvas.listMiniGenerator[chapter - 1].gameObject.activeSelf);
        Assert.False(canvas.listMiniGenerator[2 - chapter].gameObject.activeSelf);
        Assert.Equal(money, canvas.topMenu.heartValue.text);
        var skin = CDynamicSkinByChapter.listDynamicSkinItem[0];
        Assert.Same(skin.listSkinByChapter[chapter - 1], skin.GetComponent<Image>().overrideSprite);
    }

    /// <summary>
    /// A positive dx drags right, toward the chapter before. The begin event carries a tenth of the
    /// move as its delta, and a second of game time lets the list settle.
    /// </summary>
    static void Swipe(int chapter, float dx)
    {
        var list = CCanvas.instance.listMiniGenerator[chapter - 1];
        var from = new Vector2(400, 500);
        list.OnBeginDrag(new PointerEventData(null) { position = from, delta = new Vector2(dx / 10, 0) });
        list.OnDrag(new PointerEventData(null) { position = from + new Vector2(dx, 0) });
        list.OnEndDrag(new PointerEventData(null) { position = from + new Vector2(dx, 0) });
        Host.Run(1f);
    }

    [Fact]
    public void PopupButtonsAndSwipesShowTheChosenChapter()
    {
        var gm = CCanvas.instance.debugSetting;
        gm.furllowerNum.text = "7"; gm.furllowerPower.text = "3";
        gm.FurllowerMoneyClicked();
        CCanvas.instance.ActivePopupChapter();
        var popup = CCanvas.instance.popupChapter;
        Assert.Contains("7,010", popup.chapter2Earning.text);
        popup.ButtonChapter2Clicked(popup.content.transform.GetChild(1).gameObject);
        Assert.True(CRoomManager.instance.listRoomC2[0].activeSelf);
        Assert.False(CRoomManager.instance.listRoomC1[0].activeSelf);
        Host.Run(0.5f);
        AssertShows(2, "7,010");
        popup.ButtonChapter1Clicked(popup.content.transform.GetChild(0).gameObject);
        Assert.True(CRoomManager.instance.listRoomC1[0].activeSelf);
        Host.Run(0.5f);
        AssertShows(1, "10");
        popup.CloseClickHandler();
        Swipe(1, 300); // nothing before chapter 1: the list stays, later swipes still switch
        AssertShows(1, "10");
        Swipe(1, -300);
        AssertShows(2, "7,010");
        Swipe(2, 300);
        AssertShows(1, "10");
    }
}
