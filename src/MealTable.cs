/*
 * Runs a meal table with a row of seven food buttons, a pedestal (TableMini) that follows the
 * selected food, a status text sprite, and four line sprites that bound a drop area. FixedUpdate
 * does the per-tick work while running is true: every fifth tick it wraps off-screen buttons to
 * the other end of _food_list, and every tenth tick it re-checks IsvalidFood, switching the table
 * between enabled and disabled only when the result changes. Touch selection hands off through
 * _current_food, _prev_food and _reserve_food: the pedestal sinks first, and ReservePedestal
 * promotes the reserved food once the pedestal's state reaches CONCAVE. Appear and Exit set
 * running, so the table logic is idle until Appear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Library_SpriteStudio;
using Library_SpriteStudio.Utility;
using Library_SpriteStudio.Control;

public class MealTable : Table {
	public	FoodButton			_current_food;
	public	FoodButton			_prev_food;
	public	FoodButton			_reserve_food;

	private	FoodManager			_fm;
	private	Script_SpriteStudio_Root	_sprite_text;
	/// <summary>
	/// Indexed by LINE_T, LINE_B, LINE_L and LINE_R, so the "status_label" children under Line must
	/// appear in that order.
	/// </summary>
	private	Script_SpriteStudio_Root[]	_sprite_line = new Script_SpriteStudio_Root[4];
	private	ColorBlendOverwrite[]		_cb_line = new ColorBlendOverwrite[4];
	private	bool				_enable_scroll;
	private	bool				_enable_food;
	private	TableMini			_pedestal;
	/// <summary>
	/// Holds the FoodButton objects in on-screen order. FixedUpdate reorders it as buttons wrap,
	/// and SetFoodList rebuilds it from child order.
	/// </summary>
	private	ArrayList			_food_list = new ArrayList();

	public const int	LINE_T	= 0;
	public const int	LINE_B	= 1;
	public const int	LINE_L	= 2;
	public const int	LINE_R	= 3;

	private int	_swap_count;
	private int	_food_count;

	private void Start()
	{
		no = 74;
		COLLIDER_Y_OFFSET = 8;
		base._start();
		_fm = gameObject.GetComponent<FoodManager>();
		_type = Table.eBUTTON.MEAL;

		_current_food = null;
		_reserve_food = null;
		_prev_food = null;

		// 台のステータス
		_sprite_text = Utils.GetChildSpriteStudioRoot(gameObject, "food_text");
		_sprite_text.transform.parent = _sprite[0].transform;
		_sprite_text.transform.localPosition = new Vector3(_sprite_text.transform.localPosition.x, _sprite_text.transform.localPosition.y, -1.0f);
		// 列のステータス
		GameObject obj = transform.Find("Line").gameObject;
		Transform ts = obj.GetComponentInChildren<Transform>();
		int i = 0;
		foreach (Transform child in ts) {
			if (child.gameObject.name == "status_label") {
				_sprite_line[i] = Parts.RootGetChild(child.gameObject);
				_cb_line[i] = _sprite_line[i].DataGetColorBlendOverwrite();
				i++;
			}
		}

		// エサリスト作成
		SetNotification(_fm);
		SetFoodList();

		// 台座
		_pedestal = transform.Find("Pedestal").gameObject.GetComponent<TableMini>();
		_pedestal.no = 74;
		_pedestal._type = Table.eBUTTON.NONE;
		_pedestal.SetNotification(_fm);
		_pedestal.transform.parent = _sprite[0].transform;
		LOOKIN_POS[2] = new Vector2(-100,int.MaxValue);
		LOOKIN_POS[5] = new Vector2(-100,int.MaxValue);
		LOOKIN_POS[4] = new Vector2(-100,int.MaxValue);
		_enable_food = false;
		// お知らせ
		_fm.InitNotifyValue(_food_list.Count + 2);

		// Stays false until Appear, so FixedUpdate skips the scroll and food checks before then.
		running = false;
	}

	private void SetFoodList()
	{
		// Cleared first because EnableFood calls this again, and the list must not hold
		// duplicates.
		if (_food_list.Count > 0) {
			_food_list.Clear();
		}

		Data.eFOOD_TYPE[] types	= new Data.eFOOD_TYPE[]{	Data.eFOOD_TYPE.GRAPE,		Data.eFOOD_TYPE.ORANGE,
									Data.eFOOD_TYPE.BAIT,		Data.eFOOD_TYPE.GRASS,
									Data.eFOOD_TYPE.STRAWBERRY,	Data.eFOOD_TYPE.FISH,
									Data.eFOOD_TYPE.APPLE
								};

		Transform ts = gameObject.GetComponentInChildren<Transform>();
		int n = 0;
		foreach (Transform child in ts) {
			if (child.gameObject.name == "food") {
				FoodButton fb = child.gameObject.GetComponent<FoodButton>();
				// Assigns the types in child order. The types array has seven entries, so the
				// hierarchy must contain at most seven "food" children.
				fb._type = types[n++];
				_food_list.Add(fb);
				fb.transform.localPosition = new Vector3(fb.transform.localPosition.x, fb.transform.localPosition.y, -10.0f);
			}
		}

		FoodButton prev=null, next=null;
		// Links each button to its neighbors. The first button gets a null prev and the last a
		// null next.
		for (int i=0; i<_food_list.Count; i++) {
			prev = null;
			next = null;
			FoodButton fb = (FoodButton)_food_list[i];
			if (i>0) {
				prev = (FoodButton)_food_list[i-1];
			}
			if (i<_food_list.Count-1) {
				next = (FoodButton)_food_list[i+1];
			}
			fb.Init(_fm, prev, next);
		}

		_enable_scroll = true;
		FoodButton start_fb	= (FoodButton)_food_list[0];
		FoodButton end_fb	= (FoodButton)_food_list[_food_list.Count-1];
		if (Utils.InverseToLocalPosition(start_fb.transform.position).x < AreaLimit._screen_left+20.0f) {
			_enable_scroll = true;
		}
		if (Utils.InverseToLocalPosition(end_fb.transform.position).x > AreaLimit._screen_right-20.0f) {
			_enable_scroll = true;
		}
	}

	protected override void Init()
	{
		base.Init();
		Cleanup();
	}

	public void Cleanup()
	{
		_sprite_text.HideSetForce(_sprite_text.IDGetParts("parts"), true, true);
		for (int i = 0; i < _sprite_line.Length; i++) {
			_sprite_line[i].AnimationStop();
			_sprite_line[i].HideSetForce(_sprite_line[i].IDGetParts("parts"), true, true);
		}
	}

	protected override void SetZPosition(float z_offset)
	{
		// Changes z only while the table is active and running, using the base z for this table
		// number plus the offset.
		if (_table_state != Table.eTABLE_STATE.NONE && running) {
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _zoder._z_pos[no] + z_offset);
		}
	}

	public new void FixedUpdate()
	{
		base.FixedUpdate();

		if (running) {
			if (_enable_scroll) {
				// _swap_count is reset to 0 and then incremented in the same tick, so this check
				// runs on every fifth tick.
				if (_swap_count == 5) {
					FoodButton start_fb	= (FoodButton)_food_list[0];
					FoodButton end_fb	= (FoodButton)_food_list[_food_list.Count-1];
					// When the first button has gone more than 30 units past the left edge, it
					// moves to the tail. Otherwise, when the last button is more than 30 units
					// past the right edge, it moves to the head. At most one wrap happens per
					// check.
					if (Utils.InverseToLocalPosition(start_fb.transform.position).x < AreaLimit._screen_left-30.0f) {
						_food_list.Remove(start_fb);
						_food_list.Add(start_fb);
						start_fb.SwapTail(end_fb);
					} else if (Utils.InverseToLocalPosition(end_fb.transform.position).x > AreaLimit._screen_right+30.0f) {
						_food_list.Remove(end_fb);
						_food_list.Insert(0, end_fb);
						end_fb.SwapTop(start_fb);
					}
					_swap_count = 0;
				}
			}
			_swap_count++;
			// Runs every tenth tick, by the same reset-then-increment pattern as _swap_count. The
			// table's look changes only when the IsvalidFood result differs from _enable_food.
			if (_food_count == 10) {
				bool b = IsvalidFood();
				if (b != _enable_food) {
					SetFoodText(b);
					if (b) {
						Convex(Table.COLOR_MEAL_TABLE, Table.COLOR_MEAL_TABLE, Table.COLOR_MEAL_TABLE_SIDE, Table.COLOR_MEAL_SHADOW, 20, 10, 20);
						SetButtonAnimation(Table.eSIDE_COLOR.DARK_WHITE);
						EnableFood();
					} else {
						base.Concave(Table.COLOR_MEAL_TABLE_SIDE, Table.COLOR_MEAL_TABLE, Table.COLOR_MEAL_TABLE_SIDE, Table.COLOR_MEAL_SHADOW, 0, 100);
						SetButtonAnimation(Table.eSIDE_COLOR.DARK_WHITE);
						_pedestal.Exit(100);
						DisableFood();
					}
				}
				_enable_food = b;
				_food_count = 0;
			}
			if (_current_food != null) {
				// Re-tints the lines to 95% of the background color on every tick, so they follow
				// background color changes while a food is selected.
				Color color = _pm.GetBgColor() * 0.95f;
				for (int i=0; i<_sprite_line.Length; i++) {
					_cb_line[i].SetOverall(KindColorOperation.MUL, ref color);
				}
			}
			_food_count++;
		}

		// Runs even when the table is not running, so a pending reserve is still promoted and the
		// pedestal keeps following the food.
		ReservePedestal();
		if (_current_food != null) {
			Vector2 pos = _pedestal.GetDiff(transform);
			_current_food.transform.localPosition = new Vector3(_current_food.transform.localPosition.x, _current_food.transform.localPosition.y + pos.y, _current_food.transform.localPosition.z);
			// Aligns the pedestal's x with the food's position in _sprite[0] space, after lifting
			// the food by the pedestal's vertical difference.
			_pedestal.transform.localPosition = new Vector3(_sprite[0].transform.InverseTransformPoint(_current_food.transform.position).x, _pedestal.transform.localPosition.y, -1);
		} else if(_prev_food != null) {
			Vector2 pos = _pedestal.GetDiff(transform);
			_prev_food.transform.localPosition = new Vector3(_prev_food.transform.localPosition.x, _prev_food.transform.localPosition.y + pos.y, _prev_food.transform.localPosition.z);
			_pedestal.transform.localPosition = new Vector3(_sprite[0].transform.InverseTransformPoint(_prev_food.transform.position).x, _pedestal.transform.localPosition.y, -1);
		}
	}

	private void ReservePedestal()
	{
		// Waits until the pedestal has fully sunk (CONCAVE) before making the reserved food
		// current.
		if (_reserve_food != null && _pedestal._table_state == Table.eTABLE_STATE.CONCAVE) {
			SetCurrentFood(_reserve_food);	// キー入力と同じようにターゲットを決める
			_prev_food = null;
			_reserve_food = null;
		}
	}

	protected override void OnPreConvex()
	{
		base.OnPreConvex();

		// Shows the status text only once the table has reached CONVEX.
		if (_table_state == Table.eTABLE_STATE.CONVEX) {
			_sprite_text.HideSetForce(_sprite_text.IDGetParts("parts"), false, true);
		}
	}

	protected override void OnExit()
	{
		if (DiffSurface() < 2.0f) {
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 4000.0f);
		}
		base.OnExit();
	}

	public void TouchButton(Table t, Vector2 position)
	{
		if (_enable_food) {
			// テーブルのエサの上かどうか
			for (int i=0; i<7; i++) {
				FoodButton fb = (FoodButton)_food_list[i];
				if (fb._box_collider.OverlapPoint(position)) {
					if (fb._food_state == FoodButton.eFOOD_STATE.NORMAL) {
						// There are three cases. With nothing selected or pending, the food is
						// selected at once. If a reserve is already pending, only the reserve is
						// replaced. If a different food is touched, the pedestal sinks, the
						// current food becomes _prev_food and the touched one is reserved.
						// Touching the current food again does nothing.
						if (_current_food == null && _prev_food == null) {
							SetCurrentFood(fb);
							SetFoodText(true);
						} else if(_reserve_food != null) {
							_reserve_food = fb;
						} else if(_current_food != fb) {
							_pedestal.Concave(Table.COLOR_MEAL_TABLE_SIDE, Table.COLOR_MEAL_TABLE, Table.COLOR_MEAL_TABLE_SIDE, Table.COLOR_MEAL_SHADOW, 0, 100);
							_pedestal.SetButtonAnimation(Table.eSIDE_COLOR.DARK_WHITE);
							_prev_food = _current_food;
							_reserve_food = fb;
							_current_food = null;
						}
					}
					break;
				}
			}
		}
	}

	private void SetCurrentFood(FoodButton fb)
	{
		_current_food = fb;

		_pedestal.Convex(Table.COLOR_MEAL_TABLE, Table.COLOR_MEAL_TABLE_SIDE, Table.COLOR_MEAL_TABLE_SIDE, Table.COLOR_MEAL_SHADOW, 20, 5, 20);

		Color color = _pm.GetBgColor() * 0.95f;
		// メニュー列点灯
		for (int i=0; i<_sprite_line.Length; i++) {
			_sprite_line[i].HideSetForce(_sprite_line[i].IDGetParts("parts"), false, true);
			_cb_line[i].SetOverall(KindColorOperation.MUL, ref color);
		}
	}

	private bool IsvalidFood()
	{
		// フレンドの好みのエサを持っていないならOFFにする
		if (_pm.IsRunningFriend()) {
			if (d.season == Data.eSEASON.SUMMER) {
				if (d.stomach[2] == 0) {	// 葉っぱ
					return true;
				}
				if (d.stomach[3] == 0) {	// イチゴ
					return true;
				}
			} else if (d.season == Data.eSEASON.AUTUMN) {
				if (d.stomach[4] == 0) {	// エサ
					return true;
				}
				if (d.stomach[6] == 0) {	// 朝ごはん
					return true;
				}
			} else if (d.season == Data.eSEASON.WINTER) {
				if (d.stomach[5] == 0) {	// 魚
					return true;
				}
			}
		}

		// 食事不要だったら
		if (d.milk != 100 && _pm._parent_pig._state != ExObject.eSTATE.FEED &&
										_pm._parent_pig._state != ExObject.eSTATE.SLEEP &&
										_pm._parent_pig._state != ExObject.eSTATE.FEED) {
			return true;
		}

		return false;
	}

	private void SetFoodText(bool enable)
	{
		int id = Utils.AnimationNo(_sprite_text, "run");
		// Each language has three consecutive animation slots: enabled with no food, enabled with
		// a food, and disabled. For example, lang 1 uses 3, 4 and 5.
		int n = (int)d.lang * 3;
		if (enable) {
			Log(_current_food);
			if (_current_food == null) {
				Utils.AnimationPlay(_sprite_text, id, 1,0,1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, n, "_start", n);
			} else {
				Log(_current_food);
				Utils.AnimationPlay(_sprite_text, id, 1,0,1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 1+n, "_start", 1+n);
			}
		} else {
			Utils.AnimationPlay(_sprite_text, id, 1,0,1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 2+n, "_start", 2+n);
		}
	}

	private void EnableFood()
	{
		// Each button is reset before SetFoodList relinks the neighbors in hierarchy order, which
		// undoes any reordering done by wrapping.
		for (int i=0; i<7; i++) {
			FoodButton fb = (FoodButton)_food_list[i];
			fb.SetDefault();
		}
		SetFoodList();
		((FoodButton)_food_list[3]).Visible(5);
		((FoodButton)_food_list[2]).Visible(10);
		((FoodButton)_food_list[4]).Visible(10);
		((FoodButton)_food_list[1]).Visible(15);
		((FoodButton)_food_list[5]).Visible(15);
		((FoodButton)_food_list[0]).Visible(20);
		((FoodButton)_food_list[6]).Visible(20);
	}

	private void DisableFood()
	{
		for (int i=0; i<7; i++) {
			FoodButton fb = (FoodButton)_food_list[i];
			fb.Invisible();
			_current_food = null;
		}
		for (int i=0; i<_sprite_line.Length; i++) {
			_sprite_line[i].HideSetForce(_sprite_line[i].IDGetParts("parts"), true, true);
		}
	}

	public void Appear()
	{
		gameObject.SetActive(true);
		_fm.InitNotifyValue(0);
		_enable_food = IsvalidFood();
		// Sets _enable_food before FixedUpdate's first check, so that check changes the table only
		// if food availability changes later.
		if (_enable_food) {
			Convex(_pm.GetBgColor(), Table.COLOR_MEAL_TABLE, Table.COLOR_MEAL_TABLE_SIDE, Table.COLOR_MEAL_SHADOW, 20, 10, 20);
			SetButtonAnimation(Table.eSIDE_COLOR.DARK_WHITE);
			EnableFood();
		} else {
			base.Concave(_pm.GetBgColor(), Table.COLOR_MEAL_TABLE, Table.COLOR_MEAL_TABLE_SIDE, Table.COLOR_MEAL_SHADOW, 0, 100);
			SetButtonAnimation(Table.eSIDE_COLOR.DARK_WHITE);
			_sprite_text.HideSetForce(_sprite_text.IDGetParts("parts"), false, true);
		}
		SetFoodText(_enable_food);
		running = true;
	}

	public void Exit()
	{
		_sprite_text.HideSetForce(_sprite_text.IDGetParts("parts"), true, true);
		// Runs in this order: hide the text, sink the pedestal, exit the table, hide the foods and
		// lines, then stop the per-tick logic.
		_fm.InitNotifyValue(_food_list.Count + 2);	// フードの数+特殊ボタン2つ
		_pedestal.Exit(100);
		base.Exit(20);
		DisableFood();
		running = false;
	}

	public void Scroll(float distance)
	{
		// Applies the same distance to every button, so their spacing is kept.
		if (_enable_scroll) {
			for (int i=0; i<_food_list.Count; i++) {
				FoodButton fb = (FoodButton)_food_list[i];
				fb.Scroll(distance);
			}
		}
	}

	public void StopScroll()
	{
		for (int i=0; i<_food_list.Count; i++) {
			FoodButton fb = (FoodButton)_food_list[i];
			fb.StopScroll();
		}
	}

	public Vector2 InverseToLocal(Vector2 position)
	{
		// Drops z from the transformed point.
		Vector3 v = transform.InverseTransformPoint(position);
		return new Vector2(v.x, v.y);
	}

	public bool IsValidSetFood(Vector2 pos)
	{
		// Returns true only when pos lies strictly between the left and right lines on x and
		// between the bottom and top lines on y. A point exactly on a line counts as outside.
		Vector2 local = Utils.InverseToLocalPosition(_sprite_line[LINE_L].transform.position);
		if (pos.x > local.x) {
			local = Utils.InverseToLocalPosition(_sprite_line[LINE_R].transform.position);
			if (pos.x < local.x) {
				local = Utils.InverseToLocalPosition(_sprite_line[LINE_B].transform.position);
				if (pos.y > local.y) {
					local = Utils.InverseToLocalPosition(_sprite_line[LINE_T].transform.position);
					if (pos.y < local.y) {
						return true;
					}
				}
			}
		}
		return false;
	}

	public void FoodUnlock(Data.eFOOD_TYPE food)
	{
		// Unlocks only the first button of the given type. If no button has that type, nothing
		// happens.
		for (int i=0; i<_food_list.Count; i++) {
			FoodButton fb = (FoodButton)_food_list[i];
			if (fb._type == food) {
				fb.Unlock();
				break;
			}
		}
	}
}
