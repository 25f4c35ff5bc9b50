/*
 * Plays either menu music or game music, one at a time, from two AudioSources on the same object,
 * and keeps their shared volume in PlayerPrefs under MusicVolume.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
	
	private static MusicManager instance;
	private AudioSource audioMusicMenu;
	private AudioSource audioMusicGame;
	public static float  VOLUME_DEFAULT = 1.0f;

	public static MusicManager getInstance() {
		if (instance == null) {
			Object[] obj = FindObjectsOfType(typeof(MusicManager));
			if (obj.Length > 1) {
				Debug.Log("More than one instance of MusicManager was created");	
			}
			instance = (MusicManager) obj[0];
		}
		return instance;
	}
	
	public void OnEnable() {
		AudioSource[] sources = GetComponents<AudioSource> ();
		// Depends on component order: the first AudioSource is game music and the second is menu
		// music; with fewer than two, indexing throws.
		audioMusicGame = sources [0];
		audioMusicMenu = sources [1];
		InitMusicVolume (getMusicVolume());
	}
	
	public void PlayMusicGame() {
		// Stops the other track first and starts this one only when it is not already playing, so
		// repeated calls do not restart it.
		if(audioMusicMenu.isPlaying) {
			audioMusicMenu.Stop();
		}
		if(!audioMusicGame.isPlaying) {
			audioMusicGame.Play();
		}
	}
	
	public void PlayMusicMenu() {
		if(audioMusicGame.isPlaying) {
			audioMusicGame.Stop();
		}
		if(!audioMusicMenu.isPlaying) {
			audioMusicMenu.Play();
		}
	}
	
	public float getMusicVolume() {
		if (PlayerPrefs.HasKey ("MusicVolume")) {
			return PlayerPrefs.GetFloat ("MusicVolume");
		}
		return VOLUME_DEFAULT;
	}

	/// <summary>
	/// InitMusicVolume only applies the value; this method also stores it so that OnEnable restores
	/// it next time.
	/// </summary>
	public void SetMusicVolume(float vol) {
		InitMusicVolume (vol);
		PlayerPrefs.SetFloat ("MusicVolume", vol);
	}

	public void InitMusicVolume(float vol) {
		audioMusicGame.volume = vol;
		audioMusicMenu.volume = vol;
	}
}
