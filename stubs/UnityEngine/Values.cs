// Stand-in for Unity's value types and static services (vectors, rects, maths, time, input, screen,
// application, settings, PlayerPrefs, WWW). Unity itself is not available here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
		public override string ToString() => "(" + x + ", " + y + ")";
	}

	[Serializable]
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y) : this(x, y, 0) { }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static Vector3 operator *(float f, Vector3 a) => a * f;
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1, 1);
	}

	[Serializable]
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
		/// <summary>
		/// Unity writes a rect as (x:…, y:…, width:…, height:…) with decimals; this stub writes the
		/// shorter "(x,y widthxheight)" rounded to whole numbers, so a rect at 0,0 of 205 by 77
		/// prints as (0,0 205x77).
		/// </summary>
		public override string ToString() => $"({x:0},{y:0} {width:0}x{height:0})";
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Clamp01(float f) => f < 0 ? 0 : f > 1 ? 1 : f;
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int FloorToInt(float f) => (int)Math.Floor(f);
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		/// <summary>Seeds the generator, so that a run can be repeated.</summary>
		public static int seed { set => random = new System.Random(value); }
		public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.log(message?.ToString() ?? "Null");
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation
	{
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}

	/// <summary>Reads file:// URLs (the only ones the game asks for).</summary>
	public class WWW
	{
		public string error { get; }
		public string text { get; } = "";
		public Texture2D texture { get; }
		public bool isDone => true;

		/// <summary>
		/// Unlike Unity's WWW, which fetches any URL in the background and reports isDone only when
		/// finished, this stub reads a local file at once, and texture is a blank 1x1 texture
		/// carrying only the file name, with no image decoded.
		/// </summary>
		public WWW(string url)
		{
			var path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
			if (!File.Exists(path)) { error = "Couldn't open file " + path; return; }
			text = File.ReadAllText(path);
			texture = new Texture2D(1, 1) { name = Path.GetFileNameWithoutExtension(path) };
		}
	}

	public enum KeyCode { Tab, Escape }
	public enum TouchPhase { Began, Moved, Ended }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	/// <summary>The player's input for the current frame, as the host set it.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static readonly bool[] mouseDown = new bool[3], mouseUp = new bool[3];
		static readonly HashSet<string> held = new HashSet<string>(), up = new HashSet<string>();
		static readonly List<Touch> touches = new List<Touch>();

		public static bool GetMouseButtonDown(int button) => mouseDown[button];
		public static bool GetMouseButtonUp(int button) => mouseUp[button];
		public static bool GetKey(string name) => held.Contains(name.ToLowerInvariant());
		public static bool GetKeyUp(string name) => up.Contains(name.ToLowerInvariant());
		public static bool GetKeyUp(KeyCode key) => GetKeyUp(key.ToString());
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];

		// The host's side: what happens during the next frame.
		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed) mouseDown[button] = true; else mouseUp[button] = true;
		}
		public static void SetKey(string name, bool pressed)
		{
			name = name.ToLowerInvariant();
			if (pressed) held.Add(name);
			else { held.Remove(name); up.Add(name); }
		}
		/// <summary>A touch for the next frame; as on a phone, the mouse position follows it.</summary>
		public static void SetTouch(TouchPhase phase, Vector2 position, Vector2 delta)
		{
			touches.Add(new Touch { phase = phase, position = position, deltaPosition = delta });
			mousePosition = position;
		}

		internal static void EndFrame()
		{
			Array.Clear(mouseDown, 0, 3); Array.Clear(mouseUp, 0, 3);
			up.Clear(); touches.Clear();
		}
		internal static void Clear() { EndFrame(); held.Clear(); }
	}

	public static class Screen
	{
		/// <summary>
		/// In Unity, width and height are read-only and give the real resolution; here they are
		/// plain fields that stay 1024x768 until set.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
		public static bool fullScreen;
		public static bool showCursor = true;
		public static int sleepTimeout;
		public static bool autorotateToPortrait = true;
		public static bool autorotateToPortraitUpsideDown = true;
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		/// <summary>A player platform, so that the SDK bridge calls the SDK.</summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isEditor => platform is RuntimePlatform.OSXEditor or RuntimePlatform.WindowsEditor or RuntimePlatform.LinuxEditor;
		/// <summary>A setting: the folder of the game's data (Splash.jpg, Lang.txt).</summary>
		public static string dataPath = Directory.GetCurrentDirectory();
		public static void LoadLevel(string name) => Engine.RequestLoad(name);
		public static AsyncOperation LoadLevelAsync(string name) => Engine.RequestLoad(name);
		public static void Quit() => Engine.quitRequested = true;
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static void SetQualityLevel(int index) => level = index;
	}

	public static class Resources
	{
		/// <summary>
		/// Does nothing, unlike Unity's, which frees unreferenced assets and returns an operation
		/// to wait on.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>Saved ints and strings, kept in a file ("key=value" lines) whose path is a setting.</summary>
	public static class PlayerPrefs
	{
		static string _path = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt");
		static Dictionary<string, string> values;

		public static string path { get => _path; set { _path = value; values = null; } }

		static Dictionary<string, string> Values => values ??= File.Exists(_path)
			? File.ReadAllLines(_path).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
			: new Dictionary<string, string>();

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = value.ToString();
		public static void SetString(string key, string value) => Values[key] = value;
		public static void Save() => File.WriteAllLines(_path, Values.Select(p => p.Key + "=" + p.Value));
	}
}
