// The start: plays the engine's part. It sets the screen and platform, builds the three scenes
// that the scripts expect, runs frames and reads typed commands until its input ends.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SA.Android.App;

public static class Host {
	/// <summary>
	/// Start runs once before any input. Each line from standard input then goes to Run, and the
	/// loop ends when ReadLine returns null at the end of input, so piping a file of commands
	/// replays a session.
	/// </summary>
	public static void Main(string[] args) {
		Start(args);
		string line;
		while ((line = Console.ReadLine()) != null) {
			Run(line);
		}
	}

	/// <summary>
	/// Optional arguments WIDTHxHEIGHT and a RuntimePlatform name; defaults 640x960, Android.
	/// </summary>
	public static void Start(string[] args) {
		Screen.width = 640;
		Screen.height = 960;
		Application.platform = RuntimePlatform.Android;
		foreach (string arg in args) {
			// An argument that splits on a lower-case x into exactly two parts is read as width
			// and height, so 720x1280 gives 720 by 1280. Any other argument is parsed as a
			// RuntimePlatform name, and a later argument of the same kind overrides an earlier
			// one. int.Parse and Enum.Parse throw on text they cannot read.
			string[] size = arg.Split('x');
			if (size.Length == 2) {
				Screen.width = int.Parse(size[0]);
				Screen.height = int.Parse(size[1]);
			} else {
				Application.platform = Enum.Parse<RuntimePlatform>(arg);
			}
		}
		Application.identifier = "com.example.avoidyourex";
		Application.productName = "Avoid Your Ex";
		// Settings and the remembered sign-in live in a subfolder, named after the identifier, of
		// the local application data folder, so they persist between runs.
		// SpecialFolderOption.Create makes only the base folder; the subfolder is made when
		// something is first saved.
		Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), Application.identifier);
		// The list order is the build order. LoadLevel(0) builds Init, and a script's
		// Application.LoadLevel finds its index here by name, so each name must match the one the
		// scripts ask for.
		Engine.scenes.Add(("Init", BuildFirst));
		Engine.scenes.Add(("PageMainMenu", BuildMainMenu));
		Engine.scenes.Add(("GameScene", BuildGameScene));
		Engine.LoadLevel(0);
		// Two frames run before the first command. The first sends Start and Update to what Init
		// built. A level that a script asks for during that frame is built at the frame's end, so
		// the second frame starts that scene.
		Engine.Frame();
		Engine.Frame();
	}

	public static void Run(string line) {
		// Empty entries are dropped so extra spaces don't shift the words; a blank line gives no
		// first word and falls to the help text.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault()) {
			case "frames":
				// The count is parsed again on each pass; a missing or non-numeric count throws,
				// and nothing in Main catches it.
				for (int i = 0; i < int.Parse(words[1]); i++) {
					Engine.Frame();
				}
				break;
			case "click":
				// The rest of the line is rejoined with single spaces, so a name containing spaces
				// can be given. A frame then runs so the click's effects happen before the next
				// command.
				Click(string.Join(" ", words.Skip(1)));
				Engine.Frame();
				break;
			case "drag":
				// Four numbers are needed. The drag starts at (X1, Y1), makes one move to (X2, Y2)
				// and ends there, with a frame after each event so handlers run between them.
				float[] p = words.Skip(1).Select(float.Parse).ToArray();
				IT_Gesture.DraggingStart(new DragInfo(new Vector2(p[0], p[1])));
				Engine.Frame();
				IT_Gesture.Dragging(new DragInfo(new Vector2(p[2], p[3])));
				Engine.Frame();
				IT_Gesture.DraggingEnd(new DragInfo(new Vector2(p[2], p[3])));
				Engine.Frame();
				break;
			case "pause":
			case "resume":
				// Every behaviour on an active object gets OnApplicationPause, with true for pause
				// and false for resume. No frame runs, so anything that waits on Update shows only
				// after a later frames command.
				Engine.SendAll("OnApplicationPause", words[0] == "pause");
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("Commands: frames N, click NAME, drag X1 Y1 X2 Y2, pause, resume, show");
				break;
		}
	}

	/// <summary>
	/// A UIButton is pressed and released, a UI Button clicked, else the dialog's button pressed.
	/// </summary>
	static void Click(string name) {
		// Only active objects are searched, and the first one with exactly this name wins.
		GameObject o = Engine.ActiveObjects.FirstOrDefault(g => g.name == name);
		// A UIButton gets OnMouseDown then OnMouseUp, as a tap would. When no active object has
		// this name, or it has neither kind of button, the name is tried as a label on the dialog
		// being shown.
		if (o?.GetComponent<UIButton>() != null) {
			o.SendMessage("OnMouseDown");
			o.SendMessage("OnMouseUp");
		} else if (o?.GetComponent<Button>() != null) {
			o.GetComponent<Button>().onClick.Invoke();
		} else if (!AN_AlertDialog.Press(name)) {
			Console.WriteLine("Nothing to click called " + name);
		}
	}

	static void Show() {
		GUITexture background = CameraBackground.getInstance().textureBackground;
		Console.WriteLine("Level: " + Application.loadedLevelName);
		Console.WriteLine("Background: " + background.texture?.name + ", tint " + background.color + ", inset " + background.pixelInset);
		// Objects are listed in creation order, after the level and the background.
		foreach (GameObject o in Engine.ActiveObjects) {
			string draws = string.Join(", ", o.GetComponents<Component>().Select(Draws).Where(d => d != null));
			if (draws == "") continue;
			Vector3 scale = o.transform.localScale, angles = o.transform.rotation.eulerAngles;
			// Position is in world coordinates. Scale is shown only when x differs from 1, and
			// rotation only when z is non-zero, so an untouched object prints just its position
			// and what it draws.
			Console.WriteLine(o.name + " at " + o.transform.position + (scale.x != 1 ? ", scale " + scale.x.ToString("F2") : "") + (angles.z != 0 ? ", turned " + angles.z.ToString("F0") : "") + ": " + draws);
		}
	}

	/// <summary>
	/// Only tk2d sprites, tk2d text and UI Text count as drawn. Returning null for any other
	/// component lets Show filter it out and skip objects that draw nothing.
	/// </summary>
	static string Draws(Component c) {
		switch (c) {
			case tk2dSprite s: return "sprite " + s.spriteName;
			case tk2dTextMesh t: return "text \"" + t.text + "\" " + t.color;
			case Text t: return "text \"" + t.text + "\" " + t.color;
			default: return null;
		}
	}

	/// <summary>
	/// position is in world coordinates because it is set after the parent. A button at (0.3, -0.5,
	/// -2) under a window at (0, 0, -2) gets the local position (0.3, -0.5, 0).
	/// </summary>
	static T Add<T>(string name, Vector3 position, Transform parent = null) where T : Component, new() {
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		o.transform.position = position;
		return o.AddComponent<T>();
	}

	static void AddAudio(Component owner, params string[] clips) {
		foreach (string clip in clips) {
			// Each clip gets its own AudioSource on the owner, in the order given; the clip is
			// only a named object.
			owner.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = clip };
		}
	}

	static UIButton AddButton(string name, string icon, Vector3 position, Transform parent = null) {
		UIButton button = Add<UIButton>(name, position, parent);
		// Background and icon are both tk2dSprite on one object, so GetComponent<tk2dSprite> finds
		// the background, which was added first.
		button.spriteBackground = button.gameObject.AddComponent<tk2dSprite>();
		button.spriteBackground.SetSprite("Button");
		button.spriteIcon = button.gameObject.AddComponent<tk2dSprite>();
		button.spriteIcon.SetSprite(icon);
		// This 0.4 by 0.4 box centred on the button is what Physics.Raycast and the trigger checks
		// see.
		button.gameObject.AddComponent<Collider>().size = new Vector3(0.4f, 0.4f, 0.1f);
		return button;
	}

	static Button AddLabelButton(string name, string label, Vector3 position, Action onClick) {
		Button button = Add<Button>(name, position);
		button.gameObject.AddComponent<Text>().text = label;
		button.onClick.AddListener(onClick);
		return button;
	}

	static Character AddCharacter(string name) {
		Character character = Add<Character>(name, Vector3.zero);
		character.spriteFace = character.gameObject.AddComponent<tk2dSprite>();
		// The fire sprite is a child so it moves with the character, and it starts inactive.
		character.spriteFire = Add<tk2dSprite>("fire", Vector3.zero, character.transform);
		character.spriteFire.SetSprite("Fire");
		character.spriteFire.gameObject.SetActive(false);
		character.gameObject.AddComponent<Collider>().size = new Vector3(Character.WIDTH, Character.HEIGHT, 0.1f);
		return character;
	}

	static tk2dCameraAnchor AddAnchor(string name, Camera camera, float x, float y) {
		tk2dCameraAnchor anchor = Add<tk2dCameraAnchor>(name, Vector3.zero, camera.transform);
		anchor.AnchorCamera = camera;
		anchor.corner = new Vector2(x, y);
		return anchor;
	}

	static void BuildFirst() {
		GameObject root = new GameObject("AppManager");
		root.AddComponent<AppManager>();
		root.AddComponent<GameManager>();
		// LoadLevel keeps or destroys objects by their root, so both managers share AppManager's
		// fate on a level load.
		AddAudio(Add<MusicManager>("MusicManager", Vector3.zero, root.transform), "Music Game", "Music Menu");
		AddAudio(Add<SoundManager>("SoundManager", Vector3.zero, root.transform), "Pop", "Punch", "Happy", "Game Lost");
		CameraBackground background = Add<CameraBackground>("CameraBackground", Vector3.zero);
		background.textureBackground = background.gameObject.AddComponent<GUITexture>();
	}

	static void BuildMainMenu() {
		PageMainMenu page = Add<PageMainMenu>("PageMainMenu", Vector3.zero);
		page.buttonPlayBoy = AddButton("buttonPlayBoy", "", new Vector3(-0.3f, 0, 0));
		page.buttonPlayGirl = AddButton("buttonPlayGirl", "", new Vector3(0.3f, 0, 0));
		// These are UI Buttons whose onClick calls the page's methods, so "click
		// buttonLeaderboard" reaches ClickedGameCenter directly.
		page.buttonLeaderboard = AddLabelButton("buttonLeaderboard", "Leaderboards", new Vector3(-0.3f, -0.6f, 0), page.ClickedGameCenter);
		AddLabelButton("buttonRate", "Rate", new Vector3(0.3f, -0.6f, 0), page.ClickedRate);
	}

	static void BuildGameScene() {
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.transform.position = new Vector3(0, 0, -10);
		Camera camera = cameraObject.AddComponent<Camera>();
		// With orthographicSize 1 and the camera at z -10, a 640 by 960 screen shows 2 units of
		// height. The anchor at (1, 1) lands at ((640 - 320) * 2 / 960, (960 - 480) * 2 / 960, -10
		// + 10) = (0.33, 1, 0).
		camera.orthographicSize = 1;
		CameraMain cameraMain = cameraObject.AddComponent<CameraMain>();
		cameraMain.tk2dCamera = cameraObject.AddComponent<tk2dUICamera>();
		cameraMain.anchorLowerLeft = AddAnchor("anchorLowerLeft", camera, 0, 0);
		cameraMain.anchorLowerRight = AddAnchor("anchorLowerRight", camera, 1, 0);
		cameraMain.anchorUpperLeft = AddAnchor("anchorUpperLeft", camera, 0, 1);
		cameraMain.anchorUpperRight = AddAnchor("anchorUpperRight", camera, 1, 1);

		SceneController controller = Add<SceneController>("SceneController", Vector3.zero);
		controller.cameraMain = cameraMain;
		controller.textMeshMessage = Add<tk2dTextMesh>("textMeshMessage", new Vector3(0, 0.4f, -1));
		controller.textMeshMessage.text = "Avoid your exes!";
		controller.textDayCounter = Add<Text>("textDayCounter", new Vector3(0, 0.9f, -1));
		controller.characterMe = AddCharacter("characterMe");
		controller.character = AddCharacter("character");
		// The character template leaves the scene along with its fire child, so it gets no
		// messages or trigger checks and cannot be clicked. Copies made from it with Instantiate
		// are woken and take part.
		Engine.Prefab(controller.character.gameObject);
		controller.dragBox = new GameObject("dragBox");
		controller.dragBox.transform.position = new Vector3(0, 0, -1);
		// A 4 by 4 box at z -1 is wider and taller than the 1.33 by 2 view, so every screen point
		// lies over it.
		controller.dragBox.AddComponent<Collider>().size = new Vector3(4, 4, 0.1f);

		// The window sits at z -2, nearer the camera than the dragBox, and its parts are its
		// children, so deactivating the window hides them too.
		GameoverWindow window = Add<GameoverWindow>("gameoverWindow", new Vector3(0, 0, -2));
		window.buttonQuit = AddButton("buttonQuit", "Quit", new Vector3(-0.3f, -0.5f, -2), window.transform);
		window.buttonRestart = AddButton("buttonRestart", "Restart", new Vector3(0.3f, -0.5f, -2), window.transform);
		window.textMeshDay = Add<tk2dTextMesh>("textMeshDay", new Vector3(0, 0.3f, -2), window.transform);
		window.spriteCharacter = Add<tk2dSprite>("spriteCharacter", new Vector3(0, 0, -2), window.transform);
		window.spriteCharacter.SetSprite("Game Over");
		controller.gameoverWindow = window;
	}
}
