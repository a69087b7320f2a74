/*
 * Debug popup that shows each chapter's currency and play time every frame, and lets a tester
 * change player data from typed input. Button handlers read the Text fields and change CPlayerData
 * or the CGDSetting held by CPlayerController. They then save through CPlayerController and
 * refresh the top menu or chapter views through CCanvas. The play-time display is built from the
 * chapterStartTime slots, so resetting or skipping moves those timestamps and the next Update
 * shows the change. Money amounts are a typed number times a typed power of ten.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using ScottGarland;

public class CDebugSetting : CPopup {
	
	public TextMeshProUGUI currentCash;
	/// <summary>
	/// Signed integer typed by the tester; AddCashClicked adds it when positive and subtracts its
	/// magnitude otherwise.
	/// </summary>
	public Text cashNum;
	/// <summary>
	/// Duration in h:m:s, m:s or s form, parsed by SkiptimeAllGens.
	/// </summary>
	public Text skipTimeAllGens; 

	public TextMeshProUGUI playTime;

	/// <summary>
	/// Only one of checkGD and noCheckGD is active at a time, mirroring GdSetting.IsEnable on each
	/// frame.
	/// </summary>
	public GameObject checkGD;
	public GameObject noCheckGD;

	public TextMeshProUGUI currentLove;
	/// <summary>
	/// Mantissa for chapter 1 money; lovePower holds the power-of-ten exponent it is scaled by.
	/// </summary>
	public Text loveNum;
	public Text lovePower;
	
	public TextMeshProUGUI currentFurllower;
	/// <summary>
	/// Mantissa and exponent for chapter 2 money, used like loveNum and lovePower.
	/// </summary>
	public Text furllowerNum;
	public Text furllowerPower;
	public Dropdown skipC2GenId;
	
	public TextMeshProUGUI currentPower;
	/// <summary>
	/// Mantissa and exponent for chapter 3 money.
	/// </summary>
	public Text powerNum;
	public Text powerPower;
	
	/// <summary>
	/// Mantissa and exponent for chapter 4 money.
	/// </summary>
	public Text happinessNum;
	public Text happinessPower;
	public Dropdown skipC4GenId;

	public CDebugSetting() {
	}

	// Use this for initialization
	void Start() {
		
	}
	/// <summary>
	/// Runs every frame, so the currency labels and play time are rebuilt from live player data
	/// even when nothing changed; chapters not yet opened show 0.
	/// </summary>
	void Update() {

		CPlayerData playerData = CPlayerController.instance.PlayerData;
		
		currentCash.text = "<sprite index=0>  " + playerData.Cash + "  +";

		if(playerData.GetChapter(1) != null) {
			// Number2Text splits the big number into two display parts, shown here separated by a
			// space.
			string[] arrMoney = StringUtils.Number2Text(playerData.GetChapter(1).Money);
			currentLove.text = "Current:  <sprite index=1>  " + arrMoney[0] + " " + arrMoney[1];
		} else {
			currentLove.text = "Current:  <sprite index=1>  0";
		}

		
		if(playerData.GetChapter(2) != null) {
			string[] arrMoney = StringUtils.Number2Text(playerData.GetChapter(2).Money);
			currentFurllower.text = "Current:  <sprite index=2>  " + arrMoney[0] + " " + arrMoney[1];
		} else {
			currentFurllower.text = "Current:  <sprite index=2>  0";
		}
		
		
		if(playerData.GetChapter(3) != null) {
			string[] arrMoney = StringUtils.Number2Text(playerData.GetChapter(3).Money);
			currentPower.text = "Current:  <sprite index=3>  " + arrMoney[0] + " " + arrMoney[1];
		} else {
			currentPower.text = "Current:  <sprite index=3>  0";
		}
		
		UpdateTimePlayed();
	}

	public override void SetActive(bool v) {
		base.SetActive(v);
		if(v) {
			InitData();
		}
	}
	
	public void InitData() {
	}
	
	
	/// <summary>
	/// Builds the overall play time from chapterStartTime[0] plus one entry per opened chapter,
	/// then mirrors GdSetting.IsEnable onto the check icons.
	/// </summary>
	public void UpdateTimePlayed() {
		CGDSetting gdSetting = CPlayerController.instance.GdSetting;
		
		DateTime currDateTime = DateTime.Now;
		TimeSpan runningTime = currDateTime.Subtract(gdSetting.chapterStartTime[0]);
		// TotalHours keeps the hours from wrapping at a day: 90061 seconds gives 25:01:01.
		string result = "Time played:   " + String.Format("{0:00}:{1:00}:{2:00}", (int)runningTime.TotalHours, runningTime.Minutes, runningTime.Seconds) + "\n";
		
		CPlayerData playerData = CPlayerController.instance.PlayerData;
		// Chapter i uses sprite index i and start-time slot i; odd chapters are followed by tabs
		// and even ones by a newline, so chapters 1 and 2 share a row, then 3 and 4.
		for(int i = 1; i < CPlayerData.TOTAL_CHAPTER; i++) {
			if(playerData.GetChapter(i) != null) {
				runningTime = currDateTime.Subtract(gdSetting.chapterStartTime[i]);
				result +=  "<sprite index=" + i + ">  " + String.Format("{0:00}:{1:00}:{2:00}", (int)runningTime.TotalHours, runningTime.Minutes, runningTime.Seconds);		
				result +=  (i%2 == 1)? "\t\t":"\n";		
			}
		}
		
		playTime.text = result;
		
		
		checkGD.SetActive(gdSetting.IsEnable);
		noCheckGD.SetActive(!gdSetting.IsEnable);
	}
	
	static CAdsManager.AdsShowCompleteHandler bc;
	
	/// <summary>
	/// Shows a video ad; the completion callback only logs whether it was watched to the end.
	/// </summary>
	public void AdsClicked() {
		CAdsManager.AdsShowCompleteHandler adsCompleteHandler = delegate (bool isComplete) {
			if (isComplete) {
				Debug.Log("Ads is watched completely!");

			}
			else {
				Debug.Log("Ads is watched NOT completely!");
			}
		};		
		

		CAdsManager.instance.ShowVideoAds(adsCompleteHandler);
	}
	
	/// <summary>
	/// id 0 resets all player data and restarts start-time slots 0 through 4; any other id calls
	/// OpenChapter for that chapter and restarts only its slot.
	/// </summary>
	public void ResetDataClicked(int id) {
		CSoundManager.instance.PlayButtonEffect(CSoundManager.SoundButtonType.ResetChapter);
		if(id == 0) {
			CPlayerController.instance.InitData();

			for(int i = 0; i < 5; i++) {
				CPlayerController.instance.GdSetting.chapterStartTime[i] = DateTime.Now;
			}
		} else {	
			CPlayerController.instance.PlayerData.OpenChapter(id);
			CPlayerController.instance.GdSetting.chapterStartTime[id] = DateTime.Now;
		}

		// Player data and GD settings are both saved before the views refresh, because the reset
		// changes both.
		CPlayerController.instance.Save(true);
		CPlayerController.instance.SaveGDSetting();
		
		CCanvas.instance.topMenu.UpdateDisplayInfo(CPlayerController.instance.PlayerData);
		CCanvas.instance.ReloadChapterInfo(CPlayerController.CHAPTER.LOVE);
	}
	
	/// <summary>
	/// Writes the config file, then copies Application.persistentDataPath to the system clipboard
	/// through a throwaway TextEditor so the path can be pasted elsewhere.
	/// </summary>
	public void SaveConfigClicked() {
		SystemController.instance.ConfigManager.SaveConfigFile();
		
	    // copy config file path
		TextEditor te = new TextEditor();
	    te.text = Application.persistentDataPath;
	    te.SelectAll();
	    te.Copy ();
	}
	
	/// <summary>
	/// An empty field gives 0, which takes the else branch and subtracts nothing; non-numeric text
	/// makes Convert.ToInt32 throw before any change.
	/// </summary>
	public void AddCashClicked() {
		CPlayerData playerData = CPlayerController.instance.PlayerData;
		int sCash = 0;
		if(!string.IsNullOrEmpty(cashNum.text.Trim())) {
			sCash = Convert.ToInt32(cashNum.text.Trim());
		}
		
		if(sCash > 0) {
				// Cash is unsigned, so a negative input is negated before the cast: -50 becomes
				// 50, which is then subtracted.
				playerData.Cash += (uint)sCash;
		} else {
			playerData.Cash -= (uint)-sCash;
		}
		CCanvas.instance.topMenu.UpdateDisplayInfo(playerData);
	}
	
	public void OnButtonCloseClicked() {
		this.SetActive(false);
	}
	

	/// <summary>
	/// Every generator's NextCollectTime and every chapter start time move earlier by the typed
	/// duration, so pending collections come due sooner and the shown play time grows.
	/// </summary>
	public void SkiptimeAllGens() {
		# region Skip all generators
		// Parts are read from the left: "1:30" is 1 minute 30 seconds, "2:0:0" is 2 hours and "45"
		// is 45 seconds; parts past the third are ignored, and empty or non-numeric parts throw
		// from Convert.ToInt32.
		string[] arrSkipTime = skipTimeAllGens.text.Split(':');
		if(arrSkipTime.Length > 0) {
			TimeSpan skipDuration;
			if(arrSkipTime.Length >= 3) {
				skipDuration = new TimeSpan(Convert.ToInt32(arrSkipTime[0]), Convert.ToInt32(arrSkipTime[1]), Convert.ToInt32(arrSkipTime[2]));
			}  else if(arrSkipTime.Length > 1){
				skipDuration =  new TimeSpan(0, Convert.ToInt32(arrSkipTime[0]), Convert.ToInt32(arrSkipTime[1]));
			} else {
				skipDuration =  new TimeSpan(0, 0, Convert.ToInt32(arrSkipTime[0]));
			}

			// Slot 0 holds the overall start time used by the Time played line.
			DateTime tmpTime = CPlayerController.instance.GdSetting.chapterStartTime[0];
			CPlayerController.instance.GdSetting.chapterStartTime[0] = tmpTime.Subtract(skipDuration);

			// Skip time on chapter
			for(int i = 1; i < CPlayerData.TOTAL_CHAPTER; i++) {
				CPlayerChapter chapter = CPlayerController.instance.PlayerData.GetChapter(i);
				// Unopened chapters are skipped, so their generators and start times stay
				// unchanged.
				if(chapter == null) continue;

				foreach(KeyValuePair<int, CPlayerGenerator> gen in chapter.Generators) {
					gen.Value.NextCollectTime = gen.Value.NextCollectTime.Subtract(skipDuration);
				}

				tmpTime = CPlayerController.instance.GdSetting.chapterStartTime[i];
				CPlayerController.instance.GdSetting.chapterStartTime[i] = tmpTime.Subtract(skipDuration);
			}
			
			CPlayerController.instance.Save(true);
			CPlayerController.instance.SaveGDSetting();
		}
		#endregion;
	}
	
	/// <summary>
	/// Toggles the GD flag, saves it and refreshes the best-generator markers; the check icons
	/// follow on the next Update.
	/// </summary>
	public void CheckGDClicked() {
		CPlayerController.instance.GdSetting.IsEnable = !CPlayerController.instance.GdSetting.IsEnable;
		
		CPlayerController.instance.SaveGDSetting();
		
		CCanvas.instance.UpdateBestGeneratorStatus();
	}
	
	/// <summary>
	/// Adds the typed number times 10 to the typed power to chapter 1 money, but only when chapter
	/// 1 is already open; 5 and 3 add 5000, and two empty fields add 1 times 10^0, which is 1.
	/// </summary>
	public void LoveMoneyClicked() {
		Debug.Log("CDebugSetting -- LoveMoneyClicked");
		CSoundManager.instance.PlayButtonEffect(CSoundManager.SoundButtonType.BuyBunch);
		
		BigInteger sCash = 1;
		
		if(!string.IsNullOrEmpty(loveNum.text.Trim())) {
			sCash = new BigInteger(loveNum.text.Trim());
		}
		
		int sPow = 0;
		if(!string.IsNullOrEmpty(lovePower.text.Trim())) {
			sPow = Convert.ToInt32(lovePower.text.Trim());
		}
		
		CPlayerData playerData = CPlayerController.instance.PlayerData;
		// A mantissa of 0 skips both the change and the save.
		if(sCash != 0 && playerData.GetChapter(1) != null) {
			BigInteger weigh = 10;
			weigh = weigh.Pow(sPow);
			
			playerData.GetChapter(1).Money += sCash*weigh;
		
			CPlayerController.instance.Save(true);
		
			CCanvas.instance.topMenu.UpdateDisplayInfo(playerData);
		}
	}
	
	/// <summary>
	/// Same scaling as LoveMoneyClicked for chapter 2, but a missing chapter is opened first
	/// instead of being skipped.
	/// </summary>
	public void FurllowerMoneyClicked() {
		Debug.Log("CDebugSetting -- FurllowerMoneyClicked");
		CSoundManager.instance.PlayButtonEffect(CSoundManager.SoundButtonType.BuyBunch);
		
		BigInteger sCash = 1;
		
		if(!string.IsNullOrEmpty(furllowerNum.text.Trim())) {
			sCash = new BigInteger(furllowerNum.text.Trim());
		}
		
		int sPow = 0;
		if(!string.IsNullOrEmpty(furllowerPower.text.Trim())) {
			sPow = Convert.ToInt32(furllowerPower.text.Trim());
		}
		
		CPlayerData playerData = CPlayerController.instance.PlayerData;
		if(sCash != 0) {
			if(playerData.GetChapter(2) == null) {
				playerData.OpenChapter(2);
			}

			BigInteger weigh = 10;
			weigh = weigh.Pow(sPow);

			playerData.GetChapter(2).Money += sCash*weigh;
		
			CPlayerController.instance.Save(true);
			CCanvas.instance.topMenu.UpdateDisplayInfo(playerData);
		}
	}
	
	/// <summary>
	/// Chapter 3 counterpart of FurllowerMoneyClicked, which also opens the chapter when it is
	/// absent.
	/// </summary>
	public void PowerMoneyClicked() {
		Debug.Log("CDebugSetting -- PowerMoneyClicked");
		CSoundManager.instance.PlayButtonEffect(CSoundManager.SoundButtonType.BuyBunch);
		
		//find the weighting
		BigInteger sCash = 1;

		if(!string.IsNullOrEmpty(powerNum.text.Trim())) {
			sCash = new BigInteger(powerNum.text.Trim());
		}
		
		int sPow = 0;
		if(!string.IsNullOrEmpty(powerPower.text.Trim())) {
			sPow = Convert.ToInt32(powerPower.text.Trim());
		}

		CPlayerData playerData = CPlayerController.instance.PlayerData;
		if(sCash != 0) {
			if(playerData.GetChapter(3) == null) {
				playerData.OpenChapter(3);
			}
			
			BigInteger weigh = 10;
			weigh = weigh.Pow(sPow);
			
			playerData.GetChapter(3).Money += sCash*weigh;
		
			CPlayerController.instance.Save(true);
			CCanvas.instance.topMenu.UpdateDisplayInfo(playerData);
		}
	}

	/// <summary>
	/// Chapter 4 counterpart of LoveMoneyClicked: nothing changes when chapter 4 is not open.
	/// </summary>
	public void HappinessMoneyClicked() {
		Debug.Log("CDebugSetting -- HappinessMoneyClicked");
		CSoundManager.instance.PlayButtonEffect(CSoundManager.SoundButtonType.BuyBunch);

		BigInteger sCash = 1;
		
		if(!string.IsNullOrEmpty(happinessNum.text.Trim())) {
			sCash = new BigInteger(happinessNum.text.Trim());
		}
		
		int sPow = 0;
		if(!string.IsNullOrEmpty(happinessPower.text.Trim())) {
			sPow = Convert.ToInt32(happinessPower.text.Trim());
		}
		
		CPlayerData playerData = CPlayerController.instance.PlayerData;
		if(sCash != 0 && playerData.GetChapter(4) != null) {
			BigInteger weigh = 10;
			weigh = weigh.Pow(sPow);
				
			playerData.GetChapter(4).Money += sCash*weigh;
		
			CPlayerController.instance.Save(true);
			CCanvas.instance.topMenu.UpdateDisplayInfo(playerData);
		}
	}

	/// <summary>
	/// Both cheats pass straight to CPlayerData, with no save or UI refresh in this class.
	/// </summary>
	public void CheatNextDay()
    {
        CPlayerController.instance.PlayerData.CheatNewDay();
    }
    public void CheatSkipDay()
    {
        CPlayerController.instance.PlayerData.CheatSkipDay();
    }
}
