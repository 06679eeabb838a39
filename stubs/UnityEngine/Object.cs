// Stand-in for the Unity engine (UnityEngine): the object model — Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform. Plain: nothing is rendered. Engine.cs runs
// the life cycle (Awake, Start, Update, coroutines, Destroy, scenes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) { return ReferenceEquals(this, other); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		internal Object CloneShallow() { var copy = (Object)MemberwiseClone(); copy.destroyed = false; return copy; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null); }

		public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Engine.Hierarchy())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				var c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Engine.SceneData scene;
		bool activeSelfValue = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			// Every object here gets a RectTransform as its transform, unlike Unity, which gives
			// an ordinary GameObject a plain Transform.
			var t = new RectTransform();
			t.gameObjectValue = this;
			components.Add(t);
			Engine.Created(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectValue = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		/// Calls the method of that name on every component of this object, private ones too.
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var c in components.ToArray())
			{
				var m = Engine.FindMethod(c.GetType(), methodName);
				// A component without the method is skipped silently in this stub, unlike Unity,
				// which by default logs an error when no component receives the message.
				if (m == null || c.destroyed) continue;
				Engine.Invoke(c, m, m.GetParameters().Length == 0 ? new object[0] : new[] { value });
			}
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject { get { return gameObjectValue; } }

		public Transform transform { get { return gameObjectValue.transform; } }

		public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }

		public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }

		public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }

		public void SendMessage(string methodName, object value = null) { gameObjectValue.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool enabledValue = true;

		/// <summary>
		/// Setting this only stores the flag in this stub, unlike Unity, where toggling it on a
		/// MonoBehaviour calls OnEnable or OnDisable.
		/// </summary>
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentValue; } set { SetParent(value); } }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		/// <summary>
		/// worldPositionStays is ignored in this stub, unlike Unity, which adjusts the local values
		/// to keep the world position when it is true.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays) { Engine.Reparent(this, parent); }

		/// Finds a child by name, or by a path of names separated by '/'.
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (var part in path.Split('/'))
			{
				current = current.children.FirstOrDefault(c => c.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}
}
