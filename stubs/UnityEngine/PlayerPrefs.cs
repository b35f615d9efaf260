// Stand-in for Unity's PlayerPrefs, kept in the file PlayerPrefs.path (set by the start): one line per key,
// "key<TAB>i|s<TAB>value" with \\, \t and \n escaped. Read at first use, held in memory, written by Save().
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Only ints and strings are kept here: Unity's PlayerPrefs also has SetFloat, GetFloat,
	/// DeleteKey, DeleteAll and getters taking a default value, none of which this stub offers.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path = Path.Combine(Path.GetTempPath(), "playerprefs.txt");
		internal static Dictionary<string, object> _prefs;

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (_prefs != null) return _prefs;
				_prefs = new Dictionary<string, object>();
				if (!File.Exists(path)) return _prefs;
				foreach (string line in File.ReadAllLines(path))
				{
					string[] f = line.Split('\t');
					if (f.Length != 3) continue;
					string value = Unescape(f[2]);
					int i;
					if (f[1] == "i" && int.TryParse(value, out i)) _prefs[Unescape(f[0])] = i;
					else if (f[1] == "s") _prefs[Unescape(f[0])] = value;
				}
				return _prefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static int GetInt(string key) { object v; return (Prefs.TryGetValue(key, out v) && v is int) ? (int)v : 0; }
		public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
		public static string GetString(string key) { object v; return (Prefs.TryGetValue(key, out v) && v is string) ? (string)v : ""; }

		public static void Save()
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			File.WriteAllLines(path, Prefs.OrderBy(p => p.Key, System.StringComparer.Ordinal)
				.Select(p => Escape(p.Key) + "\t" + ((p.Value is int) ? "i" : "s") + "\t" + Escape(p.Value.ToString())));
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
	}
}
