/*
 * Drives the parent pig tick by tick. On its first tick, FixedUpdate builds the sprites and
 * chooses a starting behaviour. After that, each tick dispatches on _state to OnStay, OnWalk,
 * OnTurn, OnRun, OnSleep, OnFeed or OnHiber; each of these waits for the current sprite animation
 * to end before it starts another or asks SetNextBehavior, which draws on GetNextState. Every
 * animation setter drives the four layered sprites (_sprite, _upper_sprite, _shadow,
 * _upper_shadow) with the same arguments so they stay frame-aligned, and most of them then
 * reposition the left and right colliders. Feeding runs its own eFEED sub-machine that shows the
 * boobs object, lowers d.milk while _boobs._pigs_count equals the little pig count, and cycles
 * through trouble animations once milk reaches 0. AddColliderList and RemoveColliderList fill the
 * side lists that IsPossibleToTurn reads, while the later members handle food, per-tab fixed
 * positions, hibernation and the opening restart sequence.
 */
using System;
using System.Collections;
using UnityEngine;

public class ParentPig : Pig {
	/// <summary>
	/// Found in Init under collider/core. Its BoxCollider2D size is saved for
	/// SetColliderEndHibernation, and the four obstacle transforms are looked up as its children.
	/// </summary>
	public Collider2D _core_collider = null;
	/// <summary>
	/// Found in Init under collider/flat. Its box is zeroed by SetColliderHibernation and restored
	/// from _default_flat_collider_size.
	/// </summary>
	public Collider2D _flat_collider = null;

	// 当たり判定オブジェクト.
	public GameObject _L_collider = null;					//! 左当たり判定オブジェクト.
	/// <summary>
	/// Both side boxes are shrunk to zero while hibernating and resized from the saved defaults
	/// when the pig stands up again.
	/// </summary>
	public GameObject _R_collider = null;					//! 右当たり判定オブジェクト.

	/// <summary>
	/// The four foot boxes are replaced in InitSpriteStudio by the components on whatever
	/// Utils.SetParent returns for the matching foot part of _parts.
	/// </summary>
	public BoxCollider2D	_collider_forefoot_L = null;	//! 左前足の当たり判定オブジェクト.
	public BoxCollider2D	_collider_forefoot_R = null;	//! 右前足の当たり判定オブジェクト.
	public BoxCollider2D	_collider_backfoot_L = null;	//! 左後ろ足の当たり判定オブジェクト.
	public BoxCollider2D	_collider_backfoot_R = null;	//! 右後ろ足の当たり判定オブジェクト.
	/// <summary>
	/// All four default sizes are read in Init, before any hibernation call can zero the boxes, so
	/// they hold the authored sizes that SetColliderEndHibernation puts back.
	/// </summary>
	private Vector2			_default_core_collider_size;
	private Vector2			_default_flat_collider_size;
	private Vector2			_default_L_collider_size;
	private Vector2			_default_R_collider_size;
	// 左右の当たり判定リスト.
	public ArrayList	_L_collider_list = new ArrayList();			//! 左当たり判定リスト.
	/// <summary>
	/// Holds LittlePig references per side. AddColliderList skips duplicates, and IsPossibleToTurn
	/// treats any non-empty list as a pig blocking a turn toward that side.
	/// </summary>
	public ArrayList	_R_collider_list = new ArrayList();			//! 右当たり判定リスト.

	/// <summary>
	/// Besides bounding the sleep length drawn in StartSleep, these values are reused as plain
	/// numbers: the stomach threshold in FixedUpdate, the random ranges in OperSleepiness and
	/// FeelingHungry, and a margin in IsFitScreen. Changing one changes all of those uses.
	/// </summary>
	public const int		_gSLEEP_TIME_MIN	= 60;
	public const int		_gSLEEP_TIME_MAX	= 80;

	// 仔ブタのリスト.
	public ArrayList	_little_pig = new ArrayList();				//! 仔ブタのリスト
	/// <summary>
	/// Taken from the child named boobs in Init. OnSleep, OnFeed and OpeningFeed toggle its
	/// visibility, and OnFeed reads its _pigs_count.
	/// </summary>
	public Boobs		_boobs = null;								//! おっぱいオブジェクト.

	/// <summary>
	/// NONE outside feeding. OnFeed advances it, and a value other than NONE makes SetSleepCollider
	/// choose the tight layout.
	/// </summary>
	public   eFEED		_feed_state			= eFEED.NONE;			//! おっぱい状態.
	public   bool		_lonely				= false;				//! さみしがり.

	/// <summary>
	/// Four transforms found as core/obstacle_1 to obstacle_4. The PigCollider.SetObstacle* calls
	/// lay them out per state and direction.
	/// </summary>
	private Transform[] _obstacle_collider = new Transform[4];		//! 進路障害物用当たり判定.

	/// <summary>
	/// The trouble values carry the 0x1000 bit, which Tag tests through the 0xF000 mask. For
	/// example, TROUBLE_FEEDING is 0x1008, and 0x1008 &amp; 0xF000 is 0x1000, so it matches
	/// TAG_TROUBLE, while FEEDING (2) masks to 0. MAX equals 5 and counts only the plain values.
	/// </summary>
	public enum eFEED : int {
		TAG_TROUBLE				= 0x1000,
		NONE					= 0,
		START					= 1,
		FEEDING					= 2,
		PRE_FINISH				= 3,
		FINISH					= 4,
		TROUBLE_START			= (TAG_TROUBLE | 1),
		TROUBLE					= (TAG_TROUBLE | 2),
		TROUBLE_END				= (TAG_TROUBLE | 4),
		TROUBLE_FEEDING			= (TAG_TROUBLE | 8),
		MAX						= 5,
	};

	/// <summary>
	/// Set up in Init with the little pig list. FixedUpdate, StartSitting and StartSleep change its
	/// priority and target, and OnStay and OnSleep call Callover through it.
	/// </summary>
	private GenericTarget	_generic_target = null;
	public Food				_food = null;
	/// <summary>
	/// Tick counter for FixedUpdate: it is tested for 5 before being incremented and is reset to 0
	/// when it fires, so _play_area.SetPlayArea reruns on every fifth tick.
	/// </summary>
	private int				_set_playarea_count	= 0;

	/// <summary>
	/// Five butterflies found by name in Init. IsButterflyOnBack only reads their _state.
	/// </summary>
	private Butterfly[]		_butterfly = new Butterfly[5];

	//-------------------------------------
	// 系統.
	//-------------------------------------
	public enum eRESTART_STATE : int {
		NONE = -1,
		START,
		END,
	};
	/// <summary>
	/// NONE when idle. OpeningRestart sets START. RestartLoop moves it to END once the sprites
	/// reappear, and back to NONE after the final wait.
	/// </summary>
	private eRESTART_STATE	_restart_state = eRESTART_STATE.NONE;
	/// <summary>
	/// When set, OnRun logs every step of its arrival and overrun logic.
	/// </summary>
	public bool				_run_log = false;
	/// <summary>
	/// IsPossibleToTurn increments this on each refusal and forces a turn once it passes 2.
	/// StartTurn resets it.
	/// </summary>
	private int				_turn_wait_count = 0;						//! ターン出来るまでのwait.
	/// <summary>
	/// Shared by OnSleep and OnFeed so that the boobs are shown once (at frame 9 or later going
	/// down) and hidden once (at frame 9 or earlier when rising).
	/// </summary>
	private bool			_OnSleep_enable_boobs = false;				//! 親離れ出来るか.
	/// <summary>
	/// InitDirection sets STAY here when its first check passes, and GetNextState returns that once
	/// before clearing it to NONE.
	/// </summary>
	private eSTATE			_first_state;

	//-------------------------------------
	// ステータス画面用.
	//-------------------------------------
	public	bool			_start_sleep = false;		//! スリープに入った.
	/// <summary>
	/// StartSleep and StartFeed fill both positions, and _sleeping_on_status_tab moves toward one
	/// or the other depending on the tab.
	/// </summary>
	private Vector2			_sleeping_pos;				//! 親豚が眠ったときの実際の座標.
	private Vector2			_status_sleep_target;		//! ステータスタブで表示されるときの座標.

	//-------------------------------------
	// デバッグ関係.
	//-------------------------------------
	public  int _debug_force_target_no = -1;

	/// <summary>
	/// Caches the sounds, components, colliders and scene objects by path and registers this pig on
	/// _pm. The side and core collider sizes must be read here, before any hibernation call zeroes
	/// them. Missing little pigs are skipped, but the generic target, food and all five butterflies
	/// must exist, because their components are fetched without checks.
	/// </summary>
	override protected void Init() {
		no = 10;

		SetDataID(0, 2, 6, 0, 4, 7, 3, 5, 9, 8, 10, 11, 12, 14);

		// 音源のクリップを生成する.
		_bgm		= GameObject.Find("BGM").GetComponent<Bgm>();
		_clip_oink	= (AudioClip)Resources.Load("se/parent_oink");
		_clip_walk	= (AudioClip)Resources.Load("se/walk");
		_clip_run	= (AudioClip)Resources.Load("se/parent_run");
		// Plays the oink right after the clips load, so the parent is heard as soon as it is
		// initialised.
		PlayOink(0, 1, 1);

		// 感情.
		_feelings	= GetComponent<Feelings>();

		// PigAreaLimitに登録する.
		_pm._parent_pig	= this;

		// おっぱい.
		_boobs = transform.Find("boobs").GetComponent<Boobs>();

		//-----------------------------------------
		// 親豚の前、背中の当たり判定.
		//-----------------------------------------
		_collider = transform.Find("collider").gameObject;						//! 親豚の当たり判定オブジェクト.
		_core_collider = _collider.transform.Find("core").GetComponent<Collider2D>();
		_default_core_collider_size = _core_collider.GetComponent<BoxCollider2D>().size;
		_flat_collider = _collider.transform.Find("flat").GetComponent<Collider2D>();
		_default_flat_collider_size = _flat_collider.GetComponent<BoxCollider2D>().size;

		//-----------------------------------------
		// 親豚の左右の当たり判定.
		//-----------------------------------------
		_L_collider = transform.Find("collider_L").gameObject;
		_default_L_collider_size = _L_collider.GetComponent<BoxCollider2D>().size;
		_R_collider = transform.Find("collider_R").gameObject;
		_default_R_collider_size = _R_collider.GetComponent<BoxCollider2D>().size;

		//-----------------------------------------
		// 進路障害物用当たり判定.
		//-----------------------------------------
		for (int i = 0; i < _obstacle_collider.Length; i++) {
			// The children are named obstacle_1 to obstacle_4, so the index is shifted by one.
			_obstacle_collider[i] = _core_collider.transform.Find("obstacle_" + (i + 1));
		}

		//-----------------------------------------
		// 仔豚オブジェクトのリスト.
		//-----------------------------------------
		int	i_max = 10;
		// Tries LittlePig_1 to LittlePig_10 and adds only those found, so _little_pig can hold
		// fewer than ten entries.
		for (int i = 0; i < i_max; i++) {
			GameObject	obj = GameObject.Find("Character/Camera/View/LittlePig_" + (i + 1));
			if (obj != null) {
				_little_pig.Add(obj.GetComponent<LittlePig>());
			}
		}

		//-----------------------------------------
		// 仔豚の目標位置.
		//-----------------------------------------
		GameObject obj_generic_target = GameObject.Find("Character/Camera/View/GenericTarget");
		_generic_target = obj_generic_target.GetComponent<GenericTarget>();
		// Passes the same _little_pig list. If the list is empty, FixedUpdate refills it and
		// resyncs the target with SetList.
		_generic_target.Init(LayerMask.NameToLayer("TARGET"), 25, _little_pig, 10, 3);

		//-----------------------------------------
		// ごはん.
		//-----------------------------------------
		GameObject food_obj = GameObject.Find("Character/Camera/View/Food");
		_food = food_obj.GetComponent<Food>();

		//-----------------------------------------
		// 蝶.
		//-----------------------------------------
		for (int i = 0; i < _butterfly.Length; i++) {
			GameObject butterfly_obj = GameObject.Find("Character/Camera/View/Butterfly_" + (i + 1));
			// There is no null check here, so every Butterfly_1 to Butterfly_5 object must be
			// present in the scene.
			_butterfly[i] = butterfly_obj.GetComponent<Butterfly>();
		}
	}

	/// <summary>
	/// Puts the shadow parts back to their startup hide flags. InitSpriteStudio, RestartLoop and
	/// StartHibernation call it to undo the forced hiding of shadow_L done by OpeningRestart.
	/// </summary>
	protected void SetShadowHideSetForceDefault() {
		_shadow.HideSetForce(_upper_shadow.IDGetParts("shadow_L"), false, true);
		_upper_shadow.HideSetForce(_upper_shadow.IDGetParts("shadow_L"), false, true);
		_upper_shadow.HideSetForce(_upper_shadow.IDGetParts("shadow_L"), true, false);
		_upper_shadow.HideSetForce(_upper_shadow.IDGetParts("shadow_M"), true, false);
		_upper_shadow.HideSetForce(_upper_shadow.IDGetParts("shadow_S"), true, false);
	}

	//==============================================
	// スプライトスタジオ.
	//==============================================
	override protected void InitSpriteStudio() {
		// FixedUpdate calls this on the first tick, while _sprite is still null, so every later
		// member that touches the sprites relies on it having run.
		_sprite			= Utils.GetChildSpriteStudioRoot(gameObject, "lower/parent");
		_upper_sprite	= Utils.GetChildSpriteStudioRoot(gameObject, "upper/parent");
		_shadow			= Utils.GetChildSpriteStudioRoot(gameObject, "shadow/shadow_parent");
		_upper_shadow	= Utils.GetChildSpriteStudioRoot(gameObject, "upper/shadow/shadow_parent");
		SetShadowHideSetForceDefault();

		// 地面用影のカラーブレンドアトリビュート取得.
		_cb_upper_shadow = _upper_shadow.DataGetColorBlendOverwrite();
		// The same brown shadow colour is mixed into the ground shadow here and reapplied by
		// OpInitParent. The background shadow gets it with the NON operation.
		Color	sha_c = Utils.Color(121, 73, 45, 0.7f);
		_cb_upper_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.MIX, ref sha_c);

		//-----------
		// 背景影.
		//-----------
		// 背景影のカラーブレンドアトリビュート取得.
		_cb_shadow = _shadow.DataGetColorBlendOverwrite();
		_cb_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.NON, ref sha_c);

		//-----------
		// 体.
		//-----------
		_cb_body = _sprite.DataGetColorBlendOverwrite();
		Color	body_c = Color.white;
		_cb_body.SetOverall(Library_SpriteStudio.KindColorOperation.NON, ref body_c);

		// 体、部位当たり判定取得.
		_parts = GetSpriteStudioParts(gameObject.name + "/lower/parent");
		_upper_parts = GetSpriteStudioParts(gameObject.name + "/upper/parent");
		SetPartsHideDefault();

		//-----------
		// 親豚、脚の当たり判定取得.
		//-----------
		GameObject	obj;
		obj = GameObject.Find("collider_forefoot_L").gameObject;
		// Each foot collider is attached through Utils.SetParent to the matching foot part from
		// _parts, which is why this has to follow GetSpriteStudioParts.
		_collider_forefoot_L = Utils.SetParent(_parts[(int)ePARTS.FOREFOOT_L], "collider_forefoot_L").GetComponent<BoxCollider2D>();
		_collider_forefoot_R = Utils.SetParent(_parts[(int)ePARTS.FOREFOOT_R], "collider_forefoot_R").GetComponent<BoxCollider2D>();
		_collider_backfoot_L = Utils.SetParent(_parts[(int)ePARTS.BACKFOOT_L], "collider_backfoot_L").GetComponent<BoxCollider2D>();
		_collider_backfoot_R = Utils.SetParent(_parts[(int)ePARTS.BACKFOOT_R], "collider_backfoot_R").GetComponent<BoxCollider2D>();

		// デバッグ.
		_debug = false;

		// Because _debug is cleared just above, this setup block runs on every call.
		if (!_debug) {
			// 待機アニメーション.
			CreateStayFacePattern();
			// 歩くアニメーション.
			CreateWalkFacePattern();
			// はしるアニメーション.
			CreateRunFacePattern();
			// 座るアニメーション.
			CreateSittingFacePattern();
			_is_first_sitting = false;

			//-----------------------------------------
			// 初期状態.
			//-----------------------------------------
			InitDirection();
			// SetStayNextFaceDir can return MAX, meaning no direction was chosen, so the pig falls
			// back to FRONT.
			_face_dir	= SetStayNextFaceDir(PigAnimation.eFACE_DIR.FRONT);
			if (_face_dir == PigAnimation.eFACE_DIR.MAX) {
				_face_dir = PigAnimation.eFACE_DIR.FRONT;
			}

			//-----------------------------------------
			// 座標.
			//-----------------------------------------
			transform.localPosition = _gCENTER_POS[(int)_direction, (int)_side];

			//-----------------------------------------
			// 向き.
			//-----------------------------------------
			Utils.TurnTo(_side, transform);
			// Records the starting direction and side so that the first turn animation and turn
			// collider interpolate from here.
			_prev_direction	= _direction;
			_prev_side		= _side;
			_angle			= Utils.GetStandardAngle(_direction, _side);

			//-----------------------------------------
			// 方向.
			//-----------------------------------------
			_state			= eSTATE.STAY;
			_prev_state		= _state;
			_sub_state		= eSUB_STATE.EXCITING;
			_walk_speed		= SetWalkSpeed();

			// Lifts the start position: UPWARD and DOWNWARD add 30 to y, the other non-horizontal
			// directions add 20, and HORIZONTAL keeps the table value. For example, a table y of
			// 56 becomes 86 or 76.
			if (_direction == eDIR.UPWARD || _direction == eDIR.DOWNWARD) {
				transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y + 30);
			} else if (_direction != eDIR.HORIZONTAL) {
				transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y + 20);
			}

			// エフェクトをだすパーツ.
			_feelings.Init(_parts[(int)ePARTS.FACE], _parts[(int)ePARTS.HIP]);

			// プレイエリア初期化.
			_play_area.Init(this);
			_play_area.SetPlayArea();

			// When the first condition holds and the second does not, a sleepiness of exactly 10
			// triggers StartSleepy and a save. Otherwise, any milk value other than 100 makes the
			// parent pick an expected food at once.
			if (d.IsMaster(DATA_ID, 12, 0) && !d.IsMaster(1, 16, 0)) {
				if (d.sleepiness == 10) {
					d.StartSleepy();
					d.Save();
				}
			} else {
				if (d.milk != 100) {
					SetExpectFood();
				}
			}
		}
	}

	/// <summary>
	/// Picks the start pose. The random path depends on eDIR having its first seven values in the
	/// order used by the tables.
	/// </summary>
	void InitDirection() {
		if (d.IsMaster(DATA_ID, WALK_FR, 0)) {
			_direction	= (eDIR)UnityEngine.Random.Range(0, 7);
			if (_direction == eDIR.UPWARD || _direction == eDIR.DIAGONAL_UPWARD) {
				// An upward pick is rerolled on 0 to 7: 1 gives DOWNWARD, 0, 2 and 3 give
				// HORIZONTAL_UPWARD, 4 to 6 give HORIZONTAL, and 7 keeps the upward direction, so
				// upward starts survive one time in eight.
				int rand = UnityEngine.Random.Range(0, 8);
				if (rand == 1) {
					_direction = eDIR.DOWNWARD;
				} else if (rand <= 3) {
					_direction = eDIR.HORIZONTAL_UPWARD;
				} else if (rand <= 6) {
					_direction = eDIR.HORIZONTAL;
				}
			}

			_first_state= eSTATE.STAY;
			// This value is always overwritten below: UPWARD and DOWNWARD force LEFT, and every
			// other direction flips a coin.
			_side		= (eSIDE)UnityEngine.Random.Range(0, 2);
			if (_direction == eDIR.UPWARD || _direction == eDIR.DOWNWARD) {
				_side		= eSIDE.LEFT;
			} else {
				_side		= UnityEngine.Random.Range(0, 2) == 0 ? eSIDE.RIGHT : eSIDE.LEFT;
			}
		} else {
			_direction	= eDIR.DOWNWARD;
			_side		= eSIDE.LEFT;
		}
	}

	/// <summary>
	/// The first tick only initialises the sprites, chooses hibernation or a first behaviour
	/// (unless the opening is running) and returns. Later ticks run the opening fade and restart
	/// loops, dispatch on _state, then update the mood, sleepiness, hunger and play area.
	/// </summary>
	void FixedUpdate() {
		if (_sprite == null) {
			// スプライトの初期化も兼ねる.
			InitSpriteStudio();

			// 最初のふるまいを選択.
			if (d.IsHibernation()) {
				StartHibernation();
			} else {
				if (d.opening == Data.eOPENING.OFF) {
					SetNextBehavior();
				}
			}

			// Returning here means the first tick never moves the pig, so _prev_position and the
			// state handlers start on the second tick.
			_init = true;
			return;
		}
		// The disappear fade and the restart sequence only run while the opening is active.
		if (d.opening != Data.eOPENING.OFF) {
			DisappearLoop();
			// 生き返る.
			RestartLoop();
		}

		// Debug.
		_force_target.Owner(this);
		_force_target.debug_no	= _debug_force_target_no;

		//-----------------------------------------
		// 座標退避
		//-----------------------------------------
		_prev_position = transform.localPosition;

		//-----------------------------------------
		// 動作
		//-----------------------------------------
		if (_state == eSTATE.STAY) {
			OnStay();
		}
		else if (_state == eSTATE.WALK) {
			OnWalk();
		}
		else if (_state == eSTATE.TURN) {
			OnTurn();
		}
		else if (_state == eSTATE.RUN) {
			OnRun();
		}
		else if (_state == eSTATE.SLEEP) {
			OnSleep();
		}
		else if (_state == eSTATE.FEED) {
			OnFeed();
		}
		else if (_state == eSTATE.HIBER) {
			OnHiber();
		}

		// ハピネスメーターの値に合わせて、興奮読み差替え.
		int	stomach = d.stomach[0];
		// Any one of these conditions keeps the pig NORMAL. For example, sleepiness 7, stomach 50
		// and milk 100 give EXCITING, which is what lets GetNextState choose RUN.
		if (d.sleepiness < 5 || stomach < 30 || d.milk != 100) {
			_sub_state = eSUB_STATE.NORMAL;
		} else {
			_sub_state = eSUB_STATE.EXCITING;
		}

		// 子豚がいなくなっていると、親豚もいなくなってしまう現象の対策.
		if (_little_pig.Count == 0) {
			Utils.SetLittlePig(_little_pig);
			_generic_target.SetList(_little_pig);
			Log(gameObject.name + " RESET LittlePig<LIST> : " + _little_pig.Count);
		}

		//-----------------------------------------
		// 居眠り状態に.
		//-----------------------------------------
		OperSleepiness();

		//-----------------------------------------
		// 食事要求.
		//-----------------------------------------
		FeelingHungry();

		// With stomach at or below 10, and outside sleep or feed or a reserved feed, the parent
		// asks the little pigs to come: it sets a priority-3 target at its own position, or calls
		// Callover if a target already exists.
		if (_state != eSTATE.SLEEP && _state != eSTATE.FEED && _reserved_state != eSTATE.FEED) {
			if (stomach <= _gSLEEP_TIME_MIN) {
				if (stomach <= 10) {
					if (!_generic_target._gt_enabled) {
						_generic_target.ChgPriority(3);
						_generic_target.SetTarget(transform.localPosition, 10f, false);
					} else {
						// すでにTargetが存在.
						_generic_target.Callover();
					}
				}
			}
		}

		// Checked before the increment, so SetPlayArea runs on every fifth tick.
		if (_set_playarea_count == 5) {
			_play_area.SetPlayArea();
			_set_playarea_count = 0;
		}
		_set_playarea_count++;

		// デバッグ用.
		_debug_target			= _force_target.pos;
		// Copies the force target's position, migration and purpose into debug fields. Nothing in
		// this class reads them back.
		Utils.sMigration	m	= _force_target.GetMigration(transform.localPosition);
		_debug_migration_dir	= m.dir;
		_debug_migration_side	= m.side;
		_debug_migration_boobs	= _force_target.boobs;
		_debug_purpose			= _force_target.purpose;
	}

	/// <summary>
	/// Shows a sleepy bubble now and then, only while standing with stomach[0] at 200, not sleeping
	/// or feeding, no feeling on show and sleepiness below 3.
	/// </summary>
	private void OperSleepiness() {
		//-----------------------------------------
		// 眠い.
		//-----------------------------------------
		if (d.stomach[0] == 200) {
			if (_state != eSTATE.SLEEP && _state != eSTATE.FEED) {
				if (!_feelings._visible) {
					if (_state == eSTATE.STAY) {
						if (d.sleepiness < 5) {
							PigAnimation.eFACE_DIR	face = Utils.GetFaceCenter(_face_dir);
							if (d.sleepiness < 3) {
								if (d.sleepiness >= 1) {
									if (!_feelings._visible) {
										// Sleepiness 1 or 2 shows the bubble when Range(0, 80)
										// hits 50, about one tick in 80. Sleepiness 0 uses one in
										// 30 below.
										if (UnityEngine.Random.Range(0, _gSLEEP_TIME_MAX) == 50) {
											_feelings.FeelingsSleepy(_direction, 2, 1.5f);
										}
									}
								} else if (d.sleepiness == 0) {
									if (!_feelings._visible) {
										if (UnityEngine.Random.Range(0, 30) == 10) {
											_feelings.FeelingsSleepy(_direction, 2, 1.5f);
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// While milk is below 100 and the pig is neither sleeping nor feeding, a free feelings slot
	/// shows the hungry bubble with the expected food about once in 60 ticks.
	/// </summary>
	private void FeelingHungry() {
		//-----------------------------------------
		// のどかわいた
		//-----------------------------------------
		if (d.milk < 100) {
			if (_state != eSTATE.SLEEP && _state != eSTATE.FEED) {
				if (!_feelings._visible) {
					if (!_feelings._visible) {
						if (UnityEngine.Random.Range(0, _gSLEEP_TIME_MIN) == 50) {
							_feelings.FeelingsHungry(_direction, 2, 1.3f, _expect_food);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Unless the (0, 3, 0) check passes, the pig is first pulled toward the hibernation spot. The
	/// rest is a sub-machine on _stay_state: NORMAL loops stand animations, and SITTING_START,
	/// SITTING and SITTING_END play the sit-down, hold and stand-up animations in order.
	/// </summary>
	override protected void OnStay() {
		if (!d.IsMaster(0, 3, 0)) {
			MoveHibePos();
		}
		if (_stay_state == eSTAY.NORMAL) {
			// ごはんに近づいているとき.
			if (_force_target.purpose == Utils.ePURPOSE.FOOD) {
				// Eating happens as soon as the nose part's world position lies inside the food
				// collider. _play_count is zeroed so the next animation end picks a new behaviour.
				if (_food._collider.GetComponent<Collider2D>().OverlapPoint(PartsWorldPos(ePARTS.NOSE))) {
					EatingFood();
					_play_count = 0;
				}
			}

			if (!_sprite.AnimationCheckPlay()) {
				// With the count used up, pending adjustments are taken in a fixed order: turn,
				// then walk, then run, then sitting. Only when none is pending does
				// SetNextBehavior run.
				if (_play_count == 0) {
					if (_to_face_dir != PigAnimation.eFACE_DIR.MAX) {
						_face_dir = _to_face_dir;
					}
					if (_adjust_turn_migration.dir != eDIR.IGNORE) {
						// A blocked turn plays one more stand cycle and retries. The refusal
						// counter in IsPossibleToTurn lets the turn through after a few tries.
						if (IsPossibleToTurn(_direction, _side, _adjust_turn_migration)) {
							StartTurn(_adjust_turn_migration);
						} else {
							_play_count	= 1;
							SetStayAnimation(_direction, _face_dir);
						}
					} else if (_adjust_walk_face_dir != PigAnimation.eFACE_DIR.MAX) {
						if (_reserved_state == eSTATE.SLEEP || _reserved_state == eSTATE.FEED) {
							Log("WALK ADJUST");
						}
						_adjust_walk_face_dir = PigAnimation.eFACE_DIR.MAX;
						StartWalk();
					} else if (_adjust_run_face_dir != PigAnimation.eFACE_DIR.MAX) {
						if (_reserved_state == eSTATE.SLEEP || _reserved_state == eSTATE.FEED) {
							Log("RUN ADJUST");
						}
						_adjust_run_face_dir = PigAnimation.eFACE_DIR.MAX;
						StartRun();
					} else if (_adjust_sitting_face_dir != PigAnimation.eFACE_DIR.MAX) {
						if (_reserved_state == eSTATE.SLEEP || _reserved_state == eSTATE.FEED) {
							Log("SITTING ADJUST");
						}
						_adjust_sitting_face_dir = PigAnimation.eFACE_DIR.MAX;
						StartSitting();
					} else {
						_to_face_dir = PigAnimation.eFACE_DIR.MAX;
						SetNextBehavior();
					}
				} else {
					// While heading for food, the count is capped at 2 before counting down, so 4
					// goes to 2, then 1, then 0, and the pig never idles long near food.
					if (_force_target.purpose == Utils.ePURPOSE.FOOD) {
						// ごはんに向かってるときは方向チェンジなし.
						if (_play_count > 2) {
							_play_count	= 2;
						} else {
							_play_count--;
						}
					} else {
						_play_count--;
					}
					// A new facing is only drawn when nothing is reserved. A butterfly on the back
					// keeps the head still.
					if (_reserved_state == eSTATE.NONE) {
						if (_to_face_dir != PigAnimation.eFACE_DIR.MAX) {
							_face_dir	= _to_face_dir;
							_to_face_dir = PigAnimation.eFACE_DIR.MAX;
						} else if (IsButterflyOnBack()) {
							_to_face_dir = PigAnimation.eFACE_DIR.MAX;
						} else {
							_to_face_dir = SetStayNextFaceDir(_face_dir);
						}
					}
					if (_to_face_dir == PigAnimation.eFACE_DIR.MAX || _to_face_dir == _face_dir) {
						SetStayAnimation(_direction, _face_dir);
					} else {
						SetStayChgAnimation(_direction, _face_dir, _to_face_dir);
					}
					// A reserved sleep or feed has set _to_face_dir to DOWN. The facing is
					// committed as soon as the change animation starts, so the pig already counts
					// as facing DOWN when StartSleep or StartFeed runs again.
					if (_reserved_state != eSTATE.NONE) {
						if (_to_face_dir != PigAnimation.eFACE_DIR.MAX) {
							_face_dir	= _to_face_dir;
							_to_face_dir = PigAnimation.eFACE_DIR.MAX;
						}
					}
				}
			}
		}
		else if (_stay_state == eSTAY.SITTING_START) {
			if (!_sprite.AnimationCheckPlay()) {
				SetSittingAnimation();
				_stay_state = eSTAY.SITTING;
			}
		}
		else if (_stay_state == eSTAY.SITTING) {
			if (!_sprite.AnimationCheckPlay()) {
				// Stands up only when IsNeedStop allows it. A pig facing UP first turns to UP_L,
				// UP_R or FRONT, and the increment gives it one more sitting cycle before
				// IsNeedStop is checked again.
				if (IsNeedStop()) {
					if (_face_dir != PigAnimation.eFACE_DIR.UP) {
						SetSittingEndAnimation();
						_stay_state = eSTAY.SITTING_END;
						PigCollider.SetParnetPigSleepTo(_direction, _collider.transform);
					} else {
						// UP_L is tried first with a coin flip, then UP_R, and FRONT is the
						// fallback when neither check passes.
						_play_count++;
						PigAnimation.eFACE_DIR	next = PigAnimation.eFACE_DIR.FRONT;
						if (d.IsMaster(DATA_ID, SITTING_UP, d.FaceToID(PigAnimation.eFACE_DIR.UP_L)) && UnityEngine.Random.Range(0, 2) == 0) {
							next = PigAnimation.eFACE_DIR.UP_L;
						} else if (d.IsMaster(DATA_ID, SITTING_UP, d.FaceToID(PigAnimation.eFACE_DIR.UP_R))) {
							next = PigAnimation.eFACE_DIR.UP_R;
						}
						SetSittingChgAnimation(_face_dir, next);
						_face_dir = next;
					}
				} else {
					PigAnimation.eFACE_DIR	next = SetSittingNextFaceDir(_face_dir);
					if (next == _face_dir) {
						SetSittingAnimation();
					} else {
						SetSittingChgAnimation(_face_dir, next);
						_face_dir = next;
					}
					_play_count--;

					// On MODE_1, each sitting cycle restarts the generic target's timer and calls
					// the little pigs over.
					if (_pm._tab == PigManager.eTAB.MODE_1) {
						_generic_target.InitElapsedTime();
						_generic_target.Callover();
					}
				}
			}
		}
		else if (_stay_state == eSTAY.SITTING_END) {
			// Clears any pending turn before going back to NORMAL, so the pig does not start a
			// turn straight after standing, and restores the stand collider layout.
			if (!_sprite.AnimationCheckPlay()) {
				_adjust_turn_migration.dir		= eDIR.IGNORE;
				_stay_state = eSTAY.NORMAL;
				SetStayAnimation(_direction, _face_dir);
				SetStayCollider();
			}
		}
	}

	override protected void OnWalk() {
		// With the default _walk_speed of 25, this is 20 units per second.
		float	speed = (_walk_speed * 0.8f) * Time.deltaTime;
		// ごはんに近づいているとき.
		if (_force_target.purpose == Utils.ePURPOSE.FOOD) {
			// Steps with the nose part toward the food rather than the body origin, then eats and
			// stands the moment the nose is inside the food collider.
			MoveTowardsForParts(ePARTS.NOSE, speed);
			if (_food._collider.GetComponent<Collider2D>().OverlapPoint(PartsWorldPos(ePARTS.NOSE))) {
				EatingFood();
				StartStay(_face_dir);
				return;
			}
		} else {
			transform.localPosition = Vector2.MoveTowards(transform.localPosition, _target, speed);
		}
		// On arrival mid-animation, the target is pushed 10 units further along _angle, only once,
		// so the step finishes. When the animation ends, the pig snaps to the target, drops a
		// force target within 2 units and picks the next behaviour.
		if (0.01f > Vector2.Distance(transform.localPosition, _target)) {
			if (_sprite.AnimationCheckPlay()) {
				if (!_target_over) {
					_target			= Utils.GetPosFromDistanceAndAngle(transform.localPosition, 10f, _angle);
					_target_over	= true;
				}
			} else {
				transform.localPosition = _target;
				if (2f > Vector2.Distance(_force_target.pos, _target)) {
					_backward	= false;
					_force_target.Ignore();
				}
				if (_to_face_dir != PigAnimation.eFACE_DIR.MAX) {
					_face_dir	= _to_face_dir;
				}
				_to_face_dir = PigAnimation.eFACE_DIR.MAX;
				SetNextBehavior();
			}
		} else {
			// If the overrun animation ends before the extended target is reached, the target
			// becomes the current spot, so the next tick takes the arrival path. A force target
			// within 1 unit is replaced by one with purpose NONE.
			if (!_sprite.AnimationCheckPlay()) {
				if (_target_over) {
					_target_over	= false;
					_target			= transform.localPosition;
					if (_force_target.pos != Vector2.zero) {
						if (1f > Vector2.Distance(_force_target.pos, _target)) {
							_force_target.Set(_target, Utils.ePURPOSE.NONE);
						}
					}
				} else {
					// Starts the next walk cycle. With no face change, it starts at the frame
					// GetWalkChgFrame gives for the previous change, so the steps run on without a
					// jump.
					PigAnimation.eFACE_DIR	now			= _face_dir;
					PigAnimation.eFACE_DIR	to			= _to_face_dir;
					if (to != PigAnimation.eFACE_DIR.MAX) {
						_face_dir	= _to_face_dir;
					}
					_to_face_dir	= SetWalkNextFaceDir(to);
					if (_to_face_dir == _face_dir) {
						_to_face_dir = PigAnimation.eFACE_DIR.MAX;
					}
					if (_to_face_dir == PigAnimation.eFACE_DIR.MAX) {
						int	frame	= GetWalkChgFrame(_direction, now, to);
						SetWalkAnimation(_direction, _face_dir, frame, 0);
					} else {
						SetWalkChgAnimation(_direction, _face_dir, _to_face_dir);
					}
				}
			}
		}
	}

	override protected void OnRun() {
		// Running moves at 1.4 × _walk_speed (35 per second at 25), halved during the overrun,
		// then multiplied by _tracking_walk_speed.
		float	speed	= (_walk_speed * 1.4f) * Time.deltaTime;
			speed	= _target_over ? speed * 0.5f : speed;
		transform.localPosition = Vector2.MoveTowards(transform.localPosition, _target, speed * _tracking_walk_speed);
		if (_run_log) {
			Log("pos=" + transform.localPosition + " target=" + _target + " distance=" + Vector2.Distance(transform.localPosition, _target));
		}
		if (0.01f > Vector2.Distance(transform.localPosition, _target)) {
			if (_run_log) {
				Log(_sprite.AnimationCheckPlay() + " " + _target_over);
			}
			// Runs with the same arrival and overrun pattern as OnWalk, but the overrun is only 1
			// unit long.
			if (_sprite.AnimationCheckPlay()) {
				if (!_target_over) {
					_target			= Utils.GetPosFromDistanceAndAngle(transform.localPosition, 1f, _angle);
					_target_over	= true;
				}

				if (_run_log) {
					Log("target_over=" + _target_over);
				}
			} else {
				transform.localPosition = _target;
				_to_face_dir = PigAnimation.eFACE_DIR.MAX;
				if (_run_log) {
					Log("force_target=" + _force_target.pos + " target=" + _target + " distance=" + Vector2.Distance(_force_target.pos, _target));
				}
				if (2f > Vector2.Distance(_force_target.pos, _target)) {
					_force_target.Ignore();
					_backward	= false;
				}
				if (_run_log) {
					Log("SetNextBehavior");
				}
				SetNextBehavior();
				if (_run_log) {
					Log("SetNextBehavior, new_state=" + _state);
				}
			}
		} else {
			if (!_sprite.AnimationCheckPlay()) {
				if (_run_log) {
					Log("Animation end, " + _sprite.AnimationCheckPlay());
				}
				if (_run_log) {
					Log("target_over=" + _target_over);
				}
				// The overrun animation is stopped outright before the pig settles on its current
				// position.
				if (_target_over) {
					_sprite.AnimationStop();
					_target_over = false;
					_target			= transform.localPosition;
					if (_force_target.pos != Vector2.zero) {
						if (1f > Vector2.Distance(_force_target.pos, _target)) {
							_force_target.Set(_target, Utils.ePURPOSE.NONE);
						}
					}
				} else {
					// Plays a change animation only when SetRunNextFaceDir returns a real
					// direction that differs from the current one. Otherwise the plain run cycle
					// repeats.
					PigAnimation.eFACE_DIR	next = SetRunNextFaceDir();
					if (_run_log) {
						Log("continue run, next_face=" + next);
					}
					if (next != PigAnimation.eFACE_DIR.MAX && _face_dir != next) {
						SetRunChgAnimation(_direction, _face_dir, next);
						_face_dir	= next;
					} else {
						SetRunAnimation(_direction, _face_dir);
					}
				}
			}
		}
	}

	//! 親豚の背中に蝶がいるか.
	bool IsButterflyOnBack() {
		// 蝶の乗っかり率の計算をわかりやすくしただけのif文
		if (UnityEngine.Random.Range(0, 6) != 1) {
			// Five rolls in six scan the butterflies, and any one in STAY counts as sitting on the
			// back. The sixth roll always returns false.
			for (int i = 0; i < _butterfly.Length; i++) {
				if (_butterfly[i]._state == eSTATE.STAY) {
					return true;
				}
			}
		}
		return false;
	}

	//! 与えられたIDのフードをだす.
	public override void AppearFood(Data.eFOOD_TYPE current_food, Vector2 pos) {
// Food appears only when none is out and milk is below 100. The force target is moved onto it with
// purpose FOOD, which OnStay, OnWalk, StartTurn and GetNextState react to.
Log(_food._food_state + " " + d.milk + " " + current_food + " " + pos + " " + _expect_food);
		if (_food._food_state == Food.eFOOD_STATE.NONE) {
			if (d.milk < 100) {
				_food.Appear(current_food, pos);
				_force_target.Set(_food.transform.localPosition, Utils.ePURPOSE.FOOD);
			}
		}
	}

	//! 出ているフードを解除する.
	public override void ExitFood() {
		if (_food._food_state != Food.eFOOD_STATE.NONE) {
			_food.End();
		}
		if (_force_target.purpose == Utils.ePURPOSE.FOOD) {
			_force_target.Ignore();
		}
	}

	//! フードを食べる.
	private void EatingFood() {
		// Eating always calls MilkRecoverDose. A food type other than the expected one gives the
		// base node point with a bad face. The expected type gives 1.2 times the point, truncated.
		d.MilkRecoverDose();
		if (_food._type != _expect_food) {
			int	point	= d.character[DATA_ID].node[FOOD].data[0].point;	// 食べ物一般について.

			// ヘンて顔.
			_feelings.FeelingsBad(_direction, 3, 1.3f);
			d.AddHappyPoint(point);
			_food.EffectEating(point, ExObject.EATING_STR_BAD[(int)d.lang], _food.transform.localPosition);
		} else {
			// For example, a point of 10 gives 12, and 7 gives 8.4, truncated to 8.
			float	point_f	= d.character[DATA_ID].node[FOOD].data[0].point * 1.2f;
			int	point	= (int)point_f;

			// 嬉しい.
			_feelings.FeelingsGood(_direction, 3, 1.3f);
			d.AddHappyPoint(point);
			_food.EffectEating(point, ExObject.EATING_STR_GOOD[(int)d.lang], _food.transform.localPosition);
		}

		// Milk at 100 clears the expected food and starts sleepiness. Otherwise, a seasonal food
		// may unlock and a new expected food is drawn. The state is saved before the food is
		// handed to the nose object and the target is dropped.
		if (d.milk == 100) {
			_expect_food			= Data.eFOOD_TYPE.NONE;
			d.StartSleepy();
		} else {
			EnableFood();
			SetExpectFood();
		}
		d.Save();

		_food.Eating(_upper_parts[(int)ePARTS.NOSE].gameObject, 200);
		_force_target.Ignore();
	}

	// 親豚の食欲値をランダムで再設定.
	private void SetExpectFood() {
		// GRASS is only a placeholder and is overwritten below with a uniform pick among the first
		// num entries that Utils.SetEnableFood fills, so num must be at least 1.
		_expect_food = Data.eFOOD_TYPE.GRASS;
		// ランダムで艦殿するために現在の艦殿リストをとってくる.
		Data.eFOOD_TYPE[]	search_type = { Data.eFOOD_TYPE.GRASS, Data.eFOOD_TYPE.STRAWBERRY, Data.eFOOD_TYPE.BAIT, Data.eFOOD_TYPE.FISH, Data.eFOOD_TYPE.ORANGE, Data.eFOOD_TYPE.GRAPE, Data.eFOOD_TYPE.APPLE};
		Data.eFOOD_TYPE[]	enable_foods;
		// Range with integer bounds excludes num, so the index runs from 0 to num − 1.
		int	num = Utils.SetEnableFood(d, search_type, out enable_foods);
		_expect_food = enable_foods[UnityEngine.Random.Range(0, num)];
	}

	//! 食べたごはんの艦殿.
	private void EnableFood() {
		//-----------------------------------------
		// まだ食べていない食べ物が現れている場合は勝手に食べられるようになる.
		//-----------------------------------------
		Data.eFOOD_TYPE	new_enable = Data.eFOOD_TYPE.NONE;
		// At most one food unlocks per call, chosen by the current season and only if it is not
		// yet enabled and its condition passes. The food panel is told when MODE_3 is showing.
		if (d.season == Data.eSEASON.SPRING) {
			if (d.food_enable[(int)Data.eFOOD_TYPE.STRAWBERRY] == 0 &&
					d.IsMaster(DATA_ID, 14, 0)) {
				new_enable = Data.eFOOD_TYPE.STRAWBERRY;
			}
		} else if (d.season == Data.eSEASON.SUMMER) {
			if (d.food_enable[(int)Data.eFOOD_TYPE.ORANGE] == 0 &&
					(d.IsMaster(3, 6, 0) ||
					d.IsMaster(6, 6, 0))) {
				new_enable = Data.eFOOD_TYPE.ORANGE;
			}
		} else if (d.season == Data.eSEASON.AUTUMN) {
			if (d.food_enable[(int)Data.eFOOD_TYPE.GRAPE] == 0 &&
					d.IsMaster(9, 7, 0)) {
				new_enable = Data.eFOOD_TYPE.GRAPE;
			}
		} else if (d.season == Data.eSEASON.WINTER) {
			if (d.food_enable[(int)Data.eFOOD_TYPE.APPLE] == 0 &&
					d.IsMaster(8, 7, 0)) {
				new_enable = Data.eFOOD_TYPE.APPLE;
			}
		}
		if (new_enable != Data.eFOOD_TYPE.NONE) {
			d.EnableFood(new_enable);
			d.Save();
			if (_pm._tab == PigManager.eTAB.MODE_3) {
				_pm._food.FoodUnlock(new_enable);
			}
		}
	}

	/// <summary>
	/// Sitting needs the (0, 10, 0) check and stomach above 30, then the first-sitting flag, a
	/// STONE_CIRCLE event or a one-in-eight roll. The flag is cleared on success.
	/// </summary>
	override protected bool IsPossibleToSitting(PigAnimation.eFACE_DIR now) {
		if (d.IsMaster(0, 10, 0)) {
			if (d.stomach[0] > 30) {
				if (_is_first_sitting || _pm._event == PigManager.eEVENT.STONE_CIRCLE || UnityEngine.Random.Range(0, 8) == 0) {
					_is_first_sitting = false;
					return true;
				}
			}
		}
		return false;
	}

	//! 石の輪のあいだは座り続け、覗き込みのあいだは眠り続ける.
	override protected bool IsNeedStop() {
		// The STONE_CIRCLE event keeps a sitting pig seated, and LOOKIN keeps a sleeping pig
		// asleep, whatever the count. Otherwise the pig stops once _play_count reaches 0 or less.
		if ((_pm._event == PigManager.eEVENT.STONE_CIRCLE && _stay_state == eSTAY.SITTING) ||
				(_pm._event == PigManager.eEVENT.LOOKIN && _sleep_state == eSLEEP.SLEEPING)) {
			return false;
		}
		return _play_count <= 0;
	}

	//! 進路障害物に当たって止まった時の外組みを許可するかを検索.
	override protected bool IsPossibleToTurn(eDIR dir, eSIDE side, Utils.sMigration m) {
		// Reads the current _direction and _side rather than the dir and side arguments. Once the
		// pig is more than 50 units beyond the area limit along its heading, the little pig checks
		// are skipped so it can turn back in.
		bool	ret = true;
		bool	over_area = false;

		// エリア外から入ろうとしていないかの確認.
		if (_direction == eDIR.UPWARD || _direction == eDIR.DIAGONAL_UPWARD) {		// 左上.
			if (transform.localPosition.y > _AREA_LIMIT_L_TOP.transform.localPosition.y + 50f) {
				over_area = true;
			}
		} else if (_direction == eDIR.DOWNWARD || _direction == eDIR.DOWNWARD_SIDE) {		// 右下.
			if (transform.localPosition.y < _AREA_LIMIT_R_BOTTOM.transform.localPosition.y - 50f) {
				over_area = true;
			}
		} else if (_side == eSIDE.LEFT) {	// 左.
			if (transform.localPosition.x < _AREA_LIMIT_L_TOP.transform.localPosition.x - 50f) {
				over_area = true;
			}
		} else if (_side == eSIDE.RIGHT) {	// 右.
			if (transform.localPosition.x > _AREA_LIMIT_R_BOTTOM.transform.localPosition.x + 50f) {
				over_area = true;
			}
		}
		// For each heading, a turn toward the migration on one side is refused while a little pig
		// sits in that side's list. For example, with HORIZONTAL and m.dir HORIZONTAL_UPWARD, any
		// entry in _R_collider_list refuses the turn and records RIGHT in _impossible_to_turn.
		if (!over_area) {
			// 上下方向.
			if (_direction == eDIR.UPWARD || _direction == eDIR.DOWNWARD) {
				if (m.side == eSIDE.LEFT) {
					if (_R_collider_list.Count > 0) {
						_impossible_to_turn	= eSIDE.RIGHT;
						ret					= false;
					}
				} else {
					if (_L_collider_list.Count > 0) {
						_impossible_to_turn	= eSIDE.LEFT;
						ret					= false;
					}
				}
			}
			// 上方向.
			else if (_direction == eDIR.DIAGONAL_UPWARD) {
				if (m.dir == eDIR.UPWARD) {
					if (_R_collider_list.Count > 0) {
						_impossible_to_turn	= eSIDE.RIGHT;
						ret					= false;
					}
				} else if (m.dir == eDIR.HORIZONTAL_UPWARD) {
					if (_L_collider_list.Count > 0) {
						_impossible_to_turn	= eSIDE.LEFT;
						ret					= false;
					}
				}
			}
			// 斜め上方向.
			else if (_direction == eDIR.HORIZONTAL_UPWARD) {
				if (m.dir == eDIR.DIAGONAL_UPWARD) {
					if (_R_collider_list.Count > 0) {
						_impossible_to_turn	= eSIDE.RIGHT;
						ret					= false;
					}
				} else if (m.dir == eDIR.HORIZONTAL) {
					if (_L_collider_list.Count > 0) {
						_impossible_to_turn	= eSIDE.LEFT;
						ret					= false;
					}
				}
			}
			// 横方向.
			else if (_direction == eDIR.HORIZONTAL) {
				if (m.dir == eDIR.HORIZONTAL_UPWARD) {
					if (_R_collider_list.Count > 0) {
						_impossible_to_turn	= eSIDE.RIGHT;
						ret					= false;
					}
				} else if (m.dir == eDIR.DIAGONAL_DOWNWARD) {
					if (_L_collider_list.Count > 0) {
						_impossible_to_turn	= eSIDE.LEFT;
						ret					= false;
					}
				}
			}
			// 斜め下方向.
			else if (_direction == eDIR.DIAGONAL_DOWNWARD) {
				if (m.dir == eDIR.HORIZONTAL) {
					if (_R_collider_list.Count > 0) {
						_impossible_to_turn	= eSIDE.RIGHT;
						ret					= false;
					}
				} else if (m.dir == eDIR.DOWNWARD_SIDE) {
					if (_L_collider_list.Count > 0) {
						_impossible_to_turn	= eSIDE.LEFT;
						ret					= false;
					}
				}
			}
			// 下方向.
			else if (_direction == eDIR.DOWNWARD_SIDE) {
				if (m.dir == eDIR.DIAGONAL_DOWNWARD) {
					if (_R_collider_list.Count > 0) {
						_impossible_to_turn	= eSIDE.RIGHT;
						ret					= false;
					}
				} else if (m.dir == eDIR.DOWNWARD) {
					if (_L_collider_list.Count > 0) {
						_impossible_to_turn	= eSIDE.LEFT;
						ret					= false;
					}
				}
			}
		}
		// Refusals are counted: the first two return false and the third resets the count and
		// allows the turn, so the pig cannot be pinned forever.
		if (!ret) {
			_turn_wait_count++;
			if (_turn_wait_count > 2) {
				_turn_wait_count = 0;
				ret = true;
			}
		}

		return ret;
	}

	/// <summary>
	/// While hibernation-bound it drifts to the hibernation spot. Otherwise it moves toward _target
	/// at 0.6 × _walk_speed, whichever state came before. At the animation end it faces _side,
	/// settles the facing, and resets the target to the current spot before choosing the next
	/// behaviour.
	/// </summary>
	override protected void OnTurn() {
		if (!d.IsMaster(0, 3, 0)) {
			MoveHibePos();
		} else {
			// 腰振りはちょっとゆっくり.
			if (_prev_state == eSTATE.RUN) {
				transform.localPosition = Vector2.MoveTowards(transform.localPosition, _target, (_walk_speed * 0.6f) * Time.deltaTime);
			} else {
				transform.localPosition = Vector2.MoveTowards(transform.localPosition, _target, (_walk_speed * 0.6f) * Time.deltaTime);
			}
		}

		// ごはんに近づいているとき.
		if (_force_target.purpose == Utils.ePURPOSE.FOOD) {
			if (_food._collider.GetComponent<Collider2D>().OverlapPoint(PartsWorldPos(ePARTS.NOSE))) {
				EatingFood();
			}
		}

		SetTurnCollider();
		if (!_sprite.AnimationCheckPlay()) {
			Utils.TurnTo(_side, transform);
			OnTurnSetFaceDir();
			_target = transform.localPosition;
			SetNextBehavior();
		}
	}

	/// <summary>
	/// Only outside the opening. On the status event or MODE_4 or MODE_5, it glides at 100 units
	/// per second toward _status_sleep_target, and otherwise back to _sleeping_pos, so tab changes
	/// move a sleeping pig smoothly.
	/// </summary>
	private void _sleeping_on_status_tab() {
		if (d.opening == Data.eOPENING.OFF) {
			if (_pm._event == PigManager.eEVENT.STATUS || _pm._tab == PigManager.eTAB.MODE_4 || _pm._tab == PigManager.eTAB.MODE_5) {
				transform.localPosition = Vector2.MoveTowards(transform.localPosition, _status_sleep_target, 100 * Time.deltaTime);
			} else {
				transform.localPosition = Vector2.MoveTowards(transform.localPosition, _sleeping_pos, 100 * Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// While an animation plays, the boobs are shown or hidden at frame 9 of the lie-down or
	/// wake-up animation, and the first SLEEPING tick stops the oink and saves NotSleepy. When an
	/// animation ends, base.OnSleep advances the sleep, and a sleeping parent calls the little pigs
	/// and sometimes shows a bubble.
	/// </summary>
	override protected void OnSleep() {
		if (_sprite.AnimationCheckPlay()) {
			if (_sleep_state == eSLEEP.SLEEP_TO) {
				int frame = GetFrameNow(_sprite);
				// The flag makes Visible run only once per lie-down, even though every later frame
				// also passes the frame test.
				if (!_OnSleep_enable_boobs && frame >= 9) {
					_boobs.SetBoobsAll(_direction, _side);
					_boobs.Visible(0.8f);
					_OnSleep_enable_boobs = true;
				}
			} else if (_sleep_state == eSLEEP.SLEEPING) {
				_sleeping_on_status_tab();
				if (!_start_sleep) {
					_start_sleep = true;
					StopOink();
					d.NotSleepy();
					d.Save();
				}
			} else if (_sleep_state == eSLEEP.WAKEUP) {
				int frame = GetFrameNow(_sprite);
				if (_OnSleep_enable_boobs && frame <= 9) {
					_boobs.Invisible();
					_OnSleep_enable_boobs = false;
				}
			}
		} else {
			base.OnSleep();

			if (_sleep_state == eSLEEP.SLEEPING) {
				_generic_target.InitElapsedTime();
				_generic_target.Callover();

				if (!_feelings._visible) {
					if (UnityEngine.Random.Range(0, 2) == 0) {
						_feelings.FeelingsBubble(_direction, 2, 1.3f);
					}
				}

				// The oink resumes once more than half the little pigs are out of SLEEP. For
				// example, with 5 pigs, 3 awake are needed, since the count must exceed 5/2 = 2.
				if (_start_sleep) {
					int cnt = 0;
					for (int i = 0; i < _little_pig.Count; i++) {
						LittlePig	pig = (LittlePig)_little_pig[i];
						if (pig._state != eSTATE.SLEEP) {
							cnt++;
						}
					}
					if (cnt > _little_pig.Count/2) {
						PlayOink(0, 1, 1);
						_start_sleep = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs the feeding sub-machine. START lies down and shows the boobs. FEEDING loops and drains
	/// milk. TROUBLE_START, TROUBLE, TROUBLE_END and TROUBLE_FEEDING cycle once milk is empty.
	/// PRE_FINISH waits until IsPossibleToSleep, FINISH wakes and hides the boobs, and NONE hands
	/// control back to SetNextBehavior.
	/// </summary>
	private void OnFeed() {
		if (_sprite.AnimationCheckPlay()) {
			if (_feed_state == eFEED.START) {
				int frame = GetFrameNow(_sprite);
				if (!_OnSleep_enable_boobs && frame >= 9) {
					_boobs.SetBoobsAll(_direction, _side);
					_boobs.Visible(0.8f);
					_OnSleep_enable_boobs = true;
				}
			} else if (_feed_state == eFEED.FEEDING) {
				_sleeping_on_status_tab();
			} else if (_feed_state == eFEED.TROUBLE_FEEDING) {
				_sleeping_on_status_tab();
				// One draw from 0 to 19 per tick: 1 shows the no-milk face and 2 the swipe, each
				// only when no feeling is visible. Once no pigs are left on the boobs, the feed
				// moves to PRE_FINISH.
				int	num = UnityEngine.Random.Range(0, 20);
				if (_boobs._pigs_count == 0) {
					_feed_state = eFEED.PRE_FINISH;
					PigCollider.SetParnetPigSleepTo(_direction, _collider.transform);
				} else if (!_feelings._visible && num == 1) {
					_feelings.FeelingsNoMilk(2, 1.2f);
				} else if (!_feelings._visible && num == 2) {
					// カラスをはらう.
					_feelings.FeelingsSwipe(_direction, 2, 1.6f);
				}
			} else if (_feed_state == eFEED.PRE_FINISH) {
				if (IsPossibleToSleep()) {
					_feed_state = eFEED.FINISH;
					SetWakeupAnimation();
				}
			} else if (_feed_state == eFEED.FINISH) {
				int frame = GetFrameNow(_sprite);
				if (_OnSleep_enable_boobs && frame <= 9) {
					_boobs.Invisible();
					_OnSleep_enable_boobs = false;
					FinishedSleep();
				}
			}
		} else {
			if (_feed_state == eFEED.START) {
				_feed_state = eFEED.FEEDING;
				SetPartsHideSleep();
				SetUpperShadowSleep();
				SetFeedAnimation();
				SetSleepCollider();
				_target = GetFitScreenTarget();
			} else if (_feed_state == eFEED.FEEDING) {
				// Each FEEDING animation end, with as many pigs on the boobs as there are little
				// pigs, tops up the stomach below 200, lowers milk by one with DecreaseMilk and
				// saves. Starting from 100, the trouble phase therefore begins after 100 such
				// cycles.
				if (d.opening == Data.eOPENING.OFF) {
					if (_boobs._pigs_count == _little_pig.Count) {
						if (d.stomach[0] < 200) {
							d.StomachRecover(Data.eSON.PIG, 0);
							d.Save();
						}
						if (d.milk > 0) {
							d.milk--;
							d.DecreaseMilk();
							d.Save();
						}
						// On empty milk, the seasonal food may unlock and an expected food is
						// drawn, so the hungry bubble has something to show during the trouble
						// loop.
						if (d.milk == 0) {
							_feed_state = eFEED.TROUBLE_START;
							SetFeedTrableStartAnimation();
							EnableFood();
							SetExpectFood();
							Log("MILK empty");
						}
					}
				}
				if (_feed_state == eFEED.FEEDING) {
					SetFeedAnimation();
				}
			} else if (_feed_state == eFEED.TROUBLE_START) {
				_feed_state = eFEED.TROUBLE;
				SetFeedTrableAnimation();
			} else if (_feed_state == eFEED.TROUBLE) {
				_feed_state = eFEED.TROUBLE_END;
				SetFeedTrableEndAnimation();
			} else if (_feed_state == eFEED.TROUBLE_END) {
				_feed_state = eFEED.TROUBLE_FEEDING;
				SetFeedAnimation();
			} else if (_feed_state == eFEED.TROUBLE_FEEDING) {
				// Each TROUBLE_FEEDING cycle has a one-in-four chance to replay the trouble
				// animations. Otherwise feeding continues.
				if (UnityEngine.Random.Range(0, 4) == 1) {
					_feed_state = eFEED.TROUBLE_START;
					SetFeedTrableStartAnimation();
				} else {
					SetFeedAnimation();
				}
			} else if (_feed_state == eFEED.PRE_FINISH) {
				SetFeedAnimation();
			} else if (_feed_state == eFEED.FINISH) {
				_feed_state = eFEED.NONE;
				SetPartsHideDefault();
				SetUpperShadowDefault();
				SetNextBehavior();
			}
		}
	}

	// 位置調整のための定数.
	static readonly Vector2[,] 	_gCENTER_POS	= { { new Vector2( 2.0f, 56.0f), new Vector2(-2.0f, 56.0f) }, { new Vector2( 2.0f, 50.0f), new Vector2( 0f, 0f ) },
													{ new Vector2(26.4f, 99.0f), new Vector2(-16.0f, 72.0f) }, { new Vector2( 12.0f, 59.0f), new Vector2( 0f, 0f ) },
													{ new Vector2( 0.5f, 61.5f), new Vector2(-1.7f, 61.5f) },
													{ new Vector2( 2.0f, 76.0f), new Vector2(-2.0f, 76.0f) }, { new Vector2(5f, 65f), new Vector2(-5f, 65f) }, };
	/// <summary>
	/// Both tables are indexed [direction, side]. _gCENTER_POS gives the start spot, the default
	/// fixed position and the sleeping spot on the status screens. _gCENTER_POS_2 replaces it for
	/// the fixed position during the STONE_CIRCLE event.
	/// </summary>
	static readonly Vector2[,] 	_gCENTER_POS_2	= { { new Vector2( 2.0f, 86.0f), new Vector2(-2.0f, 86.0f) }, { new Vector2( 2.0f, 80.0f), new Vector2( 0f, 0f ) },
													{ new Vector2( 2.4f, 92.0f), new Vector2(-2.0f, 92.0f) }, { new Vector2( 2.0f, 89.0f), new Vector2( 0f, 0f ) },
													{ new Vector2( 2.5f, 91.5f), new Vector2(-1.7f, 91.5f) },
													{ new Vector2( 2.0f, 96.0f), new Vector2(-2.0f, 96.0f) }, { new Vector2( 2.0f, 95.0f), new Vector2(-2.0f, 95.0f) }, };

	//-----------------------------------------
	// 情報セットまとめ.
	//-----------------------------------------
	override protected void SetStayAnimation(eDIR dir, PigAnimation.eFACE_DIR face_dir) {
		// The speed is a float in 0.9 to 1.2, the loop count is 1 or 2 and the idle variant is
		// drawn from 0 to 4. Only a 4 selects idle 1, at 0.8 speed. A reserved sleep forces idle 0
		// and always slows the animation to 0.8.
		float	speed = UnityEngine.Random.Range(0.9f, 1.2f);
		int		loop = UnityEngine.Random.Range(1, 3);
		int		idle	= UnityEngine.Random.Range(0, 5);
		if (_reserved_state == eSTATE.SLEEP) {
			idle	= 0;
			speed		*= 0.8f;
		} else {
			idle	= idle == 4 ? 1 : 0;
			speed		= idle == 1 ? speed * 0.8f: speed;
			speed		*= 1f;
		}
		SetStay(_sprite,		dir, face_dir, idle, speed, loop);
		SetStay(_upper_sprite,	dir, face_dir, idle, speed, loop);
		SetStay(_shadow,		dir, face_dir, idle, speed, loop);
		SetStay(_upper_shadow,	dir, face_dir, idle, speed, loop);
		SetLRCollider();
	}

	override protected void SetStayChgAnimation(eDIR dir, PigAnimation.eFACE_DIR from, PigAnimation.eFACE_DIR to) {
		float speed = 0.8f;
		speed *= 1f;
		SetStayChg(_sprite,			dir, from, to, speed, 1);
		SetStayChg(_upper_sprite,	dir, from, to, speed, 1);
		SetStayChg(_shadow,			dir, from, to, speed, 1);
		SetStayChg(_upper_shadow,	dir, from, to, speed, 1);
		SetLRCollider();
	}

	override protected void SetWalkAnimation(eDIR dir, PigAnimation.eFACE_DIR face_dir, int initial_frame, int end_minus_frame) {
		// At _walk_speed 25, this is (0.225 + 0.8) × 1.1 = 1.1275.
		float	speed = _walk_speed * 0.009f + 0.8f;
		speed *= 1.1f;
		int		loop = 1;
		SetWalk(_sprite,		initial_frame, end_minus_frame, dir, face_dir, speed, loop);
		SetWalk(_upper_sprite,	initial_frame, end_minus_frame, dir, face_dir, speed, loop);
		SetWalk(_shadow,		initial_frame, end_minus_frame, dir, face_dir, speed, loop);
		SetWalk(_upper_shadow,	initial_frame, end_minus_frame, dir, face_dir, speed, loop);
		SetLRCollider();
	}

	override protected void SetWalkChgAnimation(eDIR dir, PigAnimation.eFACE_DIR from, PigAnimation.eFACE_DIR to) {
		// At _walk_speed 25, this is (0.125 + 0.8) × 1.1 = 1.0175.
		float	speed = _walk_speed * 0.005f + 0.8f;
		speed *= 1.1f;
		SetWalkChg(_sprite,			dir, from, to, speed, 1);
		SetWalkChg(_upper_sprite,	dir, from, to, speed, 1);
		SetWalkChg(_shadow,			dir, from, to, speed, 1);
		SetWalkChg(_upper_shadow,	dir, from, to, speed, 1);
		SetLRCollider();
	}

	override protected int GetWalkChgFrame(eDIR dir, PigAnimation.eFACE_DIR from, PigAnimation.eFACE_DIR to) {
		// Uses _direction and the lower sprite, whatever dir is passed in.
		return GetWalkChgFrame(_sprite, _direction, from, to);
	}

	override protected void SetRunAnimation(eDIR dir, PigAnimation.eFACE_DIR face_dir) {
		// Run speed is also derived from _walk_speed: 25 gives (0.5 + 0.6) × 1.1 = 1.21. The
		// change animation below uses the same value.
		float	speed = _walk_speed * 0.02f + 0.6f;
		speed *= 1.1f;
		int		loop = 1;
		SetRun(_sprite,			dir, face_dir, speed, loop);
		SetRun(_upper_sprite,	dir, face_dir, speed, loop);
		SetRun(_shadow,			dir, face_dir, speed, loop);
		SetRun(_upper_shadow,	dir, face_dir, speed, loop);
		SetLRCollider();
	}

	override protected void SetRunChgAnimation(eDIR dir, PigAnimation.eFACE_DIR from, PigAnimation.eFACE_DIR to) {
		float	speed = _walk_speed * 0.02f + 0.6f;
		speed *= 1.1f;
		SetRunChg(_sprite,			dir, from, to, speed, 1);
		SetRunChg(_upper_sprite,	dir, from, to, speed, 1);
		SetRunChg(_shadow,			dir, from, to, speed, 1);
		SetRunChg(_upper_shadow,	dir, from, to, speed, 1);
		SetLRCollider();
	}

	override protected void SetTurnAnimation() {
		// At _walk_speed 25, a walk turn plays at 1.1 × 0.9 = 0.99, and the run turn below at 1.0
		// × 0.9 = 0.9.
		float	speed	= _walk_speed * 0.02f + 0.6f;
		speed *= 0.9f;
		SetTurn(_sprite,		_prev_direction, _direction, _side, _face_dir, speed);
		SetTurn(_upper_sprite,	_prev_direction, _direction, _side, _face_dir, speed);
		SetTurn(_shadow,		_prev_direction, _direction, _side, _face_dir, speed);
		SetTurn(_upper_shadow,	_prev_direction, _direction, _side, _face_dir, speed);
		SetLRCollider();
	}

	override protected void SetRunTurnAnimation() {
		float	speed	= _walk_speed * 0.02f + 0.5f;
		speed *= 0.9f;
		SetRunTurn(_sprite,			_prev_direction, _direction, _side, _face_dir, speed);
		SetRunTurn(_upper_sprite,	_prev_direction, _direction, _side, _face_dir, speed);
		SetRunTurn(_shadow,			_prev_direction, _direction, _side, _face_dir, speed);
		SetRunTurn(_upper_shadow,	_prev_direction, _direction, _side, _face_dir, speed);
		SetLRCollider();
	}

	//----------
	override protected void SetSleepAnimation() {
		// The sleep-related setters leave the left and right colliders to the sleep collider
		// methods, so they do not call SetLRCollider.
		float	speed = 0.5f;
		SetParentSleep(_sprite,			_direction, _sleep_pose, speed, 1);
		SetParentSleep(_upper_sprite,	_direction, _sleep_pose, speed, 1);
		SetParentSleep(_shadow,			_direction, _sleep_pose, speed, 1);
		SetParentSleep(_upper_shadow,	_direction, _sleep_pose, speed, 1);
	}

	override protected void SetSleepToAnimation(PigAnimation.eSLEEP_POSE from) {
		float	speed = 0.8f;
		SetParentSleepTo(_sprite,			_direction, from, _sleep_pose, speed);
		SetParentSleepTo(_upper_sprite,		_direction, from, _sleep_pose, speed);
		SetParentSleepTo(_shadow,			_direction, from, _sleep_pose, speed);
		SetParentSleepTo(_upper_shadow,		_direction, from, _sleep_pose, speed);
	}

	override protected void SetWakeupAnimation() {
		float	speed = 0.8f;
		SetParentWakeup(_sprite,		_direction, _sleep_pose, speed);
		SetParentWakeup(_upper_sprite,	_direction, _sleep_pose, speed);
		SetParentWakeup(_shadow,		_direction, _sleep_pose, speed);
		SetParentWakeup(_upper_shadow,	_direction, _sleep_pose, speed);
	}

	private void SetFeedAnimation() {
		// Below six pigs on the boobs, outside the opening START, the parent just lies in the
		// NORMAL_2 pose at 0.5 speed. Otherwise it plays the feed animation at 1.2.
		if (_boobs._pigs_count < 6 && d.opening != Data.eOPENING.START) {
			float	speed = 0.5f;
			SetParentSleep(_sprite,			_direction, PigAnimation.eSLEEP_POSE.NORMAL_2, speed, 1);
			SetParentSleep(_upper_sprite,	_direction, PigAnimation.eSLEEP_POSE.NORMAL_2, speed, 1);
			SetParentSleep(_shadow,			_direction, PigAnimation.eSLEEP_POSE.NORMAL_2, speed, 1);
			SetParentSleep(_upper_shadow,	_direction, PigAnimation.eSLEEP_POSE.NORMAL_2, speed, 1);
		} else {
			float	speed = 1.2f;
			SetParentFeed(_sprite,			_direction, speed, 1);
			SetParentFeed(_upper_sprite,	_direction, speed, 1);
			SetParentFeed(_shadow,			_direction, speed, 1);
			SetParentFeed(_upper_shadow,	_direction, speed, 1);
		}
	}

	private void SetFeedTrableStartAnimation() {
		float	speed = 1f;
		SetParentFeedTroubleStart(_sprite,			_direction, speed);
		SetParentFeedTroubleStart(_upper_sprite,	_direction, speed);
		SetParentFeedTroubleStart(_shadow,			_direction, speed);
		SetParentFeedTroubleStart(_upper_shadow,	_direction, speed);
	}

	private void SetFeedTrableAnimation() {
		float	speed = 1f;
		SetParentFeedTrouble(_sprite,			_direction, speed);
		SetParentFeedTrouble(_upper_sprite,		_direction, speed);
		SetParentFeedTrouble(_shadow,			_direction, speed);
		SetParentFeedTrouble(_upper_shadow,		_direction, speed);
	}

	private void SetFeedTrableEndAnimation() {
		float	speed = 1f;
		SetParentFeedTroubleEnd(_sprite,			_direction, speed);
		SetParentFeedTroubleEnd(_upper_sprite,		_direction, speed);
		SetParentFeedTroubleEnd(_shadow,			_direction, speed);
		SetParentFeedTroubleEnd(_upper_shadow,		_direction, speed);
	}

	override protected void SetSittingStartAnimation() {
		float	speed = 1f;
		SetSittingParentStart(_sprite,			_direction, _face_dir, speed);
		SetSittingParentStart(_upper_sprite,	_direction, _face_dir, speed);
		SetSittingParentStart(_shadow,			_direction, _face_dir, speed);
		SetSittingParentStart(_upper_shadow,	_direction, _face_dir, speed);
	}

	override protected void SetSittingAnimation() {
		float	speed = 1f;
		int		loop = 1;
		SetSitting(_sprite,			_direction, _face_dir, speed, loop);
		SetSitting(_upper_sprite,	_direction, _face_dir, speed, loop);
		SetSitting(_shadow,			_direction, _face_dir, speed, loop);
		SetSitting(_upper_shadow,	_direction, _face_dir, speed, loop);
	}

	override protected void SetSittingChgAnimation(PigAnimation.eFACE_DIR from, PigAnimation.eFACE_DIR to) {
		float	speed = 0.9f;
		SetSittingChg(_sprite,			_direction, from, to, speed);
		SetSittingChg(_upper_sprite,	_direction, from, to, speed);
		SetSittingChg(_shadow,			_direction, from, to, speed);
		SetSittingChg(_upper_shadow,	_direction, from, to, speed);
	}

	override protected void SetSittingEndAnimation() {
		float	speed = 1f;
		SetSittingParentEnd(_sprite,		_direction, _face_dir, speed);
		SetSittingParentEnd(_upper_sprite,	_direction, _face_dir, speed);
		SetSittingParentEnd(_shadow,		_direction, _face_dir, speed);
		SetSittingParentEnd(_upper_shadow,	_direction, _face_dir, speed);
	}

	/// <summary>
	/// The lower body is always shown. The upper body is hidden for NORMAL_1 and for most
	/// directions. In the other poses, DOWNWARD_SIDE and DIAGONAL_DOWNWARD keep the upper body but
	/// hide its right feet. The lower layer's z is then reset to 0.
	/// </summary>
	override protected void SetPartsHideSleep() {
		SetPartsActive(_sprite, ePARTS.BODY, true, true);
		if (_sleep_pose == PigAnimation.eSLEEP_POSE.NORMAL_1) {
			SetPartsActive(_upper_sprite, ePARTS.BODY, false, true);
		} else if (_direction == eDIR.DOWNWARD_SIDE || _direction == eDIR.DIAGONAL_DOWNWARD) {
			SetPartsActive(_upper_sprite, ePARTS.BODY, true, true);
			SetPartsActive(_upper_sprite, ePARTS.FOREFOOT_R, false, true);
			SetPartsActive(_upper_sprite, ePARTS.BACKFOOT_R, false, true);
		} else {
			SetPartsActive(_upper_sprite, ePARTS.BODY, false, true);
		}
		_lower.transform.localPosition = new Vector3(_lower.transform.localPosition.x, _lower.transform.localPosition.y, 0f);
	}

	/// <summary>
	/// The stand layout sets the body collider, obstacles and flat collider for the current
	/// direction. The sitting, walk and run setters below follow the same pattern.
	/// </summary>
	override protected void SetStayCollider() {
		PigCollider.SetParnetPigStay(_direction, _collider.transform);
		PigCollider.SetObstacleNormal(_obstacle_collider, _direction);
		PigCollider.SetFlatCollider(_direction, _flat_collider.transform);
	}

	override protected void SetSittingCollider() {
		PigCollider.SetParnetPigSitting(_direction, _collider.transform);
		PigCollider.SetObstacleSitting(_obstacle_collider, _direction);
		PigCollider.SetFlatCollider(_direction, _flat_collider.transform);
	}

	/// <summary>
	/// Passing IGNORE as the direction lays the side colliders out for the lie-down, whichever way
	/// the pig faces.
	/// </summary>
	override protected void SetSleepToCollider() {
		PigCollider.SetParnetPigSleepTo(_direction, _collider.transform);
		PigCollider.SetParnetPigSleepLRCollider(eDIR.IGNORE, _L_collider.transform, _R_collider.transform);
	}

	override protected void SetSleepCollider() {
		// NORMAL_1 is checked first and gets the loose layout. NORMAL_2, or any feeding, gets the
		// tight one. The flat collider only takes its tight layout when not feeding.
		if (_sleep_pose == PigAnimation.eSLEEP_POSE.NORMAL_1) {
			PigCollider.SetParnetPigSleep(_direction, _collider.transform);
			PigCollider.SetParnetPigSleepLRCollider(_direction, _L_collider.transform, _R_collider.transform);
			PigCollider.SetFlatColliderSleep(_direction, _flat_collider.transform);
		} else if (_sleep_pose == PigAnimation.eSLEEP_POSE.NORMAL_2 || _feed_state != eFEED.NONE) {
			PigCollider.SetParnetPigSleepTight(_direction, _collider.transform);
			PigCollider.SetParnetPigSleepTightLRCollider(_direction, _L_collider.transform, _R_collider.transform);
			if (_feed_state == eFEED.NONE) {
				PigCollider.SetFlatColliderSleepTight(_direction, _flat_collider.transform);
			}
		}
	}

	private void SetLRCollider() {
		PigCollider.SetParentPigLRTurn(_direction, _side, _face_dir, _L_collider.transform, _R_collider.transform);
	}

	override protected void SetTurnCollider() {
		// Passes the current frame and the animation length (_end_frame − _start_frame), so the
		// body collider moves from the previous direction and side to the new ones as the turn
		// plays.
		int frame = GetFrameNow(_sprite);
		PigCollider.SetParentPigTurn(_prev_direction, _prev_side, _direction, _side, _collider.transform, frame, _end_frame - _start_frame);
		PigCollider.SetObstacleNormal(_obstacle_collider, _direction);
		PigCollider.SetFlatCollider(_direction, _flat_collider.transform);
	}

	override protected void SetWalkCollider() {
		PigCollider.SetParnetPigWalk(_direction, _collider.transform);
		PigCollider.SetObstacleNormal(_obstacle_collider, _direction);
		PigCollider.SetFlatCollider(_direction, _flat_collider.transform);
	}

	override protected void SetRunCollider() {
		PigCollider.SetParnetPigWalk(_direction, _collider.transform);
		PigCollider.SetObstacleNormal(_obstacle_collider, _direction);
		PigCollider.SetFlatCollider(_direction, _flat_collider.transform);
	}

	private void SetObstacleFeedCollider() {
		PigCollider.SetObstacleFeed(_obstacle_collider, _direction, _side);
	}

	private void SetObstacleSleepCollider() {
		PigCollider.SetObstacleSleep(_obstacle_collider, _direction, _side);
	}

	//! 左右の当たり判定リストに仔豚を追加.
	public void AddColliderList(eSIDE side, LittlePig pig) {
		// Any side other than LEFT goes into the right list. A pig already listed is not added
		// twice.
		if (side == eSIDE.LEFT) {
			if (!_L_collider_list.Contains(pig)) {
				_L_collider_list.Add(pig);
			}
		} else {
			if (!_R_collider_list.Contains(pig)) {
				_R_collider_list.Add(pig);
			}
		}
	}

	//! 左右の当たり判定リストから仔豚を削除.
	public void RemoveColliderList(eSIDE side, LittlePig pig) {
		// Removing a pig that is not listed leaves the list unchanged.
		if (side == eSIDE.LEFT) {
			_L_collider_list.Remove(pig);
		} else {
			_R_collider_list.Remove(pig);
		}
	}

	override protected void PlayActionSound(AudioClip clip, float pitch) {
		// Plays only when d.volume is 1. The current clip is stopped first, so action sounds never
		// overlap.
		if (d.volume == 1) {
			_audio_action.Stop();
			_audio_action.pitch	= pitch;
			_audio_action.clip	= clip;
			_audio_action.Play();
		}
	}

	override public void StopActionSound() {
		_audio_action.Stop();
	}

	public bool IsOverlapCollision(Vector2 position) {
		// Both checks use the BoxCollider2D on the collider root object, not the core or flat
		// children.
		BoxCollider2D	box = _collider.GetComponent<BoxCollider2D>();
		return box.OverlapPoint(position);
	}

	public bool IsTouching(Collider2D col) {
		BoxCollider2D	box = _collider.GetComponent<BoxCollider2D>();
		return box.IsTouching(col);
	}

	public static bool Tag(eFEED tag, eFEED val) {
		// Compares only the top four bits. For example, Tag(TAG_TROUBLE, TROUBLE_END) tests 0x1004
		// & 0xF000 = 0x1000 and returns true.
		if ((int)tag == (0xF000 & (int)val)) {
			return true;
		}
		return false;
	}

	//! 待機中.															<<>>
	override protected int GetStayPlayCount() {
		// Before the (0, 4, 0) check passes, the count is 1 to 3.
		if (!d.IsMaster(0, 4, 0)) {
			return UnityEngine.Random.Range(1, 4);
		}
		// A very hungry or sleepless pig with a target, not yet at its fixed spot, stands for a
		// single cycle so it heads there quickly. A pig heading for food stands 2 to 4 cycles.
		if (d.stomach[0] < 10 || d.sleepiness == 0) {
			if (_force_target.pos != Vector2.zero) {
				if (!IsFixedPos()) {
					return 1;
				}
			}
		}
		if (_force_target.purpose == Utils.ePURPOSE.FOOD) {
			return UnityEngine.Random.Range(2, 5);
		}
		return base.GetStayPlayCount();
	}

	//! 親豚をとめる準備.												<<>>
	override protected void StartStay(PigAnimation.eFACE_DIR from) {
		// A pig that needs its fixed spot gets one stand cycle. Outside events, or on the status
		// event with a one-in-eight roll, standing raises sleepiness below 10 and saves.
		base.StartStay(from);
		if (IsNeedFixedPos()) {
			_play_count = 1;
		}

		if (d.IsMaster(0, 12, 0)) {
			if (d.sleepiness < 10) {
				if (_pm._event == PigManager.eEVENT.NONE || (_pm._event == PigManager.eEVENT.STATUS && UnityEngine.Random.Range(0, 8) == 1)) {
					d.Sleepy();
					d.Save();
				}
			}
		}
	}

	protected override void StartTurn(Utils.sMigration m) {
		// The pre-turn state is kept across chained turns, so GetNextState can return to walking
		// or running afterwards.
		if (_state != eSTATE.TURN) {
			_prev_state	= _state;
		}
		_adjust_turn_migration.dir	= eDIR.IGNORE;

		SetDirection(m.dir, m.side);
		_angle = Utils.GetStandardAngle(_direction, _side);
		if (_backward) {
			_angle = Utils.GetTurnAngle(_angle);
		}
		// 目標の設定.
		if (d.IsMaster(0, 3, 0)) {
			// With food within 100 units, _walk_speed drops to 15 and the target is set 100 units
			// toward the food. Otherwise the pig heads for its fixed spot when needed, straight to
			// a force target within 10 units, or 10 units toward a farther one. With no target, it
			// goes 100 units along the new angle.
			if (_force_target.purpose == Utils.ePURPOSE.FOOD && Vector2.Distance(transform.localPosition, _food.transform.localPosition) < 100f) {
				_walk_speed = 15;
				float angle =Utils.GetAngle(transform.localPosition, _force_target.pos);
				_target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 100f, angle);
			} else if (IsNeedFixedPos()) {
				_force_target.pos	= GetFixedPos();
				_target				= _force_target.pos;
			} else if (_force_target.pos != Vector2.zero && (d.stomach[0] < 10 || d.sleepiness == 0)) {
				_force_target.pos	= GetFixedPos();
				_target				= _force_target.pos;
			} else if (_force_target.pos != Vector2.zero) {
				if (_force_target.Distance(transform.localPosition) < 10f) {
					_target		= _force_target.pos;
				} else {
					_target		= Utils.GetPosFromDistanceAndAngle(transform.localPosition, 10f, _angle);
				}
			} else {
				_target	= Utils.GetPosFromDistanceAndAngle(transform.localPosition, 100f, _angle);
			}
		}
		// A run turn from a side-facing head first centres the face when the turn would end facing
		// elsewhere.
		if (_prev_state == eSTATE.RUN) {
			if (_face_dir != PigAnimation.eFACE_DIR.FRONT && _face_dir != PigAnimation.eFACE_DIR.DOWN && _face_dir != PigAnimation.eFACE_DIR.UP) {
				PigAnimation.eFACE_DIR	next = GetTurnFaceDir(_prev_direction, _direction, _side);
				if (_face_dir != next) {
					_face_dir	= Utils.GetFaceCenter(_face_dir);
				}
			}
			SetRunTurnAnimation();
			PlayActionSound(_clip_run, 1f);
		} else {
			eSTATE	state = _prev_state == eSTATE.WALK ? _prev_state : eSTATE.NONE;
			if (_reserved_state != eSTATE.NONE) {
				state = _reserved_state;
			}
			// TurnAdjustFaceDir can defer the turn. The early return then leaves _state and the
			// refusal counter untouched.
			if (TurnAdjustFaceDir(state)) {
				return;
			}
			SetTurnAnimation();
			PlayActionSound(_clip_walk, 1f);
		}
		_impossible_to_turn = eSIDE.IGNORE;
		_turn_wait_count = 0;
		_state = eSTATE.TURN;

		// Faces the previous side for the start of the turn. OnTurn flips to _side when the
		// animation ends.
		Utils.TurnTo(_prev_side, transform);
	}

	protected override void StartSitting() {
		// On MODE_1, sitting also sets a priority-3 target at the parent with a 1-unit spread, and
		// with no event there is a one-in-four chance that sleepiness rises before the base
		// sitting starts.
		if (_pm._tab == PigManager.eTAB.MODE_1) {
			_generic_target.ChgPriority(3);
			_generic_target.SetTarget(transform.localPosition, 1f, false);
		}

		if (d.IsMaster(0, 12, 0)) {
			if (_pm._event == PigManager.eEVENT.NONE && d.sleepiness < 10 && UnityEngine.Random.Range(0, 4) == 2) {
				d.Sleepy();
				d.Save();
			}
		}

		base.StartSitting();
	}

	//! 親豚を眠らせる準備.											<<>>
	override protected void StartSleep() {
		// Sleep needs a DOWN face and no little pig touching the core. Otherwise the sleep is
		// reserved: the face is steered DOWN and three stand cycles are granted before
		// GetNextState returns SLEEP again.
		if (_face_dir != PigAnimation.eFACE_DIR.DOWN || !IsPossibleToSleep()) {
			if (_face_dir != PigAnimation.eFACE_DIR.DOWN) {
				_to_face_dir = PigAnimation.eFACE_DIR.DOWN;
			}
			_play_count		= 3;
			_reserved_state	= eSTATE.SLEEP;
			SetSleepToCollider();
		} else {
			_prev_state		= _state;
			_state			= eSTATE.SLEEP;
			_sleep_state	= eSLEEP.SLEEP_TO;
			// Sleep length: 20 cycles when born[0] is 0, 30 until the (DATA_ID, 14, 0) check
			// passes, and 60 to 79 after that, since the upper bound is excluded.
			int	boobs_count = d.born[0];
			if (boobs_count == 0) {
				_play_count		= 20;
			} else if (!d.IsMaster(DATA_ID, 14, 0)) {
				_play_count		= 30;
			} else {
				_play_count		= UnityEngine.Random.Range(_gSLEEP_TIME_MIN, _gSLEEP_TIME_MAX);

			}
			_generic_target.ChgPriority(0);
			_generic_target.SetTarget(transform.localPosition, 1f, false);
			_face_dir		= PigAnimation.eFACE_DIR.DOWN;
			float	rand	= 1;
			// Without the (0, 13, 0) check, rand stays 1 and the pose is always NORMAL_1. With it,
			// a 0 drawn from 0 to 5 picks NORMAL_2, one time in six.
			if (d.IsMaster(0, 13, 0)) {
				rand = UnityEngine.Random.Range(0, 6);
			}
			if (rand != 0) {
				_sleep_pose = PigAnimation.eSLEEP_POSE.NORMAL_1;
			} else {
				_sleep_pose = PigAnimation.eSLEEP_POSE.NORMAL_2;
				SetPartsHideSleep();
				SetUpperShadowSleep();
				SetObstacleSleepCollider();
			}

			// On the status screens, the centre-table spot becomes _sleeping_pos and the current
			// spot the status target. Elsewhere, the current spot is kept and the status target
			// sits 60 units above it.
			if (_pm._event == PigManager.eEVENT.STATUS || _pm._tab == PigManager.eTAB.MODE_4 || _pm._tab == PigManager.eTAB.MODE_5) {
				_sleeping_pos			= _gCENTER_POS[(int)_direction, (int)_side];
				_status_sleep_target	= transform.localPosition;
			} else {
				_sleeping_pos			= transform.localPosition;
				_status_sleep_target	= new Vector2(_sleeping_pos.x, _sleeping_pos.y + 60);
			}

			// 眠るタイミングで子豚をランダムに眠りの状態にさせる.
			if (d.IsMaster(1, 12, 0)) {
				// Running little pigs get a sleep countdown: 5 with no births, 10 with fewer than
				// 3, otherwise 20 to 29. Sleeping ticks count these down.
				for (int i = 0; i < _little_pig.Count; i++) {
					LittlePig	pig = (LittlePig)_little_pig[i];
					if (pig != null && pig.running) {
						if (boobs_count == 0) {
							pig._sleep_countdown = 5;
						} else if (boobs_count < 3) {
							pig._sleep_countdown = 10;
						} else {
							pig._sleep_countdown = UnityEngine.Random.Range(20, 30);
						}
					}
				}
			}
				SetSleepToAnimation(PigAnimation.eSLEEP_POSE.IGNORE);
				SetSleepToCollider();
			StopActionSound();

		}
	}

	override protected void StartFeed() {
		// Clears every pending adjustment first, so OnStay cannot start a walk, run, sit or turn
		// while a feed is reserved.
		_adjust_turn_migration		= new Utils.sMigration(eDIR.IGNORE, eSIDE.LEFT);
		_adjust_walk_face_dir		= PigAnimation.eFACE_DIR.MAX;
		_adjust_run_face_dir		= PigAnimation.eFACE_DIR.MAX;
		_adjust_sitting_face_dir	= PigAnimation.eFACE_DIR.MAX;
		// Outside the opening, feeding waits for a DOWN face and free space just as sleep does.
		// During the opening, it starts at once.
		if (d.opening == Data.eOPENING.OFF) {
			if (_face_dir != PigAnimation.eFACE_DIR.DOWN || !IsPossibleToSleep()) {
				if (_face_dir != PigAnimation.eFACE_DIR.DOWN) {
					_to_face_dir = PigAnimation.eFACE_DIR.DOWN;
				}
				_play_count		= 3;
				_reserved_state	= eSTATE.FEED;
				SetSleepToCollider();
				return;
			}
		}

		_prev_state		= _state;
		_state			= eSTATE.FEED;
		_feed_state		= eFEED.START;
		_face_dir		= PigAnimation.eFACE_DIR.DOWN;
		SetPartsHideSleep();
		SetUpperShadowSleep();
		SetSleepToAnimation(PigAnimation.eSLEEP_POSE.IGNORE);
		SetSleepToCollider();
		SetObstacleFeedCollider();
		StopActionSound();

		// Same status-screen rule as StartSleep, but the status target sits 85 units above the
		// sleeping spot.
		if (_pm._event == PigManager.eEVENT.STATUS || _pm._tab == PigManager.eTAB.MODE_4 || _pm._tab == PigManager.eTAB.MODE_5) {
			_sleeping_pos			= _gCENTER_POS[(int)_direction, (int)_side];
			_status_sleep_target	= transform.localPosition;
		} else {
			_sleeping_pos			= transform.localPosition;
			_status_sleep_target	= new Vector2(_sleeping_pos.x, _sleeping_pos.y + 85);
		}
	}

	//! 眠っている間の処理.
	override protected void Sleeping() {
		// In a long NORMAL_1 sleep (60 or more cycles left) outside LOOKIN, a one-in-30 roll rolls
		// the pig into NORMAL_2. Little pigs asleep while climbing are made to get off with a
		// countdown of 5.
		if (_sleep_pose == PigAnimation.eSLEEP_POSE.NORMAL_1 &&
				_pm._event != PigManager.eEVENT.LOOKIN &&
				_play_count >= _gSLEEP_TIME_MIN &&
				d.IsMaster(0, 13, 0) &&
				UnityEngine.Random.Range(0, 30) == 10) {
			_sleep_pose		= PigAnimation.eSLEEP_POSE.NORMAL_2;
			_sleep_state	= eSLEEP.SLEEP_TO;
			SetSleepToCollider();
			SetSleepToAnimation(PigAnimation.eSLEEP_POSE.NORMAL_1);
			SetObstacleSleepCollider();
			for (int i = 0; i < _little_pig.Count; i++) {
				LittlePig	pig = (LittlePig)_little_pig[i];
				if (pig != null && pig._climb && pig._state == eSTATE.SLEEP) {
					pig.StartGetOff();
					pig._play_count			= 0;
					pig._sleep_countdown	= 5;
				}
			}
		}
		// Countdowns at NO_IGNORE or already at 0 are left alone.
		for (int i = 0; i < _little_pig.Count; i++) {
			LittlePig	pig = (LittlePig)_little_pig[i];
			if (pig != null && pig._sleep_countdown != NO_IGNORE && pig._sleep_countdown > 0) {
				pig._sleep_countdown--;
			}
		}
	}

	//! 眠りから覚めたときの処理.
	override protected void FinishedSleep() {
		// Waking clears every running little pig's approach flags, feed state and countdown. Pigs
		// still asleep get a zero play count so they end their sleep on their next update.
		for (int i = 0; i < _little_pig.Count; i++) {
			LittlePig	pig = (LittlePig)_little_pig[i];
			if (pig != null && pig.running) {
				pig._from_back			= false;
				pig._from_front			= false;
				pig._sleep_countdown	= NO_IGNORE;
				if (pig._state == eSTATE.SLEEP) {
					pig._play_count		= 0;
				}
				pig._feed_go_boobs_state	= LittlePig.eFEED_GO_BOOBS_STATE.NONE;
				pig._feed_state				= LittlePig.eFEED_STATE.NONE;
			}
		}
		// Sleepiness restarts after waking unless the (1, 16, 0) check passes.
		if (!d.IsMaster(1, 16, 0)) {
			d.StartSleepy();
			d.Save();
		}
	}

	override protected float SetWalkSpeed() {
		// This fixed 25 is the base for every movement and animation speed above. Only the food
		// approach in StartTurn changes it, to 15.
		return 25f;
	}

	override protected float SetRunSpeed() {
		// Integer bounds with the upper one excluded, so the result is 30 or 31.
		return UnityEngine.Random.Range(30, 32);
	}

	/// <summary>
	/// Used only by PresetViewPosition and AdjustViewPosition, which shift the view object toward
	/// the parent's centre spot.
	/// </summary>
	private Vector3 _view_target_pos	= Vector3.zero;
	private bool 	_view_moved			= false;
	public void ChangeTab(PigManager.eTAB tab) {
		// A pig that is awake finishes its current cycle and re-plans. Its target and force target
		// are dropped, so it does not walk toward a spot chosen for the previous tab.
		if (_state != eSTATE.SLEEP) {
			_play_count	= 1;
		}
		_target = transform.localPosition;
		_force_target.Ignore();
		SetShadowColor(tab);
		_play_area.ChangeTab(tab);
	}

	//! 指で指定した移動先を解除.
	public void Release() {
		_force_target.Ignore();
	}

	override protected bool IsPossibleToSleep() {
			// Any running little pig touching the core blocks sleep and feeding, except during the
			// status event.
			for (int i = 0; i < _little_pig.Count; i++) {
				LittlePig	pig = (LittlePig)_little_pig[i];
				if (pig != null && pig.running && pig._core_collision && _pm._event != PigManager.eEVENT.STATUS) {
					return false;
				}
			}
		return true;
	}

	// タブを切り換え、見やすいように移動中はfalseを返し、到着とおもったらtrueを返す.
	override public bool IsFitScreen() {
		// Until the (0, 3, 0) check passes, the pig always counts as fitting. A pig that needs its
		// fixed spot fits only once IsFixedPos holds.
		if (!d.IsMaster(0, 3, 0)) {
			return true;
		}

		if (IsNeedFixedPos()) {
			if (!IsFixedPos()) {
				return false;
			} else {
				return true;
			}
		}

		bool	ret = true;
		int		h = 20;
		int		b = 40;
		// Margins are 20 sideways and at the top and 40 at the bottom, or 50 and 60 with fewer
		// than two births. For example, with the left limit at x −200, the pig must be right of
		// −180 (or −150).
		if (d.born[0] < 2) {
			h = 50;
			b = _gSLEEP_TIME_MIN;
		}
		if (transform.localPosition.x < _AREA_LIMIT_L_TOP.transform.localPosition.x + h) {
			ret = false;
		}
		if (transform.localPosition.x > _AREA_LIMIT_R_BOTTOM.transform.localPosition.x - h) {
			ret = false;
		}
		if (transform.localPosition.y > _AREA_LIMIT_L_TOP.transform.localPosition.y - h) {
			ret = false;
		}
		if (transform.localPosition.y < _AREA_LIMIT_R_BOTTOM.transform.localPosition.y + b) {
			ret = false;
		}
		return ret;
	}

	override protected Vector2 GetFitScreenTarget() {
		if (!IsNeedFixedPos()) {
			// The target is the centre of the area between the two limit objects, raised by 50 on
			// MODE_3.
			float	x = _AREA_LIMIT_L_TOP.transform.localPosition.x + (_AREA_LIMIT_R_BOTTOM.transform.localPosition.x - _AREA_LIMIT_L_TOP.transform.localPosition.x) * 0.5f;
			float	y = _AREA_LIMIT_R_BOTTOM.transform.localPosition.y + (_AREA_LIMIT_L_TOP.transform.localPosition.y - _AREA_LIMIT_R_BOTTOM.transform.localPosition.y) * 0.5f;
			if (_pm._tab != PigManager.eTAB.MODE_3) {
				return new Vector2(x, y);
			} else {
				return new Vector2(x, y + 50);
			}

		} else {
			return GetFixedPos();
		}
	}

	protected bool IsFixedPos() {
		// The status screens and MODE_4 need the exact spot (within 0.1). Elsewhere, within 40
		// units counts, or within 20 in x and 50 in y.
		if (_pm._event == PigManager.eEVENT.STATUS || _pm._tab == PigManager.eTAB.MODE_5) {
			// ステータス画面.
			if (Vector2.Distance(transform.localPosition, (Vector2)PlayArea._gSTATUS_PARENT_POS) < 0.1f) {
				return true;
			}
		} else if (_pm._tab == PigManager.eTAB.MODE_4) {
			if (Vector2.Distance(transform.localPosition, GetCollectionTabPos()) < 0.1f) {
				return true;
			}
		} else {
			// For example, dx 30 and dy 30 give a distance of about 42.4, which is over 40, and dx
			// is not below 20, so the pig is not yet at its spot.
			Vector2	target = GetFixedPos();
			// 標準.
			if (Vector2.Distance(transform.localPosition, target) < 40f) {
				return true;
			}
			float	xx = Mathf.Abs(transform.localPosition.x - target.x);
			float	yy = Mathf.Abs(transform.localPosition.y - target.y);
			if (xx < 20f && yy < 50) {
				return true;
			}
		}
		return false;
	}

	protected virtual bool IsNeedFixedPos() {
		// Stomach below 10 or sleepiness 0 sends the pig to its fixed spot. Several target and
		// count choices above depend on this.
		if (d.stomach[0] < 10 ||
				d.sleepiness == 0) {
			return true;
		}
		return false;
	}

	protected override bool IsValidRun() {
		// Running requires the (0, 8, 0) check, sleepiness above 1 and stomach at least 10.
		if (d.IsMaster(0, 8, 0) && d.sleepiness > 1 && d.stomach[0] >= 10) {
			return true;
		}
		return false;
	}

	//! 次に取るべき行動を検索.										<<>>
	override protected eSTATE GetNextState() {
		// A one-time first state wins, then a reserved sleep or feed. After that the current state
		// weights the next one, and at the end a pig heading for food is kept at a walk.
		eSTATE	ret = eSTATE.STAY;
		if (_first_state != eSTATE.NONE) {
			ret				= _first_state;
			_first_state	= eSTATE.NONE;
		} else if (_reserved_state != eSTATE.NONE) {
			ret					= _reserved_state;
			_reserved_state	= eSTATE.NONE;
		} else if (_state == eSTATE.STAY) {
			if (d.IsMaster(1, 16, 0) && 
					d.sleepiness == 10 && d.milk == 100 &&
					d.stomach[0] < 10 &&
					IsFixedPos()) {
				return eSTATE.FEED;
			}
			// From STAY, draws 0 to 6: 0 to 2 (or any sleepiness under 5) stay, or sleep when
			// sleepless and at the fixed spot. 3 to 5 turn. 6 runs when excited and allowed,
			// otherwise walks, or stays while the (0, 3, 0) check fails.
			int	rand = UnityEngine.Random.Range(0, 7);
			if (rand <= 2 || d.sleepiness < 5) {
				if (d.IsMaster(0, 12, 0) &&
						d.sleepiness == 0 &&
						IsFixedPos()) {
					ret	= eSTATE.SLEEP;
				} else {
					ret	= eSTATE.STAY;
				}
			} else if (rand <= 5) {
				ret	= eSTATE.TURN;
			} else if (rand <= 6) {
				if (_sub_state == eSUB_STATE.EXCITING && IsValidRun()) {
					ret	= eSTATE.RUN;
				} else {
						// 動かない.
					if (d.IsMaster(0, 3, 0)) {
						ret	= eSTATE.WALK;
					} else {
						ret = eSTATE.STAY;
					}
				}
			} else if (d.IsMaster(DATA_ID, WALK_FR, 0) && !d.IsMaster(DATA_ID, STUP_DW, 0)) {
				// 前(1)
				ret	= eSTATE.WALK;
			} else if (d.IsMaster(DATA_ID, STUP_DW, 0) && !d.IsMaster(DATA_ID, WALK_DW, 0)) {
				// 立ち下向き(11)
				ret	= eSTATE.STAY;
			} else if (d.IsMaster(DATA_ID, WALK_DW, 0) && !d.IsMaster(DATA_ID, STUP_UP, 0)) {
				// 歩き下向き(5)
				ret	= eSTATE.WALK;
			} else if (d.IsMaster(DATA_ID, STUP_UP, 0) && !d.IsMaster(DATA_ID, WALK_UP, 0)) {
				// 立ち上向き(12)
				ret	= eSTATE.STAY;
			} else if (d.IsMaster(DATA_ID, WALK_UP, 0) && !d.IsMaster(DATA_ID, RUN_FR, 0)) {
				// 歩き上向き(7)
				ret	= eSTATE.WALK;
			} else if (d.IsMaster(DATA_ID, RUN_FR, 0) && !d.IsMaster(DATA_ID, SITTING_FR, 0)) {
				// 走り前向き(10)
				ret	= eSTATE.RUN;
			} else if (d.IsMaster(DATA_ID, SITTING_FR, 0) && !d.IsMaster(DATA_ID, 12, 0)) {
				// すわり前向(13)
				ret	= eSTATE.STAY;
			}
		}
		else if (_state == eSTATE.WALK) {
			// From WALK, draws 0 to 11: 3 in 12 keep moving (running if excited and allowed), 2 in
			// 12 turn, and 7 in 12 stand.
			int	rand = UnityEngine.Random.Range(0, 12);
			if (rand <= 2) {
				if (_sub_state == eSUB_STATE.EXCITING && IsValidRun()) {
					ret	= eSTATE.RUN;
				} else {
					ret	= eSTATE.WALK;
				}
			} else if (rand <= 4) {
				ret	= eSTATE.TURN;
			} else if (rand <= 11) {
				ret	= eSTATE.STAY;
			}
		}
		else if (_state == eSTATE.RUN) {
			// From RUN, draws 0 to 7: 0 to 4 keep running if still allowed, otherwise walk. 5 and
			// 6 turn, and 7 walks.
			int	rand = UnityEngine.Random.Range(0, 8);
			if (rand <= 4) {
				if (_sub_state == eSUB_STATE.EXCITING && IsValidRun()) {
					ret	= eSTATE.RUN;
				} else {
					ret	= eSTATE.WALK;
				}
			} else if (rand <= 6) {
				ret	= eSTATE.TURN;
			} else {
				ret	= eSTATE.WALK;
			}
		}
		else if (_state == eSTATE.TURN) {
			// After a turn, 3 in 4 return to the pre-turn state, with a run falling back to a walk
			// when no longer allowed, and 1 in 4 turns again.
			int	rand = UnityEngine.Random.Range(0, 4);
			if (rand <= 2) {
				if (_prev_state == eSTATE.RUN && !IsValidRun()) {
					ret	= eSTATE.WALK;
				} else {
					ret	= _prev_state;
				}
			} else {
				ret	= eSTATE.TURN;
			}
		}
		else if (_state == eSTATE.SLEEP) {
			ret	= eSTATE.STAY;
		}
		else if (_state == eSTATE.FEED) {
			ret	= eSTATE.STAY;
		}
		// The FEED return above leaves early, so only the other results pass through this food
		// override.
		if (_force_target.purpose == Utils.ePURPOSE.FOOD) {
			if (ret == eSTATE.RUN) {
Log("Force WALKING");
				ret = eSTATE.WALK;
			}
		}
		return ret;
	}

	private void OpInitParent() {
		// Resets every colour layer to its normal look (plain body and shadow, brown mix on the
		// upper shadow) and hides the boobs. OpeningRestart and the end of RestartLoop call it.
		_disappear_run = false;
		Color	c = Color.white;
		_cb_body.SetOverall(Library_SpriteStudio.KindColorOperation.NON,		ref c);
		_cb_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.NON,		ref c);
		c = Utils.Color(121, 73, 45, 0.7f);
		_cb_upper_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.MIX,	ref c);
		_boobs.SetBoobsOverall(Library_SpriteStudio.KindColorOperation.NON, c);
		_boobs.Invisible();
	}

	override protected Color DisappearLoop() {
		// Applies the same fade colour to the boobs with ADD while the base fade is running, so
		// they fade along with the body.
		Color	ret = base.DisappearLoop();
		if (_disappear_run) {
			_boobs.SetBoobsOverall(Library_SpriteStudio.KindColorOperation.ADD, ret);
		}
		return ret;
	}

	public void ForceDisappear() {
		// Adds white to every layer, including the boobs, which turns the whole pig white at once.
		// The upper body is skipped when it has no colour blend.
		Color	c = Color.white;
		_boobs.SetBoobsOverall(Library_SpriteStudio.KindColorOperation.ADD, c);
		_cb_body.SetOverall(Library_SpriteStudio.KindColorOperation.ADD,	ref c);
		_cb_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.ADD,	ref c);
		if (_cb_upper_body != null ) {
			_cb_upper_body.SetOverall(Library_SpriteStudio.KindColorOperation.ADD,	ref c);
		}
		_cb_upper_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.ADD,	ref c);
		_disappear_run = false;
	}


	/// <summary>
	/// Timing for RestartLoop: the first limit covers the hidden phase, and RESTART_END_LIMIT_TIME
	/// the wait after the sprites reappear.
	/// </summary>
	private float	RESTART_END_LIMIT_TIME = 0;
	private float		_restart_limit_time = 0f;
	private float		_restart_elaspe_time = 0f;
	public void OpeningRestartLimitSet(float limit_time, float end_limit_time) {
		_restart_limit_time	= limit_time;
		RESTART_END_LIMIT_TIME	= end_limit_time;
	}

	/// <summary>
	/// Makes the pig invisible, facing DOWNWARD and LEFT in HIBER, with its shadows hidden and
	/// colliders shrunk, then starts the restart timer. FixedUpdate drives the timer through
	/// RestartLoop only while the opening is active.
	/// </summary>
	public void OpeningRestart(float limit_time, float end_limit_time) {
		Log("");
		OpInitParent();
		_direction	= eDIR.DOWNWARD;
		_side		= eSIDE.LEFT;
		_state = eSTATE.HIBER;
		_feed_state	= eFEED.NONE;
		SetPartsHideDefault();
		SetUpperShadowDefault();
		Vector2	pos = GetFixedPos();
		SetTransparent(_upper_sprite);
		SetTransparent(_sprite);
		SetColliderHibernation();
		_upper_shadow.HideSetForce(_upper_shadow.IDGetParts("shadow_L"), true, true);
		_shadow.HideSetForce(_shadow.IDGetParts("shadow_L"), true, true);

		_restart_limit_time		= limit_time;
		_restart_elaspe_time	= 0f;
		RESTART_END_LIMIT_TIME	= end_limit_time;
		_restart_state = eRESTART_STATE.START;
	}

	protected void RestartLoop() {
		// In START, time adds up until the limit, then the body sprites reappear, the background
		// turns to spring and END begins with the end limit. In END, a positive limit is waited
		// out before the colours and shadows are restored and Opening is told the pig is back.
		if (_restart_state == eRESTART_STATE.START) {
			_restart_elaspe_time += Time.deltaTime;
			if (_restart_elaspe_time >= _restart_limit_time) {
				SetAppear(_upper_sprite);
				SetAppear(_sprite);
				_restart_limit_time		= RESTART_END_LIMIT_TIME;
				_restart_elaspe_time	= 0f;
				_restart_state			= eRESTART_STATE.END;
				_pm.SetBgSeasonColor(Data.eSEASON.SPRING);
				Log("Loop End");
			}
		} else if (_restart_state == eRESTART_STATE.END) {
			if (_restart_limit_time > 0) {
				_restart_elaspe_time += Time.deltaTime;
				if (_restart_elaspe_time >= _restart_limit_time) {
					Log("Loop Wait End");
					OpInitParent();
					SetShadowHideSetForceDefault();
					SetAppear(_upper_shadow);
					SetAppear(_shadow);
					_restart_limit_time		= 0f;
					_restart_elaspe_time	= 0f;
					_restart_state = eRESTART_STATE.NONE;
					Opening	op = _pm.gameObject.GetComponent<Opening>();
					op.PigRestarted();
					op._title.StartEnergySounds();
				}
			} else {
				// With an end limit of 0, END waits for the upper sprite's animation to finish and
				// then waits one more second.
				if (!_upper_sprite.AnimationCheckPlay()) {
					_restart_limit_time		= 1f;
					_restart_elaspe_time	= 0f;
				}
			}
		}
	}

	//! 冬眠開始.
	public void StartHibernation() {
		// Stops the oink, places the pig at the hibernation spot facing DOWNWARD and LEFT, shrinks
		// its colliders and starts the hibernation animation on all four layers.
		StopOink();
		transform.localPosition = GetHibernationPos();
		_direction	= eDIR.DOWNWARD;
		_side		= eSIDE.LEFT;
		_state = eSTATE.HIBER;
		SetPartsHideDefault();
		SetUpperShadowDefault();
		Vector2	pos = GetFixedPos();
		SetColliderHibernation();
		SetShadowHideSetForceDefault();
		SetHibernation(_upper_sprite);
		SetHibernation(_sprite);
		SetHibernation(_upper_shadow);
		SetHibernation(_shadow);
		// 落ち葉.
		SetShadowColor(PigManager.eTAB.MODE_1);
	}

	protected void OnHiber() {
		// Once _hiber_to_stand is set, the pig waits for the stand-up animation, then returns to
		// STAY facing FRONT with full-size colliders, shows a heart and unlocks the status screen.
		// Until then it keeps drifting to its hibernation spot.
		if (_hiber_to_stand) {
			if (!_upper_sprite.AnimationCheckPlay()) {
				_state = eSTATE.STAY;
				_face_dir = PigAnimation.eFACE_DIR.FRONT;
				SetColliderEndHibernation();
				SetNextBehavior();
				_hiber_to_stand = false;
				_feelings.FeelingsHeart(_direction, 1, 1.2f);
				_pm._status.UnlockCallback();
			}
		} else {
			MoveHibePos();
		}
	}

	private void MoveHibePos() {
		// Moves at 200 units per second: to 40 below the status spot on MODE_2, to 30 right and 10
		// above the hibernation spot on MODE_5, and otherwise to the hibernation spot.
		if (_pm._tab == PigManager.eTAB.MODE_2) {
			Vector2	pos	= PlayArea._gSTATUS_PARENT_POS;
			pos = new Vector2(pos.x, pos.y - 40f);
			transform.localPosition = Vector2.MoveTowards(transform.localPosition, pos, 200 * Time.deltaTime);
		}  else if (_pm._tab == PigManager.eTAB.MODE_5) {
			Vector2	pos	= GetHibernationPos();
			pos = new Vector2(pos.x + 30f, pos.y + 10f);
			transform.localPosition = Vector2.MoveTowards(transform.localPosition, pos, 200 * Time.deltaTime);
		} else {
			transform.localPosition = Vector2.MoveTowards(transform.localPosition, GetHibernationPos(), 200 * Time.deltaTime);
		}
	}

	private void SetColliderHibernation() {
		// Zero-size boxes leave the side, core and flat colliders nothing to overlap while
		// hibernating. SetColliderEndHibernation restores the saved sizes.
		PigCollider.SetParnetPigSleep(_direction, _collider.transform);
		_L_collider.GetComponent<BoxCollider2D>().size = Vector2.zero;
		_R_collider.GetComponent<BoxCollider2D>().size = Vector2.zero;
		_core_collider.GetComponent<BoxCollider2D>().size = Vector2.zero;
		_flat_collider.GetComponent<BoxCollider2D>().size = Vector2.zero;
	}

	private void SetColliderEndHibernation() {
		_core_collider.GetComponent<BoxCollider2D>().size = _default_core_collider_size;
		_flat_collider.GetComponent<BoxCollider2D>().size = _default_flat_collider_size;
		_L_collider.GetComponent<BoxCollider2D>().size = _default_L_collider_size;
		_R_collider.GetComponent<BoxCollider2D>().size = _default_R_collider_size;
	}

	private Vector2 StatusTabPos() {
		Vector2	target;
		// Above the character button, the pig uses the status spot. Below it, a pig more than 45
		// units off either screen edge is parked 80 units beyond that edge. A pig still on screen
		// goes off the side where the status spot lies, at 50 below the node button.
		if (transform.localPosition.y > _sm.GetCharacterButtonY()) {
			target = PlayArea._gSTATUS_PARENT_POS;
		} else {
			if (transform.localPosition.x < AreaLimit._screen_left - 45f) {
				target = new Vector2(AreaLimit._screen_left - 80f, PlayArea._gSTATUS_PARENT_POS.y - 20f);
			} else if (transform.localPosition.x > AreaLimit._screen_right + 45f) {
				target = new Vector2(AreaLimit._screen_right + 80f, PlayArea._gSTATUS_PARENT_POS.y - 20f);
			} else {
				if (PlayArea._gSTATUS_PARENT_POS.x < AreaLimit._screen_center.x) {
					target = new Vector2(AreaLimit._screen_left - 80f, _sm.GetNodeButtonY() - 50f);
				} else {
					target = new Vector2(AreaLimit._screen_right + 80f, _sm.GetNodeButtonY() - 50f);
				}
			}
		}
		return target;
	}

	public Vector2 GetHibernationPos() {
		// Centred on the screen, 30 units above the y of _default_pos.
		return new Vector2(AreaLimit._screen_center.x, _default_pos.y + 30f);
	}

	private Vector2 GetCollectionTabPos() {
		return new Vector2(AreaLimit._screen_center.x, AreaLimit._screen_center.y + 80f);
	}

	private Vector2 GetFixedPos() {
		// Checked in order: the status screens, then MODE_4, then hibernation, then the
		// STONE_CIRCLE table, then the normal centre table for the current direction and side.
		if (_pm._event == PigManager.eEVENT.STATUS || _pm._tab == PigManager.eTAB.MODE_5) {
			return StatusTabPos();
		} else {
			if (_pm._tab == PigManager.eTAB.MODE_4) {
				return GetCollectionTabPos();
			} else {
				if (d.IsHibernation()) {
					return GetHibernationPos();
				} else {
					if (_pm._event == PigManager.eEVENT.STONE_CIRCLE) {
						return _gCENTER_POS_2[(int)_direction, (int)_side];
					} else {
						return _gCENTER_POS[(int)_direction, (int)_side];
					}
				}
			}
		}
	}

	private void PresetViewPosition() {
		// Finds how far the parent's centre-table spot, in world space, is from where the parent
		// stands now, and aims the view object that far along.
		Vector2	subtracted_pos = (Vector2)Utils.InverseToWorldPosition(_gCENTER_POS[(int)_direction, (int)_side]) - (Vector2)transform.position;
		_view_target_pos = new Vector3(Utils._view_obj.position.x + subtracted_pos.x, Utils._view_obj.position.y + subtracted_pos.y, Utils._view_obj.position.z);
		_view_moved = true;
	}

	private void AdjustViewPosition() {
		if (_view_moved) {
			// Moves the view object 0.1 units per second. Once it is within 0.02, its children are
			// collected into a list first, because changing parents while iterating the transform
			// would disturb the loop.
			Utils._view_obj.position = Vector2.MoveTowards(Utils._view_obj.position, _view_target_pos, 0.1f * Time.deltaTime);
			if (Vector2.Distance(_view_target_pos, Utils._view_obj.position) < 0.02f) {
				_view_target_pos = Vector3.zero;
				_view_moved = false;
				// Assigning Transform.parent keeps world positions. Detaching the children,
				// zeroing the view, then reattaching them leaves them where they are on screen
				// while the view's local position resets.
				System.Collections.ArrayList	list = new System.Collections.ArrayList();
				foreach (Transform child in Utils._view_obj) {
					list.Add(child);
				}

Log("[START] " + list.Count);
				for (int i = 0; i < list.Count; i++) {
					Transform trans = (Transform)list[i];
					trans.parent = null;
				}
				Utils._view_obj.localPosition = new Vector3(0, 0, 0);
				for (int i = 0; i < list.Count; i++) {
					Transform trans = (Transform)list[i];
					trans.parent = Utils._view_obj;
				}
Log("[END]");
			}
		}
	}

	public void OpeningFeed() {
		// Places the pig 5 units left and 100 below its fixed spot. During the opening StartFeed
		// starts at once, and the state is then forced past START to FEEDING with the boobs
		// already visible.
		_direction	= eDIR.HORIZONTAL;
		_side		= eSIDE.LEFT;
		Vector2	pos = GetFixedPos();
		transform.localPosition = new Vector2(pos.x - 5, pos.y - 100);
		StartFeed();
		SetShadowColor(PigManager.eTAB.MODE_2);
		_boobs.SetBoobsAll(_direction, _side);
		_boobs.Visible(0.8f);
		_feed_state = eFEED.FEEDING;
		SetPartsHideSleep();
		SetUpperShadowSleep();
		SetFeedAnimation();
		SetSleepCollider();
		Utils.TurnTo(_side, transform);
	}

	//! 画面上のボタンを避ける.
	private void AvoidButton(Table button) {
		// Reacts only to raised (CONVEX) buttons, with the pig within 30 units of the screen edges
		// and past its first walk check. The pig is nudged out of the button's way.
		if (button._table_state != Table.eTABLE_STATE.CONVEX) {
			return;
		}
		Vector3	pos = transform.localPosition;
		if (pos.x <= AreaLimit._screen_left - 30f || pos.x >= AreaLimit._screen_right + 30f) {
			return;
		}
		if (!d.IsMaster(DATA_ID, WALK_FR, 0)) {
			return;
		}

		// On MODE_2, the pig moves half a unit per tick away from the character or level button's
		// y, and always down for the node button. The other tabs move it 1 unit. The target
		// follows, so the walk logic does not pull it back.
		float	step = 0.5f;
		bool	moved = false;
		if (_pm._tab == PigManager.eTAB.MODE_2) {
			if (button._type == Table.eBUTTON.CHARACTER) {
				pos.y += (_pm._status.GetCharacterButtonY() < pos.y) ? step : -step;
				moved = true;
			} else if (button._type == Table.eBUTTON.LEVEL) {
				pos.y += (_pm._status.GetLevelButtonY() < pos.y) ? step : -step;
				moved = true;
			} else if (button._type == Table.eBUTTON.NODE) {
				pos.y -= step;
				moved = true;
			}
		} else if (_pm._tab == PigManager.eTAB.MODE_3) {
			if (button._type == Table.eBUTTON.MEAL) {
				pos.y += 1f;
				moved = true;
			}
		} else if (_pm._tab == PigManager.eTAB.MODE_4) {
			if (button._type == Table.eBUTTON.COLLECTION) {
				pos.y += 1f;
				moved = true;
			}
		} else if (_pm._tab == PigManager.eTAB.MODE_5 && button._type == Table.eBUTTON.SETTING) {
			SettingButton	setting = (SettingButton)button;
			switch (setting._setting_type) {
			case SettingButton.eSETTING_TYPE.VOLUME:
			case SettingButton.eSETTING_TYPE.REVIEW:
				pos.x += 1f;
				moved = true;
				break;
			case SettingButton.eSETTING_TYPE.RECOMMEND:
			case SettingButton.eSETTING_TYPE.LANG_EN:
				pos.x += 1f;
				pos.y += 1f;
				moved = true;
				break;
			case SettingButton.eSETTING_TYPE.LANG_JA:
			case SettingButton.eSETTING_TYPE.LANG_KO:
			case SettingButton.eSETTING_TYPE.LANG_CN:
				pos.y += 1f;
				moved = true;
				break;
			}
		}
		if (moved) {
			transform.localPosition	= pos;
			_target					= pos;
		}
	}

	public void OnPigCoreTriggerStay2D(Collider2D other) {
		// Buttons are only avoided outside MODE_1, and only for objects on the ITEM layer that
		// carry a Table.
		if (_pm._tab != PigManager.eTAB.MODE_1 && other.gameObject.layer == LayerMask.NameToLayer("ITEM")) {
			Table	table = other.gameObject.GetComponent<Table>();
			if (table != null) {
				AvoidButton(table);
			}
		}
	}

	override protected void ContinueGotoScreen() {
		// When already heading the way the force target lies, or within 20 units of it, the pig
		// moves straight on. Otherwise a far target can keep the current heading, and any other
		// case turns toward the target or, if the turn is refused, stands.
		Utils.sMigration	m = _force_target.GetMigration(transform.localPosition);
		if (_direction == m.dir && _side == m.side || 20f > _force_target.Distance(transform.localPosition)) {
			// ごはんを食べたいとき.
			if (_force_target.purpose == Utils.ePURPOSE.FOOD) {
				// Aims the body so that the nose, not the origin, lands on the food. For example,
				// a nose 30 units right of the origin and food at (100, 0) give a target of (70,
				// 0).
				Vector2	nose_diff = new Vector2(PartsPos(ePARTS.NOSE).x - transform.localPosition.x, PartsPos(ePARTS.NOSE).y - transform.localPosition.y);
				_angle = Utils.GetAngle(transform.localPosition, _force_target.pos);
				_target = _force_target.pos - nose_diff;
			} else {
				float	distance	= TargetDistance(UnityEngine.Random.Range(10, 25));
				_angle	= Utils.GetAngle(transform.localPosition, _force_target.pos);
				_target	= Utils.GetPosFromDistanceAndAngle(transform.localPosition, distance, _angle);
			}

			StartMoving();
			// ごはんを食べたいとき.
			if (_force_target.purpose == Utils.ePURPOSE.FOOD) {
				_to_face_dir = PigAnimation.eFACE_DIR.DOWN;
			}
		} else {
			// Beyond 30 units, a heading within ±30° of the direct angle keeps going forward one
			// time in three. Within 5 units, the pig takes a 10 to 24 unit step toward the target.
			float	d = Vector2.Distance(transform.localPosition, _force_target.pos);
			bool	force_forward = false;
			if (d > 30) {
				float	origin_distance = Utils.GetStandardAngle(_direction, _side);
				float	direct_distance = Utils.GetAngle(transform.localPosition, _force_target.pos);
				float	delta_angle = Mathf.DeltaAngle(origin_distance, direct_distance);
				if (delta_angle < 30 && delta_angle > -30 && UnityEngine.Random.Range(0, 3) == 0) {
					force_forward = true;
					_angle = origin_distance;
				}
			} else if (d < 5) {		// おっぱいのすぐ近くでマグネットしておむかえ.
				float	distance	= TargetDistance(UnityEngine.Random.Range(10, 25));
				_angle	= Utils.GetAngle(transform.localPosition, _force_target.pos);
				_target	= Utils.GetPosFromDistanceAndAngle(transform.localPosition, distance, _angle);
				StartMoving();
			}

			// Going forward moves 10 to 19 units along the current angle and re-derives direction
			// and side from that angle. Otherwise the pig turns one step toward the target.
			if (force_forward) {
				float	distance	= TargetDistance(UnityEngine.Random.Range(10, 20));
				_target				= Utils.GetPosFromDistanceAndAngle(transform.localPosition, distance, _angle);
				_angle				= Utils.GetAngle(transform.localPosition, _target);
				Utils.sMigration	next = Utils.GetMigration(_angle);
				SetDirection(next.dir, next.side);
				StartMoving();
			} else {
				Utils.sMigration	next	= Utils.GetNextToTarget(_direction, _side, m);
				if (IsPossibleToTurn(_direction, _side, next)) {
					StartTurn(next);
				} else {
					StartStay(_face_dir);
				}
			}
		}
	}

	override protected void SetUpperShadowDefault() {
		// The upper shadow's parent sits at z 10 normally and is pushed to z 1010 while lying down
		// or feeding.
		_upper_shadow.transform.parent.localPosition = new Vector3(0f, 0f, 10f);
	}

	override protected void SetUpperShadowSleep() {
		_upper_shadow.transform.parent.localPosition = new Vector3(0f, 0f, 1010f);
	}

}
