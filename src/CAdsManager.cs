/*
 * Shows rewarded video ads through the ad network. Init starts the network, Fetch loads a video,
 * and ShowVideoAds plays the loaded one and tells the handler whether it was watched to the end,
 * then loads the next. Without a loaded video the handler gets false.
 */
using Services;

public class CAdsManager
{
    public delegate void AdsShowCompleteHandler(bool isComplete);

    public static CAdsManager instance = new CAdsManager();

    public void Init()
    {
        AdNetwork.Initialize();
    }

    public void Fetch()
    {
        AdNetwork.LoadVideo();
    }

    public bool IsAdsAvailable()
    {
        return AdNetwork.IsVideoLoaded;
    }

    public void ShowVideoAds(AdsShowCompleteHandler handler)
    {
        AdNetwork.ShowVideo(isComplete => handler(isComplete));
        Fetch();
    }

    /// <summary>
    /// Recalculates the generators of every open chapter, as after an ad boost changes them.
    /// </summary>
    public void RecalculateAllGeneratorsInfoAllChapters()
    {
        CPlayerData playerData = CPlayerController.instance.PlayerData;
        for (int i = 0; i < CPlayerData.TOTAL_CHAPTER; i++)
        {
            CPlayerChapter chapter = playerData.GetChapter(i);
            if (chapter != null)
            {
                chapter.RecalculateAllGeneratorsInfo();
            }
        }
    }
}
