// Stand-in for Unity's engine services (UnityEngine): time, input, log, levels, saved values, and the frame loop that Unity runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum Space { World, Self }

	public enum KeyCode { C }

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Screen
	{
		public static int width = 800, height = 480;
	}

	public static class Input
	{
		internal static HashSet<string> keysDown = new HashSet<string>();

		/// <summary>
		/// Keys come only from Engine.PressKey. An unknown name simply reads false, whereas Unity
		/// throws for a key name it does not know.
		/// </summary>
		public static bool GetKeyDown(string name) { return keysDown.Contains(name.ToLower()); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		/// <summary>
		/// Draws nothing, whereas Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { Log("Debug.Break: the editor would pause here"); }
	}

	public static class Application
	{
		// Lays out level n: the program that runs the frames sets it, as Unity loads a scene.
		public static Action<int> loader;

		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(int index) { Engine.levelToLoad = index; }

		// There is no store here: the address is printed.
		public static void OpenURL(string url) { Console.WriteLine("open " + url); }
	}

	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		/// <summary>
		/// Values live in a text file of key=value lines beside the program and are read once. Only
		/// ints are kept. Unity stores them in a platform store instead.
		/// </summary>
		static Dictionary<string, int> prefs = File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(kv => kv[0], kv => int.Parse(kv[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key) { int value; prefs.TryGetValue(key, out value); return value; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void Save() { File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value)); }
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// The frame loop, which Unity runs and the start calls here: not a Unity API.
	public static class Engine
	{
		internal class Invocation { public MonoBehaviour behaviour; public string name; public float at; }
		class Coroutine { public IEnumerator routine; public float until; public int frame; }

		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Object> destroyed = new List<Object>();
		internal static List<Invocation> invokes = new List<Invocation>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int levelToLoad = -1;
		static int frame;

		public static void PressKey(string name) { Input.keysDown.Add(name.ToLower()); }

		public static void Frame()
		{
			frame++;
			// Every frame lasts a fixed 0.02 seconds times timeScale, unlike Unity, where
			// deltaTime follows real frame time.
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			Each("FixedUpdate");
			Physics.Step();
			Each("Update");
			foreach (Invocation i in invokes.Where(i => Time.time >= i.at).ToList())
			{
				invokes.Remove(i);
				Call(i.behaviour, i.name);
			}
			foreach (Coroutine c in coroutines.Where(c => frame > c.frame && Time.time >= c.until).ToList())
				if (!Step(c))
					coroutines.Remove(c);
			Each("LateUpdate");
			Input.keysDown.Clear();
			foreach (Object o in destroyed)
			{
				if (o is Component)
					((Component)o).gameObject.components.Remove((Component)o);
				else
					scene.RemoveAll(g => Under(g.transform, ((GameObject)o).transform));
			}
			destroyed.Clear();
			if (levelToLoad >= 0)
				Load();
		}

		static void Load()
		{
			scene.Clear();
			invokes.Clear();
			coroutines.Clear();
			Physics.touching.Clear();
			Application.loadedLevel = levelToLoad;
			levelToLoad = -1;
			if (Application.loader != null)
				Application.loader(Application.loadedLevel);
		}

		static bool Under(Transform t, Transform root)
		{
			return t == root || (t.parent != null && Under(t.parent, root));
		}

		static List<MonoBehaviour> Behaviours()
		{
			return scene.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();
		}

		static void Each(string methodName)
		{
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
				Call(b, methodName);
		}

		internal static void Send(GameObject g, string methodName, object value)
		{
			// Collision and trigger messages skip disabled scripts here, unlike Unity, which sends
			// them to disabled MonoBehaviours too.
			foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>().Where(b => b.enabled))
				Call(b, methodName, value);
		}

		static MethodInfo Method(MonoBehaviour b, string methodName)
		{
			return b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		// Whether a script on the object has the method that SendMessage would call.
		public static bool Receives(GameObject g, string methodName)
		{
			return g.GetComponents<MonoBehaviour>().Any(b => Method(b, methodName) != null);
		}

		// Calls a script's method by name, as Unity does, private ones too; one returning IEnumerator runs as a coroutine.
		internal static bool Call(MonoBehaviour b, string methodName, object value = null)
		{
			MethodInfo method = Method(b, methodName);
			if (method == null)
				return false;
			try
			{
				IEnumerator routine = method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
				Coroutine c = new Coroutine { routine = routine };
				if (routine != null && Step(c))
					coroutines.Add(c);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
			}
			return true;
		}

		static bool Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext())
					return false;
			}
			catch (Exception e)
			{
				Debug.Log(e);
				return false;
			}
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.until = Time.time + (wait != null ? wait.seconds : 0);
			c.frame = frame;
			return true;
		}
	}
}
