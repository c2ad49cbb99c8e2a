// Stand-in for the Unity engine, not Unity itself: values, time, input, camera, 2D physics,
// resources, audio and rendering flags, with only the members that src/ and the host call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public float magnitude => MathF.Sqrt(x * x + y * y);

		public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
		{
			var d = target - current;
			float distance = d.magnitude;
			return distance <= maxDistanceDelta || distance == 0 ? target : current + d * (maxDistanceDelta / distance);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public override bool Equals(object o) => o is Vector2 v && this == v;
		public override int GetHashCode() => (x, y).GetHashCode();
		public override string ToString() => FormattableString.Invariant($"({x:0.00}, {y:0.00})");
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color(1, 1, 1, 1);
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
	}

	public static class Random
	{
		static readonly System.Random _random = new System.Random();

		public static int Range(int minInclusive, int maxExclusive) => minInclusive >= maxExclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
	}

	public static class Time
	{
		public static float deltaTime => Engine.FrameTime;
		public static float time => Engine.Frame * Engine.FrameTime;
	}

	/// <summary>Unity's console goes to standard error.</summary>
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
	}

	public static class Input
	{
		internal static bool _down, _up;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButtonDown(int button) => button == 0 && _down;
	}

	public static class Screen
	{
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 600;
	}

	public static class Application
	{
		public static void Quit() => Engine.HasQuit = true;
	}

	/// <summary>An orthographic camera; screen pixels (origin bottom left) map onto its view.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

		float HalfWidth => orthographicSize * Screen.width / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(
			transform.position.x + (p.x / Screen.width * 2 - 1) * HalfWidth,
			transform.position.y + (p.y / Screen.height * 2 - 1) * orthographicSize,
			transform.position.z + p.z);

		public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(
			((p.x - transform.position.x) / HalfWidth + 1) / 2 * Screen.width,
			((p.y - transform.position.y) / orthographicSize + 1) / 2 * Screen.height,
			p.z - transform.position.z);
	}

	/// <summary>An axis-aligned box of the given size around its object.</summary>
	public class Collider2D : Behaviour
	{
		public Vector2 size = Vector2.one;
		public bool isTrigger;

		public bool Contains(Vector2 p) =>
			MathF.Abs(p.x - transform.position.x) <= size.x / 2 && MathF.Abs(p.y - transform.position.y) <= size.y / 2;

		public bool Overlaps(Collider2D o) =>
			MathF.Abs(transform.position.x - o.transform.position.x) < (size.x + o.size.x) / 2 &&
			MathF.Abs(transform.position.y - o.transform.position.y) < (size.y + o.size.y) / 2;
	}

	public class Collision2D
	{
		public GameObject gameObject { get; }
		public Collision2D(GameObject other) { gameObject = other; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		/// <summary>With a zero direction this is a point query: the topmost collider holding the origin.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D { collider = Engine.Hit(origin) };
	}

	public class RectTransform : Component
	{
		public Vector2 sizeDelta, anchoredPosition;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) => _bools[name] = value;
		public bool GetBool(string name) => _bools.TryGetValue(name, out var v) && v;
	}

	public class SpriteRenderer : Behaviour
	{
		public bool flipX;
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public class Sprite : Object { }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		bool _playing;
		float _startTime;

		/// <summary>True from Play until Stop, or until the clip's length has passed when not looping.</summary>
		public bool isPlaying => _playing && clip != null && (loop || Time.time - _startTime < clip.length);

		public void Play()
		{
			_playing = true;
			_startTime = Time.time;
		}

		public void Stop() => _playing = false;
	}

	/// <summary>Reads the Resources folder beside the program: .xml as TextAsset, .png as Sprite,
	/// .wav as AudioClip; a loaded asset is kept, as Unity keeps it.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type type)
		{
			if (!_loaded.TryGetValue(path, out var asset))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
				if (File.Exists(file + ".xml")) asset = new TextAsset(File.ReadAllText(file + ".xml"));
				else if (File.Exists(file + ".png")) asset = new Sprite();
				else if (File.Exists(file + ".wav")) asset = new AudioClip { length = WavLength(File.ReadAllBytes(file + ".wav")) };
				if (asset != null) asset.name = Path.GetFileName(path);
				_loaded[path] = asset;
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		static float WavLength(byte[] wav)
		{
			int byteRate = 1;
			for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
			{
				string chunk = Encoding.ASCII.GetString(wav, at, 4);
				if (chunk == "fmt ") byteRate = BitConverter.ToInt32(wav, at + 16);
				if (chunk == "data") return (float)BitConverter.ToInt32(wav, at + 4) / byteRate;
			}
			return 0;
		}
	}
}
