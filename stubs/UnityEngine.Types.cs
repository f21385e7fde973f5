// Stand-in for the Unity engine (UnityEngine), not the engine itself: time, input, maths, assets,
// audio, PlayerPrefs, Resources and Application as the game's scripts use them. There is no
// renderer and no sound device: drawing does nothing and audio prints what plays.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityStandIn;

namespace UnityEngine
{
	public static class Time
	{
		public static float time
		{
			get { return (float)Engine.now; }
		}

		/// <summary>
		/// Every frame here lasts exactly Engine.Step, unlike Unity, where deltaTime is the
		/// measured length of the last frame.
		/// </summary>
		public static float deltaTime
		{
			get { return (float)Engine.Step; }
		}

		public static float fixedDeltaTime
		{
			get { return (float)Engine.Step; }
		}
	}

	public static class Input
	{
		/// <summary>
		/// Only button 0 ever reads as pressed in this stub, and only through Engine.Tap; Unity
		/// also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && Engine.mouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && Engine.mouseUp;
		}
	}

	public static class Mathf
	{
		public static float Clamp01(float value)
		{
			return value < 0f ? 0f : value > 1f ? 1f : value;
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}
	}

	public static class Random
	{
		// The maximum is excluded; an empty range gives min.
		public static int Range(int min, int max)
		{
			return min < max ? Engine.random.Next(min, max) : min;
		}

		/// <summary>
		/// Unity's float Range includes max; here NextDouble stays below 1, so max itself never
		/// comes out.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (float)Engine.random.NextDouble() * (max - min);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black
		{
			get { return new Color(0f, 0f, 0f); }
		}

		public static Color white
		{
			get { return new Color(1f, 1f, 1f); }
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0f)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed sizes in this stub; in Unity, Screen.width and height are read-only and give the
		/// actual display's size.
		/// </summary>
		public static int width = 640;
		public static int height = 1136;
	}

	public static class GUI
	{
		public static Color color = Color.white;

		// There is no renderer: nothing is drawn.
		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}

	public class Texture : Object
	{
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	public class Texture2D : Texture
	{
		internal byte[] bytes = new byte[0];

		/// <summary>
		/// The size and format are ignored here, while Unity's Texture2D takes them as its
		/// dimensions and pixel format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipmap = false)
		{
		}

		// Nothing is drawn, so pixels are not kept.
		public void SetPixel(int x, int y, Color color)
		{
		}

		public void Apply()
		{
		}

		// No renderer re-encodes: these are the bytes the texture was loaded from.
		public byte[] EncodeToJPG()
		{
			return bytes;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object
	{
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	// No sound device: playing prints the clip and its volume.
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Engine.Print(string.Format(CultureInfo.InvariantCulture, "[audio] play {0} (volume {1:0.00})", clip.name, volume));
		}

		public void Stop()
		{
			if (isPlaying)
			{
				Engine.Print("[audio] stop " + clip.name);
			}
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			Engine.Print(string.Format(CultureInfo.InvariantCulture, "[audio] sound {0} (volume {1:0.00})", oneShot.name, volume));
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Print(message?.ToString());
		}

		public static void LogError(object message)
		{
			Engine.Output.Add("[error] " + message);
			Console.Error.WriteLine("[error] " + message);
		}
	}

	public static class WWW
	{
		public static string EscapeURL(string s, Encoding e)
		{
			return System.Web.HttpUtility.UrlEncode(s, e);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class MultilineAttribute : Attribute
	{
		public MultilineAttribute(int lines = 3)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static string persistentDataPath { get; internal set; }

		// The scene is loaded at the end of the frame.
		public static void LoadLevel(string name)
		{
			Engine.pendingScene = name;
		}

		public static void OpenURL(string url)
		{
			Engine.Print("[url] " + url);
		}

		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.Quitted = true;
			Engine.Print("[app] quit");
		}
	}

	// Kept in a plain text file in the save folder, one key a line: key, type (i, f or s), value.
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		internal static void Read()
		{
			values.Clear();
			if (!File.Exists(FilePath))
			{
				return;
			}
			foreach (var line in File.ReadAllLines(FilePath))
			{
				var parts = line.Split('\t');
				var value = Regex.Unescape(parts[2]);
				values[Regex.Unescape(parts[0])] = parts[1] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
					: parts[1] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
			}
		}

		public static void Save()
		{
			File.WriteAllLines(FilePath, values.Select(v => Escape(v.Key) + "\t"
				+ (v.Value is int ? "i" : v.Value is float ? "f" : "s") + "\t" + Escape(Convert.ToString(v.Value, CultureInfo.InvariantCulture))));
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static T Get<T>(string key, T defaultValue)
		{
			return values.TryGetValue(key, out var value) && value is T t ? t : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Get(key, defaultValue);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Get(key, defaultValue);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value ?? "";
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
		}

		public static void DeleteAll()
		{
			values.Clear();
		}
	}

	// Files under the game's Resources folder, by path without extension.
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			var dir = Path.Combine(Engine.ResourcesPath, Path.GetDirectoryName(path) ?? "");
			var stem = Path.GetFileName(path);
			return Files(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem).Select(FromFile).OfType<T>().FirstOrDefault();
		}

		public static Object[] LoadAll(string path)
		{
			return Files(Path.Combine(Engine.ResourcesPath, path)).Select(FromFile).ToArray();
		}

		private static IEnumerable<string> Files(string dir)
		{
			return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
		}

		private static Object FromFile(string file)
		{
			var name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
			case ".png":
				return new Sprite { name = name, texture = new Texture2D(1, 1) { name = name, bytes = File.ReadAllBytes(file) } };
			case ".wav":
			case ".ogg":
			case ".mp3":
				return new AudioClip { name = name };
			default:
				return new TextAsset { name = name, text = File.ReadAllText(file) };
			}
		}
	}
}
