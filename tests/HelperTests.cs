// The helpers other scripts call.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Several of these tests run after Engine.Reset without starting the game, so they build their own
/// objects and set the paths they need.
/// </summary>
public class HelperTests
{
	/// <summary>
	/// Serves both as a prefab component and as a coroutine host. done turns true only after
	/// SceneActiveWait finishes.
	/// </summary>
	class Probe : MonoBehaviour
	{
		public bool done;

		public IEnumerator Wait() { yield return this.SceneActiveWait(); done = true; }
	}

	/// <summary>
	/// Read through Unity's scene API, not through the game's SceneManager of the same name.
	/// </summary>
	static string Active { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

	[Fact]
	public void ResourceManagerLoadsByPathAndType()
	{
		Game.Start();
		var rm = ResourceManager.GetInstance();
		// The async request yields the same object one frame later. LoadResourceAll lists the
		// three assets under InGame, compared in name order.
		var enemy = (GameObject)rm.LoadResource("InGame/Enemy/Enemy");
		Assert.NotNull(enemy.GetComponent<EnemyUnit>());
		Assert.Equal("InGame/Shop/shop_05", rm.LoadResource<Sprite>("InGame/Shop/shop_05").name);
		var request = rm.LoadResourceAsync("InGame/Enemy/Enemy");
		Engine.Frame();
		Assert.Same(enemy, request.asset);
		Assert.Equal(new[] { "AlchemyItem", "Enemy", "Item" }, rm.LoadResourceAll("InGame").Select(o => o.name).OrderBy(n => n));
	}

	[Fact]
	public void CacheIsSavedOverAndCleared()
	{
		// The cache path points at a fresh temp folder and is set back to null at the end so it
		// does not leak into other tests.
		Engine.Reset();
		Application.temporaryCachePath = Directory.CreateTempSubdirectory("cache").FullName;
		var rm = new GameObject().AddComponent<ResourceManager>();
		rm.CacheClear();
		rm.SaveCache("a.bin", new byte[] { 1 });
		// A second save under the same name replaces the bytes, and nothing is left in
		// TemporaryPath.
		rm.SaveCache("a.bin", new byte[] { 2, 3 });
		var file = Path.Combine(ResourceManager.CachePath, "a.bin");
		Assert.Equal(new byte[] { 2, 3 }, File.ReadAllBytes(file));
		Assert.Empty(Directory.GetFiles(ResourceManager.TemporaryPath));
		rm.CacheClear();
		Assert.False(File.Exists(file));
		Assert.Empty(Engine.errors);
		Application.temporaryCachePath = null;
	}

	[Fact]
	public void SceneManagerChangesLoadsAndUnloads()
	{
		Game.Start();
		// Takes the first CanvasGroup found as the fade curtain. It is fully opaque when the scene
		// switches and clear 0.5 s later.
		var curtain = Game.Get<CanvasGroup>();
		var scenes = SceneManager.GetInstance();
		scenes.ChangeScene("Book");
		// Waits at most 60 frames for the switch away from Title.
		for (int i = 0; i < 60 && Active == "Title"; i++) Engine.Frame();
		Assert.Equal(1f, curtain.alpha);
		Engine.Run(0.5f);
		Assert.Equal(0f, curtain.alpha);
		Assert.Equal("Book", Active);
		// LoadScene adds Clear without making it active. Unloading Book then makes Clear the
		// active scene.
		scenes.LoadScene("Clear");
		Engine.Frame();
		Assert.Equal("Book", Active);
		scenes.UnloadScene("Book");
		Assert.Equal("Clear", Active);
	}

	[Fact]
	public void ExtensionMethodsDoWhatTheySay()
	{
		Engine.Reset();
		var list = new List<int> { 1, 2, 3 };
		// IsRange is true only for indices 0 to Count-1. AddDictionary overwrites existing keys (b
		// becomes 5) and adds new ones.
		Assert.Equal(new[] { false, true, true, false }, new[] { -1, 0, 2, 3 }.Select(i => list.IsRange(i)));
		Assert.Equal(3, list.Last());
		var dictionary = new Dictionary<string, int> { { "a", 1 }, { "b", 2 } };
		dictionary.AddDictionary(new Dictionary<string, int> { { "b", 5 }, { "c", 6 } });
		Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "b", 5 }, { "c", 6 } }, dictionary);

		var parent = new GameObject("Parent");
		var prefab = new GameObject("Prefab");
		prefab.AddComponent<Probe>();
		prefab.transform.localPosition = new Vector3(1, 2, 3);
		prefab.transform.localRotation = new Quaternion { x = 1 };
		prefab.transform.localScale = new Vector3(2, 2, 2);
		// Both helpers parent the clone under parent. InstanciateWithInit also resets the local
		// position, rotation and scale that the prefab set.
		var kept = parent.Instanciate<Probe>(prefab).transform;
		var reset = parent.InstanciateWithInit<Probe>(prefab).transform;
		Assert.Equal(new[] { parent.transform, parent.transform }, new[] { kept.parent, reset.parent });
		Assert.Equal(new object[] { Vector3.zero, Quaternion.identity, Vector3.one }, new object[] { reset.localPosition, reset.localRotation, reset.localScale });

		// A second call returns the existing component instead of adding another.
		var probe = parent.RequireComponent<Probe>();
		Assert.Same(probe, parent.RequireComponent<Probe>());

		var canvas = new GameObject().AddComponent<Canvas>();
		canvas.worldCamera = canvas.gameObject.AddComponent<Camera>();
		((RectTransform)canvas.transform).sizeDelta = new Vector2(200, 100);
		// On a screen 720 wide, x 720 is the right edge, which maps to 100 on a 200-wide canvas
		// centred at 0. y 0 is the bottom and maps to -50, and z passes through unchanged.
		Assert.Equal(new Vector3(100, -50, 5), canvas.ScreenToCanvasPoint(new Vector3(720, 0, 5)));
		canvas.worldCamera = null; // an overlay canvas: the screen's own size
		Assert.Equal(new Vector3(0, 0, 5), canvas.ScreenToCanvasPoint(new Vector3(360, 640, 5)));

		// parent survives the unload. The coroutine stays unfinished while no scene is active and
		// finishes once Book loads.
		Object.DontDestroyOnLoad(parent);
		UnityEngine.SceneManagement.SceneManager.UnloadScene(Active);
		probe.StartCoroutine(probe.Wait());
		Engine.Run(0.2f);
		Assert.False(probe.done);
		UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Book");
		Engine.Run(0.2f);
		Assert.True(probe.done);
	}

	[Fact]
	public void FadesReachTheirAlphaOverTheDuration()
	{
		Engine.Reset();
		var go = new GameObject();
		var group = go.AddComponent<CanvasGroup>();
		var image = go.AddComponent<Image>();
		// Halfway through a 1 s fade both alphas are within 0.4 to 0.6. After the full duration
		// they are exactly 0, and exactly 1 after fading in.
		group.FadeOut(1f);
		image.FadeOut(1f);
		Engine.Run(0.5f);
		Assert.InRange(group.alpha, 0.4f, 0.6f);
		Assert.InRange(image.color.a, 0.4f, 0.6f);
		Engine.Run(0.6f);
		Assert.Equal(new[] { 0f, 0f }, new[] { group.alpha, image.color.a });
		group.FadeIn(0.5f);
		image.FadeIn(0.5f);
		Engine.Run(0.6f);
		Assert.Equal(new[] { 1f, 1f }, new[] { group.alpha, image.color.a });
	}

	[Fact]
	public void AndroidUtilAnswersFromTheDevice()
	{
		// AndroidDevice is static and shared, so its values are saved here and restored in
		// finally.
		int sdk = AndroidDevice.sdkInt, target = AndroidDevice.targetSdkVersion;
		var state = AndroidDevice.externalStorageState;
		var granted = AndroidDevice.grantedPermissions;
		const string write = "android.permission.WRITE_EXTERNAL_STORAGE";
		try
		{
			// With storage removed, neither reading nor writing is possible and no permission is
			// granted.
			Device(23, 21, "removed");
			Assert.Equal(new[] { 23, 21 }, new[] { AndroidUtil.apiLevel, AndroidUtil.targetSdkVersion });
			Assert.False(AndroidUtil.writeableExternalStorage || AndroidUtil.readableExternalStorage);
			Assert.False(AndroidUtil.checkSelfPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE));
			Device(18, 18, "mounted", write);
			// Paths are compared relative to the device root with the app id replaced by ID:
			// internal paths lie under data, external ones under sdcard/Android/data.
			Assert.Equal(new[] { "data/ID/files", "data/ID/cache", "sdcard/Android/data/ID/files", "sdcard/Android/data/ID/cache" },
				new[] { AndroidUtil.internalFilesPath, AndroidUtil.internalCachePath, AndroidUtil.externalFilesPath, AndroidUtil.externalCachePath }
					.Select(p => Path.GetRelativePath(AndroidDevice.root, p).Replace(Application.identifier, "ID")));
			Assert.True(AndroidUtil.writeableExternalStorage && AndroidUtil.readableExternalStorage);
			// writableFilesPath picks external storage while it is writeable, and internal storage
			// once it is read-only.
			Assert.Equal(AndroidUtil.externalFilesPath, AndroidUtil.writableFilesPath);
			Assert.Equal(new[] { true, false }, new[] { write, "android.permission.CAMERA" }.Select(AndroidUtil.checkSelfPermission));
			AndroidDevice.externalStorageState = "mounted_ro";
			Assert.Equal(new[] { false, true }, new[] { AndroidUtil.writeableExternalStorage, AndroidUtil.readableExternalStorage });
			Assert.Equal(AndroidUtil.internalFilesPath, AndroidUtil.writableFilesPath);
			// With the granted set emptied, the read-only card is no longer readable either.
			AndroidDevice.grantedPermissions = new HashSet<string>();
			Assert.False(AndroidUtil.readableExternalStorage);
		}
		finally
		{
			Device(sdk, target, state);
			AndroidDevice.grantedPermissions = granted;
		}
	}

	/// <summary>
	/// Sets up the fake device, then clears AndroidUtil's static fields so its properties answer
	/// for the new setup.
	/// </summary>
	static void Device(int sdk, int target, string state, params string[] granted)
	{
		AndroidDevice.sdkInt = sdk;
		AndroidDevice.targetSdkVersion = target;
		AndroidDevice.externalStorageState = state;
		AndroidDevice.grantedPermissions = new HashSet<string>(granted);
		ResetAndroidUtil();
	}

	static void ResetAndroidUtil()
	{
		// Resets every non-const, non-public static field: ints to 0 and all others to null,
		// clearing whatever an earlier setup left there.
		foreach (var f in typeof(AndroidUtil).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
			if (!f.IsLiteral) f.SetValue(null, f.FieldType == typeof(int) ? (object)0 : null);
	}
}
