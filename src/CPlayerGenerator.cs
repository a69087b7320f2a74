/*
 * Tracks one owned generator: units owned, collection period in milliseconds, next collection
 * time, money produced per loop, and the ids of upgrades and moderators attached to it. Moderator
 * and upgrade ids are resolved through the configuration manager to decide auto-tap, the post-cost
 * discount, and the revenue multiplier. Auto-tap scheduling in the constructor and in
 * AddModeratorId depends on the moderator list being read at that moment.
 */
using System;
using System.Collections.Generic;
using ScottGarland;

[Serializable]
public class CPlayerGenerator
{
    private int lastAchievementGoal;
    private DateTime nextCollectTime; // time that the app calculate time to reward generator
    private uint collectDuration = 1000000000; // Thoi gian phat coin 1 lan + thoi gian CD = thoi gian tong
    private int numberGenerator = 1;
    private List<int> upgradeItem = new List<int>();
    private BigInteger moneyInLoop = 0;
    private List<int> listModeratorId = new List<int>();

    public CPlayerGenerator(float collectDur)
    {
        // Converts seconds to milliseconds (2.5 becomes 2500), replacing the field initializer's
        // value.
        this.collectDuration = (uint)(collectDur * 1000f);
        this.lastAchievementGoal = 0;
        // The field initializer has just made listModeratorId empty, so this check is false here
        // and the schedule is set to a far-future time.
        if (this.IsAutoTap())
        {
            this.nextCollectTime = DateTime.UtcNow.AddMilliseconds(this.collectDuration);
        }
        else
        {
            this.nextCollectTime = new DateTime(2970, 1, 1);
        }
    }

    public uint CollectDuration
    {
        get { return collectDuration; }
        set { collectDuration = value; }
    }

    public int NumberGenerator
    {
        get { return numberGenerator; }
        set { numberGenerator = value; }
    }

    public List<int> UpgradeItem
    {
        get { return upgradeItem; }
        set { upgradeItem = value; }
    }

    public BigInteger MoneyInLoop
    {
        get { return moneyInLoop; }
        set { moneyInLoop = value; }
    }

    public DateTime NextCollectTime
    {
        get { return nextCollectTime; }
        set { nextCollectTime = value; }
    }

    public List<int> ListModeratorId
    {
        get
        {
            return this.listModeratorId;
        }
    }

    public int LastAchievementGoal
    {
        get
        {
            return this.lastAchievementGoal;
        }
    }

    /// <summary>
    /// A duplicate id returns false but still reaches the rescheduling below.
    /// </summary>
    public bool AddModeratorId(int moderatorId)
    {
        bool result = !listModeratorId.Contains(moderatorId);
        if (result)
        {
            listModeratorId.Add(moderatorId);
        }

        if (this.IsAutoTap())
        {
            // Keeps the earlier of the old time and now plus one period. A far-future time becomes
            // now plus the period, while a collection already due sooner is left unchanged.
            DateTime prevTime = this.nextCollectTime;
            this.nextCollectTime = DateTime.UtcNow.AddMilliseconds((long)CollectDuration);

            if (prevTime < this.nextCollectTime)
                this.nextCollectTime = prevTime;
        }

        return result;
    }

    public void AddUpgradeId(int upgradeId)
    {
        upgradeItem.Add(upgradeId);
    }

    public bool IsAutoTap()
    {
        bool isAutoTap = false;
        ConfigurationManager configM = SystemController.instance.ConfigManager;
        GeneratorManagerInfo moderatorInfo;
        foreach (int moderatorId in this.listModeratorId)
        {
            moderatorInfo = configM.GetGeneratorManagerInfo(moderatorId);
            if (moderatorInfo != null && moderatorInfo.ManagerType == GeneratorManagerInfo.Type.AutoTap)
            {
                isAutoTap = true;
                break;
            }
        }

        return isAutoTap;
    }

    //Để đạt thành tựu này, ban phải mua sở hữu thế hệ tương ứng a1
    public bool ReceiveAchievement(int numGoal)
    {
        // Example: with 25 units owned, a goal of 50 returns false and leaves lastAchievementGoal
        // as it was.
        bool result = this.numberGenerator >= numGoal;
        if (result)
        {
            this.lastAchievementGoal = numGoal;
        }
        return result;
    }

    /// <summary>
    /// Adds up the BuffValue of every PostDiscount moderator, so two of 0.1 give 0.2.
    /// </summary>
    public double GetDecreasePostCostPercent()
    {
        double result = 0;
        ConfigurationManager config = SystemController.instance.ConfigManager;
        for (int i = 0; i < this.listModeratorId.Count; i++)
        {
            GeneratorManagerInfo moderatorInfo = config.GetGeneratorManagerInfo(this.listModeratorId[i]);
            if (moderatorInfo != null && moderatorInfo.ManagerType == GeneratorManagerInfo.Type.PostDiscount)
            {
                result += moderatorInfo.BuffValue;
            }
        }

        return result;
    }

    /*
     * Get buff from upgrade of player + Achievement
     */
    public double GetRevenueMultiplier(int genId)
    {
        // Multiplies the Value of every known Profit upgrade (2 and 3 give 6), skipping unknown
        // ids, then multiplies by the unlock multiplier for the last achievement goal.
        double result = 1;
        ConfigurationManager config = SystemController.instance.ConfigManager;
        Dictionary<int, UpgradeItemInfo> upgrades = config.GetUpgradesInfo();
        foreach (int upgradeId in this.upgradeItem)
        {
            UpgradeItemInfo itemInfo = null;
            if (upgrades.TryGetValue(upgradeId, out itemInfo) &&
                itemInfo.UpgradeType == UpgradeItemInfo.Type.Profit)
            {
                result *= itemInfo.Value;
            }
        }

        result *= config.GetUnlockInfo().GetAllRevenueMultiplier(genId, this.LastAchievementGoal);

        return result;
    }

    //speed-up upgrade of generator
    public double GetSpeedUpBuff(int genId)
    {
        double result = 1;
        ConfigurationManager config = SystemController.instance.ConfigManager;
        result *= config.GetUnlockInfo().GetSpeedUpMultiplier(genId, this.LastAchievementGoal);
        return result;
    }

    public double[] GetRevenuePerSecond()
    {
        // Splits the money into a value and a power, divides the value by the period in seconds,
        // and hands both to CUtils.DoubleBeautyDouble by reference. Example: value 5 with a 2000
        // ms period gives 2.5 before that call.
        double[] revenue = BigInteger.ToDoubleWithPower(this.moneyInLoop);
        double collectSeconds = this.collectDuration * 0.001;
        int power = (int)revenue[1];
        revenue[0] = revenue[0] / collectSeconds;
        CUtils.DoubleBeautyDouble(ref revenue[0], ref power);
        revenue[1] = power;
       
        
        return revenue;
    }
}
