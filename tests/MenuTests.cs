/*
 * Tests the bottom menu panels for moderators, upgrades and achievements, and the player data
 * rules behind them. Costs are paid in each chapter's money or in cash. Moderators auto-collect
 * and discount posts. Upgrades multiply the loop money of listed generators or raise a chapter's
 * currency buff, and milestones multiply profit and speed. Own gives chapter 1 a billion money and
 * unlocks the given generators, and Open waits on the real clock before each menu click.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    static CCanvas C { get { return CCanvas.instance; } }
    static CPlayerChapter Ch(int id) { return Data.GetChapter(id); }

    static void Open(UiBottomMenuItem.Item item)
    {
        // The sleep lets 1.6 s of real time pass before the click; the toggle test shows that a
        // second click without such a wait leaves the open panel as it is.
        Thread.Sleep(1600);
        C.bottomMenu.items[(int)item].OnClicked();
        Host.Run(0.3f);
    }

    static T Row<T>(Component container, Func<T, bool> match) where T : Component
    {
        return container.GetComponentsInChildren<T>().FirstOrDefault(match);
    }

    /// <summary>
    /// BigInteger values are compared by their decimal text.
    /// </summary>
    static void Is(long expected, ScottGarland.BigInteger actual) { Assert.Equal(expected.ToString(), actual.ToString()); }

    void Own(params int[] gens)
    {
        Ch(1).Money = 1000000000;
        foreach (int g in gens) Data.UnlockGenerator(1, g);
    }

    [Fact]
    public void HiringModeratorsTakesCostAutoCollectsDiscountsPostsAndDropsRow()
    {
        Own(101, 102);
        // The two prefab sizes set next fix the row heights that the layout check after the
        // purchase relies on.
        var mods = C.menuModerators;
        ((RectTransform)mods.topItemPrefab.transform).sizeDelta = new Vector2(700, 150);
        ((RectTransform)mods.itemPrefab.transform).sizeDelta = new Vector2(700, 100);
        Open(UiBottomMenuItem.Item.Moderators);
        Assert.True(mods.gameObject.activeSelf);
        Assert.Equal(new[] { 1, 2, 3, 4 }, mods.itemsContainer.GetComponentsInChildren<UiModeratorItem>().Select(r => r.id).OrderBy(i => i));
        Assert.Equal("Tom the Tapper", Row<UiModeratorItem>(mods.itemsContainer, r => r.id == 1).moderatorName.text);

        var money = Ch(1).Money;
        Row<UiModeratorItem>(mods.itemsContainer, r => r.id == 1).OnButtonBuyClicked();
        Row<UiModeratorItem>(mods.itemsContainer, r => r.id == 2).OnButtonBuyClicked();
        Host.Run(0.1f);
        // The 1100 is 100 for moderator 1, as the last test shows, plus 1000 for moderator 2.
        Assert.Equal(money - 1100, Ch(1).Money);
        Assert.Null(Row<UiModeratorItem>(mods.itemsContainer, r => r.id == 1));
        // the bought top row's place goes to a plain row: under the intro (8 + 100 + 8) by 100 / 2, the next 10 + 100 below it
        Assert.Equal(new[] { -166f, -276f }, new[] { 0, 1 }.Select(i => ((RectTransform)mods.GetItemByIndex(i).transform).anchoredPosition.y));

        CPlayerGenerator g = Ch(1).Generators[101];
        Assert.True(g.IsAutoTap());
        // With 101 on auto tap, a next collect time 2.5 s in the past brings 15 money within one
        // short frame step, with no click.
        g.NextCollectTime = DateTime.UtcNow.AddSeconds(-2.5);
        money = Ch(1).Money;
        Host.Run(0.1f);
        Assert.Equal(money + 15, Ch(1).Money);
        Assert.True(Ch(1).Generators[102].NextCollectTime > DateTime.UtcNow.AddYears(1));

        GeneratorInfo info = SystemController.instance.ConfigManager.ChapterConstInfo.GetGeneratorInfo(101);
        money = Ch(1).Money;
        // With the moderator hired, ten posts cost GetCostNewPost with a third argument of 10,
        // which is below the price at 0.
        Assert.True(Data.BuyGenerator(1, 101, 10));
        Assert.Equal(money - info.GetCostNewPost(1, 10, 10), Ch(1).Money);
        Assert.True(info.GetCostNewPost(1, 10, 10) < info.GetCostNewPost(1, 10, 0));

        mods.OnButtonClosedClicked();
        Host.Run(0.2f);
        Assert.False(mods.gameObject.activeSelf);
        Assert.False(C.bottomMenu.items[0].IsActive);
    }

    [Fact]
    public void UpgradesMultiplyListedGeneratorsAndRaiseCurrencyBuff()
    {
        Own(101);
        Open(UiBottomMenuItem.Item.Upgrades);
        UiUpgrades up = C.upgradesPopup;
        // With only 101 owned, tab 1 lists upgrade 11 alone; buying it triples 101's loop money
        // and empties the tab.
        Assert.Equal(new[] { 11 }, up.tab1ItemsContainer.GetComponentsInChildren<UiUpgradeItem>().Select(r => r.Id));

        var rev = Ch(1).Generators[101].MoneyInLoop;
        Row<UiUpgradeItem>(up.tab1ItemsContainer, r => r.Id == 11).OnButtonBuyClicked();
        Host.Run(0.1f);
        Assert.Equal(rev * 3, Ch(1).Generators[101].MoneyInLoop);
        Assert.Empty(up.tab1ItemsContainer.GetComponentsInChildren<UiUpgradeItem>());

        Data.OpenChapter(2);
        Ch(2).Money = 1000;
        up.EnableTab2();
        Host.Run(0.1f);
        Assert.True(up.tabs[1].activeSelf && !up.tabs[0].activeSelf);
        double buff = Ch(1).NextCurrencyBuff;
        // Upgrade 23 is paid with 100 of chapter 2's money and adds 1 to chapter 1's next currency
        // buff.
        Row<UiUpgradeItem>(up.tab2ItemsContainer, r => r.Id == 23).OnButtonBuyClicked();
        Assert.Equal(buff + 1, Ch(1).NextCurrencyBuff, 6);
        Is(900, Ch(2).Money);

        Data.Cash = 100;
        up.EnableTab3();
        Host.Run(0.1f);
        rev = Ch(1).Generators[101].MoneyInLoop;
        // Upgrade 7 costs 20 cash and doubles 101's loop money.
        Row<UiUpgradeItem>(up.tab3ItemsContainer, r => r.Id == 7).OnButtonBuyClicked();
        Assert.Equal(rev * 2, Ch(1).Generators[101].MoneyInLoop);
        Assert.Equal(80u, Data.Cash);

        // After 102 to 110 are owned and the panel is reopened, tab 1 offers upgrade 16, which
        // doubles both 101 and 106.
        Own(102, 103, 104, 105, 106, 107, 108, 109, 110);
        up.OnButtonCloseClicked();
        Host.Run(0.2f);
        Open(UiBottomMenuItem.Item.Upgrades);
        up.EnableTab1();
        rev = Ch(1).Generators[101].MoneyInLoop;
        var rev106 = Ch(1).Generators[106].MoneyInLoop;
        Row<UiUpgradeItem>(up.tab1ItemsContainer, r => r.Id == 16).OnButtonBuyClicked();
        Assert.Equal(rev * 2, Ch(1).Generators[101].MoneyInLoop);
        Assert.Equal(rev106 * 2, Ch(1).Generators[106].MoneyInLoop);
    }

    [Fact]
    public void ReceivingAnAchievementAppliesItsMultiplier()
    {
        Own(101);
        // Nine more posts bring 101 to 10, which meets its first goal.
        Data.BuyGenerator(1, 101, 9);
        Open(UiBottomMenuItem.Item.Achievements);
        var items = C.achievementsPopup.container;
        var row = Row<UiPostAchievementItem>(items, r => r.GenId == 101);
        Assert.Equal("10/10", row.goal.text);
        Assert.Equal("0/10", Row<UiPostAchievementItem>(items, r => r.GenId == 102).goal.text);
        Assert.Equal(Enumerable.Range(101, 10), items.GetComponentsInChildren<UiPostAchievementItem>().Select(r => r.GenId));
        var last = Row<UiPostAchievementItem>(items, r => r.GenId == 110);
        Assert.Equal("Royal Cushion 0/10 Profit x2", last.title.text + " " + last.goal.text + " " + last.desc.text);

        var rev = Ch(1).Generators[101].MoneyInLoop;
        // Receiving it doubles the loop money, records 10 as the last goal and moves the row on to
        // a goal of 25.
        row.AchievementReceived();
        Assert.Equal(rev * 2, Ch(1).Generators[101].MoneyInLoop);
        Assert.Equal(10, Ch(1).Generators[101].LastAchievementGoal);
        Assert.Equal("10/25", row.goal.text);
    }

    [Fact]
    public void BottomMenusOpenOnePanelAtATimeAndToggle()
    {
        UiBottomMenuItem[] items = C.bottomMenu.items;
        Open(UiBottomMenuItem.Item.Moderators);
        // Opening one panel closes the other, while a quick second click without the real-time
        // wait leaves Upgrades open; Open's waited click then closes it.
        items[(int)UiBottomMenuItem.Item.Upgrades].OnClicked();
        Host.Run(0.2f);
        Assert.False(C.menuModerators.gameObject.activeSelf);
        Assert.True(C.upgradesPopup.gameObject.activeSelf);
        items[(int)UiBottomMenuItem.Item.Upgrades].OnClicked();
        Host.Run(0.2f);
        Assert.True(C.upgradesPopup.gameObject.activeSelf);
        Open(UiBottomMenuItem.Item.Upgrades);
        Assert.False(C.upgradesPopup.gameObject.activeSelf);
        Assert.DoesNotContain(items, i => i.IsActive);

        CBottomItem[] list = UnityEngine.Object.FindObjectOfType<CBottomItemList>().content.GetComponentsInChildren<CBottomItem>();
        Assert.Equal(new[] { "Debug", "Shop", "Moderators", "Upgrades", "Achievements", "Reset", "Friends", "Settings" }, list.Select(i => i.screen.ToString()));
        Action<CBottomItem.Screen> click = s => { list.First(i => i.screen == s).clickHandle(); Host.Run(0.2f); };
        click(CBottomItem.Screen.Shop);
        // Settings replaces Shop, and a second Settings click closes it, leaving no item active.
        click(CBottomItem.Screen.Settings);
        Assert.False(C.shop.gameObject.activeSelf);
        Assert.True(C.popUpSetting.gameObject.activeSelf);
        click(CBottomItem.Screen.Settings);
        Assert.False(C.popUpSetting.gameObject.activeSelf);
        Assert.DoesNotContain(list, i => i.IsActive);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MilestonesMultiplyProfitAndSpeedUpToTheClaimedGoal()
    {
        Own(101);
        // With 200 posts, each claimed milestone sets the loop money to 5 × 200 times its profit
        // multiplier and divides the 1000 ms collect by its speed multiplier: at goal 50 that
        // gives 6000 and 500 ms.
        Ch(1).SetNumberGenerator(101, 200);
        CPlayerGenerator g = Ch(1).Generators[101];
        // The goal of 1200 lies above the 200 posts, so it can't be claimed yet.
        Assert.False(Data.AchievementReceived(101, 1200));
        // goal, profit and speed multipliers of all milestones up to it (Unlocks.txt)
        foreach (int[] c in new[] { new[] { 10, 2, 1 }, new[] { 25, 2, 2 }, new[] { 50, 6, 2 }, new[] { 100, 6, 4 }, new[] { 200, 30, 4 } })
        {
            Assert.True(Data.AchievementReceived(101, c[0]));
            Ch(1).RecalculateGeneratorInfo(101);
            Is(5 * 200 * c[1], g.MoneyInLoop);
            Assert.Equal(1000u / (uint)c[2], g.CollectDuration);
        }
        UnlockInfo.Item next = SystemController.instance.ConfigManager.GetUnlockInfo().GetNextUnlockItem(101, 201);
        Assert.Equal(1200, next.Goal);
        Assert.Equal(5, next.ProfitMultiplier);
    }

    [Fact]
    public void CurrencyBoostUpgradesCountForTheirOwnChapter()
    {
        Own(101);
        for (int c = 2; c <= 3; c++) { Data.OpenChapter(c); Ch(c).Money = 1000; }
        // The upgrades test shows 23 adding 1 to chapter 1's buff. Together these four lift
        // chapter 1 by 1.5 and chapter 2 by 0.5 over their base buffs, while chapter 1's profit
        // upgrade buff stays 1.0.
        foreach (int id in new[] { 1, 23, 2, 11 }) Assert.True(Data.BuyUpgrade(id));
        double baseBuff = SystemController.instance.ConfigManager.MiscConst.C2BuffC1;
        Assert.Equal(baseBuff + 1.5, Ch(1).NextCurrencyBuff, 6);
        Assert.Equal(SystemController.instance.ConfigManager.MiscConst.C3BuffC2 + 0.5, Ch(2).NextCurrencyBuff, 6);
        Assert.Equal(1.0, Ch(1).GetUpgradeBuff(UpgradeItemInfo.Type.Profit));
    }

    [Fact]
    public void ModeratorsArePaidInTheirCurrencyOnlyOnceAndOnlyForOwnedGenerators()
    {
        Own(101);
        Ch(1).Money = 99;
        // Moderator 1 costs 100, so 99 is refused and nothing is taken. Moderator 3 is refused
        // even with 5000, and a second hire of moderator 1 is refused.
        Assert.False(Data.BuyModerator(1));
        Is(99, Ch(1).Money);
        Ch(1).Money = 5000;
        Assert.False(Data.BuyModerator(3));
        Assert.True(Data.BuyModerator(1));
        Assert.False(Data.BuyModerator(1));
        Is(4900, Ch(1).Money);

        Data.OpenChapter(2);
        Ch(2).Money = 1000;
        Data.UnlockGenerator(2, 201);
        // Moderator 8 is paid with 110 of chapter 2's money, and chapter 1's money is left
        // untouched.
        Assert.True(Data.BuyModerator(8));
        Is(890, Ch(2).Money);
        Is(4900, Ch(1).Money);
    }
}
