// Stand-in for the Android native plug-in (SA.Android.*, SA.Foundation.Templates). Sign-in and the
// games services are not rebuilt: the account is remembered in a file under persistentDataPath, and
// the services, activities and dialog print what the game hands them. Only the members called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using SA.Android.Content;
using SA.Foundation.Templates;

namespace SA.Foundation.Templates {
	public class SA_Error {
		public string FullMessage;
	}

	public class SA_Result {
		public SA_Error Error;
		public bool IsSucceeded => Error == null;
	}
}

namespace SA.Android.GMS.Auth {
	public class AN_GoogleSignInOptions {
		public static AN_GoogleSignInOptions DEFAULT_GAMES_SIGN_IN = new AN_GoogleSignInOptions();

		public class Builder {
			AN_GoogleSignInOptions options;

			public Builder(AN_GoogleSignInOptions options) {
				this.options = options;
			}

			public AN_GoogleSignInOptions Build() {
				return options;
			}
		}
	}

	public class AN_GoogleSignInResult : SA_Result {
		public int StatusCode => IsSucceeded ? 0 : 4;
	}

	public static class AN_GoogleSignIn {
		internal static string Account => Path.Combine(Application.persistentDataPath, "GoogleSignIn.txt");

		public static AN_GoogleSignInClient GetClient(AN_GoogleSignInOptions options) {
			return new AN_GoogleSignInClient();
		}
	}

	public class AN_GoogleSignInClient {
		/// <summary>
		/// Succeeds only when an account signed in before on this device. As on a device, the answer
		/// comes on the frame, after the call has returned.
		/// </summary>
		public void SilentSignIn(Action<AN_GoogleSignInResult> callback) {
			bool known = File.Exists(AN_GoogleSignIn.Account);
			Engine.answers.Add(() => callback(new AN_GoogleSignInResult { Error = known ? null : new SA_Error { FullMessage = "no account has signed in on this device" } }));
		}

		/// <summary>
		/// The player signs in; the device remembers the account. The answer comes on the frame.
		/// </summary>
		public void SignIn(Action<AN_GoogleSignInResult> callback) {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(AN_GoogleSignIn.Account, Application.identifier);
			Console.WriteLine("Google Play Games: the player signs in");
			Engine.answers.Add(() => callback(new AN_GoogleSignInResult()));
		}
	}
}

namespace SA.Android.GMS.Games {
	public class AN_IntentResult : SA_Result {
		public AN_Intent Intent;
	}

	public static class AN_Games {
		public static AN_LeaderboardsClient GetLeaderboardsClient() {
			return new AN_LeaderboardsClient();
		}

		public static AN_AchievementsClient GetAchievementsClient() {
			return new AN_AchievementsClient();
		}
	}

	public class AN_LeaderboardsClient {
		public void SubmitScore(string leaderboardId, long score, string scoreTag) {
			Console.WriteLine("Leaderboard " + leaderboardId + ": score " + score + " recorded");
		}

		/// <summary>
		/// Gives the intent that shows all leaderboards when a player is signed in, else an error.
		/// </summary>
		public void GetAllLeaderboardsIntent(Action<AN_IntentResult> callback) {
			bool signedIn = File.Exists(SA.Android.GMS.Auth.AN_GoogleSignIn.Account);
			callback(signedIn ? new AN_IntentResult { Intent = new AN_Intent("SHOW_ALL_LEADERBOARDS", null) } : new AN_IntentResult { Error = new SA_Error { FullMessage = "no player is signed in" } });
		}
	}

	public class AN_AchievementsClient {
		public void Unlock(string achievementId) {
			Console.WriteLine("Achievement " + achievementId + " unlocked");
		}
	}
}

namespace SA.Android.Content {
	public class AN_Intent {
		public string Action;
		public Uri Data;

		public AN_Intent(string action, Uri uri) {
			Action = action;
			Data = uri;
		}

		public override string ToString() {
			return Action + (Data == null ? "" : " " + Data.OriginalString);
		}
	}
}

namespace SA.Android.App {
	public class AN_ActivityResult {
	}

	public class AN_MainActivity {
		public static AN_MainActivity Instance = new AN_MainActivity();

		public void StartActivity(AN_Intent intent) {
			Console.WriteLine("Activity: opens " + intent);
		}
	}

	/// <summary>
	/// Opens the activity, and answers as the user closes it.
	/// </summary>
	public class AN_ProxyActivity {
		public void StartActivityForResult(AN_Intent intent, Action<AN_ActivityResult> callback) {
			Console.WriteLine("Activity: opens " + intent + ", then the user closes it");
			callback(new AN_ActivityResult());
		}

		public void Finish() {
			Console.WriteLine("Activity: proxy finished");
		}
	}

	public enum AN_DialogTheme { Default }

	/// <summary>
	/// Show prints the dialog and keeps it until the host presses one of its buttons.
	/// </summary>
	public class AN_AlertDialog {
		public static AN_AlertDialog Shown;
		public string Title, Message;
		List<(string label, Action action)> buttons = new List<(string, Action)>();

		public AN_AlertDialog(AN_DialogTheme theme) {
		}

		public void SetNegativeButton(string label, Action action) {
			buttons.Add((label, action));
		}

		public void SetNeutralButton(string label, Action action) {
			buttons.Add((label, action));
		}

		public void SetPositiveButton(string label, Action action) {
			buttons.Add((label, action));
		}

		public void Show() {
			Shown = this;
			Console.WriteLine("Dialog: " + Title + "\n  " + Message + "\n  " + string.Concat(buttons.Select(b => "[" + b.label + "] ")));
		}

		/// <summary>
		/// Presses the button with that label on the dialog shown; false when there is none.
		/// </summary>
		public static bool Press(string label) {
			Action action = Shown?.buttons.FirstOrDefault(b => b.label == label).action;
			if (action == null) return false;
			Shown = null;
			action();
			return true;
		}
	}
}
