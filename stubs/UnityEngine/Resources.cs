// Stand-in for Unity's Resources and the asset types the scripts load (TextAsset, AudioClip, Sprite).
// The start registers prefabs and other assets with Resources.Add (LoadAll returns those at or below a path); files
// Resources/<path>.csv|.txt|.bytes beside the program load as TextAsset; unregistered clips and sprites are blank
// placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		static readonly string[] TEXT_EXTENSIONS = { ".csv", ".txt", ".bytes" };

		// a prefab (a GameObject tree, taken out of the scene: never found, never ticked) or any asset
		public static void Add(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null)
			{
				if (go.transform._parent != null) go.transform.parent = null;
				Engine._roots.Remove(go);
				go._in_scene = false;
			}
			_assets[path] = asset;
		}

		// a registered asset, else a text file, else a blank audio clip
		public static Object Load(string path)
		{
			Object o;
			if (_assets.TryGetValue(path, out o)) return o;
			o = (Object)LoadText(path) ?? new AudioClip(path);
			_assets[path] = o;
			return o;
		}

		public static T Load<T>(string path) where T : Object
		{
			Object o;
			_assets.TryGetValue(path, out o);
			if (o is T) return (T)o;
			if (o is GameObject) return ((GameObject)o).GetComponent<T>();
			if (o != null) return null;
			if (typeof(T) == typeof(TextAsset)) o = LoadText(path);
			else if (typeof(T) == typeof(AudioClip)) o = new AudioClip(path);
			else if (typeof(T) == typeof(Sprite)) o = new Sprite(path);
			if (o != null) _assets[path] = o;
			return o as T;
		}

		// the assets registered at path or below it (path/...), in the order they were added
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return _assets.Where(a => a.Key == path || a.Key.StartsWith(path + "/")).Select(a => a.Value).OfType<T>().ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		static TextAsset LoadText(string path)
		{
			foreach (string ext in TEXT_EXTENSIONS)
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllText(file));
			}
			return null;
		}
	}

	public sealed class TextAsset : Object
	{
		readonly string _text;
		internal TextAsset(string name, string text) { _name = name; _text = text; }
		public string text { get { return _text; } }
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip(string name) { _name = name; }
	}

	public sealed class Sprite : Object
	{
		internal Sprite(string name) { _name = name; }
	}
}
