// The sow and the piglets on their own: moving about, waking from hibernation, nursing, and swiping piglets off
// the teats once the milk is gone.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class PigTests
{
	// every node of the sow (0) and of the piglets (1): all ten born, every move, and the milk level
	static Play AllMastered(int stomach)
	{
		Play p = new Play();
		p.Run("wait 5");
		List<int> nodes = new List<int>();
		for (int id = 0; id < 2; id++)
			for (int lv = 0; lv < p.d.character[id].node.Length; lv++)
				for (int n = 0; n < p.d.character[id].node[lv].data.Length; n++) nodes.AddRange(new[] { id, lv, n });
		p.Dispose();
		p = Play.After(nodes.ToArray());
		// Written after Play.After's own save and restart, so the next restart starts with this
		// stomach level.
		PlayerPrefs.SetInt("KEY_STOMACH_0", stomach);
		PlayerPrefs.Save();
		return p.Restart();
	}

	/// <summary>
	/// Finds LittlePig_1 to LittlePig_10 by name and skips missing ones, so the list's count is how
	/// many piglets are in the scene.
	/// </summary>
	static List<LittlePig> Piglets()
	{
		List<LittlePig> l = new List<LittlePig>();
		for (int i = 1; i <= 10; i++)
		{
			GameObject go = GameObject.Find("LittlePig_" + i);
			if (go != null) l.Add(go.GetComponent<LittlePig>());
		}
		return l;
	}

	/// <summary>
	/// Looked up by name on each use, so after a restart it returns the new scene's sow.
	/// </summary>
	static ParentPig Sow { get { return Play.Get<ParentPig>("ParentPig"); } }

	[Fact]
	public void TheSowAndAPigletLiveOnTheirOwnAsThePlayerWatches()
	{
		// Masters (0,0,0), (1,0,0) and (1,3,0); with these only LittlePig_1 appears, as the look
		// output checks.
		using (Play p = Play.After(0, 0, 0, 1, 0, 0, 1, 3, 0))
		{
			p.Run("wait 50", "look");
			// Taken after 50 ticks and compared after 500 more, so the piglet must have moved on
			// its own.
			Vector3 before = GameObject.Find("LittlePig_1").transform.localPosition;
			p.Run("wait 500", "look");
			p.Clean();
			string look = p.output.ToString();
			Assert.Contains("ParentPig [Feelings,ParentPig,Footprint]", look);
			Assert.Contains("LittlePig_1 [Feelings,LittlePig,Footprint]", look);
			Assert.DoesNotContain("LittlePig_2", look);
			Assert.NotEqual(before, GameObject.Find("LittlePig_1").transform.localPosition);
		}
	}

	[Fact]
	public void EveryoneMovesAboutInsideThePlayAreaAndTheLowerAreInFront()
	{
		// 200 is the stomach level the nursing test expects once feeding is over.
		using (Play p = AllMastered(200))
		{
			HashSet<ExObject.eSTATE> sow_states = new HashSet<ExObject.eSTATE>();
			HashSet<ExObject.eSTATE> piglet_states = new HashSet<ExObject.eSTATE>();
			Dictionary<LittlePig, Vector3> start = new Dictionary<LittlePig, Vector3>();
			p.Run("wait 2");
			foreach (LittlePig lp in Piglets()) start[lp] = lp.transform.localPosition;
			Assert.Equal(10, start.Count);
			ZOrderManager z = Play.Get<ZOrderManager>("Character");
			// Forty samples, 50 ticks apart; at each, the sow and every piglet must lie within the
			// AreaLimit bounds.
			for (int k = 0; k < 40; k++)
			{
				p.Run("wait 50");
				sow_states.Add(Sow._state);
				List<LittlePig> pigs = Piglets();
				foreach (ExObject o in new List<ExObject>(pigs) { Sow })
				{
					Vector3 pos = o.transform.localPosition;
					Assert.InRange(pos.x, AreaLimit._screen_left, AreaLimit._screen_right);
					Assert.InRange(pos.y, AreaLimit._screen_bottom, AreaLimit._screen_top);
				}
				foreach (LittlePig a in pigs)
				{
					piglet_states.Add(a._state);
					foreach (LittlePig b in pigs)
					{
						// The 5-unit margin skips pairs at nearly the same height; otherwise the
						// lower piglet must have the smaller _z_pos.
						if (a.transform.position.y < b.transform.position.y - 5) Assert.True(z._z_pos[a.no] < z._z_pos[b.no]);
					}
				}
			}
			p.Clean();
			// Requires at least two sow states and three piglet states across all samples.
			Assert.True(sow_states.Count > 1);
			Assert.True(piglet_states.Count > 2);
			foreach (LittlePig lp in Piglets()) Assert.NotEqual(start[lp], lp.transform.localPosition);
			Assert.True(PlayerPrefs.GetInt("KEY_STOMACH_0") < 200);    // LittlePig_1 keeps them getting hungry
		}
	}

	// hungry piglets: the sow lies down, all ten take a teat, the milk runs out and their stomach is full again
	[Fact]
	public void APigletOinksNowAndThenAtAVariedPitch()
	{
		using (Play p = Play.After(0, 0, 0, 1, 0, 0, 1, 3, 0, 1, 4, 0))
		{
			// Reads the piglet's first AudioSource.
			AudioSource oink = GameObject.Find("LittlePig_1").GetComponents<AudioSource>()[0];
			HashSet<float> pitches = new HashSet<float>();
			// Samples the pitch on each of 3000 single ticks; at least three distinct values are
			// required, all between 0.8 and 1.
			for (int i = 0; i < 3000; i++) { p.Run("wait 1"); pitches.Add(oink.pitch); }
			p.Clean();
			Assert.True(pitches.Count > 2);
			foreach (float pitch in pitches) Assert.InRange(pitch, 0.8f, 1f);
		}
	}

	static Play Nursed()
	{
		// A stomach of 5 makes the piglets hungry. The sow must be feeding after 60 ticks, then
		// all ten must take a teat within 100 waits of 50 ticks, then milk is given up to 400
		// ticks to reach 0. The returned play is left open for the caller's using block.
		Play p = AllMastered(5);
		ParentPig sow = Sow;
		p.Run("wait 60");
		Assert.Equal(ExObject.eSTATE.FEED, sow._state);
		for (int i = 0; i < 100 && sow._boobs._pigs_count < 10; i++) p.Run("wait 50");
		Assert.Equal(10, sow._boobs._pigs_count);
		for (int i = 0; i < 400 && p.d.milk > 0; i++) p.Run("wait 1");
		return p;
	}

	[Fact]
	public void HungryPigletsNurseUntilTheMilkIsGone()
	{
		using (Play p = Nursed())
		{
			// her trouble starts with its own frames of the sleep clip (98 on, five a direction) before she nurses on
			int frame = 98 + (int)Sow._direction * 5;
			Assert.Matches("ParentPig .* lower/parent:sleep@(" + string.Join("|", Enumerable.Range(frame, 5)) + ")\\b", p.host.Look());
			p.Run("wait 5");
			p.Clean();
			Assert.Equal(0, p.d.milk);
			Assert.Equal(200, p.d.stomach[0]);
			Assert.Equal(0, PlayerPrefs.GetInt("KEY_MILK"));
			Assert.Equal(200, PlayerPrefs.GetInt("KEY_STOMACH_0"));
			Assert.Contains("MILK empty", p.output.ToString());
			Assert.True(ParentPig.Tag(ParentPig.eFEED.TAG_TROUBLE, Sow._feed_state));
			foreach (LittlePig lp in Piglets()) Assert.Equal(ExObject.eSTATE.FEED, lp._state);
		}
	}

	[Fact]
	public void ASwipeAcrossAFeedingPigletPushesItAgainAfterHalfASecond()
	{
		using (Play p = Nursed())
		{
			// Waits in 2-tick steps, up to 50 times, until some piglet is feeding.
			for (int i = 0; i < 50 && Piglets().TrueForAll(l => l._feed_state != LittlePig.eFEED_STATE.FEEDING); i++) p.Run("wait 2");
			LittlePig lp = Piglets().Find(l => l._feed_state == LittlePig.eFEED_STATE.FEEDING);
			Vector2 c = p.host.Centre(lp.name);
			// A horizontal drag from 30 left to 30 right of the piglet's centre, e.g. centre (100,
			// 200) gives "drag 70 200 130 200 4"; the invariant culture keeps a dot as the decimal
			// separator.
			string swipe = string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2} {1} 4", c.x - 30, c.y, c.x + 30);
			p.Run(swipe);
			Assert.Equal(LittlePig.eFEED_STATE.PUSHED, lp._feed_state);
			// Waits one tick at a time until the pushed piglet goes back to feeding.
			for (int i = 0; i < 100 && lp._feed_state == LittlePig.eFEED_STATE.PUSHED; i++) p.Run("wait 1");
			Assert.Equal(LittlePig.eFEED_STATE.FEEDING, lp._feed_state);
			Thread.Sleep(650);                              // a push waits half a second of the wall clock
			p.Run(swipe);
			Assert.Equal(LittlePig.eFEED_STATE.PUSHED, lp._feed_state);
			p.Clean();
		}
	}
}
