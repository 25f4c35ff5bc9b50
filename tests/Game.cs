using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One game started as the host starts it, in a fresh data folder, shared by the tests in turn.
/// </summary>
static class Game {
	public static readonly string Data = Directory.CreateTempSubdirectory().FullName;

	static Game() {
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", Data);
		Host.Start(new string[0]);
	}

	public static SceneController Controller => SceneController.getInstance();
	public static Character Me => Controller.characterMe;
	public static Character[] Exes => UnityEngine.Object.FindObjectsOfType(typeof(Character)).Cast<Character>().Where(c => c != Me).ToArray();

	/// <summary>
	/// Runs typed commands and returns what they printed.
	/// </summary>
	public static string Run(params string[] commands) {
		return Capture(() => commands.ToList().ForEach(Host.Run));
	}

	public static string Capture(Action action) {
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public static void Menu() {
		Application.LoadLevel("PageMainMenu");
		Run("frames 2");
	}

	public static string Play(string button = "buttonPlayBoy") {
		Menu();
		return Run("click " + button, "frames 1");
	}

	public static string Frames(int count) {
		return Run("frames " + count);
	}

	/// <summary>
	/// Runs frames until the condition holds, at most ten thousand.
	/// </summary>
	public static string Until(Func<bool> condition) {
		string output = "";
		for (int i = 0; i < 10000 && !condition(); i++) {
			output += Frames(1);
		}
		Assert.True(condition());
		return output;
	}

	static string Pixel(Vector3 p) {
		return Math.Round(p.x * 480 + 320) + " " + Math.Round(p.y * 480 + 480);
	}

	/// <summary>
	/// Drags the player far below the screen, where no ex comes.
	/// </summary>
	public static void Away() {
		Run("drag 320 480 320 -100000");
	}

	/// <summary>
	/// Drags the player onto the ex nearest the middle of the screen.
	/// </summary>
	public static string Touch() {
		Vector3 ex = Exes.Select(c => c.transform.position).OrderBy(p => Math.Abs(p.x) + Math.Abs(p.y)).First();
		return Run("drag " + Pixel(ex) + " " + Pixel(ex));
	}

	public static int Count(string output, string text) {
		return output.Split('\n').Count(l => l.Contains(text));
	}

	/// <summary>
	/// Starts the host as a new process with this data folder, types the input, returns its output.
	/// </summary>
	public static string Start(string data, string input, params string[] args) {
		var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "host.dll"));
		args.ToList().ForEach(info.ArgumentList.Add);
		info.Environment["XDG_DATA_HOME"] = data;
		using Process host = Process.Start(info);
		host.StandardInput.Write(input);
		host.StandardInput.Close();
		string output = host.StandardOutput.ReadToEnd();
		host.WaitForExit();
		return output;
	}
}
