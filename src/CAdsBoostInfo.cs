/*
 * Holds the pool of boost-type ad offers, kept apart from CAdsRewardInfo by its own static list
 * and day marker, while reusing the base parsing and per-id Reset. GetNextItem first runs a
 * once-per-calendar-day reset and then draws a weighted random offer among those the player has
 * not yet watched totalNum times. GetRestTotal adds up the watches still left across the boost
 * pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CAdsBoostInfo : CAdsRewardInfo
{
    public static List<CAdsBoostInfo> listInfo = new List<CAdsBoostInfo>();
    /// <summary>
    /// This is a separate day marker from the base class, so boost counters and reward counters
    /// each get reset on their own next GetNextItem call after the date changes.
    /// </summary>
    new protected static DateTime lastTime = DateTime.Now;

    /// <summary>
    /// base(null) makes the base constructor skip parsing, so ParseData runs only once, here.
    /// </summary>
    public CAdsBoostInfo(string[] data = null)
        : base(null)
    {
        if (data != null)
        {
            ParseData(data);
        }
    }

    // get a random ad item which still available (not watched to limitation yet)
    new public static CAdsBoostInfo GetNextItem()
    {

        if (DateTime.Now.ToShortDateString() != lastTime.ToShortDateString())
        {
            ResetAllItem();
            lastTime = DateTime.Now;
        }

        CAdsBoostInfo adItem = null;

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

        // This is reached only when no item is still available, so the total rate is 0. The result
        // is then the last item in the list, or null when the list is empty.
        return adItem;
    }

    new public static CAdsBoostInfo GetItemByID(int id)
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

    new public static void ResetAllItem()
    {
        int listCount = listInfo.Count;
        for (int i = 0; i < listCount; i++)
        {
            listInfo[i].Reset();
        }
    }

    public static int GetRestTotal() 
    {
        int res = 0;
        int listCount = listInfo.Count;
        for (int i = 0; i < listCount; i++)
        {
            // This is the remaining watch count for each item, added over all boost items. The
            // boost popup shows this total in place of [n].
            res +=listInfo[i].totalNum - CPlayerController.instance.PlayerData.GetAdsNumGotByID(listInfo[i].id);
        }

        return res;
    }

   
}
