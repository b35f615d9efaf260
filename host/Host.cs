// Stands in for the Unity player: resets the engine stand-in, applies the options (PlayerPrefs file, random seed,
// system language, platform, EEA), builds the scene (Scene.cs), boots it (Awake, OnApplicationPause(false)), then
// runs frames only as the input lines say. Program.Main feeds it standard input; tests drive it the same way.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class Host
{
	public bool done;           // quit was sent (the quit line, the end of input, or Application.Quit)

	public Host(string[] args)
	{
		Engine.Reset();
		Statics.Restore();
		string prefs = "game.prefs";
		int seed = 0;
		Application.platform = RuntimePlatform.IPhonePlayer;
		Application.systemLanguage = SystemLanguage.English;
		WebMediator.eea = false;
		WebMediator.ads_fail = false;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--prefs": prefs = args[++i]; break;
				case "--seed": seed = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
				case "--lang": Application.systemLanguage = Language(args[++i]); break;
				case "--android": Application.platform = RuntimePlatform.Android; break;
				case "--eea": WebMediator.eea = true; break;
				case "--ads-fail": WebMediator.ads_fail = true; break;
				default: throw new ArgumentException("unknown option " + args[i]);
			}
		}
		PlayerPrefs.path = Path.GetFullPath(prefs);
		string data = Path.Combine(Path.GetTempPath(), "game-data");
		Directory.CreateDirectory(data);
		Application.persistentDataPath = data;
		UnityEngine.Random.InitState(seed);
		Screen.Set(720, 1280);

		Scene.Settings();
		Scene.Build();
		Engine.Boot();
	}

	static SystemLanguage Language(string lang)
	{
		switch (lang)
		{
			case "en": return SystemLanguage.English;
			case "ja": return SystemLanguage.Japanese;
			case "ko": return SystemLanguage.Korean;
			case "cn": return SystemLanguage.ChineseSimplified;
		}
		throw new ArgumentException("--lang en|ja|ko|cn");
	}

	// one input line; what it prints (look) goes to standard output
	public void Run(string line)
	{
		string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#") || done) return;
		switch (w[0])
		{
			case "wait": Wait(Int(w, 1)); break;
			case "tap":
				if (w.Length == 2) Tap(Centre(w[1]));
				else Tap(new Vector2(Num(w, 1), Num(w, 2)));
				break;
			case "drag": Drag(new Vector2(Num(w, 1), Num(w, 2)), new Vector2(Num(w, 3), Num(w, 4)), Int(w, 5)); break;
			case "pause": Engine.SendAll("OnApplicationPause", true); break;
			case "resume": Engine.SendAll("OnApplicationPause", false); break;
			case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
			case "look": Console.Write(Look()); break;
			case "quit": Quit(); break;
			default: Console.Error.WriteLine("unknown input: " + line); break;
		}
	}

	static float Num(string[] w, int i) { return float.Parse(w[i], CultureInfo.InvariantCulture); }
	static int Int(string[] w, int i) { return int.Parse(w[i], CultureInfo.InvariantCulture); }

	// n frames; Application.Quit (the Android back key) ends the run as the player would
	public void Wait(int n)
	{
		for (int i = 0; i < n && !done; i++)
		{
			Engine.Tick();
			if (Engine.quit) Quit();
		}
	}

	// press for a tick, release the next, at a screen point (pixels, origin bottom left)
	public void Tap(Vector2 p)
	{
		Input.Set(p, true);
		Wait(1);
		Input.Set(p, false);
		Wait(1);
	}

	// press at a, move to b over n ticks, release at b
	public void Drag(Vector2 a, Vector2 b, int n)
	{
		Input.Set(a, true);
		Wait(1);
		for (int i = 1; i <= n; i++)
		{
			Input.Set(Vector2.Lerp(a, b, (float)i / n), true);
			Wait(1);
		}
		Input.Set(b, false);
		Wait(1);
	}

	public void Key(KeyCode k)
	{
		Input.SetKey(k, true);
		Wait(1);
		Input.SetKey(k, false);
		Wait(1);
	}

	public void Quit()
	{
		if (done) return;
		Engine.SendAll("OnApplicationQuit");
		done = true;
	}

	// the screen point of the centre of a named object's collider (its own, else its child "collider", else the first
	// in its children), found as GameObject.Find finds it
	public Vector2 Centre(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) throw new ArgumentException("no active object " + name);
		Transform child = go.transform.Find("collider");
		Collider2D c = go.GetComponent<Collider2D>() ?? ((child != null) ? child.GetComponent<Collider2D>() : null)
			?? go.GetComponentInChildren<Collider2D>();
		Vector3 world = (c != null) ? c.bounds.center : go.transform.position;
		return Camera.main.WorldToScreenPoint(world);
	}

	//---------------------------------------------------------------------------------------------------------
	// look: what a player would see. One line an active object that has a script and something shown (a sprite
	// that is not hidden, a text, a sprite renderer), with its screen position, its scripts, the SpriteStudio
	// animations playing under it (name:animation@frame, * while playing) and its texts; things shown outside any
	// scripted object get a line of their own. A SpriteStudio root that has never played an animation draws nothing.

	public string Look()
	{
		StringBuilder sb = new StringBuilder();
		Camera bg = GameObject.Find("Camera_Background")?.GetComponent<Camera>();
		sb.Append("look frame=" + Engine.frame);
		if (bg != null) sb.Append(" bg=" + Hex(bg.backgroundColor));
		sb.Append('\n');
		foreach (GameObject root in Engine.roots)
		{
			if (root.activeSelf) Walk(root.transform, false, sb);
		}
		return sb.ToString();
	}

	// covered: already shown on the line of a scripted object above (a camera starts a view of its own)
	static void Walk(Transform t, bool covered, StringBuilder sb)
	{
		GameObject go = t.gameObject;
		bool scripted = Scripts(go).Length > 0;
		if (go.GetComponent<Camera>() != null) covered = false;
		if (scripted || !covered)
		{
			List<string> shown = new List<string>();
			if (scripted) Shown(t, t, shown);
			else Own(t, t, shown);
			if (shown.Count > 0) sb.Append(Line(go, string.Join(",", Scripts(go)), shown));
		}
		foreach (Transform c in t)
		{
			if (c.gameObject.activeSelf) Walk(c, scripted || covered, sb);
		}
	}

	static string Line(GameObject go, string scripts, List<string> shown)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
		string s = go.name + (scripts.Length > 0 ? " [" + scripts + "]" : "")
			+ string.Format(CultureInfo.InvariantCulture, " ({0:0},{1:0})", p.x, p.y);
		int max = 4;
		s += " " + string.Join(" ", shown.Take(max));
		if (shown.Count > max) s += " +" + (shown.Count - max);
		return s + "\n";
	}

	// the game's scripts on an object (the SpriteStudio player is not one)
	static string[] Scripts(GameObject go)
	{
		return go.GetComponents<MonoBehaviour>()
			.Where(b => !(b is Script_SpriteStudio_Root) && !(b is GenericCollider) && !(b is PigCollider))
			.Select(b => b.GetType().Name).ToArray();
	}

	// what is shown on t and under it, down to the next scripted object
	static void Shown(Transform top, Transform t, List<string> shown)
	{
		Own(top, t, shown);
		foreach (Transform c in t)
		{
			GameObject go = c.gameObject;
			if (go.activeSelf && Scripts(go).Length == 0 && go.GetComponent<Camera>() == null) Shown(top, c, shown);
		}
	}

	static void Own(Transform top, Transform t, List<string> shown)
	{
		string rel = (t == top) ? "" : Relative(top, t) + ":";
		Script_SpriteStudio_Root ss = t.GetComponent<Script_SpriteStudio_Root>();
		if (ss != null && ss.enabled && ss.AnimationName != "" && Visible(ss))
			shown.Add((rel == "" ? "ss:" : rel) + ss.AnimationName + "@" + ss.FrameNoNow + (ss.AnimationCheckPlay() ? "*" : "") + White(ss));
		TextMesh tm = t.GetComponent<TextMesh>();
		if (tm != null && tm.text != "") shown.Add(rel + "\"" + tm.text.Replace("\n", "\\n") + "\"");
		SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
		if (sr != null && sr.enabled && sr.color.a > 0)
			shown.Add(rel + "sprite" + (sr.sprite != null ? "=" + sr.sprite.name : "") + (sr.color.a < 1 ? string.Format(CultureInfo.InvariantCulture, " a={0:0.00}", sr.color.a) : ""));
	}

	// how far a colour blend has added white to a root (a fade out), from 0 to 1
	static string White(Script_SpriteStudio_Root ss)
	{
		Library_SpriteStudio.Control.ColorBlendOverwrite cb = ss.DataGetColorBlendOverwrite();
		if (cb._operation != Library_SpriteStudio.KindColorOperation.ADD || cb._color.r <= 0) return "";
		return string.Format(CultureInfo.InvariantCulture, "+white{0:0.00}", cb._color.r);
	}

	static string Relative(Transform top, Transform t)
	{
		string s = t.name;
		for (Transform p = t.parent; p != null && p != top; p = p.parent) s = p.name + "/" + s;
		return s;
	}

	// a root that has played an animation is shown unless its "root" part (if any) is hidden, or all its parts are;
	// a root put under one of its parts (a button's text) is drawn on its own, so its objects are not counted
	static bool Visible(Script_SpriteStudio_Root ss)
	{
		int root = ss.IDGetParts("root");
		if (root >= 0) return !ss.Hidden(root);
		int id = 0, own = 0;
		return Shown(ss, ss.transform, ref id, ref own) || own == 0;
	}

	// ids follow the stand-in's depth-first order of all the objects below the root
	static bool Shown(Script_SpriteStudio_Root ss, Transform t, ref int id, ref int own)
	{
		foreach (Transform c in t)
		{
			if (c.GetComponent<Script_SpriteStudio_Root>() != null)
			{
				id += 1 + Count(c);
				continue;
			}
			own++;
			if (!ss.Hidden(id++)) return true;
			if (Shown(ss, c, ref id, ref own)) return true;
		}
		return false;
	}

	static int Count(Transform t)
	{
		int n = 0;
		foreach (Transform c in t) n += 1 + Count(c);
		return n;
	}

	static string Hex(Color c)
	{
		return string.Format("#{0:X2}{1:X2}{2:X2}", (int)(c.r * 255 + 0.5f), (int)(c.g * 255 + 0.5f), (int)(c.b * 255 + 0.5f));
	}
}

