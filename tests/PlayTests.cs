/*
 * Drives the shared game end to end through the Game helper: each test opens the menu or a run
 * with typed commands and frames, then checks scene objects, console output, or the output of a
 * separately started host process. All tests share one game, so saved state such as preferences
 * and sign-in files carries over from one test to the next. Several tests delete files under the
 * persistent data path first so they begin from a known state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests {
	/// <summary>
	/// Builds an opaque grey from one 0 to 255 channel value, so the expected colour matches the
	/// stored one exactly for Assert.Equal.
	/// </summary>
	static Color Tint(int grey) {
		return new Color32((byte) grey, (byte) grey, (byte) grey, 255);
	}

	[Fact]
	public void StartSetsTheFrameRateStretchesTheBackgroundAndKeepsTheManagers() {
		Game.Menu();
		// Taken before Play so that Assert.Same can prove the same manager object survives the
		// scene change rather than being replaced.
		AppManager app = AppManager.getInstance();
		Game.Play();
		Assert.Equal(30, Application.targetFrameRate);
		// The inset covers the whole 640 by 960 screen of the shared game, the same size
		// Game.Pixel maps world units onto.
		Assert.Equal(new Rect(0, 0, 640, 960).ToString(), CameraBackground.getInstance().textureBackground.pixelInset.ToString());
		Assert.Same(app, AppManager.getInstance());
		Assert.NotNull(MusicManager.getInstance());
		Assert.NotNull(SoundManager.getInstance());
	}

	[Fact]
	public void SignInIsInteractiveOnTheFirstStartAndSilentAfter() {
		// A fresh folder holds no saved sign-in, so the first start has to take the interactive
		// path.
		string data = Directory.CreateTempSubdirectory().FullName;
		string first = Game.Start(data, "show\n");
		Assert.Contains("Default SignIn Succeeded", first);
		// The silent attempt has to be logged as failed before the default flow is logged as
		// starting.
		Assert.True(first.IndexOf("Silent SignIn failed") < first.IndexOf("Starting the default Sign in flow"));
		Assert.Contains("Level: PageMainMenu", first);
		// The same folder again, with no input: what the first start saved lets the silent attempt
		// succeed, and no default flow text appears.
		string second = Game.Start(data, "");
		Assert.Contains("Silent SignIn Succeeded", second);
		Assert.DoesNotContain("Default", second);
	}

	[Fact]
	public void MainMenuShowsRandomIconsWithMenuMusicAndBackground() {
		Game.Menu();
		PageMainMenu page = (PageMainMenu) UnityEngine.Object.FindObjectsOfType(typeof(PageMainMenu))[0];
		// Each gender's icon ends in a random variant from 1 to 3.
		Assert.Matches("^Boy Me [1-3]$", page.buttonPlayBoy.spriteIcon.spriteName);
		Assert.Matches("^Girl Me [1-3]$", page.buttonPlayGirl.spriteIcon.spriteName);
		// Here the menu track is on the second audio source; during a run, the first source plays.
		Assert.True(MusicManager.getInstance().GetComponents<AudioSource>()[1].isPlaying);
		GUITexture background = CameraBackground.getInstance().textureBackground;
		Assert.Equal("Background Menu", background.texture.name);
		Assert.Equal(Tint(150), background.color);
	}

	[Theory]
	[InlineData("buttonPlayBoy", "Boy Me", "Girl ")]
	[InlineData("buttonPlayGirl", "Girl Me", "Boy ")]
	public void PlayShowsThatGendersFacesAndTheExesOfTheOther(string button, string face, string exes) {
		// Play loads the menu first, then clicks the given button.
		Game.Play(button);
		Assert.StartsWith(face, Game.Me.spriteFace.spriteName);
		Assert.Equal(4, Game.Exes.Length);
		Assert.All(Game.Exes, c => Assert.StartsWith(exes, c.spriteFace.spriteName));
		Assert.True(MusicManager.getInstance().GetComponents<AudioSource>()[0].isPlaying);
		Assert.Matches("^Background [1-3]$", CameraBackground.getInstance().textureBackground.texture.name);
		// After 5 frames the start message is partway through its fade. After 60 more frames it
		// has to be fully transparent.
		Game.Frames(5);
		Assert.InRange(Game.Controller.textMeshMessage.color.a, 0.1f, 0.9f);
		Game.Frames(60);
		Assert.Equal(0, Game.Controller.textMeshMessage.color.a);
	}

	[Fact]
	public void PlayCountsDaysMovesTheExesAndAddsOneEveryFiveSeconds() {
		Game.Play();
		// Moves the player out of reach so that no ex touches it while frames run.
		Game.Away();
		// The counter reads "Day N", so the second word is the number.
		int day = int.Parse(Game.Controller.textDayCounter.text.Split(' ')[1]);
		Vector3[] before = Game.Exes.Select(c => c.transform.position).ToArray();
		Game.Frames(10);
		Assert.Equal("Day " + (day + 1), Game.Controller.textDayCounter.text);
		// No ex may still stand at any position recorded before the ten frames.
		Assert.DoesNotContain(Game.Exes.Select(c => c.transform.position), p => before.Contains(p));
		// Stops one frame short of the five-second mark at the 30 frames per second checked in the
		// start test, so the count must still be four. The next frame adds the fifth ex.
		Game.Frames(150 - 4 - 10 - 1);
		Assert.Equal(4, Game.Exes.Length);
		Game.Frames(1);
		Assert.Equal(5, Game.Exes.Length);
	}

	[Fact]
	public void EachHundredDaysPulsesColoursAndUnlocksAnAchievementUpToLevelEight() {
		// One expected counter colour per hundred days. Levels 8 and 9 are both white.
		Color[] colours = { Color.yellow, Color.green, Color.blue, Color.red, Color.grey, Color.gray, Color.black, Color.white, Color.white };
		Game.Play();
		Game.Away();
		Text counter = Game.Controller.textDayCounter;
		// Level 9 (day 900) shows that the colour and the pulse go on, while no ninth achievement
		// is unlocked.
		for (int level = 1; level <= 9; level++) {
			// Until joins the output of every frame it runs, so the counts below cover exactly the
			// span since the previous hundred.
			string output = Game.Until(() => counter.text == "Day " + level * 100);
			Assert.Equal(colours[level - 1], counter.color);
			Assert.Equal(level <= 8 ? 1 : 0, Game.Count(output, "Achievement ACHIEVEMENT_" + level));
			Assert.Equal(level <= 8 ? 1 : 0, Game.Count(output, "unlocked"));
			Game.Frames(5);
			// Five frames into the pulse, the counter has grown past 1.2 times its size.
			Assert.True(counter.transform.localScale.x > 1.2f);
		}
	}

	[Fact]
	public void EveryTickCullsTheExesOffScreenAndAddsOneUpToFifteen() {
		Game.Play();
		Character gone = Game.Exes[0];
		for (int i = 0; i < 20; i++) {
			// Every ex is put on screen each round, then the chosen one is moved to y = 2, beyond
			// the 0.9 height, so only that one is culled.
			Array.ForEach(Game.Exes, c => c.transform.position = new Vector3(0.3f, 0.5f, 0));
			gone.transform.position = new Vector3(0, 2, 0);
			// Twenty direct ticks reach the cap of fifteen from the starting four, even after the
			// culled ex is removed.
			Game.Controller.gameObject.SendMessage("UpdateGameState");
		}
		// Unity's == reports a destroyed object as null.
		Assert.True(gone == null);
		Assert.Equal(15, Game.Exes.Length);
		Assert.All(Game.Exes, c => Assert.Equal(c.isFire(), c.spriteFire.gameObject.activeSelf));
	}

	[Fact]
	public void DragPutsThePlayerUnderTheFinger() {
		Game.Play();
		// Drags from the screen centre (320, 480) to (400, 560). That is 80 pixels right and up,
		// and at 480 pixels per world unit it moves the player 1/6 unit each way from the origin.
		Game.Run("drag 320 480 400 560");
		Assert.Equal(new Vector3(1 / 6f, 1 / 6f, 0).ToString(), Game.Me.transform.position.ToString());
	}

	[Fact]
	public void DragMovesNothingWhenItStartsOffTheDragBoxOrThePlayerIsDead() {
		Game.Play();
		// The start point y 5000 lies far outside the drag box, so the player stays at the origin.
		Game.Run("drag 320 5000 400 560");
		Assert.Equal(Vector3.zero.ToString(), Game.Me.transform.position.ToString());
		// Touch kills the player, so a later drag from the centre has to leave it where it died.
		Game.Touch();
		Vector3 dead = Game.Me.transform.position;
		Game.Run("drag 320 480 400 560");
		Assert.Equal(dead.ToString(), Game.Me.transform.position.ToString());
	}

	[Fact]
	public void TouchEndsTheRunWithPunchesAShakeASpinAndTheGameOverWindow() {
		Game.Play();
		// The output of the touch itself is kept, so punches printed on that step are counted too.
		string output = Game.Touch();
		float shake = 0;
		// Keeps the largest camera tilt seen over 20 frames to catch the shake.
		for (int i = 0; i < 20; i++) {
			output += Game.Frames(1);
			shake = Math.Max(shake, Math.Abs(Game.Controller.cameraMain.transform.rotation.eulerAngles.z));
		}
		Assert.InRange(shake, 1, 90);
		// The shake has to end with the camera level, to three decimals.
		Assert.Equal(0, Game.Controller.cameraMain.transform.rotation.eulerAngles.z, 3);
		Assert.Equal("Dead", Game.Me.spriteFace.spriteName);
		Assert.Equal(3, Game.Count(output, "Punch plays"));
		Assert.Contains("Music Menu plays", output);
		Assert.Contains("Device: vibrates", output);
		// The window is still hidden here. It has to appear within the next 40 frames.
		Assert.False(Game.Controller.gameoverWindow.gameObject.activeSelf);
		output = Game.Frames(40);
		Assert.True(Game.Controller.gameoverWindow.gameObject.activeSelf);
		Assert.InRange(Math.Abs(Game.Me.transform.rotation.eulerAngles.z), 450, 539);
		string days = Game.Controller.gameoverWindow.textMeshDay.text;
		Assert.Matches("^[0-9]+ Days$", days);
		// The recorded score is the day number shown in the window.
		Assert.Contains("score " + days.Split(' ')[0] + " recorded", output);
	}

	[Fact]
	public void RatePromptPastHundredDaysOpensTheStorePage() {
		// Deleting saved preferences clears any earlier record that the rate prompt was shown.
		File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
		Game.Play();
		Game.Away();
		Game.Until(() => Game.Controller.textDayCounter.text == "Day 101");
		Game.Touch();
		// The prompt appears within 60 frames of death, and clicking Rate opens the store page.
		Assert.Contains("Dialog: Rate", Game.Frames(60));
		Assert.Contains("Activity: opens android.intent.action.VIEW market://details?id=com.example.avoidyourex", Game.Run("click Rate"));
	}

	[Fact]
	public void RatePromptComesOnlyOnceAndOnlyPastHundredDaysElseAnAdOneTimeInThree() {
		File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
		Game.Play();
		GameoverWindow window = Game.Controller.gameoverWindow;
		// Thirty games ending at day 100, which is not past the threshold, must never prompt. Ads
		// are random, so their count is only bounded to rule out always and never.
		string output = Game.Capture(() => Enumerable.Range(0, 30).ToList().ForEach(i => window.Show(100)));
		Assert.DoesNotContain("Dialog", output);
		Assert.InRange(Game.Count(output, "an ad is shown"), 1, 29);
		// The first game past 100 days prompts instead of showing an ad. The next one does not
		// prompt again.
		output = Game.Capture(() => window.Show(101));
		Assert.Contains("Dialog: Rate", output);
		Assert.DoesNotContain("an ad is shown", output);
		Assert.DoesNotContain("Dialog", Game.Capture(() => window.Show(101)));
	}

	[Fact]
	public void RestartPlaysAgainAndQuitGoesBackToTheMenu() {
		Game.Play();
		Game.Touch();
		Game.Frames(60);
		// Clearing the texture proves that Restart picks a background again.
		CameraBackground.getInstance().textureBackground.texture = null;
		Game.Run("click buttonRestart");
		Assert.Matches("^Background [1-3]$", CameraBackground.getInstance().textureBackground.texture.name);
		Assert.False(Game.Controller.gameoverWindow.gameObject.activeSelf);
		// Restart keeps the gender chosen at Play, which is the boy by default.
		Assert.StartsWith("Boy Me", Game.Me.spriteFace.spriteName);
		Assert.Equal(4, Game.Exes.Length);
		Assert.Equal("Day 0", Game.Controller.textDayCounter.text);
		Game.Touch();
		Game.Frames(60);
		Game.Run("click buttonQuit");
		Assert.Equal("PageMainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void MenuOpensTheStorePageAndTheLeaderboardsWhenSignedIn() {
		Game.Menu();
		Assert.Contains("Activity: opens android.intent.action.VIEW market://details?id=com.example.avoidyourex", Game.Run("click buttonRate"));
		string output = Game.Run("click buttonLeaderboard");
		Assert.Contains("Activity: opens SHOW_ALL_LEADERBOARDS", output);
		Assert.Contains("Activity: proxy finished", output);
		// With the saved sign-in file gone, the leaderboard request fails and no activity is
		// opened.
		File.Delete(Path.Combine(Application.persistentDataPath, "GoogleSignIn.txt"));
		output = Game.Run("click buttonLeaderboard");
		Assert.Contains("Failed to Get leaderboards Intent", output);
		Assert.DoesNotContain("Activity", output);
	}

	[Fact]
	public void VolumesAreAppliedSavedAndAppliedOnTheNextStart() {
		Game.Menu();
		MusicManager.getInstance().SetMusicVolume(0.25f);
		SoundManager.getInstance().SetSoundVolume(0.5f);
		Assert.All(MusicManager.getInstance().GetComponents<AudioSource>(), a => Assert.Equal(0.25f, a.volume));
		Assert.All(SoundManager.getInstance().GetComponents<AudioSource>(), a => Assert.Equal(0.5f, a.volume));
		// A separate host process uses the same data folder, so it reads the saved volumes when it
		// starts.
		string output = Game.Start(Game.Data, "click buttonPlayBoy\n");
		Assert.Contains("Music Menu plays at volume 0.25", output);
		Assert.Contains("Pop plays at volume 0.5", output);
		// Restores full volume for the later tests that share the game.
		MusicManager.getInstance().SetMusicVolume(1);
		SoundManager.getInstance().SetSoundVolume(1);
	}

	[Fact]
	public void PauseAndResumeAreLogged() {
		Assert.Contains("Application paused.", Game.Run("pause"));
		Assert.Contains("Application has resumed", Game.Run("resume"));
	}

	[Theory]
	[InlineData("640x1136", "IPhonePlayer", 1.25f)]
	[InlineData("640x960", "IPhonePlayer", 1f)]
	[InlineData("640x1136", "Android", 1f)]
	public void OnlyTheIPhone5ScreenZoomsTheCamera(string screen, string platform, float size) {
		// The extra arguments set the screen size and the platform, and "show" prints the
		// character lines.
		string output = Game.Start(Directory.CreateTempSubdirectory().FullName, "click buttonPlayBoy\nframes 1\nshow\n", screen, platform);
		// Takes the largest absolute value of the second comma-separated field among the character
		// lines. It has to fall within 0.05 below the expected camera size.
		float top = output.Split('\n').Where(l => l.StartsWith("character")).Select(l => Math.Abs(float.Parse(l.Split(", ")[1]))).Max();
		Assert.InRange(top, size - 0.05f, size);
	}

	[Fact]
	public void CameraGivesWorldUnitsPerPixel() {
		Game.Play();
		// On 640 by 960, the width and height readings are two world units divided by the pixel
		// count.
		Assert.Equal(1f, Game.Controller.cameraMain.getOrthographicSize());
		Assert.Equal(2f / 640, Game.Controller.cameraMain.getOrthographicWidth());
		Assert.Equal(2f / 960, Game.Controller.cameraMain.getOrthographicHeight());
		Assert.Equal(0.9f, SceneController.HEIGHT);
	}

	[Fact]
	public void AdsFollowRemoveAdsAndShowWhenReady() {
		Game.Menu();
		// A RemoveAds preference of 1 disables ads, and 0 enables them.
		PlayerPrefs.SetInt("RemoveAds", 1);
		Assert.False(AppManager.getInstance().IsAdsEnabled());
		PlayerPrefs.SetInt("RemoveAds", 0);
		Assert.True(AppManager.getInstance().IsAdsEnabled());
		Assert.Contains("an ad is shown", Game.Capture(AppManager.getInstance().ShowAd));
	}
}
