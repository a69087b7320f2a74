/*
 * Shop menu with two tabs: chapter buff items and in-app purchase packages. Start measures the
 * container and prefabs, splits the configured items into two lists sorted by Id, and builds both
 * tabs. Each build destroys the old rows and creates new ones. The rows are then placed by hand in
 * two columns, and the scroll container is resized to fit. Item rows call back into UpdateBuffInfo
 * and RemoveItem after a purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiShop : CMenu
{
    public enum Tab
    {
        ItemShop = 0,
        CashShop = 1
    }

    public GameObject[] activeTabs;
    public GameObject[] inactiveTabs;
    public GameObject[] tabs;
    public RectTransform itemShopContainer;
    public RectTransform iapContainer;

    public UiShopBuffItem revenueBuffInfoPrefab; //first item of Item Shop tab
    public UiShopBuffItem speedBuffInfoPrefab; //first item of Item Shop tab
    public UiShopItem topShopItemPrefab;
    public UiShopItem shopItemPrefab;
    public UiShopItem iapSpecialItemPrefab;
    public UiShopItem iapItemPrefab;

    private Tab activeTab;
    private float itemWidth;
    private float buffInfoItemHeight;
    private float columnLeftX;
    private float columnRightX;

    /// <summary>
    /// Layout values are in the container's local units; offsetTop is the space above the first
    /// row.
    /// </summary>
    private float offsetTop = 15;
    private float shopItemHeight;
    private float gapBetweenItems = 10;
    private float specialItemHeight;
    private float iapItemHeight;
    /// <summary>
    /// This gap is negative, so IAP rows overlap by 15 units and each row steps down by its height
    /// minus 15.
    /// </summary>
    private float iapItemGap = -15;
    /// <summary>
    /// Cleared by InitTabIAP when the first IAP entry is already bought; the layout then starts
    /// directly with the paired rows.
    /// </summary>
    private bool hasSpecialOffer = true;

    private UiShopBuffItem revenueBuffInfo;
    private UiShopBuffItem speedBuffInfo;
    private List<UiShopItem> shopItems;
    private List<UiShopItem> iapItems;
    /// <summary>
    /// Keyed by item Id, so both tabs list items in ascending Id order.
    /// </summary>
    private SortedList<int, ShopItemInfo> shopItemInfos;
    private SortedList<int, ShopItemInfo> iapItemInfos;
    /// <summary>
    /// Keeps Init from running before Start has measured sizes and prepared the lists.
    /// </summary>
    private bool isStarted = false;

    void Start () {
        // Two equal columns centred on the container: a container 600 wide gives an item width of
        // 300 and column centres at -150 and 150.
        itemWidth = itemShopContainer.rect.width/2;
        columnLeftX = -itemWidth/2;
        columnRightX = columnLeftX + itemWidth;
        buffInfoItemHeight = revenueBuffInfoPrefab.GetComponent<RectTransform>().rect.height;
        shopItemHeight = shopItemPrefab.GetComponent<RectTransform>().rect.height;
        specialItemHeight = iapSpecialItemPrefab.GetComponent<RectTransform>().rect.height;
        iapItemHeight = iapItemPrefab.GetComponent<RectTransform>().rect.height;
        PrepareData();
        isStarted = true;
        Init();
	}
	
	void Update () {
	}

    public void OnButtonCloseClicked(){
        Close();
        // Also switches off the shop entry in the bottom menu.
        CCanvas.instance.bottomMenu.TurnOffItem(UiBottomMenuItem.Item.Shop);
    }

    public override void SetActive(bool v)
    {
        base.SetActive(v);
    }
	
	//Active Menu functions
    public void EnableTabItemShop()
    {
        ActivateTab(Tab.ItemShop);
    }

    public void EnableTabCashShop() 
    {
        ActivateTab(Tab.CashShop);
    }

    private void ActivateTab(Tab tab)
    {
        activeTab = tab;
        int idx = (int)activeTab;
        // All three arrays are indexed by the tab value and must be at least as long as
        // activeTabs.
        for (int i = 0; i < activeTabs.Length; i++)
        {
            activeTabs[i].gameObject.SetActive(i == idx);
            inactiveTabs[i].gameObject.SetActive(i != idx);
            tabs[i].gameObject.SetActive(i == idx);
        }
    }

    //--- Data prep to make it easier for display later
    private void PrepareData() {
        if (shopItemInfos == null)
        {
            shopItemInfos = new SortedList<int, ShopItemInfo>();
        }
        else
        {
            shopItemInfos.Clear();
        }
        if (iapItemInfos == null)
        {
            iapItemInfos = new SortedList<int, ShopItemInfo>();
        }
        else
        {
            iapItemInfos.Clear();
        }
        // Items of type Iap go to the cash tab and every other type goes to the item tab; adding
        // the same Id twice to a SortedList throws.
        Dictionary<int, ShopItemInfo> itemInfos = SystemController.instance.ConfigManager.GetShopItems();
        foreach (KeyValuePair<int, ShopItemInfo> item in itemInfos)
        {
            ShopItemInfo info = item.Value;
            if (info.Type == ShopItemInfo.ItemType.Iap)
            {
                iapItemInfos.Add(info.Id, info);
            }
            else
            {
                shopItemInfos.Add(info.Id, info);
            }
        }
    }
    //---
    public void InitTabItemShop() {
        RectTransform container = itemShopContainer.GetComponent<RectTransform>();
        for (int i = 0, n = container.transform.childCount; i < n; i++)
        {
            // Destroy takes effect only at the end of the frame, so the old rows still exist while
            // the new ones are created.
            Destroy(container.transform.GetChild(i).gameObject);
        }
        if (shopItems == null)
        {
            shopItems = new List<UiShopItem>();
        }
        else
        {
            shopItems.Clear();
        }

        revenueBuffInfo = Instantiate(revenueBuffInfoPrefab, container);
        revenueBuffInfo.name = revenueBuffInfoPrefab.name;

        speedBuffInfo = Instantiate(speedBuffInfoPrefab, container);
        speedBuffInfo.name = speedBuffInfoPrefab.name;
        // The two buff summary rows are created even when there is no item list.
        if (shopItemInfos == null) return;
        int idx = 0;
        foreach (KeyValuePair<int, ShopItemInfo> item in shopItemInfos)
        {
            ShopItemInfo info = item.Value;
            // Chapter 0 items show in every chapter; other items show only in their own chapter.
            if (info.ChapterId != 0 && CCanvas.instance.chapterId != info.ChapterId) continue;
            //ignore one time purchased bought items
            if (CPlayerController.instance.PlayerData.Check1TimePurchaseItemBought(info.Id)) continue;

            UiShopItem uiItem = null;
            // idx counts only the rows actually shown, so the first two visible items use the top
            // prefab even when earlier entries were filtered out.
            if (idx < 2) //first two items are TOP PACKAGE
            {
                uiItem = Instantiate<UiShopItem>(topShopItemPrefab, container);
            }
            else 
            {
                uiItem = Instantiate<UiShopItem>(shopItemPrefab, container);
            }
            uiItem.name = "ShopItem_" + idx;
            uiItem.parent = this;
            uiItem.tab = Tab.ItemShop;
            uiItem.id = info.Id;
            uiItem.price = info.Price;
            uiItem.itemName.text = info.Name;
            // The sprite tag draws an inline TextMeshPro icon after the text.
            uiItem.description.text = info.Description + "  <sprite index=0>";
            uiItem.saleOff.gameObject.SetActive(info.SaleOffPercent > 0);
            if (info.SaleOffPercent > 0)
            {
                uiItem.saleOffText.text = info.SaleOffPercent + "%\nOFF";
            }

            uiItem.UpdateInfo();

            shopItems.Add(uiItem);
            idx++;
        }
        
        AdjustShopItemPosition();
    }

    private void AdjustShopItemPosition() {
        float containerHeight = 0;
        // Rows are placed by their centres: with offsetTop 15 and a buff row 100 high, the buff
        // row centre sits at -65.
        float yPos = -offsetTop - buffInfoItemHeight/2;
        if (revenueBuffInfo != null)
        {
            RectTransform rect = revenueBuffInfo.GetComponent<RectTransform>();
            Vector2 aPos = rect.anchoredPosition;
            aPos.y = yPos;
            aPos.x = columnLeftX;
            rect.anchoredPosition = aPos;
        }
        if (speedBuffInfo != null)
        {
            RectTransform rect = speedBuffInfo.GetComponent<RectTransform>();
            Vector2 aPos = rect.anchoredPosition;
            aPos.y = yPos;
            aPos.x = columnRightX;
            rect.anchoredPosition = aPos;
        }

        containerHeight += offsetTop + buffInfoItemHeight;
        if (shopItems == null) return;
        
        // Moves down to the first item row centre; with items 200 high it is at -65 - 50 - 100 =
        // -215.
        yPos -= buffInfoItemHeight/2 + shopItemHeight/2;
        for(int i = 0; i < shopItems.Count; i++) {
            UiShopItem si = shopItems[i];
            int column = i % 2;
            float xPos = column > 0 ? columnRightX : columnLeftX;
            RectTransform rect = si.GetComponent<RectTransform>();
            Vector2 aPos = rect.anchoredPosition;
            aPos.y = yPos;
            aPos.x = xPos;
            rect.anchoredPosition = aPos;

            // Even indices go left and odd ones right; the row steps down after the right item,
            // and height is counted once per row, at the left item.
            if (column > 0) {
                yPos -= shopItemHeight + gapBetweenItems;
            }
            else {
                containerHeight += shopItemHeight + gapBetweenItems;
            }
        }

        Vector2 sizeDelta = itemShopContainer.sizeDelta;
        // One extra item height is added as bottom space: three items with the sizes above give
        // 115 + 2*210 + 200 = 735.
        sizeDelta.y = containerHeight + shopItemHeight;
        itemShopContainer.sizeDelta = sizeDelta;
    }
    //---
    private void InitTabIAP() {
        hasSpecialOffer = iapItemInfos != null && iapItemInfos.Count > 0;
        RectTransform container = iapContainer.GetComponent<RectTransform>();
        for (int i = 0, n = container.transform.childCount; i < n; i++)
        {
            Destroy(container.transform.GetChild(i).gameObject);
        }
        if (iapItems == null)
        {
            iapItems = new List<UiShopItem>();
        }
        else
        {
            iapItems.Clear();
        }
        if (iapItemInfos == null) return;
        int idx = 0;
        foreach (KeyValuePair<int, ShopItemInfo> item in iapItemInfos)
        {
            ShopItemInfo info = item.Value;
            UiShopItem uiItem = null;
            // The first entry in Id order is the special offer. If it is already bought it is
            // skipped, but idx still advances so the next entry is not taken as special.
            if (idx == 0)
            {
                //special offer, ignore one time purchased bought items
                if (CPlayerController.instance.PlayerData.Check1TimePurchaseItemBought(info.Id)) {
                    hasSpecialOffer = false;
                    idx++;
                    continue;
                }
                uiItem = Instantiate<UiShopItem>(iapSpecialItemPrefab, container);
                uiItem.name = iapSpecialItemPrefab.name;
                uiItem.itemName.text = info.Name;
                uiItem.description.text = info.Description;
            }
            else {
                uiItem = Instantiate<UiShopItem>(iapItemPrefab, container);
                uiItem.name = iapItemPrefab.name + "_" + idx;
                uiItem.itemName.text = info.Name;
            }
            uiItem.parent = this;
            uiItem.tab = Tab.CashShop;
            uiItem.id = info.Id;
            uiItem.priceTag.text = "$ " + info.Price;
            uiItem.saleOff.gameObject.SetActive(info.SaleOffPercent > 0);
            if (info.SaleOffPercent > 0)
            {
                uiItem.saleOffText.text = info.SaleOffPercent + "%\nOFF";
            }

            iapItems.Add(uiItem);
            idx++;
        }
        
        AdjustIapItemPosition();
    }

    private void AdjustIapItemPosition() {
        float containerHeight = 0;
        float yPos = -offsetTop - (hasSpecialOffer ? specialItemHeight : iapItemHeight)/2;
        if (hasSpecialOffer)
        {
            yPos = -offsetTop - specialItemHeight * 0.5f;
            RectTransform rect = iapItems[0].GetComponent<RectTransform>();
            Vector2 aPos = rect.anchoredPosition;
            aPos.y = yPos;
            aPos.x = 0;
            rect.anchoredPosition = aPos;
            // Steps from the special row down to the first paired row, which is pulled 20 units
            // closer.
            yPos -= specialItemHeight/2 + iapItemHeight/2 - 20;
            containerHeight += offsetTop + specialItemHeight;
        }
        
        // Walks rows of two: the left item is i and the right item is i+1 when present.
        for(int i = hasSpecialOffer ? 1 : 0; i < iapItems.Count; i += 2) {
            // i goes up by 2 from 0 or 1. Without a special offer only the first row (i = 0) hides
            // its hud; with one, every row shows it.
            bool showHud = hasSpecialOffer || i > 1;  //bigger with or without special offer
            UiShopItem si = iapItems[i];
            RectTransform rect = si.GetComponent<RectTransform>();
            Vector2 aPos = rect.anchoredPosition;
            aPos.y = yPos;
            aPos.x = columnLeftX;
            rect.anchoredPosition = aPos;
            si.hudObj.SetActive(showHud);

            if (i+1 < iapItems.Count) {
                si = iapItems[i+1];
                rect = si.GetComponent<RectTransform>();
                aPos = rect.anchoredPosition;
                aPos.y = yPos;
                aPos.x = columnRightX;
                rect.anchoredPosition = aPos;
                si.hudObj.SetActive(showHud);
            }

            yPos -= iapItemHeight + iapItemGap;
            containerHeight += iapItemHeight + iapItemGap;
        }

        Vector2 sizeDelta = iapContainer.sizeDelta;
        sizeDelta.y = containerHeight + iapItemHeight;
        iapContainer.sizeDelta = sizeDelta;
    }
    //---
    public void Init() {
        if (!isStarted) return;
        InitTabItemShop();
        InitTabIAP();
        UpdateBuffInfo();
        // Reapplies the stored tab to the rebuilt containers; until a tab is picked this is
        // ItemShop, the enum default.
        ActivateTab(activeTab);
    }

    public void UpdateBuffInfo() {
        int revenueBuff = 0;
        int speedBuff = 0;
        // Totals only what was bought in the current chapter; with no chapter both totals stay 0.
        CPlayerChapter chapter = CPlayerController.instance.PlayerData.GetChapter(CCanvas.instance.chapterId);
        foreach (KeyValuePair<int, ShopItemInfo> item in shopItemInfos)
        {
            ShopItemInfo info = item.Value;
            switch (info.Type)
            {
                case ShopItemInfo.ItemType.BuffRevenue:
                    if (chapter != null)
                    {
                        int num = chapter.GetIbShopItemCount(info.Id);
                        // Each bought copy adds its multiplier: 2 copies of a x3 item plus 1 copy
                        // of a x5 item show x11.
                        revenueBuff += num * info.Multiplier;
                    }
                    break;
                case ShopItemInfo.ItemType.Iap:
                    break;
                case ShopItemInfo.ItemType.Skipday:
                    break;
                case ShopItemInfo.ItemType.AdBuff:
                    break;
                default:
                    break;
            }
        }

        if (revenueBuffInfo != null)
        {
            revenueBuffInfo.number.text = "x" + revenueBuff;
        }
        
        if (speedBuffInfo != null)
        {
            speedBuffInfo.number.text = "x" + speedBuff;
        }
    }

    /// <summary>
    /// Only item-shop rows are removed and the remaining rows laid out again; cash-shop rows stay
    /// where they are.
    /// </summary>
    public void RemoveItem(Tab tab, UiShopItem item)
    {
        switch (tab)
        {
            case Tab.ItemShop:
                shopItems.Remove(item);
                Destroy(item.gameObject);
                AdjustShopItemPosition();
                break;
            case Tab.CashShop:
                break;
            default:
                break;
        }
    }
}
