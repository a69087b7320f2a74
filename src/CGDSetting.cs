using System;

/*
 * Game design settings kept in gdSetting.set: when the whole game (index 0) and each chapter
 * (1..4) started, and whether the best-generator marker is shown.
 */
[Serializable]
public class CGDSetting
{
    public DateTime[] chapterStartTime;

    public bool IsEnable { get; set; }

    public CGDSetting()
    {
        chapterStartTime = new DateTime[5];
        for (int i = 0; i < chapterStartTime.Length; i++)
        {
            chapterStartTime[i] = DateTime.Now;
        }
    }
}
