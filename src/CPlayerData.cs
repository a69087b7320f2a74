/*
 * Holds one player's saved game state: identity, premium cash, daily-reward streak, per-day ad and
 * reset counters, ad boosts for each chapter, one-time shop purchases, and up to TOTAL_CHAPTER
 * chapters. Chapters start empty and are created by OpenChapter. Spending and earning methods take
 * cash from the shifted Cash field or money from chapters[n]. After a change to chapter n's money,
 * most of them recalculate chapter n-1 through RecalculateChapterInfo, which also refreshes the
 * canvas. Mutators raise isChanged, and several purchase paths call
 * CPlayerController.instance.Save right away.
 */
using ScottGarland;
using System;
using System.Collections.Generic;

[Serializable]
public class CPlayerData
{
    public const int TOTAL_CHAPTER = 5;

    private string id;
    private string name;
    /// <summary>
    /// Stored shifted left by 8 bits; read and write it only through Cash, which undoes the shift.
    /// </summary>
    private uint cash;
    private long nextAdsTime; // today + 10 (hours), lenh cool down quang cao
    /// <summary>
    /// Indexed by chapter id 0..TOTAL_CHAPTER-1; an entry stays null until OpenChapter fills it,
    /// and null means the chapter is not opened.
    /// </summary>
    private CPlayerChapter[] chapters;
    private DateTime lastSavedDateTime;
    private bool isFirstTimer;
    private DateTime lastReceiveDailyReward;
    private DateTime lastRatingTime;
    private int numberOFRatingAppear;
    private int continuousLoginCount;
    /// <summary>
    /// Dirty flag: set by the Name and NextAdsTime setters and OR-ed with the result of each
    /// successful mutation; it is cleared only through the IsChanged setter.
    /// </summary>
    private bool isChanged;
    public DateTime nextAdsReward;
    public DateTime nextAdsBoost;
    public int activeAdsBoostID;
    public int curAdsBoostID;
    /// <summary>
    /// One slot per chapter index; 1 means no multiplier, and GetAdsMultiplyByChapter puts it back
    /// to 1 once nextAdsBoost has passed.
    /// </summary>
    public float[] adsMultiplyByChapter;
    /// <summary>
    /// One slot per chapter index; 0 means no reduction, and GetAdsReduceByChapter puts it back to
    /// 0 once nextAdsBoost has passed.
    /// </summary>
    public float[] adsReduceByChapter;
    /// <summary>
    /// Starts empty, so the ByID accessors return -1 or do nothing until entries are added.
    /// </summary>
    public List<int> listAdsNumGot;  //List adsNumGot, current we have bufftype = {0,1} -> listAdsNumGot has size = 2. it coin buff and time buff

    public DateTime lastSes;
    public int sessionCount;
    public int dayCount;
    public int adBuffCount;
    public DateTime lastWatchBuff;
    public int adCashCount;
    public DateTime lastWatchCash;
    public int adDoubleOfflineCount;
    public DateTime lastWatchDoubleOffline;
    /// <summary>
    /// Each of resetCount1 and resetCount2 counts resets within one calendar day; see CheckReset.
    /// </summary>
    public DateTime lastReset;
    public int resetCount1;
    public int resetCount2;

    // Shop
    private Dictionary<int, bool> oneTimePurchaseItems;
    public int tutorStep;
    public int miniGameTapChapterId;
    public int miniGameTapGenId;

    public CPlayerData(string deviceId, string playerName)
    {
        // Every chapters entry is null after construction, so GetNumChapterOpened returns 0 until
        // OpenChapter runs; dayCount starts at 1 for the install day.
        tutorStep = 1;
        id = deviceId;
        name = playerName;
        cash = 0;
        nextAdsTime = 0;
        chapters = new CPlayerChapter[TOTAL_CHAPTER];
        lastSavedDateTime = DateTime.Now;

        this.isChanged = true;
        numberOFRatingAppear = 0;

        listAdsNumGot = new List<int>();
        nextAdsReward = DateTime.Now;
        nextAdsBoost = DateTime.Now;
        curAdsBoostID = 0;
        adsMultiplyByChapter = new float[TOTAL_CHAPTER];
        adsReduceByChapter = new float[TOTAL_CHAPTER];
        for (int i = 0; i < TOTAL_CHAPTER; i++)
        {
            adsMultiplyByChapter[i] = 1;
            adsReduceByChapter[i] = 0;
        }

        this.isFirstTimer = true;
        this.lastReceiveDailyReward = DateTime.Now;
        this.lastRatingTime = DateTime.Now;
        this.continuousLoginCount = 0;

        oneTimePurchaseItems = new Dictionary<int, bool>();

        lastSes = DateTime.Now;
        sessionCount = 0;
        dayCount = 1;
        resetCount1 = 0;
        resetCount2 = 0;
        lastWatchBuff = DateTime.Now;
        adBuffCount = 0;
        lastWatchCash = DateTime.Now;
        adCashCount = 0;
        lastWatchDoubleOffline = DateTime.Now;
        adDoubleOfflineCount = 0;
        miniGameTapChapterId = 0;
        miniGameTapGenId = 0;
    }

    /// <summary>
    /// Counts sessions per calendar day. On the first call of a new date it logs the previous day's
    /// session, reset and ad counters, restarts the count, and advances dayCount, so that call
    /// returns 1.
    /// </summary>
    public int CheckSession()
    {
        if (DateTime.Now.Date != lastSes.Date)
        {
            GALog.GAResetPerDay(1, dayCount, resetCount1);
            GALog.GAResetPerDay(2, dayCount, resetCount2);
            GALog.GALogSession(sessionCount);
            GALog.GAWatchADForBuff(0);
            GALog.GAWatchADForCash(0);
            GALog.GAWatchADForDoubleOfflineCoin(0);
            this.lastSes = DateTime.Now;
            this.sessionCount = 0;
            dayCount++;
            // Runs only once, when the player enters their second day; the logged value is
            // log10(revenue[0]) + revenue[1], e.g. [2.5, 3] gives about 3.398.
            if (dayCount == 2)
            {
                double [] revenue = this.GetChapter(1).GetRevenuePerSecond();
                GALog.GAProFitFirstChapterFirstDay(Math.Log(revenue[0], 10)+revenue[1]);
            }
        }
        // Incremented after any reset, so the return value is the session number of the current
        // day.
        sessionCount++;
        return sessionCount;
    }

    /// <summary>
    /// Returns how many buff ads have been watched today, this one included; the counter restarts
    /// at the first call on a new date. CheckADCash and CheckADDoubleOfflinecoin follow the same
    /// pattern with their own date and counter.
    /// </summary>
    public int CheckADBuff()
    {
        if(DateTime.Now.Date != lastWatchBuff.Date)
        {
            lastWatchBuff = DateTime.Now;
            adBuffCount = 0;
        }
        adBuffCount++;
        return adBuffCount;
    }
    
    public int CheckADCash()
    {
        if (DateTime.Now.Date != lastWatchCash.Date)
        {
            lastWatchCash = DateTime.Now;
            adCashCount = 0;
        }
        adCashCount++;
        return adCashCount;
    }
    
    public int CheckADDoubleOfflinecoin()
    {
        if (DateTime.Now.Date != lastWatchDoubleOffline.Date)
        {
            lastWatchDoubleOffline = DateTime.Now;
            adDoubleOfflineCount = 0;
        }
        adDoubleOfflineCount++;
        return adDoubleOfflineCount;
    }

    /// <summary>
    /// Clears both counters only while lastSes is dated before today; since CheckSession moves
    /// lastSes to now, the order of these two calls decides whether a clear happens. Chapter id 1
    /// counts into resetCount1, and every other id counts into resetCount2.
    /// </summary>
    public int CheckReset(int chapterID)
    {
        if (DateTime.Now.Date != lastSes.Date)
        {
            this.resetCount1 = 0;
            this.resetCount2 = 0;
        }
        int numberOfReset = 0;
        if(chapterID == 1)
        {
            this.resetCount1++;
            numberOfReset = this.resetCount1;
        }
        else
        {
            this.resetCount2++;
            numberOfReset = this.resetCount2;
        }
        return numberOfReset;
    }

    /// <summary>
    /// Returns -1 when id is at or past the end of listAdsNumGot; the Increase and Reset methods
    /// below skip such ids silently.
    /// </summary>
    public int GetAdsNumGotByID(int id)
    {
        if (id < this.listAdsNumGot.Count)
        {
            return this.listAdsNumGot[id];
        }
        else
        {
            return -1;
        }
    }

    public void IncreaseAdsNumGotByID(int id)
    {
        if (id < this.listAdsNumGot.Count)
        {
            this.listAdsNumGot[id]++;
        }
    }

    public void ResetAdsNumGotByID(int id)
    {
        if (id < this.listAdsNumGot.Count)
        {
            this.listAdsNumGot[id] = 0;
        }
    }

    public void SetAdsMultiplyByChapter(int chapter, float value)
    {
        this.adsMultiplyByChapter[chapter] = value;
    }

    /// <summary>
    /// Reading also expires the boost: once nextAdsBoost is in the past, the slot is written back
    /// to 1, so later reads stay at 1 until SetAdsMultiplyByChapter is called again.
    /// </summary>
    public float GetAdsMultiplyByChapter(int chapter)
    {
        if (this.nextAdsBoost < DateTime.Now)
        {
            this.adsMultiplyByChapter[chapter] = 1;
        }
        return this.adsMultiplyByChapter[chapter];
    }

    public void SetAdsReduceByChapter(int chapter, float value)
    {
        this.adsReduceByChapter[chapter] = value;
    }

    /// <summary>
    /// Same expiry rule as the multiplier getter, except an expired slot is written back to 0.
    /// </summary>
    public float GetAdsReduceByChapter(int chapter)
    {
        if (this.nextAdsBoost < DateTime.Now)
        {
            this.adsReduceByChapter[chapter] = 0;
        }
        return this.adsReduceByChapter[chapter];
    }

    public string Id
    {
        get
        {
            return this.id;
        }
    }

    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
            this.isChanged = true;
        }
    }

    public long NextAdsTime
    {
        get
        {
            return this.nextAdsTime;
        }
        set
        {
            this.nextAdsTime = value;
            this.isChanged = true;
        }
    }

    public bool IsChanged
    {
        get
        {
            return this.isChanged;
        }
        set
        {
            this.isChanged = value;
        }
    }

    public uint Cash
    {
        get
        {
            return this.cash >> 8;
        }
        set
        {
            // Example: setting 5 stores 1280, and the getter shifts it back to 5. Only values that
            // fit in 24 bits read back unchanged, because the high 8 bits are shifted out.
            this.cash = value << 8;
        }
    }

    public int NumberOfRateAppear
    {
        get
        {
            return this.numberOFRatingAppear;
        }
        set
        {
            this.numberOFRatingAppear = value;
        }
    }

    public DateTime LastSavedDateTime
    {
        get
        {
            return this.lastSavedDateTime;
        }
        set
        {
            this.lastSavedDateTime = value;
        }
    }

    public int ContinuousLoginCount
    {
        get
        {
            return this.continuousLoginCount;
        }
        set
        {
            this.continuousLoginCount = value;
        }
    }

    // ==================================================== Public Method ====================================================
    public CPlayerChapter GetChapter(int chapterId)
    {
        // Returns null both for an id outside 0..chapters.Length-1 and for a chapter not yet
        // opened, so callers must check for null.
        CPlayerChapter chapter = null;
        if (0 <= chapterId && chapterId < this.chapters.Length)
        {
            chapter = this.chapters[chapterId];
        }

        return chapter;
    }

    public override string ToString()
    {
        // Prints the raw shifted cash field, not Cash, so the printed number is 256 times the
        // readable value.
        return this.id + ". " + this.name + ". " + this.cash + ". " + this.nextAdsTime + ". " + this.chapters.Length;
    }

    /**
     * Get the money generated by a generator. If the generator is opened.
     * Numbers in the return are voluntarily set to always greater than 0
     */
    public BigInteger GetMoney(int chapterId)
    {
        // Returns 0 instead of failing for a bad id or an unopened chapter.
        if (0 <= chapterId && chapterId < this.chapters.Length && this.chapters[chapterId] != null)
        {
            return this.chapters[chapterId].Money;
        }
        return 0;
    }

    public BigInteger GetAccumMoney(int chapterId)
    {
        if (0 <= chapterId && chapterId < this.chapters.Length && this.chapters[chapterId] != null)
        {
            return this.chapters[chapterId].AccumMoney;
        }
        return 0;
    }

    /// <summary>
    /// Builds the start money from the config key "Chapter_&lt;id&gt;_Money"; for example, chapter
    /// 2 reads "Chapter_2_Money". The text is trimmed before it is parsed into a BigInteger.
    /// </summary>
    public void OpenChapter(int chapterId)
    {
        string startMoneyText = "0";
        SystemController.instance.ConfigManager.InitConst.DataConst.TryGetValue("Chapter_" + chapterId + "_Money", out startMoneyText);

        CPlayerChapter chapter = new CPlayerChapter(chapterId, new BigInteger(startMoneyText.Trim()));
        this.chapters[chapterId] = chapter;
        // Refreshes the previous chapter. For chapter 0 this passes -1, and RecalculateChapterInfo
        // ignores that because GetChapter returns null.
        this.RecalculateChapterInfo(chapterId - 1);
        this.isChanged = true;
    }

    /// <summary>
    /// Assumes chapters[chapterId] is already opened. The previous chapter is recalculated only
    /// when the unlock changed this chapter's money, which is found by comparing the balance before
    /// and after.
    /// </summary>
    public bool UnlockGenerator(int chapterId, int generatorId)
    {
        bool isUnlocked = false;
        CPlayerChapter chapter = this.chapters[chapterId];
        BigInteger preMoney = chapter.Money;
        isUnlocked = chapter.UnlockGenerator(generatorId);
        if (preMoney != chapter.Money)
        {
            this.RecalculateChapterInfo(chapterId - 1);
        }
        this.isChanged = this.isChanged || isUnlocked;
        //Neu nguoi dung o trong ngay dau thi ta cung log cac thuoc tinh nay
        if (isUnlocked && dayCount == 1)
        {
            GALog.GAUnlockGeneratorOnFirstDay(generatorId);
        }
        return isUnlocked;
    }

    /// <summary>
    /// Same flow as UnlockGenerator: recalculate the previous chapter when the purchase changed the
    /// money, and mark the data dirty on success.
    /// </summary>
    public bool BuyGenerator(int chapterId, int generatorId, int number)
    {
        bool isSuccess = false;
        CPlayerChapter chapter = this.chapters[chapterId];
        BigInteger preMoney = chapter.Money;
        isSuccess = chapter.BuyGenerator(generatorId, number);
        if (preMoney != chapter.Money)
        {
            this.RecalculateChapterInfo(chapterId - 1);
        }
        this.isChanged = this.isChanged || isSuccess;

        return isSuccess;
    }

    public bool CollectMoney(int chapterId, int generatorId)
    {
        bool result = false;
        CPlayerChapter chapter = this.chapters[chapterId];
        // Collects with multiplier 1 and as an online collection.
        result = chapter.CollectMoney(generatorId, 1, false);
        this.isChanged = this.isChanged || result;
        return result;
    }

    /* isMultiplyByAds = 1: division = 1, > 1: time is a multiply value base on this number <isMultiplyByAds>*/
    public void CollectMoneyAllChapters(int buffByAds = 1, bool isOfflineEarning = false)
    {
        foreach (CPlayerChapter chapter in this.chapters)
        {
            if (chapter != null)
            {
                foreach (int generatorId in chapter.Generators.Keys)
                {
                    bool isSuccess = chapter.CollectMoney(generatorId, buffByAds, isOfflineEarning);
                    this.isChanged = this.isChanged || isSuccess;
                }
            }
        }
    }

    /// <summary>
    /// Unlike GetChapter, this indexes chapters directly, so chapterId must be in range; an
    /// unopened chapter gives 0.
    /// </summary>
    public float CompletePercent(int chapterId, int generatorId)
    {
        if (this.chapters[chapterId] != null)
        {
            return this.chapters[chapterId].CompletePercent(generatorId);
        }
        else
        {
            return 0;
        }
    }

    public BigInteger GetMoneyInLoop(int chapterId, int generatorId)
    {
        if (this.chapters[chapterId] == null)
        {
            return 0;
        }
        else
        {
            return this.chapters[chapterId].GetMoneyInLoop(generatorId);
        }
    }

    /// <summary>
    /// Returns null when the chapter is not opened or the player does not own that generator.
    /// </summary>
    public CPlayerGenerator GetGeneratorData(int chapterId, int generatorId)
    {
        if (this.chapters[chapterId] == null)
        {
            return null;
        }
        else
        {
            CPlayerGenerator gen = null;
            this.chapters[chapterId].Generators.TryGetValue(generatorId, out gen);
            return gen;
        }
    }

    /// <summary>
    /// Steps: look up the moderator config, find the generator's chapter, require that the player
    /// owns the generator, reject a moderator it already has, pay unless minusMoney is false, then
    /// attach it, save, and start collecting if the generator is now auto-tap. Any failure returns
    /// false with nothing spent.
    /// </summary>
    public bool BuyModerator(int moderatorId, bool minusMoney = true)
    {
        bool result = false;
        GeneratorManagerInfo moderatorInfo = SystemController.instance.ConfigManager.GetGeneratorManagerInfo(moderatorId);
        if (moderatorInfo == null)
            return result;

        int generatorId = moderatorInfo.GeneratorId;
        int chapterId = CGenerator.GetChapterId(generatorId);
        if (this.chapters[chapterId] == null ||
            !this.chapters[chapterId].Generators.ContainsKey(generatorId))
            return result;

        CPlayerGenerator generatorPlayerInfo = this.chapters[chapterId].Generators[generatorId];

        if (generatorPlayerInfo.ListModeratorId.Contains(moderatorInfo.Id))
            return result;

        if (minusMoney)
        {
            // Cost is cast to long before it becomes a BigInteger, so any fractional part is
            // dropped.
            BigInteger needMoney = (long)moderatorInfo.Cost;
            switch (moderatorInfo.Currency)
            {
                // C0 pays from premium Cash. C1..C4 pay from the money of the chapter with the
                // same number, and C2..C4 also recalculate the chapter before it. Any other
                // currency throws.
                case (CurrencyType.C0):
                    if (this.Cash >= (uint)moderatorInfo.Cost)
                    {
                        this.Cash -= (uint)moderatorInfo.Cost;
                        result = true;
                    }
                    break;
                case (CurrencyType.C1):
                    if (this.chapters[1].Money >= needMoney)
                    {
                        this.chapters[1].Money -= needMoney;
                        result = true;
                    }
                    break;
                case (CurrencyType.C2):
                    if (this.chapters[2].Money >= needMoney)
                    {
                        this.chapters[2].Money -= needMoney;
                        this.RecalculateChapterInfo(1);
                        result = true;
                    }
                    break;
                case (CurrencyType.C3):
                    if (this.chapters[3].Money >= needMoney)
                    {
                        this.chapters[3].Money -= needMoney;
                        this.RecalculateChapterInfo(2);
                        result = true;
                    }
                    break;
                case (CurrencyType.C4):
                    if (this.chapters[4].Money >= needMoney)
                    {
                        this.chapters[4].Money -= needMoney;
                        this.RecalculateChapterInfo(3);
                        result = true;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        else
            result = true;

        //If no enough money, return false
        if (result)
        {
            // Gives false if the id was already present; no money is refunded in that case.
            result = generatorPlayerInfo.AddModeratorId(moderatorInfo.Id);
        }

        if (result)
        {
            CPlayerController.instance.Save(true);
            if (generatorPlayerInfo.IsAutoTap())
            {
                // Starts the collection loop at once, so a new auto-tap moderator does not wait
                // for a manual tap.
                CCanvas.instance.GenCollectAction(chapterId, generatorId, false);
            }
        }

        return result;
    }

    /// <summary>
    /// Pays in the same way as BuyModerator, with the cost cast from double. A Profit upgrade is
    /// then attached to each listed generator the player owns, and a CurrencyBoost is attached to
    /// its chapter, after which the buffs are refreshed and the data is saved.
    /// </summary>
    public bool BuyUpgrade(int upgradeId)
    {
        bool result = false;
        Dictionary<int, UpgradeItemInfo> upgrades = SystemController.instance.configManager.GetUpgradesInfo();

        UpgradeItemInfo upgradeInfo = null;
        if (!upgrades.TryGetValue(upgradeId, out upgradeInfo))
            return result;

        double cost = upgradeInfo.Price;
        switch (upgradeInfo.Currency)
        {
            case (CurrencyType.C0):
                if (this.Cash >= (uint)cost)
                {
                    this.Cash -= (uint)cost;
                    result = true;
                }
                break;
            case (CurrencyType.C1):
                if (this.chapters[1].Money >= (BigInteger)cost)
                {
                    this.chapters[1].Money -= (BigInteger)cost;
                    result = true;
                }
                break;
            case (CurrencyType.C2):
                if (this.chapters[2].Money >= (BigInteger)cost)
                {
                    this.chapters[2].Money -= (BigInteger)cost;
                    this.RecalculateChapterInfo(1);
                    result = true;
                }
                break;
            case (CurrencyType.C3):
                if (this.chapters[3].Money >= (BigInteger)cost)
                {
                    this.chapters[3].Money -= (BigInteger)cost;
                    this.RecalculateChapterInfo(2);
                    result = true;
                }
                break;
            case (CurrencyType.C4):
                if (this.chapters[4].Money >= (BigInteger)cost)
                {
                    this.chapters[4].Money -= (BigInteger)cost;
                    this.RecalculateChapterInfo(3);
                    result = true;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        //If no enough money, return false
        if (result)
        {
            if (upgradeInfo.UpgradeType == UpgradeItemInfo.Type.Profit)
            {
                List<int> genIds = upgradeInfo.GenIds;
                for (int i = 0; i < genIds.Count; i++)
                {
                    int genId = genIds[i];
                    int chapId = CGenerator.GetChapterId(genId);
                    CPlayerGenerator playGenData = null;
                    // Generators in unopened chapters or not yet owned are skipped; the upgrade is
                    // still paid for and recorded on the others.
                    if (this.chapters[chapId] == null ||
                        !this.chapters[chapId].Generators.TryGetValue(genId, out playGenData))
                        continue;

                    playGenData.AddUpgradeId(upgradeId);
                    this.GetChapter(chapId).RecalculateGeneratorInfo(genId);
                    CCanvas.instance.UpdateGeneratorInfo(chapId, genId);
                }
            }
            else if (upgradeInfo.UpgradeType == UpgradeItemInfo.Type.CurrencyBoost)
            {
                int chapId = upgradeInfo.ChapterId;
                if (this.chapters[chapId] != null)
                {
                    this.chapters[chapId].AddUpgradeId(upgradeInfo.Id);
                    this.chapters[chapId].RecalculateAllGeneratorsInfo();
                }
            }
        }

        if (result)
        {
            CPlayerController.instance.UpdateCurrencyBuff();
            CPlayerController.instance.Save(true);
        }

        return result;
    }

    /// <summary>
    /// Counts non-null slots, so it gives the number of opened chapters even when they were opened
    /// out of order.
    /// </summary>
    public int GetNumChapterOpened()
    {
        int numChapterOpened = 0;
        for (int i = 0; i < this.chapters.Length; i++)
        {
            if (this.chapters[i] != null)
            {
                numChapterOpened++;
            }
        }

        return numChapterOpened;
    }

    /**
     * Return true if the daily reward is ready to receive
     */
    public bool HasDailyReward()
    {
        bool result = false;
        // Ready only when the day of month differs from the last claim and at most one full day
        // has passed. Example: claimed at 23:00, now 08:00 the next day gives 0.375 days, so it is
        // ready; after 1.5 days it is not, which is the missed-day case.
        if (DateTime.Now.Day != lastReceiveDailyReward.Day && DaysSinceReceiveDailyReward <= 1 && DaysSinceReceiveDailyReward >= 0)
        {
            result = true;
        }
        return result;
    }

    public double DaysSinceReceiveDailyReward
    {
        get { return (DateTime.Now - lastReceiveDailyReward).TotalDays; }
    }

    public bool IsFirstTimer
    {
        get { return this.isFirstTimer; }
    }

    public DateTime LastReceiveDailyReward
    {
        get { return this.lastReceiveDailyReward; }
    }

    public DateTime LastRatingTime
    {
        get { return this.lastRatingTime; }
    }
    
    /// <summary>
    /// The first claim only starts the streak at 1 and pays nothing. Later claims pay the reward
    /// for the current streak day, capped at day 5 (a streak of 7 uses day 5), times multiplier,
    /// and then extend the streak. Currencies C3 and above pay nothing but still extend the streak
    /// and save.
    /// </summary>
    public void ReceiveDailyReward(int multiplier = 1)
    {
        this.lastReceiveDailyReward = DateTime.Now;
        if (this.isFirstTimer)
        {
            this.continuousLoginCount = 1;
            this.isFirstTimer = false;
            return;
        }
        int dayId = (this.continuousLoginCount > 5) ? 5 : this.continuousLoginCount;
        DailyRewardInfo dailyRewardInfo = SystemController.instance.configManager.GetDailyRewardByDay((Day)dayId);
        // A missing config entry returns before the streak is incremented or saved.
        if (dailyRewardInfo == null) return;

        switch (dailyRewardInfo.Currency)
        {
            case CurrencyType.C0:
                this.Cash += (uint)(dailyRewardInfo.Reward * multiplier);
                break;
            case CurrencyType.C1:
                BigInteger prizeChapter1 = this.chapters[1].Money;
                prizeChapter1 += dailyRewardInfo.Reward * multiplier;
                this.chapters[1].Money = prizeChapter1;
                break;
            case CurrencyType.C2:
                BigInteger prizeChapter2 = this.chapters[2].Money;
                prizeChapter2 += dailyRewardInfo.Reward * multiplier;
                this.chapters[2].Money = prizeChapter2;
                this.RecalculateChapterInfo(1);
                break;
            case CurrencyType.C3:
                break;
            case CurrencyType.C4:
                break;
            case CurrencyType.C5:
                break;
            case CurrencyType.C6:
                break;
            case CurrencyType.C7:
                break;
            case CurrencyType.C8:
                break;
            case CurrencyType.C9:
                break;
            case CurrencyType.Unknown:
                break;
            default:
                break;
        }

        this.continuousLoginCount++;

        CPlayerController.instance.Save(true);
        CCanvas.instance.topMenu.UpdateDisplayInfo(CPlayerController.instance.PlayerData, false);
    }

    /// <summary>
    /// ChapterId 0 means the item needs no opened chapter; any other id must be opened. The method
    /// saves and refreshes the top menu even when the purchase fails.
    /// </summary>
    public bool BuyItem(ShopItemInfo itemInfo)
    {
        if (itemInfo == null)
            return false;

        if (itemInfo.ChapterId != 0 && this.GetChapter(itemInfo.ChapterId) == null)
            return false;

        bool result = false;
        switch (itemInfo.Currency)
        {
            case CurrencyType.C0:
                uint cashNeed = (uint)itemInfo.Price;
                if (this.Cash >= cashNeed)
                {
                    this.Cash -= cashNeed;
                    result = true;
                }
                
                break;
            case CurrencyType.C1:
                BigInteger chapter1Money = this.chapters[1].Money;
                if (chapter1Money >= itemInfo.Price)
                {
                    chapter1Money -= itemInfo.Price;
                    this.chapters[1].Money = chapter1Money;
                    result = true;
                }
                break;
            case CurrencyType.C2:
                BigInteger chapter2Money = this.chapters[2].Money;
                if (chapter2Money >= itemInfo.Price)
                {
                    chapter2Money -= itemInfo.Price;
                    this.chapters[2].Money = chapter2Money;
                    this.RecalculateChapterInfo(1);
                    result = true;
                }
                break;
            case CurrencyType.C3:
                break;
            case CurrencyType.C4:
                break;
            case CurrencyType.C5:
                break;
            case CurrencyType.C6:
                break;
            case CurrencyType.C7:
                break;
            case CurrencyType.C8:
                break;
            case CurrencyType.C9:
                break;
            // Starts a store purchase and leaves result false; BuyIAPSuccess is the method that
            // credits Cash and marks one-time items for an item.
            case CurrencyType.RealMoney:
                IAPManager.instance.BuyProductID(itemInfo.IAPPackage);
                break;
            case CurrencyType.Unknown:
                break;
            default:
                break;
        }

        // The containment check keeps Dictionary.Add from throwing on a repeated id.
        if (result && itemInfo.Is1TimePurchase && !Check1TimePurchaseItemBought(itemInfo.Id))
        {
            this.oneTimePurchaseItems.Add(itemInfo.Id, true);
        }

        CPlayerController.instance.Save(true);
        CCanvas.instance.topMenu.UpdateDisplayInfo(CPlayerController.instance.PlayerData, false);

        return result;
    }

    public bool Check1TimePurchaseItemBought(int id)
    {
        bool hasBought = false;
        // An id that was never recorded counts as not bought.
        if (!this.oneTimePurchaseItems.TryGetValue(id, out hasBought))
        {
            return false;
        }
        return hasBought;
    }

    /// <summary>
    /// Claims with multiplier 1, then reopens the daily reward popup with missingDay reset to 0.
    /// </summary>
    public void RecoverDailyReward()
    {
        this.ReceiveDailyReward(1);
        CCanvas.instance.dailyRewardPopup.missingDay = 0;
        CCanvas.instance.dailyRewardPopup.SetActive(true);
        CCanvas.instance.dailyRewardPopup.Init();
    }

    /// <summary>
    /// Restarts the streak at 1 and stamps the claim time without paying a reward.
    /// </summary>
    public void ResetDailyReward()
    {
        this.lastReceiveDailyReward = DateTime.Now;
        this.continuousLoginCount = 1;
    }

    /// <summary>
    /// Does nothing for an unopened or out-of-range id. Otherwise it refreshes every generator of
    /// the chapter and then the chapter's canvas display.
    /// </summary>
    public void RecalculateChapterInfo(int chapId)
    {
        if (this.GetChapter(chapId) != null)
        {
            foreach (int genId in this.GetChapter(chapId).Generators.Keys)
            {
                this.GetChapter(chapId).RecalculateGeneratorInfo(genId);
            }

            CCanvas.instance.UpdateChapterInfo(chapId);
        }
    }

    /// <summary>
    /// The goal is recorded only if the generator exists in an opened chapter and enough units are
    /// owned; otherwise the result is false.
    /// </summary>
    public bool AchievementReceived(int genId, int numGoal)
    {
        bool result = false;
        int chapId = CGenerator.GetChapterId(genId);
        CPlayerGenerator generator = null;
        if (this.GetChapter(chapId) != null &&
            this.GetChapter(chapId).Generators.TryGetValue(genId, out generator))
        {
            result = generator.ReceiveAchievement(numGoal);
        }

        this.isChanged = this.isChanged || result;
        return result;
    }

    public void BuyIAPSuccess(ShopItemInfo item)
    {
        // Credits the item's Amount to premium Cash. The indexer makes a repeated mark harmless,
        // unlike Add in BuyItem.
        this.Cash += (uint)item.Amount;
        if (item.Is1TimePurchase)
            this.oneTimePurchaseItems[item.Id] = true;
        CCanvas.instance.topMenu.UpdateDisplayInfo(this, false);

        if (item.Id == 1) // first package iap
        {
            CCanvas.instance.shop.Init();
        }
    }

    /// <summary>
    /// Moves the last claim back 22h50m. Example: claimed at 10:00 and called at once, the claim
    /// becomes 11:10 the previous day, which is about 0.95 days ago, so HasDailyReward is true.
    /// </summary>
    public void CheatNewDay()
    {
        this.lastReceiveDailyReward = this.lastReceiveDailyReward.Subtract(new TimeSpan(22, 50, 0));
        if (this.continuousLoginCount == 0)
        {
            this.continuousLoginCount = 1;
        }
        CPlayerController.instance.Save(true);
    }

    /// <summary>
    /// Moves the last claim back 36 hours. Right after a claim that is 1.5 days, which is past
    /// HasDailyReward's one-day limit, so the missed-day case comes up.
    /// </summary>
    public void CheatSkipDay()
    {
        this.lastReceiveDailyReward = this.lastReceiveDailyReward.Subtract(new TimeSpan(36, 00, 0));
        if (this.continuousLoginCount == 0)
        {
            this.continuousLoginCount = 1;
        }
        CPlayerController.instance.Save(true);
    }
}
