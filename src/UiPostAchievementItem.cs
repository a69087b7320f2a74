/*
 * Shows one generator's achievement row: progress toward a post-count goal, the buff that tier
 * grants, and a claim button. SetInfo fills the row from a count, a goal and two multipliers, and
 * it keeps the count and goal. AchievementReceived later claims that stored goal through the
 * player data, recalculates the chapter and saves. It then refills the row with the next unlock
 * tier. GenId must be set before UpdateIcon or AchievementReceived run, because both read it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ScottGarland;

public class UiPostAchievementItem : MonoBehaviour
{
    public int GenId = 0;
    public Image genAvatar;
    public Text title;
    public Text desc;
    public Text goal;
    public Image progressBar;
    public Image buffIcon;
    public Text buffValue;
    public GameObject hudNape;
    public Image receiveButton;
    /// <summary>
    /// Slot 0 holds the speed icon; money buffs pick their slot by the generator's chapter id.
    /// </summary>
    public Sprite[] listIconSprite;
    
    //----
    private int numCurrentPost;
    /// <summary>
    /// Goal of the tier currently shown; AchievementReceived claims this goal and then looks for
    /// the next tier above it.
    /// </summary>
    private int numGoal;

    public void SetInfo(int curNumPost, int goalNum, double buffMoneyValue, double buffSpeedValue) {
        if (hudNape != null) {
            hudNape.SetActive(false);
        }
        numCurrentPost = curNumPost;
        numGoal = goalNum;
        goal.text = curNumPost + "/" + goalNum;
        // The fill is the fraction done, capped at 1: 5 of 10 posts gives 0.5, and 15 of 10 gives
        // 1.
        progressBar.fillAmount = Mathf.Min(((float)((double)curNumPost / goalNum)), 1);
        buffValue.text = string.Empty;
        string sDesc = SystemController.instance.GetTextManager().GetTextString("TXT_ACHIEVE_GEN_EARNING", TextManager.Lang.MAX);
        // A speed multiplier above 1 takes priority, so money is shown only when speed is 1 or
        // less; a value of exactly 1 counts as no buff.
        if (buffSpeedValue > 1) {
            buffIcon.sprite = listIconSprite[0];
            sDesc = SystemController.instance.GetTextManager().GetTextString("TXT_ACHIEVE_GEN_SPEED_UP", TextManager.Lang.MAX);
            sDesc = sDesc.Replace("[value]", string.Format("{0:F0}", buffSpeedValue));
        }
        else if (buffMoneyValue > 1) {
            buffIcon.sprite = listIconSprite[CGenerator.GetChapterId(GenId)];
            if (buffMoneyValue < 1000) {
                sDesc = sDesc.Replace("[value]", string.Format("{0:F0}", buffMoneyValue));
            }
            else {
                // Values of 1000 or more go through the number formatter, which gives a number
                // part and a unit; any fraction is cut, so a number part of 12.5 shows as 12.
                string[] strNum = StringUtils.Number2Text((BigInteger)((long)buffMoneyValue));
                int dot = strNum[0].IndexOf('.');
                if (dot > 0)
                {
                    strNum[0] = strNum[0].Substring(0, dot);
                }
                sDesc = sDesc.Replace("[value]", strNum[0] + " " + strNum[1]);
            }
        }
        desc.text = sDesc;
        Color buttonColor = receiveButton.color;
        // The claim button stays invisible (alpha 0) until the count reaches the goal: 9/10 is
        // hidden and 10/10 is shown.
        buttonColor.a = curNumPost < goalNum ? 0 : 1;
        receiveButton.color = buttonColor;
    }

    public void UpdateIcon() {
        if (genAvatar != null) {
            genAvatar.sprite = Resources.Load<Sprite>("PostIcons/IconPost" + GenId);
        }
    }

    public void SetTitle(string sTitle) {
        title.text = sTitle;
    }

    public void AchievementReceived() {
        CPlayerData data = CPlayerController.instance.PlayerData;
        // The claim goes ahead only when the player data accepts it; otherwise nothing changes and
        // nothing is saved.
        if (data.AchievementReceived(GenId, numGoal)) {
            int chapId = CGenerator.GetChapterId(GenId);
            CPlayerChapter chap = data.GetChapter(chapId);
            chap.RecalculateGeneratorInfo(GenId);
            CCanvas.instance.UpdateChapterInfo(chapId);
            // Passes the claimed goal plus one, so the search starts above the tier just taken.
            UnlockInfo.Item nextItem = SystemController.instance.ConfigManager.GetUnlockInfo().GetNextUnlockItem(GenId, numGoal + 1);
            if (nextItem != null)
            {
                SetInfo(numCurrentPost, nextItem.Goal, nextItem.ProfitMultiplier, nextItem.SpeedMultiplier);
                // A next tier with a speed multiplier also triggers a collect action on this
                // generator.
                if (nextItem.SpeedMultiplier > 0) {
                    CCanvas.instance.GenCollectAction(chapId, GenId, false);
                }
            }
            else
            {
                // With no further tier, multipliers of 1 skip both buff branches of SetInfo.
                SetInfo(numCurrentPost, 10, 1, 1);   
            }
            //--- Save
            CPlayerController.instance.Save(true);
        }
    }
}
