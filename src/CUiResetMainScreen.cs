/*
 * Reset screen for one chapter. SetChapterId must come before SetActive(true), which refills
 * everything through InitData. It fills localized texts by replacing placeholders with the current
 * and next currency names, the chapter id, the threshold and the money earned. It also shows the
 * next-chapter currency held, the buff percent and the claimable amount. The reset button goes
 * transparent when nothing can be claimed. Otherwise OnResetClicked passes the chapter to the
 * reset popup and hides this screen.
 */
using System;
using ScottGarland;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CUiResetMainScreen : CMenu {
    public Text title;
    public TextMeshProUGUI descriptionTop;

    public Text curC2Text;
    public Text curC2Scale;
    
    public Text C2EffectText;

    public Text receivedC2Text;
    public Text receivedC2Scale;

    public Button btnReset;

    //for free game version
    public TextMeshProUGUI curC2Num;
    public TextMeshProUGUI C2Percent;
    public TextMeshProUGUI receivedC2Num;

    private int chapterId;
    private BigInteger claimValue = 0;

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
            InitData();
        }
    }

    private void InitData()
    {
        ConfigurationManager configManager = SystemController.instance.ConfigManager;
        TextManager textManager = configManager.GetTextManager();

        CPlayerData cPlayerData = CPlayerController.instance.PlayerData;
        // Can be null, and the display below falls back to 0.
        CPlayerChapter cNextChapter = cPlayerData.GetChapter(chapterId + 1);

        title.text = textManager.GetTextString("TXT_CURRENCY_NAME_" + (chapterId + 1), TextManager.Lang.MAX).ToUpper();
        string sDesc1 = textManager.GetTextString("TXT_RESET_1", TextManager.Lang.MAX);
        string sCurrCur = textManager.GetTextString("TXT_CURRENCY_NAME_" + chapterId, TextManager.Lang.MAX);
        string sNextCur = textManager.GetTextString("TXT_CURRENCY_NAME_" + (chapterId + 1), TextManager.Lang.MAX);
        sDesc1 = sDesc1.Replace("[Currency_Name_2]", sNextCur);
        sDesc1 = sDesc1.Replace("[Currency_Name_1]", sCurrCur);
        sDesc1 = sDesc1.Replace("[chapter_id]", chapterId.ToString());

        //first value
        string[] sMoney = StringUtils.Number2Text(configManager.MiscConst.GetFirstValueCanReset(chapterId));
        sDesc1 = sDesc1.Replace("[reset_value]", sMoney[0] + " " + sMoney[1]);

        if (cPlayerData.GetChapter(chapterId) != null)
        {
            sMoney = StringUtils.Number2Text(cPlayerData.GetChapter(chapterId).AccumMoney);
            sDesc1 = sDesc1.Replace("[earn_value]", sMoney[0] + " " + sMoney[1]);
        }
        else
        {
            sDesc1 = sDesc1.Replace("[earn_value]", "0");
        }
        descriptionTop.text = sDesc1;

        string sDesc2 = textManager.GetTextString("TXT_RESET_2", TextManager.Lang.MAX).Replace("[Currency_Name_2]", sNextCur);
        curC2Text.text = sDesc2;

        if (cNextChapter != null)
        {
            sMoney = StringUtils.Number2Text(cNextChapter.Money);
            // TextMeshPro sprite tag that shows the next chapter's currency icon by index.
            curC2Num.text = "<sprite index=" + (chapterId + 1) + "> " + sMoney[0];
            curC2Scale.text = sMoney[1];
        }
        else
        {
            curC2Num.text = "<sprite index=" + (chapterId + 1) + "> 0";
            curC2Scale.text = string.Empty;
        }

        string sDesc3 = textManager.GetTextString("TXT_RESET_3", TextManager.Lang.MAX).Replace("[Currency_Name_2]", sNextCur);
        C2EffectText.text = sDesc3;

        // NextCurrencyBuff 0.125 shows as "+ 12.50%" with the F02 format.
        double percent = cPlayerData.GetChapter(chapterId) != null ? cPlayerData.GetChapter(chapterId).NextCurrencyBuff * 100 : 0;

        C2Percent.text = string.Format("+ {0:F02}%", percent) + " <sprite index=" + chapterId + "> " + textManager.GetTextString("TXT_RESET_4", TextManager.Lang.MAX) + " <sprite index=" + (chapterId + 1) + ">";

        claimValue = configManager.MiscConst.GetClaimResetValue(chapterId, cPlayerData.GetAccumMoney(chapterId));
        sMoney = StringUtils.Number2Text(claimValue);
        receivedC2Num.text = "<sprite index=" + (chapterId + 1) + "> " + sMoney[0];
        receivedC2Scale.text = sMoney[1];

        Image img = btnReset.GetComponent<Image>();
        Color c = img.color;
        // Alpha 0 only hides the button from view, which is why OnResetClicked checks the value
        // again.
        c.a = claimValue <= 0 ? 0 : 1;
        img.color = c;
    }

    public void SetChapterId(int chapId)
    {
        chapterId = chapId;
    }

    public void OnResetClicked()
    {
        if(claimValue <= 0)
        {
            return;
        }
        // The chapter is set before activation, because SetActive rebuilds the popup's texts.
        CCanvas.instance.resetPopup.SetChapter(chapterId);
        CCanvas.instance.resetPopup.SetActive(true);

        this.SetActive(false);
    }

    public void OnCloseButtonClicked()
    {
        this.Close();
        CCanvas.instance.bottomMenu.TurnOffItem(UiBottomMenuItem.Item.Reset);
    }
}
