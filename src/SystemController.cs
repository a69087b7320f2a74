/*
 * Acts as the single persistent controller that starts the app's services in a fixed order and
 * watches the app lifecycle. Awake keeps the first instance, then loads game balance, player data,
 * purchasing and ads, and marks the object to survive scene loads. Any later copy destroys itself.
 * Update closes the most recently opened popup when the back key is pressed. Focus and pause
 * events bracket a play session: focus resets the session start time, and pause saves progress,
 * schedules notifications and logs the session length in minutes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SystemController : MonoBehaviour 
{
    public const int WIDTH = 750;
    public const int HEIGHT = 1334;
    public static bool IS_DEBUG = true;
    /// <summary>
    /// Popups are treated as a stack, and the last entry is the one the back button closes.
    /// </summary>
    public static List<CPopup> listPopup = new List<CPopup>();
    
    public static SystemController instance = null;

    public ConfigurationManager configManager;
    public CNotification notificationManager;

    private DateTime sessionStartTime;

    public static bool IsShowingPopup()
    {
        return listPopup.Count > 0;
    }

	private void Awake()
    {
	    // Game balance is loaded before player data, purchasing and ads are started.
	    if (instance == null) 
		{
			instance = this;
			configManager = new ConfigurationManager();
	        configManager.LoadGameBalance();
            
            if(CPlayerController.instance != null)
			    CPlayerController.instance.LoadPlayerData();

            if(IAPManager.instance != null)
                IAPManager.instance.InitializePurchasing();

            // Ads are initialized here, but fetching starts only after the delay in FetchAds.
            CAdsManager.instance.Init();
            StartCoroutine(FetchAds());

	        notificationManager = new CNotification();

            configManager.InitLazyLoadChapters();

	        DontDestroyOnLoad(this);
		}
		else
		    Destroy(gameObject);
	}

    private void Start()
    {
        // Duplicates destroy themselves in Awake. This guard stops a duplicate from loading ad
        // offer data before it is removed.
        if (instance != this)
            return;
        
        configManager.LoadDataAdsOffer();
    }

    IEnumerator FetchAds()
    {
        yield return new WaitForSeconds(3.0f);
        CAdsManager.instance.Fetch();
    }

    void Update()
    {
        //Handle back button
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            int count = listPopup.Count;
            if (count > 0)
            {
                // close the last popup
                listPopup[count - 1].SetActive(false);
            }
        }
    }

    // ------------------------------------------------
    public ConfigurationManager ConfigManager
    {
        get { return configManager; }
    }

    public TextManager GetTextManager()
    {
        return configManager.GetTextManager();
    }

    public void ChangeNextLanguage()
    {
        TextManager tm = GetTextManager();
        // The language steps through the enum in order, EN then DE then JP. Reaching the MAX
        // sentinel wraps back to EN before the refresh call, so currentLanguage never stays at
        // MAX.
        tm.currentLanguage++;
        if (tm.currentLanguage == TextManager.Lang.MAX)
            tm.currentLanguage = TextManager.Lang.EN;

        CDynamicText.UpdateAllText();
    }
    #region monitor player session
    void OnApplicationFocus(bool focus)
    {
        if(focus)
        {
            CPlayerController.instance.PlayerData.CheckSession();
            CUtils.ClearAllNotification();
            // This timestamp is the start point for the minutes logged on the next pause.
            sessionStartTime = DateTime.Now;
        }
    }

    void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            // Progress is saved first on pause, because the app may be killed while it is in the
            // background.
            CPlayerController.instance.Save(true);
            CPlayerController.instance.SaveGDSetting();

            List<TimeContent> listTimeToPush = new List<TimeContent>();
            if (CPlayerController.instance.PlayerSetting.IsNotifyOn)
                notificationManager.PushAllNotification(ref listTimeToPush);

            // The logged value is the time from the last focus gain up to this pause.
            TimeSpan sessionTime = DateTime.Now - sessionStartTime;
            GALog.GALogMinuteBySession(sessionTime.TotalMinutes);
        }
    }
    #endregion

    public void QuitGame()
    {
        CPlayerController.instance.Save(true);
        Application.Quit();
    }
}
