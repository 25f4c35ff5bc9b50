/*
 * Holds game state shared across scenes: the gender picked for a run, the Google Play leaderboard
 * and achievement ids, and scene changes between the menu and the game. StartGame stores the
 * gender before loading the game scene, so Character.Reset and the game-over message read that
 * value afterward.
 */
using UnityEngine;
using SA.Android.App;
using SA.Android.GMS.Games;

public class GameManager : MonoBehaviour {

	private static GameManager instance;
	private bool created = false;
	private Gender gender;
	
	// Leaderboard and achievement ids for google play
	public static string LEADERBOARD_TIME = "LEADERBOARD_ID_PLACEHOLDER";
	public static string ACHIEVEMENT_1 = "ACHIEVEMENT_1_ID_PLACEHOLDER";
	public static string ACHIEVEMENT_2 = "ACHIEVEMENT_2_ID_PLACEHOLDER";
	public static string ACHIEVEMENT_3 = "ACHIEVEMENT_3_ID_PLACEHOLDER";
	public static string ACHIEVEMENT_4 = "ACHIEVEMENT_4_ID_PLACEHOLDER";
	public static string ACHIEVEMENT_5 = "ACHIEVEMENT_5_ID_PLACEHOLDER";
	public static string ACHIEVEMENT_6 = "ACHIEVEMENT_6_ID_PLACEHOLDER";
	public static string ACHIEVEMENT_7 = "ACHIEVEMENT_7_ID_PLACEHOLDER";
	public static string ACHIEVEMENT_8 = "ACHIEVEMENT_8_ID_PLACEHOLDER";
	
	public static GameManager getInstance() {
		if (instance == null) {
			Object[] obj = FindObjectsOfType(typeof(GameManager));
			if (obj.Length > 1) {
				Debug.Log("More than one instance of GameManager was created");	
			}
			instance = (GameManager) obj[0];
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
	
	public void StartGame(Gender gender) {
		this.gender = gender;
		// The gender must be set before this load, because objects in the new scene read it when
		// they start.
		Application.LoadLevel("GameScene");
	}
	
	public void RestartGame() {
		// Restarts in place without reloading the scene, then picks a fresh background; this
		// happens only when SceneController.getInstance returns an object.
		if(SceneController.getInstance() != null) {
			SceneController.getInstance().StartGame();
			CameraBackground.getInstance().ChangeBackground();
		}
	}

	public void ExitGameLevel() {
		Application.LoadLevel("PageMainMenu");
	}

	public Gender getGender() {
		return gender;
	}
}
