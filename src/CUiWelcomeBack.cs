/*
 * Shows offline earnings on return and lets the player raise them in up to two steps before
 * collecting. Callers fill chaptersMoneyValue through SetChapterMoneyCanCollect, keyed by chapter
 * 1 to 4, before Start renders screen 1 with the offline time and amounts. A completed ad
 * multiplies currentMultiplier and opens screen 2, where paying cash multiplies it again and opens
 * screen 3; each screen shows the base amounts times the multiplier so far. Collecting applies
 * currentMultiplier to all chapters, and hiding the popup hands over to the rating prompt or the
 * tutorial.
 */
using System;
using System.Collections.Generic;
using ScottGarland;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CUiWelcomeBack: CPopup
{
	public GameObject[] screenObjects;
	public GameObject grpMoney;
	public GameObject[] grpChapters;
	public Text[] chaptersScale;
	public TextMeshProUGUI[] chaptersMoney;
	public Text offlineTime;
	public Button watchAdsButton;
	/// <summary>
	/// Cash price and multiplier for screen 2; these defaults stay unless Offline_Cash supplies
	/// both values.
	/// </summary>
	private int cashCost = 10;
	private int cashMultiplier = 5;
	/// <summary>
	/// Product of every boost taken so far, e.g. ad multiplier 2 then cash multiplier 5 gives 10.
	/// </summary>
	private int currentMultiplier = 1;
	public GameObject grpMoney2;
	public GameObject[] grpChapters2;
	public Text[] chaptersScale2;
	public TextMeshProUGUI[] chaptersMoney2;
	public Button cashPayButton;
	public Image cashPayImg;
	
	public GameObject grpMoney3;
	public GameObject[] grpChapters3;
	public TextMeshProUGUI[] chaptersMoney3;
	public Text[] chaptersScale3;
	private Dictionary<int, BigInteger> chaptersMoneyValue = new Dictionary<int, BigInteger>();

	void Start()
	{
		screenObjects[0].SetActive(true);
		for (int i = 1; i < screenObjects.Length; ++i)
		{
			screenObjects[i].SetActive(false);
		}
		
		Screen1Start();
	}

	void Screen1Start()
	{
		ConfigurationManager config = SystemController.instance.ConfigManager;
		TextManager textMan = config.GetTextManager();
		
		CPlayerData pData = CPlayerController.instance.PlayerData;
		TimeSpan ts = DateTime.Now.Subtract(CPlayerController.instance.LastEndGameTime);
		List<int> maxOffline = config.MiscConst.GetIntValues("Offline_Max");
		// Offline time is capped at Offline_Max hours, e.g. 30 hours away with a cap of 12
		// displays 12h 00m 00s.
		if (maxOffline.Count > 0
			&& ts.TotalHours > maxOffline[0])
		{
			ts = new TimeSpan(maxOffline[0], 0, 0);
		}
		
		// Whole hours come from TotalHours rather than Hours, so time beyond a day shows as e.g.
		// 26h 05m 03s.
		string timeStr = string.Format("{0:00}h {1:00}m {2:00}s", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
		timeStr =  textMan.GetTextString("TXT_WELCOME_TEXT_1",TextManager.Lang.MAX) + "  <color=#000000>" + timeStr +  "</color>  ";
		timeStr +=  textMan.GetTextString("TXT_WELCOME_TEXT_2",TextManager.Lang.MAX).Replace("[value]", ""+ maxOffline[0]);
		timeStr +=  "\n<size=30>" + textMan.GetTextString("TXT_WELCOME_TEXT_3",TextManager.Lang.MAX) + "</size>";
		offlineTime.text = timeStr;

		Vector3 pos = Vector3.zero;
		// Slot index i shows chapter key i + 1; chapters with no collectable amount have their
		// slot hidden.
		for (int i = 0; i < 4; ++i)
		{
			if (!chaptersMoneyValue.ContainsKey(i + 1))
			{
				grpChapters[i].SetActive(false);
			}
			else
			{
				grpChapters[i].SetActive(true);
				string[] moneyArr = StringUtils.Number2Text(chaptersMoneyValue[i + 1]);
				chaptersMoney[i].text = "<sprite index=" + (i+1) + ">  " + moneyArr[0] + " <size=26>" + moneyArr[1] + "</size>";
			}
		}

		var img = watchAdsButton.GetComponent<Image>();
		var color = img.color;
		// Only the alpha changes, so the button stays clickable when no ad is available; its
		// handler then collects directly.
		if (CAdsManager.instance.IsAdsAvailable())
		{
			color.a = 1;
		}
		else
		{
			color.a = 0;	
		}
		img.color = color;
	}

	void Screen2Start()
	{
		int totalChap = chaptersMoneyValue.Count;
		Vector3 pos = Vector3.zero;
		for (int i = 0; i < 4; ++i)
		{
			if (!chaptersMoneyValue.ContainsKey(i + 1))
			{
				grpChapters2[i].SetActive(false);
			}
			else
			{
				grpChapters2[i].SetActive(true);
				string[] moneyArr = StringUtils.Number2Text(chaptersMoneyValue[i + 1] * currentMultiplier);
				chaptersMoney2[i].text = "<sprite index=" + (i + 1) + ">  " + moneyArr[0] + " <size=26>" + moneyArr[1] + "</size>";
			}
		}
		TextMeshProUGUI priceTxt = cashPayButton.GetComponentInChildren<TextMeshProUGUI>();
		List<int> adsBuff = SystemController.instance.ConfigManager.MiscConst.GetIntValues("Offline_Cash");
		// Offline_Cash must hold at least two values: the multiplier first, then the cash price.
		if (adsBuff != null && adsBuff.Count > 1)
		{
			cashMultiplier = adsBuff[0];
			cashCost = adsBuff[1];
		}
		
		priceTxt.text= "<sprite index=0>  "+cashCost+"";
	}


	void Screen3Start()
	{
		int totalChap = chaptersMoneyValue.Count;
		Vector3 pos = Vector3.zero;
		for (int i = 0; i < 4; ++i)
		{
			if (!chaptersMoneyValue.ContainsKey(i + 1))
			{
				grpChapters3[i].SetActive(false);
			}
			else
			{
				grpChapters3[i].SetActive(true);
				string[] moneyArr = StringUtils.Number2Text(chaptersMoneyValue[i + 1] * currentMultiplier);
				chaptersMoney3[i].text = "<sprite index=" + (i + 1) + ">  " + moneyArr[0] + " <size=26>" + moneyArr[1] + "</size>";
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Each frame the pay image is shown only while the player has at least cashCost cash.
		if (cashPayImg != null)
		{
			var imgColor = cashPayImg.color;
			CPlayerData pData = CPlayerController.instance.PlayerData;
			if (pData.Cash >= cashCost)
			{
				imgColor.a = 1;
				
			}
			else
			{
				imgColor.a = 0;
			}
			cashPayImg.color = imgColor;
		}
	}

	public void CollectAndCloseClicked()
	{
		CPlayerData pData = CPlayerController.instance.PlayerData;
		pData.CollectMoneyAllChapters(currentMultiplier,true);
		CPlayerController.instance.EnableAutoCollect = true;
		// Recalculates chapters 1 through TOTAL_CHAPTER - 1 after the collection.
		for (int i = 1; i < CPlayerData.TOTAL_CHAPTER; i++)
		{
			pData.RecalculateChapterInfo(i);
		}
		
		Close();
	}

	public void OnScreen1WatchAdsClicked()
	{
		CAdsManager.AdsShowCompleteHandler handler = (isComplete) =>
		{
			if (isComplete)
			{
				Debug.Log("Ads is watched completely!");
				List<int> adsBuff = SystemController.instance.ConfigManager.MiscConst.GetIntValues("Offline_Ads_Multiplier");
				// Default multiplier when Offline_Ads_Multiplier is missing or empty.
				int adsMulti = 2;
				if (adsBuff != null && adsBuff.Count > 0)
				{
					adsMulti = adsBuff[0];
				}

				currentMultiplier *= adsMulti;
				screenObjects[1].SetActive(true);

				CPlayerData pData = CPlayerController.instance.PlayerData;
				GALog.GAWatchADForDoubleOfflineCoin(pData.CheckADDoubleOfflinecoin());
				Screen2Start();
			}
			else
			{
				Debug.Log("Ads is watched NOT completely!");
				// An unfinished ad collects at the current multiplier and closes without a boost.
				CollectAndCloseClicked();
				
			}
		};

		if (CAdsManager.instance.IsAdsAvailable())
		{
			// Screen 1 is hidden before the ad plays; the handler then opens screen 2 or closes
			// the popup.
			screenObjects[0].SetActive(false);
			CAdsManager.instance.ShowVideoAds(handler);
		}
		else
		{
			CollectAndCloseClicked();
		}
	}

	public void SetChapterMoneyCanCollect(int chapId, BigInteger value)
	{
		if (chaptersMoneyValue.ContainsKey(chapId))
		{
			chaptersMoneyValue[chapId] = value;
		}
		else
		{
			chaptersMoneyValue.Add(chapId,value);
		}
	}

	public void OnScreen2CashPayClicked()
	{
		CPlayerData pData = CPlayerController.instance.PlayerData;
		if (cashCost <= pData.Cash)
		{
			// The payment is saved at once and the top menu refreshed before the multiplier grows
			// and screen 3 opens.
			pData.Cash -= (uint) cashCost;
			CPlayerController.instance.Save(true);
			CCanvas.instance.topMenu.UpdateDisplayInfo(pData, false);
			
			this.currentMultiplier *= cashMultiplier;

			screenObjects[1].SetActive(false);
			screenObjects[2].SetActive(true);
			Screen3Start();
		}
		else
		{
			// With too little cash the debug settings popup is opened instead.
			CCanvas.instance.debugSetting.InitData();
			CCanvas.instance.debugSetting.SetActive(true);
		}
	}

	public override void SetActive(bool v)
	{
		base.SetActive(v);
		// Hiding starts the tutorial only when no rating prompt appears; showing hides the
		// tutorial popup.
		if (!v)
		{
			if (!CCanvas.instance.CheckRatingAppear())
			{
				CCanvas.instance.popupTutorial.StartTutorial();
			}

		}
		else
		{
			CCanvas.instance.popupTutorial.gameObject.SetActive(false);
		}
	}
}
