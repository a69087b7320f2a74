/*
 * Parses one daily reward row made of day number, amount and currency name.
 */
using System;
using UnityEngine;

public class DailyRewardInfo
{
    public static Day[] days = new Day[] { Day.Day1, Day.Day2, Day.Day3, Day.Day4, Day.Day5 };

    //Fields

    private Day rewardDay;
    private int reward;
    private CurrencyType currency;

    public DailyRewardInfo(string[] data)
    {
        // Rows with fewer than three columns leave every field at its default.
        if (data.Length < 3)
            return;
        var tempDay = int.Parse(data[0]);
        // Day numbers outside the Day enum fall back to Day1; non-numeric text makes int.Parse
        // throw.
        if (Enum.IsDefined(typeof(Day), tempDay))
        {
            rewardDay = (Day)tempDay;
        }
        else
        {
            rewardDay = Day.Day1;
        }

        reward = int.Parse(data[1]);
        currency = CurrencyInfo.GetCurrencyType(data[2]);
    }

    public Day RewardDay
    {
        get { return rewardDay; }
    }

    public int Reward
    {
        get { return reward; }
    }

    public CurrencyType Currency
    {
        get { return currency; }
    }
}
