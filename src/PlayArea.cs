/*
 * Places and shows the marker slots around the parent pig that its ten little pigs and up to
 * twelve friend pigs are placed by. Start finds the scene objects and child slots, and Init resets
 * them. SetPlayArea moves the area and its rectangle bounds each time the parent's state or the
 * current event changes. GetPlayPos and GetFriendPlayPos turn a slot into a local position, with
 * status-tab rules while the STATUS event runs. ChangeTab switches between the status layout and
 * hidden labels. ChangeFriendsLine hides the friend labels, and Update rebuilds them with
 * SetFriendsLine after a countdown of Update calls.
 */
using UnityEngine;
using Library_SpriteStudio.Utility;

public class PlayArea : Module
{
	/// <summary>
	/// Number of friend slots; _pos_sub, _sprite_f_circle and _sprite_f_text are sized to it, and
	/// the SUMMER branch of SetFriendsLine loops up to it.
	/// </summary>
	public const int FRIEND_MAX = 12;

	Data d;
	PigManager _pm;
	StatusManager _sm;
	
	public readonly static Vector2 _gSTATUS_PARENT_POS = new Vector2(35, 213);
	/// <summary>
	/// Little-pig slot offsets applied by ChangeTab for MODE_2, one entry per _pos slot. They form
	/// two rows of five: y -39 at x steps of 40, then y -71 shifted 18 to the right.
	/// </summary>
	static readonly Vector2[] _gSTATUS_LITTLE_PIG_POS = new Vector2[]
	{
		new Vector2(-119, -39),	// 1
		new Vector2(-79, -39),	// 2
		new Vector2(-39, -39),	// 3
		new Vector2(1, -39),	// 4
		new Vector2(41, -39),	// 5
		new Vector2(-101, -71),	// 6
		new Vector2(-61, -71),	// 7
		new Vector2(-21, -71),	// 8
		new Vector2(19, -71),	// 9
		new Vector2(59, -71),	// 10
	};
	/// <summary>
	/// Friend slot offsets, with one row chosen by (int)d.Season() in SetFriendsLine. A (0,0) entry
	/// ends that row's loop, so the rows place 8, 12, 7 and 7 slots; later slots keep their old
	/// position.
	/// </summary>
	static readonly Vector2[,] _gSTATUS_FRIEND_POS = new Vector2[,]
	{
		{ //!< 啼きスタート
			new Vector2(-101, -211),	// 1
			new Vector2(-65, -211),		// 2
			new Vector2(-29, -211),		// 3
			new Vector2(7, -211),		// 4
			new Vector2(-82, -241),		// 5
			new Vector2(-46, -241),		// 6
			new Vector2(-10, -241),		// 7
			new Vector2(26, -241),		// 8
			new Vector2(0, 0),			// 9
			new Vector2(0, 0),			// 10
			new Vector2(0, 0),			// 11
			new Vector2(0, 0),			// 12
		},
		{ //!< 啼き
			new Vector2(-89, -210),		// 1
			new Vector2(-58, -214),		// 2
			new Vector2(-38, -214),		// 3
			new Vector2(-18, -214),		// 4
			new Vector2(2, -214),		// 5
			new Vector2(22, -214),		// 6
			new Vector2(23, -243),		// 7
			new Vector2(-88, -243),		// 8
			new Vector2(-68, -243),		// 9
			new Vector2(-48, -243),		// 10
			new Vector2(-28, -243),		// 11
			new Vector2(-8, -243),		// 12
		},
		{ //!< 啼き終わり
			new Vector2(-88, -211),		// 1
			new Vector2(-52, -211),		// 2
			new Vector2(-16, -211),		// 3
			new Vector2(19, -211),		// 4
			new Vector2(-69, -241),		// 5
			new Vector2(-33, -241),		// 6
			new Vector2(2, -241),		// 7
			new Vector2(0, 0),			// 8
			new Vector2(0, 0),			// 9
			new Vector2(0, 0),			// 10
			new Vector2(0, 0),			// 11
			new Vector2(0, 0),			// 12
		},
		{ //!< パートナー選択
			new Vector2(-88, -211),		// 1
			new Vector2(-52, -211),		// 2
			new Vector2(-16, -211),		// 3
			new Vector2(19, -211),		// 4
			new Vector2(-69, -241),		// 5
			new Vector2(-33, -241),		// 6
			new Vector2(2, -241),		// 7
			new Vector2(0, 0),			// 8
			new Vector2(0, 0),			// 9
			new Vector2(0, 0),			// 10
			new Vector2(0, 0),			// 11
			new Vector2(0, 0),			// 12
		},
	};

	/// <summary>
	/// Little-pig slot transforms, found in Start as children "pos_1" to "pos_10"; index no matches
	/// the little pig index used by GetPlayPos.
	/// </summary>
	public Transform[] _pos = new Transform[10];
	/// <summary>
	/// Friend slot transforms, allocated with FRIEND_MAX entries in Start and found as children
	/// "pos_sub_1" onward.
	/// </summary>
	public Transform[] _pos_sub;
	protected Script_SpriteStudio_Root[] _sprite_circle = new Script_SpriteStudio_Root[10];
	protected Script_SpriteStudio_Root[] _sprite_text = new Script_SpriteStudio_Root[10];
	protected Script_SpriteStudio_Root[] _sprite_f_circle = new Script_SpriteStudio_Root[12];
	protected Script_SpriteStudio_Root[] _sprite_f_text = new Script_SpriteStudio_Root[12];
	/// <summary>
	/// Label parts under the "Line" child, filled in Start in child order; only the first eight
	/// "status_label" children fit.
	/// </summary>
	protected Script_SpriteStudio_Root[] _sprite_p_line = new Script_SpriteStudio_Root[8];
	protected Script_SpriteStudio_Root _sprite_p_text;
	/// <summary>
	/// Season waiting to be applied by OnUpdateFriendsLine; NONE means nothing is pending.
	/// </summary>
	private Data.eSEASON _reserved_season = Data.eSEASON.NONE;
	/// <summary>
	/// Resting local y of the friend texts, read from slot 0 in Start. SetFriendsLine writes
	/// positions as this value or this value + 13, so repeated calls never drift.
	/// </summary>
	protected float _default_f_text_y;
	public ParentPig _parent_pig;

	/// <summary>
	/// Reservation state per little-pig slot; ReleasePlayAreaPosition clears every entry to false
	/// and _gPOS_NONE.
	/// </summary>
	private bool[] _pos_reserved = new bool[10];
	private int[] _pos_index = new int[10];
	private AreaLimit _area_limit;
	public float _top, _bottom, _left, _right;
	const int _gPOS_NONE = -1;
 
	/// <summary>
	/// Base scale of the little-pig texts, captured once. Init and ChangeTab scale a copy for KO,
	/// so calling them repeatedly does not shrink the text again and again.
	/// </summary>
	private Vector2 _lpig_text_scale;
	/// <summary>
	/// When true, the table-driven slot positions in SetPlayArea, ChangeTab and SetFriendsLine are
	/// not written, so the slots stay wherever they are.
	/// </summary>
	public bool _debug_pos_flag = false;

	/// <summary>
	/// Countdown of Update calls before a reserved friend-line change is applied; ChangeFriendsLine
	/// sets it to 20.
	/// </summary>
	private int _reserved_chg_friends_line = 0;

	/// <summary>
	/// Looks up shared managers by scene path and caches every slot and sprite root. Transform.Find
	/// returns null for a missing child, and the next .gameObject access then throws, so the child
	/// names must match.
	/// </summary>
	void Start()
	{
		d = GameObject.Find("Manager").GetComponent<Data>();
		_pm = GameObject.Find("Character").GetComponent<PigManager>();
		_sm = GameObject.Find("Character/Camera/View/Status").GetComponent<StatusManager>();
		Color label_color = Table.COLOR_TABLE_LABEL;

		_pos_sub = new Transform[FRIEND_MAX];
		for (int no = 0; no < _pos.Length; no++)
		{
			_pos[no] = transform.Find("pos_" + (no + 1));
			_sprite_circle[no] = Utils.GetChildSpriteStudioRoot(_pos[no].gameObject, "status_label");
			_sprite_text[no] = Utils.GetChildSpriteStudioRoot(_pos[no].gameObject, "status_text");
		}
		_lpig_text_scale = _sprite_text[0].transform.localScale;

		_area_limit = GameObject.Find("Character/Camera/View/AREA_LIMIT_L_TOP").GetComponent<AreaLimit>();

		for (int no = 0; no < _pos_sub.Length; no++)
		{
			_pos_sub[no] = transform.Find("pos_sub_" + (no + 1));
			_sprite_f_circle[no] = Utils.GetChildSpriteStudioRoot(_pos_sub[no].gameObject, "status_label");
			_sprite_f_text[no] = Utils.GetChildSpriteStudioRoot(_pos_sub[no].gameObject, "status_text");
		}
		_default_f_text_y = _sprite_f_text[0].transform.localPosition.y;

		// StatusTabのどこの座標から線を伸ばすかを設定するためのオブジェクトを取得
		GameObject o_line_pos = transform.Find("Line").gameObject;

		// GetComponentInChildren checks the object itself first, so this is the Line object's own
		// transform, and the loop walks its direct children.
		Transform trans = o_line_pos.GetComponentInChildren<Transform>();
		int count = 0;
		foreach (Transform child in trans)
		{
			if (child.gameObject.name == "status_label")
			{
				_sprite_p_line[count] = Parts.RootGetChild(child.gameObject);
				count++;
			}
		}
		_sprite_p_text = o_line_pos.transform.Find("status_text").gameObject.GetComponent<Script_SpriteStudio_Root>();
	}
	
	/// <summary>
	//! 初期化
	/// </summary>
	public void Init(ParentPig parent)
	{
		// Uses the references cached in Start, so it must be called after Start. It clears slot
		// reservations, sets label and text animations for the current language, and hides every
		// circle, text and line part.
		_parent_pig = parent;
		ReleasePlayAreaPosition();

		Vector2 text_scale = _lpig_text_scale;

		if (d.lang == Data.eLANG.KO)
		{
			text_scale = _lpig_text_scale * 0.9f;
		}

		Table.SetTextAnimation(_sprite_p_text, 0, d.lang);
		for (int no = 0; no < _sprite_circle.Length; no++)
		{
			Table.SetCircleAnimation(_sprite_circle[no], 0);
			_sprite_circle[no].AnimationStop();
			_sprite_circle[no].HideSetForce(_sprite_circle[no].IDGetParts("parts"), true, true);

			Table.SetTextAnimation(_sprite_text[no], 1, d.lang);
			_sprite_text[no].AnimationStop();
			_sprite_text[no].HideSetForce(_sprite_text[no].IDGetParts("parts"), true, true);
			_sprite_text[no].transform.localScale = text_scale;
		}

		for (int no = 0; no < _sprite_f_circle.Length; no++)
		{
			_sprite_f_circle[no].HideSetForce(_sprite_f_circle[no].IDGetParts("parts"), true, true);
			_sprite_f_text[no].HideSetForce(_sprite_f_text[no].IDGetParts("parts"), true, true);
		}

		for (int no = 0; no < _sprite_p_line.Length; no++)
		{
			_sprite_p_line[no].AnimationStop();
			_sprite_p_line[no].HideSetForce(_sprite_p_line[no].IDGetParts("parts"), true, true);
		}	
		_sprite_p_text.AnimationStop();
		_sprite_p_text.HideSetForce(_sprite_p_text.IDGetParts("parts"), true, true);
	}
	
	/// <summary>
	/// Raises the update event.
	/// </summary>
	void Update()
	{
		OnUpdateFriendsLine();
	}

	/// <summary>
	/// 親ブタが動作に合わせて移動する遊びエリアの設定
	/// </summary>
	void SetLeftRightTopBottom(float offset_x, float offset_y, float w, float h)
	{
		// Builds an axis-aligned rectangle centred on the offset. For example, (100, 50) with w =
		// h = 144 gives left 28, right 172, top 122 and bottom -22.
		_left = offset_x - w / 2;
		_right = offset_x + w / 2;

		_top = offset_y + h / 2;
		_bottom = offset_y - h / 2;
	}
	/// <summary>
	/// Recomputes the area centre and bounds from the current event and the parent pig's state.
	/// When the event is STATUS, or when STONE_CIRCLE or LOOKIN arrive without sitting or sleeping,
	/// nothing is moved and the previous bounds are kept.
	/// </summary>
	public void SetPlayArea()
	{
		float offset_x = 0;
		float offset_y = 0;
		float width = 180f;
		float height = 180f;

		// スケール調整（イベントの位置は下で親豚の向きに合わせて反転する）
		transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z); 

		// Makes the x scale positive first, so that each call starts unflipped before the event
		// branches call Utils.TurnTo with the parent's side.
		if (_pm._event == PigManager.eEVENT.NONE)
		{
			// 遊び中
			if( _parent_pig._state == ExObject.eSTATE.FEED ||
			    _parent_pig._state == ExObject.eSTATE.SLEEP ||
				_parent_pig._stay_state == ExObject.eSTAY.SITTING)
			{
				// While the parent feeds, sleeps or sits, the area is centred on its x and placed
				// 100 above it, or 50 below it when it stands at or above screen centre minus 50.
				// For example, with centre y 0 a parent at y -200 gives offset_y -100.
				offset_x = _parent_pig.transform.localPosition.x;
				
				if (_parent_pig.transform.localPosition.y < AreaLimit._screen_center.y - 50)
				{
					offset_y = _parent_pig.transform.localPosition.y + 100;
				}
				else
				{
					offset_y = _parent_pig.transform.localPosition.y - 50;
				}

				// MODE_3 raises the area by 50 in both the stationary branch and the moving
				// branch.
				if (_pm._tab == PigManager.eTAB.MODE_3)
				{
					offset_y += 50;
				}
				transform.localPosition = new Vector2(offset_x, offset_y);
				// The stationary area uses 80 percent of 180, so it is a 144 by 144 rectangle.
				SetLeftRightTopBottom(offset_x, offset_y, width * 0.8f, height * 0.8f);
			}
			else
			{
				// While the parent moves, the centre is pulled 40 toward screen centre in x and 80
				// toward it in y. For example, a parent at centre + (60, 120) gives centre + (20,
				// 40). Only the size depends on direction: vertical movement widens the area to
				// 200, horizontal movement makes it taller (200), and other directions keep 180 by
				// 180.
				if( _parent_pig._direction == ExObject.eDIR.UPWARD ||
				    _parent_pig._direction == ExObject.eDIR.DOWNWARD)
				{
					width = 200;
					// 画面の左側か右側か
					if (_parent_pig.transform.localPosition.x < AreaLimit._screen_center.x)
					{
						offset_x = _parent_pig.transform.localPosition.x + 40;
					}
					else
					{
						offset_x = _parent_pig.transform.localPosition.x - 40;
					}
					// 画面の上側か下側か
					if (_parent_pig.transform.localPosition.y > AreaLimit._screen_center.y)
					{
						offset_y = _parent_pig.transform.localPosition.y - 80;
					}
					else
					{
						offset_y = _parent_pig.transform.localPosition.y + 80;
					}
				}
				else if( _parent_pig._direction == ExObject.eDIR.HORIZONTAL)
				{
					height = 200;
					// 画面の左側か右側か
					if (_parent_pig.transform.localPosition.x < AreaLimit._screen_center.x)
					{
						offset_x = _parent_pig.transform.localPosition.x + 40;
					}
					else
					{
						offset_x = _parent_pig.transform.localPosition.x - 40;
					}
					// 画面の上側か下側か
					if (_parent_pig.transform.localPosition.y > AreaLimit._screen_center.y)
					{
						offset_y = _parent_pig.transform.localPosition.y - 80;
					}
					else
					{
						offset_y = _parent_pig.transform.localPosition.y + 80;
					}
				}
				else
				{
					// 画面の左側か右側か
					if (_parent_pig.transform.localPosition.x < AreaLimit._screen_center.x)
					{
						offset_x = _parent_pig.transform.localPosition.x + 40;
					}
					else
					{
						offset_x = _parent_pig.transform.localPosition.x - 40;
					}
					// 画面の上側か下側か
					if (_parent_pig.transform.localPosition.y > AreaLimit._screen_center.y)
					{
						offset_y = _parent_pig.transform.localPosition.y - 80;
					}
					else
					{
						offset_y = _parent_pig.transform.localPosition.y + 80;
					}
				}
				if (_pm._tab == PigManager.eTAB.MODE_3)
				{
					offset_y += 50;
				}
				transform.localPosition = new Vector2(offset_x, offset_y);
				SetLeftRightTopBottom(offset_x, offset_y, width, height);
			}
		}
		else if (_pm._event == PigManager.eEVENT.STATUS)
		{
			// 何もしない
		}
		else if( _pm._event == PigManager.eEVENT.STONE_CIRCLE &&
			     _parent_pig._stay_state == ExObject.eSTAY.SITTING)
		{
			// The stone-circle layout centres the area on the sitting parent and places the ten
			// little-pig slots from the table row for its direction.
			transform.localPosition = _parent_pig.transform.localPosition;

			offset_x = transform.localPosition.x;
			offset_y = transform.localPosition.y;

			if (!_debug_pos_flag)
			{
				for (int no = 0; no < _pos.Length; no++)
				{
					// The row is picked by the enum value of _direction, so that value must be 0
					// to 6 to match the seven rows.
					_pos[no].transform.localPosition = _gSTONE_CIRCLE_POS[(int)_parent_pig._direction, no];
				}
			}
			Utils.TurnTo(_parent_pig._side, transform);
			SetLeftRightTopBottom(offset_x, offset_y, width * 0.8f, height * 0.8f);
		}
		else if (_pm._event == PigManager.eEVENT.LOOKIN &&
			     _parent_pig._sleep_state == Pig.eSLEEP.SLEEPING)
		{
			// The look-in layout for a sleeping parent uses _sleep_pose - 1 as the first index, so
			// the pose value must be 1 or 2. Rows whose entries are (0,0) put every slot at the
			// area's origin.
			transform.localPosition = _parent_pig.transform.localPosition;

			offset_x = transform.localPosition.x;
			offset_y = transform.localPosition.y;

			if (!_debug_pos_flag)
			{
				for (int no = 0; no < _pos.Length; no++)
				{
					_pos[no].transform.localPosition = _gLOOKIN_POS[(int)_parent_pig._sleep_pose - 1,(int)_parent_pig._direction, no];
				}
			}
			Utils.TurnTo(_parent_pig._side, transform);
			SetLeftRightTopBottom(offset_x, offset_y, width * 0.8f, height * 0.8f);
		}
		else if (_pm._event == PigManager.eEVENT.TRACKING)
		{
			// Tracking centres a 180 by 180 area on the parent without moving any slot.
			transform.localPosition = _parent_pig.transform.localPosition;

			offset_x = transform.localPosition.x;
			offset_y = transform.localPosition.y;
			SetLeftRightTopBottom(offset_x, offset_y, width, height);
		}
		// In free play and tracking, the first four friend slots are moved to the rectangle
		// corners in the order left-top, left-bottom, right-top, right-bottom. The other friend
		// slots are left unchanged.
		if (_pm._event == PigManager.eEVENT.NONE || _pm._event == PigManager.eEVENT.TRACKING)
		{
			_pos_sub[0].position = Utils.InverseToWorldPosition(new Vector2(_left, _top));
			_pos_sub[1].position = Utils.InverseToWorldPosition(new Vector2(_left, _bottom));
			_pos_sub[2].position = Utils.InverseToWorldPosition(new Vector2(_right, _top));
			_pos_sub[3].position = Utils.InverseToWorldPosition(new Vector2(_right, _bottom));
		}
		else if (_pm._event == PigManager.eEVENT.STONE_CIRCLE && _parent_pig._stay_state == ExObject.eSTAY.SITTING)
		{
			// In the sitting stone circle, ten friend slots are placed around screen centre x in
			// rows starting 150 below the parent. Slots 10 and 11 are not moved.
			float limit_y = _parent_pig.transform.localPosition.y - 150;
			_pos_sub[0].position = Utils.InverseToWorldPosition(new Vector2(AreaLimit._screen_center.x - 14, limit_y));
			_pos_sub[1].position = Utils.InverseToWorldPosition(new Vector2(AreaLimit._screen_center.x + 15, limit_y + 5));
			_pos_sub[2].position = Utils.InverseToWorldPosition(new Vector2(AreaLimit._screen_center.x - 48, limit_y));
			_pos_sub[3].position = Utils.InverseToWorldPosition(new Vector2(AreaLimit._screen_center.x + 45, limit_y - 3));
			_pos_sub[4].position = Utils.InverseToWorldPosition(new Vector2(AreaLimit._screen_center.x - 15, limit_y - 34));
			_pos_sub[5].position = Utils.InverseToWorldPosition(new Vector2(AreaLimit._screen_center.x + 15, limit_y - 39));
			_pos_sub[6].position = Utils.InverseToWorldPosition(new Vector2(AreaLimit._screen_center.x - 45, limit_y - 30));
			_pos_sub[7].position = Utils.InverseToWorldPosition(new Vector2(AreaLimit._screen_center.x + 49, limit_y - 31));
			_pos_sub[8].position = Utils.InverseToWorldPosition(new Vector2(AreaLimit._screen_center.x - 75, limit_y - 39));
			_pos_sub[9].position = Utils.InverseToWorldPosition(new Vector2(AreaLimit._screen_center.x + 85, limit_y - 30));
		}
	}

	/// <summary>
	/// 遊びエリアの座標を取得する
	/// </summary>
	public Vector2 GetPlayPos(int no, bool correct)
{
		// The explicit cast throws if this entry of _little_pig is not a LittlePig. The status-tab
		// position is used only when the STATUS event runs, correct is false, and the pig is
		// neither being ridden nor held by the master; otherwise the slot's world position is
		// converted back to local space.
		LittlePig littlepig = (LittlePig)_parent_pig._little_pig[no];
		//!< correct = trueの場合は通常の遊びエリア内の座標で反応する
		if (_pm._event == PigManager.eEVENT.STATUS && correct == false && littlepig.IsMasterGeton() == false && littlepig.IsMasterGrab() == false)
		{
			return StatusTabLittlePigPos(no, littlepig.transform.localPosition);
		}
		else
		{
			return Utils.InverseToLocalPosition(_pos[no].transform.position);
		}
	}

	/// <summary>
	/// 友達ブタの遊びエリアの座標を取得する
	/// </summary>
	public Vector2 GetFriendPlayPos(int no, Vector2 pos, bool correct)
	{
		//!< correct = trueの場合は通常の遊びエリア内の座標で反応する
		if (_pm._event == PigManager.eEVENT.STATUS && correct == false)
		{
			// Same rule as GetPlayPos, but with no held or ridden checks; pos is the friend's
			// current position and drives the choice in StatusTabFriendPos.
			return StatusTabFriendPos(no, pos);
		}
		else
		{
			return Utils.InverseToLocalPosition(_pos_sub[no].transform.position);
		}
	}
	/// <summary>
	/// 遊びエリアの各座標に振り当てたブタを予約解消
	/// </summary>
	public void ReleasePlayAreaPosition()
	{
		// Resets every little-pig slot to unreserved with index _gPOS_NONE (-1); Init calls this
		// each time.
		for( int no = 0; no < _pos_reserved.Length; no++)
		{
			_pos_index[no] = _gPOS_NONE;
			_pos_reserved[no] = false;
		}
	}

	/// <summary>
	/// Bounds are inclusive. Before SetPlayArea first runs, all four bounds are 0, so only (0,0)
	/// fits.
	/// </summary>
	public bool IsFitPlayArea(Vector2 pos)
	{
		if( pos.x < _left || pos.x > _right || 
		    pos.y < _bottom || pos.y > _top)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 遊びエリアから引数で渡された座標に一番近い角の座標を取得する
	/// </summary>
	/// <returns>The play area corner.</returns>
	/// <param name="pos">Pos.</param>
	public Vector2 GetPlayAreaCorner(Vector2 pos)
	{
		// Corner order is left-top, right-top, left-bottom, right-bottom, and the index returned
		// by Utils.Min picks from this order.
		Vector2[] cp = {
			new Vector2(_left, _top),
			new Vector2(_right, _top),
			new Vector2(_left, _bottom),
			new Vector2(_right, _bottom)
		};

		// Distances are truncated to whole units before comparing, so corners at 10.2 and 10.9
		// both count as 10.
		float[] distance =
		{
			(int)Vector2.Distance(pos, cp[0]),
			(int)Vector2.Distance(pos, cp[1]),
			(int)Vector2.Distance(pos, cp[2]),
			(int)Vector2.Distance(pos, cp[3])
		};

		int min_distance_idx = Utils.Min(distance);
		return cp[min_distance_idx];
	}

	//! タブポジに基づいて遊びエリアの座標を取得
	Vector2 StatusTabLittlePigPos(int no, Vector2 pos)
	{
		// Checks run in order. A pig above the character button + 20 goes to its normal slot. A
		// pig more than 10 past a screen edge keeps its slot's y but moves 50 outside that edge.
		Vector2 ret_pos;
		if (pos.y > _sm.GetCharacterButtonY() + 20)
		{
			// ステータスタブが表示されていない場合は初期位置
			ret_pos = Utils.InverseToLocalPosition(_pos[no].transform.position);
		}
		else if (pos.x < AreaLimit._screen_left - 10)
		{
			// 左画面外
			ret_pos = new Vector2(AreaLimit._screen_left - 50, Utils.InverseToLocalPosition(_pos[no].transform.position).y);
		}
		else if (pos.x > AreaLimit._screen_right + 10)
		{
			// 右画面外
			ret_pos = new Vector2(AreaLimit._screen_right + 50, Utils.InverseToLocalPosition(_pos[no].transform.position).y);
		}
		else
		{
			// A pig otherwise on screen is sent 50 past the edge on its slot's side of centre, at
			// the node button y plus 1.5 per index. For example, index 4 lands at node y + 6, so
			// the pigs stack slightly apart.
			ret_pos = Utils.InverseToLocalPosition(_pos[no].transform.position);
			if (ret_pos.x < AreaLimit._screen_center.x)
			{
				// 画面左
				ret_pos = new Vector2(AreaLimit._screen_left - 50, _sm.GetNodeButtonY() + (no * 1.5f));
			}
			else
			{
				// 画面右
				ret_pos = new Vector2(AreaLimit._screen_right + 50, _sm.GetNodeButtonY() + (no * 1.5f));
			}
		}
		return ret_pos;
	}

	//! タブポジに基づいて遊びエリアの座標を取得
	Vector2 StatusTabFriendPos(int no, Vector2 pos)
	{
		// The first check applies only while the parent feeds or sleeps. A friend below the node
		// button + 20 always goes to its normal slot, and the off-screen cases match the
		// little-pig rules.
		Vector2 ret_pos;
		if ((_parent_pig._state == ExObject.eSTATE.FEED || _parent_pig._state == ExObject.eSTATE.SLEEP) &&
		    pos.y > _sm.GetCharacterButtonY() + 20)
		{
			// ステータスタブが表示されていない場合は初期位置
			ret_pos = Utils.InverseToLocalPosition(_pos_sub[no].transform.position);
		}
		else if (pos.y < _sm.GetNodeButtonY() + 20)
		{
			// ステータスタブが表示されていない場合は初期位置
			ret_pos = Utils.InverseToLocalPosition(_pos_sub[no].transform.position);
		}
		else if (pos.x < AreaLimit._screen_left - 10)
		{
			// 左画面外
			ret_pos = new Vector2(AreaLimit._screen_left - 50, Utils.InverseToLocalPosition(_pos_sub[no].transform.position).y);
		}
		else if (pos.x > AreaLimit._screen_right + 10)
		{
			// 右画面外
			ret_pos = new Vector2(AreaLimit._screen_right + 50, Utils.InverseToLocalPosition(_pos_sub[no].transform.position).y);
		}
		else
		{
			// Unlike little pigs, an on-screen friend keeps its own current y and moves only
			// sideways, 50 past the edge on its slot's side of screen centre.
			ret_pos = Utils.InverseToLocalPosition(_pos_sub[no].transform.position);
			if (ret_pos.x < AreaLimit._screen_center.x)
			{
				// 画面左
				ret_pos = new Vector2(AreaLimit._screen_left - 50, pos.y);
			}
			else
			{
				// 画面右
				ret_pos = new Vector2(AreaLimit._screen_right + 50, pos.y);
			}
		}
		return ret_pos;
	}
	
	/// <summary>
	/// タブ切り
	/// </summary>
	/// <param name="tab">Tab.</param>
	public void ChangeTab(PigManager.eTAB tab)
	{
		// MODE_2 shows the status layout: it moves the whole area to a fixed point, shows the
		// lines and labels, and re-applies text animations for the current language.
		if (tab == PigManager.eTAB.MODE_2)
		{
			transform.localPosition = new Vector3(43, 163, 2000);

			for (int no = 0; no < _sprite_p_line.Length; no++)
			{
				_sprite_p_line[no].HideSetForce(_sprite_p_line[no].IDGetParts("parts"), false, true);
			}
			_sprite_p_text.HideSetForce(_sprite_p_text.IDGetParts("parts"), false, true);
			// With the debug flag set, the little-pig slots are neither repositioned nor shown.
			if (!_debug_pos_flag)
			{
				for (int no = 0; no < _pos.Length; no++)
				{
					Vector2 vec = _gSTATUS_LITTLE_PIG_POS[no];
					_pos[no].transform.localPosition = new Vector3(vec.x, vec.y, 500);

					_sprite_circle[no].HideSetForce(_sprite_circle[no].IDGetParts("parts"), false, true);
					_sprite_text[no].HideSetForce(_sprite_text[no].IDGetParts("parts"), false, true);
				}
			}

			Vector2 text_scale = _lpig_text_scale;

			if (d.lang == Data.eLANG.KO)
			{
				text_scale = _lpig_text_scale * 0.9f;
			}

			Table.SetTextAnimation(_sprite_p_text, 0, d.lang);

			for (int no = 0; no < _sprite_circle.Length; no++)
			{
				Table.SetTextAnimation(_sprite_text[no], 1, d.lang);
				_sprite_text[no].transform.localScale = text_scale;
			}

			// Friend positions and labels are rebuilt at once here, using the season stored in d.
			SetFriendsLine(d.season);
		}
		else
		{
			// Any other tab cancels a pending friend-line change so that Update cannot show the
			// labels again, then hides every label, line and text.
			_reserved_chg_friends_line = 0;	// 遅延予定をおさらば
			_reserved_season = Data.eSEASON.NONE;
			for (int no = 0; no < _sprite_p_line.Length; no++)
			{
				_sprite_p_line[no].HideSetForce(_sprite_p_line[no].IDGetParts("parts"), true, true);
			}
			_sprite_p_text.HideSetForce(_sprite_p_text.IDGetParts("parts"), true, true);

			for (int no = 0; no < _pos.Length; no++)
			{
				_sprite_circle[no].HideSetForce(_sprite_circle[no].IDGetParts("parts"), true, true);
				_sprite_text[no].HideSetForce(_sprite_text[no].IDGetParts("parts"), true, true);
			}

			for (int no = 0; no < _pos_sub.Length; no++)
			{
				_sprite_f_circle[no].HideSetForce(_sprite_f_circle[no].IDGetParts("parts"), true, true);
				_sprite_f_text[no].HideSetForce(_sprite_f_text[no].IDGetParts("parts"), true, true);
			}
		}
	}

	/// <summary>
	/// Moves a little-pig slot to z 3000, or back to the z of 500 that ChangeTab uses; x and y are
	/// kept.
	/// </summary>
	public void SetPosZForHole(int no, bool restore)
	{
		if( restore)
		{
			_pos[no].transform.localPosition = new Vector3(_pos[no].transform.localPosition.x, _pos[no].transform.localPosition.y, 500);
		}
		else
		{
			_pos[no].transform.localPosition = new Vector3(_pos[no].transform.localPosition.x, _pos[no].transform.localPosition.y, 3000);
		}

	}

	/// <summary>
	/// Same as SetPosZForHole for a friend slot; 500 matches the z that SetFriendsLine writes.
	/// </summary>
	public void SetFriendPosZForHole(int no, bool restore)
	{
		if (restore)
		{
			_pos_sub[no].transform.localPosition = new Vector3(_pos_sub[no].transform.localPosition.x, _pos_sub[no].transform.localPosition.y, 500);
		}
		else
		{
			_pos_sub[no].transform.localPosition = new Vector3(_pos_sub[no].transform.localPosition.x, _pos_sub[no].transform.localPosition.y, 3000);
		}
	}

	/// <summary>
	/// Positions come from the row for d.Season(), while scales and animations follow the season
	/// argument. Slots are shown only as the position loop reaches them.
	/// </summary>
	void SetFriendsLine(Data.eSEASON season)
	{
		if (!_debug_pos_flag)
		{
			for (int no = 0; no < _pos_sub.Length; no++)
			{
				Data.eSEASON idx = d.Season();
				Vector2 vec = _gSTATUS_FRIEND_POS[(int)idx, no];
				// The first (0,0) entry ends the loop, so later slots are neither moved nor shown.
				if (vec == Vector2.zero)
				{
					break;
				}
				// When the status is showing the sleeping set, every friend slot sits 100 higher.
				if (_sm._status_sleeping_set)
				{
					_pos_sub[no].transform.localPosition = new Vector3(vec.x, vec.y + 100, 500);
				}
				else
				{
					_pos_sub[no].transform.localPosition = new Vector3(vec.x, vec.y, 500);
				}

				_sprite_f_circle[no].HideSetForce(_sprite_f_circle[no].IDGetParts("parts"), false, true);
				_sprite_f_text[no].HideSetForce(_sprite_f_text[no].IDGetParts("parts"), false, true);
			}
		}
		// Every text copies slot 0's scale, except that in JA during SUMMER slots 7 to 11 get 0.78
		// of it with z scale 1.
		for (int no = 0; no < _sprite_f_text.Length; no++)
		{
			if (d.lang == Data.eLANG.JA && no > 6 && season == Data.eSEASON.SUMMER)
			{
				_sprite_f_text[no].transform.localScale = new Vector3(_sprite_f_text[0].transform.localScale.x * 0.78f, _sprite_f_text[0].transform.localScale.y * 0.78f, 1);
			}
			else
			{
				_sprite_f_text[no].transform.localScale = _sprite_f_text[0].transform.localScale;
			}
		}

		// SUMMER uses all twelve slots: slots 0 and 6 use circle 0 at the resting y, and slots 1
		// to 5 and 7 to 11 use circle 1 with their text raised 13.
		if (season == Data.eSEASON.SUMMER)
		{
			Table.SetCircleAnimation(_sprite_f_circle[0], 0);
			Table.SetTextAnimation(_sprite_f_text[0], 3, d.lang);
			_sprite_f_text[0].transform.localPosition = new Vector2(_sprite_f_text[0].transform.localPosition.x, _default_f_text_y);

			for (int no = 1; no < 6; no++)
			{
				Table.SetCircleAnimation(_sprite_f_circle[no], 1);
				Table.SetTextAnimation(_sprite_f_text[no], 4, d.lang);
				_sprite_f_text[no].transform.localPosition = new Vector2(_sprite_f_text[no].transform.localPosition.x, _default_f_text_y + 13);
			}

			Table.SetCircleAnimation(_sprite_f_circle[6], 0);
			Table.SetTextAnimation(_sprite_f_text[6], 6, d.lang);
			_sprite_f_text[6].transform.localPosition = new Vector2(_sprite_f_text[6].transform.localPosition.x, _default_f_text_y);

			for (int no = 7; no < FRIEND_MAX; no++)
			{
				Table.SetCircleAnimation(_sprite_f_circle[no], 1);
				Table.SetTextAnimation(_sprite_f_text[no], 7, d.lang);
				_sprite_f_text[no].transform.localPosition = new Vector2(_sprite_f_text[no].transform.localPosition.x, _default_f_text_y + 13);
			}
		}
		else if( season == Data.eSEASON.AUTUMN)
		{
			// AUTUMN sets eight slots in two groups of four, each group with its own text
			// animation.
			for (int no = 0; no < 4; no++)
			{
				Table.SetCircleAnimation(_sprite_f_circle[no], 0);
				Table.SetTextAnimation(_sprite_f_text[no], 5, d.lang);
				_sprite_f_text[no].transform.localPosition = new Vector2(_sprite_f_text[no].transform.localPosition.x, _default_f_text_y);
			}
			for (int no = 4; no < 8; no++)
			{
				Table.SetCircleAnimation(_sprite_f_circle[no], 0);
				Table.SetTextAnimation(_sprite_f_text[no], 9, d.lang);
				_sprite_f_text[no].transform.localPosition = new Vector2(_sprite_f_text[no].transform.localPosition.x, _default_f_text_y);
			}
		}
		else if (season == Data.eSEASON.WINTER)
		{
			// WINTER and any other season set the first eight slots with a single text animation.
			for (int no = 0; no < 8; no++)
			{
				Table.SetCircleAnimation(_sprite_f_circle[no], 0);
				Table.SetTextAnimation(_sprite_f_text[no], 8, d.lang);
				_sprite_f_text[no].transform.localPosition = new Vector2(_sprite_f_text[no].transform.localPosition.x, _default_f_text_y);
			}
		}
		else
		{
			for (int no = 0; no < 8; no++)
			{
				Table.SetCircleAnimation(_sprite_f_circle[no], 0);
				Table.SetTextAnimation(_sprite_f_text[no], 65, d.lang);
				_sprite_f_text[no].transform.localPosition = new Vector2(_sprite_f_text[no].transform.localPosition.x, _default_f_text_y);
			}
		}
	}

	/// <summary>
	//! 友達ブタの表示を切り替える
	/// </summary>
	public void ChangeFriendsLine(Data.eSEASON season)
	{
		// アニメ切り替えのために一旦非表示へ
		for (int no = 0; no < _pos_sub.Length; no++)
		{
			// All twelve friend labels are hidden first, so the animation can change while nothing
			// is shown.
			_sprite_f_circle[no].HideSetForce(_sprite_f_circle[no].IDGetParts("parts"), true, true);
			_sprite_f_text[no].HideSetForce(_sprite_f_text[no].IDGetParts("parts"), true, true);
		}
		// Arms a 20-call countdown. A second call before it ends restarts the count and replaces
		// the season.
		_reserved_chg_friends_line = 20;
		_reserved_season = season;
	}

	/// <summary>
	//! 友達ブタの表示を更新
	/// </summary>
	void OnUpdateFriendsLine()
	{
		if (_reserved_season != Data.eSEASON.NONE)
		{
			// Pre-decrement fires on the twentieth Update after arming, then clears the pending
			// season so the rebuild runs once.
			if (--_reserved_chg_friends_line == 0)
			{
				SetFriendsLine(_reserved_season);
				_reserved_season = Data.eSEASON.NONE;
			}
		}
	}

	/// <summary>
	/// Ten little-pig offsets per direction row, laid out roughly in a ring around the area's
	/// origin; SetPlayArea indexes them by direction and slot.
	/// </summary>
	static readonly Vector2[,] _gSTONE_CIRCLE_POS = new Vector2[,]
	{
		{//var.DIR_A
			new Vector2(31, -85),	// 1
			new Vector2(69, -55),	// 2
			new Vector2(84, -7),	// 3
			new Vector2(56,  40),	// 4
			new Vector2(15,  70),	// 5
			new Vector2(-48, 54),	// 6
			new Vector2(-68, 13),	// 7
			new Vector2(-75, -25),	// 8
			new Vector2(-47, -56),	// 9
			new Vector2(-17, -79),	// 10
		},
		{//var.DIR_B
			new Vector2(25, -63),	// 1
			new Vector2(52, -30),	// 2
			new Vector2(62,  15),	// 3
			new Vector2(56,  60),	// 4
			new Vector2(25,  85),	// 5
			new Vector2(-28, 89),	// 6
			new Vector2(-58, 56),	// 7
			new Vector2(-76, 19),	// 8
			new Vector2(-60, -26),	// 9
			new Vector2(-34, -58),	// 10
		},
		{//var.DIR_C
			new Vector2(-35, -63),	// 1
			new Vector2(14, -70),	// 2
			new Vector2(53, -48),	// 3
			new Vector2(74,  -7),	// 4
			new Vector2(60,  34),	// 5
			new Vector2(11,  57),	// 6
			new Vector2(-34, 54),	// 7
			new Vector2(-77, 23),	// 8
			new Vector2(-94, -6),	// 9
			new Vector2(-78, -37),	// 10
		},
		{//var.DIR_D
			new Vector2(28, -99),	// 1
			new Vector2(53, -67),	// 2
			new Vector2(71, -30),	// 3
			new Vector2(60,  11),	// 4
			new Vector2(22,  48),	// 5
			new Vector2(-33, 47),	// 6
			new Vector2(-59, 18),	// 7
			new Vector2(-76, -20),	// 8
			new Vector2(-62, -61),	// 9
			new Vector2(-33, -99),	// 10
		},
		{//var.DIR_E
			new Vector2(-28, -80),	// 1
			new Vector2(22, -74),	// 2
			new Vector2(55, -39),	// 3
			new Vector2(69,  3),	// 4
			new Vector2(41,  36),	// 5
			new Vector2(3, 41),		// 6
			new Vector2(-37, 32),	// 7
			new Vector2(-66, 12),	// 8
			new Vector2(-76, -19),	// 9
			new Vector2(-74, -67),	// 10
		},
		{//var.DIR_F
			new Vector2(-54, -55),	// 1
			new Vector2(-9, -69),	// 2
			new Vector2(36, -62),	// 3
			new Vector2(65, -22),	// 4
			new Vector2(53, 19),	// 5
			new Vector2(18, 58),	// 6
			new Vector2(-32, 61),	// 7
			new Vector2(-81, 46),	// 8
			new Vector2(-97, 6),	// 9
			new Vector2(-84, -29),	// 10
		},
		{//var.DIR_G
			new Vector2(11, -98),	// 1
			new Vector2(45, -70),	// 2
			new Vector2(73, -27),	// 3
			new Vector2(67, 17),	// 4
			new Vector2(28, 52),	// 5
			new Vector2(-19, 47),	// 6
			new Vector2(-53, 24),	// 7
			new Vector2(-79, -17),	// 8
			new Vector2(-72, -61),	// 9
			new Vector2(-40, -90),	// 10
		},
	};
	/// <summary>
	/// Look-in offsets indexed by sleep pose minus 1, then direction, then slot. Only the third
	/// direction row of each pose holds non-zero offsets.
	/// </summary>
	static readonly Vector2[,,] _gLOOKIN_POS = new Vector2[,,]
	{
		{//var.SLEEP_POSE_A
			{//var.DIR_A
				new Vector2(0, 0),	// 1
				new Vector2(0, 0),	// 2
				new Vector2(0, 0),	// 3
				new Vector2(0, 0),	// 4
				new Vector2(0, 0),	// 5
				new Vector2(0, 0),	// 6
				new Vector2(0, 0),	// 7
				new Vector2(0, 0),	// 8
				new Vector2(0, 0),	// 9
				new Vector2(0, 0),	// 10
			},
			{//var.DIR_B
				new Vector2(0, 0),	// 1
				new Vector2(0, 0),	// 2
				new Vector2(0, 0),	// 3
				new Vector2(0, 0),	// 4
				new Vector2(0, 0),	// 5
				new Vector2(0, 0),	// 6
				new Vector2(0, 0),	// 7
				new Vector2(0, 0),	// 8
				new Vector2(0, 0),	// 9
				new Vector2(0, 0),	// 10
			},
			{//var.DIR_C
				new Vector2(-85, 7),	// 1
				new Vector2(-72, 18),	// 2
				new Vector2(-62, 24),	// 3
				new Vector2(-46, 33),	// 4
				new Vector2(-29, 37),	// 5
				new Vector2(-13, 42),	// 6
				new Vector2(5, 42),	// 7
				new Vector2(23, 40),	// 8
				new Vector2(31, 36),	// 9
				new Vector2(43, 32),	// 10
			},
			{//var.DIR_D
				new Vector2(0, 0),	// 1
				new Vector2(0, 0),	// 2
				new Vector2(0, 0),	// 3
				new Vector2(0, 0),	// 4
				new Vector2(0, 0),	// 5
				new Vector2(0, 0),	// 6
				new Vector2(0, 0),	// 7
				new Vector2(0, 0),	// 8
				new Vector2(0, 0),	// 9
				new Vector2(0, 0),	// 10
			},
			{//var.DIR_E
				new Vector2(0, 0),	// 1
				new Vector2(0, 0),	// 2
				new Vector2(0, 0),	// 3
				new Vector2(0, 0),	// 4
				new Vector2(0, 0),	// 5
				new Vector2(0, 0),	// 6
				new Vector2(0, 0),	// 7
				new Vector2(0, 0),	// 8
				new Vector2(0, 0),	// 9
				new Vector2(0, 0),	// 10
			},
			{//var.DIR_F
				new Vector2(0, 0),	// 1
				new Vector2(0, 0),	// 2
				new Vector2(0, 0),	// 3
				new Vector2(0, 0),	// 4
				new Vector2(0, 0),	// 5
				new Vector2(0, 0),	// 6
				new Vector2(0, 0),	// 7
				new Vector2(0, 0),	// 8
				new Vector2(0, 0),	// 9
				new Vector2(0, 0),	// 10
			},
			{//var.DIR_G
				new Vector2(0, 0),	// 1
				new Vector2(0, 0),	// 2
				new Vector2(0, 0),	// 3
				new Vector2(0, 0),	// 4
				new Vector2(0, 0),	// 5
				new Vector2(0, 0),	// 6
				new Vector2(0, 0),	// 7
				new Vector2(0, 0),	// 8
				new Vector2(0, 0),	// 9
				new Vector2(0, 0),	// 10
			},
		},
		{//var.SLEEP_POSE_B
			{//var.DIR_A
				new Vector2(0, 0),	// 1
				new Vector2(0, 0),	// 2
				new Vector2(0, 0),	// 3
				new Vector2(0, 0),	// 4
				new Vector2(0, 0),	// 5
				new Vector2(0, 0),	// 6
				new Vector2(0, 0),	// 7
				new Vector2(0, 0),	// 8
				new Vector2(0, 0),	// 9
				new Vector2(0, 0),	// 10
			},
			{//var.DIR_B
				new Vector2(0, 0),	// 1
				new Vector2(0, 0),	// 2
				new Vector2(0, 0),	// 3
				new Vector2(0, 0),	// 4
				new Vector2(0, 0),	// 5
				new Vector2(0, 0),	// 6
				new Vector2(0, 0),	// 7
				new Vector2(0, 0),	// 8
				new Vector2(0, 0),	// 9
				new Vector2(0, 0),	// 10
			},
			{//var.DIR_C
				new Vector2(-77, 38),	// 1
				new Vector2(-63, 36),	// 2
				new Vector2(-50, 41),	// 3
				new Vector2(-38, 43),	// 4
				new Vector2(-30, 48),	// 5
				new Vector2(-14, 50),	// 6
				new Vector2(1, 52),	// 7
				new Vector2(20, 51),	// 8
				new Vector2(28, 50),	// 9
				new Vector2(46, 45),	// 10
			},
			{//var.DIR_D
				new Vector2(0, 0),	// 1
				new Vector2(0, 0),	// 2
				new Vector2(0, 0),	// 3
				new Vector2(0, 0),	// 4
				new Vector2(0, 0),	// 5
				new Vector2(0, 0),	// 6
				new Vector2(0, 0),	// 7
				new Vector2(0, 0),	// 8
				new Vector2(0, 0),	// 9
				new Vector2(0, 0),	// 10
			},
			{//var.DIR_E
				new Vector2(0, 0),	// 1
				new Vector2(0, 0),	// 2
				new Vector2(0, 0),	// 3
				new Vector2(0, 0),	// 4
				new Vector2(0, 0),	// 5
				new Vector2(0, 0),	// 6
				new Vector2(0, 0),	// 7
				new Vector2(0, 0),	// 8
				new Vector2(0, 0),	// 9
				new Vector2(0, 0),	// 10
			},
			{//var.DIR_F
				new Vector2(0, 0),	// 1
				new Vector2(0, 0),	// 2
				new Vector2(0, 0),	// 3
				new Vector2(0, 0),	// 4
				new Vector2(0, 0),	// 5
				new Vector2(0, 0),	// 6
				new Vector2(0, 0),	// 7
				new Vector2(0, 0),	// 8
				new Vector2(0, 0),	// 9
				new Vector2(0, 0),	// 10
			},
			{//var.DIR_G
				new Vector2(0, 0),	// 1
				new Vector2(0, 0),	// 2
				new Vector2(0, 0),	// 3
				new Vector2(0, 0),	// 4
				new Vector2(0, 0),	// 5
				new Vector2(0, 0),	// 6
				new Vector2(0, 0),	// 7
				new Vector2(0, 0),	// 8
				new Vector2(0, 0),	// 9
				new Vector2(0, 0),	// 10
		},},
	};
}
