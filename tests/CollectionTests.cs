using UnityEngine;
using Xunit;

// The collection tab
public class CollectionTests
{
	// a save whose opening is over, with these boxes won, every node of these levels ({ id, from, to }, ...) and these
	// nodes (id, lv, node, ...) mastered, started again
	static Play Save(Data.eBOX[] boxes, int[][] levels, params int[] nodes)
	{
		Play p = new Play();
		p.Run("wait 5");
		p.d.SetOpening(Data.eOPENING.OFF);
		foreach (Data.eBOX b in boxes) p.d.SetPresentBox(b);
		foreach (int[] l in levels)
			for (int lv = l[1]; lv <= l[2]; lv++)
				for (int n = 0; n < p.d.character[l[0]].node[lv].data.Length; n++) p.d.Master(l[0], lv, n);
		for (int i = 0; i + 2 < nodes.Length; i += 3) p.d.Master(nodes[i], nodes[i + 1], nodes[i + 2]);
		p.d.Save();
		return p.Restart();
	}

	// the sow's whole tree (the four seasons are her level 15), and the little pig's levels up to the one whose
	// nodes teach getting on: one piglet, who walks and may climb into boxes
	static Play Collection()
	{
		return Save(new[] { Data.eBOX.T2 }, new[] { new[] { 0, 0, 15 }, new[] { 1, 0, 14 } });
	}

	static TableMini Pedestal(int n) { return Play.Get<TableMini>("Pedestal_" + n); }

	static PresentBox Box(int n) { return GameObject.Find("Pedestal_" + n).GetComponentInChildren<PresentBox>(); }

	static void Tap(Play p, Component c)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(c.GetComponent<Collider2D>().bounds.center);
		p.Run("tap " + (int)s.x + " " + (int)s.y);
	}

	[Fact]
	public void TheCollectionTabRaisesThePedestalsWithTheWonBoxes()
	{
		using (Play p = Collection())
		{
			p.Run("wait 100", "tap Icon_4", "wait 100");
			p.Clean();
			Assert.Equal(PigManager.eTAB.MODE_4, Play.Get<PigManager>("Character")._tab);
			string look = p.host.Look();
			Assert.Contains("Collection [CollectionManager]", look);     // its title is shown
			for (int n = 1; n <= 10; n++)
			{
				Assert.Equal(Table.eTABLE_STATE.CONVEX, Pedestal(n)._table_state);
				Assert.Equal(n <= 2 ? PresentBox.eBOX_STATE.NORMAL : PresentBox.eBOX_STATE.LOCK, Box(n)._box_state);
				Assert.Equal((Data.eBOX)(n - 1), Box(n)._box);
				// the box stands on its pedestal's top, and both draw in the collection's z slots
				Assert.Equal("status_button", Box(n).transform.parent.name);
				Assert.Equal(76 + (n - 1) / 5, Pedestal(n).no);
				Assert.Equal(Pedestal(n).no, Box(n).no);
			}

			// another tab: the pedestals and boxes go down and the panel leaves
			p.Run("tap Icon_1", "wait 150");
			p.Clean();
			Assert.Null(GameObject.Find("Collection"));
		}
	}

	[Fact]
	public void TheCollectionIconStaysDownUntilAllFourSeasonsAreMastered()
	{
		// T2 won, the sow's levels 0 to 14 and three of the four seasons
		using (Play p = Save(new[] { Data.eBOX.T2 }, new[] { new[] { 0, 0, 14 } }, 0, 15, 0, 0, 15, 1, 0, 15, 2))
		{
			p.Run("wait 100");
			Assert.False(p.d.IsValidCollection());
			Assert.False(Play.Get<Icon>("Icon_4").running);
			p.Run("tap Icon_4", "wait 50");
			p.Clean();
			Assert.Equal(PigManager.eTAB.MODE_1, Play.Get<PigManager>("Character")._tab);
			Assert.Null(GameObject.Find("Collection"));
		}
	}

	[Fact]
	public void AWonBoxOpensAndClosesOnItsPedestal()
	{
		using (Play p = Collection())
		{
			p.Run("wait 100", "tap Icon_4", "wait 100");
			PresentBox box = Box(2);
			float up = box.transform.position.y;
			Tap(p, Pedestal(2));
			p.Run("wait 60");
			Assert.Equal(Table.eTABLE_STATE.CONCAVE, Pedestal(2)._table_state);
			Assert.True(box.transform.position.y < up);     // it sinks with the pedestal's top
			Assert.Equal(PresentBox.eBOX_STATE.NORMAL, box._box_state);

			Tap(p, box);        // the box itself stands for its pedestal
			p.Run("wait 60");
			p.Clean();
			Assert.Equal(Table.eTABLE_STATE.CONVEX, Pedestal(2)._table_state);
			Assert.Equal(up, box.transform.position.y, 3);
		}
	}

	[Fact]
	public void APigletClimbsIntoAnOpenBoxAndOutWhenTheTabChanges()
	{
		using (Play p = Collection())
		{
			p.Run("wait 100", "tap Icon_4", "wait 100");
			PresentBox box = Box(1);
			Tap(p, Pedestal(1));
			LittlePig pig = Play.Get<LittlePig>("LittlePig_1");
			for (int i = 0; i < 200 && box._pig_enter_state != PresentBox.ePIG_ENTER_STATE.ENTER; i++) p.Run("wait 10");
			Assert.Equal(PresentBox.ePIG_ENTER_STATE.ENTER, box._pig_enter_state);
			Assert.Same(box, pig._enter_box);
			Assert.Equal(LittlePig.eENTER_STATE.ENTER, pig._enter_state);
			if (pig._direction != ExObject.eDIR.DOWNWARD && pig._direction != ExObject.eDIR.UPWARD)
			{
				// from the side it went in head first: its nose is on the box's side of it
				float x = pig.transform.position.x;
				Assert.Equal(Mathf.Sign(box.transform.position.x - x), Mathf.Sign(pig.PartsWorldPos(Pig.ePARTS.NOSE).x - x));
			}
			p.Run("wait 50");
			Assert.Equal(ExObject.eSTAY.LOOKIN, pig._stay_state);      // it looks out of the box
			Transform ribbon = box.transform.Find("present_ribbon");
			Assert.Null(ribbon);        // the box's ribbon sits on its head

			p.Run("tap Icon_1", "wait 100");
			p.Clean();
			Assert.Null(pig._enter_box);
			Assert.Equal(LittlePig.eENTER_STATE.NONE, pig._enter_state);
			Assert.NotEqual(ExObject.eSTAY.LOOKIN, pig._stay_state);
			Assert.True(pig.running);
			Assert.Equal(PresentBox.eBOX_STATE.NONE, box._box_state);
			Assert.NotNull(box.transform.Find("present_ribbon"));      // the ribbon is back on the box
		}
	}

	[Fact]
	public void ABoxNotWonStaysShut()
	{
		using (Play p = Collection())
		{
			p.Run("wait 100", "tap Icon_4", "wait 100");
			Tap(p, Pedestal(3));
			p.Run("wait 60");
			p.Clean();
			Assert.Equal(0, p.d.present_box[(int)Data.eBOX.T3]);
			Assert.Equal(Table.eTABLE_STATE.CONVEX, Pedestal(3)._table_state);
			Assert.Equal(PresentBox.eBOX_STATE.LOCK, Box(3)._box_state);
			Assert.Equal(Vector2.zero, Box(3).GetComponent<BoxCollider2D>().size);     // nothing can touch or enter it
			Assert.False(Box(3).IsPossibleToEnter(Play.Get<LittlePig>("LittlePig_1")));
		}
	}
}
