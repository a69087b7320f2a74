/*
 * Confirms a chapter reset and performs it, optionally after a rewarded video that raises the
 * payout. SetChapter must run before the popup is shown, because SetActive(true) fills the title
 * and description from chapterId at once. Both button paths end in DoReset, which reads the claim
 * value from the chapter's accumulated money, adds the ad bonus held in currentBuffPercent, resets
 * the chapter and closes this popup and the reset main screen.
 */
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class CUiResetPopupWithAds :CPopup
{
	private int chapterId;
	public Text title;
	public Text desc;

	/// <summary>
	/// Bonus percentage applied in DoReset; 1 means no bonus, and only a completed ad raises it.
	/// </summary>
	private int currentBuffPercent = 1;
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public void SetChapter(int chapId)
	{
		chapterId = chapId;
	}

	public override void SetActive(bool v)
	{
		base.SetActive(v);
		if (v)
		{
			InitItems();
		}
	}

	public void InitItems()
	{
		ConfigurationManager config = SystemController.instance.ConfigManager;
		TextManager textMan = config.GetTextManager();

		CPlayerData pData = CPlayerController.instance.PlayerData;
		// Reset each time the popup opens so a bonus from an earlier ad does not carry into the
		// next reset.
		currentBuffPercent = 1;
		
		string contentStr = textMan.GetTextString("TXT_RESET_TITLE_2",TextManager.Lang.MAX).Replace("[Currency_Name_2]",textMan.GetTextString("TXT_CURRENCY_NAME_"+(chapterId+1),TextManager.Lang.MAX));
		title.text = contentStr;
		
		
		contentStr = textMan.GetTextString("TXT_RESET_10",TextManager.Lang.MAX);
		contentStr = contentStr.Replace("[Currency_Name_2]",textMan.GetTextString("TXT_CURRENCY_NAME_"+(chapterId+1),TextManager.Lang.MAX));
		contentStr = contentStr.Replace("[Currency_Name_1]",textMan.GetTextString("TXT_CURRENCY_NAME_"+(chapterId),TextManager.Lang.MAX));
		
		int buffValue = 20;

		List<int> adsBuff = SystemController.instance.ConfigManager.MiscConst.GetIntValues("Reset_Ads_Percent");
		if (adsBuff != null && adsBuff.Count > 0)
		{
			buffValue = adsBuff[0];
		}
		// The percentage shown falls back to 20 when Reset_Ads_Percent is missing or empty, the
		// same default the ad handler uses.
		contentStr = contentStr.Replace("[Ads_Buff]", buffValue + "");
		desc.text = contentStr;
	}

	public void OnCloseButtonClicked()
	{
		SetActive(false);
	}

	public void OnNoButtonClicked()
	{
		DoReset();
	}

	public void OnWatchAdsClicked()
	{

		CAdsManager.AdsShowCompleteHandler handler = (isComplete) =>
		{
			if (isComplete)
			{
				Debug.Log("Ads is watched completely!");
				List<int> adsBuff = SystemController.instance.ConfigManager.MiscConst.GetIntValues("Reset_Ads_Percent");
				if (adsBuff != null && adsBuff.Count > 0)
				{
					// Starting from 1, a configured value of 20 makes this 20, which DoReset reads
					// as a 20 percent bonus.
					currentBuffPercent *= adsBuff[0];
				}
				else
				{
					currentBuffPercent *= 20;
				}
			}
			else
			{
				Debug.Log("Ads is watched NOT completely!");
				
			}
			DoReset();
		};

		if (CAdsManager.instance.IsAdsAvailable())
		{
			CAdsManager.instance.ShowVideoAds(handler);
		}
		else
		{
			DoReset();
		}
	}

	private void DoReset()
	{
		ConfigurationManager config = SystemController.instance.ConfigManager;
		CPlayerData pData = CPlayerController.instance.PlayerData;
		BigInteger resetValue = config.MiscConst.GetClaimResetValue(chapterId, pData.GetAccumMoney(chapterId));
		// Values of 1 or less add nothing. Example: resetValue 500 with 20 gives 500 + 500 * 20 /
		// 100 = 600; the integer division drops any fraction.
		if (currentBuffPercent > 1)
		{
			resetValue += (resetValue * currentBuffPercent) / 100;
		}
		
		CPlayerController.instance.DoResetChapter(chapterId, resetValue);
		CCanvas.instance.resetMainScreen.SetActive(false);
		
		SetActive(false);
	}
}
