// Stand-in for the Unity engine's player loop, scene loading, Resources and coroutines. Not a Unity
// API: the host registers its scene builders and prefabs here and runs frames on a fixed clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;

		internal class SceneData
		{
			public string name;
			public bool loaded = true;
			public readonly List<GameObject> roots = new List<GameObject>();
		}

		internal static double time;
		internal static int frameCount;
		internal static SceneData activeScene;
		static readonly List<SceneData> scenes = new List<SceneData>();
		static readonly SceneData dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
		static SceneData building;
		static int deferAwake;
		static int prefabMode;
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<Object>> resourceBuilders = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<double, Action>> timers = new List<KeyValuePair<double, Action>>();
		static readonly List<Action> pendingLoads = new List<Action>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// Exceptions and errors logged since the last Reset.
		public static readonly List<string> errors = new List<string>();

		public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

		/// A prefab (or any asset) that Resources.Load finds at that path; built once, on first load.
		public static void RegisterResource(string path, Func<Object> build) { resourceBuilders[path] = build; resources.Remove(path); }

		/// Loads the first scene at once, as the player does at start.
		public static void Start(string scene) { LoadScene(scene, LoadSceneMode.Single); }

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame();
		}

		public static void Frame()
		{
			frameCount++;
			time += FrameTime;
			foreach (var load in pendingLoads.ToArray()) { pendingLoads.Remove(load); load(); }
			foreach (var timer in timers.Where(t => t.Key <= time + 1e-6).ToList())
			{
				timers.Remove(timer);
				try { timer.Value(); } catch (Exception e) { Debug.LogException(e); }
			}
			DG.Tweening.DOTween.Tick();
			foreach (var mb in Behaviours().ToList())
			{
				if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				if (!mb.started) { mb.started = true; Call(mb, "Start"); }
				Call(mb, "Update");
			}
			foreach (var co in coroutines.ToArray())
			{
				if (co.done || frameCount < co.readyFrame || (co.wait != null && !co.wait())) continue;
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var source in Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<AudioSource>()))
			{
				source.Tick(FrameTime);
			}
			foreach (var obj in destroyQueue.ToArray()) DestroyNow(obj);
			destroyQueue.Clear();
		}

		/// Sends OnApplicationPause to every active script, as the player does when the app goes to the background and back.
		public static void Pause(bool paused)
		{
			foreach (var mb in Behaviours().Where(b => b.gameObject.activeInHierarchy).ToList())
			{
				var m = FindMethod(mb.GetType(), "OnApplicationPause");
				if (m != null) Invoke(mb, m, new object[] { paused });
			}
		}

		/// Destroys every object and forgets the registered scenes and resources.
		public static void Reset()
		{
			foreach (var s in scenes.ToList()) Unload(s);
			foreach (var root in dontDestroy.roots.ToList()) DestroyNow(root);
			activeScene = null;
			time = 0;
			frameCount = 0;
			coroutines.Clear(); timers.Clear(); pendingLoads.Clear(); destroyQueue.Clear(); errors.Clear();
			sceneBuilders.Clear(); resourceBuilders.Clear(); resources.Clear();
			DG.Tweening.DOTween.KillAll();
		}

		/// Every live game object, scene by scene (the objects kept across loads first), in hierarchy order.
		public static IEnumerable<GameObject> Hierarchy()
		{
			foreach (var s in new[] { dontDestroy }.Concat(scenes).ToList())
				foreach (var root in s.roots.ToList())
					foreach (var go in Subtree(root)) yield return go;
		}

		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (var child in go.transform.children.ToList())
				foreach (var d in Subtree(child.gameObject)) yield return d;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Hierarchy().SelectMany(g => g.components.OfType<MonoBehaviour>());
		}

		internal static void After(float seconds, Action action)
		{
			timers.Add(new KeyValuePair<double, Action>(time + seconds, action));
		}

		// ---- object model hooks ----

		internal static void Created(GameObject go)
		{
			if (prefabMode > 0) return;
			if (building == null && activeScene == null) scenes.Add(activeScene = new SceneData { name = "Untitled" });
			go.scene = building ?? activeScene;
			go.scene.roots.Add(go);
		}

		internal static void Added(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb != null && deferAwake == 0 && c.gameObject.scene != null && c.gameObject.activeInHierarchy) Awake(mb);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now == was || go.scene == null) return;
			if (now)
			{
				if (deferAwake == 0) AwakeTree(go);
				return;
			}
			foreach (var d in Subtree(go))
				foreach (var mb in d.components.OfType<MonoBehaviour>()) StopCoroutines(mb);
		}

		internal static void Reparent(Transform t, Transform parent)
		{
			var go = t.gameObject;
			bool was = go.activeInHierarchy;
			if (t.parentValue != null) t.parentValue.children.Remove(t);
			else if (go.scene != null) go.scene.roots.Remove(go);
			t.parentValue = parent;
			if (parent != null)
			{
				parent.children.Add(t);
				SetScene(go, parent.gameObject.scene);
			}
			else if (go.scene != null) go.scene.roots.Add(go);
			ActiveChanged(go, was);
		}

		static void SetScene(GameObject go, SceneData scene)
		{
			foreach (var d in Subtree(go)) d.scene = scene;
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null || go.scene == null) return;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			go.scene.roots.Remove(go);
			SetScene(go, dontDestroy);
			dontDestroy.roots.Add(go);
		}

		static void AwakeTree(GameObject go)
		{
			foreach (var d in Subtree(go))
			{
				if (!d.activeInHierarchy || d.destroyed) continue;
				foreach (var mb in d.components.OfType<MonoBehaviour>().ToList())
					if (!mb.awoken) Awake(mb);
			}
		}

		/// <summary>
		/// Awake is the only message sent when a script comes alive or its object is shown;
		/// OnEnable, which Unity sends then, is never called in this stub.
		/// </summary>
		static void Awake(MonoBehaviour mb)
		{
			mb.awoken = true;
			Call(mb, "Awake");
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (!byName.TryGetValue(name, out m))
			{
				for (var t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				byName[name] = m;
			}
			return m;
		}

		internal static void Invoke(object target, MethodInfo m, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		static void Call(MonoBehaviour mb, string name)
		{
			var m = FindMethod(mb.GetType(), name);
			if (m != null && m.GetParameters().Length == 0) Invoke(mb, m, new object[0]);
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj)
		{
			if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		/// <summary>
		/// Destroying sends no OnDisable or OnDestroy, which Unity calls on each destroyed script;
		/// it only detaches the object, marks its tree destroyed and stops its scripts' coroutines.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			var component = obj as Component;
			if (go != null)
			{
				if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
				else if (go.scene != null) go.scene.roots.Remove(go);
				foreach (var d in Subtree(go).ToList())
				{
					d.destroyed = true;
					foreach (var c in d.components) MarkDestroyed(c);
				}
			}
			else if (component != null)
			{
				component.gameObject.components.Remove(component);
				MarkDestroyed(component);
			}
			else obj.destroyed = true;
		}

		static void MarkDestroyed(Component c)
		{
			c.destroyed = true;
			var mb = c as MonoBehaviour;
			if (mb != null) StopCoroutines(mb);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var component = original as Component;
			var go = component != null ? component.gameObject : original as GameObject;
			if (go == null) return original.CloneShallow();
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			deferAwake++;
			try
			{
				clone = CloneTree(go, map);
				clone.name = go.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
				if (parent != null) Reparent(clone.transform, parent);
			}
			finally { deferAwake--; }
			if (clone.scene != null && clone.activeInHierarchy) AwakeTree(clone);
			return component != null ? map[component] : clone;
		}

		static GameObject CloneTree(GameObject go, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(go.name);
			map[go] = clone;
			map[go.transform] = clone.transform;
			foreach (var c in go.components.Skip(1)) map[c] = clone.AddComponent(c.GetType());
			foreach (var child in go.transform.children) Reparent(CloneTree(child.gameObject, map).transform, clone.transform);
			clone.SetActive(go.activeSelf);
			return clone;
		}

		/// Copies what Unity's serializer keeps: public and [SerializeField] fields, references inside the
		/// copied hierarchy pointing at their copies.
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (var t = src.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					var type = f.FieldType;
					if (typeof(Delegate).IsAssignableFrom(type) || (type.IsGenericType && type.GetGenericTypeDefinition() != typeof(List<>))) continue;
					// Lists, arrays of plain values and nested serializable objects are handed
					// over as the same instance, so the clone shares them with the original,
					// whereas Unity's serializer gives the copy its own.
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			var obj = value as Object;
			Object mapped;
			if (!ReferenceEquals(obj, null)) return map.TryGetValue(obj, out mapped) ? mapped : obj;
			var array = value as Object[];
			if (array == null) return value;
			var copy = (Object[])array.Clone();
			for (int i = 0; i < copy.Length; i++) copy[i] = (Object)Remap(array[i], map);
			return copy;
		}

		// ---- Resources ----

		internal static Object LoadResource(string path, Type type)
		{
			Object asset;
			// A path with no registered builder gives null, as in Unity, except for a Sprite,
			// which is made on the spot with the path as its name and kept, where Unity returns
			// null for a missing asset.
			if (!resources.TryGetValue(path, out asset))
			{
				Func<Object> build;
				if (resourceBuilders.TryGetValue(path, out build))
				{
					prefabMode++;
					try { asset = build(); } finally { prefabMode--; }
				}
				else if (type == typeof(Sprite)) asset = new Sprite { name = path };
				if (!ReferenceEquals(asset, null)) resources[path] = asset;
			}
			if (ReferenceEquals(asset, null)) return null;
			if (type.IsInstanceOfType(asset)) return asset;
			var go = asset as GameObject;
			return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}

		internal static Object[] LoadAll(string path, Type type)
		{
			return resourceBuilders.Keys.Where(k => k.StartsWith(path.TrimEnd('/') + "/")).ToList()
				.Select(k => LoadResource(k, type)).Where(o => !ReferenceEquals(o, null)).ToArray();
		}

		// ---- scenes ----

		internal static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			pendingLoads.Add(() => { LoadScene(name, mode); op.isDone = true; });
			return op;
		}

		static void LoadScene(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				foreach (var s in scenes.ToList()) Unload(s);
			var scene = new SceneData { name = name };
			scenes.Add(scene);
			if (mode == LoadSceneMode.Single || activeScene == null) activeScene = scene;
			Action build;
			building = scene;
			deferAwake++;
			// A name without a registered builder still yields an empty scene of that name, where
			// Unity refuses to load a scene missing from the build and logs an error.
			try { if (sceneBuilders.TryGetValue(name, out build)) build(); }
			finally { deferAwake--; building = null; }
			foreach (var root in scene.roots.ToList()) AwakeTree(root);
		}

		internal static bool UnloadScene(string name)
		{
			var scene = scenes.FirstOrDefault(s => s.name == name);
			if (scene == null) return false;
			Unload(scene);
			if (activeScene == null) activeScene = scenes.LastOrDefault();
			return true;
		}

		static void Unload(SceneData scene)
		{
			foreach (var root in scene.roots.ToList()) DestroyNow(root);
			scene.loaded = false;
			scenes.Remove(scene);
			if (activeScene == scene) activeScene = null;
		}

		internal static Scene GetActiveScene() { return new Scene(activeScene); }

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in coroutines) if (co.owner == (object)owner) co.done = true;
		}

		static void Step(Coroutine co)
		{
			co.wait = null;
			co.readyFrame = frameCount + 1;
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				var nested = top.Current as IEnumerator;
				if (nested != null) { co.stack.Push(nested); continue; }
				co.wait = Waiter(top.Current);
				return;
			}
		}

		static Func<bool> Waiter(object yielded)
		{
			var seconds = yielded as WaitForSeconds;
			if (seconds != null)
			{
				double until = time + seconds.seconds - 1e-6;
				return () => time >= until;
			}
			var coroutine = yielded as Coroutine;
			if (coroutine != null) return () => coroutine.done;
			var op = yielded as AsyncOperation;
			if (op != null) return () => op.isDone;
			return null;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Func<bool> wait;
		internal int readyFrame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load<Object>(path); }

		public static T Load<T>(string path) where T : Object { return (T)Engine.LoadResource(path, typeof(T)); }

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			var request = new ResourceRequest();
			Engine.After(0f, () => { request.asset = Load<T>(path); request.isDone = true; });
			return request;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return Engine.LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly Engine.SceneData data;

		internal Scene(Engine.SceneData data) { this.data = data; }

		public string name { get { return data == null ? null : data.name; } }

		public bool IsValid() { return data != null && data.loaded; }

		public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : data.roots.ToArray(); }
	}

	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.LoadSceneAsync(sceneName, mode); }

		public static bool UnloadScene(string sceneName) { return Engine.UnloadScene(sceneName); }

		public static Scene GetActiveScene() { return Engine.GetActiveScene(); }
	}
}
