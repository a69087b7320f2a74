/*
 * Loads the game's tab-separated balance tables from Unity Resources and keeps them as lookup
 * objects. Each loader calls ReadFile to get rows of columns. It then builds either a dictionary
 * keyed by the row type's id or a wrapper such as ChapterInfo, CDataInitConst or CDataMiscConst.
 * The getters only read these fields, so until LoadGameBalance has run they return null or throw
 * on a null dictionary. LoadDataAdsOffer and LoadShopData are public and can also be called on
 * their own.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ConfigurationManager
{
    // Currencies.
    private Dictionary<CurrencyType, CurrencyInfo> currencies;

    // Moderators.
    private Dictionary<int, GeneratorManagerInfo> managers;

    // Upgrades.
    private Dictionary<int, UpgradeItemInfo> upgradesInfo;

    // Chapters.
    private ChapterInfo chapterInfo;

    // Texts.
    private TextManager textManager;

    // Unlocks.
    private UnlockInfo unlockInfo;

    // Data init const
    private CDataInitConst dataInitConst;

    // Misc const
    private CDataMiscConst dataMiscConst;

    // Daily Reward
    private Dictionary<Day, DailyRewardInfo> dailyRewards;

    /// <summary>
    /// Filled by LoadShopData and keyed by ShopItemInfo.Id.
    /// </summary>
    private Dictionary<int, ShopItemInfo> shopItems;

    public CDataInitConst InitConst
    {
        get { return dataInitConst; }
    }

    public CDataMiscConst MiscConst
    {
        get { return dataMiscConst; }
    }

    public ChapterInfo ChapterConstInfo
    {
        get { return chapterInfo; }
    }

    /// <summary>
    /// Each loader rebuilds its target from scratch. An exception in one, such as a duplicate id
    /// hitting Dictionary.Add, stops the sequence and leaves the later tables unloaded.
    /// </summary>
    public void LoadGameBalance()
    {
        LoadTexts();
        LoadCurrencies();
        LoadChapterInfo();
        LoadManagers();
        LoadUpgradesInfo();
        LoadDailyRewards();
        LoadShopData();
        LoadUnlocks();
        LoadDataInitConst();
        LoadDataMiscConst();
    }

    /// <summary>
    /// Appends the ad reward and boost rows to static lists on CAdsRewardInfo and CAdsBoostInfo.
    /// Each call appends again rather than replacing.
    /// </summary>
    public void LoadDataAdsOffer()
    {
        var fileData = ReadFile("Config/AdsReward");
        List<int> list = new List<int>();
        // One leading 0 plus one 0 per row, so 4 rows give 5 counter slots.
        list.Add(0);
        for (int i = 0; i < fileData.Count; i++)
        {
            // Column 1 selects the kind; rows with any other value only add a counter slot.
            switch (fileData[i][1])
            {
                case "Reward":
                    {
                        CAdsRewardInfo ads = new CAdsRewardInfo(fileData[i]);
                        CAdsRewardInfo.listInfo.Add(ads);
                    }
                    break;
                case "Boost":
                    {
                        CAdsBoostInfo ads = new CAdsBoostInfo(fileData[i]);
                        CAdsBoostInfo.listInfo.Add(ads);
                    }
                    break;
            }

            list.Add(0);
        }

        // The player's saved counters are replaced only when the config has more slots, so
        // existing counts survive when the table has not grown.
        if (list.Count > CPlayerController.instance.PlayerData.listAdsNumGot.Count)
            CPlayerController.instance.PlayerData.listAdsNumGot = list;

    }

    public TextManager GetTextManager()
    {
        return textManager;
    }

    public CurrencyInfo GetCurrencyInfo(CurrencyType currencyType)
    {
        CurrencyInfo currency = null;
        if (!currencies.TryGetValue(currencyType, out currency))
        {
            return null;
        }
        return currency;
    }

    public int GetGeneratorManagersCount()
    {
        return managers.Count;
    }

    public Dictionary<int, GeneratorManagerInfo> GetGeneratorManagers()
    {
        return managers;
    }

    public GeneratorManagerInfo GetGeneratorManagerInfo(int id)
    {
        GeneratorManagerInfo manager = null;
        if (!managers.TryGetValue(id, out manager))
        {
            return null;
        }

        return manager;
    }


    public Dictionary<int, UpgradeItemInfo> GetUpgradesInfo()
    {
        return upgradesInfo;
    }

    public UpgradeItemInfo GetUpgradeItemInfoById(int id)
    {
        UpgradeItemInfo upgradeInfo = null;
        if (!upgradesInfo.TryGetValue(id, out upgradeInfo))
        {
            return null;
        }

        return upgradeInfo;
    }

    public DailyRewardInfo GetDailyRewardByDay(Day day)
    {
        DailyRewardInfo rewardInfo = null;
        if (!dailyRewards.TryGetValue(day, out rewardInfo))
        {
            return null;
        }
        return rewardInfo;
    }

    public Dictionary<int, ShopItemInfo> GetShopItems()
    {
        return shopItems;
    }

    public ShopItemInfo GetShopItemById(int id)
    {
        ShopItemInfo shopItemInfo = null;
        if (!shopItems.TryGetValue(id, out shopItemInfo))
        {
            return null;
        }
        return shopItemInfo;
    }

    private void LoadCurrencies()
    {
        currencies = new Dictionary<CurrencyType, CurrencyInfo>();
        List<string[]> currenciesData = ReadFile("Config/Currencies");
        for (int i = 0, n = currenciesData.Count; i < n; i++)
        {
            CurrencyInfo currency = new CurrencyInfo(currenciesData[i]);
            currencies.Add(currency.Type, currency);
        }
    }

    private void LoadManagers()
    {
        managers = new Dictionary<int, GeneratorManagerInfo>();
        List<string[]> moderatorsData = ReadFile("Config/Moderators");
        for (int i = 0; i < moderatorsData.Count; i++)
        {
            GeneratorManagerInfo manager = new GeneratorManagerInfo(moderatorsData[i]);
            managers.Add(manager.Id, manager);
        }
    }

    private void LoadUpgradesInfo()
    {
        upgradesInfo = new Dictionary<int, UpgradeItemInfo>();
        List<string[]> upgradesData = ReadFile("Config/UpgradeV2");
        for (int i = 0, n = upgradesData.Count; i < n; i++)
        {
            UpgradeItemInfo upgradeInfo = new UpgradeItemInfo(upgradesData[i]);
            upgradesInfo.Add(upgradeInfo.Id, upgradeInfo);
        }
    }

    private void LoadChapterInfo()
    {
        List<string[]> chapterData = ReadFile("Config/ChapterInfo");
        chapterInfo = new ChapterInfo(chapterData);
    }

    /// <summary>
    /// Set by InitLazyLoadChapters and read by ProcessLazyLoadChapters.
    /// </summary>
    private bool lazyInited = false;
    public void InitLazyLoadChapters()
    {
        if (lazyInited == false)
        {
            lazyInited = true;
        }
    }

    /// <summary>
    /// Returns 0f until InitLazyLoadChapters has been called and 1f afterwards.
    /// </summary>
    public float ProcessLazyLoadChapters()
    {
        if (lazyInited == false)
        {
            return 0f;
        }
        return 1f;
    }

    private void LoadUnlocks()
    {
        unlockInfo = new UnlockInfo();
        List<string[]> unlocksData = ReadFile("Config/Unlocks");
        for (int i = 0, n = unlocksData.Count; i < n; i++)
        {
            unlockInfo.AddItem(unlocksData[i]);
        }
    }

    private void LoadDailyRewards()
    {
        dailyRewards = new Dictionary<Day, DailyRewardInfo>();
        List<string[]> dailyData = ReadFile("Config/DailyRewardData");
        for (int i = 0; i < dailyData.Count; i++)
        {
            DailyRewardInfo info = new DailyRewardInfo(dailyData[i]);
            dailyRewards.Add(info.RewardDay, info);
        }
    }

    public void LoadShopData()
    {
        shopItems = new Dictionary<int, ShopItemInfo>();
        List<string[]> shopData = ReadFile("Config/IbShopData");
        for (int i = 0; i < shopData.Count; i++)
        {
            ShopItemInfo info = new ShopItemInfo(shopData[i]);
            shopItems.Add(info.Id, info);
        }
    }

    private void LoadTexts()
    {
        textManager = new TextManager();
        List<string[]> textsData = ReadFile("Config/Texts");
        for (int i = 0, n = textsData.Count; i < n; i++)
        {
            textManager.AddText(textsData[i]);
        }
    }

    /// <summary>
    /// Reads a Resources text asset as a table: one line per row and one tab-separated field per
    /// column.
    /// </summary>
    private List<string[]> ReadFile(string fileName)
    {
        List<string[]> list = new List<string[]>();
        // Resources.Load returns null for a missing asset, so the next line then throws
        // NullReferenceException.
        var textAsset = Resources.Load<TextAsset>(fileName);
        var lineSplit = textAsset.text.Split('\n');
        // Starts at 1 to skip the header line.
        for (int i = 1; i < lineSplit.Length; ++i)
        {
            // Trim removes the '\r' of Windows line endings, but it also removes leading and
            // trailing tabs. A row whose last columns are empty therefore comes back with fewer
            // fields, and blank lines are dropped.
            string lineString = lineSplit[i].Trim();
            if (lineString.Length > 0)
            {
                list.Add(lineString.Split('\t'));
            }
        }
        return list;
    }

    public UnlockInfo GetUnlockInfo()
    {
        return unlockInfo;
    }

    /// <summary>
    /// Linear scan over all moderators, keeping those whose GeneratorId (column 2 of their row)
    /// equals genId.
    /// </summary>
    public List<GeneratorManagerInfo> GetModeratorsByGenerator(int genId)
    {
        List<GeneratorManagerInfo> result = new List<GeneratorManagerInfo>();
        foreach (var pair in managers)
        {
            if (pair.Value.GeneratorId == genId)
                result.Add(pair.Value);
        }

        return result;
    }

    private void LoadDataInitConst()
    {
        var fileData = ReadFile("Config/data_init");
        dataInitConst = new CDataInitConst(fileData);
    }

    private void LoadDataMiscConst()
    {
        var fileData = ReadFile("Config/data_misc");
        dataMiscConst = new CDataMiscConst(fileData);
    }

    /// <summary>
    /// Returns an empty string when genId has no generator row. Otherwise it looks the name up in
    /// the text table through the row's TextIdName.
    /// </summary>
    public string GetGenTextById(int genId)
    {
        string genName = string.Empty;
        var genCfg = ChapterConstInfo.GetGeneratorInfo(genId);
        if (genCfg != null)
        {
            genName = textManager.GetTextString(genCfg.TextIdName);
        }
        return genName;
    }

    public void IncreaseCollectSpeed(int genId, double value)
    {
    }

    // dummy function
    public void SaveConfigFile()
    {

    }
}
