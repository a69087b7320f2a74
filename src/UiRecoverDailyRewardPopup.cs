/*
 * Popup that offers a missed daily reward back in return for watching a video ad. The buttons only
 * record the choice and close. The hide path of SetActive then acts on it: it shows the ad and
 * recovers the reward when the ad completes, or it resets the reward and reopens the daily popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiRecoverDailyRewardPopup : CPopup {
    public int day;
    public Text description;

    /// <summary>
    /// Set by the buttons before closing, so the hide path in SetActive knows which choice was
    /// made.
    /// </summary>
    private bool isWatchingAd = false;

    // Start is called before the first frame update
    void Start()
    {
        string st = SystemController.instance.GetTextManager().GetTextString("TXT_RECLAIM_DAILY_REWARD_DESC", TextManager.Lang.EN);
        // The day field replaces the [number] placeholder.
        st = st.Replace("[number]", day.ToString());
        description.text = st;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RefuseWatchingAd() {
        isWatchingAd = false;
        Close();
    }

    public void WatchAd() {
        isWatchingAd = true;
        Close();
    }

    public override void SetActive(bool v)
    {
        base.SetActive(v);
        // Showing the popup does nothing more; the work happens only when it is hidden.
        if (v) {
            return;
        }
        if (isWatchingAd) {
			CAdsManager.AdsShowCompleteHandler handler = new CAdsManager.AdsShowCompleteHandler(delegate(bool isComplete) {
				if (isComplete)
				{
					//give player reward
                    CPlayerController.instance.PlayerData.RecoverDailyReward();
                    if (CPlayerController.instance != null)
                    {
                        CPlayerController.instance.ShowWelcomeBack();
                    }
				}
				else
				{
					Debug.Log("Ads is watched NOT completely!");
				}
			});
			CAdsManager.instance.ShowVideoAds(handler);
        } else {
            // Declining resets the reward, clears the missing days and starts the daily popup at
            // the current login count; Init runs after the popup is activated.
            CPlayerController.instance.PlayerData.ResetDailyReward();
            CCanvas.instance.dailyRewardPopup.missingDay = 0;
            CCanvas.instance.dailyRewardPopup.today = CPlayerController.instance.PlayerData.ContinuousLoginCount;
            CCanvas.instance.dailyRewardPopup.SetActive(true);
            CCanvas.instance.dailyRewardPopup.Init();
        }
    }

}
