using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using UnityEngine;
using Xunit;

// Progress kept across starts; share; the back key
public class ProgressTests
{
	static PigManager Pm() { return Play.Get<PigManager>("Character"); }

	static string Ints(int[] a) { return string.Join(",", a); }

	// all that Data holds and the save keeps (the season cycle apart: it is written every 20 ticks)
	static string Snapshot(Data d)
	{
		StringBuilder b = new StringBuilder();
		b.Append("opening " + d.opening + " volume " + d.volume + " review " + d.review + " recommend " + d.recommend
			+ " lang " + d.lang + " happy " + d.happy_point + " milk " + d.milk + " sleepiness " + d.sleepiness
			+ " season " + d.season + " interstitial " + d.interstitial_count + " gifts " + d.welcome_back_gift
			+ "/" + d.interstitial_gift + "\n");
		b.Append("stomach " + Ints(d.stomach) + " recover " + Ints(d.stomach_bitmap) + " foods " + Ints(d.food_enable)
			+ " boxes " + Ints(d.present_box) + " born " + Ints(d.born) + "\n");
		for (int id = 0; id < d.character.Length; id++)
		{
			b.Append(id + " lv" + d.character[id].level + ":");
			foreach (DataStatus.sNODE n in d.character[id].node)
				foreach (DataStatus.sNODE_DATA nd in n.data) b.Append(" " + (int)nd.state + "/" + nd.unlock_count);
			b.Append("\n");
		}
		return b.ToString();
	}

	// what a player sees of the game's state: the names of the objects shown (passing texts, touches and bubbles
	// apart) and which icons are up
	static string Shown(Play p)
	{
		StringBuilder b = new StringBuilder();
		foreach (string line in p.host.Look().Split('\n'))
		{
			if (line.Length == 0 || line.StartsWith(" ") || line.StartsWith("look")) continue;
			string name = line.Split(' ')[0];
			if (name == "add_point" || name == "touch" || name.Contains("(Clone)") || name.StartsWith("Happy(")) continue;
			b.Append(name + " ");
		}
		for (int i = 0; i < 6; i++) b.Append(" icon" + (i + 1) + (Pm()._icon[i].running ? "+" : "-"));
		return b.ToString();
	}

	// the season's background colour (its alpha is not shown, and tab changes add to it)
	static string Bg()
	{
		Color c = GameObject.Find("Camera_Background").GetComponent<Camera>().backgroundColor;
		return c.r.ToString("F3") + " " + c.g.ToString("F3") + " " + c.b.ToString("F3");
	}

	// a run that changes much of the save (petting, tabs, the volume and language, a won box, a gift left unopened)
	// is read back by the next start, which shows the same game
	[Fact]
	public void ARunIsReadBackByTheNextStart()
	{
		Play p = Play.After(0, 0, 0, 0, 0, 2, 0, 1, 0, 0, 3, 0, 1, 0, 0, 1, 3, 0, 0, 15, 1);
		p.Run("wait 50");
		p.host.Quit();
		PlayerPrefs.SetString("KEY_PAUSE_TIME", (DateTime.Now.Ticks - 100 * 10000000L).ToString());
		PlayerPrefs.Save();
		p = p.Restart();
		p.Run("wait 300");
		Assert.True(p.d.welcome_back_gift > 0);                      // left unopened
		p.Run("tap ParentPig", "tap ParentPig", "tap ParentPig");
		Pm().LoadVideo();
		p.Run("wait 800", "tap Balloon", "wait 100", "tap PresentBox", "wait 300");
		p.Run("tap Icon_5", "wait 60", "tap Volume", "wait 30", "tap LangKo", "wait 30", "tap Icon_2", "wait 60", "tap Icon_1", "wait 600");
		p.Clean();
		Data d = p.d;
		Assert.Equal(1, d.present_box[1]);
		Assert.Equal(0, d.volume);
		Assert.Equal(Data.eLANG.KO, d.lang);
		Assert.Equal(Data.eSEASON.SUMMER, d.season);
		Assert.Equal(3, d.interstitial_count);
		string before = Snapshot(d);
		string shown = Shown(p);
		Assert.Contains("LittlePig_1 ", shown);
		Assert.Contains("Tree_6 ", shown);
		string bg = Bg();
		int gift = d.welcome_back_gift;

		p = p.Restart();
		using (p)
		{
			p.Run("wait 1");
			Assert.Equal(before, Snapshot(p.d));
			Assert.Equal(p.d.happy_point, Play.Get<HappyManager>("HappyPoint")._current_happy_point);     // shown at once
			p.Run("wait 300");
			Assert.Equal(shown, Shown(p));
			Assert.Equal(bg, Bg());
			Assert.Equal(gift, p.d.welcome_back_gift);
			Assert.False(Play.Get<AudioSource>("BGM").isPlaying);     // the volume was turned off
			Assert.True(GameObject.Find("GiftBox") != null);
			p.Clean();
		}
	}

	// Icon_6 takes a screenshot under persistentDataPath (the old one first removed) and hands the share text and its
	// path on; a second tap while sharing does nothing, and once done it shares again
	[Fact]
	public void Icon6SharesAScreenshotAndItsText()
	{
		using (Play p = Play.After(0, 0, 0))
		{
			string path = Application.persistentDataPath + "/screenshot.png";
			File.WriteAllText(path, "old");
			p.Run("wait 50", "tap Icon_6", "tap Icon_6", "wait 20");
			string output = p.output.ToString();
			string share = output.Substring(output.IndexOf("CreateChooser "));
			Assert.Matches("^CreateChooser #[^\\n]+\\n\\[iOS\\] https://[^\\n]+/en/[^\\n]+\\n\\[Android\\] https://[^\\n]+&hl=en " + Regex.Escape(path), share);
			Assert.Equal(output.IndexOf("CreateChooser"), output.LastIndexOf("CreateChooser"));
			Assert.Equal(PigManager.eTAB.MODE_1, Pm()._tab);
			p.Run("wait 30", "tap Icon_6", "wait 20");
			output = p.output.ToString();
			Assert.NotEqual(output.IndexOf("CreateChooser"), output.LastIndexOf("CreateChooser"));
			p.Clean();
		}
	}

	// on Android, releasing the back key (or holding Menu) quits and saves the pause time; elsewhere it does nothing
	[Fact]
	public void TheBackKeyQuitsOnAndroidOnly()
	{
		Play p = Play.After(0, 0, 0);
		using (p)
		{
			p.Run("wait 50", "key Escape", "wait 10");
			Assert.False(p.host.done);
		}
		p = p.Restart("--android");
		using (p)
		{
			p.Run("wait 50");
			PlayerPrefs.SetString("KEY_PAUSE_TIME", "1");
			p.Run("key Escape");
			Assert.True(p.host.done);
			Assert.Contains("[QUIT]", p.output.ToString());
			Assert.NotEqual("1", PlayerPrefs.GetString("KEY_PAUSE_TIME"));
			Assert.Contains("KEY_PAUSE_TIME\ts\t" + PlayerPrefs.GetString("KEY_PAUSE_TIME"), File.ReadAllText(p.prefs));
			p.Clean();
		}
		p = p.Restart("--android");
		using (p)
		{
			p.Run("wait 50", "key Menu");
			Assert.True(p.host.done);
		}
	}
}
