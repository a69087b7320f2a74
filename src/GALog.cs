// Using framework
using GameAnalyticsSDK;
using UnityEngine;

/// <summary>
/// Static helpers that send GameAnalytics design events whose IDs are colon-separated segments,
/// with continuous values grouped into range buckets so the events fall into a bounded set of IDs.
/// </summary>
public class GALog
{
    
    //---------------------------------------------------------------------------------
    //
    //                    Game Analytic Design
    //
    //---------------------------------------------------------------------------------
    public static void GAResetPerDay(int chapterID, int dayCount, int resetCount)
    {
        // Segments are chapter, day count and reset count, each passed through StandardizeInt with
        // 2.
        GameAnalytics.NewDesignEvent("GAResetPerDay" + ":Chapter" + chapterID.StandardizeInt(2) +":Day" +dayCount.StandardizeInt(2) +":Reset" + resetCount.StandardizeInt(2));
    }
    
    
    public static void GAProfitPerSecondOfchapter(int chapterID, int resetCount, double profit)
    {
        string profitDesign = "" ;
        // Profit is rounded to an int through float, then bucketed. Chapter 1 uses widths 3 below
        // 30, 6 below 90 and 10 beyond; e.g. 47 takes width 6, 47 / 6 = 7.83, giving bounds 42 and
        // 48.
        int profitInt= Mathf.RoundToInt((float) profit);
        if (chapterID == 1)
        {
            if (profitInt < 30)
            {
                profitDesign = ClassifyNumber(profitInt, 3,3);
            }
            else if (profitInt < 90)
            {
                profitDesign = ClassifyNumber(profitInt, 6,3);
            }
            else
            {
                profitDesign = ClassifyNumber(profitInt, 10,3);
            }
            
            
        }
        else
        {
            // Other chapters use width 2 below 10, and above that the power of ten at or below the
            // value, e.g. 4500 gives bounds 4000 and 5000; from 10,000,000 up everything shares
            // one bucket.
            if (profitInt < 10)
            {
                profitDesign = ClassifyNumber(profitInt, 2,8);
            }
            else if (profitInt < 100)
            {
                profitDesign = ClassifyNumber(profitInt, 10,8);
            }
            else if (profitInt < 1000)
            {
                profitDesign = ClassifyNumber(profitInt, 100,8);
            }
            else if (profitInt < 10000)
            {
                profitDesign = ClassifyNumber(profitInt, 1000,8);
            }
            else if (profitInt < 100000)
            {
                profitDesign = ClassifyNumber(profitInt, 10000,8);
            }
            else if (profitInt < 1000000)
            {
                profitDesign = ClassifyNumber(profitInt, 100000,8);
            }
            else if (profitInt < 10000000)
            {
                profitDesign = ClassifyNumber(profitInt, 1000000,8);
            }
            else
            {
                profitDesign = "10000000+";
            }
            
        }
        GameAnalytics.NewDesignEvent("GAProfitPerSecondOfchapter" + ":Chapter" + chapterID.StandardizeInt(2)+ ":Reset" + resetCount.StandardizeInt(2) + ":Profit" + profitDesign );
        
    }
    
    
    public static void GALogSession(int sessionCount)
    {
        GameAnalytics.NewDesignEvent("GALogSession" + ":Session" + sessionCount.StandardizeInt(2) );
    }
    
    
    public static void GALogMinuteBySession(double min)
    {
        string minDesign;
        // Up to 5 minutes is reported exactly, 6 to 19 in 2-minute ranges, 20 to 59 in 5-minute
        // ranges and 60 or more as one bucket; e.g. 13 gives 6.5, bounds 12 and 14.
        int minInt = Mathf.RoundToInt((float) min);
        if (minInt <= 5)
        {
            minDesign = minInt.StandardizeInt(2);
        }
        else if (minInt < 20)
        {
            minDesign = ClassifyNumber(minInt, 2 );
        }
        else if (minInt < 60)
        {
            minDesign = ClassifyNumber(minInt, 5);
        }
        else
        {
            minDesign = "60+";
        }
        
        GameAnalytics.NewDesignEvent("GALogMinuteBySession" +  ":Minute" + minDesign );
        
    }
    
    
    
    
    public static void GABiggestGeneratorProfit(int chapterID, int resetCount, int genID)
    {
        string resetDesign = string.Empty;
        // Reset counts of 60 or more collapse into a single 60+ segment.
        if (resetCount < 60)
        {
            resetDesign = resetCount.StandardizeInt(2) + "";
        }
        else
        {
            resetDesign = "60+";
        }
        
        GameAnalytics.NewDesignEvent("GABiggestGeneratorProfit"+ ":Chapter" + chapterID.StandardizeInt(2) +":Reset" + resetDesign +":GenID" + genID.StandardizeInt(3));
    }
    
    public static void GAMaxGeneratorChapter(int chapterID, int resetCount, int generatorID)
    {
        string resetDesign = string.Empty;
        if (resetCount < 60)
        {
            resetDesign = resetCount.StandardizeInt(2) + "";
        }
        else
        {
            resetDesign = "60+";
        }
        
        GameAnalytics.NewDesignEvent("GAMaxGeneratorChapter"+ ":Chapter" + chapterID.StandardizeInt(2) +":Reset" + resetDesign +":GenID" + generatorID.StandardizeInt(3));
    }
    
    public static void GAUnlockGeneratorOnFirstDay(int id)
    {
        GameAnalytics.NewDesignEvent("GAUnlockGeneratorOnFirstDay" + ":Generator" + id.StandardizeInt(3));
    }
    
    public static void GABuyPostGeneratorOnFirstDay(int id, int numPost)
    {
        // The generator ID goes through StandardizeInt with 3 and the post count with 4.
        GameAnalytics.NewDesignEvent("GABuyPostGeneratorOnFirstDay" + ":Generator" + id.StandardizeInt(3) +":Post" + numPost.StandardizeInt(4));
    }
    
    
    
    public static void GAProFitFirstChapterFirstDay(double profit)
    {
        string profitDesign = string.Empty;
        int profitInt= Mathf.RoundToInt((float) profit);
        // Only profits under 12 are reported exactly; all others share 12+.
        if (profitInt < 12)
        {
            profitDesign = profitInt.StandardizeInt(2);
        }
        else
        {
            profitDesign = "12+";
        }
        
        GameAnalytics.NewDesignEvent("GAProFitFirstChapterFirstDay" + ":Profit" + profitDesign);
        
        
    }
    
    public static void GAWatchADForBuff(int adWatchCount)
    {
        GameAnalytics.NewDesignEvent("GAWatchADForBuff" +  ":WatchCount" + adWatchCount.StandardizeInt(2));
    }
    
    
    public static void GAWatchADForCash(int adWatchCount)
    {
        GameAnalytics.NewDesignEvent("GAWatchADForCash" +  ":WatchCount" + adWatchCount.StandardizeInt(2));
    }
    
    /// <summary>
    /// Called from the welcome-back popup after a completed ad, with the count taken from the
    /// player data.
    /// </summary>
    public static void GAWatchADForDoubleOfflineCoin(int adWatchCount)
    {
        GameAnalytics.NewDesignEvent("GAWatchADForDoubleOfflineCoin" +  ":WatchCount" + adWatchCount.StandardizeInt(2));
    }
    
    public static void GATutorial(int step)
    {
        GameAnalytics.NewDesignEvent("GATutorial" +  ":Step" + step.StandardizeInt(2));
    }
    

    /// <summary>
    /// Returns the multiple of range at or below num and the next multiple above it, joined by a
    /// dash, each passed through StandardizeInt with numDigit.
    /// </summary>
    public static string ClassifyNumber(int num, int range, int numDigit =2)
    {
        float division = 1.0f*num/range ;
        int oneDivision = Mathf.FloorToInt(division);
        int nextDivision = Mathf.CeilToInt(division);
        // When num is an exact multiple, ceiling equals floor, so the upper bound moves up one
        // step to keep the range non-empty; e.g. 30 with range 10 gives 3.0 and bounds 30 and 40
        // rather than 30 and 30.
        if (Mathf.Abs(division - nextDivision) < Mathf.Epsilon)
            nextDivision++;
        return (oneDivision * range).StandardizeInt(numDigit) + "-" + (nextDivision * range).StandardizeInt(numDigit);
    }
    
    
    
    
    

}
