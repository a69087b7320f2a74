/*
 * Builds the daily reward strip. Start measures a slot width, then Init clears both containers,
 * caps today and missingDay at 5, and creates one item per entry of DailyRewardInfo.days with a
 * status from comparing the day against those two fields. CreateItem chooses a prefab for each day
 * and status, lines days 1–4 up side by side, and fills in the reward amount from config. A
 * nonzero missingDay hides the collect button and closes the popup after two seconds, and
 * isAutoClose then sends the hide path to the recover popup instead of the welcome-back call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UiDailyRewardPopup : CPopup
{
    public UiDailyRewardItem normalDayRewardPrefab;
    public UiDailyRewardItem normalDayRewardLockedPrefab;
    public UiDailyRewardItem normalDayRewardMissedPrefab;
    public UiDailyRewardItem normalDayRewardClaimedPrefab;

    public UiDailyRewardItem day5ReadyPrefab;
    public UiDailyRewardItem day5LockedPrefab;
    public UiDailyRewardItem day5MissedPrefab;

    public RectTransform normalDayContainer;
    public RectTransform day5Container;
    public Button buttonCollect;

    public int today = 0;
    public int missingDay = 0;

    UiDailyRewardItem[] items;

    float itemWidth = 0f;

    bool isAutoClose = false;

    void Start()
    {
        // Four normal days share the container width, so a 400-wide container gives 100-unit
        // slots. Init runs after this because CreateItem uses itemWidth for x positions.
        itemWidth = normalDayContainer.rect.width / 4f;

        Init();
    }

    void Update()
    {
        // Hides the tutorial popup again on every frame while this popup is active.
        CCanvas.instance.popupTutorial.gameObject.SetActive(false);
    }

    IEnumerator AutoClosePopup()
    {
        yield return new WaitForSeconds(2);
        // Set before Close so that SetActive(false) takes the recover-popup branch.
        isAutoClose = true;
        Close();
    }

    public override void SetActive(bool v)
    {
        base.SetActive(v);

        if (!v)
        {
            if (isAutoClose)
            {
                // The recover popup gets at most day 5, so today = 7 passes 5.
                int day = today;
                if (day > 5)
                {
                    day = 5;
                }

                CCanvas.instance.dailyRewardRecoverPopup.day = day;
                CCanvas.instance.dailyRewardRecoverPopup.SetActive(true);
            }
            else
            {
                // Default
                if (CPlayerController.instance != null)
                {
                    CPlayerController.instance.ShowWelcomeBack();
                }
            }
        }

        // Runs on both show and hide, after the branch above.
        CCanvas.instance.popupTutorial.StartTutorial();
    }

    public void ButtonCollectClicked()
    {
        // A manual collect always ends in the welcome-back path when the popup closes.
        isAutoClose = false;
        CPlayerController.instance.PlayerData.ReceiveDailyReward(1);

        Close();
    }

    public void Init()
    {
        // Delete Old UI
        RectTransform container = normalDayContainer.GetComponent<RectTransform>();
        for (int i = 0, count = container.transform.childCount; i < count; ++i)
        {
            // Destroy is deferred to the end of the frame, so childCount and the child indices
            // stay stable while this loop runs.
            Destroy(container.transform.GetChild(i).gameObject);
        }

        container = day5Container.GetComponent<RectTransform>();
        for (int i = 0, count = container.transform.childCount; i < count; ++i)
        {
            Destroy(container.transform.GetChild(i).gameObject);
        }

        // Capped at 5 to match the five days.
        if (missingDay > 5)
        {
            missingDay = 5;
        }

        int day = today;
        if (day > 5)
        {
            day = 5;
        }

        // Ready Item
        Day[] days = DailyRewardInfo.days;
        int n = days.Length;

        items = new UiDailyRewardItem[n];

        for (int i = 0; i < n; ++i)
        {
            Day d = days[i];
            int value = (int)d;

            UiDailyRewardItem newItem = null;
            // With today 3 and missingDay 2, day 1 is Claimed, day 2 Missed, day 3 Ready, and days
            // 4–5 Locked. A missingDay of 0 matches no day, because day values start at 1.
            if (value < day)
            {
                // Claimed
                if (missingDay == value)
                {
                    // Ops.. but, it's missed..
                    newItem = CreateItem(d, UiDailyRewardItem.Status.Missed);
                }
                else
                {
                    // It's claimed
                    newItem = CreateItem(d, UiDailyRewardItem.Status.Claimed);
                }
            }
            else if (value > day)
            {
                // Locked
                newItem = CreateItem(d, UiDailyRewardItem.Status.Locked);
            }
            else if (missingDay == value)
            {
                // Missed
                newItem = CreateItem(d, UiDailyRewardItem.Status.Missed);
            }
            else
            {
                // Ready
                newItem = CreateItem(d, UiDailyRewardItem.Status.Ready);
            }

            items[i] = newItem;
        }

        // Without the button the player cannot collect here, so the popup closes itself.
        if (missingDay != 0)
        {
            // Has missing day
            buttonCollect.gameObject.SetActive(false);
            StartCoroutine(AutoClosePopup());
        }
        else
        {
            // Normal
            buttonCollect.gameObject.SetActive(true);
        }
    }

    UiDailyRewardItem CreateItem(Day day, UiDailyRewardItem.Status status)
    {
        UiDailyRewardItem newItem = null;
        switch (day)
        {
            case Day.Day1:
            case Day.Day2:
            case Day.Day3:
            case Day.Day4:
                {
                    switch (status)
                    {
                        case UiDailyRewardItem.Status.Ready:
                            newItem = Instantiate<UiDailyRewardItem>(normalDayRewardPrefab, normalDayContainer);
                            break;
                        case UiDailyRewardItem.Status.Locked:
                            newItem = Instantiate<UiDailyRewardItem>(normalDayRewardLockedPrefab, normalDayContainer);
                            break;
                        case UiDailyRewardItem.Status.Claimed:
                            newItem = Instantiate<UiDailyRewardItem>(normalDayRewardClaimedPrefab, normalDayContainer);
                            break;
                        case UiDailyRewardItem.Status.Missed:
                            newItem = Instantiate<UiDailyRewardItem>(normalDayRewardMissedPrefab, normalDayContainer);
                            break;
                    }

                    newItem.name = "Reward_" + day.ToString();

                    // Day1 sits at x 0 and Day4 at 3 × itemWidth. Only the x coordinate changes,
                    // and the prefab's y is kept.
                    int itemIndex = (int)(day) - 1;
                    float posX = itemIndex * itemWidth;
                    var rt = newItem.GetComponent<RectTransform>();
                    var pos = rt.anchoredPosition;
                    pos.x = posX;
                    rt.anchoredPosition = pos;
                }
                break;

            case Day.Day5:
                {
                    // Any status other than Ready or Missed, Claimed included, uses the locked
                    // day-5 prefab.
                    if (status == UiDailyRewardItem.Status.Ready)
                    {
                        newItem = Instantiate<UiDailyRewardItem>(day5ReadyPrefab, day5Container);
                        newItem.name = day5ReadyPrefab.name;
                    }
                    else if (status == UiDailyRewardItem.Status.Missed)
                    {
                        newItem = Instantiate<UiDailyRewardItem>(day5MissedPrefab, day5Container);
                        newItem.name = day5MissedPrefab.name;
                    }
                    else
                    {
                        newItem = Instantiate<UiDailyRewardItem>(day5LockedPrefab, day5Container);
                        newItem.name = day5LockedPrefab.name;
                    }
                }
                break;
        }

        // A day outside Day1–Day5 creates nothing, and its slot in items stays null.
        if (newItem != null)
        {
            // The amount and DayValue are set only when config has an entry for this day.
            // Otherwise the item shows whatever the prefab holds.
            DailyRewardInfo info = SystemController.instance.configManager.GetDailyRewardByDay(day);
            if (info != null)
            {
                newItem.DayValue = day;
                newItem.SetNumber(info.Reward);
            }
        }

        return newItem;
    }
}
