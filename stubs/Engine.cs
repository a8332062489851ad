// Stand-in for the Unity player loop: the scene's objects, frames of simulated game time that send
// the messages by name, Invoke timers, coroutines and scene loading from builders that the host
// registers; with Time, SceneManager, Application, Debug and ScreenCapture. What a screen, a
// browser or a speaker would show is printed as a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// The builders of the scenes that SceneManager.LoadScene can load, by name.
		/// </summary>
		public static readonly Dictionary<string, Action> scenes = new();
		internal static readonly List<GameObject> objects = new();
		internal static readonly List<Timer> timers = new();
		static readonly List<Routine> routines = new();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new();
		internal static double time;
		static int frame;
		static bool building;
		internal static string scene, pending;

		internal sealed class Timer
		{
			internal Component owner;
			internal string name;
			internal double due;
			internal float rate;
			internal Action act;
		}

		internal sealed class Routine
		{
			internal MonoBehaviour owner;
			internal IEnumerator body;
			internal double wake;
			internal int frame;
		}

		/// <summary>
		/// Destroys every object but those kept by DontDestroyOnLoad, builds the named scene, and
		/// wakes and starts it.
		/// </summary>
		public static void Load(string name)
		{
			if (!scenes.TryGetValue(name, out var build))
			{
				Console.WriteLine("[scene] no scene named " + name);
				return;
			}
			foreach (var o in objects.ToList()) if (!Root(o).kept) o.Kill();
			scene = name;
			GUI.drawn.Clear();
			Console.WriteLine("[scene] " + name);
			building = true;
			build();
			building = false;
			foreach (var o in objects.ToList()) Awake(o);
			Start();
		}

		static void Start()
		{
			foreach (var b in Live()) if (!b.started && Alive(b))
			{
				b.started = true;
				Send(b, "Start");
			}
		}

		/// <summary>
		/// Destroys everything, kept objects too, with their timers and coroutines.
		/// </summary>
		public static void Reset()
		{
			foreach (var o in objects.ToList()) o.Kill();
			timers.Clear();
			routines.Clear();
			pending = null;
		}

		/// <summary>
		/// Takes an object out of the scene, as a prefab that Instantiate clones.
		/// </summary>
		public static GameObject Prefab(GameObject prefab)
		{
			foreach (var o in prefab.Tree()) objects.Remove(o);
			return prefab;
		}

		/// <summary>
		/// One frame: Start where due, FixedUpdate, then the input that the host passes in, Update,
		/// 0.02 s of game time, due Invokes and coroutines, OnGUI, and a scene load at its end.
		/// </summary>
		public static void Frame(Action input = null)
		{
			Start();
			foreach (var b in Live()) if (b.started && Alive(b)) Send(b, "FixedUpdate");
			input?.Invoke();
			foreach (var b in Live()) if (b.started && Alive(b)) Send(b, "Update");
			time += Time.deltaTime;
			frame++;
			foreach (var t in timers.ToList())
			{
				if (t.due > time + 1e-4 || !timers.Contains(t)) continue;
				if (t.rate > 0) t.due += t.rate;
				else timers.Remove(t);
				if (t.owner == null || Alive(t.owner)) t.act();
			}
			timers.RemoveAll(t => t.owner != null && t.owner.destroyed);
			routines.RemoveAll(r => r.owner.destroyed);
			foreach (var r in routines.ToList()) if (frame > r.frame && r.wake <= time + 1e-4 && Alive(r.owner)) Step(r);
			GUI.drawn.Clear();
			foreach (var b in Live()) if (b.started && Alive(b)) Send(b, "OnGUI");
			Input.EndFrame();
			if (pending != null)
			{
				var name = pending;
				pending = null;
				Load(name);
			}
		}

		static List<Behaviour> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Behaviour>()).ToList();

		static bool Alive(Component c) => !c.destroyed && c.gameObject.activeInHierarchy;

		static GameObject Root(GameObject o) => o.transform.parent == null ? o : Root(o.transform.parent.gameObject);

		internal static void Awake(GameObject o)
		{
			if (building || !o.activeInHierarchy) return;
			foreach (var b in o.Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList())
				if (!b.awoken && !b.destroyed)
				{
					b.awoken = true;
					Send(b, "Awake");
				}
		}

		/// <summary>
		/// Calls the component's method of that name, private or not, if it has one; an exception is
		/// printed and the game goes on, as in Unity's console.
		/// </summary>
		internal static void Send(Component c, string name)
		{
			var key = (c.GetType(), name);
			if (!methods.TryGetValue(key, out var method))
				methods[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			try
			{
				method?.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine($"[error] {key.Item1.Name}.{name}: {e.InnerException.GetType().Name}: {e.InnerException.Message}");
			}
		}

		internal static void After(Component owner, string name, float delay, float rate, Action act) =>
			timers.Add(new Timer { owner = owner, name = name, due = time + delay, rate = rate, act = act });

		/// <summary>
		/// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds its game time.
		/// </summary>
		internal static void Step(Routine r)
		{
			routines.Remove(r);
			if (!r.body.MoveNext()) return;
			r.frame = frame;
			r.wake = time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
			routines.Add(r);
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime => 0.02f * timeScale;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public static class Application
	{
		public static void LoadLevel(string name) => SceneManager.LoadScene(name);

		public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine("[log] " + message);
	}

	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string filename) => File.WriteAllBytes(filename, Array.Empty<byte>());
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		/// <summary>
		/// The scene loads at the end of the frame.
		/// </summary>
		public static void LoadScene(string sceneName) => Engine.pending = sceneName;

		public static Scene GetActiveScene() => new() { name = Engine.scene };
	}
}
