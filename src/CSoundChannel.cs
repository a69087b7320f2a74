/*
 * Wraps one AudioSource, which must be assigned through SoundSource before any Play. Play(clip,
 * loop) replaces the source's clip and restarts it. Play() fires the current clip as a one-shot
 * over whatever is playing. Stop only acts when a clip is assigned.
 */
using UnityEngine;

public class CSoundChannel {
	private AudioSource soundSource;
	private bool isLoop;
	private CSoundManager soundManager;

	public CSoundChannel (CSoundManager soundMan){
		this.soundManager = soundMan;
	}

	public AudioSource SoundSource{
		get {
			return soundSource;
		}
		set {
			this.soundSource = value;
		}
	}
	public bool IsLoop{
		get {
			return isLoop;
		}
		set {
			isLoop = value;
		}
	}

	void Start () {
		
	}
	
	void Update () {
		
	}

	public void Play(AudioClip audio, bool loop = false){
		this.soundSource.clip = audio;
		this.soundSource.loop = loop;
		this.soundSource.Play ();

	}

	public void Play(){
		if (this.soundSource.clip != null) {
			this.soundSource.PlayOneShot (soundSource.clip);
		}
	}

	public void Stop(){
		if (this.soundSource != null) {
			if (this.soundSource.clip != null) {
				this.soundSource.Stop ();
			}
		}
	}
}
