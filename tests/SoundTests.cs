/*
 * Checks the sound manager. Button, generator and cat effects go to sources 1 and 2 and are
 * recorded in play order, the background track loops on source 0, and turning music off in
 * settings silences every effect.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    [Fact]
    public void ClipsGoToTheirAudioSourcesAndEffectsFollowTheMusicSetting()
    {
        CSoundManager sm = CSoundManager.instance;
        AudioSource[] sources = sm.GetComponents<AudioSource>();
        AudioSource.Played.Clear();
        sm.PlayButtonEffect(CSoundManager.SoundButtonType.BuyUpgrade);
        sm.PlayGeneratorEffect(102);
        // Generator 102 plays the clip named generator1.
        Assert.Equal("generator1", sources[1].clip.name);
        sm.PlayBigCatEffect();
        Assert.StartsWith("cat", sources[2].clip.name);
        // BuyUpgrade maps to button4, and the cat clip is picked at random, so its name is read
        // back from the source.
        Assert.Equal(new[] { "button4", "generator1", sources[2].clip.name }, AudioSource.Played);
        sm.StopBGSound();
        Assert.False(sources[0].isPlaying);
        sm.PlayBGSound();
        Assert.True(sources[0].isPlaying && sources[0].loop && sources[0].clip.name == "bg_music");

        // With music off, none of the three effects must reach AudioSource.Played.
        CCanvas.instance.popUpSetting.MusicClicked();
        AudioSource.Played.Clear();
        sm.PlayButtonEffect(CSoundManager.SoundButtonType.BuyBunch);
        sm.PlayGeneratorEffect(101);
        sm.PlayBigCatEffect();
        Assert.Empty(AudioSource.Played);
    }
}
