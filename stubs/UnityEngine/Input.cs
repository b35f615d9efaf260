// Stand-in for Unity's Input, Screen and Time. The start sets the mouse and keys before each Tick (Input.Set,
// Input.SetKey); a button or key is "down"/"up" in the tick where its state changed.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Vector3 _mouse;
		static bool _held;
		static int _down_frame = -1, _up_frame = -1;
		static readonly Dictionary<KeyCode, bool> _keys = new Dictionary<KeyCode, bool>();
		static readonly Dictionary<KeyCode, int> _key_up_frame = new Dictionary<KeyCode, int>();

		public static Vector3 mousePosition { get { return _mouse; } }

		public static void Set(Vector3 mouse, bool held)
		{
			_mouse = mouse;
			if (held && !_held) _down_frame = Engine.frame;
			if (!held && _held) _up_frame = Engine.frame;
			_held = held;
		}

		public static void SetKey(KeyCode k, bool held)
		{
			bool was;
			_keys.TryGetValue(k, out was);
			if (was && !held) _key_up_frame[k] = Engine.frame;
			_keys[k] = held;
		}

		internal static void Reset()
		{
			_mouse = Vector3.zero;
			_held = false;
			_down_frame = _up_frame = -1;
			_keys.Clear();
			_key_up_frame.Clear();
		}

		/// <summary>
		/// Only button 0 is tracked; Unity also reports buttons 1 and 2, which always give false
		/// here.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && _down_frame == Engine.frame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _up_frame == Engine.frame; }
		public static bool GetMouseButton(int button) { return button == 0 && _held; }

		public static bool GetKey(KeyCode k) { bool held; return _keys.TryGetValue(k, out held) && held; }
		public static bool GetKeyUp(KeyCode k) { int f; return _key_up_frame.TryGetValue(k, out f) && f == Engine.frame; }
	}

	public enum KeyCode
	{
		Escape = 27,
		Menu = 319,
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 720 by 1280 until Set is called, where Unity reports the real screen size.
		/// </summary>
		static int _width = 720, _height = 1280;

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }

		public static void Set(int w, int h) { _width = w; _height = h; }
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.TICK; } }
		public static float realtimeSinceStartup { get { return (float)Engine._time; } }
	}
}
