/*
 * Builds and runs the three-tab upgrades menu for the current chapter. Start measures the prefab
 * heights, then loads upgrade config into per-chapter sorted lists, then loads revenue-buff shop
 * items by chapter. Only after that does it build the tabs and show the active one. Each tab holds
 * an info header followed by rows: a taller top row and uniform rows below it.
 * AdjustTabItemsPosition stacks these rows vertically and resizes the container to fit. When a row
 * is bought, RemoveItem deletes it and runs the same layout again, so the rows below move up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiUpgrades : CMenu {

    /// <summary>
    /// The numeric values double as indexes into activeTabs, inactiveTabs and tabs.
    /// </summary>
    public enum UpgradeTab {
        TAB1 = 0,
        TAB2,
        TAB3
    }

    public GameObject[] activeTabs;
    public GameObject[] inactiveTabs;
    public GameObject[] tabs;
    public UiUpgradeInfo upgradeInfoPrefab;
    public UiUpgradeItem topItemPrefab;
    public UiUpgradeItem itemPrefab;
    public RectTransform tab1ItemsContainer;
    public RectTransform tab2ItemsContainer;
    public RectTransform tab3ItemsContainer;
    public Text tab1Text;
    public Text tab2Text;
    public Image tab1Icon;
    public Image tab2Icon;

    public Sprite[] tabIcons;

    /// <summary>
    /// offsetTop and gapBetweenItems are in the container's local units and feed only
    /// AdjustTabItemsPosition.
    /// </summary>
    float offsetTop = 8f;
    float gapBetweenItems = 10f;

    /// <summary>
    /// Read once from the prefabs in Start; layout assumes every instance keeps its prefab's
    /// height.
    /// </summary>
    float upgradeInfoHeight;
    float itemHeight;
    float topItemHeight;

    UiUpgradeInfo tab1Info;
    UiUpgradeInfo tab2Info;
    UiUpgradeInfo tab3Info;

    List<UiUpgradeItem> tab1Items;
    List<UiUpgradeItem> tab2Items;
    List<UiUpgradeItem> tab3Items;

    UpgradeTab activeTab;

    /// <summary>
    /// Named by chapter and tab, e.g. upgradesC2T1 holds chapter 2's first-tab upgrades. Keys are
    /// upgrade ids, so rows appear in ascending id order.
    /// </summary>
    SortedList<int, UpgradeItemInfo> upgradesC1T1;
    SortedList<int, UpgradeItemInfo> upgradesC1T2;
    SortedList<int, UpgradeItemInfo> upgradesC2T1;
    SortedList<int, UpgradeItemInfo> upgradesC2T2;

    bool isDataPrepared = false;

    private int curChapterId;

    /// <summary>
    /// Indexed by chapter id, 0 to 4. An entry stays null when that chapter has no revenue buffs.
    /// </summary>
    private SortedList<int, ShopItemInfo>[] permanentBuffs;


    /// <summary>
    /// Order matters. The heights must be known before any layout. PrepareData must run before
    /// InitTabs, which returns early otherwise. PrepareTabCash must fill permanentBuffs before
    /// InitTabCash reads it.
    /// </summary>
    void Start () {
        RectTransform itemRT = itemPrefab.GetComponent<RectTransform>();
        itemHeight = itemRT.rect.height;
        itemRT = topItemPrefab.GetComponent<RectTransform>();
        topItemHeight = itemRT.rect.height;
        itemRT = upgradeInfoPrefab.GetComponent<RectTransform>();
        upgradeInfoHeight = itemRT.rect.height;
        curChapterId = CCanvas.instance.chapterId;
        PrepareData();
        PrepareTabCash();
        InitTabs();
        ActivateTab(activeTab);
    }

    void Update () {
		
	}

    public void OnButtonCloseClicked() {
        Close();
        CCanvas.instance.bottomMenu.TurnOffItem(UiBottomMenuItem.Item.Upgrades);
    }

    /// <summary>
    /// Callable again later, e.g. after a chapter change: it re-reads the chapter and rebuilds both
    /// currency tabs and the cash tab.
    /// </summary>
    public void InitTabs() {
        if (!isDataPrepared) return;
        curChapterId = CCanvas.instance.chapterId;
        // Tab 1 shows currency curChapterId and tab 2 shows the next one. In chapter 1 that gives
        // icons 0 and 1 and the names TXT_CURRENCY_NAME_1 and _2. These match the C1 and C2 lists
        // PrepareData fills for chapter 1.
        tab1Icon.sprite = tabIcons[curChapterId - 1];
        tab2Icon.sprite = tabIcons[curChapterId];
        TextManager textManager = SystemController.instance.GetTextManager();
        tab1Text.text = textManager.GetTextString("TXT_CURRENCY_NAME_" + curChapterId, TextManager.Lang.MAX).ToUpper();
        tab2Text.text = textManager.GetTextString("TXT_CURRENCY_NAME_" + (curChapterId + 1), TextManager.Lang.MAX).ToUpper();
        InitTab(UpgradeTab.TAB1);
        InitTab(UpgradeTab.TAB2);
        InitTabCash();
    }

    public void RemoveItem(UpgradeTab tab, UiUpgradeItem item) {
        switch (tab) {
            case UpgradeTab.TAB1:
                tab1Items.Remove(item);
                break;
            case UpgradeTab.TAB2:
                tab2Items.Remove(item);                
                break;
            case UpgradeTab.TAB3:
                tab3Items.Remove(item);
                break;
        }
        // The row leaves the list before the layout runs. Unity's Destroy is deferred to the end
        // of the frame, so the object may still be a child for now, but the layout already ignores
        // it.
        Destroy(item.gameObject);
        AdjustTabItemsPosition(tab);
    }

    public void EnableTab1() {
        ActivateTab(UpgradeTab.TAB1);
    }

    public void EnableTab2() {
        ActivateTab(UpgradeTab.TAB2);
    }

    public void EnableTab3() {
        ActivateTab(UpgradeTab.TAB3);
    }  

    /// <summary>
    /// Loops over activeTabs.Length and uses the same index into inactiveTabs and tabs, so all
    /// three arrays must be at least that long. The chosen index shows its active header and
    /// content; every other index shows only its inactive header.
    /// </summary>
    private void ActivateTab(UpgradeTab tab) {
        activeTab = tab;
        int i = (int)activeTab;
        for(int k = 0, length = activeTabs.Length; k < length; ++k) {
            activeTabs[k].gameObject.SetActive(k == i);
            inactiveTabs[k].gameObject.SetActive(k != i);
            tabs[k].gameObject.SetActive(k == i);
        }
    }

    /// <summary>
    /// Runs once per menu because of isDataPrepared. SortedList.Add throws on a repeated id within
    /// one list.
    /// </summary>
    public void PrepareData() {
        if (isDataPrepared) return;

        upgradesC1T1 = new SortedList<int, UpgradeItemInfo>();
        upgradesC1T2 = new SortedList<int, UpgradeItemInfo>();
        upgradesC2T1 = new SortedList<int, UpgradeItemInfo>();
        upgradesC2T2 = new SortedList<int, UpgradeItemInfo>();

        Dictionary<int, UpgradeItemInfo> upgradesInfo = SystemController.instance.configManager.GetUpgradesInfo();
        foreach (KeyValuePair<int, UpgradeItemInfo> pair in upgradesInfo) {
            UpgradeItemInfo uItemInfo = pair.Value;
            // C0 and C4 upgrades are not sorted into any list here. C1 always goes to chapter 1's
            // first tab. C2 splits by chapter. C3 goes to chapter 2's second tab.
            switch (uItemInfo.Currency) {
                case CurrencyType.C0:

                    break;
                case CurrencyType.C1:
                    upgradesC1T1.Add(uItemInfo.Id, uItemInfo);
                    break;
                case CurrencyType.C2:
                    if (uItemInfo.ChapterId == 1) {
                        upgradesC1T2.Add(uItemInfo.Id, uItemInfo);
                    }
                    else if (uItemInfo.ChapterId == 2) {
                        upgradesC2T1.Add(uItemInfo.Id, uItemInfo);
                    }
                    break;
                case CurrencyType.C3:
                    upgradesC2T2.Add(uItemInfo.Id, uItemInfo);
                    break;
                case CurrencyType.C4:

                    break;
            }
        }
        isDataPrepared = true;
    }

    /// <summary>
    /// The third tab has no source here; InitTabCash builds it.
    /// </summary>
    private void InitTab(UpgradeTab tab) {
        RectTransform container = null;
        List<UiUpgradeItem> itemsList = null;
        SortedList<int, UpgradeItemInfo> sourceList = null;
        switch (tab) {
            case UpgradeTab.TAB1:
                container = tab1ItemsContainer;
                if (tab1Items == null) tab1Items = new List<UiUpgradeItem>();
                else tab1Items.Clear();
                itemsList = tab1Items;
                if (curChapterId == 1) {
                    sourceList = upgradesC1T1;
                }
                else if (curChapterId == 2) {
                    sourceList = upgradesC2T1;
                }
                break;
            case UpgradeTab.TAB2:
                container = tab2ItemsContainer;
                if (tab2Items == null) tab2Items = new List<UiUpgradeItem>();
                else tab2Items.Clear();
                itemsList = tab2Items;
                if (curChapterId == 1) {
                    sourceList = upgradesC1T2;
                }
                else if (curChapterId == 2) {
                    sourceList = upgradesC2T2;
                }
                break;
            case UpgradeTab.TAB3:
                break;
            default:
                return;
        }

        RectTransform rt = container.GetComponent<RectTransform>();
        // Existing rows and the old header are destroyed, and the item list was already cleared,
        // so the list only ever holds rows created below.
        ClearContainer(rt);
        switch (tab) {
            case UpgradeTab.TAB1:
                tab1Info = Instantiate(upgradeInfoPrefab, rt);
                tab1Info.name = upgradeInfoPrefab.name + "_1";
                break;
            case UpgradeTab.TAB2:
                tab2Info = Instantiate(upgradeInfoPrefab, rt);
                tab2Info.name = upgradeInfoPrefab.name + "_2";
                break;
            case UpgradeTab.TAB3:
                tab3Info = Instantiate(upgradeInfoPrefab, rt);
                tab3Info.name = upgradeInfoPrefab.name + "_3";
                break;
        }

        TextManager textManager = SystemController.instance.ConfigManager.GetTextManager();
        int i = 0;
        // i counts only rows actually created; skipped upgrades do not count toward the cap of 100
        // or take the top slot. The first ready upgrade gets the taller topItemPrefab.
        foreach (KeyValuePair<int, UpgradeItemInfo> pair in sourceList) {
            if (i >= 100) {
                break;
            }
            UpgradeItemInfo uItemInfo = pair.Value;
            if (!IsItemReady(uItemInfo)) continue;
            UiUpgradeItem uItem = null;
            if (i == 0) {
                uItem = Instantiate(topItemPrefab, rt);
            }
            else {
                uItem = Instantiate(itemPrefab, rt);
            }
            uItem.name = "Upgrade_" + i;
            uItem.parent = this;
            uItem.tab = tab;
            uItem.Id = uItemInfo.Id;
            uItem.chapterId = curChapterId;
            uItem.UpgradeName = uItemInfo.Name;
            // Descriptions are always requested in English, whatever the text manager's language.
            uItem.Description = uItemInfo.GetDescription(TextManager.Lang.EN);
            uItem.SetCurrency(uItemInfo.Currency);
            uItem.SetCost(uItemInfo.Price);
            uItem.UpdateIcon();
            itemsList.Add(uItem);
            i++;
        }
        AdjustTabItemsPosition(tab);
    }

    /// <summary>
    /// y tracks the centre of the next element, moving downward from the container top, and height
    /// adds up the space used. Example with offsetTop 8, header 100, top row 120, row 80 and gap
    /// 10. The header centre sits at -58 and height is 108. The top row centre sits at
    /// -58-(50+8+60) = -176 and height becomes 236. The next row centre sits at -176-(60+10+40) =
    /// -286 and height becomes 326.
    /// </summary>
    public void AdjustTabItemsPosition(UpgradeTab tab) {
        RectTransform container = null;
        List<UiUpgradeItem> itemsList = null;
        UiUpgradeInfo info = null;
        switch (tab) {
            case UpgradeTab.TAB1:
                container = tab1ItemsContainer;
                itemsList = tab1Items;
                info = tab1Info;
                break;
            case UpgradeTab.TAB2:
                container = tab2ItemsContainer;
                itemsList = tab2Items;
                info = tab2Info;
                break;
            case UpgradeTab.TAB3:
                container = tab3ItemsContainer;
                itemsList = tab3Items;
                info = tab3Info;
                break;
            default:
                return;
        }

        float height = 0;
        float y = -offsetTop - upgradeInfoHeight / 2f;
        // A missing header is not positioned, but its height and offset are still counted, so the
        // rows keep the same spacing.
        if (info != null) {
            RectTransform rtInfo = info.GetComponent<RectTransform>();
            Vector2 pos = rtInfo.anchoredPosition;
            pos.y = y;
            rtInfo.anchoredPosition = pos;
        }
        height += offsetTop + upgradeInfoHeight;
        // after the top row is bought, a plain row comes first
        float firstItemHeight = itemsList.Count > 0 ? itemsList[0].GetComponent<RectTransform>().rect.height : topItemHeight;
        y -= upgradeInfoHeight / 2f + offsetTop + firstItemHeight / 2f;

        for(int i = 0; i < itemsList.Count; ++i) {
            UiUpgradeItem item = itemsList[i];
            RectTransform rt = item.GetComponent<RectTransform>();
            Vector2 pos = rt.anchoredPosition;
            pos.y = y;
            rt.anchoredPosition = pos;

            if (i == 0) {
                y -= firstItemHeight / 2f + gapBetweenItems + itemHeight / 2f;
                height += offsetTop + firstItemHeight;
            }
            else {
                y -= gapBetweenItems + itemHeight;
                height += gapBetweenItems + itemHeight;
            }          
        }       

        // Only the height changes, so a scroll view follows the new content length while the width
        // is kept.
        Vector2 newSize = container.sizeDelta;
        newSize.y = height;
        container.sizeDelta = newSize;
    }

    private void ClearContainer(RectTransform container) {
        for (int k = 0, length = container.transform.childCount; k < length; ++k) {
            Destroy(container.transform.GetChild(k).gameObject);
        }
    }

    /// <summary>
    /// Only Profit upgrades can be hidden; other types are always ready. A Profit upgrade is hidden
    /// if any of its generators lacks a player chapter, is not owned, or already lists this upgrade
    /// id as bought. One failing generator is enough, even if the others pass.
    /// </summary>
    public bool IsItemReady(UpgradeItemInfo itemInfo) {
        bool result = true;
        if (itemInfo.UpgradeType == UpgradeItemInfo.Type.Profit) {
            List<int> genIds = itemInfo.GenIds;
            for (int i = 0; i < genIds.Count; ++i) {
                int genId = genIds[i];
                int chapId = CGenerator.GetChapterId(genId);
                if (CPlayerController.instance.PlayerData.GetChapter(chapId) != null) {
                    CPlayerGenerator pGen = null;
                    if (CPlayerController.instance.PlayerData.GetChapter(chapId).Generators.TryGetValue(genId, out pGen)) {
                        int itemId = itemInfo.Id;
                        foreach (int upgradeItemId in pGen.UpgradeItem) {
                            // The break leaves only this inner scan; the outer loop goes on, but
                            // result can never turn back to true.
                            if (upgradeItemId == itemId) {
                                result = false;
                                break;
                            }
                        }
                    }
                    else {
                        result = false;
                        continue;
                    }
                }
                else {
                    result = false;
                    continue;
                }

            }
        }
        return result;
    }

    /// <summary>
    /// Built once per menu. A shop item whose ChapterId is outside 0 to 4 would index past the
    /// array.
    /// </summary>
    private void PrepareTabCash() {
        if (permanentBuffs != null) return;
        permanentBuffs = new SortedList<int, ShopItemInfo>[CPlayerData.TOTAL_CHAPTER];
        for (int i = 0; i < CPlayerData.TOTAL_CHAPTER; ++i) permanentBuffs[i] = null;
        Dictionary<int, ShopItemInfo> shopItems = SystemController.instance.ConfigManager.GetShopItems();
        foreach (KeyValuePair<int, ShopItemInfo> pair in shopItems) {
            ShopItemInfo item = pair.Value;
            // Only BuffRevenue shop items appear in the third tab.
            if (item.Type != ShopItemInfo.ItemType.BuffRevenue) continue;
            int cId = item.ChapterId;
            if (permanentBuffs[cId] == null) permanentBuffs[cId] = new SortedList<int, ShopItemInfo>();
            permanentBuffs[cId].Add(item.Id, item);
        }
    }

    private void InitTabCash() {
        // With no buffs for the chapter this returns before clearing, so the third tab keeps
        // whatever it showed before.
        SortedList<int, ShopItemInfo> sourceList = permanentBuffs[curChapterId];
        if (sourceList == null) return;
        ClearContainer(tab3ItemsContainer);
        if (tab3Items == null) tab3Items = new List<UiUpgradeItem>();
        else tab3Items.Clear();
        tab3Info = Instantiate(upgradeInfoPrefab, tab3ItemsContainer);
        tab3Info.name = upgradeInfoPrefab.name + "_3";
        TextManager textManager = SystemController.instance.ConfigManager.GetTextManager();
        int i = 0;
        foreach (KeyValuePair<int, ShopItemInfo> pair in sourceList) {
            // Caps the third tab at 10 rows. Unlike the upgrade tabs, no readiness filter runs, so
            // every buff in the list is shown.
            if (i >= 10) {
                break;
            }
            ShopItemInfo item = pair.Value;            
            UiUpgradeItem uItem = null;
            if (i == 0) {
                uItem = Instantiate(topItemPrefab, tab3ItemsContainer);
            }
            else {
                uItem = Instantiate(itemPrefab, tab3ItemsContainer);
            }
            uItem.name = "Upgrade_" + i;
            uItem.parent = this;
            uItem.tab = UpgradeTab.TAB3;
            // Uses the shop item's own chapter, which UiUpgradeItem uses both to block chapter 0
            // purchases and to pick the icon.
            uItem.chapterId = item.ChapterId;
            uItem.Id = item.Id;
            uItem.UpgradeName = item.Name;
            uItem.Description = item.Description;
            uItem.SetCurrency(item.Currency);
            uItem.SetCost(item.Price);
            uItem.UpdateIcon();
            tab3Items.Add(uItem);
            i++;
        }
        AdjustTabItemsPosition(UpgradeTab.TAB3);
    }
}
