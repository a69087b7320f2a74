/*
 * Builds the moderator hiring menu. It makes one row for each moderator that is not yet bought and
 * belongs to a generator the player has, ordered by the configured Order. An intro block sits at
 * the top, and the first row uses the larger top prefab. AdjustItemsPosition stacks the rows and
 * sets the container height. Buying a row removes it and restacks the rest. The inited guard means
 * Initialize runs only once, whether it is called from outside or by Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiModerators : CMenu {

    #region Public members
    public RectTransform itemsContainer;
    public GameObject moderatorIntroPrefab;
    public UiModeratorItem topItemPrefab;
    public UiModeratorItem itemPrefab; 
    public Button btnClose;
    #endregion

    #region Private members
    private float introItemHeight;
    private float topItemHeight;
    private float itemHeight;
    private float offsetTop = 8;
    private float gapBetweenItems = 10;
    private List<UiModeratorItem> items;
    private GameObject moderatorIntro;
    /// <summary>
    /// Keyed by the configured Order, so rows come out sorted by it; SortedList.Add throws if two
    /// managers share an Order.
    /// </summary>
    private SortedList<int, GeneratorManagerInfo> moderatorsInfo;
    private bool isActivated;
    private bool inited = false;
    #endregion

    #region Monobehaviour callbacks

    void Start() {
        Initialize();
    }

    /// <summary>
    /// Heights must be measured before InitItems, since AdjustItemsPosition uses them.
    /// </summary>
    public void Initialize() {
        if (inited)
            return;
        inited = true;

        // Get item height
        RectTransform rTrans = itemPrefab.GetComponent<RectTransform>();
        itemHeight = rTrans.rect.height;
        rTrans = moderatorIntroPrefab.GetComponent<RectTransform>();
        introItemHeight = rTrans.rect.height;
        rTrans = topItemPrefab.GetComponent<RectTransform>();
        topItemHeight = rTrans.rect.height;

        PrepareData();
        InitItems();
    }

    void Update () {
    }
    #endregion

    #region Event Handing

    public void OnButtonClosedClicked() {
        Close();
        CCanvas.instance.bottomMenu.TurnOffItem(UiBottomMenuItem.Item.Moderators);
    }
    #endregion

    #region Public functions
    public bool IsActivated {
        get {
            return isActivated;
        }
        set {
            isActivated = value;
            SetActive(isActivated);
        }
    }

    /// <summary>
    /// After removal the first remaining row may be a plain one, which AdjustItemsPosition handles
    /// by measuring it.
    /// </summary>
    public void RemoveItem(UiModeratorItem item) {
        items.Remove(item);
        Destroy(item.gameObject);
        // readjust items' position
        AdjustItemsPosition();
    }
    #endregion

    #region Private functions

    private void PrepareData() {
        if (moderatorsInfo != null)
            return;
        Dictionary<int, GeneratorManagerInfo> managers = SystemController.instance.configManager.GetGeneratorManagers();
        moderatorsInfo = new SortedList<int, GeneratorManagerInfo>();
        foreach (KeyValuePair<int, GeneratorManagerInfo> p in managers) {
            GeneratorManagerInfo m = p.Value;
            moderatorsInfo.Add(m.Order, m);
        }
    }

    /// <summary>
    /// Old children are destroyed with a deferred Destroy, so indexing by the count read once stays
    /// valid. Moderators whose generator the player lacks, and moderators already in that
    /// generator's ListModeratorId, are skipped. index counts only rows actually added, so the
    /// first shown row always uses the top prefab.
    /// </summary>
    public void InitItems() {
        if (moderatorsInfo == null) return;

        RectTransform itContainer = itemsContainer.GetComponent<RectTransform>();
        // Clean old objects
        for (int i = 0, looptimes = itContainer.transform.childCount; i < looptimes; ++i) {
            Destroy(itContainer.transform.GetChild(i).gameObject);
        }

        if (items == null)
            items = new List<UiModeratorItem>();
        else
            items.Clear();

        moderatorIntro = Instantiate(moderatorIntroPrefab, itContainer);

        // Add new items
        int index = 0;
        CPlayerData pData = CPlayerController.instance.PlayerData;
        foreach (var p in moderatorsInfo) {
            GeneratorManagerInfo info = p.Value;
            int moderatorId = info.Id;

            int chapId = CGenerator.GetChapterId(info.GeneratorId);
            CPlayerGenerator g = pData.GetGeneratorData(chapId, info.GeneratorId);
            if (g == null)
                continue;

            bool isBought = false;
            foreach (int e in g.ListModeratorId) {
                if (e == moderatorId)
                    isBought = true;
            }

            if (isBought)
                continue;

            UiModeratorItem it = null;
            if (index == 0) { // top item
                it = Instantiate(topItemPrefab, itContainer);
            } else {
                it = Instantiate(itemPrefab, itContainer);
            }
            it.parent = this;
            it.id = moderatorId;
            it.name = ("Moderator_" + moderatorId);
            it.SetModeratorName(info.Name);
            // The cost passes through a long cast, so only an integer value reaches the
            // BigInteger.
            ScottGarland.BigInteger cost = (ScottGarland.BigInteger)(long)info.Cost;
            it.SetCost(cost);
            it.SetCurrency(info.Currency);
            // Replaces the "<number>" placeholder with the buff value, e.g. "Boost <number>%" with
            // 50 becomes "Boost 50%".
            string desc = info.Description.Replace("<number>", info.BuffValue.ToString());
            it.SetDescription(desc);
            it.UpdateIcon();
            items.Add(it);
            index++;
        }

        // Render the items
        AdjustItemsPosition();
    }

    /// <summary>
    /// Example with offsetTop 8, gap 10, intro 100, first row 120 and other rows 80: intro centre
    /// -58, first row centre -176, second row centre -286, container height 108+128+90 = 326. With
    /// no rows the height is offsetTop + introItemHeight.
    /// </summary>
    private void AdjustItemsPosition() {
        float newHeight = 0;
        float nextY = -offsetTop - introItemHeight / 2;
        // Intro item's position
        if (moderatorIntro != null) {
            RectTransform rectTransform = moderatorIntro.GetComponent<RectTransform>();
            Vector2 vec = rectTransform.anchoredPosition;
            vec.y = nextY;
            rectTransform.anchoredPosition = vec;
        }
        newHeight += offsetTop + introItemHeight; 
        // after the top row is bought, a plain row comes first
        float firstItemHeight = items.Count > 0 ? items[0].GetComponent<RectTransform>().rect.height : topItemHeight;
        nextY -= introItemHeight / 2 + offsetTop + firstItemHeight / 2; 
        for (int i = 0; i < items.Count; ++i) {
            UiModeratorItem item = items[i];
            RectTransform rectTransform = item.GetComponent<RectTransform>();
            Vector2 vec = rectTransform.anchoredPosition;
            vec.y = nextY;
            rectTransform.anchoredPosition = vec;
            if (i == 0) { 
                newHeight += offsetTop + firstItemHeight; 
                nextY -= firstItemHeight / 2 + gapBetweenItems + itemHeight / 2; 
            } else {
                newHeight += gapBetweenItems + itemHeight; 
                nextY -= gapBetweenItems + itemHeight; 
            }
        }
        RectTransform itContainer = itemsContainer.GetComponent<RectTransform>();
        Vector2 newSizeDelta = itContainer.sizeDelta;
        newSizeDelta.y = newHeight;
        itContainer.sizeDelta = newSizeDelta;
    }
    #endregion

    #region General functions
    public override void SetActive(bool v) {
        base.SetActive(v);
    }

    /// <summary>
    /// An index outside the current rows throws.
    /// </summary>
    public UiModeratorItem GetItemByIndex(int index) {
        return items[index];
    }
    #endregion
}
