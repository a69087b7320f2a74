/*
 * Runs the per-chapter economy of an idle game and the singleton that loads, auto-collects and
 * saves it. CPlayerChapter holds a chapter's money, owned generators, shop purchases and upgrades.
 * For each generator it derives a payout per loop and a loop duration from
 * SystemController.instance.ConfigManager and the active buffs. Collection then credits that
 * payout times the number of finished loops. CPlayerController.Awake loads saved data, and Start
 * calls UpdateCurrencyBuff, which sets each chapter's NextCurrencyBuff. A chapter's
 * GetAllRevenueBuff multiplies that buff by the next chapter's money. Update auto-collects from
 * chapter 4 down to 1 and then tries a throttled save.
 */
using System;
using System.Collections.Generic;
using ScottGarland;
using UnityEngine;

/// <summary>
/// Per-chapter save data. Every field except nextCurrencyBuff is serialized, so that buff must be
/// rebuilt by CPlayerController.UpdateCurrencyBuff after loading.
/// </summary>
[Serializable]
public class CPlayerChapter
{
    private int id;

    /// <summary>
    /// Keyed by generator id. A generator counts as unlocked only while its id is present here, and
    /// most methods index it directly, so an unknown id throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, CPlayerGenerator> generators;

    /// <summary>
    /// After deserialization this is 0. While it is 0, GetAllRevenueBuff applies no cross-chapter
    /// multiplier, because its currencyBuff &gt; 0 check fails.
    /// </summary>
    [NonSerialized]
    private double nextCurrencyBuff;
    
    private BigInteger money = 0;
    /// <summary>
    /// Grows only through the Money setter and only by positive deltas. Writes to the money field
    /// itself (the constructor and purchases) never change it.
    /// </summary>
    private BigInteger accumMoney = 0;

    /// <summary>
    /// Shop item id mapped to the number of that item bought in this chapter.
    /// </summary>
    private Dictionary<int, int> ibShopItems = new Dictionary<int, int>();

    /// <summary>
    /// Ids of bought upgrades. Add is unconditional, so an id can appear more than once and then
    /// counts more than once in GetUpgradeBuff.
    /// </summary>
    private List<int> upgradeItem = new List<int>();

    public CPlayerChapter(int chapterId, BigInteger chapterMoney)
    {
        id = chapterId;
        // Written to the field directly, so starting money is not added to accumMoney.
        money = chapterMoney;
        generators = new Dictionary<int, CPlayerGenerator>();
    }

    public int Id
    {
        get { return id; }
        set { id = value; }
    }
    
    public BigInteger Money
    {
        get { return money; }
        set
        {
            // Example: money 100 set to 150 adds 50 to accumMoney, while setting it to 80 leaves
            // accumMoney unchanged.
            BigInteger deltaMoney = value - money;
            if (deltaMoney > 0)
            {
                accumMoney += deltaMoney;
            }
            money = value;
        }
    }
    
    public BigInteger AccumMoney
    {
        get { return accumMoney; }
    }

    public Dictionary<int, CPlayerGenerator> Generators
    {
        get { return generators; }
        set { generators = value; }
    }

    public List<int> UpgradeItem
    {
        get { return upgradeItem; }
        set { upgradeItem = value; }
    }

    public double NextCurrencyBuff
    {
        get { return nextCurrencyBuff; }
        set { nextCurrencyBuff = value; }
    }
    
    /// <summary>
    /// Succeeds only for a generator not yet owned whose config exists and whose first-unit cost,
    /// GetCostNextPost(0, 0), is positive and affordable. On any failure it returns false and
    /// leaves money unchanged.
    /// </summary>
    public bool UnlockGenerator(int genId)
    {
        bool bRes = false;
        if (!generators.ContainsKey(genId))
        {
            ChapterInfo chapInfo = SystemController.instance.ConfigManager.ChapterConstInfo;
            if (chapInfo != null)
            {
                GeneratorInfo genInfo = chapInfo.GetGeneratorInfo(genId);
                if (genInfo == null)
                {
                    return bRes;
                }
                BigInteger cost = genInfo.GetCostNextPost(0, 0);
                if (0 < cost && cost <= money)
                {
                    money = money - cost;
                    // The entry must exist before RecalculateGeneratorInfo, which indexes
                    // generators[genId] to set its payout and duration.
                    generators.Add(genId, new CPlayerGenerator((float)genInfo.BaseTime));
                    RecalculateGeneratorInfo(genId);
                    bRes = true;
                }
            }
        }

        return bRes;
    }

    /// <summary>
    /// Adds number units to a generator the chapter already owns. The price comes from the current
    /// count, the quantity and the generator's own cost-reduction percent, and must be positive and
    /// no more than money.
    /// </summary>
    public bool BuyGenerator(int genId, int number)
    {
        bool bRes = false;
        if (generators.ContainsKey(genId))
        {
            ConfigurationManager ConfigManager = SystemController.instance.ConfigManager;
            GeneratorInfo genInfo = ConfigManager.ChapterConstInfo.GetGeneratorInfo(genId);
            if (genInfo != null)
            {
                int curNumberGen = generators[genId].NumberGenerator;
                BigInteger cost = genInfo.GetCostNewPost(curNumberGen, number, generators[genId].GetDecreasePostCostPercent());
                if (0 < cost && cost <= money)
                {
                    money = money - cost;
                    generators[genId].NumberGenerator = curNumberGen + number;
                    // Walks the unlock milestones crossed by this purchase. Each returned item
                    // whose Goal is within the new total is announced, and the search resumes just
                    // past that goal. Example: 8 owned, buy 5 (total 13): if the item returned for
                    // 9 has Goal 10 it is announced, and the search restarts at 11. If that item's
                    // Goal is 25, the loop stops.
                    for (int numberOnAchieve = curNumberGen + 1; numberOnAchieve <= curNumberGen + number;)
                    {
                        UnlockInfo.Item unlockItem = ConfigManager.GetUnlockInfo().GetNextUnlockItem(genId, numberOnAchieve);
                        if(unlockItem != null && unlockItem.Goal <= curNumberGen + number)
                        {
                            CCanvas.instance.AddAchievementNotify(unlockItem);
                            numberOnAchieve = unlockItem.Goal + 1;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // MoneyInLoop scales with NumberGenerator, so it must be recomputed after the
                    // count changes.
                    RecalculateGeneratorInfo(genId);
                    bRes = true;
                }
            }
        }

        return bRes;
    }
    
    /// <summary>
    /// Credits finished loops of one generator and reschedules it. Returns false when nothing was
    /// due. Offline mode counts time only up to game start; otherwise it counts up to now. Money is
    /// credited through the Money setter, so accumMoney grows too. buffByAds multiplies the whole
    /// payout.
    /// </summary>
    public bool CollectMoney(int genId, int buffByAds = 1, bool isOfflineEarning = false)
    {
        bool bRes = false;


        CPlayerGenerator curGenerator = generators[genId];
        // Negative while the generator is not yet due. Each branch checks that it is due before
        // using this value.
        TimeSpan deltaCollectTime = DateTime.UtcNow - curGenerator.NextCollectTime;
        int numberLoop = 0;

        if (isOfflineEarning)
        {
            // StartGameTime is local time (DateTime.Now in Awake), so subtracting the
            // local-minus-UTC offset converts it to UTC. Example: at UTC+7, a 10:00 local start
            // becomes 03:00 UTC.
            TimeSpan minusTime = DateTime.Now.Subtract(DateTime.UtcNow);
            DateTime startGameTimeUTC = CPlayerController.instance.StartGameTime.Subtract(minusTime);
            // Only generators already due before this session started earn offline money.
            if (curGenerator.NextCollectTime <= startGameTimeUTC)
            {
                deltaCollectTime = startGameTimeUTC - curGenerator.NextCollectTime;
                
                List<int> offlineMaxHours = SystemController.instance.ConfigManager.MiscConst.GetIntValues("Offline_Max");
                if (offlineMaxHours.Count > 0)
                {
                    // Offline time is capped only when Offline_Max is configured. Example: 30
                    // hours away with a cap of 8 counts as 8 hours.
                    if (deltaCollectTime.TotalHours > offlineMaxHours[0])
                    {
                        deltaCollectTime = new TimeSpan(offlineMaxHours[0], 0, 0);
                    }
                }

                // Whole loops only. Example: 8 h = 28,800,000 ms with a 60,000 ms duration gives
                // 480 loops, and an auto-tap generator gets 481 because the due loop itself also
                // counts. A manual generator always gets exactly one.
                numberLoop = (int) (deltaCollectTime.TotalMilliseconds / curGenerator.CollectDuration);
                if (curGenerator.IsAutoTap())
                {
                    numberLoop ++;
                }
                else
                {
                    numberLoop = 1;
                }

                Money += curGenerator.MoneyInLoop * numberLoop * buffByAds;
                if (curGenerator.IsAutoTap())
                {
                    // Rescheduled to the session start, so the online branch then counts only
                    // loops finished since the game began.
                    curGenerator.NextCollectTime = startGameTimeUTC;
                }
                else
                {
                    // Manual generators are pushed ten years ahead so the due checks here and in
                    // Update stay false until NextCollectTime is set again. This also keeps them
                    // outside GetTimeCollectMoney's one-year window.
                    curGenerator.NextCollectTime = DateTime.UtcNow.AddYears(10);
                    CCanvas.instance.GenCollectAction(id, genId, true);
                }

                bRes = true;

            }
        }
        else
        {
            if (curGenerator.NextCollectTime <= DateTime.UtcNow)
            {
                numberLoop = (int) (deltaCollectTime.TotalMilliseconds / curGenerator.CollectDuration);

                if (curGenerator.IsAutoTap())
                {
                    numberLoop ++;
                }
                else
                {
                    numberLoop = 1;
                }

                Money += curGenerator.MoneyInLoop * numberLoop * buffByAds;
                if (curGenerator.IsAutoTap())
                {
                    // Advances by whole loops instead of jumping to now, which keeps partial
                    // progress. Example: duration 1000 ms, due 2500 ms ago: 2 loops + 1 = 3, so
                    // the next due time is the old one + 3000 ms, which is 500 ms from now.
                    curGenerator.NextCollectTime = curGenerator.NextCollectTime.AddMilliseconds(numberLoop * curGenerator.CollectDuration);
                }
                else
                {
                    curGenerator.NextCollectTime = DateTime.UtcNow.AddYears(10);
                    CCanvas.instance.GenCollectAction(id, genId, true);
                }
                bRes = true;
            }
        }

        return bRes;
    }

    /// <summary>
    /// Total offline earnings across all owned generators, used by ShowWelcomeBack to decide
    /// whether to show the popup.
    /// </summary>
    public BigInteger GetMoneyCanCollectAllGens()
    {
        BigInteger totalMoneyCollect = 0;
        foreach (int genId in generators.Keys)
        {
            totalMoneyCollect += GetMoneyCanCollect(genId);
        }
        return totalMoneyCollect;
    }

    /// <summary>
    /// Uses the same formula as the offline branch of CollectMoney, but without the ad multiplier
    /// and without changing any state. It returns 0 for a generator not due before the session
    /// started.
    /// </summary>
    public BigInteger GetMoneyCanCollect(int genId)
    {
        BigInteger moneyCanCollect = 0;
            // Converts the local StartGameTime to UTC, as in CollectMoney.
            TimeSpan minusTime = DateTime.Now.Subtract(DateTime.UtcNow);
            DateTime startGameTimeUTC = CPlayerController.instance.StartGameTime.Subtract(minusTime);
        CPlayerGenerator curGenerator = generators[genId];
        if (curGenerator.NextCollectTime <= startGameTimeUTC)
        {
            TimeSpan deltaCollectTime = startGameTimeUTC - curGenerator.NextCollectTime;
        
            List<int> offlineMaxHours = SystemController.instance.ConfigManager.MiscConst.GetIntValues("Offline_Max");
            if (offlineMaxHours.Count > 0)
            {
                if (deltaCollectTime.TotalHours > offlineMaxHours[0])
                {
                    deltaCollectTime = new TimeSpan(offlineMaxHours[0], 0, 0);
                }
            }

            int numberLoop = (int) (deltaCollectTime.TotalMilliseconds / curGenerator.CollectDuration);
            if (curGenerator.IsAutoTap())
            {
                numberLoop ++;
            }
            else
            {
                numberLoop = 1;
            }

            moneyCanCollect = curGenerator.MoneyInLoop * numberLoop;
        }

        return moneyCanCollect;
    }
    
    /// <summary>
    /// Progress through the current loop, computed as 1 minus remaining time over duration.
    /// Example: 1000 ms left of 4000 gives 0.75. The result is not clamped: it exceeds 1 when
    /// overdue and is negative for a far-off NextCollectTime. An unowned id gives 0.
    /// </summary>
    public float CompletePercent(int genId)
    {
        double percent = 0;
        if (generators.ContainsKey(genId))
        {
            CPlayerGenerator curGenerator = generators[genId];
            double deltaTime = curGenerator.NextCollectTime.Subtract(DateTime.UtcNow).TotalMilliseconds;
            percent = deltaTime / (curGenerator.CollectDuration * 1.0);
            percent = 1 - percent;
        }

        return (float)percent;
    }

    public BigInteger GetMoneyInLoop(int genId)
    {
        if (generators.ContainsKey(genId))
        {
            return generators[genId].MoneyInLoop;
        }

        return 0;
    }

    /// <summary>
    /// Does nothing when CCanvas.instance is null, so no payouts are recomputed in that case.
    /// </summary>
    public void RecalculateAllGeneratorsInfo()
    {
        if (CCanvas.instance != null)
        {
            foreach (int genId in generators.Keys)
            {
                RecalculateGeneratorInfo(genId);
                CCanvas.instance.UpdateGeneratorInfo(id, genId);
            }
        }
    }
    
    /// <summary>
    /// Rebuilds MoneyInLoop and CollectDuration for one owned generator. Payout is base revenue ×
    /// unit count × revenue buff. Each factor is kept as a mantissa plus a power of ten, and the
    /// exponents are summed into the BigInteger constructor.
    /// </summary>
    public void RecalculateGeneratorInfo(int genId)
    {
        GeneratorInfo genInfo = SystemController.instance.ConfigManager.ChapterConstInfo.GetGeneratorInfo(genId);

        double collectTime = genInfo.BaseTime;
        long lastCollectDuration = generators[genId].CollectDuration;

        int exponentRevenueBase = 0;

        int exponentNumberGen = 0;

        // Splits the values into mantissa and exponent so the product stays within double range
        // before the exponents are added at construction.
        double revenueBase = CUtils.Double2DoubleWithTenPower(genInfo.RevenueBase, out exponentRevenueBase);
        double numberGen = CUtils.Double2DoubleWithTenPower(generators[genId].NumberGenerator, out exponentNumberGen);

        double[] buffRevenue = GetAllRevenueBuff(genId);

        double currencyPerSecond = revenueBase * numberGen * buffRevenue[0];
        generators[genId].MoneyInLoop = new BigInteger(currencyPerSecond, exponentRevenueBase + exponentNumberGen + (int)buffRevenue[1]);

        // Applied only strictly between 0 and 1. Example: an ad reduction of 0.25 gives 0.75, so a
        // 60 s base becomes 45 s. A reduction of 0, or of 1 or more, is ignored.
        float cutTimePercent = 1 - CPlayerController.instance.PlayerData.GetAdsReduceByChapter(id);
        if (0f < cutTimePercent && cutTimePercent < 1f)
        {
            collectTime *= cutTimePercent;
        }

        collectTime /= GetAllSpeedUpMultiplier(genId);

        // Converted to milliseconds with a floor of 1 ms, which keeps the loop-count divisions in
        // this class from dividing by zero.
        generators[genId].CollectDuration = Math.Max((uint)(collectTime * 1000), 1);

        // When the duration shrinks during a pending loop, the due time is pulled forward by the
        // difference. Example: 60,000 ms to 45,000 ms with 20 s left moves it to 5 s left. If the
        // result is already past, one second is added to it.
        if (generators[genId].NextCollectTime > DateTime.UtcNow && generators[genId].CollectDuration < lastCollectDuration)
        {
            double deltaTime = generators[genId].CollectDuration - lastCollectDuration;
            DateTime nextCollectTime = generators[genId].NextCollectTime.AddMilliseconds(deltaTime);
            if (nextCollectTime <= DateTime.UtcNow)
            {
                generators[genId].NextCollectTime = nextCollectTime.AddSeconds(1);
            }
            else
            {
                generators[genId].NextCollectTime = nextCollectTime;
            }
        }
    }

    // [revenue buff, exponent]
    public double[] GetAllRevenueBuff(int genId)
    {
        // Index 0 is the revenue multiplier. Index 1 is a power of ten that
        // RecalculateGeneratorInfo adds to the payout exponent.
        double[] result = {1.0, 0.0};
        ConfigurationManager configMgr = SystemController.instance.ConfigManager;
        result[0] = generators[genId].GetRevenueMultiplier(genId);

        // The product of Profit upgrades is applied only when it exceeds 1.
        double buff = GetUpgradeBuff(UpgradeItemInfo.Type.Profit);
        if (buff > 1.0)
        {
            result[0] *= buff;
        }

        float adsBuff = CPlayerController.instance.PlayerData.GetAdsMultiplyByChapter(id);
        if (adsBuff > 1)
        {
            result[0] *= adsBuff;
        }

        // Sums multiplier × count over the shop items bought here that exist in the shop config,
        // then applies the sum only when it exceeds 1. Example: two of an item with multiplier 2
        // give ×4.
        double ibBuff = 0.0;
        var ibShopInfo = configMgr.GetShopItems();
        foreach (var item in ibShopItems)
        {
            ShopItemInfo shopItemInfo;
            if (ibShopInfo.TryGetValue(item.Key, out shopItemInfo))
            {
                ibBuff += shopItemInfo.GetRevenueMultiplier() * item.Value;
            }
        }
        if (ibBuff > 1.0)
        {
            result[0] *= ibBuff;
        }

        
        double currencyBuff = 0;
        int expCurMoney = 0;
        // cai nay la nextCurrencyBuff
        switch (id)
        {
            case 1:
                if (CPlayerController.instance.PlayerData.GetChapter(2) != null)
                {
                    double[] currentMoney =
                        BigInteger.ToDoubleWithPower(CPlayerController.instance.PlayerData.GetChapter(2).Money);
                    currencyBuff = nextCurrencyBuff * currentMoney[0];
                    expCurMoney = (int) currentMoney[1];
                }
                break;
            case 2:
                if (CPlayerController.instance.PlayerData.GetChapter(3) != null)
                {
                    double[] currentMoney =
                        BigInteger.ToDoubleWithPower(CPlayerController.instance.PlayerData.GetChapter(3).Money);
                    currencyBuff = nextCurrencyBuff * currentMoney[0];
                    expCurMoney = (int) currentMoney[1];
                }
                break;
            case 3:
                if (CPlayerController.instance.PlayerData.GetChapter(4) != null)
                {
                    double[] currentMoney =
                        BigInteger.ToDoubleWithPower(CPlayerController.instance.PlayerData.GetChapter(4).Money);
                    currencyBuff = nextCurrencyBuff * currentMoney[0];
                    expCurMoney = (int) currentMoney[1];
                }
                break;
            default:
                break;
        }

        // Skipped when the next chapter is missing, its money is zero or nextCurrencyBuff is 0.
        // result[1] then stays 0.
        if (currencyBuff > 0)
        {
            result[0] *= currencyBuff;
            result[1] = expCurMoney;
        }

        return result;
    }

    /// <summary>
    /// The speed multiplier comes entirely from the generator itself. CPlayerChapter adds no
    /// chapter-level speed buffs.
    /// </summary>
    public double GetAllSpeedUpMultiplier(int genId)
    {
        return generators[genId].GetSpeedUpBuff(genId);
    }

    public int GetIbShopItemCount(int itemId)
    {
        int count = 0;
        if (ibShopItems.ContainsKey(itemId))
        {
            count = ibShopItems[itemId];
        }

        return count;
    }

    /// <summary>
    /// Records the purchase and then recomputes every generator, because the shop sum feeds
    /// GetAllRevenueBuff.
    /// </summary>
    public void BoughtIbShopItem(int itemId, int count = 1)
    {
        if (ibShopItems.ContainsKey(itemId))
        {
            ibShopItems[itemId] += count;
        }
        else
        {
            ibShopItems.Add(itemId, count);
        }

        RecalculateAllGeneratorsInfo();
    }

    /// <summary>
    /// Sets the count directly, with no cost and no milestone notifications, then refreshes the
    /// payout.
    /// </summary>
    public bool SetNumberGenerator(int genId, int number)
    {
        bool bRes = false;
        if (generators.ContainsKey(genId))
        {
            generators[genId].NumberGenerator = number;
            RecalculateGeneratorInfo(genId);
            bRes = true;
        }

        return bRes;
    }

    /// <summary>
    /// Recalculation happens only through UpdateCurrencyBuff, which recomputes a chapter's
    /// generators only when its NextCurrencyBuff changes.
    /// </summary>
    public void AddUpgradeId(int upgradeId)
    {
        upgradeItem.Add(upgradeId);
        CPlayerController.instance.UpdateCurrencyBuff();
    }

    /// <summary>
    /// Combines this chapter's upgrades of one type. CurrencyBoost values are added starting from 0
    /// (0.1 and 0.2 give 0.3). Profit values are multiplied starting from 1 (2 and 3 give 6). Any
    /// other type returns 1.
    /// </summary>
    public double GetUpgradeBuff(UpgradeItemInfo.Type upgradeType)
    {
        double result = 1;
        if (upgradeType == UpgradeItemInfo.Type.CurrencyBoost)
        {
            result = 0;
        }

        ConfigurationManager configMgr = SystemController.instance.ConfigManager;

        Dictionary<int, UpgradeItemInfo> upgrades = configMgr.GetUpgradesInfo();
        foreach (int upgradeId in upgradeItem)
        {
            UpgradeItemInfo itemInfo;
            if (upgrades.TryGetValue(upgradeId, out itemInfo) && itemInfo.ChapterId == id && itemInfo.UpgradeType == upgradeType)
            {
                if (upgradeType == UpgradeItemInfo.Type.CurrencyBoost)
                {
                    result += itemInfo.Value;
                }
                else if (upgradeType == UpgradeItemInfo.Type.Profit)
                {
                    result *= itemInfo.Value;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Simulates future collections in time order until money reaches needMoney. Returns the
    /// seconds until then, 0 if already affordable, or -1 if the target is not reached before the
    /// queue empties or the Offline_Max window runs out. An empty Offline_Max list throws on the
    /// [0] index.
    /// </summary>
    public double GetTimeCollectMoney(BigInteger needMoney)
    {
        if (Money >= needMoney)
        {
            return 0;
        }
        
        double timeCollectMoney = -1;
        List<int> offlineMaxHours = SystemController.instance.ConfigManager.MiscConst.GetIntValues("Offline_Max");
        TimeSpan maxOfflineTime = new TimeSpan(offlineMaxHours[0], 0,0);
        DateTime startTimeCollect = DateTime.UtcNow;
        DateTime currentTimeCollect = DateTime.UtcNow;
        DateTime nextCollectTime = DateTime.UtcNow.AddYears(10);
        
        // the comparer never finds two times equal, so generators due at one time are all kept
        SortedList<DateTime, int> timeCollectOrder = new SortedList<DateTime, int>(Comparer<DateTime>.Create((a, b) => a < b ? -1 : 1));
        foreach (var generator in Generators)
        {
            CPlayerGenerator curGenerator = generator.Value;
            // Queues only generators due later than now plus their duration minus 100 ms and
            // earlier than one year ahead. The year limit drops manual generators parked ten years
            // out.
            if (startTimeCollect < curGenerator.NextCollectTime.AddMilliseconds(100 - curGenerator.CollectDuration) &&
                curGenerator.NextCollectTime < startTimeCollect.AddYears(1))
            {
                timeCollectOrder.Add(curGenerator.NextCollectTime, generator.Key);
                if (curGenerator.NextCollectTime < nextCollectTime)
                {
                    nextCollectTime = curGenerator.NextCollectTime;
                }
            }
        }

        BigInteger tempTotalMoney = Money;
        // The cap is checked before each event, so the final collection counted may fall slightly
        // past the window.
        while (timeCollectOrder.Count > 0 && tempTotalMoney < needMoney && currentTimeCollect < startTimeCollect.Add(maxOfflineTime))
        {
            int genId = timeCollectOrder.Values[0];
            CPlayerGenerator curGenerator = generators[genId];
            // Each event adds one plain MoneyInLoop with no ad multiplier. Auto-tap generators are
            // requeued one duration later; manual ones are counted once.
            tempTotalMoney += curGenerator.MoneyInLoop;
            currentTimeCollect = timeCollectOrder.Keys[0];
            timeCollectOrder.RemoveAt(0);

            if (curGenerator.IsAutoTap())
            {
                timeCollectOrder.Add(currentTimeCollect.AddMilliseconds(curGenerator.CollectDuration), genId);
            }
        }
        
        if (tempTotalMoney < needMoney)
        {
            timeCollectMoney = -1;
        }
        else
        {
            // Seconds from now to the simulated collection that reached the target.
            timeCollectMoney = currentTimeCollect.Subtract(startTimeCollect).TotalSeconds;
        }

        return timeCollectMoney;
    }

    /// <summary>
    /// Averages the generators' per-second revenue. Each [mantissa, exponent] pair is aligned to
    /// the smallest exponent before summing. Example: [2, 5] and [3, 3] give 2×100 + 3 = 203,
    /// divided by 2 = 101.5 at exponent 3, which DoubleBeautyDouble then normalizes.
    /// </summary>
    public double[] GetRevenuePerSecond()
    {
        double[] currency = new double[2];
        int genCount = 0;
        int minExp = int.MaxValue;
        double[] temp;
        Dictionary<int, double[]> tempList = new Dictionary<int, double[]>();
        foreach (var generator in Generators)
        {
            CPlayerGenerator gen = generator.Value;
            temp = gen.GetRevenuePerSecond();
            minExp = Math.Min(minExp, (int) temp[1]);
            tempList.Add(generator.Key, temp);
            genCount++;
        }

        foreach (var item in tempList)
        {
            temp = item.Value;
            currency[0] += temp[0] * Math.Pow(10, (int) (temp[1] - minExp));
        }

        currency[0] /= genCount;
        CUtils.DoubleBeautyDouble(ref currency[0], ref minExp);
        currency[1] = minExp;
        return currency;
    }

    /// <summary>
    /// Picks the generator with the highest revenue exponent, breaking ties by mantissa. The &gt;=
    /// test lets a later generator win an exact tie. Returns -1 when there are no generators.
    /// </summary>
    public int GetGenBestRevenuePerSecond()
    {
        int result = -1;
        int bestRev = 0;
        double baseRev = 0;
        foreach (var generator in Generators)
        {
            double[] curGenRev = generator.Value.GetRevenuePerSecond();
            if (bestRev < (int) curGenRev[1])
            {
                bestRev = (int) curGenRev[1];
                baseRev = curGenRev[0];
                result = generator.Key;
            }
            else if (bestRev == (int) curGenRev[1] && curGenRev[0] >= baseRev)
            {
                baseRev = curGenRev[0];
                result = generator.Key;
            }
        }

        return result;
    }
    
}

/// <summary>
/// Scene singleton holding the save data. It drives auto-collection each frame and throttles
/// saving.
/// </summary>
public class CPlayerController : MonoBehaviour
{
    public static CPlayerController instance = null;
    /// <summary>
    /// Seconds between automatic saves.
    /// </summary>
    private const double UPDATE_TIME = 300;
    public static class CHAPTER
    {
        public const int LOVE = 1;
    }
    
    // save game
    private CPlayerData playerData;           // data luu thong tin ve game
    private CPlayerSetting playerSetting;     // data luu thong tin ve setting cua player;
    
    // business logic
    private bool enableAutoCollect = false;

    private CGDSetting gdSetting = null;

    /// <summary>
    /// Earliest UTC time at which Save(false) may write. It is moved forward after every attempted
    /// write.
    /// </summary>
    private DateTime nextSaveTime = DateTime.UtcNow;
    
    
    public bool IsLoadFinished { get; set; }
    public DateTime StartGameTime { get; private set; }
    public DateTime LastEndGameTime { get; private set; }
    public CPlayerData PlayerData
    {
        get { return playerData; }
    }
    
    public CPlayerSetting PlayerSetting
    {
        get { return playerSetting; }
    }
    public bool EnableAutoCollect
    {
        get { return enableAutoCollect; }
        set { enableAutoCollect = value; }
    }

    public CGDSetting GdSetting
    {
        get { return gdSetting; }
    }

    /*******************************************************************************
     * Life Cycle
     *******************************************************************************/
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Stored as local time. CPlayerChapter converts it to UTC before comparing it with
            // generator times.
            StartGameTime = DateTime.Now;
            IsLoadFinished = false;
            Debug.Log("CPlayerController -- awake begin.");
            LoadPlayerData();
        }
        else
        {
            // A second instance destroys itself, and Start returns early for it.
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    private void Start()
    {
        if (instance != this)
        {
            return;
        }
        UpdateCurrencyBuff();
    }

    /// <summary>
    /// Rebuilds NextCurrencyBuff for chapters 1 to 3. It starts from the config base values and
    /// adds generator-level CurrencyBoost upgrades by currency, plus each chapter's own
    /// CurrencyBoost sum. The buffC totals carry across iterations, so boosts found in earlier
    /// chapters also raise later chapters' buffs.
    /// </summary>
    public void UpdateCurrencyBuff()
    {
        ConfigurationManager configMgr = SystemController.instance.ConfigManager;
        double buffC2 = configMgr.MiscConst.C2BuffC1;
        double buffC3 = configMgr.MiscConst.C3BuffC2;
        double buffC4 = configMgr.MiscConst.C4BuffC3;

        Dictionary<int, UpgradeItemInfo> upgrades = configMgr.GetUpgradesInfo();
        double oldNextCurrencyBuff;
        for (int chapIndex = 0; chapIndex < CPlayerData.TOTAL_CHAPTER; chapIndex++)
        {
            CPlayerChapter curChapter = playerData.GetChapter(chapIndex);
            if(curChapter == null)
            {
                continue;
            }
            oldNextCurrencyBuff = curChapter.NextCurrencyBuff;
            foreach (var generator in curChapter.Generators)
            {
                foreach (var itemId in generator.Value.UpgradeItem)
                {
                    UpgradeItemInfo itemInfo;
                    if (upgrades.TryGetValue(itemId, out itemInfo) &&
                        itemInfo.UpgradeType == UpgradeItemInfo.Type.CurrencyBoost)
                    {
                        switch (itemInfo.Currency)
                        {
                            case CurrencyType.C2:
                                buffC2 += itemInfo.Value;
                                break;
                            case CurrencyType.C3:
                                buffC3 += itemInfo.Value;
                                break;
                            case CurrencyType.C4:
                                buffC4 += itemInfo.Value;
                                break;
                            case CurrencyType.C5:
                                break;
                            default:
                                // A CurrencyBoost upgrade with an unhandled currency aborts the
                                // whole update.
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                }
            }

            // Chapter 1 takes the C2 buff, chapter 2 the C3 buff and chapter 3 the C4 buff. Other
            // indexes keep their current value.
            if (chapIndex == 1)
            {
                buffC2 += curChapter.GetUpgradeBuff(UpgradeItemInfo.Type.CurrencyBoost);
                curChapter.NextCurrencyBuff = buffC2;
            }
            else if (chapIndex == 2)
            {
                buffC3 += curChapter.GetUpgradeBuff(UpgradeItemInfo.Type.CurrencyBoost);
                curChapter.NextCurrencyBuff = buffC3;
            }
            else if (chapIndex == 3)
            {
                buffC4 += curChapter.GetUpgradeBuff(UpgradeItemInfo.Type.CurrencyBoost);
                curChapter.NextCurrencyBuff = buffC4;
            }

            // The tolerance avoids recomputing every generator when the buff did not really
            // change.
            if (Math.Abs(oldNextCurrencyBuff - curChapter.NextCurrencyBuff) > 0.000001)
            {
                curChapter.RecalculateAllGeneratorsInfo();
            }
        }
    }
    // Update is called once per frame
    private void Update()
    {
        if (enableAutoCollect)
        {
            bool isPlayerCollect = false;
            // Runs from the highest chapter down. Each chapter's revenue depends on the money of
            // the chapter above, so when that money changes, the chapter below is recalculated in
            // the same frame.
            for (int chapIndex = 4; chapIndex > 0; chapIndex--)
            {
                if (playerData.GetChapter(chapIndex) == null)
                {
                    continue;
                }

                BigInteger oldChapMoney = playerData.GetChapter(chapIndex).Money;
                foreach (var generatorId in playerData.GetChapter(chapIndex).Generators.Keys)
                {
                    float collectPer = playerData.CompletePercent(chapIndex, generatorId);
                    if (collectPer >= 1)
                    {
                        isPlayerCollect = (playerData.CollectMoney(chapIndex, generatorId)
                                           || isPlayerCollect);
                    }
                }

                if (playerData.GetChapter(chapIndex).Money != oldChapMoney && chapIndex > 1)
                {
                    playerData.RecalculateChapterInfo(chapIndex-1);
                }
            }

            if (isPlayerCollect)
            {
                CCanvas.instance.topMenu.UpdateDisplayInfo(playerData, false);
            }
        }

        // Runs every frame, but Save(false) writes only when the autosave time has passed and data
        // has changed.
        Save(false);
    }

    /// <summary>
    /// Loads once, and only after SystemController exists. Missing data, settings or GD settings
    /// fall back to fresh objects, and the first autosave is scheduled 300 s out.
    /// </summary>
    public void LoadPlayerData()
    {
        if (SystemController.instance == null || IsLoadFinished)
        {
            return;
        }
        Debug.Log("CPlayerController -- LoadPlayerData begin.");
        FileIO.LoadFromFile(ref playerData, "player.dat");
        if (playerData == null)
        {
            InitData();
        }

        // Taken from the saved data's LastSavedDateTime, which Save stores in local time.
        LastEndGameTime = playerData.LastSavedDateTime;

        FileIO.LoadFromFile(ref playerSetting, "player.set");
        if (playerSetting == null)
        {
            playerSetting = new CPlayerSetting();
        }

        // Applies the saved sound preference only if the sound manager has finished loading.
        if (CSoundManager.instance != null && CSoundManager.instance.IsLoadFinished)
        {
            if (playerSetting.IsSoundOn)
            {
                CSoundManager.instance.PlayBGSound();
            }
            else
            {
                CSoundManager.instance.StopBGSound();
            }
        }

        FileIO.LoadFromFile(ref gdSetting, "gdSetting.set");
        if (GdSetting == null)
        {
            gdSetting = new CGDSetting();
        }
        
        nextSaveTime = DateTime.UtcNow.AddSeconds(UPDATE_TIME);
        IsLoadFinished = true;
    }

    /// <summary>
    /// Writes when forced, or when the autosave time has passed and data has changed. IsChanged is
    /// cleared before writing and set again on failure, so the next due attempt retries. The timer
    /// resets either way.
    /// </summary>
    public bool Save(bool force = true)
    {
        bool isSaved = false;
        if (force || (nextSaveTime <= DateTime.UtcNow && PlayerData.IsChanged))
        {
            PlayerData.LastSavedDateTime = DateTime.Now;
            PlayerData.IsChanged = false ;
            if (FileIO.SaveToFile(PlayerData, "player.dat") == false)
            {
                PlayerData.IsChanged = true;
                Debug.LogError("Save Player data failed.");
            }
            else
            {
                isSaved = true;
            }
            nextSaveTime = DateTime.UtcNow.AddSeconds(UPDATE_TIME);
        }

        return isSaved;
    }

    public void SaveSetting()
    {
        FileIO.SaveToFile(playerSetting, "player.set");
    }
    public void SaveGDSetting()
    {
        FileIO.SaveToFile(GdSetting, "gdSetting.set");
    }
    
    /// <summary>
    /// New player data starts with only chapter 1 opened.
    /// </summary>
    public void InitData()
    {
        playerData = new CPlayerData(SystemInfo.deviceUniqueIdentifier, StringUtils.GenACatName());
        playerData.OpenChapter(1);
    }

    /// <summary>
    /// Pauses auto-collection and fills the welcome-back popup for each chapter from 1 to
    /// TOTAL_CHAPTER - 1 that has offline earnings. Auto-collect is turned back on and the rating
    /// check runs only when no chapter had earnings.
    /// </summary>
    public bool ShowWelcomeBack()
    {
        enableAutoCollect = false;
        bool bRes = false;
        CPlayerData data = instance.PlayerData;
        for (int chapId = 1; chapId < CPlayerData.TOTAL_CHAPTER; chapId++)
        {
            if (data.GetChapter(chapId) == null)
            {
                continue;
            }
            
            BigInteger moneyOffline = data.GetChapter(chapId).GetMoneyCanCollectAllGens();
            if (moneyOffline > 0 && CCanvas.instance.welcomeBackPopup != null)
            {
                CCanvas.instance.welcomeBackPopup.SetChapterMoneyCanCollect(chapId, moneyOffline);
                bRes = true;
            }
        }

        if (bRes)
        {
            CCanvas.instance.welcomeBackPopup.SetActive(true);
        }
        else
        {
            enableAutoCollect = true;
        }

        if (!bRes)
        {
            CCanvas.instance.CheckRatingAppear();
        }

        return bRes;
    }

    /// <summary>
    /// Logs analytics for the chapter, calls OpenChapter on it, and credits claimValue to the next
    /// chapter, opening that chapter first if needed. It then forces a save and rebuilds currency
    /// buffs, since the next chapter's money feeds this chapter's revenue.
    /// </summary>
    public void DoResetChapter(int chapterId, BigInteger claimValue)
    {
        int accumulateRespawn = playerData.CheckReset(chapterId);

        double[] revenuePerSecond = playerData.GetChapter(chapterId).GetRevenuePerSecond();
        if (revenuePerSecond != null)
        {
            // Adding log10 of the mantissa to the exponent gives the total log10. Example: [2.5,
            // 6] gives about 6.398.
            GALog.GAProfitPerSecondOfchapter(chapterId, accumulateRespawn, Math.Log(revenuePerSecond[0], 10) + revenuePerSecond[1]);
        }
        int genId = playerData.GetChapter(chapterId).GetGenBestRevenuePerSecond();
        GALog.GABiggestGeneratorProfit(chapterId, accumulateRespawn, genId);
        
Dictionary<int, CPlayerGenerator> curGenerators = playerData.GetChapter(chapterId).Generators;
        int max = 0;
        int maxGenId = -1;
        // Finds the generator with the most units. The first one found keeps a tie, and maxGenId
        // stays -1 if every count is 0.
        foreach (int id in curGenerators.Keys)
        {
            if (curGenerators[id].NumberGenerator > max)
            {
                max = curGenerators[id].NumberGenerator;
                maxGenId = id;
            }
        }
        if (maxGenId != -1)
        {
            GALog.GAMaxGeneratorChapter(chapterId, accumulateRespawn, maxGenId);
        }
        
        gdSetting.chapterStartTime[chapterId] = DateTime.Now;
        playerData.OpenChapter(chapterId);
        if (playerData.GetChapter(chapterId + 1) == null)
        {
            playerData.OpenChapter(chapterId + 1);
            // Goes through the Money setter, so the claim is also added to the new chapter's
            // accumMoney.
            playerData.GetChapter(chapterId + 1).Money = claimValue;
            gdSetting.chapterStartTime[chapterId+1] = DateTime.Now;
        }
        else
        {
            playerData.GetChapter(chapterId + 1).Money += claimValue;
        }

        CSoundManager.instance.PlayButtonEffect(CSoundManager.SoundButtonType.ResetChapter);
        Save();
        UpdateCurrencyBuff();
        CCanvas.instance.topMenu.UpdateDisplayInfo(playerData, false);
        CCanvas.instance.ReloadChapterInfo(chapterId);
        CCanvas.instance.ReloadChapterInfo(chapterId + 1);
        CCanvas.instance.popupTutorial.UpdateTutorial();
    }

    /// <summary>
    /// Returns -1 when the chapter is not open; otherwise returns the chapter's own estimate.
    /// </summary>
    public double GetTimeCollectMoney(int chapId, BigInteger needMoney)
    {
        double timeCollectMoney = -1;
        if (playerData.GetChapter(chapId) != null)
        {
            timeCollectMoney = playerData.GetChapter(chapId).GetTimeCollectMoney(needMoney);

        }

        return timeCollectMoney;
    }
}
