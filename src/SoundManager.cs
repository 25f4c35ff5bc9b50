/*
 * Plays short sound effects from four AudioSources on its object and keeps one shared effects
 * volume in PlayerPrefs under SoundVolume.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	
	private static SoundManager instance;
	private AudioSource audioPop;
	private AudioSource audioPunch;
	private AudioSource audioGameLost;
	private AudioSource audioHappy;
	public static float VOLUMNE_DEFAULT = 1.0f;

	public static SoundManager getInstance() {
		if (instance == null) {
			Object[] obj = FindObjectsOfType(typeof(SoundManager));
			if (obj.Length > 1) {
				Debug.Log("More than one instance of SoundManager was created");	
			}
			instance = (SoundManager) obj[0];
		}
		return instance;
	}
	
	public void OnEnable() {
		AudioSource[] sources = GetComponents<AudioSource> ();
		// Component order decides each effect: pop, punch, happy, then game lost. With fewer than
		// four sources, indexing throws.
		audioPop = sources [0];
		audioPunch = sources [1];
		audioHappy = sources [2];
		audioGameLost = sources [3];
		InitSoundVolume (getSoundVolume());
	}

	public float getSoundVolume() {
		if (PlayerPrefs.HasKey ("SoundVolume")) {
			return PlayerPrefs.GetFloat ("SoundVolume");
		}
		// With no stored value, the volume is 1, which is full volume.
		return VOLUMNE_DEFAULT;
	}

	public void PlayPop() {
		audioPop.Play();
	}

	public void PlayPunch() {
		audioPunch.Play();
	}

	public void PlayGameLost() {
		audioGameLost.Play();
	}
	
	public void PlayHappy() {
		audioHappy.Play();
	}

	public void SetSoundVolume(float vol) {
		InitSoundVolume (vol);
		PlayerPrefs.SetFloat ("SoundVolume", vol);
	}

	public void InitSoundVolume(float vol) {
		// Sets every AudioSource on the object, not just the four cached ones, so any extra source
		// follows the same volume.
		foreach (AudioSource audio in GetComponents<AudioSource> ()) {
			audio.volume = vol;		
		}
	}
}
