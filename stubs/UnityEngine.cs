// Stand-in for the game engine (UnityEngine, UnityEngine.UI, UnityEngine.Advertisements): a plain,
// headless player loop with only the members that the game and its start (host/) call. Nothing is
// drawn; the host prints what would be on the screen. The ad service is not rebuilt: it is always
// ready and prints that an ad was shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// The player loop that the host drives: scenes in build order, the frame, and the messages.
	/// </summary>
	public static class Engine {
		public static List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static bool building;
		internal static string pendingLevel;
		static List<(MonoBehaviour target, string method, double time, float repeat)> invokes = new List<(MonoBehaviour, string, double, float)>();
		internal static List<Action> answers = new List<Action>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static double time;

		public static IEnumerable<GameObject> ActiveObjects => objects.Where(o => o.activeInHierarchy).ToArray();

		/// <summary>
		/// Destroys every object whose root is not kept, builds the scene, then wakes what it built.
		/// </summary>
		public static void LoadLevel(int index) {
			foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.kept).ToArray()) {
				Object.Destroy(o);
			}
			int first = objects.Count;
			building = true;
			scenes[index].build();
			building = false;
			Application.loadedLevelName = scenes[index].name;
			Wake(objects.Skip(first).ToArray());
		}

		/// <summary>
		/// Keeps a built object out of the scene, as a prefab is: no messages, no physics, not found.
		/// </summary>
		public static void Prefab(GameObject prefab) {
			objects.Remove(prefab);
			foreach (Transform child in prefab.transform.children) {
				Prefab(child.gameObject);
			}
		}

		public static void Frame() {
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started).ToArray()) {
				b.started = true;
				b.Send("Start");
			}
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started).ToArray()) {
				if (b.gameObject.activeInHierarchy) b.Send("Update");
			}
			time += Time.deltaTime;
			while (true) {
				var due = invokes.Where(i => i.time <= time + 0.0001).OrderBy(i => i.time).FirstOrDefault();
				if (due.target is null) break;
				invokes.Remove(due);
				if (due.target.destroyed) continue;
				if (due.repeat > 0) invokes.Add((due.target, due.method, due.time + due.repeat, due.repeat));
				due.target.Send(due.method);
			}
			foreach (Action answer in answers.ToArray()) {
				answers.Remove(answer);
				answer();
			}
			TriggerStep();
			if (pendingLevel != null) {
				int index = scenes.FindIndex(s => s.name == pendingLevel);
				pendingLevel = null;
				LoadLevel(index);
				SendAll("OnLevelWasLoaded", index);
			}
		}

		public static void SendAll(string message, params object[] args) {
			foreach (MonoBehaviour b in Behaviours().ToArray()) {
				b.Send(message, args);
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours() {
			return ActiveObjects.SelectMany(o => o.components.OfType<MonoBehaviour>());
		}

		internal static IEnumerable<Collider> Colliders() {
			return ActiveObjects.SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled);
		}

		/// <summary>
		/// Two enabled colliders that start to overlap both get OnTriggerEnter with the other one.
		/// </summary>
		static void TriggerStep() {
			Collider[] colliders = Colliders().ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (!a.Overlaps(b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b)) || !a.enabled || !b.enabled) continue;
					a.gameObject.SendMessage("OnTriggerEnter", b);
					b.gameObject.SendMessage("OnTriggerEnter", a);
				}
			}
			touching = now;
		}

		internal static void Wake(IEnumerable<GameObject> list) {
			foreach (GameObject o in list) {
				Sync(o, false);
			}
		}

		/// <summary>
		/// Sends Awake on a behaviour's first activation, then OnEnable or OnDisable as its object
		/// turns active or inactive.
		/// </summary>
		internal static void Sync(GameObject o, bool children) {
			if (building) return;
			foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray()) {
				if (!b.awoken && o.activeInHierarchy) {
					b.awoken = true;
					b.Send("Awake");
				}
				bool on = b.awoken && o.activeInHierarchy && !o.destroyed;
				if (on != b.enabledSent) {
					b.enabledSent = on;
					b.Send(on ? "OnEnable" : "OnDisable");
				}
			}
			if (children) {
				foreach (Transform child in o.transform.children.ToArray()) {
					Sync(child.gameObject, true);
				}
			}
		}

		internal static void Invoke(MonoBehaviour target, string method, float delay, float repeat) {
			invokes.Add((target, method, time + delay, repeat));
		}

		internal static void CancelInvoke(MonoBehaviour target) {
			invokes.RemoveAll(i => i.target == target);
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;

		static GameObject OwnerOf(Object o) {
			return o as GameObject ?? ((Component) o).gameObject;
		}

		static bool Dead(Object o) {
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			return Dead(a) ? Dead(b) : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object o) {
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		/// <summary>
		/// Destroys a GameObject with its children: OnDisable to those enabled, then OnDestroy.
		/// </summary>
		public static void Destroy(Object obj) {
			// Unity delays destruction until the end of the frame and can also destroy a single
			// component. Here destruction happens at once and only a GameObject is accepted;
			// passing a component throws on the cast.
			GameObject o = (GameObject) obj;
			if (o.destroyed) return;
			foreach (Transform child in o.transform.children.ToArray()) {
				Destroy(child.gameObject);
			}
			o.destroyed = true;
			Engine.Sync(o, false);
			o.SendMessage("OnDestroy");
			foreach (Component c in o.components) {
				c.destroyed = true;
			}
			Engine.objects.Remove(o);
			o.transform.parent?.children.Remove(o.transform);
		}

		public static void DontDestroyOnLoad(Object target) {
			OwnerOf(target).transform.root.gameObject.kept = true;
		}

		public static Object[] FindObjectsOfType(Type type) {
			return Engine.ActiveObjects.SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
		}

		/// <summary>
		/// Copies the original's GameObject with its children and components; references inside the
		/// copy point at the copy's own parts. The copy is then woken.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			var copies = new Dictionary<Object, Object>();
			GameObject source = OwnerOf(original);
			Engine.building = true;
			GameObject copy = Copy(source, copies);
			Engine.building = false;
			foreach (Component c in copies.Values.OfType<Component>()) {
				for (Type t = c.GetType(); t != typeof(object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.GetValue(c) is Object value && copies.TryGetValue(value, out Object mine)) f.SetValue(c, mine);
					}
				}
			}
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Wake(copies.Values.OfType<GameObject>().ToArray());
			return (T) copies[original];
		}

		static GameObject Copy(GameObject source, Dictionary<Object, Object> copies) {
			var copy = new GameObject(source.name) { activeSelf = source.activeSelf };
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach (Component c in source.components.Skip(1)) {
				var clone = (Component) c.MemberwiseClone();
				copy.components.Add(clone);
				copies[c] = clone;
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = Copy(child.gameObject, copies);
				childCopy.transform.parent = copy.transform;
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			return copy;
		}
	}

	public class GameObject : Object {
		public bool activeSelf = true;
		internal bool kept;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform) components[0];
		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			activeSelf = value;
			Engine.Sync(this, true);
		}

		/// <summary>
		/// Unity sends Awake and OnEnable from AddComponent when the object is active; here they
		/// wait for Engine.Sync, which runs on a level load, Instantiate, SetActive and Destroy.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() {
			return components.OfType<T>().ToArray();
		}

		/// <summary>
		/// Calls the method of that name, private ones too, on every behaviour of this object.
		/// </summary>
		public void SendMessage(string method, params object[] args) {
			// No error is logged when nothing receives the message, whereas Unity's default
			// RequireReceiver option logs one.
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) {
				b.Send(method, args);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;

		public T[] GetComponents<T>() {
			return gameObject.GetComponents<T>();
		}

		internal new object MemberwiseClone() {
			return base.MemberwiseClone();
		}
	}

	/// <summary>
	/// Positions are kept relative to the parent; rotation is kept as Euler angles.
	/// </summary>
	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position {
			// Only the parent's position is added. Unity also applies the parent's rotation and
			// scale, so a turned or scaled parent places its children differently here.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform root => parent == null ? this : parent.root;

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, enabledSent, started;

		internal void Send(string method, params object[] args) {
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
			if (m == null || destroyed) return;
			try {
				m.Invoke(this, args);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		public void Invoke(string methodName, float time) {
			Engine.Invoke(this, methodName, time, 0);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.Invoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() {
			Engine.CancelInvoke(this);
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

	public static class Application {
		/// <summary>
		/// Unity's default is -1, meaning the platform's own rate. Here 60 also sets
		/// Time.deltaTime.
		/// </summary>
		public static int targetFrameRate = 60;
		public static RuntimePlatform platform;
		public static string identifier, productName, loadedLevelName;
		/// <summary>
		/// This is settable and defaults to the system temp folder; in Unity persistentDataPath is
		/// read-only and set by the platform.
		/// </summary>
		public static string persistentDataPath = Path.GetTempPath();

		/// <summary>
		/// Loads the scene at the end of the current frame.
		/// </summary>
		public static void LoadLevel(string name) {
			Engine.pendingLevel = name;
		}
	}

	public static class Time {
		/// <summary>
		/// A fixed step from targetFrameRate replaces Unity's measured time since the last frame.
		/// At 60 each frame is about 0.0167 s, so timed events fall on the same frames every run.
		/// </summary>
		public static float deltaTime => 1f / Application.targetFrameRate;
	}

	public static class Screen {
		public static int width, height;
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static int Range(int min, int max) {
			return random.Next(min, max);
		}

		public static float Range(float min, float max) {
			return min + (float) random.NextDouble() * (max - min);
		}
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;

		public static float Abs(float f) {
			return Math.Abs(f);
		}
	}

	public static class Handheld {
		public static void Vibrate() {
			Console.WriteLine("Device: vibrates");
		}
	}

	/// <summary>
	/// Saved as key=value lines in a file under Application.persistentDataPath.
	/// </summary>
	public static class PlayerPrefs {
		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, string> Load() {
			return System.IO.File.Exists(File) ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}

		static void Set(string key, string value) {
			Dictionary<string, string> prefs = Load();
			prefs[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllLines(File, prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static bool HasKey(string key) {
			return Load().ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0) {
			return Load().TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0) {
			return Load().TryGetValue(key, out string v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Set(key, value.ToString());
		}

		public static void SetFloat(string key, float value) {
			Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	public class Texture : Object {
	}

	public static class Resources {
		/// <summary>
		/// A texture named after the image found in the Resources folder beside the program, or null.
		/// </summary>
		public static Object Load(string path) {
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			bool found = Directory.Exists(folder) && Directory.GetFiles(folder, path + ".*").Any();
			return found ? new Texture { name = path } : null;
		}
	}

	public class GUITexture : Component {
		public Texture texture;
		public Color color = Color.grey;
		public Rect pixelInset;
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;

		public void Play() {
			// isPlaying stays true until Stop, whereas in Unity it turns false when a non-looping
			// clip ends; no sound is made.
			isPlaying = true;
			Console.WriteLine("Audio: " + clip.name + " plays at volume " + volume);
		}

		public void Stop() {
			isPlaying = false;
			Console.WriteLine("Audio: " + clip.name + " stops");
		}
	}

	/// <summary>
	/// An orthographic camera looking along +z; its rotation is not applied to the view.
	/// </summary>
	public class Camera : Component {
		public float orthographicSize = 5;

		/// <summary>
		/// Any active object with a Camera counts, the first in creation order. Unity's Camera.main
		/// returns the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => Engine.ActiveObjects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		/// <summary>
		/// Screen pixels, origin lower left, to the world; z is the distance from the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			float unitsPerPixel = orthographicSize * 2 / Screen.height;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
		}

		public Ray ScreenPointToRay(Vector3 p) {
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
		}
	}

	/// <summary>
	/// A box of the given size around its object.
	/// </summary>
	public class Collider : Component {
		public bool enabled = true;
		public Vector3 size;

		internal Vector3 Min => transform.position - size * 0.5f;
		internal Vector3 Max => transform.position + size * 0.5f;

		internal bool Overlaps(Collider other) {
			for (int i = 0; i < 3; i++) {
				if (Max[i] <= other.Min[i] || other.Max[i] <= Min[i]) return false;
			}
			return true;
		}

		/// <summary>
		/// The distance along the ray at which it enters this box, or infinity when it misses.
		/// </summary>
		internal float Hit(Ray ray) {
			float near = 0, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (ray.direction[i] == 0) {
					if (ray.origin[i] < Min[i] || ray.origin[i] > Max[i]) return float.PositiveInfinity;
					continue;
				}
				float t1 = (Min[i] - ray.origin[i]) / ray.direction[i], t2 = (Max[i] - ray.origin[i]) / ray.direction[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : float.PositiveInfinity;
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		/// <summary>
		/// The nearest enabled collider of an active object on the ray.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit { collider = Engine.Colliders().Select(c => (collider: c, distance: c.Hit(ray))).Where(h => h.distance <= maxDistance).OrderBy(h => h.distance).FirstOrDefault().collider };
			return hitInfo.collider != null;
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);

		public float this[int i] => i == 0 ? x : i == 1 ? y : z;

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public override string ToString() {
			return $"({x:F2}, {y:F2}, {z:F2})";
		}
	}

	/// <summary>
	/// Holds the Euler angles that the game and the tweens set.
	/// </summary>
	public struct Quaternion {
		public Vector3 eulerAngles;

		public static Quaternion identity => new Quaternion();
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color clear => new Color(0, 0, 0, 0);
		public static Color white => new Color(1, 1, 1, 1);
		public static Color black => new Color(0, 0, 0, 1);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color green => new Color(0, 1, 0, 1);
		public static Color blue => new Color(0, 0, 1, 1);
		public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1);
		public static Color gray => grey;

		public override string ToString() {
			return $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
		}
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c) {
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public override string ToString() {
			return $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
		public Color color = Color.white;
	}

	public class Button : Component {
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent {
			Action listeners;

			public void AddListener(Action call) {
				listeners += call;
			}

			public void Invoke() {
				listeners?.Invoke();
			}
		}
	}
}

namespace UnityEngine.Advertisements {
	/// <summary>
	/// The ad service is not rebuilt: an ad is always ready, and showing one prints it.
	/// </summary>
	public static class Advertisement {
		public static bool IsReady() {
			return true;
		}

		public static void Show() {
			Console.WriteLine("Advertisement: an ad is shown");
		}
	}
}
