// Stand-in for UnityEngine's Input, set by the host's typed commands, and PlayerPrefs, kept in a
// file beside the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { Space, Escape, Q, F1 }

	public enum TouchPhase { Began, Moved }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new();
		static Touch? touch;

		public static Vector3 mousePosition;
		public static bool mouseHeld;

		public static int touchCount => touches.Length;
		public static Touch[] touches => touch is Touch t ? new[] { t } : Array.Empty<Touch>();

		/// <summary>
		/// The key counts as pressed down until the end of the next frame.
		/// </summary>
		public static void PressKey(KeyCode key) => down.Add(key);

		/// <summary>
		/// A finger down or moved at position; null lifts it. It Began in its first frame.
		/// </summary>
		public static void SetTouch(Vector2? position) =>
			touch = position is Vector2 p ? new Touch { phase = touch?.phase ?? TouchPhase.Began, position = p } : null;

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

		/// <summary>
		/// No keyboard axes: always 0.
		/// </summary>
		public static float GetAxisRaw(string axisName) => 0;

		internal static void EndFrame()
		{
			down.Clear();
			if (touch is Touch t) touch = new Touch { phase = TouchPhase.Moved, position = t.position };
		}
	}

	public static class PlayerPrefs
	{
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values => values ??= File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1] == "int" ? int.Parse(p[2]) : (object)float.Parse(p[2], CultureInfo.InvariantCulture))
			: new();

		public static int GetInt(string key) => Values.GetValueOrDefault(key) is int i ? i : 0;

		public static float GetFloat(string key) => Values.GetValueOrDefault(key) is float f ? f : 0;

		public static void SetInt(string key, int value) => Set(key, value);

		public static void SetFloat(string key, float value) => Set(key, value);

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		static void Save() => File.WriteAllLines(file, Values.Select(p =>
			$"{p.Key}\t{(p.Value is int ? "int" : "float")}\t{Convert.ToString(p.Value, CultureInfo.InvariantCulture)}"));
	}
}
