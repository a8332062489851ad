// Stand-in for what Unity draws, plays and loads: Camera and Screen (a 1280x720 perspective
// view), Renderer, Material, Shader, textures and sprites, GUI, audio, Animator and Resources. No
// renderer or speaker exists: a sound is printed as a line, and GUI remembers what it drew this
// frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
	}

	public class Camera : Component
	{
		public float fieldOfView = 60;
		public Color backgroundColor;

		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

		float PixelsPerUnit => Screen.height / 2f / MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);

		/// <summary>
		/// Pixels from the bottom left, and z the depth in front of the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			var k = PixelsPerUnit / p.z;
			return new Vector3(Screen.width / 2f + p.x * k, Screen.height / 2f + p.y * k, p.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			var d = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, PixelsPerUnit);
			return new Ray(transform.position, (transform.rotation * d).normalized);
		}
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;
	}

	/// <summary>
	/// material and materials[0] are the one Material.
	/// </summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		Material own;

		public Material material => own ??= new Material();
		public Material[] materials => new[] { material };
	}

	public class Sprite : Object { }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		readonly int width;
		readonly Color[] pixels, applied;

		public Texture2D(int width, int height)
		{
			this.width = width;
			pixels = new Color[width * height];
			applied = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;

		/// <summary>
		/// What SetPixel changed shows only after Apply.
		/// </summary>
		public void Apply() => pixels.CopyTo(applied, 0);

		public override string ToString() => string.Join(" ", applied);
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new();
	}

	public static class GUI
	{
		public static int depth;

		/// <summary>
		/// What OnGUI drew this frame, a line each.
		/// </summary>
		public static readonly List<string> drawn = new();

		public static void Label(Rect position, Texture image, GUIStyle style) => drawn.Add(position + " " + image);
	}

	/// <summary>
	/// Editor-only drawing: no editor runs here, so nothing is drawn.
	/// </summary>
	public static class Gizmos
	{
		public static Color color;

		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public class AudioClip : Object { }

	public static class AudioListener
	{
		public static bool pause;
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			PlayOneShot(clip);
		}

		public void Stop() => isPlaying = false;

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null && !AudioListener.pause) Console.WriteLine("[sound] " + clip.name);
		}
	}

	public class Animator : Component
	{
		/// <summary>
		/// A trigger's clip event, set by the scene: after the clip's seconds, the method is sent to
		/// this object.
		/// </summary>
		public readonly Dictionary<string, (float seconds, string method)> clipEvents = new();
		readonly Dictionary<string, float> floats = new();

		public void SetFloat(string name, float value) => floats[name] = value;

		public float GetFloat(string name) => floats.GetValueOrDefault(name);

		public void SetTrigger(string name)
		{
			if (clipEvents.TryGetValue(name, out var clip))
				Engine.After(this, name, clip.seconds, 0, () => gameObject.components.ForEach(c => Engine.Send(c, clip.method)));
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new();

		/// <summary>
		/// The file Resources/PATH.* beside the program: a prefab, a png sprite or a shader.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance = null)
		{
			if (!loaded.TryGetValue(path, out var asset))
			{
				var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
				var name = Path.GetFileName(path);
				asset = (Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*") : Array.Empty<string>()).Select(Path.GetExtension).FirstOrDefault() switch
				{
					".prefab" => Engine.Prefab(new GameObject(name)),
					".png" => new Sprite { name = name },
					".shader" => new Shader { name = name },
					_ => null,
				};
				loaded[path] = asset;
			}
			return systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}
}
