/*
 * Singleton that builds a CSoundChannel for each AudioSource on its object, up to three, indexed
 * by SoundType: background, generator and button. Start loops the background clip only if player
 * data is loaded and sound is on, then sets IsLoadFinished. Effects go through PlayEffect, which
 * picks the clip by type: generator clips ten per chapter, button clips by SoundButtonType, and a
 * random cat clip for BigCat. Effects other than background are skipped when IsMusicOn is false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSoundManager : MonoBehaviour {
	public static CSoundManager instance;

	public enum SoundType{
		Background = 0,
		Generator,
		Button,
		LastType,
	};

	// <summary>
	// note cat 1 is child : chapterIndex =1; index = 0; sound off index = 9
	// note chapter 2, child index, chapterIndex =2; index = 10
	// cat 4, chapIndex=3, soundIndex =20
	// cat 5, chapIndex=4, soundIndex =30
	// </summary>

	public AudioClip soundBg;
	public List<AudioClip> soundGenerators;
	public enum SoundButtonType{
		BuyBunch = 0,
		BuyNewGen,
		StartBuyMoreGen,
		BuyReachMilestone,
		BuyUpgrade,
        ResetChapter,
		BigCat,
	};
	public List<AudioClip> soundButtons;
	public List<AudioClip> soundCats;

	private List<CSoundChannel> listSoundChannel;

	public bool IsLoadFinished { get; private set; }

	private void Awake() {
		instance = this;
		IsLoadFinished = false;
	}

	// Use this for initialization
	void Start () {
		
		this.listSoundChannel = new List<CSoundChannel> ();
		AudioSource[] arrSource = this.transform.GetComponents<AudioSource> ();
		SoundType type = SoundType.Background;
		// The type advances after each add: Generator after the first, Button after the second,
		// then LastType after the third, which stops the loop at three channels.
		for (int i = 0, count = arrSource.Length; i < count; i++) {
			CSoundChannel soundChannel = new CSoundChannel (this);
			soundChannel.SoundSource = arrSource [i];
			this.listSoundChannel.Add (soundChannel);
			type = type + 1;
			if ((int)type >= (int)SoundType.LastType) {
				break;
			}
		}

        if (this.soundBg != null) {
            // Relies on CPlayerController having loaded already; otherwise the background channel
            // is stopped.
            if(CPlayerController.instance.IsLoadFinished && CPlayerController.instance.PlayerSetting.IsSoundOn){
			    this.listSoundChannel [(int)SoundType.Background].Play (this.soundBg, true);
            }
            else{
                this.listSoundChannel[(int)SoundType.Background].Stop();
            }
		}

		this.IsLoadFinished = true;
	}

	// Update is called once per frame
	void Update () {
		
	}

	private void PlayEffect(SoundType soundType, SoundButtonType btnType, int paramEx){
		CSoundChannel channel = this.listSoundChannel[(int)soundType];
		AudioClip clip = null;
		if (soundType != SoundType.Background) {
			if (CPlayerController.instance.PlayerSetting != null) {

				// Effects are gated by IsMusicOn, while the background at Start is gated by
				// IsSoundOn.
				if (CPlayerController.instance.PlayerSetting.IsMusicOn == false) {
					return;
				}
			}
		}
		switch (soundType) {
		case SoundType.Background:
			clip = this.soundBg;
			break;
		case SoundType.Generator:
			// Ten slots per chapter. A chapter-2 id ending in 03 gives (2 - 1) * 10 + 2 = 12.
			int genIndex = (CGenerator.GetChapterId(paramEx) - 1)*10+((paramEx%100)-1);
			clip = soundGenerators [genIndex];
			break;
		case SoundType.Button:
			if (btnType == SoundButtonType.BigCat) {
				// The integer Range excludes its upper bound, so any element of soundCats can be
				// picked.
				clip = soundCats[UnityEngine.Random.Range(0, soundCats.Count)];
			} else {
				// The enum value is the list index, so soundButtons must follow the order of
				// SoundButtonType.
				clip = soundButtons[(int)btnType];
			}
			break;
		default:
			break;
		}
		if (clip != null) {
			// This overload sets loop to false and restarts the source, so a new effect cuts off
			// the previous one on the same channel.
			channel.Play (clip);
		}
	}
	public void PlayButtonEffect(SoundButtonType btnType){
		PlayEffect (SoundType.Button, btnType, 0);
	}
	public void PlayGeneratorEffect(int genId){
		PlayEffect (SoundType.Generator, SoundButtonType.BuyBunch, genId);
	}
	public void PlayBigCatEffect(){
		PlayEffect (SoundType.Button, SoundButtonType.BigCat, 0);
	}
	public void PlayBGSound(){
		if (this.listSoundChannel[(int)SoundType.Background] != null) {
			this.listSoundChannel[(int)SoundType.Background].Play (this.soundBg, true);
		}
	}
	public void StopBGSound(){
		if (this.listSoundChannel[(int)SoundType.Background] != null) {
			this.listSoundChannel[(int)SoundType.Background].Stop ();
		}
	}


}
