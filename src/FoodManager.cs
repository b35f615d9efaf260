/*
 * Adapts the TabManager interface to the MealTable found at Character/Camera/View/Meal. Appearing,
 * exiting, touches, scrolling, coordinate conversion, food queries and unlocks are all handed to
 * that table, so Start must run before any of them.
 */
using UnityEngine;

public class FoodManager : TabManager {
    MealTable _mt;

    void Start()
    {
		d = GameObject.Find("Manager").GetComponent<Data>();
        _pm = GameObject.Find("Character").GetComponent<PigManager>();
        _mt = GameObject.Find("Character/Camera/View/Meal").GetComponent<MealTable>();

    }

    public void InitNotifyValue(int count)
    {
        _gCOMPLETE_NOTIFY = 0;
        _gCOMLETE_INIT_COUNT = count;
    }


    public override void Appear()
    {
        _mt.Appear();
    }

    public override void Exit()
    {
        _mt.Exit();
    }

    public override void TouchButton(ExObject ex, Vector2 position)
    {
        _mt.TouchButton(ex.GetComponent<Table>(), position);
    }


    public override void StopScroll()
    {
        _mt.StopScroll();
    }
    /// <summary>
    /// Both directions pass distance on unchanged, so its sign alone sets the direction. The scroll
    /// type and the button are ignored.
    /// </summary>
    public override void ScrollToR(TabManager.eSCROLL_TYPE scroll_type, StatusButton b, float distance)
    {
        _mt.Scroll(distance);
    }

    public override void ScrollToL(TabManager.eSCROLL_TYPE scroll_type, StatusButton b, float distance)
    {
        _mt.Scroll(distance);
    }

    public override Vector2 InverseToLocal(Vector2 position)
    {
        return _mt.InverseToLocal(position);
    }

    /// <summary>
    /// Returns NONE while the table has no current food.
    /// </summary>
    public Data.eFOOD_TYPE CurrenFood()
    {
        return (_mt._current_food != null) ? _mt._current_food._type : Data.eFOOD_TYPE.NONE;
    }

    public bool IsValidSetFood(Vector2 pos)
    {
        return _mt.IsValidSetFood(pos);
    }

    public void FoodUnlock(Data.eFOOD_TYPE food)
    {
        _mt.FoodUnlock(food);
    }


}
