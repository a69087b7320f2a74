/*
 * Represents a generator slot that has not been bought yet. Every frame it compares the chapter's
 * money with unlockCost, showing the button background and enabling the buy button when
 * affordable. A click asks the player data to unlock the generator; on success it saves, then
 * refreshes the top menu and both per-chapter generator lists.
 */
using UnityEngine;
using UnityEngine.UI;

public class CLockedGenerator : CGenerator
{
    private void Start()
    {
        if (viewArena != null)
        {
            Color color = viewArena.color;
            // viewArena starts fully transparent.
            color.a = 0f;
            viewArena.color = color;
        }
    }


    public Image buttonBg;
    void Update()
    {

        CPlayerData playerData = CPlayerController.instance.PlayerData;

        if (playerData.GetMoney(chapterId) >= unlockCost)
        {
            Unlock();
            btnBuyPost.interactable = true;
        }
        else
        {
            Lock();
            btnBuyPost.interactable = false;
        }
    }

    public void Lock()
    {
        Color color = buttonBg.color;
        color.a = 0f;
        buttonBg.color = color;
    }

    public void Unlock()
    {
        Color color = buttonBg.color;
        color.a = 1f;
        buttonBg.color = color;
    }

    public void UnlockClicked()
    {
        CPlayerData playerData = CPlayerController.instance.PlayerData;

        // Nothing happens when UnlockGenerator returns false. The money check in Update only
        // controls the button; it does not guard this call.
        if(playerData.UnlockGenerator(chapterId, id) == true){
            CSoundManager.instance.PlayButtonEffect(CSoundManager.SoundButtonType.BuyNewGen);
            CPlayerController.instance.Save(true);

            // notify for topmenu
            CCanvas.instance.topMenu.UpdateDisplayInfo(playerData, false);

            // notify for miniGenerator
            UiMiniGeneratorsList nextView = CCanvas.instance.ListGeneratorUI[chapterId - 1];
            // Both lookups use chapterId - 1, so chapter ids count from 1. A missing list entry is
            // skipped.
            if (nextView != null)
            {
                nextView.UnlockGenerator(id);
            }

            UiMiniGeneratorsList miniView = CCanvas.instance.listMiniGenerator[chapterId - 1];
            if (miniView != null)
            {
                miniView.UnlockGenerator(id);
            }

            CCanvas.instance.CheckMiniGameTap();
        }
    }
}
