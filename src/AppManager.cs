/*
 * Keeps one persistent application object that sorts the iOS screen shape into a platform value,
 * starts Google Play Games sign-in and then loads the main menu. Other scripts reach it through
 * getInstance, which finds the scene object on first use and caches it in a static field. It also
 * decides from a stored preference whether ads are on, shows an ad that is ready, and opens this
 * app's store page through an Android view intent.
 */
using UnityEngine;
using SA.Android.App;
using SA.Android.GMS.Games;
using SA.Android.Content;

using SA.Android.GMS.Auth;

using System;

public class AppManager : MonoBehaviour {
	
	private static AppManager instance = null;
	/// <summary>
	/// Static, so the flag lasts across scene loads: the first AppManager to wake keeps itself
	/// between scenes, and a later one destroys its own game object.
	/// </summary>
	private static bool created = false;
	private Platform platform;
	private bool gamecenter;

	/// <summary>
	/// Expects at least one AppManager in the scene on the first call, since obj[0] is read without
	/// a length check.
	/// </summary>
	public static AppManager getInstance() {
		if (instance == null) {
			UnityEngine.Object[] obj = FindObjectsOfType(typeof(AppManager));
			if (obj.Length > 1) {
				Debug.Log("More than one instance of ApplicationManager was created");	
			}
			instance = (AppManager) obj[0];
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
		Application.targetFrameRate = 30;
		platform = Platform.OTHER;
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			// Height-to-width ratio times ten, truncated by integer division. For example,
			// 1136x640 gives 11360/640 = 17, which maps to IPHONE_5; a ratio not listed leaves
			// OTHER.
			int ratio = (Screen.height * 10) / Screen.width;
			switch(ratio) {
			case 17:
				platform = Platform.IPHONE_5;
				break;
			case 15:
				platform = Platform.IPHONE_4;
				break;
			case 13:	
				platform = Platform.IPAD;
				break;
			}
		} 


		//init gpgs
		AN_GoogleSignInOptions.Builder builder = new AN_GoogleSignInOptions.Builder(AN_GoogleSignInOptions.DEFAULT_GAMES_SIGN_IN);
		
		AN_GoogleSignInOptions options = builder.Build();
		
		AN_GoogleSignInClient client = AN_GoogleSignIn.GetClient(options);
		
		//first try to Silent Sign In
		bool signedIn = false;
		Debug.Log("Starting Silient SignIn");
		// The answer comes after SilentSignIn returns, so the default flow starts from its callback.
		client.SilentSignIn((AN_GoogleSignInResult signInResult) => {
			Debug.Log("Silent SignIn StatusCode: " + signInResult.StatusCode);
			
			if(signInResult.IsSucceeded) {
				Debug.Log("Silent SignIn Succeeded");
				
				//Sign in successfully happened. 
				signedIn = true;
				return;
			} else {
				Debug.Log("Silent SignIn failed: " + signInResult.Error.FullMessage);
			}
			
			if(!signedIn) {
				Debug.Log("Starting the default Sign in flow");
				
				client.SignIn ((AN_GoogleSignInResult signInResult) => {
					Debug.Log("Default Sign In StatusCode: " + signInResult.StatusCode);
					
					if(signInResult.IsSucceeded) {
						Debug.Log("Default SignIn Succeeded");
					}
					else {
						Debug.Log("Default SignIn failed: " + signInResult.Error.FullMessage);
					}
				});
			}
		});
		//End init gpgs

		Application.LoadLevel("PageMainMenu");
	}
	
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) { 
			Debug.Log("Application paused."); 
		} else { 
			Debug.Log("Application has resumed"); 
		}
	}
	
	public Platform getPlatform() {
		return platform;
	}

	void OnAuthFailed() {
		Debug.Log("GameCenter authorization failed");
	}

	public bool IsGameCenterEnabled() {
		return this.gamecenter;
	}
	
	public bool IsAdsEnabled() {
		// Ads stay on unless the stored RemoveAds value is exactly 1; a missing key reads as 0.
		if(PlayerPrefs.GetInt("RemoveAds") == 1) {
			return false;
		} else {
			return true;
		}
	}

	public void ShowAd() {
		// When no ad is ready, nothing is shown or queued.
		if (UnityEngine.Advertisements.Advertisement.IsReady ()) {
			UnityEngine.Advertisements.Advertisement.Show();
		} 

	}

	public void OpenGooglePlayPage() {
		Uri uri = new Uri("market://details?id=" + Application.identifier);
		AN_Intent intent = new AN_Intent("android.intent.action.VIEW", uri); 
		AN_MainActivity.Instance.StartActivity(intent);
	}
}
