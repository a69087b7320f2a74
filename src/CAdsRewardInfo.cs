/*
 * Describes one ad offer parsed from a row of strings, and keeps a static pool of such offers.
 * Watch counts live in the player data, keyed by id, and an offer is available while its count is
 * below totalNum. GetNextItem resets all counts once per calendar day, then picks a random
 * available offer with probability proportional to rate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CAdsRewardInfo
{

    public static List<CAdsRewardInfo> listInfo = new List<CAdsRewardInfo>();
    /// <summary>
    /// The day is compared by short date string. Since the marker starts at load time, the first
    /// reset happens on the first GetNextItem call after the calendar date changes.
    /// </summary>
    protected static DateTime lastTime = DateTime.Now;

    public int id;
    public string typeReward;
    public float num;
    public float duration;
    public float rate;
    public int totalNum;
    public int cash;


    public CAdsRewardInfo(string[] data = null)
    {
        if (data != null)
        {
            ParseData(data);
        }
    }

    // get a random ad item which still available (not watched to limitation yet)
    public static CAdsRewardInfo GetNextItem()
    {
        if(DateTime.Now.ToShortDateString() != lastTime.ToShortDateString())
        {
            ResetAllItem();
            lastTime = DateTime.Now;
        }

        CAdsRewardInfo adItem = null;

        float totalRate = 0;
        int listCount = listInfo.Count; 
        for (int i = 0; i < listCount; i++)
        {
            adItem = listInfo[i];
            if (CPlayerController.instance.PlayerData.GetAdsNumGotByID(adItem.id) < adItem.totalNum)
            {
                totalRate += adItem.rate;
            }
        }

        // For a weighted pick with available rates 2, 3 and 5 (total 10) and a roll of 4: the
        // first item fails (4 > 2, and the roll drops to 2), then the second is returned (2 <= 3).
        float randomValue = UnityEngine.Random.Range(0, totalRate);

        for (int i = 0; i < listCount; i++)
        {
            adItem = listInfo[i];

            // only consider still available ads items
            if (CPlayerController.instance.PlayerData.GetAdsNumGotByID(adItem.id) < adItem.totalNum)
            {
                if (randomValue <= adItem.rate)
                {
                    return adItem;
                }

                randomValue -= adItem.rate;
            }
        }

        // This is reached only when nothing is available (total rate 0). It returns the last item
        // scanned, or null for an empty list.
        return adItem;
    }

    public static CAdsRewardInfo GetItemByID(int id)
    {
        int listCount = listInfo.Count;
        for (int i = 0; i < listCount; i++)
        {
            if (listInfo[i].id == id)
            {
                return listInfo[i];
            }
        }

        return null;
    }

    public static void ResetAllItem()
    {
        int listCount = listInfo.Count;
        for (int i = 0; i < listCount; i++)
        {
            listInfo[i].Reset();
        }
    }

    public void ParseData(string[] data)
    {
        // Column 1 is not read. Columns 2 to 7 give the type, amount, duration, rate, watch limit
        // and cash. int.Parse and float.Parse throw on malformed text and follow the current
        // culture.
        id = int.Parse(data[0]);
        typeReward = data[2];
        num = float.Parse(data[3]);
        duration = float.Parse(data[4]);
        rate = float.Parse(data[5]);
        totalNum = int.Parse(data[6]);
        cash = int.Parse(data[7]);

    }

    public void Reset()
    {
        // Clears the per-id counter in the player data, which is the same counter GetNextItem
        // compares against totalNum.
        CPlayerController.instance.PlayerData.ResetAdsNumGotByID(id);
    }
}
