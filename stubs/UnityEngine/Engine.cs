// Stand-in for the Unity player loop (not a Unity API): the scene's roots, Awake/Start/FixedUpdate/Update and the
// other messages called by name, coroutines, deferred Destroy, callbacks for a later tick. The start (host/) builds
// the scene with new GameObject/AddComponent, then calls Boot() once and Tick() for each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float TICK = 0.02f;

		// the project's Script Execution Order: lower runs first; types not listed are 0; ties by creation order
		public static Dictionary<Type, int> execution_order = new Dictionary<Type, int>();
		public static bool quit;             // set by Application.Quit()
		public static int frame;

		public static IEnumerable<GameObject> roots { get { return _roots.ToArray(); } }

		internal const BindingFlags DECLARED = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static readonly List<GameObject> _roots = new List<GameObject>();
		internal static double _time;
		internal static bool _booted;
		static readonly List<Component> _components = new List<Component>();
		static List<MonoBehaviour> _sorted;
		static long _seq;
		static List<Action> _later = new List<Action>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> _destroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

		public static void Reset()
		{
			// the old scene is gone, as after a restart: what a script still holds of it compares equal to null
			foreach (GameObject root in _roots.ToArray()) MarkDestroyed(root);
			foreach (Object asset in Resources._assets.Values) if (asset is GameObject) MarkDestroyed((GameObject)asset);
			_roots.Clear();
			_components.Clear();
			_sorted = null;
			_later.Clear();
			_coroutines.Clear();
			_destroys.Clear();
			_booted = false;
			_time = 0;
			frame = 0;
			quit = false;
			Physics2D._touching.Clear();
			Resources._assets.Clear();
			Input.Reset();
			PlayerPrefs._prefs = null;
		}

		// Awake on every active component (tree order), then OnApplicationPause(false) to all
		public static void Boot()
		{
			_booted = true;
			foreach (GameObject root in _roots.ToArray())
			{
				if (root._active_self && !root._destroyed) AwakeTree(root);
			}
			SendAll("OnApplicationPause", false);
		}

		// one frame
		public static void Tick()
		{
			List<MonoBehaviour> list = Sorted();
			foreach (MonoBehaviour b in list)
			{
				if (Live(b) && !b._started)
				{
					b._started = true;
					Call(b, "Start");
				}
			}
			List<Action> later = _later;
			_later = new List<Action>();
			foreach (Action a in later)
			{
				try { a(); }
				catch (Exception e) { Report(e); }
			}
			foreach (MonoBehaviour b in list)
			{
				if (Live(b) && b._started) Call(b, "FixedUpdate");
			}
			Physics2D.Triggers();
			foreach (MonoBehaviour b in list)
			{
				if (Live(b) && b._started) Call(b, "Update");
			}
			RunCoroutines(false);
			RunCoroutines(true);

			List<KeyValuePair<Object, double>> due = _destroys.Where(d => d.Value <= _time + 1e-6).ToList();
			_destroys.RemoveAll(d => d.Value <= _time + 1e-6);
			foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);

			_time += TICK;
			frame++;
		}

		// the message to every script on an active object, e.g. "OnApplicationPause", true / "OnApplicationQuit"
		public static void SendAll(string message, params object[] args)
		{
			foreach (MonoBehaviour b in Sorted())
			{
				if (!b._destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy) Call(b, message, args);
			}
		}

		// runs in the next Tick, after the Start calls
		public static void Later(Action a) { _later.Add(a); }

		internal static List<Component> Components() { return _components; }

		internal static void Attach(GameObject go, Component c)
		{
			c._game_object = go;
			c._seq = ++_seq;
			go._components.Add(c);
			_components.Add(c);
			_sorted = null;
		}

		static int _order_count = -1;
		static List<MonoBehaviour> Sorted()
		{
			if (_sorted == null || _order_count != execution_order.Count)
			{
				_order_count = execution_order.Count;
				_sorted = _components.OfType<MonoBehaviour>()
					.OrderBy(b => { int o; return execution_order.TryGetValue(b.GetType(), out o) ? o : 0; })
					.ThenBy(b => b._seq).ToList();
			}
			return _sorted;
		}

		static bool Live(MonoBehaviour b)
		{
			return !b._destroyed && b.enabled && b.gameObject.InScene && b.gameObject.activeInHierarchy;
		}

		internal static void Awake(Component c)
		{
			if (c._awoken) return;
			c._awoken = true;
			if (c is MonoBehaviour) Call((MonoBehaviour)c, "Awake");
		}

		// Awake on the components not yet awoken of an object that has become active, and of its active children
		internal static void AwakeTree(GameObject go)
		{
			if (!_booted) return;
			foreach (Component c in go._components.ToArray())
			{
				if (!c._destroyed) Awake(c);
			}
			foreach (Transform child in go.transform._children.ToArray())
			{
				if (child.gameObject._active_self && !child._destroyed) AwakeTree(child.gameObject);
			}
		}

		// the most-derived declaration of the message, whatever its access; args are passed if it takes them
		internal static void Call(MonoBehaviour b, string message, params object[] args)
		{
			Type type = b.GetType();
			(Type, string) key = (type, message);
			MethodInfo m;
			if (!_messages.TryGetValue(key, out m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					m = t.GetMethods(DECLARED).FirstOrDefault(x => x.Name == message);
				}
				_messages[key] = m;
			}
			if (m == null) return;
			int n = m.GetParameters().Length;
			if (n != 0 && n != args.Length) return;
			try { m.Invoke(b, (n == 0) ? null : args); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		// as the Unity player does, an exception in a script is logged and the frame goes on
		internal static void Report(Exception e)
		{
			Console.Error.WriteLine(e);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c._owner = owner;
			if (!owner.gameObject.activeInHierarchy)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c._done = true;
				return c;
			}
			c._stack.Push(routine);
			_coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in _coroutines) if (c._owner == owner) c._done = true;
		}

		static bool OwnerLive(Coroutine c)
		{
			MonoBehaviour b = c._owner;
			return !b._destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy;
		}

		// runs the coroutine to its next yield and records what it waits for
		static void Step(Coroutine c)
		{
			while (true)
			{
				if (!OwnerLive(c)) { c._done = true; return; }
				IEnumerator top = c._stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); c._done = true; return; }
				if (!more)
				{
					c._stack.Pop();
					if (c._stack.Count == 0) { c._done = true; return; }
					continue;
				}
				object y = top.Current;
				c._resume_frame = 0;
				c._resume_time = -1;
				c._end_of_frame = false;
				c._wait = null;
				if (y is IEnumerator) { c._stack.Push((IEnumerator)y); continue; }
				if (y is Coroutine) { c._wait = (Coroutine)y; return; }
				if (y is WaitForSeconds) { c._resume_time = _time + ((WaitForSeconds)y)._seconds; return; }
				if (y is WaitForEndOfFrame) { c._end_of_frame = true; return; }
				c._resume_frame = frame + 1;
				return;
			}
		}

		static void RunCoroutines(bool end_of_frame)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (c._done) continue;
				if (!OwnerLive(c)) { c._done = true; continue; }
				bool ready = end_of_frame ? c._end_of_frame
					: (c._resume_frame != 0 && frame >= c._resume_frame)
					|| (c._resume_time >= 0 && _time + 1e-6 >= c._resume_time)
					|| (c._wait != null && c._wait._done);
				if (ready) Step(c);
			}
			_coroutines.RemoveAll(c => c._done);
		}

		internal static void DestroyLater(Object o, float t)
		{
			if (o) _destroys.Add(new KeyValuePair<Object, double>(o, _time + t));
		}

		static void DestroyNow(Object o)
		{
			if (o._destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				Transform t = go.transform;
				if (t._parent != null) t._parent._children.Remove(t);
				else _roots.Remove(go);
				MarkDestroyed(go);
			}
			else if (o is Component && !(o is Transform))
			{
				Component c = (Component)o;
				c._destroyed = true;
				c._game_object._components.Remove(c);
				_components.Remove(c);
				_sorted = null;
			}
			else if (!(o is Component))
			{
				o._destroyed = true;
			}
		}

		static void MarkDestroyed(GameObject go)
		{
			go._destroyed = true;
			foreach (Component c in go._components)
			{
				c._destroyed = true;
				_components.Remove(c);
			}
			_sorted = null;
			foreach (Transform child in go.transform._children) MarkDestroyed(child.gameObject);
		}
	}
}
