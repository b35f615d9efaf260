/*
 * Holds the behaviour shared by every creature, item and button in the play area. The integer no
 * places each object in a species range, and the enums describe facing, side, state and stay
 * sub-state. SetDataID fills the per-species animation-row indices, and the direction checks pass
 * DATA_ID and DIR_LV to the Data table to decide whether a facing is a master one that needs no
 * turning lead-in. TurnDueToMaster builds the final turn of a full circle from that check.
 * ChkInstructCollision casts a ray and leaves the nearest obstacle in two fields. Food, hole and
 * effect hooks are virtual or shared entry points that subclasses build on.
 */
using UnityEngine;

public class ExObject : Module
{
	// 方向
	public enum eDIR {
		DIAGONAL_UPWARD = 0,	// 斜め上
		UPWARD,					// 垂直上向き
		HORIZONTAL,				// 横向き
		DOWNWARD,				// 垂直下向き
		DIAGONAL_DOWNWARD,		// 斜め下
		HORIZONTAL_UPWARD,		// かなり横
		DOWNWARD_SIDE,			// 垂直下向きから横を含む角度
		/// <summary>
		/// IGNORE sits below zero so it never collides with the seven real directions 0 to 6, and
		/// MAX equals their count.
		/// </summary>
		IGNORE = -1,		// 方向指定なし
		MAX = 7,
	}
	// 横の向き
	public enum eSIDE {
		LEFT = 0,
		RIGHT,
		IGNORE,
	}

	public enum eSTATE {
		NONE	= 0, // なし
		STAY,        // 停止
		WALK,        // 歩く
		TURN,        // 振り向き
		RUN,         // 走る
		DASH,        // 掛ける
		FEED,        // えさ
		SLEEP,       // 寝る
        ROLLING,     // 転がる
        EATING,      // 食べる
        HIBER,       // ハイバネーション
		MAX,
	}

	/// <summary>
	/// Each family of stay states owns a 0x1000 block: its TAG_ value starts the block and members
	/// are small offsets from it, so masking with 0xF000 recovers the family, e.g. GRAB_WALK 0x5004
	/// &amp; 0xF000 = 0x5000 = TAG_GRAB. SITTING_START and the other SITTING values are declared
	/// after the GRAB tag but belong to the 0x4000 block.
	/// </summary>
	public enum eSTAY {
		NORMAL			= 0,							// 通常
		TAG_STRUGGLE	= 0x1000,						// じたばた系かフラグの起点
		STRUGGLE		= TAG_STRUGGLE + 1,				// じたばた
		TAG_PLAYFUL		= 0x2000,						// フザケる系かフラグの起点
		PLAYFUL			= TAG_PLAYFUL + 1,				// フザケる
		PLAYFUL_TURN	= TAG_PLAYFUL + 2,				// フザケる系の回転
		TAG_GETON		= 0x3000,						// 背中に乗る系かフラグの起点
		GET_ON			= TAG_GETON + 1,				// 背中に乗る
		GET_OFF			= TAG_GETON + 2,				// 背中から降りる
		CREEPING		= TAG_GETON + 4,				// 背中に移動しようとする
		TAG_SITTING		= 0x4000,						// 止まる系かフラグの起点
		TAG_GRAB		= 0x5000,						// ぐらぐら系かフラグの起点
		GRAB_START		= TAG_GRAB + 1,					// ぐらぐら開始
		GRAB			= TAG_GRAB + 2,					// ぐらぐら待機中
		GRAB_WALK		= TAG_GRAB + 4,					// ぐらぐら歩き中
		GRAB_END		= TAG_GRAB + 8,					// ぐらぐら終了
		SITTING_START	= TAG_SITTING + 1,				// ピンでの固定開始
		SITTING			= TAG_SITTING + 2,				// ピンでの固定中
		SITTING_END		= TAG_SITTING + 3,				// ピンでの固定終了
		TAG_LOOKIN		= 0x6000,						// 巣穴系かフラグの起点
		LOOKIN_START	= TAG_LOOKIN + 1,				// 子豚の為に巣穴に入る or 出て来る
		LOOKIN			= TAG_LOOKIN + 2,				// 子豚の為に巣穴に入っている
		LOOKIN_END		= TAG_LOOKIN + 3,				// 子豚の為に巣穴から出る
	}

	public bool running;

	// dataクラス
	protected Data d;
	// PigManager
	protected PigManager _pm;
	// PlayArea
	protected PlayArea _play_area;

	// Holeクラス
	public Hole _hole;

	/// <summary>
	/// Species are ranges of no: each NO_ constant opens a range and the next one closes it, so no
	/// 14 lies in [NO_CHICK 11, NO_DUCK 17) and counts as a chick. Little pigs take 0 to 9 and the
	/// parent 10. The default NO_IGNORE (9999) is also at least NO_STATUS, so IsButton returns true
	/// for an object whose no was never set.
	/// </summary>
	public const int	NO_IGNORE				= 9999;	// 指定なし
	public const int 	NO_LITTLE_PIG_1			=  0 + 0;	// 子ブタ1
	public const int 	NO_LITTLE_PIG_2			=  0 + 1;	// 子ブタ2
	public const int 	NO_LITTLE_PIG_3			=  0 + 2;	// 子ブタ3
	public const int 	NO_LITTLE_PIG_4			=  0 + 3;	// 子ブタ4
	public const int 	NO_LITTLE_PIG_5			=  0 + 4;	// 子ブタ5
	public const int 	NO_LITTLE_PIG_6			=  0 + 5;	// 子ブタ6
	public const int 	NO_LITTLE_PIG_7			=  0 + 6;	// 子ブタ7
	public const int 	NO_LITTLE_PIG_8			=  0 + 7;	// 子ブタ8
	public const int 	NO_LITTLE_PIG_9			=  0 + 8;	// 子ブタ9
	public const int 	NO_LITTLE_PIG_10		=  0 + 9;	// 子ブタ10
    public const int    NO_PARENT               = 10;   	// ブヒー
    public const int    NO_CHICK                = 11;       // ピーちゃん
    public const int    NO_DUCK                 = 17;      // ガーちゃん
    public const int    NO_PENGUIN              = 23;      // ペンギン
    public const int    NO_RABBIT               = 30;       // うさぎ
    public const int    NO_BAMBI                = 34;       // バンビ
    public const int    NO_FLOWER               = 37;      // 花
    public const int    NO_ITEM                 = 67;      // アイテム
    public const int    NO_FOOD                 = 68;      // 餌
    public const int    NO_BUTTERFLY            = 69;      // 蝶
    public const int    NO_FINGER               = 70;      // 指示
    public const int    NO_TREE                 = 71;      // 木
    public const int    NO_PRESENT              = 72;      // プレゼント
    public const int    NO_STATUS               = 74;
    public const int    NO_MAX                  = 84;   	// MAX
	public int no = NO_IGNORE;
	[HideInInspector]
	public int DATA_ID;	// data.xlsx内での、キャラクタ行指定
	[HideInInspector]
	public int DIR_LV = 2;		// 方向レベル。ぶた3。 ウサギ5
	/// <summary>
	/// The defaults below hold only until SetDataID overwrites them; the short overload writes -1
	/// into the UP, DW and SITTING slots.
	/// </summary>
	[HideInInspector]
	public int STUP_UP = 6;		// 立ち位置（起き上がる瞬間）
	[HideInInspector]
	public int STUP_FR;			// 立ち位置（起き上がる）
	[HideInInspector]
    public int STUP_DW = 5;		// 立ち位置（下を向く）
	[HideInInspector]
    public int WALK_UP = 7;		// 歩く位置（ブヒー・ウサギ歩く）
	[HideInInspector]
	public int WALK_FR = 3;		// 歩く位置（歩いて前を向いてる）
	[HideInInspector]
	public int WALK_DW = 5;		// 歩く位置（下を向く）
	[HideInInspector]
	public int RUN_UP = 9;		// 走る位置（ブヒー・ウサギ走ってる）
	[HideInInspector]
	public int RUN_FR = 8;		// 走る位置（走って前を向いてる）
	[HideInInspector]
	public int SITTING_FR = 10;	// 座る位置（正面）
	[HideInInspector]
	public int SITTING_UP = 11; // 座る位置（後ろ向き）
	[HideInInspector]
	public int SLEEP_ST = 12;	// 寝てる位置
	[HideInInspector]
	public int FOOD = 14;		// 餌位置
	
	protected Utils.sMigration _force_migration = new Utils.sMigration(eDIR.IGNORE, eSIDE.LEFT);

    public eDIR  _direction; 	// 方向
    public eDIR _prev_direction;	// 前回の方向
    public eSTATE _state; 		// 基本動作
    public eSTATE _prev_state;   // 一つ前の状態
    public eSTATE _reserved_state;	// 予約状態
    public eSTAY _stay_state; // 立って待機
    public eSIDE _side; 		// 視線の先（左か右か）
    public eSIDE _prev_side; 	// 一つ前の視線

    public bool _from_back;
    public bool _from_front;
    public bool _parent_collision;
    public bool _core_collision;
    /// <summary>
    /// Holds eCOLLISION values, which are single-digit flags per foot.
    /// </summary>
    public eCOLLISION _collision_pos;
    public Vector2 _default_pos;
    public Vector3 _default_scale;
    public float HOLE_SIZE;
    protected EffectCharacter _effect_cr;
    public Collider2D _collider_obstacle;		// 障害物(ブヒー山)
    public Collider2D _hindrance_obstacle;		// 障害物(積み木)


	/// <summary>
	/// Subclasses override these four to report a jump, grab, get-on or rolling mode; the base
	/// object is never in any of them. ChkInstructCollision reads IsMasterGeton and IsMasterGrab to
	/// decide whether button hits count.
	/// </summary>
	public virtual bool IsMasterJump() {
		return false;
	}
	public virtual bool IsMasterGrab() {
		return false;
	}
	public virtual bool IsMasterGeton() {
		return false;
	}
	public virtual bool IsMasterRolling() {
		return false;
	}

	/// <summary>
	/// IGNORE is never master and DOWNWARD always is; any other direction is looked up by character
	/// row, direction level and the direction's table id.
	/// </summary>
	public virtual bool IsMasterTurn(eDIR dir) {
		if(dir == eDIR.IGNORE) return false;
		if(dir == eDIR.DOWNWARD) return true;	// 下はマスター扱い（回転予備動作を起こさない）

		return d.IsMaster(DATA_ID, DIR_LV, d.DirToID(dir));
	}

	// 手前側のZ
	public virtual float FrontZ() {
		// Subclasses supply the depths; the base object reports 0 for both sides.
		return 0f;
	}
	// 奥側のZ
	public virtual float BackZ() {
		return 0f;
	}

	/// <summary>
	/// Stores the table row and every animation-row index in one call; subclasses call it during
	/// setup, before the direction checks read DATA_ID and DIR_LV.
	/// </summary>
	protected void SetDataID(int data_id, int dir_lv, int stup_up, int stup_fr, int stup_dw, int walk_up, int walk_fr, int walk_dw, int run_up, int run_fr, int sitting_fr, int sitting_up, int sleep_st, int food) {
		DATA_ID = data_id;
		DIR_LV = dir_lv;
		STUP_UP = stup_up;
		STUP_FR = stup_fr;
		STUP_DW = stup_dw;
		WALK_UP = walk_up;
		WALK_FR = walk_fr;
		WALK_DW = walk_dw;
		RUN_UP = run_up;
		RUN_FR = run_fr;
		SITTING_FR = sitting_fr;
		SITTING_UP = sitting_up;
		SLEEP_ST = sleep_st;
		FOOD = food;
	}

	/// <summary>
	/// For species with one pose row per action: stup, walk and run fill only the FR slots, and
	/// STUP_UP, STUP_DW, WALK_UP, WALK_DW, RUN_UP, SITTING_FR and SITTING_UP are set to -1.
	/// </summary>
	protected void SetDataID(int data_id, int dir_lv, int stup, int walk, int run, int sleep, int food) {
		SetDataID(data_id, dir_lv, -1, stup, -1, -1, walk, -1, -1, run, -1, -1, sleep, food);
	}

	// LITTLE_PIGチェック
	public bool IsLittlePig() {
		// Any no below 10 counts, so negative numbers pass too.
		if(no < NO_PARENT) {
			return true;
		}
		return false;
	}

	// PIGチェック
	public bool IsPig() {
		// Little pigs plus the parent, i.e. every no up to 10.
		if(no < NO_CHICK) {
			return true;
		}
		return false;
	}

	// ベビー系
	public bool IsBabies() {
		// Both tests are strict, so the first number of each range is excluded: 12 to 16 and 18 to
		// 22 are babies, while 11 and 17 themselves are not.
		if(no > NO_CHICK && no < NO_DUCK) {
			return true;
		}
		if(no > NO_DUCK && no < NO_PENGUIN) {			
			return true;			
		}
		return false;
	}

	// ピーチェック
	public bool IsChick() {
		if(no >= NO_CHICK && no < NO_DUCK) {
			return true;
		}
		return false;
	}

	// ガーチェック
	public bool IsDuck() {
		if(no >= NO_DUCK && no < NO_PENGUIN) {
			return true;
		}
		return false;
	}

	// ピー・ガー判定
	public bool IsChickOrDuck() {
		if(IsChick() || IsDuck()) {
			return true;
		}
		return false;
	}

    // ペンギン
    public bool IsPenguin()
    {
        if(no >= NO_PENGUIN && no < NO_RABBIT) {
            return true;
        }
        return false;
    }


    // うさぎチェック
    public bool IsRabbit() {
		if(no >= NO_RABBIT && no < NO_BAMBI) {
			return true;
		}
		return false;
	}

    // バンビ
    public bool IsBambi() {
		if(no >= NO_BAMBI && no < NO_FLOWER) {
			return true;
		}
		return false;
	}

	// 花
	public bool IsFlower() {
		if(no >= NO_FLOWER && no < NO_ITEM ) {
			return true;
		}
		return false;
	}

	// ボタン系チェック
	public bool IsButton() {
		// Everything from 74 upward, including NO_MAX and NO_IGNORE.
		if(no >= NO_STATUS) {
			return true;
		}
		return false;
	}

	// ピー・ガーの別種チェック
	public bool IsDiffChickAndDuck(ExObject other) {
		// True when the two belong to different species among chick, duck and rabbit, in either
		// order: a duck (18) against a chick (12) returns true at the first block. The same
		// species, or any other species, gives false.
		if(IsDuck()) {
			if(other.IsChick()) {
				return true;
			}
		} else if(IsChick()) {
			if(other.IsDuck()) {
				return true;
			}
		}
		if(IsRabbit()) {
			if( other.IsChickOrDuck() ) {
				return true;
			}
		} else if (IsChickOrDuck()) {
			if( other.IsRabbit() ) {
				return true;
			}
		}
		if(IsRabbit()) {
			if(other.IsChick()) {
				return true;
			}
		} else if(IsChick()) {
			if(other.IsRabbit()) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Each foot has its own hex digit, so feet can be OR-ed into one value, such as 0x0011 for
	/// both forefeet.
	/// </summary>
	public enum eCOLLISION {
		NONE		   = 0,
		FOREFOOT_L	   = 0x0001,	// 左前足
		FOREFOOT_R	   = 0x0010,	// 右前足
		BACKFOOT_L	   = 0x0100,	// 左後ろ足
		BACKFOOT_R	   = 0x1000,	// 右後ろ足
	}

	// デバック用
	public int _debug_exobj_log_no = -1;
	void _log_(string str) {
		// Logs only for the object whose no matches; the default of -1 matches no object unless
		// its no is also -1.
		if( _debug_exobj_log_no == no) {
			Log2(str);
		}
	}

	// 障害物検知
	protected bool ChkInstructCollision(Vector3 start_pos, float dis, float angle, Color ray_color, int layer_mask) {
		bool collider = false;
		Vector2 target_local_pos;
		Vector2 target_world_pos;
		Vector2 direction;
		_log_( start_pos +	" " + dis + " " + angle);
		// The direction comes from a point 100 units away at angle from the local form of
		// start_pos, converted back to world space; only the resulting angle matters, and dis
		// alone sets the ray length.
		target_local_pos = Utils.GetPosFromDistanceAndAngle(Utils.InverseToLocalPosition(start_pos), 100, angle);
		target_world_pos = (Vector2)Utils.InverseToWorldPosition(target_local_pos);
		direction = target_world_pos - (Vector2)start_pos;
		// Cleared first so a hindrance from an earlier call does not linger when nothing valid is
		// hit; _collider_obstacle is not cleared here.
		_hindrance_obstacle = null;
		RaycastHit2D[] hit = Physics2D.RaycastAll((Vector2)start_pos, direction.normalized, dis, layer_mask);			
		float hit_distance = float.MaxValue;
		if( hit != null && hit.Length > 0 ) {
			for(int i = 0;i < hit.Length;i++) {
				ExObject ex = hit[i].collider.GetComponent<ExObject>();
				_log_( ex +	" " + ((ex != null) ? ""+ex.IsButton() : "null") + " " + IsMasterGeton() + " " + IsMasterGrab() );
				// Buttons are skipped only while getting on or grabbing. A skipped hit still makes
				// the method return true, because collider is set whenever the ray hits anything
				// at all.
				if(ex != null && ex.IsButton()) {
					if( IsMasterGeton() || IsMasterGrab() ) {
						continue; // 背中に乗る時はタグ選択ボタンを除く
					}
				}
				// Keeps the nearest valid hit: with hits at 0.4 and 0.2, both fields end on the
				// collider at 0.2.
				if(hit_distance > hit[i].distance) {
					hit_distance = hit[i].distance;
					_collider_obstacle = hit[i].collider.GetComponent<Collider2D>();
					_hindrance_obstacle = _collider_obstacle;
					_log_(" hit.Length=" + hit.Length + " - " + hit[i].collider.gameObject.name + " (hit_distance=" + hit_distance + ")");
				}
			}
			collider = true;
		}

		// A nearest hit at distance above zero clears _collider_obstacle again, so it stays set
		// only for a hit at distance 0, as Physics2D reports for a ray starting inside a collider.
		// _hindrance_obstacle keeps the nearest hit either way. If every hit was a skipped button,
		// neither branch ran and _collider_obstacle keeps its earlier value.
		if( hit_distance != float.MaxValue && hit_distance > 0) {
			_log_("_collider_obstacle set null");
			_collider_obstacle = null;
		}
		return collider;
	}

	protected bool ChkCollisionParent(Vector3 start_pos, float dis, float angle, Color ray_color) {
		// Limits the ray to the single PARENT_CORE layer bit.
		return ChkInstructCollision(start_pos, dis, angle, ray_color, 1 << LayerMask.NameToLayer("PARENT_CORE"));
	}

	// MASTERでぐるっと一周するときの最後のturn
	public Utils.sMigration TurnDueToMaster(eDIR dir, eSIDE side, eDIR prev) {
		// Takes the next migration toward the opposite side from (dir, side). If that step is
		// DOWNWARD or a master direction, dir comes back IGNORE, meaning no extra turn. Otherwise
		// the result points back at prev with the original side.
		Utils.sMigration turn_data = new Utils.sMigration(dir, side);

		// 反対側の向きに動くのが前提の回避なので、反対側の向きを取得して退避
		Utils.sMigration force_turn_data = Utils.GetNextSideMigration(turn_data, side == eSIDE.LEFT ? eSIDE.RIGHT : eSIDE.LEFT);
		if(force_turn_data.dir == eDIR.DOWNWARD || d.IsMaster(DATA_ID, DIR_LV, d.DirToID(force_turn_data.dir))) {
			// MASTERの場合もTURN抜けは無しってことで
			force_turn_data.dir = eDIR.IGNORE;
			return force_turn_data;
		}

		force_turn_data.dir = prev;
		// 前回が垂直上向きだった場合は視線方向を気にしないといけない
		force_turn_data.side = side;

		return force_turn_data;
	}

	// 入る
	public virtual void Admission(Hole hole, bool quickly) {}
	// 出る
	public virtual void Exit(Hole hole) {}
	// 入られる
	public virtual void FixAdmission() {}
	// 出される
	public virtual void FixExit() {}

	/// <summary>
	/// Both message arrays hold four entries in matching order, so one index picks the good or bad
	/// line for the same slot.
	/// </summary>
	protected static string[] EATING_STR_GOOD = new string[] {
		"Yummy!\n", "おいしい!\n"
		, "Yummy!\n", "Yummy!\n"
	};

	protected static string[] EATING_STR_BAD = new string[] {
		"Not bad..!\n", "うん...!\n"
		, "Not bad..!\n", "Not bad..!\n"
	};

	// 特上
	public Data.eFOOD_TYPE _expect_food = Data.eFOOD_TYPE.NONE;
	// 餌が現れた通知
	public virtual void AppearFood(Data.eFOOD_TYPE current_food, Vector2 pos) {
		// The base only logs; creatures that react to food override this and ExitFood.
		Log(current_food +" "+ pos +" "+_expect_food);
	}

	// 餌がいなくなった通知
	public virtual void ExitFood() {
		Log(_expect_food);
	}

	public void Master() {
		// Each call instantiates a fresh EffectCharacter and overwrites the earlier reference.
		_effect_cr = Instantiate(Resources.Load<EffectCharacter>("prefab/EffectCharacter"));
		// The scale is 0.3 for the butterfly and rabbits, 0.5 for little pigs, exactly NO_CHICK or
		// NO_DUCK, bambi and penguins, 0.2 for other chicks and ducks, and 1 for the rest. For
		// example, no 12 is not exactly NO_CHICK, so it reaches the chick test and gets 0.2.
		float coef = 1;
		if(no == NO_BUTTERFLY || IsRabbit() ) {
			coef = 0.3f;
		} else if( IsLittlePig() || no == NO_CHICK || no == NO_DUCK || IsBambi() || IsPenguin()) {
			coef = 0.5f;
		} else if( IsChick() || IsDuck()) {
			coef = 0.2f;
		}
		_effect_cr.EmitShieldsWithDrops(transform, coef, 3.0f);

	}
}
