using UnityEngine;
using Xunit;

// The tabs and the status tree
public class StatusTests
{
	// a save whose opening is over, with these happy points and these nodes (id, lv, node, ...) mastered, started again
	static Play Save(int happy, params int[] nodes)
	{
		Play p = new Play();
		p.Run("wait 5");
		p.d.SetOpening(Data.eOPENING.OFF);
		p.d.AddHappyPoint(happy);
		for (int i = 0; i + 2 < nodes.Length; i += 3) p.d.Master(nodes[i], nodes[i + 1], nodes[i + 2]);
		p.d.Save();
		return p.Restart();
	}

	// every node of the sow's levels 0 to 13: the little pig's first node is then open
	static int[] SowTo13()
	{
		int[] count = { 3, 2, 6, 3, 3, 3, 3, 3, 3, 3, 1, 3, 1, 1 };
		System.Collections.Generic.List<int> nodes = new System.Collections.Generic.List<int>();
		for (int lv = 0; lv < count.Length; lv++)
			for (int n = 0; n < count[lv]; n++) nodes.AddRange(new[] { 0, lv, n });
		return nodes.ToArray();
	}

	// the status button of that row ("CharacterArea", "LevelArea", "NodeArea") that shows id, lv, node (-1: any)
	static StatusButton Button(string area, int id, int lv, int node)
	{
		foreach (Transform t in GameObject.Find("Pedestal/" + area).transform)
		{
			StatusButton b = t.GetComponent<StatusButton>();
			if (b != null && b._id == id && (lv == -1 || b._lv == lv) && (node == -1 || b._node == node)) return b;
		}
		return null;
	}

	static void TapButton(Play p, string area, int id, int lv, int node, int wait = 100)
	{
		StatusButton b = Button(area, id, lv, node);
		Assert.True(b != null, "no button " + area + " " + id + " " + lv + " " + node);
		Vector3 s = Camera.main.WorldToScreenPoint(b.GetComponent<Collider2D>().bounds.center);
		p.Run("tap " + (int)s.x + " " + (int)s.y, "wait " + wait);
	}

	// tap the node through the status tab: the character, its level, then the node
	static void TapNode(Play p, int id, int lv, int node, int wait = 100)
	{
		p.Run("tap Icon_2", "wait 100");
		TapButton(p, "CharacterArea", id, -1, -1);
		TapButton(p, "LevelArea", id, lv, -1);
		TapButton(p, "NodeArea", id, lv, node, wait);
	}

	// the camera's colour as it shows (the fade also steps the alpha, which a solid clear colour does not show)
	static string Rgb(Color c)
	{
		return string.Format("{0:0.00} {1:0.00} {2:0.00}", c.r, c.g, c.b);
	}

	static Library_SpriteStudio.Control.ColorBlendOverwrite SowShadow()
	{
		return GameObject.Find("ParentPig/shadow/shadow_parent").GetComponent<Script_SpriteStudio_Root>().DataGetColorBlendOverwrite();
	}

	static int State(int id, int lv, int node)
	{
		return PlayerPrefs.GetInt(DataStatus.KEY_STATE + id + "_" + lv + "_" + node);
	}

	[Fact]
	public void TheFirstNodeIsMasteredThroughTheStatusTab()
	{
		using (Play p = Save(500))
		{
			p.Run("wait 60");
			ParentPig sow = Play.Get<ParentPig>("ParentPig");
			Assert.Equal(ExObject.eSTATE.HIBER, sow._state);
			TapNode(p, 0, 0, 0, 0);
			Assert.Equal(450, p.d.happy_point);
			Assert.Contains("-♥50", p.host.Look());
			p.Run("wait 300");
			p.Clean();
			Assert.Equal((int)DataStatus.eSTATE.MASTER, State(0, 0, 0));
			Assert.Equal((int)DataStatus.eSTATE.ENABLED, State(0, 0, 1));
			Assert.Equal((int)DataStatus.eSTATE.ENABLED, State(0, 0, 2));
			Assert.False(Play.Get<PigManager>("Character")._super_lock);
			Assert.Equal(DataStatus.eSTATE.MASTER, p.d.character[0].node[0].data[0].state);
			Assert.NotEqual(ExObject.eSTATE.HIBER, sow._state);      // its callback: the sow stands up
		}
	}

	[Fact]
	public void ATabChangeSwapsPanelsIconsAndColour()
	{
		using (Play p = Save(0))
		{
			p.Run("wait 150");
			PigManager pm = Play.Get<PigManager>("Character");
			Camera bg = Play.Get<Camera>("Camera_Background");
			Color home = PigManager.BG_COLOR[(int)p.d.Season()];
			Script_SpriteStudio_Root icon_1 = GameObject.Find("Icon_1/art/icon").GetComponent<Script_SpriteStudio_Root>();
			Script_SpriteStudio_Root icon_2 = GameObject.Find("Icon_2/art/icon").GetComponent<Script_SpriteStudio_Root>();
			int icon_1_on = icon_1.FrameNoNow, icon_2_off = icon_2.FrameNoNow;

			p.Run("tap Icon_2", "wait 5");
			Assert.Equal(PigManager.eTAB.MODE_2, pm._tab);
			Assert.NotEqual(Rgb(PigManager.COLOR_TAB_2), Rgb(bg.backgroundColor));    // it fades
			p.Run("wait 60");
			Assert.Equal(Rgb(PigManager.COLOR_TAB_2), Rgb(bg.backgroundColor));
			Assert.NotNull(GameObject.Find("Status/Pedestal"));
			Assert.NotEqual(icon_1_on, icon_1.FrameNoNow);
			Assert.NotEqual(icon_2_off, icon_2.FrameNoNow);
			Assert.Equal(Table.COLOR_TABLE_LABEL, SowShadow()._color);      // the sow takes the tab's colours

			p.Run("tap Icon_1", "wait 100");
			p.Clean();
			Assert.Equal(PigManager.eTAB.MODE_1, pm._tab);
			Assert.Equal(Rgb(home), Rgb(bg.backgroundColor));
			Assert.Null(GameObject.Find("Status"));         // the panel left once its buttons had gone
			Assert.Equal(icon_1_on, icon_1.FrameNoNow);
			Assert.Equal(icon_2_off, icon_2.FrameNoNow);
			Assert.Equal(Library_SpriteStudio.KindColorOperation.NON, SowShadow()._operation);

			// the meal icon is down until food is open: tapping where it is changes nothing
			p.Run("tap Icon_3", "wait 30");
			Assert.Equal(PigManager.eTAB.MODE_1, pm._tab);
			Assert.Null(GameObject.Find("Meal"));
		}
	}

	[Fact]
	public void TheLastNodeOfALevelOpensTheNextAndRaisesTheLevel()
	{
		using (Play p = Save(500, 0, 0, 0, 0, 0, 1))
		{
			p.Run("wait 60");
			Assert.Equal(1, p.d.character[0].level);
			TapNode(p, 0, 0, 2);
			p.Run("wait 300");
			p.Clean();
			Assert.Equal((int)DataStatus.eSTATE.MASTER, State(0, 0, 2));
			Assert.Equal(2, PlayerPrefs.GetInt(DataStatus.KEY_LEVEL + 0));
			Assert.Equal(2, p.d.character[0].level);
			Assert.Equal((int)DataStatus.eSTATE.ENABLED, State(0, 1, 0));
			Assert.Equal((int)DataStatus.eSTATE.ENABLED, State(0, 1, 1));
			// the level-up shows on the character button and the chain ran to its end
			Assert.True(GameObject.Find("CharacterArea/status_level_up").GetComponent<Script_SpriteStudio_Root>().AnimationName != "");
			Assert.False(Play.Get<PigManager>("Character")._super_lock);
			// the new level's button opens its nodes
			TapButton(p, "LevelArea", 0, 1, -1);
			Assert.NotNull(Button("NodeArea", 0, 1, 0));
			Assert.NotNull(Button("NodeArea", 0, 1, 1));
		}
	}

	[Fact]
	public void ABirthComesInThroughAHole()
	{
		using (Play p = Save(40000, SowTo13()))
		{
			p.Run("wait 60");
			GameObject piglet = GameObject.Find("LittlePig_1");
			Assert.Null(piglet);
			TapNode(p, 1, 0, 0);
			Hole hole = null;
			for (int i = 0; i < 200 && hole == null; i++)
			{
				p.Run("wait 1");
				foreach (Transform t in GameObject.Find("View").transform)
				{
					Hole h = t.GetComponent<Hole>();
					if (h != null && h._state != Hole.eHOLE_STATE.NONE) hole = h;
				}
			}
			Assert.NotNull(hole);
			Assert.Equal("LittlePig_1", hole._owner.name);
			Assert.Equal(1, p.d.born[0]);
			p.Run("wait 100");
			p.Clean();
			Assert.Equal(Hole.eHOLE_STATE.NONE, hole._state);
			LittlePig pig = Play.Get<LittlePig>("LittlePig_1");
			Assert.True(pig.running);
			Assert.Equal(1, pig.transform.localScale.y, 3);     // grown back from the hole's 0.3
			Vector3 s = Camera.main.WorldToScreenPoint(pig.transform.position);
			Assert.InRange(s.x, 0, Screen.width);       // in the play area, on the screen
			Assert.InRange(s.y, 0, Screen.height);
		}
	}

	[Fact]
	public void ANodeNotEnabledOrWithoutEnoughPointsDoesNothing()
	{
		using (Play p = Save(40))
		{
			p.Run("wait 60");
			TapNode(p, 0, 0, 1);        // not yet enabled
			TapButton(p, "NodeArea", 0, 0, 0);      // needs 50
			p.Run("wait 150");
			p.Clean();
			Assert.Equal(0, State(0, 0, 0));
			Assert.Equal(DataStatus.eSTATE.ENABLED, p.d.character[0].node[0].data[0].state);
			Assert.Equal(DataStatus.eSTATE.DISABLED, p.d.character[0].node[0].data[1].state);
			Assert.DoesNotContain("-♥", p.host.Look());
			Assert.False(Play.Get<PigManager>("Character")._super_lock);
			Assert.True(p.d.happy_point >= 40);
		}
	}
}
