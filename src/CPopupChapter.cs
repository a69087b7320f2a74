/*
 * Shows a chapter picker popup that lists, for each of two chapters, the money earned and the
 * first amount at which the chapter can be reset, and switches the game to the chosen chapter.
 * Start stores the popup in the static instance and fills the labels once. A chapter button sets
 * the canvas chapter id, then refreshes the generators, top menu, skins and rooms, which all read
 * that id. Last, it moves the selection marker to the pressed entry.
 */
using UnityEngine;
using TMPro;

public class CPopupChapter : CPopup
{
    public static CPopupChapter instance;
    public TextMeshProUGUI chapter1Earning;
    public TextMeshProUGUI chapter2Earning;

    public TextMeshProUGUI chapter1Reset;
    public TextMeshProUGUI chapter2Reset;
    public GameObject content;
    CNotification notification;

    void Start()
    {
        instance = this;
        SetValueOfChapters();
    }

    /// <summary>
    /// The order matters: chapterId is written first because the refresh, skin and room calls after
    /// it read the current chapter. The marker is the pressed object's first child, and the other
    /// markers are cleared before this one is turned on.
    /// </summary>
    public void ButtonChapter1Clicked(GameObject chapterButton)
    {
        CCanvas.instance.chapterId = 1;
        CCanvas.instance.RefreshListGeneratorUI();
        CCanvas.instance.topMenu.UpdateDisplayInfo(CPlayerController.instance.PlayerData, false);
        CDynamicSkinByChapter.UpdateAllSkin();

        Debug.Log("CCanvas.instance.chapterId : " + CCanvas.instance.chapterId);
        CRoomManager.instance.SetActiveRoomsChapter(CCanvas.instance.chapterId);
        DisableOtherChoice(chapterButton);
        chapterButton.transform.GetChild(0).gameObject.SetActive(true);
    }

    public void ButtonChapter2Clicked(GameObject chapterButton)
    {
        CCanvas.instance.chapterId = 2;
        CCanvas.instance.RefreshListGeneratorUI();
        CCanvas.instance.topMenu.UpdateDisplayInfo(CPlayerController.instance.PlayerData, false);
        CDynamicSkinByChapter.UpdateAllSkin();
        Debug.Log("CCanvas.instance.chapterId : " + CCanvas.instance.chapterId);
        CRoomManager.instance.SetActiveRoomsChapter(CCanvas.instance.chapterId);
        DisableOtherChoice(chapterButton);
        chapterButton.transform.GetChild(0).gameObject.SetActive(true);
    }

    public void CloseClickHandler()
    {
        Close();
    }

    /// <summary>
    /// Turns off the first child of every entry under content except the given one, so every entry
    /// must have at least one child.
    /// </summary>
    void DisableOtherChoice(GameObject go)
    {
        foreach (Transform child in content.transform)
        {
            if (child != go.transform)
            {
                child.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Number2Text returns a two-element array: the first element goes on the first line and the
    /// second on a smaller size-25 line below it. A chapter the player has no data for shows 0
    /// earnings and an empty reset label.
    /// </summary>
    public void SetValueOfChapters()
    {
        ConfigurationManager configManager = SystemController.instance.ConfigManager;
        TextManager textManager = configManager.GetTextManager();
        CPlayerData playerData = CPlayerController.instance.PlayerData;
        CPlayerChapter chapter1 = playerData.GetChapter(1);
        if (chapter1 != null)
        {
            string[] earn1AndUnit = StringUtils.Number2Text(chapter1.Money);
            chapter1Earning.text = "<sprite index=1> " + earn1AndUnit[0] + "\n<size=25>" + earn1AndUnit[1] + "</size>";

            string[] reset1AndUnit = StringUtils.Number2Text(configManager.MiscConst.GetFirstValueCanReset(1));
            chapter1Reset.text = "<sprite index=2> " + reset1AndUnit[0] + "\n<size=25>" + reset1AndUnit[1] + "</size>";
        }
        else
        {
            chapter1Earning.text = "0" + "\n<size=25>" + "" + "</size>";
            chapter1Reset.text = string.Empty;
        }

        CPlayerChapter chapter2 = playerData.GetChapter(2);
        if (chapter2 != null)
        {
            string[] earn2AndUnit = StringUtils.Number2Text(chapter2.Money);
            chapter2Earning.text = "<sprite index=2> " + earn2AndUnit[0] + "\n<size=25>" + earn2AndUnit[1] + "</size>";

            string[] reset2AndUnit = StringUtils.Number2Text(configManager.MiscConst.GetFirstValueCanReset(2));
            chapter2Reset.text = "<sprite index=3> " + reset2AndUnit[0] + "\n<size=25>" + reset2AndUnit[1] + "</size>";
        }
        else
        {
            chapter2Earning.text = "0" + "\n<size=25>" + "" + "</size>";
            chapter2Reset.text = string.Empty;
        }
    }
}
