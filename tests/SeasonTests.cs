// Seasons, their visitors and the home-tab group events. Seasons last thousands of ticks, so each test
// starts from a save whose season and cycle are set close to the moment it looks at.
using System.Linq;
using UnityEngine;
using Xunit;

public class SeasonTests
{
	// a save whose opening is over, with every node of these characters mastered (the pig's, 0, include the four
	// level-15 season nodes), in this season at this cycle, started again
	static Play Season(Data.eSEASON season, int cycle, params int[] ids)
	{
		Play p = new Play();
		p.Run("wait 5");
		Data d = p.d;
		d.SetOpening(Data.eOPENING.OFF);
		foreach (int id in ids)
			for (int lv = 0; lv < d.character[id].node.Length; lv++)
				for (int n = 0; n < d.character[id].node[lv].data.Length; n++) d.Master(id, lv, n);
		d.SetSeason(season);
		d.season_cycle = cycle;
		d.SetSeasonCycle();
		d.Save();
		return p.Restart();
	}

	static PigManager pm { get { return Play.Get<PigManager>("Character"); } }

	static ExObject Visitor(string name)
	{
		return GameObject.Find("Character/Camera/View").transform.Find(name).GetComponent<ExObject>();
	}

	static bool OnScreen(ExObject o)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(o.transform.position);
		return s.x >= 0 && s.x <= 720 && s.y >= 0 && s.y <= 1280;
	}

	[Fact]
	public void PlayerSeesButterfliesAndFlowersInSpring()
	{
		using (Play p = Season(Data.eSEASON.SPRING, 5, 0, 2))
		{
			p.Run("wait 20", "look");
			Assert.DoesNotContain("Butterfly_1 ", p.output.ToString());
			p.Run("wait 100", "look");
			p.Clean();
			string seen = p.output.ToString();
			Assert.Contains("bg=#FFFEA8", seen);     // the home background of spring
			Assert.Contains("Flower_1 [Flower]", seen);
			Assert.Contains("Butterfly_1 [Butterfly]", seen);
			Assert.True(OnScreen(Visitor("Butterfly_1")));
			Assert.Equal(Data.eSEASON.SPRING, p.d.season);
			Assert.InRange(PlayerPrefs.GetInt("KEY_SEASON_CYCLE"), 100, 130);
		}
	}

	[Fact]
	public void SummerVisitorsComeInThroughHoles()
	{
		using (Play p = Season(Data.eSEASON.SUMMER, 90, 0, 3, 4, 6, 7))
		{
			ExObject chicken = Visitor("Chick_1"), duck = Visitor("Duck_1");
			p.Run("wait 10");
			Assert.False(chicken.running);
			Assert.False(duck.running);
			p.Run("wait 150");
			p.Clean();
			foreach (string name in new[] { "Chick_1", "Chick_2", "Duck_1", "Duck_2" })
			{
				ExObject o = Visitor(name);
				Assert.True(o.running, name);
				Assert.True(o.gameObject.activeSelf, name);
				Assert.True(OnScreen(o), name);
			}
			// as many as were born, the chicken and ducks leading
			Assert.Equal(p.d.born[2], Enumerable.Range(1, 6).Count(i => Visitor("Chick_" + i).running));
			Assert.Equal(p.d.born[3], Enumerable.Range(1, 6).Count(i => Visitor("Duck_" + i).running));
			foreach (Transform t in GameObject.Find("Character/Camera/View").transform)
				if (t.name == "Hole") Assert.Equal(Hole.eHOLE_STATE.NONE, t.GetComponent<Hole>()._state);
			// their food level is mastered: in play they get hungry
			Assert.True(p.d.stomach[(int)Data.eSON.CHICK] < Data.STOMACH_FULL);
			Assert.True(p.d.stomach[(int)Data.eSON.DUCK] < Data.STOMACH_FULL);
		}
	}

	[Fact]
	public void SummerVisitorsLeaveAndTheNextMasteredSeasonBegins()
	{
		// only spring, summer and winter are mastered: after summer comes winter
		Play p = new Play();
		p.Run("wait 5");
		p.d.SetOpening(Data.eOPENING.OFF);
		foreach (int[] n in new[] { new[] { 0, 15, 0 }, new[] { 0, 15, 1 }, new[] { 0, 15, 3 }, new[] { 3, 0, 0 }, new[] { 3, 1, 0 }, new[] { 3, 3, 0 } })
			p.d.Master(n[0], n[1], n[2]);
		p.d.SetSeason(Data.eSEASON.SUMMER);
		p.d.season_cycle = 4560;
		p.d.SetSeasonCycle();
		p.d.Save();
		using (p = p.Restart())
		{
			ExObject chicken = Visitor("Chick_1");
			p.Run("wait 10");
			Assert.True(chicken.running);       // back at the start, mid-summer
			p.Run("wait 100");
			Assert.False(chicken.running);      // left through a hole at 4600
			Assert.False(chicken.gameObject.activeSelf);
			Assert.Equal(Data.eSEASON.SUMMER, p.d.season);
			p.Run("wait 350");
			p.Clean();
			Assert.Equal(Data.eSEASON.WINTER, p.d.season);
			Assert.Equal((int)Data.eSEASON.WINTER, PlayerPrefs.GetInt("KEY_SEASON"));
			Assert.InRange(p.d.season_cycle, 1, 60);
			Assert.Contains("\"Welcome winter!\\n+", LookNow(p));
			Assert.Null(GameObject.Find("Camera_Snow"));
			p.Run("wait 100");
			Assert.NotNull(GameObject.Find("Camera_Snow"));        // snow falls from 100
		}
	}

	static string LookNow(Play p)
	{
		int before = p.output.ToString().Length;
		p.Run("look");
		return p.output.ToString().Substring(before);
	}

	[Fact]
	public void RestartMidAutumnBringsItsVisitorsBack()
	{
		Play p = Season(Data.eSEASON.AUTUMN, 1000, 0, 5, 9);
		p.Run("wait 50");
		Assert.True(Visitor("Rabbit_1").running);
		int cycle = PlayerPrefs.GetInt("KEY_SEASON_CYCLE");
		using (p = p.Restart())
		{
			Assert.False(Visitor("Rabbit_1").running);
			p.Run("wait 5");
			p.Clean();
			Assert.Equal(Data.eSEASON.AUTUMN, p.d.season);
			Assert.InRange(p.d.season_cycle, cycle, cycle + 5);
			foreach (string name in new[] { "Rabbit_1", "Bambi_1" })
			{
				Assert.True(Visitor(name).running, name);
				Assert.True(OnScreen(Visitor(name)), name);
			}
			Assert.Equal(PigManager.BG_COLOR[(int)Data.eSEASON.AUTUMN], Play.Get<Camera>("Camera_Background").backgroundColor);
		}
	}

	// another tab and back ends a stone circle under way; the season goes on
	[Fact]
	public void AStoneCircleEndsWithATabChange()
	{
		using (Play p = Season(Data.eSEASON.SPRING, 400, 0, 1))
		{
			ParentPig sow = Play.Get<ParentPig>("ParentPig");
			p.Run("wait 10");
			pm._event_run_state = true;         // as a season's turn sets it, one time in four
			for (int t = 0; t < 300 && sow._stay_state != ExObject.eSTAY.SITTING; t++) p.Run("wait 10");
			Assert.Equal(PigManager.eEVENT.STONE_CIRCLE, pm._event);
			int cycle = p.d.season_cycle;
			p.Run("tap Icon_2", "wait 20", "tap Icon_1", "wait 20");
			p.Clean();
			Assert.Equal(PigManager.eEVENT.NONE, pm._event);
			Assert.True(p.d.season_cycle > cycle);
		}
	}

	[Fact]
	public void StoneCircleGathersThePigletsByThemselvesWatchesAndEnds()
	{
		using (Play p = Season(Data.eSEASON.SPRING, 400, 0, 1).Restart("--seed", "4"))
		{
			ParentPig sow = Play.Get<ParentPig>("ParentPig");
			PlayArea area = Play.Get<PlayArea>("PlayArea");
			p.Run("wait 10");
			pm._event_run_state = true;         // as a season's turn sets it, one time in four
			for (int t = 0; t < 40 && sow._stay_state != ExObject.eSTAY.SITTING; t++) p.Run("wait 10");
			Assert.Equal(PigManager.eEVENT.STONE_CIRCLE, pm._event);
			Assert.Equal(ExObject.eSTAY.SITTING, sow._stay_state);
			// the sow faces right: the circle is turned with her
			p.Run("wait 5");
			Assert.Equal(ExObject.eSIDE.RIGHT, sow._side);
			Assert.True(area.transform.localScale.x < 0);
			int cycle = p.d.season_cycle;
			// the piglets walk to their places and sit down; the tick after the eighth is seated, the watching begins
			int seated = 0;
			for (int t = 0; t < 1500 && pm._event_state == PigManager.eEVENT_STATE.START; t++)
			{
				seated = sow._little_pig.Cast<LittlePig>().Count(lp => lp.IsAdequatePosition() && lp._stay_state == ExObject.eSTAY.SITTING);
				p.Run("wait 1");
			}
			Assert.Equal(PigManager.eEVENT_STATE.NORMAL, pm._event_state);
			Assert.True(seated > 7);
			Assert.Equal(cycle, p.d.season_cycle);      // the season waits while the event runs
			// the seated sow does not call the piglets to her during the circle
			Assert.DoesNotContain(sow._little_pig.Cast<LittlePig>(), lp => lp._force_target.purpose == Utils.ePURPOSE.PARENT);
			p.Run("wait 480");
			Assert.Equal(PigManager.eEVENT_STATE.NORMAL, pm._event_state);
			Assert.Equal(ExObject.eSTAY.SITTING, sow._stay_state);
			// after 500 ticks the event ends and ClearEvent lets the seated piglets get up soon
			for (int t = 0; t < 40 && pm._event != PigManager.eEVENT.NONE; t++) p.Run("wait 1");
			Assert.Equal(PigManager.eEVENT.NONE, pm._event);
			Assert.Equal(PigManager.eEVENT_STATE.NONE, pm._event_state);
			foreach (LittlePig lp in sow._little_pig.Cast<LittlePig>().Where(lp => lp._stay_state == ExObject.eSTAY.SITTING))
				Assert.True(lp._play_count <= 1, "piglet " + lp.no);
			// the sow gets up and the season goes on
			p.Run("wait 100");
			p.Clean();
			Assert.NotEqual(ExObject.eSTAY.SITTING, sow._stay_state);
			Assert.True(p.d.season_cycle > cycle);
		}
	}

	[Fact]
	public void LookinGathersThePigletsWhileTheSowSleepsAndEnds()
	{
		Play p = Season(Data.eSEASON.SPRING, 400, 0, 1);
		PlayerPrefs.SetInt("KEY_SLEEPINESS", 0);       // the sow is sleepy: she lies down soon
		PlayerPrefs.Save();
		using (p = p.Restart("--seed", "4"))
		{
			ParentPig sow = Play.Get<ParentPig>("ParentPig");
			for (int t = 0; t < 300 && sow._sleep_state != Pig.eSLEEP.SLEEPING; t++) p.Run("wait 10");
			Assert.Equal(ExObject.eDIR.HORIZONTAL, sow._direction);
			// a season's turn lets an event start; of the spring's, only the peek fits a sleeping sow
			for (int t = 0; t < 300 && pm._event != PigManager.eEVENT.LOOKIN; t++)
			{
				pm._event_run_state = true;
				p.Run("wait 1");
			}
			Assert.Equal(PigManager.eEVENT.LOOKIN, pm._event);
			// the piglets go to their places by her and peek; the tick after the sixth is in, the watching begins
			int peeking = 0;
			for (int t = 0; t < 3000 && pm._event_state != PigManager.eEVENT_STATE.NORMAL; t++)
			{
				peeking = sow._little_pig.Cast<LittlePig>().Count(lp => lp.IsAdequatePosition() && lp._stay_state == ExObject.eSTAY.LOOKIN);
				p.Run("wait 1");
			}
			Assert.Equal(PigManager.eEVENT_STATE.NORMAL, pm._event_state);
			Assert.True(peeking > 5);
			Assert.Equal(Pig.eSLEEP.SLEEPING, sow._sleep_state);       // she sleeps on while they look in
			p.Run("wait 590");
			Assert.Equal(PigManager.eEVENT.LOOKIN, pm._event);
			Assert.Equal(Pig.eSLEEP.SLEEPING, sow._sleep_state);
			// after 600 ticks the event ends, the piglets stop peeking and the sow wakes up
			p.Run("wait 20");
			Assert.Equal(PigManager.eEVENT.NONE, pm._event);
			p.Run("wait 200");
			p.Clean();
			Assert.DoesNotContain(sow._little_pig.Cast<LittlePig>(), lp => lp._stay_state == ExObject.eSTAY.LOOKIN);
			Assert.NotEqual(Pig.eSLEEP.SLEEPING, sow._sleep_state);
		}
	}

	// in winter past cycle 250 the sow, the piglets and the penguins leave footprints, each with its own frames (the
	// sow's from 35, the penguins' from 70); out of winter none is left, and those left are taken back once played
	[Fact]
	public void WinterWalkersLeaveFootprintsThatAreTakenBack()
	{
		using (Play p = Season(Data.eSEASON.WINTER, 300, 0, 1, 8))
		{
			p.Run("wait 200");
			int[] frames = p.host.Look().Split('\n').Where(l => l.StartsWith("foot_print ("))
				.Select(l => int.Parse(l.Substring(l.IndexOf("run@") + 4).TrimEnd('*'))).ToArray();
			Assert.Contains(frames, f => f < 35);
			Assert.Contains(frames, f => f >= 35 && f < 70);
			Assert.Contains(frames, f => f >= 70);
			p.d.SetSeason(Data.eSEASON.SPRING);
			p.Run("wait 60");
			Assert.DoesNotContain("foot_print", p.host.Look());
			p.Clean();
		}
	}
}
