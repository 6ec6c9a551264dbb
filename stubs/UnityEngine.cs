// Stand-in for the Unity engine, not a rebuild: the objects, components, time, prefs, device calls
// and the frame loop that the scripts in src/ and the start call. No physics, rendering or input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed, kept;

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		/// <summary>
		/// Only the name with (Clone), the tag, the active flag and the position are copied here;
		/// components and children are not, unlike Unity, which clones the whole hierarchy with its
		/// components.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
			copy.SetActive(original.activeSelf);
			copy.transform.position = position;
			return copy;
		}

		/// <summary>Gone at the end of the frame, or once t seconds of game time have passed.</summary>
		public static void Destroy(Object obj, float t = 0f) { Engine.destroys.Add((obj, Time.time + t)); }

		public static void DontDestroyOnLoad(Object target) { target.kept = true; }

		/// <summary>The components of type T on active objects, or on all of them.</summary>
		public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
		{
			return Engine.objects.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		bool active = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { active = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		/// <summary>Calls the method, public or not, on each script of this object.</summary>
		public void SendMessage(string methodName, object value)
		{
			// A script without the method is skipped silently here, whereas Unity's SendMessage by
			// default logs an error when no script receives it.
			foreach (MonoBehaviour s in components.OfType<MonoBehaviour>().ToList())
				Engine.Call(s, methodName, value);
		}

		public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name); }
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component { public bool enabled = true; }
	public class Collider : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Runs the routine to its first yield now, and on in the frames after.</summary>
		public void StartCoroutine(IEnumerator routine) { Engine.Begin(this, routine); }
	}

	public class Transform : Component
	{
		public Vector3 position, eulerAngles;
		Transform parentTransform;
		List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parentTransform; }
			set { parentTransform?.children.Remove(this); parentTransform = value; parentTransform?.children.Add(this); }
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Angles are added as plain numbers and never wrap, unlike Unity, which rotates through a
		/// quaternion and reports eulerAngles within 0 to 360.
		/// </summary>
		public void Rotate(Vector3 eulers) { eulerAngles = eulerAngles + eulers; }
		internal List<Transform> Children() { return children.ToList(); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator *(Vector3 v, float d) { return new Vector3(v.x * d, v.y * d, v.z * d); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion { public static Quaternion identity = new Quaternion(); }

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public override string ToString() { return string.Format("RGBA({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", r, g, b, a); }
	}

	public static class Mathf
	{
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class Sprite : Object { }

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation
	{
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
	}

	/// <summary>The device's part: prints what it would do.</summary>
	public static class Application
	{
		public static void OpenURL(string url) { Console.WriteLine("Device opens " + url); }
		public static void Quit() { Console.WriteLine("Device quits the application"); }
	}

	/// <summary>The frame loop: the host runs one frame of the given length with each call to Frame.</summary>
	public static class Engine
	{
		internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float until; public int frame; }
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static List<Routine> routines = new List<Routine>();
		static int frameCount;

		public static void Frame(float seconds)
		{
			frameCount++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour s in Object.FindObjectsOfType<MonoBehaviour>())
				Wake(s);
			foreach (MonoBehaviour s in Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (!s.enabled || !s.gameObject.activeInHierarchy)
					continue;
				Wake(s);
				if (!s.started)
				{
					s.started = true;
					Call(s, "Start");
				}
				Call(s, "Update");
			}
			foreach (Routine r in routines.ToList())
			{
				if (!r.owner.gameObject.activeInHierarchy)
					routines.Remove(r);
				else if (frameCount >= r.frame && Time.time >= r.until)
					Step(r);
			}
			foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
			{
				destroys.Remove(d);
				Kill(d.obj);
			}
			SceneManagement.SceneManager.EndOfFrame();
		}

		static void Wake(MonoBehaviour s)
		{
			if (s.awoken || !s.gameObject.activeInHierarchy)
				return;
			s.awoken = true;
			Call(s, "Awake");
		}

		internal static void Call(MonoBehaviour s, string method, params object[] args)
		{
			MethodInfo m = s.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(s, m.GetParameters().Length == 0 ? null : args);
		}

		internal static void Begin(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Step(r);
		}

		static void Step(Routine r)
		{
			if (!r.body.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			r.until = Time.time + ((r.body.Current as WaitForSeconds)?.seconds ?? 0f);
			r.frame = frameCount + 1;
		}

		static void Kill(Object o)
		{
			o.destroyed = true;
			GameObject g = o as GameObject;
			// A destroyed component stays in its object's list here, so GetComponent and
			// FindObjectsOfType still return it, unlike Unity, which removes it.
			if (g == null)
				return;
			objects.Remove(g);
			g.components.ForEach(c => c.destroyed = true);
			g.transform.parent = null;
			g.transform.Children().ForEach(t => Kill(t.gameObject));
		}

		/// <summary>Destroys the scene's objects, all but those given to DontDestroyOnLoad.</summary>
		internal static void Unload()
		{
			objects.Where(g => !g.kept && g.transform.parent == null).ToList().ForEach(Kill);
		}
	}
}
