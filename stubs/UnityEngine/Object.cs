// Stand-in for Unity's UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour:
// the scene tree, components, Destroy and Instantiate (see Clone.cs), coroutines (see Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal string _name = "";
		internal bool _destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Alive(Object o) { return (object)o != null && !o._destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && !Alive(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone.Of(original); }

		// at the end of the tick, or after t seconds of game time
		public static void Destroy(Object o, float t = 0) { Engine.DestroyLater(o, t); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _active_self = true;
		internal bool _in_scene;         // meaningful on a root: part of the scene, not a prefab
		public int layer;
		public string tag = "Untagged";

		// a root object of the scene, active
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool in_scene)
		{
			_name = name;
			_in_scene = in_scene;
			Engine.Attach(this, new Transform());
			if (in_scene) Engine._roots.Add(this);
		}

		public Transform transform { get { return (Transform)_components[0]; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return _active_self; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t._parent)
				{
					if (!t.gameObject._active_self) return false;
				}
				return true;
			}
		}
		// in the scene (not a prefab, not destroyed)
		internal bool InScene { get { return !_destroyed && transform.root.gameObject._in_scene; } }

		public void SetActive(bool value)
		{
			if (_active_self == value) return;
			_active_self = value;
			if (value && InScene && activeInHierarchy) Engine.AwakeTree(this);
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			bool anchored = name.StartsWith("/");
			foreach (GameObject root in Engine._roots)
			{
				GameObject found = FindIn(root.transform, path, anchored);
				if (found != null) return found;
			}
			return null;
		}

		static GameObject FindIn(Transform t, string[] path, bool anchored)
		{
			if (!t.gameObject._active_self || t.gameObject._destroyed) return null;
			if (t.name == path[path.Length - 1] && PathEndsAt(t, path, anchored)) return t.gameObject;
			foreach (Transform c in t._children)
			{
				GameObject found = FindIn(c, path, anchored);
				if (found != null) return found;
			}
			return null;
		}

		static bool PathEndsAt(Transform t, string[] path, bool anchored)
		{
			for (int i = path.Length - 1; i >= 0; i--, t = t._parent)
			{
				if (t == null || t.name != path[i]) return false;
			}
			return !anchored || t == null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in _components)
			{
				if (c is T && !c._destroyed) return (T)(object)c;
			}
			return default(T);
		}

		internal Component GetComponentOfType(Type type)
		{
			foreach (Component c in _components)
			{
				if (type.IsInstanceOfType(c) && !c._destroyed) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in _components)
			{
				if (c is T && !c._destroyed) l.Add((T)(object)c);
			}
			return l.ToArray();
		}

		// this object first, then its active children depth first
		public T GetComponentInChildren<T>()
		{
			// The object's own components count even when it is inactive, while Unity returns a
			// component only from an active object.
			T c = GetComponent<T>();
			if (c != null) return c;
			foreach (Transform child in transform._children)
			{
				if (!child.gameObject._active_self) continue;
				c = child.gameObject.GetComponentInChildren<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component
		{
			// as Unity does, the components it requires come first
			foreach (RequireComponent r in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponentOfType(r._type) == null) Engine.Attach(this, (Component)Activator.CreateInstance(r._type, true));
			}
			T c = (T)Activator.CreateInstance(typeof(T), true);
			Engine.Attach(this, c);
			if (Engine._booted && InScene && activeInHierarchy) Engine.Awake(c);
			return c;
		}
	}

	public class Component : Object
	{
		internal GameObject _game_object;
		internal long _seq;        // creation order
		internal bool _awoken;
		internal bool _started;

		public GameObject gameObject { get { return _game_object; } }
		public Transform transform { get { return _game_object.transform; } }
		public override string name { get { return _game_object.name; } set { _game_object.name = value; } }

		public T GetComponent<T>() { return _game_object.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _game_object.GetComponents<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool _enabled = true;

		/// <summary>
		/// Setting it only stores the flag here; in Unity a change also sends OnEnable or OnDisable
		/// to the script.
		/// </summary>
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			for (Type t = GetType(); t != null; t = t.BaseType)
			{
				foreach (System.Reflection.MethodInfo m in t.GetMethods(Engine.DECLARED))
				{
					if (m.Name != methodName || m.GetParameters().Length > 1) continue;
					object[] args = (m.GetParameters().Length == 1) ? new object[] { value } : new object[0];
					return StartCoroutine((IEnumerator)m.Invoke(this, args));
				}
			}
			// A missing method throws here, where Unity logs an error and starts nothing.
			throw new ArgumentException("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
		}

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour _owner;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _done;
		// what it waits for: next tick (frame number), game time, end of frame, another coroutine
		internal int _resume_frame;
		internal double _resume_time = -1;
		internal bool _end_of_frame;
		internal Coroutine _wait;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>
	/// Empty here, while Unity's AsyncOperation also carries progress and isDone.
	/// </summary>
	public sealed class AsyncOperation : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type _type;
		public RequireComponent(Type t) { _type = t; }
	}
}
