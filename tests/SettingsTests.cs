/*
 * Checks the settings popup. Turning sound, music and notifications off must stop the background
 * track and save all three flags on close, and the off state must still apply after a restart. The
 * follow-up buttons open their popups, and the language button steps through EN, DE and JP,
 * relabelling every dynamic text.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    /// <summary>
    /// The first AudioSource on the sound manager is the background track.
    /// </summary>
    static AudioSource Bg { get { return CSoundManager.instance.GetComponents<AudioSource>()[0]; } }

    [Fact]
    public void SettingsFlipFlagsSavedOnCloseSwitchBackgroundSoundAndOpenFollowUps()
    {
        CCanvas canvas = CCanvas.instance;
        CPopupSetting s = canvas.popUpSetting;
        canvas.ActivePopupSetting();
        Host.Run(0.1f);
        Assert.True(Bg.isPlaying);
        s.SoundBGClicked(); s.MusicClicked(); s.NotifyClicked();
        Assert.False(Bg.isPlaying);
        Assert.Equal("OFF", s.NotifyText.text);
        s.ShowTab(1);
        Assert.Equal(new[] { false, true }, s.tabs.Select(t => t.activeSelf));
        s.CloseButtonClicked();
        Host.Run(0.1f);
        Assert.False(s.GetActive());
        CPlayerSetting saved = null;
        // Reads the saved settings straight from disk, so the check does not depend on the
        // in-memory copy.
        FileIO.LoadFromFile(ref saved, "player.set");
        Assert.False(saved.IsSoundOn || saved.IsMusicOn || saved.IsNotifyOn);

        StartGame();
        canvas = CCanvas.instance; s = canvas.popUpSetting;
        Assert.False(Bg.isPlaying);
        canvas.ActivePopupSetting();
        Host.Run(0.1f);
        Assert.Equal("OFF", s.SoundText.text);
        s.SoundBGClicked();
        Assert.True(Bg.isPlaying);
        s.FBButtonClicked();
        Host.Run(0.1f);
        Assert.Contains("Facebook sign-in: not signed in", Debug.Lines);
        // Each follow-up button closes the settings popup, so it is reopened before the next one.
        canvas.ActivePopupSetting();
        s.RateButtonClicked();
        Host.Run(0.1f);
        Assert.True(canvas.popupRating.GetActive());
        canvas.ActivePopupSetting();
        s.AboutButtonClicked();
        Assert.True(canvas.popupAbout.GetActive());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LanguageCyclesEnDeJpThenWrapsAndRelabelsEveryDynamicText()
    {
        TextManager tm = SystemController.instance.GetTextManager();
        CCanvas.instance.ActivePopupSetting();
        Host.Run(0.1f);
        // Keeps only labels whose text id is known to the text manager. A null id is looked up as
        // an empty string.
        var labels = CCanvas.instance.GetComponentsInChildren<CDynamicText>().Where(d => tm.GetText(d.textID ?? "") != null).ToList();
        Assert.True(labels.Count > 10);
        // The language starts at EN, so three steps go DE, JP and back to EN.
        foreach (var lang in new[] { TextManager.Lang.DE, TextManager.Lang.JP, TextManager.Lang.EN })
        {
            string before = CCanvas.instance.popUpSetting.SoundText.text;
            SystemController.instance.ChangeNextLanguage();
            Assert.Equal(lang, tm.currentLanguage);
            Assert.NotEqual(before, CCanvas.instance.popUpSetting.SoundText.text);
            foreach (CDynamicText d in labels)
                Assert.Equal(tm.GetTextString(d.textID), d.GetComponent<Text>()?.text ?? d.GetComponent<TextMeshProUGUI>().text);
        }
    }
}
