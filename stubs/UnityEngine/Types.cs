// Stand-in for the Unity engine (UnityEngine): value types, Mathf, Random, Time, Debug, Application,
// Screen, JsonUtility and the SerializeField attribute. Folders are real ones on this machine, chosen
// by settings (the properties below, or the UNITY_* environment variables).
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion identity { get { return new Quaternion { w = 1f }; } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	}

	public static class Mathf
	{
		public static int Min(int a, int b) { return Math.Min(a, b); }

		public static float Min(float a, float b) { return Math.Min(a, b); }

		public static int Max(int a, int b) { return Math.Max(a, b); }

		public static float Max(float a, float b) { return Math.Max(a, b); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// An int from min to max, max left out.
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }

	}

	public static class AudioSettings
	{
		public static double dspTime { get { return Engine.time; } }
	}

	public enum LogType { Error, Log, Exception }

	public static class Debug
	{
		/// True in a Debug build of this stand-in, false in a Release build.
		public static bool isDebugBuild
		{
#if DEBUG
			get { return true; }
#else
			get { return false; }
#endif
		}

		public static void Log(object message) { Application.Write(LogType.Log, message == null ? "Null" : message.ToString(), string.Empty); }

		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }

		public static void LogError(object message)
		{
			Engine.errors.Add(message.ToString());
			Application.Write(LogType.Error, message.ToString(), string.Empty);
		}

		public static void LogException(Exception exception)
		{
			Engine.errors.Add(exception.ToString());
			Application.Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
		}
	}

	public enum ScreenOrientation { Unknown, Portrait }

	public static class Screen
	{
		public static ScreenOrientation orientation { get; set; }

		/// The screen's size in pixels (a setting).
		public static int width = 720, height = 1280;
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		/// Writes log lines to standard output; set false to keep them quiet.
		public static bool logToConsole = true;

		public static string identifier = "example.studio.game";

		static string dataPathValue, persistentPathValue, cachePathValue;

		public static string dataPath
		{
			get { return dataPathValue ?? Setting("UNITY_DATA_PATH", Path.Combine(Directory.GetCurrentDirectory(), "Assets")); }
			set { dataPathValue = value; }
		}

		public static string persistentDataPath
		{
			get
			{
				var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				return Folder(persistentPathValue ?? Setting("UNITY_PERSISTENT_DATA_PATH", Path.Combine(home, ".config", "unity3d", identifier)));
			}
			set { persistentPathValue = value; }
		}

		public static string temporaryCachePath
		{
			get { return Folder(cachePathValue ?? Setting("UNITY_TEMPORARY_CACHE_PATH", Path.Combine(Path.GetTempPath(), "unity3d", identifier))); }
			set { cachePathValue = value; }
		}

		public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }

		/// Logs the address; nothing is opened.
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		static string Setting(string name, string fallback) { return Environment.GetEnvironmentVariable(name) ?? fallback; }

		static string Folder(string path) { Directory.CreateDirectory(path); return path; }

		internal static void Write(LogType type, string message, string stackTrace)
		{
			if (logToConsole) Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
			var handler = logMessageReceived;
			if (handler != null) handler(message, stackTrace, type);
		}
	}

	/// Unity's JSON serializer: public fields only (no properties), as JsonUtility does.
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
		};

		static void FieldsOnly(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) return;
			for (int i = info.Properties.Count - 1; i >= 0; i--)
				if (info.Properties[i].AttributeProvider is PropertyInfo) info.Properties.RemoveAt(i);
		}

		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }

		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
	}
}
