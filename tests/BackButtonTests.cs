/*
 * Opens the settings popup and then the rating popup, and checks that each Escape press closes
 * only the most recent one and drops it from SystemController's popup list.
 */
using UnityEngine;
using Xunit;

public class BackButtonTests : GameTest
{
    [Fact]
    public void EscapeClosesTheTopMostPopupFirst()
    {
        CCanvas c = CCanvas.instance;
        c.ActivePopupSetting();
        c.ActivePopupRating();
        Host.Run(0.1f);
        Input.PressKey(KeyCode.Escape);
        Host.Run(0.1f);
        Assert.False(c.popupRating.GetActive());
        Assert.Equal(new CPopup[] { c.popUpSetting }, SystemController.listPopup);
        Input.PressKey(KeyCode.Escape);
        Host.Run(0.1f);
        Assert.False(c.popUpSetting.GetActive());
        Assert.Empty(SystemController.listPopup);
    }
}
