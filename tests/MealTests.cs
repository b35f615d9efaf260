// The meal tab: a food is selected on the table and released in the field; the sow, or the season's
// hungry friend, walks to it and eats it; a tap takes it back; some releases put nothing out.
using System;
using UnityEngine;
using Xunit;

public class MealTests
{
	const string GRASS = "tap 360 413";         // the food buttons as the table first shows them, 100 px apart
	const string BAIT = "tap 260 413";
	const string ORANGE = "tap 160 413";
	const string FIELD = "tap 150 900";         // a point inside the Meal/Line rectangle, away from the sow

	// a save whose opening is over: the sow's levels 0-11 and her food node (0,14,0) mastered, grass on the
	// table, the milk at 50 unless full; then the extra setup, and the game started again on it
	static Play Save(bool hungry, Action<Data> more = null)
	{
		Play p = new Play();
		p.Run("wait 5");
		Data d = p.d;
		d.SetOpening(Data.eOPENING.OFF);
		for (int lv = 0; lv < 12; lv++)
			for (int n = 0; n < d.character[0].node[lv].data.Length; n++) d.Master(0, lv, n);
		d.Master(0, 14, 0);
		d.EnableFood(Data.eFOOD_TYPE.GRASS);
		for (int i = 0; hungry && i < 10; i++) d.DecreaseMilk();
		if (more != null) more(d);
		d.Save();
		return p.Restart();
	}

	static Food Food { get { return Play.Get<Food>("Food"); } }
	static MealTable Meal { get { return Play.Get<MealTable>("Meal"); } }
	static string Eaten { get { return Play.Get<TextMesh>("add_point_food").text; } }

	// waits until the food put out is being eaten (at most n ticks)
	static void UntilEaten(Play p, int n)
	{
		for (int i = 0; i < n && Food._food_state != global::Food.eFOOD_STATE.EATING; i += 10) p.Run("wait 10");
		Assert.Equal(global::Food.eFOOD_STATE.EATING, Food._food_state);
	}

	[Fact]
	public void TheSowEatsTheFoodPutOut()
	{
		using (Play p = Save(true, d => d.SetSeason(Data.eSEASON.SPRING)))
		{
			int point = (int)(p.d.character[0].node[14].data[0].point * 1.2f);
			p.Run("wait 100", "tap Icon_3", "wait 60", GRASS, "wait 30");
			Assert.Equal(Data.eFOOD_TYPE.GRASS, Meal._current_food._type);
			p.Run(FIELD, "wait 5");
			Assert.Equal(global::Food.eFOOD_STATE.APPEAR, Food._food_state);
			Assert.True(Vector2.Distance(new Vector2(150, 900), p.host.Centre("Food")) < 0.5f);
			UntilEaten(p, 1500);
			Assert.Equal(90, p.d.milk);
			Assert.Equal(90, PlayerPrefs.GetInt("KEY_MILK"));
			Assert.Equal("Yummy!\n+♥" + point, Eaten);
			// in spring the first meal opens the strawberry, on the table at once
			Assert.Equal(1, PlayerPrefs.GetInt("KEY_FOOD_1"));
			p.Run("wait 60");
			Assert.Contains("food [FoodButton] (460,413) food:run@31", p.host.Look());
			p.Run("wait 300");
			Assert.Equal(global::Food.eFOOD_STATE.NONE, Food._food_state);
			p.Clean();
		}
	}

	[Fact]
	public void AnotherFoodThanTheOneSheWantsIsNotBadAndAFullSowWantsNoMore()
	{
		using (Play p = Save(true, d => { d.EnableFood(Data.eFOOD_TYPE.ORANGE); d.MilkRecoverDose(); }))
		{
			ParentPig sow = Play.Get<ParentPig>("ParentPig");
			int point = p.d.character[0].node[14].data[0].point;
			p.Run("wait 100", "tap Icon_3", "wait 60");
			Assert.NotEqual(Data.eFOOD_TYPE.NONE, sow._expect_food);
			p.Run(sow._expect_food == Data.eFOOD_TYPE.GRASS ? ORANGE : GRASS, "wait 30", FIELD);
			UntilEaten(p, 1500);
			Assert.Equal("Not bad..!\n+♥" + point, Eaten);
			Assert.Equal(100, p.d.milk);
			Assert.Equal(Data.NOT_SLEEPY - 1, p.d.sleepiness);
			p.Run("wait 20");
			Assert.Null(Meal._current_food);
			Assert.Equal(global::Table.eTABLE_STATE.CONCAVE, Meal._table_state);
			p.Clean();
		}
	}

	// a summer save with the hen hungry (her levels 0-6 mastered, stomach 0) and the sow's milk full
	static Play HungryHen()
	{
		return Save(false, d =>
		{
			for (int lv = 0; lv < 7; lv++)
				for (int n = 0; n < d.character[3].node[lv].data.Length; n++) d.Master(3, lv, n);
			d.EnableFood(Data.eFOOD_TYPE.BAIT);
			d.UpdateBorn(Data.eSON.CHICK);
			for (int i = 0; i < 200; i++) d.DecreaseStomach(Data.eSON.CHICK);
			d.SetSeason(Data.eSEASON.SUMMER);
			d.season_cycle = 300;
			d.SetSeasonCycle();
		});
	}

	[Fact]
	public void AHungryFriendEatsTheFoodPutOut()
	{
		using (Play p = HungryHen())
		{
			Chick hen = Play.Get<Chick>("Chick_1");
			p.Run("wait 100");
			Assert.True(hen.running);
			Assert.Equal(Data.eFOOD_TYPE.BAIT, hen._expect_food);
			// the sow's milk is full: the table is on for the hen
			p.Run("tap Icon_3", "wait 60", BAIT, "wait 30");
			Assert.Equal(Data.eFOOD_TYPE.BAIT, Meal._current_food._type);
			p.Run(FIELD);
			int happy = p.d.happy_point;
			UntilEaten(p, 1500);
			Assert.True(Food._food_mini);
			Assert.Equal(200, PlayerPrefs.GetInt("KEY_STOMACH_2"));
			Assert.StartsWith("Yummy!\n+♥", Eaten);
			Assert.True(p.d.happy_point >= happy + 100);
			Assert.Equal(100, p.d.milk);
			p.Clean();
		}
	}

	[Fact]
	public void TappingTheFoodTakesItBack()
	{
		using (Play p = Save(true))
		{
			p.Run("wait 100", "tap Icon_3", "wait 60", GRASS, "wait 30", FIELD, "wait 40");
			Assert.Equal(global::Food.eFOOD_STATE.NORMAL, Food._food_state);
			p.Run("tap Food", "wait 5");
			Assert.Equal(global::Food.eFOOD_STATE.NONE, Food._food_state);
			Assert.DoesNotContain("Food [Food]", p.host.Look());
			p.Run("wait 1000");
			Assert.Equal(50, p.d.milk);
			// the food stays selected: the next release puts it out again
			p.Run(FIELD, "wait 5");
			Assert.Equal(global::Food.eFOOD_STATE.APPEAR, Food._food_state);
			p.Clean();
		}
	}

	[Fact]
	public void ReleasingOnTheSowOrOutsideTheFieldPutsNothingOut()
	{
		using (Play p = Save(true))
		{
			p.Run("wait 100", "tap Icon_3", "wait 60", GRASS, "wait 30");
			p.Run("tap ParentPig", "wait 5");
			Assert.Equal(global::Food.eFOOD_STATE.NONE, Food._food_state);
			p.Run("tap 10 900", "wait 5");          // left of the field's left line
			Assert.Equal(global::Food.eFOOD_STATE.NONE, Food._food_state);
			p.Run("tap 360 1270", "wait 5");        // above its top line
			Assert.Equal(global::Food.eFOOD_STATE.NONE, Food._food_state);
			Assert.Equal(Data.eFOOD_TYPE.GRASS, Meal._current_food._type);
			p.Run(FIELD, "wait 5");
			Assert.Equal(global::Food.eFOOD_STATE.APPEAR, Food._food_state);
			p.Clean();
		}
	}

	[Fact]
	public void WhenNoFoodIsWantedNothingIsSelectedOrPutOut()
	{
		using (Play p = Save(false))
		{
			p.Run("wait 100", "tap Icon_3", "wait 60");
			Assert.Equal(global::Table.eTABLE_STATE.CONCAVE, Meal._table_state);
			p.Run(GRASS, "wait 30", FIELD, "wait 5");
			Assert.Null(Meal._current_food);
			Assert.Equal(global::Food.eFOOD_STATE.NONE, Food._food_state);
			p.Clean();
		}
	}

	[Fact]
	public void ADragOnTheTableScrollsTheFoods()
	{
		using (Play p = Save(true))
		{
			p.Run("wait 100", "tap Icon_3", "wait 60");
			Assert.Contains("food [FoodButton] (360,413) food:run@11", p.host.Look());
			// the grass, 150 px to the left; the foods follow the finger at their own speed
			p.Run("drag 400 413 250 413 10", "wait 60");
			Assert.Contains("food [FoodButton] (297,413) food:run@11", p.host.Look());
			Assert.Null(Meal._current_food);
			p.Clean();
		}
	}
}
