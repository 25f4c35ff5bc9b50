/*
 * Runs the game-over panel. It is hidden at Awake and shown with the day count. On show it either
 * asks once for a store rating or sometimes shows an ad, and it submits the day count to the
 * Google Play time leaderboard. Its quit and restart buttons hide the panel and hand control to
 * GameManager, and their handlers stay attached only while the panel is enabled.
 */
using UnityEngine;

using SA.Android.App;
using SA.Android.GMS.Games;

public class GameoverWindow : MonoBehaviour {
	
	public UIButton buttonQuit;
	public UIButton buttonRestart;
	
	public tk2dTextMesh textMeshDay;

	public tk2dSprite spriteCharacter;
	
	private int day;
	private void OnEnable() {
		// Subscribed here and removed in OnDisable, so hiding the panel detaches the handlers and
		// showing it again adds no duplicates.
		buttonQuit.OnClick += ClickedQuit;
		buttonRestart.OnClick += ClickedRestart;
	}
	
	private void OnDisable() {
		buttonQuit.OnClick -= ClickedQuit;
		buttonRestart.OnClick -= ClickedRestart;
	}
	
	public void Awake() {
		transform.gameObject.SetActive(false);
		buttonQuit.gameObject.SetActive(false);
		buttonRestart.gameObject.SetActive(false);
	}
	
	public void ClickedQuit(UIButton button) {
		Hide ();
		GameManager.getInstance().ExitGameLevel();
	}

	public void ClickedRestart(UIButton button) {
		Hide ();
		GameManager.getInstance().RestartGame();
	}

	string getShareMessage() {
		string name = "Girl";
		// The name is the opposite of the player's gender, so a girl player's message names
		// ex-boyfriends.
		if (GameManager.getInstance().getGender() == Gender.GIRL) {
			name = "Boy";
		}
		return "I managed to avoid my Ex-" + name + "friends for " + day +" days! Try beating me in #AvoidYourEx! http://share.example/game";
	}

	void OnPostFailed() {		
		Debug.Log("LevelCompleteWindow OnPostFailed");		
	}
	
	void OnPostSuccses() {				
		Debug.Log("LevelCompleteWindow OnPostSuccses");		
	}

	public void Show(int day) {
		// The rating dialog appears only after more than 100 days and only while no request is
		// stored. Otherwise an ad has a one-in-three chance, since Random.Range(0,3) returns 0, 1
		// or 2.
		if (day > 100 && GetAskReviewCount () == 0) {
			AskForReview();
		} else {
			if(Random.Range(0,3) == 0)
				AppManager.getInstance().ShowAd();
		}

		this.transform.localScale = Vector3.one;
		transform.gameObject.SetActive(true);
		buttonQuit.gameObject.SetActive(true);
		buttonRestart.gameObject.SetActive(true);
		this.spriteCharacter.gameObject.SetActive(true);
		
		this.day = day;
		textMeshDay.text = this.day + " Days";
		
		//add score to leaderboard
		AN_LeaderboardsClient client =  AN_Games.GetLeaderboardsClient();
		// The submitted score is the number of days survived.
		client.SubmitScore(GameManager.LEADERBOARD_TIME, this.day, string.Empty); 
	}

	void AskForReview()
	{
		string appName =  Application.productName;
		string appBundleId = Application.identifier; 

		SA.Android.App.AN_AlertDialog dialog = new SA.Android.App.AN_AlertDialog(AN_DialogTheme.Default);
		dialog.Title = "Rate Avoid Your Ex";
		dialog.Message = "If you enjoy Avoid Your Ex, please take a moment to rate it. Thanks for your support!";
		dialog.SetNegativeButton("No, thanks", () => {
			Debug.Log("dialog: No, thanks button was clicked");
		});
		
		dialog.SetNeutralButton("Remind me later", () => {
			Debug.Log("dialog: Remind me later button was clicked");	
		});
		
		dialog.SetPositiveButton("Rate", () => {
			Debug.Log("dialog: Rate button was clicked");	
			AppManager.getInstance().OpenGooglePlayPage();
		});
		
		dialog.Show();

		// Counted when the dialog is shown, whichever button is pressed, so later Show calls skip
		// the dialog.
		PlayerPrefs.SetInt ("ASK_REVIEW_COUNT", GetAskReviewCount () + 1);
	}

	private int GetAskReviewCount() {
		return PlayerPrefs.GetInt ("ASK_REVIEW_COUNT", 0); // 0 is the default value
	}
	
	private void Hide() {
		transform.gameObject.SetActive(false);
		buttonQuit.gameObject.SetActive(false);
		buttonRestart.gameObject.SetActive(false);
		this.spriteCharacter.gameObject.SetActive(false);
	}
	
}
