/*
 * Drives a status-screen level button that shows a level number, a localized text label and a lock
 * item, and fades the label's color from the background color toward a target color. Start gathers
 * the child sprites and reparents them under _sprite[0]; Appear, Activation and Resume all end in
 * _appear, which picks colors and animations from the node state of d.character[_id]. Each
 * Convex/Concave state callback calls ChangeColor, which advances the text color one step while
 * _ex_chg_count is positive. The unlock sequence runs Unlock, OnUnlockStart, OnUnlock and
 * OnUnlockEnd, each moving _table_state on, and ends by notifying the StatusManager.
 */
using UnityEngine;
using Library_SpriteStudio;
using Library_SpriteStudio.Utility;
using Library_SpriteStudio.Control;

public class LevelButton : StatusButton {
	/// <summary>
	/// Holds the two "status_number" digit sprites in child order. SetNumberAnimation and
	/// SetLevelPos read them, and Cleanup indexes both.
	/// </summary>
	private Script_SpriteStudio_Root[]	_level_sprite = new Script_SpriteStudio_Root[2];
	private Script_SpriteStudio_Root			_text_sprite;
	private Script_SpriteStudio_Root			_item_sprite;
	private ColorBlendOverwrite					_cb_text;

	/// <summary>
	/// Number of color steps left. _appear sets it to 20 and ChangeColor counts it down to zero.
	/// </summary>
	private int		_ex_chg_count;
	private Vector2	_default_level_pos;
	private Vector2	_default_text_pos;
	private Color	_ex_now_color	= Color.white;
	private Color	_ex_chg_color	= Color.black;

	private void Start()
	{
		base._start();
		no = 75;
		_type = Table.eBUTTON.LEVEL;
		_sm = GameObject.Find("Character/Camera/View/Status").GetComponent<StatusManager>();

		_text_sprite = Utils.GetChildSpriteStudioRoot(gameObject, "status_text");
		_cb_text = _text_sprite.DataGetColorBlendOverwrite();
		_text_sprite.transform.localPosition = new Vector3(_text_sprite.transform.localPosition.x, _text_sprite.transform.localPosition.y, -1.0f);

		_item_sprite = Utils.GetChildSpriteStudioRoot(gameObject, "status_item");
		_item_sprite.transform.localPosition = new Vector3(_item_sprite.transform.localPosition.x, _item_sprite.transform.localPosition.y, -2.0f);

		// Every child named "status_number" fills the next slot, so the array's two slots expect
		// exactly two such children.
		Transform ts = gameObject.GetComponentInChildren<Transform>();

		int i = 0;
		foreach (Transform child in ts) {
			if (child.gameObject.name == "status_number") {
				_level_sprite[i] = Parts.RootGetChild(child.gameObject);
				_level_sprite[i].transform.localPosition = new Vector3(_level_sprite[i].transform.localPosition.x, _level_sprite[i].transform.localPosition.y, -2.0f);
				i++;
			}
		}

		// The default positions are captured before reparenting, so they are in the same space
		// that SetLevelPos returns the sprites to when it applies its offsets.
		_default_level_pos = _level_sprite[0].transform.localPosition;
		_default_text_pos = _text_sprite.transform.localPosition;

		_text_sprite.transform.parent = _sprite[0].transform;
		_item_sprite.transform.parent = _sprite[0].transform;
		_level_sprite[0].transform.parent = _sprite[0].transform;
		_level_sprite[1].transform.parent = _sprite[0].transform;
	}

	protected override void Init()
	{
		base.Init();
		Cleanup();
	}

	public override void Cleanup()
	{
		_text_sprite.HideSetForce(_text_sprite.IDGetParts("parts"), true);
		_level_sprite[0].HideSetForce(_level_sprite[0].IDGetParts("parts"), true);
		_level_sprite[1].HideSetForce(_level_sprite[1].IDGetParts("parts"), true);
		_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_1"), true, true);
		_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_3"), true, true);
	}

	protected override void OnPreConvex()
	{
		base.OnPreConvex();

		// With _ex_chg_count at 20, the state callbacks together apply at most 20 color steps.
		_ex_chg_count = ChangeColor(_ex_chg_count);
	}

	protected override void OnConvex()
	{
		base.OnConvex();

		_ex_chg_count = ChangeColor(_ex_chg_count);
	}

	protected override void OnPreConcave()
	{
		base.OnPreConcave();

		_ex_chg_count = ChangeColor(_ex_chg_count);
	}

	protected override void OnConcave()
	{
		base.OnConcave();

		// A count of -1 is treated as 1, so exactly one step is applied and the count ends at 0.
		_ex_chg_count = ChangeColor(_ex_chg_count == -1 ? 1 : _ex_chg_count);
	}

	protected override void OnExit()
	{
		base.OnExit();
		Color bg_color = _pm.GetBgColor();
		// Resets the text tint to the current background color, which hides the label against the
		// table.
		_cb_text.SetOverall(KindColorOperation.MUL, ref bg_color);

		if (_table_state == Table.eTABLE_STATE.NONE) {
			Cleanup();
		}
	}

	protected override void OnUnlockStart()
	{
		base.OnUnlockStart();

		// Returns while the unlock animation started by Unlock is still playing, so hiding and
		// invalidation wait until it has finished.
		if (_item_sprite.AnimationCheckPlay()) {
			return;
		}

		_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_1"), true, true);
		_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_3"), true, true);

		// Invalidation resets _id and _lv to -1 through _invalidation. Saving and restoring them
		// keeps the values that OnUnlock later passes to Appear.
		int id = _id;
		int lv = _lv;
		Invalidation(20);
		_id = id;
		_lv = lv;

		_table_state = Table.eTABLE_STATE.UNLOCK;	// Table.eBUTTON.LEVELのボタンロック/アンロックアニメーション時、クラスタリングの都合想定外の挙動を防ぐための特殊対応
	}

	protected override void OnUnlock()
	{
		// OnExit runs first. If it left the state at NONE, the button reappears with the saved id
		// and level.
		OnExit();		// fadeoutから遷移
		if (_table_state == Table.eTABLE_STATE.NONE) {
			Appear(_id, _lv, -1);
			_table_state = Table.eTABLE_STATE.UNLOCK_END;
		}
	}

	protected override void OnUnlockEnd()
	{
		OnPreConvex();	// fadeoutに遷移
		if (_table_state == Table.eTABLE_STATE.CONVEX) {
			UnlockEnd();
		}
	}

	private int ChangeColor(int count)
	{
		if (count > 0) {
			// Moves the tint one step along _ex_chg_color, which getChangeColor computed from the
			// start color, the target color and the step count.
			_ex_now_color += _ex_chg_color;
			_cb_text.SetOverall(KindColorOperation.MUL, ref _ex_now_color);
			count--;
		}

		return count;
	}

	/// <summary>
	/// Receives the displayed level (_lv + 1). A single-digit value such as 9 shifts the digit and
	/// the text 2 units left of their defaults, while 10 or more uses the defaults. Both sprites
	/// are moved under this transform while their positions are set and then returned to
	/// _sprite[0].
	/// </summary>
	private void SetLevelPos(int lv)
	{
		_level_sprite[0].transform.parent = transform;
		_text_sprite.transform.parent = transform;
		if (lv < 10) {
			_level_sprite[0].transform.localPosition = new Vector3(_default_level_pos.x - 2.0f, _level_sprite[0].transform.localPosition.y, -2.0f);
			_text_sprite.transform.localPosition = new Vector3(_default_text_pos.x - 2.0f, _text_sprite.transform.localPosition.y, -2.0f);
		} else {
			_level_sprite[0].transform.localPosition = new Vector3(_default_level_pos.x, _level_sprite[0].transform.localPosition.y, -2.0f);
			_text_sprite.transform.localPosition = new Vector3(_default_text_pos.x, _text_sprite.transform.localPosition.y, -2.0f);
		}
		_level_sprite[0].transform.parent = _sprite[0].transform;
		_text_sprite.transform.parent = _sprite[0].transform;
	}

	private void _appear(Color first_color, int id, int level, int node)
	{
		_ex_chg_count = 20;
		_ex_now_color = _pm.GetBgColor();		// BGカラーに合わせる
		_text_sprite.HideSetForce(_text_sprite.IDGetParts("parts"), false);
		Color bg_color = _pm.GetBgColor();
		_cb_text.SetOverall(KindColorOperation.MUL, ref bg_color);	// 動的に文字が出現する時のために、メッシュ上で白色化しておき、ここで指定色に変えていく

		SetTextAnimation(_text_sprite, d.character[_id].node[_lv].text, d.lang);
		if (d.character[_id].node[_lv].data[0].state != DataStatus.eSTATE.DISABLED) {
			_ex_chg_color = getChangeColor(Color.white, _ex_now_color, _ex_chg_count);
			SetLevelPos(_lv + 1);
			SetNumberAnimation(_level_sprite, _lv + 1);

			bool is_master = true;
			// The node counts as mastered only when every data entry is MASTER. An empty data
			// array leaves is_master true.
			for (int i = 0; is_master && i < d.character[id].node[_lv].data.Length; i++) {
				if (d.character[id].node[_lv].data[i].state != DataStatus.eSTATE.MASTER) {
					is_master = false;
				}
			}

			if (is_master) {
				Convex(first_color, Table.COLOR_COMP, Table.COLOR_COMP_SIDE, Table.COLOR_STATUS_SHADOW, 20, 7, 20);
				SetButtonAnimation(Table.eSIDE_COLOR.ORANGE);
			} else {
				Convex(first_color, Table.COLOR_OFF, Table.COLOR_OFF_SIDE, Table.COLOR_STATUS_SHADOW, 20, 7, 20);
				SetButtonAnimation(Table.eSIDE_COLOR.RED);
			}

			// An enabled level hides the lock item parts. The disabled branch below shows them and
			// plays the lock animation instead.
			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_1"), true, true);
			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_3"), true, true);
		} else {
			_ex_chg_color = getChangeColor(Table.COLOR_TEXT_DISABLE, _ex_now_color, _ex_chg_count);
			Convex(first_color, Table.COLOR_DISABLE, Table.COLOR_DISABLE_SIDE, Table.COLOR_STATUS_SHADOW, 20, 7, 20);
			SetButtonAnimation(Table.eSIDE_COLOR.DARK_WHITE);

			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_1"), false, true);
			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_3"), false, true);
			SetLockAnimation(_item_sprite);
		}
	}

	/// <summary>
	/// The first Convex color is the background, whereas Activation starts from COLOR_TABLE and
	/// Resume starts from the color it restores.
	/// </summary>
	public override void Appear(int id, int level, int node)
	{
		base.Appear(id, level, node);

		SetColorBg();
		_appear(_pm.GetBgColor(), id, level, node);
	}

	public override void Activation(int id, int level, int node)
	{
		base.Activation(id, level, node);

		SetColorBg();
		_appear(Table.COLOR_TABLE, id, level, node);
	}

	public override void Resume(int id, int level, int node)
	{
		base.Resume(id, level, node);

		// Applies the same state test as _appear (disabled, all mastered, or other), so the
		// restored colors match the colors _appear then animates.
		if (d.character[_id].node[_lv].data[0].state != DataStatus.eSTATE.DISABLED) {
			bool is_master = true;
			for (int i = 0; is_master && i < d.character[id].node[_lv].data.Length; i++) {
				if (d.character[id].node[_lv].data[i].state != DataStatus.eSTATE.MASTER) {
					is_master = false;
				}
			}

			if (is_master) {
				RestoreColor(Table.COLOR_COMP, Table.COLOR_COMP_SIDE, Table.COLOR_STATUS_SHADOW);
				_appear(Table.COLOR_COMP, id, level, node);
			} else {
				RestoreColor(Table.COLOR_OFF, Table.COLOR_OFF_SIDE, Table.COLOR_STATUS_SHADOW);
				_appear(Table.COLOR_OFF, id, level, node);
			}
		} else {
			RestoreColor(Table.COLOR_DISABLE, Table.COLOR_DISABLE_SIDE, Table.COLOR_STATUS_SHADOW);
			_appear( Table.COLOR_DISABLE, id, level, node);
		}
	}

	public override void Off()
	{
		bool is_master = true;
		for (int i = 0; is_master && i < d.character[_id].node[_lv].data.Length; i++) {
			if (d.character[_id].node[_lv].data[i].state != DataStatus.eSTATE.MASTER) {
				is_master = false;
			}
		}

		if (is_master) {
			Convex(Table.COLOR_COMP, Table.COLOR_COMP, Table.COLOR_COMP_SIDE, Table.COLOR_STATUS_SHADOW, 7, 7, 100);
			SetButtonAnimation(Table.eSIDE_COLOR.ORANGE);
		} else {
			Convex(Table.COLOR_OFF, Table.COLOR_OFF, Table.COLOR_OFF_SIDE, Table.COLOR_STATUS_SHADOW, 7, 7, 100);
			SetButtonAnimation(Table.eSIDE_COLOR.RED);
		}

		// Recomputes the color step toward white from the current tint over the steps still
		// remaining.
		_ex_chg_color = getChangeColor(Color.white, _ex_now_color, _ex_chg_count);
	}

	public override void On()
	{
		base.Concave(Table.COLOR_ON, Table.COLOR_ON, Table.COLOR_ON_SIDE, Table.COLOR_STATUS_SHADOW, 0, 100);
		SetButtonAnimation(Table.eSIDE_COLOR.DARK_WHITE);

		_ex_chg_color = getChangeColor(Color.white, _ex_now_color, 1);	// 点灯直前に、たまたまExit動作で点灯していればそのまま表示
	}

	private void _invalidation(int speed)
	{
		_text_sprite.HideSetForce(_text_sprite.IDGetParts("parts"), true);
		// A disabled node plays the lock end animation on the item, while an enabled one hides its
		// two digits.
		if (d.character[_id].node[_lv].data[0].state == DataStatus.eSTATE.DISABLED) {
			SetLockEndAnimation(_item_sprite);
		} else {
			_level_sprite[0].HideSetForce(_level_sprite[0].IDGetParts("parts"), true);
			_level_sprite[1].HideSetForce(_level_sprite[1].IDGetParts("parts"), true);
		}

		// Disable時状態遷移させないため_idを-1にする
		_id = -1;
		_lv = -1;
	}

	public override void Exit(int speed)
	{
		// Once _invalidation has set _id to -1, a repeated Exit or Invalidation does nothing.
		if (_id != -1) {
			_invalidation(speed);
			base.Exit(speed);
		}
	}

	public override void Invalidation(int speed)
	{
		if (_id != -1) {
			_invalidation(speed);
			// Unlike Exit, passes COLOR_TABLE to the base Exit together with the speed.
			base.Exit(Table.COLOR_TABLE, speed);
		}
	}

	/// <summary>
	/// Starts the item unlock animation and sets the state to UNLOCK_START. OnUnlockStart polls
	/// that animation through AnimationCheckPlay.
	/// </summary>
	public override void Unlock()
	{
		SetUnlockAnimation(_item_sprite);
		_table_state = Table.eTABLE_STATE.UNLOCK_START;
	}

	private void UnlockEnd()
	{
		_sm.UnlockCallback();
	}
}
