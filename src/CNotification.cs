/*
 * Builds and schedules local notifications. PushAllNotification fills one shared list from four
 * producers: generator collections, the 07:00 daily reward, three leave-game reminders, and the
 * next affordable generator. ConductNotification then respreads the times, and each entry is
 * pushed with its delay in seconds from the same timeNow. The producers only append TimeContent
 * entries carrying a text, a priority and a pushTime. ConductNotification must run last, because
 * it clears and rebuilds the list, assigns each entry's kind, and may move times into later hours
 * or days.
 */
using System;
using System.Collections.Generic;
using ScottGarland;

public  class TimeContent
{
    /// <summary>
    /// kind stays -1 until ConductNotification places the entry in a time window. pushTime, not
    /// deltaTime, is what gets scheduled.
    /// </summary>
    public TimeContent(double time, string tempName, int tempPriority, DateTime tempPushTime)
    {
        deltaTime = time;
        name = tempName;
        priority = tempPriority;
        kind = -1;
        pushTime = tempPushTime;
        needrollBack = false;
        
    }
    public double deltaTime;
    public string name;
    public int priority;
    public int kind;
    public DateTime pushTime;

    public bool needrollBack;
}

public class CNotification
{

    public void GeneratorNotification(ref List<TimeContent> waitList, DateTime timeNow)
    {

        CPlayerData playerData = CPlayerController.instance.PlayerData;
        ConfigurationManager config = SystemController.instance.ConfigManager;
        TextManager text = config.GetTextManager();

        // Chapters 1 to 5 are read through chapterPos + 1. The method returns at the first missing
        // chapter, so any chapters after it are not examined.
        for (int chapterPos = 0; chapterPos < 5; chapterPos++)
        {
            CPlayerChapter chapter = playerData.GetChapter(chapterPos + 1);
            if (chapter == null) return ;
            Dictionary<int, CPlayerGenerator> collectionDictionary = chapter.Generators;
            uint  longestCollectDuration = 0;
            int genTypeLongestCollected = -1;
            Dictionary<int, CPlayerGenerator> collectionBoosted = new Dictionary<int, CPlayerGenerator>();


            foreach (int genTypeItem in collectionDictionary.Keys)
            {

                // Only generators still waiting for collection count, and NextCollectTime is
                // compared against now in UTC.
                if (timeNow.ToUniversalTime() < collectionDictionary[genTypeItem].NextCollectTime)
                {

                    
                    // Among those due within a year, any non-auto-tap generator with
                    // CollectDuration above 3·3600·1000 (10,800,000) gets its own entry. The rest
                    // compete to be the single longest duration in the chapter.
                    if (collectionDictionary[genTypeItem].NextCollectTime < timeNow.ToUniversalTime().AddYears(1))
                    {
                       
                        /// Solo mot generator in time tinh = gio thi thong bao rieng hang bao

                        if (collectionDictionary[genTypeItem].CollectDuration > 3 * 3600 * 1000 && collectionDictionary[genTypeItem].IsAutoTap() == false)
                        {
                            collectionBoosted.Add(genTypeItem, collectionDictionary[genTypeItem]);
                        }
                        else
                        {
                            if (collectionDictionary[genTypeItem].CollectDuration > longestCollectDuration && collectionDictionary[genTypeItem].IsAutoTap() == false)
                            {
                                longestCollectDuration = collectionDictionary[genTypeItem].CollectDuration;
                                genTypeLongestCollected = genTypeItem;
                            }
                           
                        }
                      
                    }
                }
            }

            // If any generator got its own entry, the longest-duration candidate is dropped for
            // this chapter. genTypeLongestCollected stays -1 when nothing qualified.
            if (collectionBoosted.Count > 0)
            {
                foreach( int key  in collectionBoosted.Keys )
                {
                    double deltaTime = collectionDictionary[key].NextCollectTime.Subtract(timeNow.ToUniversalTime()).TotalSeconds;
                    string currencyName = text.GetTextString("TXT_CURRENCY_NAME_" + (chapterPos + 1), TextManager.Lang.MAX).ToUpper();
                    string getnameOfGenerator = text.GetTextString(key.ToString(), TextManager.Lang.MAX);
                    // The text is TXT_NOTI_GENERATOR with [nameOfGenerator] taken from the text
                    // keyed by the generator type number, and [nameOfCurrency] from
                    // TXT_CURRENCY_NAME_<chapter> in upper case.
                    string contentString = text.GetTextString("TXT_NOTI_GENERATOR", TextManager.Lang.MAX).Replace("[nameOfGenerator]", getnameOfGenerator).Replace("[nameOfCurrency]", currencyName);

                    TimeContent timeInWaitList = new TimeContent(deltaTime, contentString, 4, timeNow.AddSeconds(deltaTime));
                    // This enforces a minimum lead of 10 minutes, so a collection due in 4 minutes
                    // is pushed at timeNow + 10 min. Priority 4 is the largest number used, so
                    // these entries sort last among morning entries.
                    if((timeInWaitList.pushTime - timeNow).TotalMinutes < 10)
                    {
                        timeInWaitList.pushTime = timeNow.AddMinutes(10);
                    }
                    waitList.Add(timeInWaitList);

                }
            }
            else if (genTypeLongestCollected > 0)
            {
                double deltaTime = collectionDictionary[genTypeLongestCollected].NextCollectTime.Subtract(timeNow.ToUniversalTime()).TotalSeconds;
                string currencyName = text.GetTextString("TXT_CURRENCY_NAME_" + (chapterPos + 1), TextManager.Lang.MAX).ToUpper();
                string nameOfGeneratorLongestCollected = text.GetTextString(genTypeLongestCollected.ToString(), TextManager.Lang.MAX);
                string contentString = text.GetTextString("TXT_NOTI_GENERATOR", TextManager.Lang.MAX).Replace("[nameOfGenerator]",  nameOfGeneratorLongestCollected).Replace("[nameOfCurrency]", currencyName);

                TimeContent timeInWaitList = new TimeContent(deltaTime, contentString, 4, timeNow.AddSeconds(deltaTime));
                if ((timeInWaitList.pushTime - timeNow).TotalMinutes < 10)
                {
                    timeInWaitList.pushTime = timeNow.AddMinutes(10);
                }
                waitList.Add(timeInWaitList);
            }


        }
      


    }
    public void DailyRewardNotification(ref List<TimeContent>waitList, DateTime timeNow)
    {
        ConfigurationManager config = SystemController.instance.ConfigManager;
        TextManager text = config.GetTextManager();

        string dailyReWardString = text.GetTextString("TXT_NOTI_DAILYREWARD", TextManager.Lang.MAX);

        // Targets the next 07:00 local time. At 21:30 that is tomorrow, 34,200 s away; at 05:00 it
        // is today, 7,200 s away. Exactly 07:00:00 counts as tomorrow.
        if (timeNow.Hour >= 7)
        {
            DateTime dateTimeConverted = new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, 7, 0, 0).AddDays(1);
            double deltaTime = (dateTimeConverted - timeNow).TotalSeconds;

            TimeContent timeInWaitList = new TimeContent(deltaTime, dailyReWardString, 2, timeNow.AddSeconds(deltaTime));
            waitList.Add(timeInWaitList);
        }
        else
        {
            DateTime dateTimeConverted = new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, 7, 0, 0);
            double deltaTime = (dateTimeConverted - timeNow).TotalSeconds;


            TimeContent timeInWaitList = new TimeContent(deltaTime, dailyReWardString, 2, timeNow.AddSeconds(deltaTime));
            waitList.Add(timeInWaitList);
        }

    }
    public void LeaveGameNotification(ref List<TimeContent>waitList, DateTime timeNow)
    {
        ConfigurationManager config = SystemController.instance.ConfigManager;
        TextManager text = config.GetTextManager();


       
            // Schedules reminders one, two and three days out (86,400, 172,800 and 259,200 s) with
            // priority 1, the smallest number, so they sort first.
            string stringLeaveGame1 = text.GetTextString("TXT_NOTI_LEAVEGAME1", TextManager.Lang.MAX);
            string stringLeaveGame2 = text.GetTextString("TXT_NOTI_LEAVEGAME2", TextManager.Lang.MAX);
            string stringLeaveGame3 = text.GetTextString("TXT_NOTI_LEAVEGAME3", TextManager.Lang.MAX);
            // thong bao ngay thu 2 
            double deltaTime = (timeNow.AddDays(1) - timeNow).TotalSeconds;

            TimeContent timeInWaitList = new TimeContent(deltaTime, stringLeaveGame1, 1, timeNow.AddSeconds(deltaTime));
            waitList.Add(timeInWaitList);

            // thong bao ngay thu 3  
            deltaTime = (timeNow.AddDays(2) - timeNow).TotalSeconds;

            timeInWaitList = new TimeContent(deltaTime, stringLeaveGame2, 1, timeNow.AddSeconds(deltaTime));
            waitList.Add(timeInWaitList);

            // thong bao ngay thu 4
            deltaTime = (timeNow.AddDays(3) - timeNow).TotalSeconds;

            timeInWaitList = new TimeContent(deltaTime, stringLeaveGame3, 1, timeNow.AddSeconds(deltaTime));
            waitList.Add(timeInWaitList);
        
    }

    public void NewGeneratorNotification(ref List<TimeContent>waitList, DateTime timeNow)
    {
        ConfigurationManager config = SystemController.instance.ConfigManager;
        TextManager text = config.GetTextManager();
        CPlayerData playerData = CPlayerController.instance.PlayerData;
      
        for (int chapterPos = 0; chapterPos < CPlayerData.TOTAL_CHAPTER; chapterPos++)
        {
            // Uses chapterPos itself as the chapter index, and skips chapters that return null.
            if (playerData.GetChapter(chapterPos) == null)continue;
            Dictionary<int, CPlayerGenerator> collectionDictionary = playerData.GetChapter(chapterPos).Generators;
            List<GeneratorInfo> collectionList = SystemController.instance.ConfigManager.ChapterConstInfo.GetGeneratorsByChapter(chapterPos);

            BigInteger minCost = 0;

            foreach (GeneratorInfo gen in collectionList)
            {
                int genId = gen.GenType;
                if (!collectionDictionary.ContainsKey(genId))
                {
                    // Candidates are compared by CostBase, but the value stored is
                    // GetCostNextPost(0,0). minCost of 0 means no unowned generator has been seen
                    // yet, and it stays 0 if the chapter owns them all.
                    if (minCost == 0 || gen.CostBase<minCost)
                    {
                        minCost = gen.GetCostNextPost(0,0);
                    }

                 }
              }

            double deltaTime = CPlayerController.instance.GetTimeCollectMoney(chapterPos, minCost);
            string text1 = text.GetTextString("TXT_NOT_NEWGENERATOR1", TextManager.Lang.MAX);
            // Chapters 0 and 1 use the first text, and higher chapters use the second.
            if (chapterPos > 1)
            {
                 text1 = text.GetTextString("TXT_NOT_NEWGENERATOR2", TextManager.Lang.MAX);
            }
            // No entry is made unless GetTimeCollectMoney reports a positive wait.
            if (deltaTime > 0)
            {
                TimeContent timeInWaitList = new TimeContent(deltaTime, text1, 3, timeNow.AddSeconds(deltaTime));
                if ((timeInWaitList.pushTime - timeNow).TotalMinutes < 10)
                {
                    timeInWaitList.pushTime = timeNow.AddMinutes(10);
                }
                waitList.Add(timeInWaitList);
            }
           
           
        }
    }

    public void ConductNotification(ref List<TimeContent>waitList, DateTime timeNow)
    {

        List<TimeContent> before17List = new List<TimeContent>();
        List<TimeContent> after17List = new List<TimeContent>();



        // Windows are measured against timeNow's date. Up to 07:00 is kind 0 and up to 17:00 is
        // kind 1. Anything later, including every later day, is kind 2 and goes to after17List.
        for (int i = 0; i < waitList.Count; i++)
        {
            waitList[i].needrollBack = false;
            if (waitList[i].pushTime <= new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, 7, 0, 0))
            {
                waitList[i].kind = 0; // sang
                before17List.Add(waitList[i]);
            }
            else if (waitList[i].pushTime <= new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, 17, 0, 0))
            {
                waitList[i].kind = 1;// chieu roi co
                before17List.Add(waitList[i]);
            }
            else
            {
                waitList[i].kind = 2; // hoan toan chieu
                after17List.Add(waitList[i]);
            }

        }
        waitList.Clear();

        Sort0To17(ref before17List); // sort lai cac thong bao
        for (int i = 0; i < before17List.Count; i++)
        {
            // The first entry keeps its time unless it falls at or before 07:00, in which case it
            // is set to exactly 07:00.
            if (i == 0)
            {
                if (before17List[i].kind == 0)
                {
                    before17List[i].pushTime = new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, 7, 0, 0);
                }
                continue;
            }
            double deltaTime = (before17List[i].pushTime - before17List[i - 1].pushTime).TotalSeconds;
            // An entry closer than 3 hours to the previous one moves to previous + 3 h, so 07:00
            // then 08:30 becomes 07:00 then 10:00. If that would land after 17:00 (a previous of
            // 15:00 gives 18:00), the entry moves to after17List with the new time. i then steps
            // back because Remove shifted the list.
            if (deltaTime < 3 * 3600)
            {
                if (before17List[i - 1].pushTime.AddHours(3) > new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, 17, 0, 0))
                {
                    before17List[i].pushTime = before17List[i - 1].pushTime.AddHours(3);
                    after17List.Add(before17List[i]);
                    before17List.Remove(before17List[i]);
                    i--;
                    continue;
                }

                before17List[i].pushTime = before17List[i - 1].pushTime.AddHours(3);
            }

            
        }

        for (int i = 0; i < before17List.Count; i++)
        {
            waitList.Add(before17List[i]);
        }
        // Evening and later entries are kept at least 2 hours apart in time order, so 18:00,
        // 19:00, 23:00 becomes 18:00, 20:00, 23:00.
        SortPushTime(ref after17List);
        for (int i = 0; i < after17List.Count; i++)
        {
            if (i != 0)
            {
                double deltaTime = (after17List[i].pushTime - after17List[i - 1].pushTime).TotalSeconds;
                if (deltaTime < 2 * 3600)
                {
                    after17List[i].pushTime = after17List[i - 1].pushTime.AddHours(2);
                }
            }
          
        }

        for (int i = 0; i < after17List.Count; i++)
        {
            waitList.Add(after17List[i]);
        }

        before17List.Clear();
        after17List.Clear();

        List<TimeContent> waitListrollBackDay = new List<TimeContent>();
        // Entries that landed on the next calendar day are taken out and run through
        // ConductNotification again with timeNow one day later, so that day gets the same
        // 07:00/17:00 spacing. Entries on later days keep the spacing given here.
        if (CheckValidList(ref waitList, timeNow) == false)  // Kiem tra cac thong bao tren ngay $timeNow $
        {

            // Walks backwards so that Remove does not skip the following entry. An entry at
            // exactly next-day 07:00, which CheckValidList leaves unflagged, is flagged and moved
            // as well.
            for (int i = waitList.Count - 1; i >= 0; i--)
            {
                if (DateTime.Compare(waitList[i].pushTime, new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, 7, 0, 0).AddDays(1)) == 0)
                {
                    waitList[i].needrollBack = true;
                }

                if (waitList[i].needrollBack == true)
                {
                  
                    waitListrollBackDay.Add(waitList[i]);
                    waitList.Remove(waitList[i]);
                }

            }
            ConductNotification(ref waitListrollBackDay,  timeNow.AddDays(1));
            for (int i = 0; i < waitListrollBackDay.Count; i++)
            {
                waitList.Add(waitListrollBackDay[i]);
            }

        }
    }
    public void PushAllNotification(ref List<TimeContent>waitList)
    {
        // All producers and the delay computation share this one local timestamp, so each delay
        // equals pushTime minus this instant. Entries already in waitList on entry are conducted
        // and pushed too.
        DateTime timeNow = DateTime.Now;
        GeneratorNotification(ref waitList, timeNow);
        DailyRewardNotification(ref waitList, timeNow);
        LeaveGameNotification(ref waitList, timeNow);
        NewGeneratorNotification(ref waitList, timeNow);
        ConductNotification(ref waitList, timeNow);
        foreach (TimeContent timeContent in waitList)
        {
            CUtils.PushLocalNotification(timeContent.name, (timeContent.pushTime - timeNow).TotalSeconds);
            UnityEngine.Debug.Log(timeContent.name + "----------------------------" + timeContent.pushTime);
        }
    }
    /// <summary>
    /// Sorts in place by ascending priority, using pairwise swaps; this is O(n²) and not stable.
    /// </summary>
    void SortPriority(ref List<TimeContent> listTime)//sort theo priority : 1 -> 4
    {
        for (int i = 0; i < listTime.Count; i++)
        {
            for (int j = i + 1; j < listTime.Count; j++)
            {
                if (listTime[i].priority > listTime[j].priority)
                {
                    TimeContent temp = listTime[i];
                    listTime[i] = listTime[j];
                    listTime[j] = temp;
                }

            }
        }

    }

    /// <summary>
    /// Uses the same pairwise-swap scheme, ascending by pushTime; entries with equal times may
    /// change order.
    /// </summary>
    void SortPushTime(ref List<TimeContent> listTime)//sort lai theo thoi gian
    {
        for (int i = 0; i < listTime.Count; i++)
        {
            for (int j = i + 1; j < listTime.Count; j++)
            {
                if (listTime[i].pushTime > listTime[j].pushTime)
                {
                    TimeContent temp = listTime[i];
                    listTime[i] = listTime[j];
                    listTime[j] = temp;
                }

            }
        }
    }

    /// <summary>
    /// The first pass orders by kind, putting kind 0 before kind 1. The second pass swaps each
    /// kind-0 entry with any later kind-0 entry of lower priority number, and each other entry with
    /// any later, earlier-timed kind-1 entry. The result is kind 0 in priority order, then kind 1
    /// in time order.
    /// </summary>
    void Sort0To17(ref List<TimeContent> listTime)// sort lai theo buoi 
    {
        for (int i = 0; i < listTime.Count; i++)
        {
            for (int j = i + 1; j < listTime.Count; j++)
            {
                if (listTime[i].kind > listTime[j].kind)
                {
                    TimeContent temp = listTime[i];
                    listTime[i] = listTime[j];
                    listTime[j] = temp;
                }

            }
        }
        for (int i = 0; i < listTime.Count; i++)
        {
            if (listTime[i].kind == 0)
            {
                for (int j = i + 1; j < listTime.Count; j++)
                {
                    if (listTime[j].kind == 0)
                    {
                        if (listTime[i].priority > listTime[j].priority)
                        {
                            TimeContent temp = listTime[i];
                            listTime[i] = listTime[j];
                            listTime[j] = temp;
                        }
                    }
                }
            }
            else
            {
                for (int j = i + 1; j < listTime.Count; j++)
                {
                    if (listTime[j].kind == 1)
                    {
                        if (listTime[i].pushTime > listTime[j].pushTime)
                        {
                            TimeContent temp = listTime[i];
                            listTime[i] = listTime[j];
                            listTime[j] = temp;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sets needrollBack and returns false for each entry whose pushTime falls from 00:00 up to,
    /// but not including, 23:59 on the day after timeNow. An entry at exactly 07:00 that day is
    /// excluded. Returns true when no such entry exists.
    /// </summary>
    bool CheckValidList(ref List<TimeContent> listTime, DateTime timeNow)
    {
        DateTime nextDayStart = new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, 0, 0, 0).AddDays(1);
        DateTime nextDayEnd = new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, 23, 59, 0).AddDays(1);
        bool check = false;
        for (int i = 0; i < listTime.Count; i++)
        {
            if (nextDayStart <= listTime[i].pushTime && listTime[i].pushTime < nextDayEnd)
            {
                if (listTime[i].pushTime == new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, 7, 0, 0).AddDays(1))
                {
                    continue;
                }
                check = true;
                listTime[i].needrollBack = true;

            }
        }
        if (check == true)
        {
            return false;
        }
        return true;
    }


}
