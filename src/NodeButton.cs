/*
 * Drives one status-tree node button: it shows a text and label overlay, a lock or unlock icon and
 * a row of number sprites, and tints them according to the node's state and the current happy
 * points. Lifecycle calls (Appear, Activation, Resume, Master, Exit, Invalidation, Unlock) set
 * target colours and step counts, and the per-state hooks (OnPreConvex, OnConvex, OnConcave,
 * OnExit and the unlock hooks) advance the overlay tint one step per call through ChangeColor.
 * _id, _lv and _node select the node data in d and are reset to -1 by _invalidation. A crossing of
 * the happy-point threshold while the node is shown is handled by invalidating the button and then
 * re-activating it once the table state returns to NONE.
 */
using UnityEngine;
using System.Collections;
using Library_SpriteStudio.Utility;

public class NodeButton : StatusButton {

	//---------- メンバ変数 ----------

	protected Script_SpriteStudio_Root[] _ex_sprite = new Script_SpriteStudio_Root[ 2 ];
	protected Script_SpriteStudio_Root _item_sprite;

	protected Library_SpriteStudio.Control.ColorBlendOverwrite[] _ex_cb = new Library_SpriteStudio.Control.ColorBlendOverwrite[ 2 ];

	protected Color[] _ex_now_color = { Color.white, Color.white };
	/// <summary>
	/// Per-step colour increments that ChangeColor adds to _ex_now_color.
	/// </summary>
	protected Color[] _ex_chg_color = { Color.black, Color.black };

	/// <summary>
	/// Remaining tint steps; -1 means no stepping, and OnExit re-applies the background colour
	/// instead.
	/// </summary>
	protected int _ex_chg_count;

	public const int HEART = 7;
	public const int CYCLE = 6;
	public const int SLASH = 5;

	/// <summary>
	/// Sprites 0 to 4 hold digits or spacer slots, 5 holds the slash, 6 the cycle or seconds token
	/// and 7 the heart.
	/// </summary>
	Script_SpriteStudio_Root[] _point_sprite = new Script_SpriteStudio_Root[ MAX ];
	public const int MAX = 8;
	protected Library_SpriteStudio.Control.ColorBlendOverwrite[] _cb_point = new Library_SpriteStudio.Control.ColorBlendOverwrite[ MAX ];
	Vector2[] _default_point_pos = new Vector2[ MAX ];

	/// <summary>
	/// True while the node is enabled but happy_point is below its need_point; OnConvex compares it
	/// with d each time to detect a threshold crossing.
	/// </summary>
	bool _happy_not_enough;

	/// <summary>
	/// Spacing between neighbouring number sprites, taken from the default x positions of sprites 0
	/// and 1.
	/// </summary>
	private float _diff_point_dis;

	/// <summary>
	/// Set when a threshold crossing has triggered Invalidation, so that OnExit re-activates the
	/// same node and releases _super_lock.
	/// </summary>
	bool _activation;

	//---------- メソッド ----------

	//-------------------
	//	コンポーネント関連
	//-------------------

	void Start() {
		_start();

		no = 76;
		_type = Table.eBUTTON.NODE;
		// The status manager is looked up by scene path and is later notified through
		// UnlockCallback.
		_sm = GameObject.Find("Character/Camera/View/Status").GetComponent<StatusManager>();

		_ex_sprite[0] = Utils.GetChildSpriteStudioRoot( gameObject, "status_text" );
		_ex_sprite[1] = Utils.GetChildSpriteStudioRoot( gameObject, "status_label" );
		for (int i = 0; i < _ex_sprite.Length; i++) {
			_ex_cb[i] = _ex_sprite[i].DataGetColorBlendOverwrite();
			// The z values -1 here and -2 for the item keep the overlays in front of the button
			// sprite once they are reparented under _sprite[0].
			_ex_sprite[i].transform.localPosition = new Vector3(_ex_sprite[i].transform.localPosition.x, _ex_sprite[i].transform.localPosition.y, -1.0f);
			_ex_sprite[i].transform.parent = _sprite[0].transform;
		}

		_item_sprite = Utils.GetChildSpriteStudioRoot( gameObject, "status_item" );
		_item_sprite.transform.localPosition = new Vector3(_item_sprite.transform.localPosition.x, _item_sprite.transform.localPosition.y, -2.0f);
		_item_sprite.transform.parent = _sprite[0].transform;

		// GetComponentInChildren returns this object's own Transform first, so the loop walks its
		// direct children.
		Transform childs = gameObject.GetComponentInChildren<Transform>();
		int j = 0;
		foreach( Transform child in childs ) {
			if ( child.gameObject.name == "status_number" ) {
				// The following loop reads all MAX entries, so MAX children named "status_number"
				// are expected.
				_point_sprite[j] = Library_SpriteStudio.Utility.Parts.RootGetChild( child.gameObject );
				_cb_point[j] = _point_sprite[j].DataGetColorBlendOverwrite();
				j++;
			}
		}
		// Number sprites are parented to the label so that they move and tint with it; their
		// positions at this point become the defaults that later layout uses.
		for (int i = 0; i < _point_sprite.Length; i++) {
			_point_sprite[i].transform.parent = _ex_sprite[1].transform;
			_default_point_pos[i] = _point_sprite[i].transform.localPosition;
		}

		_diff_point_dis = _point_sprite[0].transform.localPosition.x - _point_sprite[1].transform.localPosition.x;
	}

	protected override void Init() {
		base.Init();
		int n = Utils.AnimationNo( _ex_sprite[1], "run" );
		Utils.AnimationPlay( _ex_sprite[1], n, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 3, "_start", 3 );
		// Starts the label animation, then hides every overlay until Appear or Resume shows them.
		Cleanup();
	}

	/// <summary>
	/// Hides both overlays, the lock parts of the item sprite and every number sprite.
	/// </summary>
	public override void Cleanup() {
		_ex_sprite[0].HideSetForce(_ex_sprite[0].IDGetParts("root"), true, false);
		_ex_sprite[1].HideSetForce(_ex_sprite[1].IDGetParts("root"), true, false);
		_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_1"), true, true);
		_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_3"), true, true);
		for (int i = 0; i < _point_sprite.Length; i++) {
			_point_sprite[i].HideSetForce(_point_sprite[i].IDGetParts("root"), true, false);
		}
	}

	//-----------
	//	凸凹関連
	//-----------

	protected override void OnPreConvex() {
		base.OnPreConvex();
		// Each state hook advances the overlay tint by one step while _ex_chg_count is positive.
		_ex_chg_count = ChangeColor(_ex_chg_count);
	}

	protected override void OnConvex() {
		base.OnConvex();
		_ex_chg_count = ChangeColor(_ex_chg_count);

		// Checks only non-disabled nodes, and only when no other transition holds _super_lock.
		if ( ( d.character[ _id ].node[ _lv ].data[ _node ].state != DataStatus.eSTATE.DISABLED ) && ( ! _pm._super_lock ) ) {
			if ( _happy_not_enough ) {
				if ( d.happy_point >= d.character[ _id ].node[ _lv ].data[ _node ].need_point ) {
					Log("Activataion [START]");

					_pm._super_lock = true;
					_happy_not_enough = false;
					// Invalidation calls _invalidation, which sets _id, _lv and _node to -1, so
					// they are saved and restored here for the Activation that OnExit performs
					// later.
					int id = _id, lv = _lv, n = _node;
					Invalidation( 100 );
					_id = id;
					_lv = lv;
					_node = n;

					_activation = true;
				}
			} else {
				if ( d.happy_point < d.character[ _id ].node[ _lv ].data[ _node ].need_point ) {
					Log("InActivataion [START]");

					_pm._super_lock = true;
					_happy_not_enough = true;

					int id = _id, lv = _lv, n = _node;
					Invalidation( 100 );
					_id = id;
					_lv = lv;
					_node = n;

					_activation = true;
				}
			}
		}
	}

	protected override void OnPreConcave() {
		base.OnPreConcave();
		_ex_chg_count = ChangeColor(_ex_chg_count);
	}
	
	protected override void OnConcave() {
		base.OnConcave();
		// A sentinel of -1 (set by Master or Exit) becomes 1, so one final step is applied and the
		// count ends at 0.
		int c = _ex_chg_count == -1 ? 1 : _ex_chg_count;
		_ex_chg_count = ChangeColor(c);
	}

	protected override void OnExit() {
		base.OnExit();

		// With no stepping pending, both overlays are multiplied by the current background colour.
		if ( _ex_chg_count == -1 ) {
			Color color = _pm.GetBgColor();
			_ex_cb[0].SetOverall( Library_SpriteStudio.KindColorOperation.MUL, ref color );
			_ex_cb[1].SetOverall( Library_SpriteStudio.KindColorOperation.MUL, ref color );
		} else {
			_ex_chg_count = ChangeColor(_ex_chg_count);
		}

		// Only once the table state is back at NONE are the overlays hidden and any pending
		// activation completed.
		if ( _table_state == Table.eTABLE_STATE.NONE ) {
			Cleanup();

			if ( _activation ) {
				_pm._super_lock = false;
				_activation = false;

				Log("Activataion or InActivation [END] " + _happy_not_enough);

				Activation( _id, _lv, _node );
			}
		}
	}

	//---------
	//	演出
	//---------

	protected override void OnUnlockStart() {
		base.OnUnlockStart();
		if ( ! _item_sprite.AnimationCheckPlay() ) {
			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_1"), true, true);
			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_3"), true, true);
			int id = _id;
			int lv = _lv;
			int n = _node;
			Invalidation( 20 );
			_id = id;
			_lv = lv;
			_node = n;
			
			_table_state = Table.eTABLE_STATE.UNLOCK;	
		}
	}

	protected override void OnUnlock() {
		// Runs the normal exit handling; once the state reaches NONE, the node appears again with
		// its new data.
		OnExit();

		if ( _table_state == Table.eTABLE_STATE.NONE ) {
			Appear( _id, _lv, _node );	
			_table_state = Table.eTABLE_STATE.UNLOCK_END;
		}
	}

	/// <summary>
	/// Fades in via OnPreConvex, and when the state reaches CONVEX the status manager is notified.
	/// </summary>
	protected override void OnUnlockEnd() {
		OnPreConvex();

		if ( _table_state == Table.eTABLE_STATE.CONVEX ) {
			UnlockEnd();
		}
	}

	//-------------------
	//	カラー設定・更新
	//-------------------

	protected int ChangeColor(int count) {
		if ( count > 0 ) {
			for (int i = 0; i < _ex_chg_color.Length; i++) {
				_ex_now_color[i] += _ex_chg_color[i];
				_ex_cb[i].SetOverall( Library_SpriteStudio.KindColorOperation.MUL, ref _ex_now_color[i] );
			}
			count--;
		}
		return count;
	}

	/// <summary>
	/// Lays out the completed-node display. For point 150 and cycle 5: dis is 1.5, the slash goes
	/// to x = 1.5d, sprite 3 goes to the slash x + 0.2d, sprite 6 goes to sprite 3 + 2d, and the
	/// digits are centred at index 1 on the slash x - 3d.
	/// </summary>
	void SetMasterPointPos(int point, int cycle) {
		float dis = 0.5f * point.ToString().Length;

		_point_sprite[SLASH].transform.localPosition = new Vector3(_diff_point_dis * dis, _default_point_pos[SLASH].y + 0.5f, _point_sprite[SLASH].transform.localPosition.z);
		
		// A cycle of 10 or more uses two sprites (4 and 3), so the token shifts by one more
		// spacing.
		if ( cycle < 10 ) {
			_point_sprite[3].transform.localPosition = new Vector3(_point_sprite[SLASH].transform.localPosition.x + (_diff_point_dis * 0.2f), _default_point_pos[3].y, _point_sprite[3].transform.localPosition.z);
		} else {
			_point_sprite[4].transform.localPosition = new Vector3(_point_sprite[SLASH].transform.localPosition.x, _default_point_pos[4].y, _point_sprite[4].transform.localPosition.z);
			_point_sprite[3].transform.localPosition = new Vector3(_point_sprite[4].transform.localPosition.x + _diff_point_dis, _default_point_pos[3].y, _point_sprite[3].transform.localPosition.z);
		}
		_point_sprite[6].transform.localPosition = new Vector3(_point_sprite[3].transform.localPosition.x + (_diff_point_dis * 2), _default_point_pos[6].y, _point_sprite[6].transform.localPosition.z);

		int digit_comma = point.ToString().Length;
		if ( digit_comma == 1 ) {
			SetPointPos(point, digit_comma, digit_comma / 2, _point_sprite[SLASH].transform.localPosition.x - (_diff_point_dis * 2));
		} else {
			SetPointPos(point, digit_comma, digit_comma / 2, _point_sprite[SLASH].transform.localPosition.x - (_diff_point_dis * 3));
		}
	}

	/// <summary>
	/// Adds one extra slot at every fourth position. For 1234: digit_comma is 4, add becomes 1,
	/// center is 5/2 = 2, and the offset is sa[8-2-4] = sa[2] = 0, so SetPointPos(1234, 5, 2, 0) is
	/// called.
	/// </summary>
	void SetNeedPointPos(int point) {
		int digit_comma = point.ToString().Length;
		
		int add = 0;
		for (int i = 0; i < _point_sprite.Length && i < digit_comma + add; i++) {
			if ( i > 0 && ( i + 1 ) % 4 == 0 ) add++;
		}
		int center = ( digit_comma + add ) / 2;
		float[] sa = {
			_diff_point_dis, 
			_diff_point_dis / 2,
			0, 
			0,
			-(_diff_point_dis * 0.2f), 
			_diff_point_dis / 2, 
		};
		// Digit counts from 1 to 6 select sa entries 5 down to 0.
		SetPointPos(point, digit_comma + add, center,  sa[ MAX - 2 - digit_comma ]);
	}
	
	/// <summary>
	/// Places the sprite at index center at center_x, then chains outwards in both directions. To
	/// the right, index i is placed 1.5d from the previous sprite when i is a multiple of 4, 0.1d
	/// when i+1 is a multiple of 4, and d otherwise. To the left, index 2 is placed 0.1d from its
	/// neighbour and the others d.
	/// </summary>
	void SetPointPos(int point, int digit_comma, int center, float center_x) {
		_point_sprite[center].transform.localPosition = new Vector3(center_x, _default_point_pos[center].y, _point_sprite[center].transform.localPosition.z);

		float x = center_x;
		for (int i = center + 1; i < digit_comma; i++) {
			if ( ( i ) % 4 == 0 ) {
				_point_sprite[i].transform.localPosition = new Vector3(x - (_diff_point_dis * 1.5f), _default_point_pos[i].y, _point_sprite[i].transform.localPosition.z);
			} else if ( ( i + 1 ) % 4 == 0 ) {
				_point_sprite[i].transform.localPosition = new Vector3(x - (_diff_point_dis * 0.1f), _default_point_pos[i].y, _point_sprite[i].transform.localPosition.z);
			} else {
				_point_sprite[i].transform.localPosition = new Vector3(x - (_diff_point_dis), _default_point_pos[i].y, _point_sprite[i].transform.localPosition.z);
			}
			x = _point_sprite[i].transform.localPosition.x;
		}
		
		x = center_x;
		for (int i = center - 1; i >= 0; i--) {
			if ( ( i + 2 ) % 4 == 0  ) {
				_point_sprite[i].transform.localPosition = new Vector3(x + (_diff_point_dis * 0.1f), _default_point_pos[i].y, _point_sprite[i].transform.localPosition.z);
			} else if ( i + 1 == 0 ) {
				_point_sprite[i].transform.localPosition = new Vector3(x + (_diff_point_dis * 1.5f), _default_point_pos[i].y, _point_sprite[i].transform.localPosition.z);
			} else {
				_point_sprite[i].transform.localPosition = new Vector3(x + (_diff_point_dis), _default_point_pos[i].y, _point_sprite[i].transform.localPosition.z);
			}
			x = _point_sprite[i].transform.localPosition.x;
		}

		// The heart sits just beyond the last used slot.
		_point_sprite[HEART].transform.localPosition = new Vector3(_point_sprite[digit_comma - 1].transform.localPosition.x - (_diff_point_dis * 0.25f), _default_point_pos[HEART].y + 0.5f, _point_sprite[HEART].transform.localPosition.z);
	}

	void SetMasterPoint() {
		for (int i = 0; i < _point_sprite.Length; i++) {
			_point_sprite[i].HideSetForce(_point_sprite[i].IDGetParts("root"), false, false);
		}

		// Completed nodes show the point value and the cycle; a cycle of 0 shows a TIMES token
		// with the value 1 instead of seconds.
		int point = d.character[_id].node[_lv].data[_node].point;
		int cycle = d.character[_id].node[_lv].data[_node].cycle;
		SetMasterPointPos(point, cycle);
		Table.SetDigitAnimation(_point_sprite, point);
		
		_point_sprite[HEART].HideSetForce(_point_sprite[HEART].IDGetParts("root"), false, false);
		_point_sprite[SLASH].HideSetForce(_point_sprite[SLASH].IDGetParts("root"), false, false);
		_point_sprite[CYCLE].HideSetForce(_point_sprite[SLASH].IDGetParts("root"), false, false);
		Table.SetTokenAnimation(_point_sprite[HEART], Table.eNUMBER_TOKEN.HEART, d.lang);
		Table.SetTokenAnimation(_point_sprite[SLASH], Table.eNUMBER_TOKEN.SLASH, d.lang);
		if ( cycle == 0 ) {
			Table.SetTokenAnimation(_point_sprite[CYCLE], Table.eNUMBER_TOKEN.TIMES, d.lang);
			Table.SetSecAnimation(_point_sprite[3], _point_sprite[4], 1);
		} else {
			Table.SetTokenAnimation(_point_sprite[CYCLE], Table.eNUMBER_TOKEN.SEC, d.lang);
			Table.SetSecAnimation(_point_sprite[3], _point_sprite[4], cycle);
		}
	}

	void SetNeedPoint() {
		int need_point = d.character[_id].node[_lv].data[_node].need_point;
		SetNeedPointPos(need_point);
		Table.SetDigitAnimation(_point_sprite, need_point);
		_point_sprite[HEART].HideSetForce(_point_sprite[HEART].IDGetParts("root"), false, false);
		Table.SetTokenAnimation(_point_sprite[HEART], Table.eNUMBER_TOKEN.HEART, d.lang);
	}

	/// <summary>
	/// Resets the tint to first_color over 20 steps, then picks the button colours, label and text
	/// targets, lock icon and number display from the node state: disabled, enabled but short of
	/// points, enabled, or any other state (treated as completed). text_chg_count is used only in
	/// that last branch, as the text colour's count.
	/// </summary>
	void _appear(Color first_color, int id, int level, int node, int text_chg_count) {
		_happy_not_enough = false;
		_ex_chg_count = 20;
		for (int i = 0; i < _ex_sprite.Length; i++) {
			_ex_now_color[i] = first_color;
			_ex_sprite[i].HideSetForce(_ex_sprite[i].IDGetParts("root"), false, false);
			_ex_cb[i].SetOverall( Library_SpriteStudio.KindColorOperation.MUL, ref first_color );
		}
		_ex_sprite[1].HideSetForce(_ex_sprite[1].IDGetParts("root"), false, false);
		int n = Utils.AnimationNo( _ex_sprite[1], "run" );

		Table.SetTextAnimation(_ex_sprite[0], d.character[_id].node[_lv].data[_node].text, d.lang);
		if ( d.character[_id].node[_lv].data[_node].state == DataStatus.eSTATE.DISABLED ) {
			Convex(first_color, Table.COLOR_DISABLE, Table.COLOR_DISABLE_SIDE, Table.COLOR_STATUS_SHADOW, 20, 7, 20);
			SetButtonAnimation( Table.eSIDE_COLOR.DARK_WHITE );
			_ex_chg_color[1] = getChangeColor( Table.COLOR_DISABLE_LABEL, _ex_now_color[1], _ex_chg_count );
			_ex_chg_color[0] = getChangeColor( Table.COLOR_TEXT_DISABLE, _ex_now_color[0], _ex_chg_count );

			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_1"), false, true);
			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_3"), false, true);
			Table.SetLockAnimation(_item_sprite);

			for (int i = 0; i < _point_sprite.Length; i++) {
				_point_sprite[i].HideSetForce(_point_sprite[i].IDGetParts("root"), true, false);
			}
		} else if ( d.character[_id].node[_lv].data[_node].state == DataStatus.eSTATE.ENABLED ) {
			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_1"), true, true);
			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_3"), true, true);
			if ( d.happy_point < d.character[_id].node[_lv].data[_node].need_point ) {
				Convex(first_color, Table.COLOR_DISABLE, Table.COLOR_DISABLE_SIDE, Table.COLOR_STATUS_SHADOW, 20, 7, 20);
				SetButtonAnimation( Table.eSIDE_COLOR.DARK_WHITE );
				_ex_chg_color[1] = getChangeColor( Table.COLOR_DISABLE_LABEL, _ex_now_color[1], _ex_chg_count );
				_ex_chg_color[0] = getChangeColor( Color.white, _ex_now_color[0], _ex_chg_count );

				Color c = Table.COLOR_TEXT_DISABLE;
				for (int i = 0; i < MAX; i++) {
					_cb_point[i].SetOverall( Library_SpriteStudio.KindColorOperation.MUL, ref c );
				}

				_happy_not_enough = true;
			} else {
				Convex(first_color, Table.COLOR_ON, Table.COLOR_ON_SIDE, Table.COLOR_STATUS_SHADOW, 20, 7, 20);
				SetButtonAnimation( Table.eSIDE_COLOR.DARK_WHITE );
				_ex_chg_color[1] = getChangeColor( Table.COLOR_ON_LABEL, _ex_now_color[1], _ex_chg_count );
				_ex_chg_color[0] = getChangeColor( Color.white, _ex_now_color[0], _ex_chg_count );

				Color c = Color.white;
				for (int i = 0; i < MAX; i++) {
					_cb_point[i].SetOverall( Library_SpriteStudio.KindColorOperation.MUL, ref c );
				}
			}
			SetNeedPoint();
		} else {
			base.Concave(first_color, Table.COLOR_COMP, Table.COLOR_COMP_SIDE, Table.COLOR_STATUS_SHADOW, 0, 100);
			SetButtonAnimation( Table.eSIDE_COLOR.ORANGE );
			_ex_chg_color[1] = getChangeColor( Table.COLOR_COMP_LABEL, _ex_now_color[1], _ex_chg_count );
			_ex_chg_color[0] = getChangeColor( Color.white, _ex_now_color[0], text_chg_count );
			
			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_1"), true, true);
			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_3"), true, true);

			SetMasterPoint();
			Color c = Color.white;
			for (int i = 0; i < MAX; i++) {
				_cb_point[i].SetOverall( Library_SpriteStudio.KindColorOperation.MUL, ref c );
			}
		}
	}

	override public void Appear(int id, int level, int node) {
		base.Appear(id, level, node);

		SetColorBg();
		// Appear fades from the background colour with 20 text steps, while Activation and Resume
		// pass 1.
		_appear(_pm.GetBgColor(), id, level, node, 20);
	}

	override public void Activation(int id, int level, int node) {
		base.Activation(id, level, node);

		_appear(Table.COLOR_TABLE_LABEL, id, level, node, 1);
	}

	override public void Resume(int id, int level, int node) {
		base.Resume(id, level, node);

		if ( d.character[_id].node[_lv].data[_node].state == DataStatus.eSTATE.DISABLED ) {
			RestoreColor(Table.COLOR_DISABLE, Table.COLOR_DISABLE_SIDE, Table.COLOR_STATUS_SHADOW);
			_appear(Table.COLOR_DISABLE, id, level, node, 1);
		} else if ( d.character[_id].node[_lv].data[_node].state == DataStatus.eSTATE.ENABLED ) {
			if ( d.happy_point < d.character[_id].node[_lv].data[_node].need_point ) {
				RestoreColor(Table.COLOR_DISABLE, Table.COLOR_DISABLE_SIDE, Table.COLOR_STATUS_SHADOW);
				_appear(Table.COLOR_DISABLE, id, level, node, 1);
			} else {
				RestoreColor(Table.COLOR_ON, Table.COLOR_ON_SIDE, Table.COLOR_STATUS_SHADOW);
				_appear(Table.COLOR_ON, id, level, node, 1);
			}
		} else {
			RestoreColor(Table.COLOR_COMP, Table.COLOR_COMP_SIDE, Table.COLOR_STATUS_SHADOW);
			_appear(Table.COLOR_COMP, id, level, node, 1);
		}

	}

	/// <summary>
	/// Turns the button straight to the completed colours with no overlay stepping, and shows the
	/// master point display before returning the result of d.Master for this node.
	/// </summary>
	public ArrayList Master() {
		base.Concave(Table.COLOR_COMP, Table.COLOR_COMP, Table.COLOR_COMP_SIDE, Table.COLOR_STATUS_SHADOW, 0, 20);
		
		SetButtonAnimation( Table.eSIDE_COLOR.ORANGE );
		_ex_chg_count = -1;
		_ex_chg_color[1] = getChangeColor( Table.COLOR_COMP_LABEL, _ex_now_color[1], 1 );

		SetMasterPoint();

		return d.Master(_id, _lv, _node);
	}

	void _invalidation(int speed) {
		_ex_sprite[0].HideSetForce(_ex_sprite[0].IDGetParts("root"), true, false);
		_ex_chg_color[1] = getChangeColor(Table.COLOR_TABLE_LABEL, _ex_now_color[1], 10);
		// Only the data[0] entry of the level is checked here.
		if ( d.character[_id].node[_lv].data[0].state == DataStatus.eSTATE.DISABLED ) {
			Table.SetLockEndAnimation(_item_sprite);
		}
		// The -1 values mark the button as not bound to any node, which Exit and Invalidation test
		// before acting.
		_id = -1;
		_lv = -1;
		_node = -1;
	}

	override public void Exit(int speed) {
		if ( _id != -1 ) {
			_invalidation(speed);
			_ex_chg_count = -1;
			base.Exit(speed);
		}
	}

	/// <summary>
	/// Fades the label towards COLOR_TABLE_LABEL over 10 steps while the button exits with that
	/// colour; Exit instead stops the stepping with -1.
	/// </summary>
	override public void Invalidation(int speed) {
		if ( _id != -1 ) {
			_invalidation(speed);
			_ex_chg_count = 10;
			_ex_chg_color[1] = getChangeColor(Table.COLOR_TABLE_LABEL, _ex_now_color[1], _ex_chg_count);
			base.Exit(Table.COLOR_TABLE_LABEL, speed);
		}
	}

	override public void Unlock() {
		// Starts the unlock sequence handled by OnUnlockStart, OnUnlock and OnUnlockEnd.
		Table.SetUnlockAnimation(_item_sprite);
		_table_state = Table.eTABLE_STATE.UNLOCK_START;
	}

	private void UnlockEnd() {
		_sm.UnlockCallback();
	}

}
