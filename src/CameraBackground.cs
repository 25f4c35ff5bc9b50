/*
 * Keeps one persistent full-screen background texture and swaps its image and tint each time a
 * scene finishes loading: the game scene gets a randomly picked background, and every other scene
 * gets the menu background.
 */
using UnityEngine;
using DG.Tweening;

public class CameraBackground : MonoBehaviour {

	private static CameraBackground instance;
	private bool created = false;
	
	public GUITexture textureBackground;
	Sequence sequence;
	
	public static CameraBackground getInstance() {
		if (instance == null) {
			Object[] obj = FindObjectsOfType(typeof(CameraBackground));
			if (obj.Length > 1) {
				Debug.Log("More than one instance of CameraBackground was created");	
			}
			instance = (CameraBackground) obj[0];
		}
		return instance;
	}
	
	void Awake() {
		if(!created) {
			DontDestroyOnLoad(this);
			created = true;
		} else {
			Destroy(gameObject);
		}
	}
	
	void Start () {	
		// Stretches the texture over the whole screen in pixels, once at start.
		textureBackground.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
	}
	
	void OnLevelWasLoaded(int level) {
		Debug.Log(Application.loadedLevelName+ " is loaded");
		switch(Application.loadedLevelName) {
			case "GameScene":
				ChangeBackground();
				break;
			default:
				textureBackground.color = new Color32(150,150,150,255);
				textureBackground.texture = (Texture) Resources.Load("Background Menu"); 
				break;
		}
	}

	public void ChangeBackground() {
		// The integer Random.Range excludes its upper bound, so rand is 1, 2 or 3 and loads
		// Background 1 to Background 3; only 2 gets the darker tint.
		int rand = Random.Range(1,4);
		textureBackground.texture = (Texture) Resources.Load("Background "+rand);
		if (rand == 1) {
			textureBackground.color = new Color32 (150, 150, 150, 255); 
		} else if (rand == 2) {
			textureBackground.color = new Color32 (125, 125, 125, 255); 
		} else if (rand == 3) {
			textureBackground.color = new Color32 (150, 150, 150, 255); 
		}
	}
}
