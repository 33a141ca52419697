// Stand-in for the Unity engine's player loop and static services (Time, Input, Application,
// Screen, Random, Debug, Resources, GUI). Engine is the host part: whoever plays the engine
// (the example, a test) builds objects, then calls Engine.Step to run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int frame, calls;
		static double frameStart;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float at;
			public int frame;
		}

		// Runs one frame of the given length in real seconds.
		public static void Step(float seconds)
		{
			frame++;
			calls = 0;
			frameStart += seconds;
			Time.realtimeSinceStartup = (float)frameStart;
			// Here the frame's length is used uncapped, while Unity limits deltaTime to
			// Time.maximumDeltaTime.
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour s in Scripts())
				if (s.enabled && !s.started && s.gameObject.inScene)
				{
					s.started = true;
					Call(s, "Start", null);
				}
			// FixedUpdate runs exactly once a frame here, with the variable deltaTime. Unity runs
			// it zero or more times a frame, in steps of Time.fixedDeltaTime.
			Broadcast("FixedUpdate");
			// Bodies here only drift by their velocity, with no gravity, drag or collisions.
			// Unity's Rigidbody falls under gravity by default and collides.
			foreach (Rigidbody body in Scene<Rigidbody>()) body.transform.position += body.velocity * Time.deltaTime;
			// No LateUpdate is broadcast after Update here, though Unity calls it every frame.
			Broadcast("Update");
			foreach (Routine r in routines.ToList())
				if (!r.owner || !r.owner.gameObject.inScene) routines.Remove(r);
				else if (frame > r.frame && Time.time >= r.at)
				{
					routines.Remove(r);
					Resume(r);
				}
			foreach (NavMeshAgent agent in Scene<NavMeshAgent>()) if (agent.enabled) agent.Move(Time.deltaTime);
			foreach (CharacterController cc in Scene<CharacterController>()) cc.Track(seconds);
			foreach (Camera cam in Scene<Camera>())
				if (cam.enabled)
				{
					Send(cam.gameObject, "OnPreRender", null);
					Send(cam.gameObject, "OnPostRender", null);
				}
			Broadcast("OnGUI");
			foreach (var d in doomed.ToList())
				if (d.Value <= Time.time)
				{
					doomed.Remove(d);
					DestroyNow(d.Key);
				}
			Input.EndFrame();
			if (Application.loading)
			{
				Application.loading = false;
				ClearScene();
			}
		}

		// Empties the scene and resets time, input, screen, levels and layers, for the next test.
		public static void Clear()
		{
			ClearScene();
			objects.Clear();
			frame = calls = 0;
			frameStart = 0;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Input.Reset();
			Screen.width = 1280;
			Screen.height = 720;
			Screen.lockCursor = false;
			Application.SetLevels(0);
			LayerMask.names.Clear();
			Resources.loaded.Clear();
			RenderTexture.active = null;
		}

		// Takes an object out of the scene, so it serves only as a template for Instantiate.
		public static void MakePrefab(GameObject prefab) { prefab.isPrefab = true; }

		static void ClearScene()
		{
			foreach (GameObject g in SceneObjects().Where(g => g.transform.parent == null)) DestroyNow(g);
			doomed.Clear();
			routines.Clear();
		}

		internal static List<GameObject> SceneObjects() { return objects.Where(g => g.inScene).ToList(); }
		static List<T> Scene<T>() { return SceneObjects().SelectMany(g => g.components).OfType<T>().ToList(); }
		static List<MonoBehaviour> Scripts() { return Scene<MonoBehaviour>(); }

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour s in Scripts())
				if (s.enabled && s.started && s && s.gameObject.inScene) Call(s, message, null);
		}

		internal static void Send(GameObject target, string message, object value)
		{
			foreach (MonoBehaviour s in target.components.OfType<MonoBehaviour>().ToList()) Call(s, message, value);
		}

		// Finds the message by name, public or private, in the script's class and then up its bases.
		static void Call(MonoBehaviour script, string message, object value)
		{
			string key = script.GetType().FullName + "." + message;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (Type t = script.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.FirstOrDefault(m => m.Name == message);
				methods[key] = method;
			}
			if (method == null) return;
			// Real time moves on while scripts run: ten microseconds a message.
			Time.realtimeSinceStartup = (float)(frameStart + ++calls * 1e-5);
			try
			{
				method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void Awake(Component c)
		{
			MonoBehaviour s = c as MonoBehaviour;
			if (s == null || s.awoken) return;
			s.awoken = true;
			Call(s, "Awake", null);
		}

		internal static void AwakeTree(GameObject g)
		{
			if (!g.activeSelf) return;
			foreach (Component c in g.components.ToList()) Awake(c);
			foreach (Transform child in g.transform.children.ToList()) AwakeTree(child.gameObject);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Resume(new Routine { owner = owner, body = body });
		}

		static void Resume(Routine r)
		{
			if (!r.body.MoveNext()) return;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.at = Time.time + (wait != null ? wait.seconds : 0);
			r.frame = frame;
			routines.Add(r);
		}

		internal static void Schedule(Object obj, float time) { doomed.Add(new KeyValuePair<Object, float>(obj, time)); }

		static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject g = obj as GameObject;
			if (g == null)
			{
				Component c = (Component)obj;
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
			foreach (MonoBehaviour s in g.components.OfType<MonoBehaviour>().Where(s => s.awoken).ToList()) Call(s, "OnDestroy", null);
			foreach (Component c in g.components) c.destroyed = true;
			g.destroyed = true;
			if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			objects.Remove(g);
		}

		// Copies the whole tree and its components' fields; references into the tree point at the copies.
		internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source.transform, null, map).gameObject;
			copy.name = source.name + "(Clone)";
			// Every instance field is copied here, private and unserialized ones included. Unity's
			// Instantiate carries over only serialized fields and leaves the rest at their
			// defaults.
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
			{
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
				MonoBehaviour s = pair.Value as MonoBehaviour;
				if (s != null) s.awoken = s.started = false;
			}
			if (position.HasValue)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			if (copy.inScene) AwakeTree(copy);
			return map[original];
		}

		static Transform CopyTree(Transform source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(source.gameObject.name) { tag = source.gameObject.tag, layer = source.gameObject.layer };
			Transform t = g.transform;
			t.parent = parent;
			t.localPosition = source.localPosition;
			t.localRot = source.localRot;
			t.localScale = source.localScale;
			map[source.gameObject] = g;
			map[source] = t;
			foreach (Component c in source.gameObject.components.Skip(1))
				map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in source.children) CopyTree(child, t, map);
			if (!source.gameObject.activeSelf) g.SetActive(false);
			return t;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if ((object)o != null) return map.ContainsKey(o) ? map[o] : o;
			if (value is Array)
			{
				Array copy = (Array)((Array)value).Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) copy.Add(Remap(item, map));
				return copy;
			}
			if (value is IDictionary && value.GetType().IsGenericType)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
				foreach (DictionaryEntry e in (IDictionary)value) copy[e.Key] = Remap(e.Value, map);
				return copy;
			}
			return value;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 1 / 3f;
	}

	public enum KeyCode { W, P, G, M, O, R, LeftShift, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6 }

	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		static readonly HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static void SetKey(KeyCode key, bool down)
		{
			if (down && keys.Add(key)) keysDown.Add(key);
			if (!down) keys.Remove(key);
		}

		public static void SetMouseButton(int button, bool down)
		{
			if (down && buttons.Add(button)) buttonsDown.Add(button);
			if (!down) buttons.Remove(button);
		}

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		/// <summary>
		/// An axis name that was never set reads 0 here; Unity throws an ArgumentException for an
		/// axis not set up in its input settings.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.ContainsKey(axisName) ? axes[axisName] : 0; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return buttons.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
		// Fire1 is the left mouse button.
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && GetMouseButtonDown(0); }

		internal static void EndFrame()
		{
			keysDown.Clear();
			buttonsDown.Clear();
		}

		internal static void Reset()
		{
			keys.Clear();
			buttons.Clear();
			axes.Clear();
			EndFrame();
		}
	}

	public static class Application
	{
		static string[] levels = new string[0];
		internal static bool loading;

		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; }
		public static int levelCount { get { return levels.Length; } }

		// Host part: the build's scenes and the one loaded now.
		public static void SetLevels(int loaded, params string[] names)
		{
			levels = names;
			loadedLevel = loaded;
			loadedLevelName = loaded < names.Length ? names[loaded] : null;
		}

		// The scene is cleared at the end of the frame; the host builds the next level.
		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= levels.Length)
			{
				Debug.Log("Level " + index + " is not in the build");
				return;
			}
			loadedLevel = index;
			loadedLevelName = levels[index];
			loading = true;
		}

		public static void LoadLevel(string name) { LoadLevel(Array.IndexOf(levels, name)); }

		public static string openedURL { get; private set; }

		/// <summary>
		/// Only records and prints the address here, while Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url)
		{
			openedURL = url;
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool lockCursor;
	}

	public static class Random
	{
		static System.Random generator = new System.Random(0);
		static int seedValue;

		public static int seed
		{
			get { return seedValue; }
			set { seedValue = value; generator = new System.Random(value); }
		}

		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
		/// <summary>
		/// NextDouble never returns 1, while Unity's Random.value can return 1.0.
		/// </summary>
		public static float value { get { return (float)generator.NextDouble(); } }

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(value * 2 - 1, value * 2 - 1, value * 2 - 1); while (v.magnitude > 1);
				return v;
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do v = insideUnitSphere; while (v.magnitude < 1e-3f);
				return v.normalized;
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		// Drawing: no renderer here, so lines are drawn nowhere.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class GUI
	{
		/// <summary>
		/// Draws nothing here, while Unity draws the label when called from OnGUI.
		/// </summary>
		public static void Label(Rect position, string text) { }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// Reads Resources/PATH.asset beside the game: the first line names the asset type, and for a
		// GameObject each further line a component to put on it, or, written CHILD/Component, on a
		// child named CHILD. Null where there is none.
		public static Object Load(string path)
		{
			if (loaded.ContainsKey(path)) return loaded[path];
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".asset");
			if (!File.Exists(file)) return null;
			string[] lines = File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l != "").ToArray();
			Object asset;
			if (lines[0] == "GameObject")
			{
				GameObject g = new GameObject(Path.GetFileName(path));
				Engine.MakePrefab(g);
				foreach (string[] part in lines.Skip(1).Select(l => l.Split('/')))
				{
					Transform on = part.Length == 1 ? g.transform : g.transform.Find(part[0]);
					if (on == null) (on = new GameObject(part[0]).transform).parent = g.transform;
					on.gameObject.AddComponent(part[part.Length - 1]);
				}
				asset = g;
			}
			else
			{
				asset = (Object)Activator.CreateInstance(Type.GetType("UnityEngine." + lines[0]));
				asset.name = Path.GetFileName(path);
			}
			return loaded[path] = asset;
		}
	}
}
