// Stand-in for the Unity engine, not Unity itself: the object model (objects, components,
// behaviours) with only the members that src/ and the host call. Engine.cs runs it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;

		public virtual string name { get; set; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o && this == o;
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj) => Engine.Destroy(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			if (target is GameObject g) g.transform.root.gameObject._kept = true;
		}
	}

	public class ScriptableObject : Object { }

	public sealed class GameObject : Object
	{
		static int _count;
		internal readonly int _id = ++_count;
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true, _kept;

		public string tag = "Untagged";
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform { _gameObject = this };
			Engine.Objects.Add(this);
		}

		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => !_destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (value == _activeSelf) return;
			_activeSelf = value;
			Engine.ActiveChanged(this);
		}

		public T GetComponent<T>() where T : class => _components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() where T : class => _components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { _gameObject = this };
			_components.Add(component);
			Engine.Added(component);
			return component;
		}

		public bool CompareTag(string tag) => this.tag == tag;

		public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		public static GameObject FindWithTag(string tag) => Engine.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject.transform;
		public override string name { get => _gameObject.name; set => _gameObject.name = value; }
		public string tag => _gameObject.tag;

		public bool CompareTag(string tag) => _gameObject.tag == tag;
		public T GetComponent<T>() where T : class => _gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		internal readonly List<Transform> _children = new List<Transform>();

		public Vector3 position;
		public Transform parent { get; private set; }
		public Transform root => parent == null ? this : parent.root;

		public void SetParent(Transform newParent)
		{
			parent?._children.Remove(this);
			parent = newParent;
			newParent?._children.Add(this);
		}

		/// <summary>Finds a direct child by name, active or not.</summary>
		public Transform Find(string childName) => _children.FirstOrDefault(c => c.name == childName);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public void StopAllCoroutines() => Engine.StopCoroutines(this);
	}

	public sealed class Coroutine
	{
		internal IEnumerator _routine;
		internal MonoBehaviour _owner;
		internal bool _done;
		internal object _wait;
		internal int _waitFrame;
		internal float _waitUntil;
		internal readonly List<Coroutine> _waiters = new List<Coroutine>();
	}

	public sealed class WaitForSeconds
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate { }
}
