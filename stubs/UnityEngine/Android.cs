// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject) and for the Android device
// behind it. The Java classes the scripts reach are modelled below as small C# classes; a call through
// the bridge runs the member of that name. What the device answers comes from AndroidDevice's settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// The device's settings: API level, target SDK, storage state, granted permissions and its folders.
	public static class AndroidDevice
	{
		public static int sdkInt = 26;
		public static int targetSdkVersion = 26;
		public static string externalStorageState = "mounted";
		public static HashSet<string> grantedPermissions = new HashSet<string> { "android.permission.WRITE_EXTERNAL_STORAGE" };
		public static string root = Path.Combine(Path.GetTempPath(), "android-device");

		internal static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
		{
			{ "android.os.Build$VERSION", typeof(JavaBuildVersion) },
			{ "android.os.Environment", typeof(JavaEnvironment) },
			{ "com.unity3d.player.UnityPlayer", typeof(JavaUnityPlayer) },
		};
	}

	class JavaBuildVersion
	{
		public static int SDK_INT { get { return AndroidDevice.sdkInt; } }
	}

	class JavaEnvironment
	{
		public static string getExternalStorageState() { return AndroidDevice.externalStorageState; }
	}

	class JavaUnityPlayer
	{
		public static JavaActivity currentActivity { get { return new JavaActivity(); } }
	}

	class JavaApplicationInfo
	{
		public int targetSdkVersion = AndroidDevice.targetSdkVersion;
	}

	class JavaFile
	{
		readonly string path;

		public JavaFile(params string[] parts) { path = Directory.CreateDirectory(Path.Combine(parts)).FullName; }

		public string getAbsolutePath() { return path; }
	}

	class JavaPackageManager
	{
		public int checkPermission(string permission, string packageName) { return JavaActivity.Check(permission); }
	}

	class JavaActivity
	{
		internal static int Check(string permission) { return AndroidDevice.grantedPermissions.Contains(permission) ? 0 : -1; }

		static bool mounted { get { return AndroidDevice.externalStorageState == "mounted"; } }

		public JavaApplicationInfo getApplicationInfo() { return new JavaApplicationInfo(); }

		public JavaFile getFilesDir() { return new JavaFile(AndroidDevice.root, "data", Application.identifier, "files"); }

		public JavaFile getCacheDir() { return new JavaFile(AndroidDevice.root, "data", Application.identifier, "cache"); }

		public JavaFile getExternalFilesDir(string type)
		{
			return mounted ? new JavaFile(AndroidDevice.root, "sdcard", "Android", "data", Application.identifier, "files", type ?? string.Empty) : null;
		}

		public JavaFile getExternalCacheDir()
		{
			return mounted ? new JavaFile(AndroidDevice.root, "sdcard", "Android", "data", Application.identifier, "cache") : null;
		}

		public int checkSelfPermission(string permission)
		{
			// Older API levels lack this method; this stub throws MissingMethodException, where
			// Unity reports the missing Java method as an AndroidJavaException.
			if (AndroidDevice.sdkInt < 23) throw new MissingMethodException("checkSelfPermission is not on API " + AndroidDevice.sdkInt);
			return Check(permission);
		}

		public JavaPackageManager getPackageManager() { return new JavaPackageManager(); }
	}

	public class AndroidJavaObject : IDisposable
	{
		readonly object target;
		readonly Type type;

		internal AndroidJavaObject(object target, Type type) { this.target = target; this.type = type; }

		public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Run(target, methodName, args)); }

		public T Get<T>(string fieldName) { return Wrap<T>(Read(target, fieldName)); }

		public T GetStatic<T>(string fieldName) { return Wrap<T>(Read(null, fieldName)); }

		public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Run(null, methodName, args)); }

		/// <summary>
		/// Does nothing in this stub; in Unity, Dispose releases the reference to the Java object.
		/// </summary>
		public void Dispose() { }

		const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

		object Run(object instance, string name, object[] args)
		{
			// Members are matched by name alone: the first public method so named runs, extra
			// arguments are dropped and missing ones left at their default, whereas Unity matches
			// the Java signature from the argument types; an unknown name throws
			// InvalidOperationException from First instead of Unity's AndroidJavaException.
			var method = type.GetMethods(Members).First(m => m.Name == name);
			var values = new object[method.GetParameters().Length];
			if (args != null) Array.Copy(args, values, Math.Min(args.Length, values.Length));
			return method.Invoke(instance, values);
		}

		object Read(object instance, string name)
		{
			var field = type.GetField(name, Members);
			return field != null ? field.GetValue(instance) : type.GetProperty(name, Members).GetValue(instance);
		}

		static T Wrap<T>(object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return value == null ? default(T) : (T)(object)new AndroidJavaObject(value, value.GetType());
			return (T)value;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(null, AndroidDevice.classes[className]) { }
	}
}
