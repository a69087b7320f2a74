/*
 * Shows one daily-login reward tile: the day label is set by text id, the amount is prefixed with
 * an inline sprite, and Init stores the day and the reward status.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiDailyRewardItem : MonoBehaviour
{
    public Text day;
    public TextMeshProUGUI number;

    private Day dayValue;
    public Day DayValue {
        get {
            return dayValue;
        }

        set {
            dayValue = value;
            if (day != null)
            {
                // find the id of the text
                string id = "TXT_DAY_1";
                // Any Day value without a case keeps TXT_DAY_1, and the label only changes if the
                // Text carries a CDynamicText.
                switch (dayValue)
                {
                    case Day.Day1: id = "TXT_DAY_1"; break;
                    case Day.Day2: id = "TXT_DAY_2"; break;
                    case Day.Day3: id = "TXT_DAY_3"; break;
                    case Day.Day4: id = "TXT_DAY_4"; break;
                    case Day.Day5: id = "TXT_DAY_5"; break;
                    default:
                        break;
                }
                
                CDynamicText text = day.GetComponent<CDynamicText>();
                if(text != null) {
                    text.SetTextID(id);
                }
            }
        }
    }

    public void SetNumber(int val) {
        // TextMesh Pro replaces the sprite tag with the first sprite of the assigned sprite asset,
        // e.g. 50 shows as that icon followed by " 50".
        number.text = "<sprite index=0> " + val;
    }

    public enum Status {
        Locked,
        Ready,
        Claimed,
        Missed,
    }

    public Status RewardStatus { get; set; }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Init(Day d, int cash, Status status) {
        DayValue = d;
        RewardStatus = status;
    }
}
