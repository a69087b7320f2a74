/*
 * Popup that grants cash for watching a video ad. SetData stores and displays an offer.
 * WatchClicked adds the offer's num to Cash only after a complete view, counts the watch, saves
 * and refreshes the top menu, and closes in either case.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPopupAdsReward : CPopup
{
    public Image rewardIcon;
    public Text rewardValue;
    public Text rewardUnit;
    public CDynamicText remainTime;
    Text remainText;

    CAdsRewardInfo curInfo;

    private void Awake()
    {
        remainText = remainTime.GetComponent<Text>();
    }

    public void CloseClicked()
    {
        SetActive(false);
    }

    public void WatchClicked()
    {
        CAdsManager.AdsShowCompleteHandler callback = delegate (bool isComplete)
        {
            if(isComplete)
            {
                Debug.Log("Ads is watched completely!");

                CPlayerData playerData = CPlayerController.instance.PlayerData;

                // num is rounded before being added, so 49.6 gives 50.
                playerData.Cash += (uint)(Mathf.RoundToInt(curInfo.num));
                playerData.IncreaseAdsNumGotByID(curInfo.id);

                CPlayerController.instance.Save(true);
                CCanvas.instance.topMenu.UpdateDisplayInfo(playerData, false);

                // log Ads
                GALog.GAWatchADForCash(playerData.CheckADCash());
            }
            else
            {
                Debug.Log("Ads is watched NOT completely!");
            }

            CloseClicked();
        };

        CAdsManager.instance.ShowVideoAds(callback);
    }

    // Set data of ads item is being shown
    public void SetData(CAdsRewardInfo info)
    {
        curInfo = info;

        if (info != null)
        {
            string[] numFormatted = StringUtils.Number2Text((ScottGarland.BigInteger)(double)info.num);
            rewardValue.text = numFormatted[0];
            rewardUnit.text = numFormatted[1];

            // Places the icon left of the value text's anchor by half the text's preferred width
            // plus 45. A 120-wide value puts the icon 105 to the left.
            rewardIcon.rectTransform.anchoredPosition3D = rewardValue.rectTransform.anchoredPosition3D + Vector3.left * (rewardValue.preferredWidth / 2 + 45);

            if (remainTime != null)
            {
                remainTime.postProcessingHandler = delegate ()
                {
                    Text remainTimeText = remainTime.GetComponent<Text>();
                    // Here [n] is filled from the offer's duration.
                    remainTimeText.text = remainTimeText.text.Replace("[n]", curInfo.duration.ToString());
                };
                remainTime.UpdateText();
            }
        }
    }
}
