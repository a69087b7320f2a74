/*
 * Top bar of a chapter canvas. It shows the player name, the chapter money, the cash, a pulsing
 * info icon, and a free-reward button once an ad is available and either cooldown has passed.
 * UpdateDisplayInfo sets a new money target and a step of one tenth of the difference, and Update
 * moves the shown value toward the target each frame. The post button cycles through pack sizes
 * from config and calls the handlers registered per generator id. AdsClicked opens the reward
 * popup when it is due, and otherwise the boost popup.
 */
using System;
using System.Collections.Generic;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;

public class CTopMenu : MonoBehaviour {
    public delegate void NumPostChangedHandler(int currentNumPost);

    public CCanvas canvasParent;
    public Text catName;
    public Image heartIcon;
    public Text heartValue;
    public Text heartType;
    public Text cashValue;
    public Button numPost;
    public Image infoIcon;
    public GameObject changeNameObj;
    public InputField changeNameField;
    public Button freeRewardButton;
    private int currentNumPostBuy = 1;
    private Vector3 startInfoScale;
    private Vector3 newInfoScale;
    /// <summary>
    /// One handler per generator id; registering again replaces it.
    /// </summary>
    private Dictionary<int, NumPostChangedHandler> listPostChangedHandlers = new Dictionary<int, NumPostChangedHandler>();
    private BigInteger curMoneyValue = 0;
    private BigInteger nextMoneyValue = 0;
    private BigInteger deltaMoneyValue = 0;

    public int CurrentNumPostBuy{
		get {
			return this.currentNumPostBuy;
		}
	}
	
	// Use this for initialization
	void Start () {
		
        // Baseline taken before LateUpdate starts scaling the icon.
        startInfoScale = infoIcon.transform.localScale;

		CPlayerData playerData = CPlayerController.instance.PlayerData;
		this.UpdateDisplayInfo (playerData, true);
	}
	
	// Update is called once per frame
	void Update () {
        UpdateMoneyValue();	
	}

    void LateUpdate()
    {
        if (infoIcon.gameObject.activeInHierarchy)
        {
            newInfoScale = startInfoScale;
            // Scale swings ±0.15 around the start scale, with a period of about 1.57 seconds (2π /
            // 4).
            float scaleValue = Mathf.Sin(Time.time * 4) * 0.15f;
            newInfoScale.y += scaleValue;
            newInfoScale.x += scaleValue;
            infoIcon.transform.localScale = newInfoScale;
        }

        // Until the tutorial passes this step, the button keeps whatever state it had.
        if(CCanvas.instance.popupTutorial.curStep > StepTutorial.ShowClickCloseButton)
        {
            DateTime curDate = DateTime.Now;
            bool buttonAvailable = CAdsManager.instance.IsAdsAvailable();
            // Either an elapsed reward cooldown or an elapsed boost cooldown is enough.
            buttonAvailable = buttonAvailable && (CPlayerController.instance.PlayerData.nextAdsReward < curDate || CPlayerController.instance.PlayerData.nextAdsBoost < curDate);
            freeRewardButton.gameObject.SetActive(buttonAvailable);
        }
    }

    public void UpdateDisplayInfo(CPlayerData playerData, bool immediate = false)
    {

        if (playerData == null)
        {
            return;
        }
        catName.text = playerData.Name;
        // The money shown is that of this canvas's chapter.
        this.nextMoneyValue = playerData.GetMoney(this.canvasParent.chapterId);
        if (immediate)
        {
            this.curMoneyValue = this.nextMoneyValue;
            this.deltaMoneyValue = 0;
            string[] arrMoney = StringUtils.Number2Text(this.curMoneyValue);
            heartValue.text = arrMoney[0];
            heartType.text = arrMoney[1];
        }
        else
        {
            // BigInteger division truncates. A gap of 25 gives a step of 2, and a gap of 5 gives
            // 0, which the next check turns into 1.
            this.deltaMoneyValue = (this.nextMoneyValue - this.curMoneyValue) / 10;
            if (this.nextMoneyValue > this.curMoneyValue && this.deltaMoneyValue <= 0)
            {
                this.deltaMoneyValue = 1;
            }
            // Same for decreases: -5 / 10 gives 0, which becomes -1.
            if (this.nextMoneyValue < this.curMoneyValue && this.deltaMoneyValue >= 0)
            {
                this.deltaMoneyValue = -1;
            }
        }

		cashValue.text = playerData.Cash.ToString();

    }


    private void UpdateMoneyValue()
    {
        if (this.deltaMoneyValue != 0)
        {
            this.curMoneyValue += this.deltaMoneyValue;
            // Clamps an overshoot. Going from 0 to 25 by 2, the 13th step reaches 26 and is set to
            // 25.
            if ((this.deltaMoneyValue > 0 && this.curMoneyValue >= this.nextMoneyValue) || (this.deltaMoneyValue < 0 && this.curMoneyValue <= this.nextMoneyValue))
            {
                this.curMoneyValue = this.nextMoneyValue;
                this.deltaMoneyValue = 0;
            }
            string[] arrMoney = StringUtils.Number2Text(this.curMoneyValue);
            heartValue.text = arrMoney[0];
            heartType.text = arrMoney[1];
        }
    }

    public void PostMaxClicked(){
        CSoundManager.instance.PlayButtonEffect(CSoundManager.SoundButtonType.BuyBunch);
		ConfigurationManager configManager = SystemController.instance.ConfigManager;
		bool isIndexChanged = false;
		List<int> listPack = configManager.MiscConst.GetIntValues ("Num_Generator_Packs");
		for (int i = 0; i < listPack.Count; i++) {
			// Advances to the next pack size in the config list and wraps from the last to the
			// first. If the current value is not in the list, nothing changes.
			if (listPack [i] == currentNumPostBuy) {
				if ((i + 1) == listPack.Count) {
					currentNumPostBuy = listPack[0];
				} else {
					currentNumPostBuy = listPack[i+1];
				}
				isIndexChanged = true;
				break;
			}
		}

		if (isIndexChanged) {
			if (numPost != null) {
				string displayNum = "Post Max";
				// Zero or a negative pack size shows as "Post Max".
				if (currentNumPostBuy > 0) {
					displayNum = "Post " + currentNumPostBuy;
				}
				numPost.GetComponentInChildren<Text> ().text = displayNum;
				// Handlers are notified only when the button exists.
				foreach(NumPostChangedHandler numPostHandler in this.listPostChangedHandlers.Values){
					numPostHandler (currentNumPostBuy);
				}
			}
		}
    }

    public void AdsClicked()
    {
        DateTime now = DateTime.Now;
        if (CPlayerController.instance.PlayerData.nextAdsReward < now)
        {
            CAdsRewardInfo adsReward = CAdsRewardInfo.GetNextItem();
            CCanvas.instance.popupAdsReward.SetActive(true);
            CCanvas.instance.popupAdsReward.SetData(adsReward);

            // The next reward opens after the reward's duration in hours.
            CPlayerController.instance.PlayerData.nextAdsReward = now.AddHours(adsReward.duration);
        }
        else if(CPlayerController.instance.PlayerData.nextAdsBoost < now)
        {
            // Picks a boost id only when none is set, so an existing boost id is kept.
            AdsGetNextBoost();
            CAdsBoostInfo adsBoost = CAdsBoostInfo.GetItemByID(CPlayerController.instance.PlayerData.curAdsBoostID);
            CCanvas.instance.popupAdsBoost.SetActive(true);
            CCanvas.instance.popupAdsBoost.SetData(adsBoost);
        }

    }

    private void AdsGetNextBoost()
    {
        if (CPlayerController.instance.PlayerData.curAdsBoostID <= 0)
        {
            CPlayerController.instance.PlayerData.curAdsBoostID = CAdsBoostInfo.GetNextItem().id;
        }
    }

    public void RegisterPostChangedHandler(int genId, NumPostChangedHandler callback){
        if (this.listPostChangedHandlers.ContainsKey(genId))
        {
            this.listPostChangedHandlers[genId] = callback;
        }
        else
        {
            this.listPostChangedHandlers.Add(genId, callback);
        }

	}

	public void UnregisterPostChangedHandler(int genId){
        if (this.listPostChangedHandlers.ContainsKey(genId)){
            this.listPostChangedHandlers.Remove(genId);
		}
	}
}
