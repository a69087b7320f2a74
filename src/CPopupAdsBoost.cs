/*
 * Popup offering a timed boost in exchange for watching a video ad. SetData stores the offer in
 * curInfo, shows its cash value, and installs handlers that fill placeholders in the detail and
 * remaining-count texts. WatchClicked shows an ad. Only after a complete view does it count the
 * watch, set the boost's end time, apply the boost to the current chapter, recalculate all
 * generators and save. The popup closes whether or not the ad completed, and SetData must run
 * before WatchClicked because the callback reads curInfo.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ScottGarland;

public class CPopupAdsBoost : CPopup
{
    public Image rewardIcon;
    public Text rewardValue;
    public Text rewardUnit;
    public Button boostButton;
    public CDynamicText boostDetail;
    Text boostText;
    public CDynamicText remainTime;
    Text remainText;


    CAdsBoostInfo curInfo;

    private void Awake()
    {
        remainText = remainTime.GetComponent<Text>();
        boostText = boostDetail.GetComponent<Text>();
    }

    public void CloseClicked()
    {
        SetActive(false);
    }

    public void WatchClicked()
    {
        CAdsManager.AdsShowCompleteHandler callback = delegate (bool isComplete)
        {
            // curInfo is read when the ad finishes, not when it starts.
            if (isComplete)
            {
                Debug.Log("Ads is watched completely!");

                // increase num watched of ad id
                CPlayerController.instance.PlayerData.IncreaseAdsNumGotByID(curInfo.id);

                // duration is in hours, so 2.5 gives now plus 2 h 30 min.
                CPlayerController.instance.PlayerData.nextAdsBoost = DateTime.Now.AddHours(curInfo.duration);

                // apply net boost
                switch (curInfo.typeReward)
                {
                    // Any other typeReward still counts the watch and sets nextAdsBoost, but
                    // applies neither a multiplier nor a reduction.
                    case "Multiply":
                        CPlayerController.instance.PlayerData.SetAdsMultiplyByChapter(CCanvas.instance.chapterId, curInfo.num);
                        break;
                    case "Reduce":
                        CPlayerController.instance.PlayerData.SetAdsReduceByChapter(CCanvas.instance.chapterId, curInfo.num);
                        break;
                }

                // log Ads
                CPlayerData playerData = CPlayerController.instance.PlayerData;
                GALog.GAWatchADForBuff(playerData.CheckADBuff());

                CAdsManager.instance.RecalculateAllGeneratorsInfoAllChapters();

                // activeAdsBoostID takes the watched offer's id, curAdsBoostID goes to 0, and
                // IsChanged is set before Save.
                CPlayerController.instance.PlayerData.activeAdsBoostID = curInfo.id;
                CPlayerController.instance.PlayerData.curAdsBoostID = 0;
                CPlayerController.instance.PlayerData.IsChanged = true;
                CPlayerController.instance.Save(true);
            }
            else
            {
                Debug.Log("Ads is watched NOT completely!");
            }

            CloseClicked();
        };

        CAdsManager.instance.ShowVideoAds(callback);
    }

    public void BoostClicked()
    {

    }


    public void SetData(CAdsBoostInfo info)
    {
        curInfo = info;

        if (info != null)
        {
            // Number2Text returns the number and its unit suffix as two separate strings.
            string[] numFormatted = StringUtils.Number2Text(info.cash);
            rewardValue.text = numFormatted[0];
            rewardUnit.text = numFormatted[1];

            remainTime.postProcessingHandler = delegate ()
            {
                Text remainTimeText = remainTime.GetComponent<Text>();
                // Replaces [n] with the watches left across all boost offers.
                remainTimeText.text = remainTimeText.text.Replace("[n]", CAdsBoostInfo.GetRestTotal().ToString());
            };

            boostDetail.postProcessingHandler = delegate ()
            {
                Text text = boostDetail.GetComponent<Text>();
                TextManager tm = SystemController.instance.GetTextManager();
                TextManager.Text str = null;
                switch (curInfo.typeReward) 
                {
                    case "Multiply":
                        str = tm.GetText("TXT_ADS_POPUP2_PROFIT_BOOST");
                        break;
                    case "Reduce":
                        str = tm.GetText("TXT_ADS_POPUP2_REDUCE_TIME");
                        break;
                   
                }
                // If typeReward matches neither case, the [boost] token stays in the text.
                if (str != null)
                {
                    text.text = text.text.Replace("[boost]", str.ToString(tm.currentLanguage));
                }

                // Replaces [h] with the duration in hours and [n] with the boost amount, both
                // formatted by float.ToString in the current culture.
                text.text = text.text.Replace("[h]", curInfo.duration.ToString());
                text.text = text.text.Replace("[n]", curInfo.num.ToString());

            };
            remainTime.UpdateText();
            boostDetail.UpdateText();
        }
    }
}
