/*
 * Checks the shop. Buying through the UI rows and through Data.BuyItem must change cash and game
 * state only as each item allows, and a one-time item must be marked and listed only according to
 * the store's answer.
 */
using System.Linq;
using System.Threading;
using Xunit;

public class ShopTests : GameTest
{
    static ShopItemInfo Item(int id) { return SystemController.instance.ConfigManager.GetShopItemById(id); }
    /// <summary>
    /// Searches inactive children too, so rows in hidden tabs are found.
    /// </summary>
    static UiShopItem Row(UnityEngine.RectTransform c, int id) { return c.GetComponentsInChildren<UiShopItem>(true).First(r => r.id == id); }

    [Fact]
    public void ShopBuffRaisesRevenueSkipDayPaysRewardCashPackageCreditsNothing()
    {
        Data.UnlockGenerator(1, 101);
        Data.Cash = 100;
        // Waits out the bottom menu's click cooldown.
        Thread.Sleep(1600);
        CCanvas.instance.bottomMenu.items[(int)UiBottomMenuItem.Item.Shop].OnClicked();
        Host.Run(0.2f);
        UiShop shop = CCanvas.instance.shop;
        Assert.True(shop.gameObject.activeInHierarchy);
        // Item 7 costs 20 and doubles revenue, so the 5-per-loop generator earns 10.
        Row(shop.itemShopContainer, 7).BuyThisItem();
        Assert.Equal(80u, Data.Cash);
        Assert.Equal("10", Data.GetChapter(1).GetMoneyInLoop(101).ToString());
        Assert.Equal("x2", shop.itemShopContainer.GetComponentInChildren<UiShopBuffItem>().number.text);
        // Item 6 costs 10, pays 5 back and advances the login count from 1 to 2.
        Row(shop.itemShopContainer, 6).BuyThisItem();
        Assert.Equal(80u - 10 + 5, Data.Cash);
        Assert.Equal(2, Data.ContinuousLoginCount);
        shop.EnableTabCashShop();
        Assert.True(shop.tabs[1].activeSelf && !shop.tabs[0].activeSelf);
        // A cash package bought without the store answering paid leaves cash at 75.
        Row(shop.iapContainer, 3).BuyThisItem();
        Assert.Equal(75u, Data.Cash);
    }

    [Theory]
    [InlineData(false, 0u)]
    [InlineData(true, 100u)]
    public void StarterPackCreditsAndGoesOnlyWhenStoreAnswersPaid(bool paid, uint cash)
    {
        CCanvas.instance.shop.SetActive(true);
        Host.Run(0.1f);
        // The flag is reset in finally, so other tests see an unpaid store even if the purchase
        // throws.
        Services.AppStore.PaidForTests = paid;
        try { Row(CCanvas.instance.shop.iapContainer, 1).BuyThisItem(); }
        finally { Services.AppStore.PaidForTests = false; }
        CCanvas.instance.shop.Init();
        Host.Run(0.1f);
        Assert.Equal(cash, Data.Cash);
        Assert.Equal(paid, Data.Check1TimePurchaseItemBought(1));
        // A paid starter pack is removed, leaving four of the five IAP rows.
        Assert.Equal(paid ? 4 : 5, CCanvas.instance.shop.iapContainer.GetComponentsInChildren<UiShopItem>(true).Length);
    }

    [Fact]
    public void PricesAreTakenOnlyWhenAffordableAndOneTimeItemsMarkedOnlyWhenBought()
    {
        Data.Cash = 4;
        // Item 11 costs more than 4, so nothing is taken and the item stays unbought.
        Assert.False(Data.BuyItem(Item(11)));
        Assert.False(Data.Check1TimePurchaseItemBought(11));
        Data.Cash = 40;
        Assert.False(Data.BuyItem(Item(9)));
        Assert.True(Data.BuyItem(Item(11)));
        Assert.True(Data.Check1TimePurchaseItemBought(11));
        // From 40, item 11 costs 10, item 7 costs 20, and item 6 costs 10 but returns 5, leaving
        // 5. Item 9 costs more than 40.
        Assert.True(Data.BuyItem(Item(7)) && Data.BuyItem(Item(6)));
        Assert.Equal(5u, Data.Cash);
        Assert.False(Data.Check1TimePurchaseItemBought(7));
    }
}
