/*
 * Confirmation popup for resetting a chapter; SetChapter must be called before SetActive(true).
 * InitItems builds the title and description with the claim value, that value times the cash
 * multiplier, and the cash price. Reset hands over to the popup with ads. Paying with cash deducts
 * the cash, saves, sets the buff to the multiplier times 100 percent, and then DoReset scales the
 * claim and calls DoResetChapter.
 */
using System.Collections.Generic;
using ScottGarland;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CUiResetPopup : CPopup {
	private int chapterId;
	public Text title;
	public TextMeshProUGUI desc;
	public TextMeshProUGUI cashNum;
	private int cashCost = 20;
	private int cashMultiplier = 10;
	private int currentBuffPercent = 1;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public override void SetActive(bool v)
    {
        base.SetActive(v);
        if (v)
        {
			InitItems ();
		}
	}

	public void InitItems(){
		ConfigurationManager configManager = SystemController.instance.ConfigManager;
		TextManager textManager = configManager.GetTextManager ();
		string sTitle = textManager.GetTextString ("TXT_RESET_TITLE", TextManager.Lang.MAX).Replace("[Currency_Name_2]",textManager.GetTextString ("TXT_CURRENCY_NAME_" + (chapterId+1), TextManager.Lang.MAX) );
		title.text = sTitle;

		string sDesc = textManager.GetTextString ("TXT_RESET_7", TextManager.Lang.MAX);
		sDesc = sDesc.Replace("[chapter_id]", (chapterId+1)+"");

		CPlayerData playerData = CPlayerController.instance.PlayerData;

        // "Reset_Cash" gives the multiplier first and the cost second. With fewer than two
        // entries, the defaults 10 and 20 stay.
        List<int> listCashValue = configManager.MiscConst.GetIntValues("Reset_Cash");
        if(listCashValue != null && listCashValue.Count > 1)
        {
            cashMultiplier = listCashValue[0];
            cashCost = listCashValue[1];
        }

        if (playerData.GetChapter (chapterId) != null) {
			BigInteger resetValue = configManager.MiscConst.GetClaimResetValue (chapterId, playerData.GetAccumMoney (chapterId));
			string[] arrMoney = StringUtils.Number2Text (resetValue);
			sDesc = sDesc.Replace ("[claim_value]", arrMoney [0] + " " + arrMoney [1]);

            //also cash
            resetValue = resetValue * cashMultiplier;
            arrMoney = StringUtils.Number2Text(resetValue);
            sDesc = sDesc.Replace("[claim_by_cash]", arrMoney[0] + " " + arrMoney[1]);
        }else {
			sDesc = sDesc.Replace ("[claim_value]", "0").Replace("[claim_by_cash]","0");
		}

		sDesc = sDesc.Replace("[chapter_name]",textManager.GetTextString ("TXT_CHAPTER_NAME_" + chapterId, TextManager.Lang.MAX) );

		desc.text = sDesc;

        cashNum.text = "<sprite index=0> " + cashCost + "\n" + textManager.GetTextString("TXT_RESET_9", TextManager.Lang.MAX);
    }

	public void SetChapter(int chapId){
		chapterId = chapId;
	}

	public void OnCloseButtonClicked(){
		this.SetActive (false);
	}

	public void OnResetClicked(){
		// The chapter is set before activation, since activating builds the texts from it.
		CCanvas.instance.resetPopupWithAds.SetChapter(chapterId);
		this.SetActive(false);
		CCanvas.instance.resetPopupWithAds.SetActive(true);
	}

	public void OnCashPayClicked(){
		CPlayerData playerData = CPlayerController.instance.PlayerData;
		// Without enough cash, the debug settings panel opens instead.
		if (this.cashCost <= playerData.Cash) {
			playerData.Cash -= (uint)this.cashCost;
			CPlayerController.instance.Save (true);
			// A multiplier of 10 gives 1000 percent.
			currentBuffPercent = cashMultiplier*100;
			this.DoReset ();
		} else {
			CCanvas.instance.debugSetting.InitData ();
			CCanvas.instance.debugSetting.SetActive (true);
		}
	}

	private void DoReset(){
		
		ConfigurationManager configManager = SystemController.instance.ConfigManager;
		//cal received value
		CPlayerData playerData = CPlayerController.instance.PlayerData;
		BigInteger resettedValue = configManager.MiscConst.GetClaimResetValue (chapterId, playerData.GetAccumMoney (chapterId));
        // At the default of 1 the claim is not scaled. A claim of 37 at 1000 gives 37000 / 100 =
        // 370, and multiplying first keeps the integer division exact.
        if (currentBuffPercent > 1)
        {
            resettedValue *= currentBuffPercent;
            resettedValue /= 100;
        }
		
		CPlayerController.instance.DoResetChapter(chapterId, resettedValue);
		CCanvas.instance.resetMainScreen.SetActive (false);
        this.SetActive(false);
	}
}
