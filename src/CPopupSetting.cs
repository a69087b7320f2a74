/*
 * Settings popup that shows and toggles the player's sound, music and notification flags, switches
 * between tabs, and queues a Facebook login or the rating popup to open after it closes. Each
 * toggle flips its flag on the shared PlayerSetting and then redraws its label and its off overlay
 * image. Start does the same redraw from the saved flags without flipping them. Changes stay in
 * memory until SetActive(false) calls SaveSetting, and that same call runs the follow-up that
 * newPopupEnable names and then clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPopupSetting : CPopup
{
    /// <summary>
    /// Follow-up to run once the popup is deactivated. About has no handler in SetActive because
    /// AboutButtonClicked opens its popup at once.
    /// </summary>
    private enum NewPopupEnable
    {
        None,
        Facebook,
        Rate,
        About
    }

    /// <summary>
    /// Overlay images shown only while the matching setting is off.
    /// </summary>
    public Image SoundOff;
    public Image MusicOff;
    public Image NotifyOff;

    public Text SoundText;
    public Text MusicText;
    public Text NotifyText;

    NewPopupEnable newPopupEnable;
    public GameObject[] tabs;

    void Start()
    {
        newPopupEnable = NewPopupEnable.None;
        // A missing setting is only logged, and the block below then skips all redrawing, so the
        // labels keep their prefab defaults.
        if (CPlayerController.instance.PlayerSetting == null)
            Debug.LogError("Cannot get Player Setting");

        CPlayerSetting playerSetting = CPlayerController.instance.PlayerSetting;
        ConfigurationManager configManager = SystemController.instance.ConfigManager;
        if (configManager != null && playerSetting != null)
        {
            // A label uses its CDynamicText component with a text id when it has one, and
            // otherwise gets the looked-up string written directly. The same local is reused for
            // all three labels.
            CDynamicText dynamicText = SoundText.GetComponent<CDynamicText>();
            if (playerSetting.IsSoundOn)
            {
                if (dynamicText != null)
                    dynamicText.SetTextID("TXT_ON");
                else
                    this.SoundText.text = configManager.GetTextManager().GetTextString("TXT_ON", TextManager.Lang.MAX);
                this.SoundOff.gameObject.SetActive(false);
            }
            else
            {
                if (dynamicText != null)
                    dynamicText.SetTextID("TXT_OFF");
                else
                    this.SoundText.text = configManager.GetTextManager().GetTextString("TXT_OFF", TextManager.Lang.MAX);
                this.SoundOff.gameObject.SetActive(true);
            }
            dynamicText = this.MusicText.GetComponent<CDynamicText>();
            if (playerSetting.IsMusicOn)
            {
                if (dynamicText != null)
                    dynamicText.SetTextID("TXT_ON");
                else
                    this.MusicText.text = configManager.GetTextManager().GetTextString("TXT_ON", TextManager.Lang.MAX);
                this.MusicOff.gameObject.SetActive(false);
            }
            else
            {
                if (dynamicText != null)
                    dynamicText.SetTextID("TXT_OFF");
                else
                    this.MusicText.text = configManager.GetTextManager().GetTextString("TXT_OFF", TextManager.Lang.MAX);
                this.MusicOff.gameObject.SetActive(true);
            }
            dynamicText = NotifyText.GetComponent<CDynamicText>();
            if (playerSetting.IsNotifyOn)
            {
                if (dynamicText != null)
                    dynamicText.SetTextID("TXT_ON");
                else
                    this.NotifyText.text = configManager.GetTextManager().GetTextString("TXT_ON", TextManager.Lang.MAX);
                this.NotifyOff.gameObject.SetActive(false);
            }
            else
            {
                if (dynamicText != null)
                    dynamicText.SetTextID("TXT_OFF");
                else
                    this.NotifyText.text = configManager.GetTextManager().GetTextString("TXT_OFF", TextManager.Lang.MAX);
                this.NotifyOff.gameObject.SetActive(true);
            }
        }
    }

    public void CloseButtonClicked()
    {
        Close();
    }

    public override void SetActive(bool v)
    {
        base.SetActive(v);
        // Saving here rather than in each toggle means settings are written once per deactivation,
        // not once per click.
        if(!v)
        {
            CPlayerController.instance.SaveSetting();
            

            // Only Facebook and Rate have cases, so None and About open nothing. Resetting to None
            // stops a later plain close from repeating the follow-up.
            switch (newPopupEnable)
            {
                case NewPopupEnable.Facebook:
                    CFacebook.Instance.FacebookLogIn();                    
                    break;
                case NewPopupEnable.Rate:
                    CCanvas.instance.popupRating.SetActive(true);
                    break;
            }
            newPopupEnable = NewPopupEnable.None;
        }
    }

    /// <summary>
    /// Toggling sound also starts or stops background sound at once; the music and notification
    /// toggles change only the flag and the display.
    /// </summary>
    public void SoundBGClicked()
    {
        CPlayerSetting playerSetting = CPlayerController.instance.PlayerSetting;
        ConfigurationManager configManager = SystemController.instance.ConfigManager;
        if (configManager != null && playerSetting != null)
        {
            // The flag is flipped before it is read, so the branch below follows the new state. A
            // player who had sound on ends with it off, the off image shown and background sound
            // stopped.
            playerSetting.IsSoundOn = !playerSetting.IsSoundOn;
            CDynamicText dynamicText = SoundText.GetComponent<CDynamicText>();
            if (playerSetting.IsSoundOn)
            {
                if (dynamicText != null)
                    dynamicText.SetTextID("TXT_ON");
                else
                    this.SoundText.text = configManager.GetTextManager().GetTextString("TXT_ON", TextManager.Lang.MAX);
                this.SoundOff.gameObject.SetActive(false);
                CSoundManager.instance.PlayBGSound();
            }
            else
            {
                if (dynamicText != null)
                    dynamicText.SetTextID("TXT_OFF");
                else
                    this.SoundText.text = configManager.GetTextManager().GetTextString("TXT_OFF", TextManager.Lang.MAX);
                this.SoundOff.gameObject.SetActive(true);
                // Disable BG Sound
                CSoundManager.instance.StopBGSound();
                
                
            }
        }
        
    }

    public void MusicClicked()
    {
        CPlayerSetting playerSetting = CPlayerController.instance.PlayerSetting;
        ConfigurationManager configManager = SystemController.instance.ConfigManager;
        if (configManager != null && playerSetting != null)
        {
            // Flips first and then redraws from the new value, like the sound toggle.
            playerSetting.IsMusicOn = !playerSetting.IsMusicOn;
            CDynamicText dynamicText = MusicText.GetComponent<CDynamicText>();
            if (playerSetting.IsMusicOn)
            {
                if (dynamicText != null)
                    dynamicText.SetTextID("TXT_ON");
                else
                    this.MusicText.text = configManager.GetTextManager().GetTextString("TXT_ON", TextManager.Lang.MAX);
                this.MusicOff.gameObject.SetActive(false);
            }
            else
            {
                if (dynamicText != null)
                    dynamicText.SetTextID("TXT_OFF");
                else
                    this.MusicText.text = configManager.GetTextManager().GetTextString("TXT_OFF", TextManager.Lang.MAX);
                this.MusicOff.gameObject.SetActive(true);
            }
        }
    }

    public void NotifyClicked()
    {
        CPlayerSetting playerSetting = CPlayerController.instance.PlayerSetting;
        ConfigurationManager configManager = SystemController.instance.ConfigManager;
        if (configManager != null && playerSetting != null)
        {
            // Same flip-then-redraw pattern; the stored flag decides whether a pause schedules notifications.
            playerSetting.IsNotifyOn = !playerSetting.IsNotifyOn;
            CDynamicText dynamicText = NotifyText.GetComponent<CDynamicText>();
            if (playerSetting.IsNotifyOn)
            {
                if (dynamicText != null)
                    dynamicText.SetTextID("TXT_ON");
                else
                    this.NotifyText.text = configManager.GetTextManager().GetTextString("TXT_ON", TextManager.Lang.MAX);
                this.NotifyOff.gameObject.SetActive(false);
            }
            else
            {
                if (dynamicText != null)
                    dynamicText.SetTextID("TXT_OFF");
                else
                    this.NotifyText.text = configManager.GetTextManager().GetTextString("TXT_OFF", TextManager.Lang.MAX);
                this.NotifyOff.gameObject.SetActive(true);
            }
        }        
    }

    /// <summary>
    /// Records the follow-up and closes; the login itself starts only when SetActive(false) runs.
    /// </summary>
    public void FBButtonClicked()
    {
        newPopupEnable = NewPopupEnable.Facebook;
        Close();
    }

    public void RateButtonClicked()
    {
        newPopupEnable = NewPopupEnable.Rate;
        Close();
    }

    /// <summary>
    /// Opens the about popup on top of this one, or just closes settings when no about popup is
    /// assigned.
    /// </summary>
    public void AboutButtonClicked()
    {
        if (CCanvas.instance.popupAbout != null)
        {
            CCanvas.instance.popupAbout.SetActive(true);
        }
        else
        {
            this.Close();
        }
    }

    /// <summary>
    /// Activates only the tab at idx and deactivates every other one, so an idx outside the array,
    /// such as -1, hides all tabs. A null tabs array does nothing.
    /// </summary>
    public void ShowTab(int idx)
    {
        if (tabs == null)
            return;
        for (int i = 0; i < tabs.Length; ++i)
        {
            if (i == idx)
                tabs[i].SetActive(true);
            else
                tabs[i].SetActive(false);
        }

    }
}
