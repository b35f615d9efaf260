// Petting the sow and collecting happy points: a tap and a stroke on the sow, a tap beside her, the cycle
// happies of the mastered nodes every second, and the happy bubbles once node (0,0,1) is mastered.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class HappyTests
{
	static HappyManager Counter() { return Play.Get<HappyManager>("HappyPoint"); }

	// the texts of the counter's own add_point children
	static string CounterTexts()
	{
		string s = "";
		foreach (Transform c in GameObject.Find("HappyPoint").transform)
		{
			TextMesh t = c.GetComponent<TextMesh>();
			if (t != null) s += t.text + "|";
		}
		return s;
	}

	static Vector2 ScreenOf(Transform t) { return Camera.main.WorldToScreenPoint(t.position); }

	[Fact]
	public void PettingTheSowAddsAHappyAndShowsIt()
	{
		Play p = Play.After();
		p.Run("wait 50");
		Assert.Equal(0, p.d.happy_point);
		Vector2 at = p.host.Centre("ParentPig");
		p.Run("tap ParentPig");
		Assert.Equal(1, p.d.happy_point);
		Assert.Equal(1, PlayerPrefs.GetInt("KEY_HAPPY_POINT"));
		Script_SpriteStudio_Root touch = Play.Get<Script_SpriteStudio_Root>("touch");
		Assert.True(touch.AnimationCheckPlay());
		Assert.True(Vector2.Distance(at, ScreenOf(touch.transform)) < 1);
		Assert.NotNull(GameObject.Find("EffectTouch(Clone)"));
		Assert.Matches(@"\|(Happy!|Pet my pig!)\n\+♥1\|", "|" + CounterTexts());
		p.Run("wait 30");
		Assert.Null(GameObject.Find("EffectTouch(Clone)"));
		Assert.Equal(1, Counter()._current_happy_point);
		p.Clean();
		p.Dispose();
	}

	// a stroke: a touch effect for each sample that moved more than 8 View units, a happy for every fifth
	[Fact]
	public void StrokingTheSowAddsAHappyEveryFifthEffect()
	{
		using (Play p = Play.After())
		{
			p.Run("wait 50");
			Vector2 c = p.host.Centre("ParentPig");
			// 6 samples 20 pixels (15 View units) apart down the sow: the press and 5 moves, all over her
			p.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {0} {2} 5", c.x, c.y + 50, c.y - 50));
			Assert.Equal(2, p.d.happy_point);
			p.Clean();
		}
	}

	// beside the sow only the ripple plays; without node (0,0,1) no bubble ever shows
	[Fact]
	public void ATapBesideTheSowAddsNothing()
	{
		using (Play p = Play.After())
		{
			p.Run("wait 50", "tap 100 760", "wait 1");
			Assert.Equal(0, p.d.happy_point);
			Assert.Null(GameObject.Find("EffectTouch(Clone)"));
			Script_SpriteStudio_Root touch = Play.Get<Script_SpriteStudio_Root>("touch");
			Assert.True(Vector2.Distance(new Vector2(100, 760), ScreenOf(touch.transform)) < 1);
			p.Run("wait 600");
			Assert.DoesNotContain("[Happy]", p.host.Look());
			Assert.Equal(0, p.d.happy_point);
			p.Clean();
		}
	}

	// (0,0,0) adds 1 every second, (0,0,1) 5 every fifth second; each sum is saved and the counter reaches it
	[Fact]
	public void CycleHappiesAreAddedEverySecond()
	{
		using (Play p = Play.After(0, 0, 0, 0, 0, 1))
		{
			List<int> adds = new List<int>();
			List<int> ticks = new List<int>();
			int last = p.d.happy_point;
			for (int t = 0; t < 700 && adds.Count < 10; t++)
			{
				p.Run("wait 1");
				if (p.d.happy_point != last)
				{
					adds.Add(p.d.happy_point - last);
					ticks.Add(t);
					last = p.d.happy_point;
					Assert.Contains("KEY_HAPPY_POINT\ti\t" + last + "\n", File.ReadAllText(p.prefs));
				}
			}
			Assert.Equal(new[] { 1, 1, 1, 1, 6, 1, 1, 1, 1, 6 }, adds);
			for (int i = 1; i < ticks.Count; i++) Assert.InRange(ticks[i] - ticks[i - 1], 50, 51);
			p.Run("wait 10");
			Assert.Equal(p.d.happy_point, Counter()._current_happy_point);
			p.Clean();
		}
	}

	// a bubble touched away from the sow: (master_count+10)/10 happies, its text, effect and sound, and it leaves
	[Fact]
	public void TouchingAHappyBubbleAddsByTheMasteredCount()
	{
		// ten nodes: the pig's levels 0 and 1, and five of level 2
		using (Play p = Play.After(0, 0, 0, 0, 0, 1, 0, 0, 2, 0, 1, 0, 0, 1, 1, 0, 2, 0, 0, 2, 1, 0, 2, 2, 0, 2, 3, 0, 2, 4))
		{
			Assert.Equal(10, p.d.master_count);
			int parent = 1 << LayerMask.NameToLayer("PARENT");
			Happy bubble = null;
			for (int i = 0; i < 1200 && bubble == null; i++)
			{
				// just after a second's cycle happies, so that none come between the press and the count
				int last = p.d.happy_point;
				p.Run("wait 1");
				if (p.d.happy_point == last) continue;
				foreach (Transform t in GameObject.Find("Character/Camera/View").transform)
				{
					Happy h = t.GetComponent<Happy>();
					if (h == null) continue;
					if (h._state != Happy.eSTATE.NORMAL) continue;
					Vector2 w = h.GetComponent<Collider2D>().bounds.center;
					bool on_sow = false;
					foreach (Vector2 o in new[] { Vector2.zero, new Vector2(0.1f, 0), new Vector2(-0.1f, 0), new Vector2(0, 0.1f), new Vector2(0, -0.1f) })
						on_sow |= Physics2D.Raycast(w + o, Vector2.zero, 100, parent).collider != null;
					if (!on_sow) bubble = h;
				}
			}
			Assert.NotNull(bubble);
			int before = p.d.happy_point;
			Vector2 at = Camera.main.WorldToScreenPoint(bubble.GetComponent<Collider2D>().bounds.center);
			p.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", at.x, at.y));
			Assert.Equal(before + 2, p.d.happy_point);
			Assert.Equal(Happy.eSTATE.END, bubble._state);
			bool effect = false, text = false;
			foreach (Transform c in GameObject.Find("Character/Camera/View").transform)
			{
				bool here = Vector2.Distance(c.localPosition, bubble.transform.localPosition) < 1;
				effect |= c.name == "EffectHappy(Clone)" && here && c.GetComponent<ParticleSystem>()._playing;
				text |= c.name == "add_point" && here && c.GetComponent<TextMesh>().text == "+♥2";
			}
			Assert.True(effect);
			Assert.True(text);
			Assert.True(bubble.GetComponent<AudioSource>().isPlaying);
			p.Clean();
		}
	}
}
