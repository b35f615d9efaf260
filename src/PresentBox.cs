/*
 * Drives a present box that appears on the play area, lets a pig step into it wearing its ribbon,
 * and can carry a happy-point reward as either a video bonus or a gift. While running, each
 * FixedUpdate runs the branch for the current _box_state, and most branches wait for the front
 * sprite's clip to stop before moving to the next state. A second, smaller state in
 * _pig_enter_state moves the ribbon onto the entering pig's face and back again. The public calls
 * (Appear, the balloon and gift variants, Restart, Pause, Exit, Touch, PlayedVideo, EnterBox,
 * ExitBox) start the clips and set the first state, and the update loop finishes each transition.
 * The first FixedUpdate calls Init, which hides and deactivates the object, so a box is only shown
 * by an appear call made after that step.
 */
using UnityEngine;
using Library_SpriteStudio;
using Library_SpriteStudio.Utility;
using Library_SpriteStudio.Control;

/// <summary>
/// A box is unlocked when d.present_box[box] is 1: it then plays the full appear and exit clips and
/// keeps a working collider. Otherwise it plays only the short lock clips and its collider has zero
/// size.
/// </summary>
public class PresentBox : StateObject
{
	// --------
	//  BOX表現状態
	// --------
	public enum eBOX_STATE
	{
		/// <summary>
		/// FixedUpdate has no branch for NONE or LOCK, so a box in either state only changes
		/// through a public call.
		/// </summary>
		NONE			= -1,		// 無し
		APPEAR			= 1,		// 出現（鍵あり）
		NORMAL			= 2,		// 通常
		PAUSE			= 3,		// ポーズ
		EXIT			= 4,		// 退場
		LOCK			= 5,		// 出現ロック
		VIDEO_APPEAR	= 6,		// 出現（鍵なし）
		VIDEO_NORMAL	= 7,		// 通常
		GIFT_APPEAR		= 8,		// 出現（ギフト）
		GIFT_NORMAL		= 9,		// 通常
		WAIT_PARTICLE_END	= 10,	// パーティクル終了待ち
	};
	
	// --------
	//  BOX吹き出し状態
	// --------
	private enum eBALLOON
	{
		/// <summary>
		/// SetBalloonAnimation multiplies these values by 9 to pick the balloon frames: 0–8, 9–17
		/// and 18–26.
		/// </summary>
		WELCOME_BACK	= 0,		// おかえり
		VIDEO			= 1,		// おまけ
		THANK_YOU		= 2,		// ありがとう
	};
	
	// --------
	//  ピッグの入り口状態
	// --------
	public enum ePIG_ENTER_STATE
	{
		NONE			= -1,
		/// <summary>
		/// EnterBox sets START_ENTER. PigEnterBox moves it to ENTER when the front clip stops, and
		/// ENTER then holds until ExitBox sets EXIT_BOX. PigEnterBox returns it to NONE once the
		/// ribbon clip ends.
		/// </summary>
		START_ENTER		= 0,		// 入り口出現待ち
		ENTER			= 1,		// 出現中
		EXIT_BOX		= 2,		// 退場待ち
	};
	
	/// <summary>
	/// Indexes d.present_box and the ten-entry ribbon and shadow tables, so its int value must lie
	/// in 0..9 whenever those animations run.
	/// </summary>
	public  Data.eBOX		_box			= Data.eBOX.NONE;
	public  eBOX_STATE		_box_state		= eBOX_STATE.NONE;
	public  ePIG_ENTER_STATE	_pig_enter_state	= ePIG_ENTER_STATE.NONE;
	
	private Script_SpriteStudio_Root		_sprite_balloon;				// スプライトへの参照
	/// <summary>
	/// The balloon is a child of the box, so moving the box in z also moves it. SetZPosition writes
	/// this recorded world depth back each step.
	/// </summary>
	private float						_balloon_world_z;
	private TextMesh					_happy_text;
	public  TableMini					_pedestal;

	// --------
	//  スプライト番号
	// --------
	protected ZOrderManager					_zoder;
	/// <summary>
	/// Slots are indexed by RIBN, FRNT, BACK and SHDW. Start fills them.
	/// </summary>
	private  Script_SpriteStudio_Root[]		_sprite			= new Script_SpriteStudio_Root[4]{null, null, null, null};
	public   int							_happy_point;
	/// <summary>
	/// Ribbon variant for each box. SetAppearRibbonAnimation allots 6 frames per variant, so box 3
	/// maps to variant 1 and frames 6–11.
	/// </summary>
	private static int[]					_gRIBBON_TYPE = {0, 0, 1, 2, 3, 4, 5, 6, 7, 3};
	/// <summary>
	/// Shadow variant for each box. Variants are 14 frames apart starting at frame 6, so box 5 maps
	/// to variant 1 and a start frame of 20.
	/// </summary>
	private static int[]					_gSHADOW_TYPE = {0, 0, 0, 0, 0, 1, 1, 1, 2, 2};
	/// <summary>
	/// Indexed by (int)d.lang. It has four entries, so that value must be 0..3.
	/// </summary>
	private static readonly string[]		RUN_STR = {"run", "run_ja", "run", "run"};
	/// <summary>
	/// EnterTarget reads this as [direction, side]. With seven rows and two columns, the pig's
	/// direction must cast to 0..6 and its side to 0..1. For example, row 0 gives (5,3) for side 0
	/// and (-5,3) for side 1.
	/// </summary>
	private Vector2[,]	_gOFFSET = new Vector2[,]{
		{new Vector2(5f, 3f), new Vector2(-5f, 3f)},
		{new Vector2(0f, 6f), new Vector2(0f, 0f)},
		{new Vector2(0f, 5f), new Vector2(0f, 5f)},
		{new Vector2(0f, 5f), new Vector2(0f, 5f)},
		{new Vector2(0f, 5f), new Vector2(0f, 5f)},
		{new Vector2(-5f, 5f), new Vector2(5f, 5f)},
		{new Vector2(0f, 6f), new Vector2(0f, 6f)},
	};
	// リボンパーツ
	private const int	RIBN					= 0;

	// おかし箱前パーツ
	private const int	FRNT					= 1;

	// おかし箱後ろパーツ
	private const int	BACK					= 2;

	// おかし箱影パーツ
	private const int	SHDW					= 3;

	/// <summary>
	/// Colour blend of the shadow sprite, taken once in Start. SetShadowColor rewrites it on every
	/// appear.
	/// </summary>
	private ColorBlendOverwrite	_cb_shadow;
	
	// リボンのデフォルトサイズ
	private Vector2		_default_ribbon_size;

	// 通知クラス
	private TabManager	_notification			= null;
	
	// ブタとの当たり判定
	private BoxCollider2D	_box_collider;
	/// <summary>
	/// Restored whenever the box becomes enterable. Lock, Pause and Exit set the size to zero so
	/// that no pig nose can overlap it.
	/// </summary>
	private Vector2			_default_collider_size;	// 当たり判定のデフォルトサイズ
	
	// ブタの入り口の状態
	private LittlePig	_enter_pig;
	
	// 経過時間
	private float	_elaspe_time	= 0f;

	// 制限時間
	private int		_limit_time		= 0;

	// ギフトパーティクル
	public EffectGift	_effect_prefab;
	/// <summary>
	/// Created once from _effect_prefab in Init. EmitParticle and the WAIT_PARTICLE_END branch call
	/// into it, so the reward paths need the prefab to be assigned.
	/// </summary>
	private EffectGift	_effect;

	// 初回動作済みか
	private bool	_initial		= false;

	// インタースティシャルギフトか？
	bool			_interstitial	= false;

	// 初期化
	private void Start()
	{
		// 共通データ初期化
		d				= GameObject.Find("Manager").GetComponent<Data>();
		
		// Zオーダー番号の初期化
		no				= 72;
		// Only the states are reset here. Init, which hides and deactivates the box, waits for the
		// first FixedUpdate.
		_box_state		= eBOX_STATE.NONE;
		_pig_enter_state	= ePIG_ENTER_STATE.NONE;
		// An object named GiftBox uses slot 73 instead of 72. SetZPosition reads _zoder._z_pos at
		// that slot, so this box gets its own depth entry.
		if (gameObject.name == "GiftBox")
		{
			no				= 73;
		}

		// Zオーダーマネージャー取得
		_zoder			= GameObject.Find("Character").GetComponent<ZOrderManager>();
		
		// キャラクターマネージャーインスタンス取得
		_pm				= GameObject.Find("Character").GetComponent<PigManager>();
		
		// 吹き出しの取得
		Transform		balloon				= transform.Find("balloon_mini");
		// A box with no balloon child skips the balloon and text setup. appearHappyPointBox, the
		// appear branch in FixedUpdate, Touch and PlayedVideo then use both without a null check,
		// so only boxes with a balloon can take the video and gift paths.
		if (balloon != null)
		{
			// 吹き出しスプライト初期化
			_sprite_balloon = Parts.RootGetChild(balloon.gameObject);
			// Recorded before any z change so that SetZPosition can pin the balloon to this depth.
			_balloon_world_z = _sprite_balloon.transform.position.z;

			// ハッピーテキスト初期化
			_happy_text				= transform.Find("happy_text").gameObject.GetComponent<TextMesh>();
			// Reparenting the text under the balloon's inner node makes it move and hide with the
			// balloon. The local position is set afterwards because reparenting keeps the world
			// position.
			_happy_text.transform.parent = _sprite_balloon.transform.Find("balloon_mini").transform;
			_happy_text.transform.localPosition = new Vector3(-2.5f, -18f, 2845);
		}

		// The four parts are found by child name. HideSetForce and every animation helper below
		// assume all four were found.
		_sprite[RIBN] = Utils.GetChildSpriteStudioRoot(gameObject, "present_ribbon");
		_sprite[FRNT] = Utils.GetChildSpriteStudioRoot(gameObject, "present_box_front");
		_sprite[BACK] = Utils.GetChildSpriteStudioRoot(gameObject, "present_box_back");
		_sprite[SHDW] = Utils.GetChildSpriteStudioRoot(gameObject, "present_box_shadow");

		// Must come after the shadow slot is filled.
		_cb_shadow		= _sprite[SHDW].DataGetColorBlendOverwrite();

		// 当たり判定取得
		_box_collider	= gameObject.GetComponent<BoxCollider2D>();
		// Same object that holds the BoxCollider2D.
		_collider		= _box_collider.gameObject;

		// リボンのデフォルトサイズを記録
		_default_ribbon_size	= _sprite[RIBN].transform.localScale;

		// デフォルトの座標を記録
		_default_pos			= transform.localPosition;

		// 当たり判定のサイズを記録
		_default_collider_size	= _box_collider.size;
	}
	
	// 表示設定
	private void HideSetForce(bool hide)
	{
		// Shows or hides the main part of each of the four sprites together. The front sprite
		// switches its "root" part with the last flag set to true, and each of the others switches
		// a single named part.
		_sprite[RIBN].HideSetForce( _sprite[RIBN].IDGetParts("ribbon"),	hide, false);
		_sprite[FRNT].HideSetForce(	_sprite[FRNT].IDGetParts("root"),	hide, true);
		_sprite[BACK].HideSetForce( _sprite[BACK].IDGetParts("box"),	hide, false);
		_sprite[SHDW].HideSetForce( _sprite[SHDW].IDGetParts("shadow"),	hide, false);
	}

	// 初期化
	private void Init()
	{
		// Runs on the first fixed step and again when an exit finishes. It hides all parts, lets
		// any notification complete, hides the balloon and stops the box.
		HideSetForce(true);
		
		// 通知クラス初期化
		if (_notification != null)
		{
			_notification.CompleteInit();
		}

		if (_sprite_balloon != null)
		{
			_sprite_balloon.HideSetForce(_sprite_balloon.IDGetParts("root"), true, true);
			_sprite_balloon.gameObject.SetActive(false);
		}

		// The null check keeps one effect instance across the repeated Init calls after exits.
		if (_effect_prefab != null && _effect == null)
		{
			_effect = GameObject.Instantiate(_effect_prefab) as EffectGift;
		}

		// Unity sends no FixedUpdate to an inactive object, so the box stays inert until Appear or
		// appearHappyPointBox reactivates it.
		running = false;
		gameObject.SetActive(false);
	}
	
	// 通知クラス
	public void SetNotification(TabManager tm)
	{
		// A tab set before the first fixed step gets CompleteInit from the first Init. A later one
		// only gets it at the next Init, after an exit.
		_notification	= tm;
	}
	
	// 更新
	private void FixedUpdate()
	{
		// 初回動作
		if (_initial == false)
		{
			// Init runs before the running check, so any appear call made before this first step
			// is undone here.
			Init();
			_initial	= true;
		}
		
		// 動作開始
		if (running == true)
		{
			// 出現
			if (_box_state == eBOX_STATE.APPEAR)
			{
				// A keyed appear ends once the front clip stops. Pig entry is checked from the
				// next step on.
				if (_sprite[FRNT].AnimationCheckPlay() == false)
				{
					_box_state	= eBOX_STATE.NORMAL;
				}
			}
			else if (_box_state == eBOX_STATE.VIDEO_APPEAR || _box_state == eBOX_STATE.GIFT_APPEAR)
			{
				// When the balloon-style front clip stops, this shows the back box and freezes it
				// on its last appear frame. It then enables the collider, shows the balloon and
				// switches to the matching NORMAL state.
				if (_sprite[FRNT].AnimationCheckPlay() == false)
				{
					// おかし箱後ろパーツ
					_sprite[BACK].HideSetForce( _sprite[BACK].IDGetParts("box"),	false, false);

					// Plays the single frame 6 + 6*box + 5; for box 2 that is frame 23.
					SetStopBackAnimation(1f);

					// The collider is only restored here, so a pig cannot hit the box while it is
					// still appearing.
					_box_collider.size	 = _default_collider_size;
					_sprite_balloon.gameObject.SetActive(true);
					if (_box_state == eBOX_STATE.VIDEO_APPEAR)
					{
						_box_state	= eBOX_STATE.VIDEO_NORMAL;
					}
					else
					{
						_box_state	= eBOX_STATE.GIFT_NORMAL;
					}
				}
			}
			// 通常
			else if (_box_state == eBOX_STATE.NORMAL)
			{
				// ピッグの出現と退場
				PigEnterBox();
			}
			// おまけ・通常
			else if (_box_state == eBOX_STATE.VIDEO_NORMAL)
			{
				// A video box also handles pig entry, jumps back on screen if it has drifted off,
				// and times itself out.
				PigEnterBox();

				ScreenOutResume();
				
				// リミットされていたら
				if (_limit_time > 0)
				{
					// AppearFromBalloon set _limit_time to 60, and Time.deltaTime inside
					// FixedUpdate is the fixed step. With a 0.02 s step, Exit fires after 3000
					// steps unless the box is touched first.
					_elaspe_time	+= Time.deltaTime;
					if (_elaspe_time >= _limit_time)
					{
						_elaspe_time	= 0f;
						_limit_time		= 0;
						
						// 自動退場
						Exit();
					}
				}
			}
			// おかえり・通常
			else if (_box_state == eBOX_STATE.GIFT_NORMAL)
			{
				// A gift box has no timeout and stays until it is touched.
				PigEnterBox();
				ScreenOutResume();
			}
			// 休止
			else if (_box_state == eBOX_STATE.PAUSE)
			{
				// When Pause's exit clips end, the parts are hidden and running stops, but the
				// object stays active so that Restart can bring it back.
				if (_sprite[FRNT].AnimationCheckPlay() == false)
				{
					HideSetForce(true);
					running		= false;
				}
			}
			// 退場
			else if (_box_state == eBOX_STATE.EXIT)
			{
				// When the exit clips end, the box returns to the position recorded in Start, and
				// Init deactivates it.
				if (_sprite[FRNT].AnimationCheckPlay() == false)
				{
					_box_state	= eBOX_STATE.NONE;
					transform.localPosition	= _default_pos;
					Init();
				}
			}
			// おまけ・ギフト取得・パーティクル待ち
			else if (_box_state == eBOX_STATE.WAIT_PARTICLE_END)
			{
				// 開いたパーティクルが終わるまで
				if (_effect.IsPlaying() == false)
				{
					// The particle has finished. If the 1 s grace timer from Touch or PlayedVideo
					// is still armed, it is cleared and Pause starts the exit clips. Pause sets
					// PAUSE, but the next lines replace it with EXIT, so the EXIT branch waits for
					// the clips and then calls Init.
					if (_limit_time > 0)
					{
						_elaspe_time	= 0f;
						_limit_time		= 0;
						
						// 自動退場
						Pause();
					}

					_box_collider.size = Vector2.zero;
					_box_state	= eBOX_STATE.EXIT;
				}
				else
				{
					// The particle is still playing. Once the 1 s grace runs out, Pause starts the
					// exit clips and the state is set back to WAIT_PARTICLE_END, so the wait for
					// the particle continues.
					if (_limit_time > 0)
					{
						_elaspe_time	+= Time.deltaTime;
						if (_elaspe_time >= _limit_time)
						{
							_elaspe_time	= 0f;
							_limit_time		= 0;
							
							// 自動退場
							Pause();
							_box_state = eBOX_STATE.WAIT_PARTICLE_END;
						}
					}
					
					// おまけ・ギフト取得　開きアニメ再生後は消さないと重ね描画されて反則になる
					else if (_sprite[FRNT].AnimationCheckPlay() == false)
					{
						HideSetForce(true);
					}
				}
			}

			// Z位置設定
			SetZPosition();
		}
	}
	
	// ピッグの出現と退場
	private void PigEnterBox()
	{
		// ピッグ入場待ち
		if (_pig_enter_state == ePIG_ENTER_STATE.START_ENTER)
		{
			// Waits for the enter clip started by EnterBox. Then the ribbon moves onto the pig's
			// face and plays its appear clip at speed 2.
			if (_sprite[FRNT].AnimationCheckPlay() == false)
			{
				Transform	face			= _enter_pig.GetPartsObject(Pig.ePARTS.FACE).transform;

				// リボンの子にしてリボンをかぶってかっこよく
				SetPigChild();
				SetAppearRibbonAnimation(2f);
				
				// エンターモード
				_pig_enter_state	= ePIG_ENTER_STATE.ENTER;
			}
		}
		// ブタ退場待ち
		else if (_pig_enter_state == ePIG_ENTER_STATE.EXIT_BOX)
		{
			// Waits for the reversed ribbon clip started by ExitBox. Then the ribbon goes back
			// under the box, hidden, and its clip is replayed before the entry state clears.
			if (_sprite[RIBN].AnimationCheckPlay() == false)
			{
				//　リボンの親を戻す
				UnsetPigChild();
				SetAppearRibbonAnimation(2f);
				
				_pig_enter_state	= ePIG_ENTER_STATE.NONE;
			}
		}
	}
	
	// Z位置設定
	protected virtual void SetZPosition()
	{
		// テーブルの上ならば吹き出しを追随
		if (_pedestal == null)
		{
			// With no pedestal, the depth is the slot value in _zoder._z_pos minus 435, converted
			// through Utils.InverseToWorldPosition. Only the z of the result is used.
			Vector3	v	= Utils.InverseToWorldPosition(new Vector3(0f, 0f, _zoder._z_pos[no] - 435f));
			
			transform.position = new Vector3(transform.position.x, transform.position.y, v.z);

			if (_sprite_balloon != null)
			{
				// Pins the balloon back to the depth recorded in Start after the box's z change.
				_sprite_balloon.transform.position = new Vector3(_sprite_balloon.transform.position.x, _sprite_balloon.transform.position.y, _balloon_world_z);
			}
		}
		else
		{
			// インガメの場合
			if (_pedestal._table_state == Table.eTABLE_STATE.CONCAVE)
			{
				// On a concave pedestal the offset is 400 instead of 435.
				Vector3	v	= Utils.InverseToWorldPosition(new Vector3(0f, 0f, _zoder._z_pos[no] - 400f));
				transform.position = new Vector3(transform.position.x, transform.position.y, v.z);
			}
			// インガメ以外の場合
			else
			{
				// For any other pedestal state, z is fixed at -10 relative to the box's parent.
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -10f);
			}
		}
	}
	
	// 画面端から外れてたら戻す
	private	void ScreenOutResume()
	{
		// The box counts as off screen when x is more than 30 past the left or right edge, or y is
		// above top minus 100. The bottom edge is not checked.
		float	resume_margin	= 30;
		float	resume_bottom	= resume_margin + 20;
		float	resume_top		= 100;
		if ((transform.localPosition.x < AreaLimit._screen_left - resume_margin)
		||  (transform.localPosition.x > AreaLimit._screen_right + resume_margin)
		||  (transform.localPosition.y > AreaLimit._screen_top - resume_top)
		)
		{
			// スクリーンサイズを元にランダムで出す
			float	x		= Random.Range(AreaLimit._screen_left + resume_margin,
							AreaLimit._screen_right - resume_margin);
			// The new point lies inside the margins: x in [left+30, right-30] and y in [bottom+50,
			// top-100]. For a screen from -160 to 160 wide, x falls in [-130, 130].
			float	y		= Random.Range(AreaLimit._screen_bottom + resume_bottom,
							AreaLimit._screen_top - resume_top);

			// おかえり
			if (_box_state == eBOX_STATE.GIFT_NORMAL)
			{
				// インタースティシャルギフト？
				if (_interstitial)
				{
					// 投稿カウンタ終了後表示
					AppearInterstitialGift(Data.eBOX.T1, new Vector2(x, y), _happy_point);
				}
				else
				{
					// スコア画面からの帰還
					AppearGift(Data.eBOX.T1, new Vector2(x, y), _happy_point);
				}
			}
			else
			{
				// The appear call restarts the clips and the appear state with the same happy
				// point. The gift branches always pass T1, whatever _box holds.
				AppearFromBalloon(_box, new Vector2(x, y), _happy_point);
			}
		}
	}

	// ペデスタルを記憶
	public void SetPedestal(TableMini pedestal)
	{
		_pedestal	= pedestal;
	}

	// 動画再生のおまけとしての出現
	public void AppearFromBalloon(Data.eBOX box, Vector2 pos, int happy_point)
	{
		Log("");
		
		// appearHappyPointBox sets running. The state set next makes FixedUpdate wait for the
		// balloon-style front clip.
		appearHappyPointBox(box, pos, happy_point, eBALLOON.VIDEO);

		_box_state	= eBOX_STATE.VIDEO_APPEAR;
		// Read by the VIDEO_NORMAL branch as a timeout in seconds.
		_limit_time	= 60;
	}
	
	// スコア画面戻りでギフト出現
	public void AppearGift(Data.eBOX box, Vector2 pos, int happy_point)
	{
		Log("");
		
		appearHappyPointBox(box, pos, happy_point, eBALLOON.WELCOME_BACK);

		_box_state	= eBOX_STATE.GIFT_APPEAR;
		// Chooses which save flag Touch clears and which gift call ScreenOutResume repeats.
		_interstitial = false;
		running		= true;
	}
	
	// インタースティシャルギフト出現
	public void AppearInterstitialGift(Data.eBOX box, Vector2 pos, int happy_point)
	{
		Log("");
		
		appearHappyPointBox(box, pos, happy_point, eBALLOON.THANK_YOU);

		_box_state		= eBOX_STATE.GIFT_APPEAR;
		_interstitial	= true;
		running			= true;
	}
	
	// おかしBoxの出現
	private void appearHappyPointBox(Data.eBOX box, Vector2 pos, int happy_point, eBALLOON balloon)
	{
		// Only the front and shadow are shown here. The back box and collider wait until the
		// appear clip ends in FixedUpdate, and the ribbon stays as it was.
		gameObject.SetActive(true);
		_sprite[FRNT].HideSetForce( _sprite[FRNT].IDGetParts("root"),	false, true);
		_sprite[SHDW].HideSetForce( _sprite[SHDW].IDGetParts("shadow"),	false, false);
		_box	= box;
		_happy_point		= happy_point;
		transform.localPosition	= new Vector3(pos.x, pos.y, transform.localPosition.z);

		// Uses the balloon ranges: front frames 6 + 25*box + 17 to +24 (box 1 gives 48–55), and
		// shadow frames starting 6 past that variant's appear range.
		SetAppearFromBalloonFrontAnimation(1f);
		SetAppearFromBalloonShadowAnimation(1f);
		SetShadowColor();
		
		// ハッピーポイント
		_happy_text.text	= "♥" + _happy_point.ToString();
		// The balloon parts are shown now, but its GameObject stays inactive from Init until the
		// appear branch turns it on.
		_sprite_balloon.HideSetForce(_sprite_balloon.IDGetParts("root"), false, true);
		SetBalloonAnimation(0.8f, balloon);
		
		_pig_enter_state	= ePIG_ENTER_STATE.NONE;

		running			= true;
	}

	// おかしBoxの出現
	public void Appear(Data.eBOX box, Vector2 pos, int happy_point)
	{
		// Any pig entry state left over is kept, since this path does not reset _pig_enter_state.
		gameObject.SetActive(true);
		HideSetForce(false);
		_box				= box;
		_happy_point		= happy_point;
		transform.localPosition	= new Vector3(pos.x, pos.y, transform.localPosition.z);

		// アンロックされているか
		if (d.present_box[(int)box] == 1)
		{
			// Boxの出現
			_box_state		= eBOX_STATE.APPEAR;

			// リボンパーツ
			_sprite[RIBN].HideSetForce(	_sprite[RIBN].IDGetParts("ribbon"), true, false);

			// おかし箱前パーツ
			SetAppearFrontAnimation(2f);

			// おかし箱後パーツ
			SetAppearBackAnimation(2f);

			// おかし箱陰パーツ
			SetAppearShadowAnimation(2f);
			
			// An unlocked box can be entered from the start. The locked branch zeroes the
			// collider, and IsPossibleToEnter also rejects the LOCK state.
			_box_collider.size	 = _default_collider_size;
		}
		else
		{
			_box_state		= eBOX_STATE.LOCK;

			// リボンパーツ
			_sprite[RIBN].HideSetForce(	_sprite[RIBN].IDGetParts("ribbon"), true, false);

			// おかし箱前パーツ
			SetAppearLockAnimation(_sprite[FRNT], 2f);

			// おかし箱後パーツ
			SetAppearLockAnimation(_sprite[BACK], 2f);

			// おかし箱陰パーツ
			SetAppearLockAnimation(_sprite[SHDW], 2f);
			
			_box_collider.size	 = Vector2.zero;
		}
		
		SetShadowColor();
		
		running			= true;
	}
	
	// おかしBoxの復活
	public void Restart()
	{
		// Always takes the unlocked path, without checking d.present_box, and brings the box back
		// to APPEAR after a Pause.
		HideSetForce(false);
		_pig_enter_state	= ePIG_ENTER_STATE.NONE;
		_box_state		= eBOX_STATE.APPEAR;

		// おかし箱前パーツ
		SetAppearFrontAnimation(2f);

		// おかし箱後パーツ
		SetAppearBackAnimation(2f);

		// おかし箱陰パーツ
		SetAppearShadowAnimation(2f);
		
		SetShadowColor();
		
		_box_collider.size	 = _default_collider_size;

		running			= true;
	}
	
	// しばらく休止
	public void Pause()
	{
		// If a pig is inside, it is told to leave and the ribbon is taken back from its face
		// before the exit clips start.
		if (_enter_pig != null)
		{
			_enter_pig.ExitBox(this);
			UnsetPigChild();
		}
		_enter_pig		= null;

		// リボンパーツ
		SetExitRibbonAnimation(2f);

		// おかし箱前パーツ
		SetExitFrontAnimation(2f);

		// おかし箱後パーツ
		SetExitBackAnimation(2f);

		// おかし箱陰パーツ
		SetExitShadowAnimation(2f);
		
		_box_collider.size = Vector2.zero;

		// The PAUSE branch hides the parts once the front clip stops, but leaves the object
		// active.
		_box_state			= eBOX_STATE.PAUSE;
	}
	
	// おかし箱が終わったので壊す
	public void Exit()
	{
		// アンロック
		if (d.present_box[(int)_box] == 1)
		{
			if (_enter_pig != null)
			{
				_enter_pig.ExitBox(this);
				UnsetPigChild();
			}
			_enter_pig		= null;

			// リボンパーツ
			SetExitRibbonAnimation(2f);

			// おかし箱前パーツ
			SetExitFrontAnimation(2f);

			// おかし箱後パーツ
			SetExitBackAnimation(2f);

			// おかし箱陰パーツ
			SetExitShadowAnimation(2f);
		}
		// ロック
		else
		{
			// おかし箱前パーツ
			SetExitLockAnimation(_sprite[FRNT], 2f);

			// おかし箱後パーツ
			SetExitLockAnimation(_sprite[BACK], 2f);

			// おかし箱陰パーツ
			SetExitLockAnimation(_sprite[SHDW], 2f);
		}
		
		_box_collider.size = Vector2.zero;
		
		// This is replaced straight away, so FixedUpdate only ever sees EXIT after this call.
		_box_state			= eBOX_STATE.PAUSE;

		// 退場予約
		_box_state			= eBOX_STATE.EXIT;
	}
	
	// パーティクル演出
	private float	EmitParticle()
	{
		// 届く時間を計算
		float	seconds = Vector2.Distance(transform.localPosition, Utils.InverseToLocalPosition(_pm._hm.transform.position)) / 400f * 2.5f;

		// パーティクル
		_effect.BecomeBubble(_pm._hm.transform, transform, 1000, seconds);

		// 効果音
		EmitSound();
			
		return	seconds;
	}

	// タッチ判定
	public void	Touch()
	{
		// おまけタッチした
		if (_box_state == eBOX_STATE.VIDEO_NORMAL)
		{
			Log(_happy_point);
			_pm.PlayVideo();
		}
		
		// ギフトタッチした
		else if (_box_state == eBOX_STATE.GIFT_NORMAL)
		{
			Log(_happy_point);
			if (_interstitial)
			{
				// The interstitial and welcome-back gifts clear separate save flags. The save
				// happens before the effect starts.
				d.SetInterStitialGift(0);
			}
			else
			{
				d.SetWelcomeBackGift(0);
			}
			d.Save();
			
			float	seconds	= EmitParticle();
			_pm._hm.AddHappyPoint(_happy_point, (int)seconds);
			
			// Moves to the particle wait, where the 1 s grace timer set next decides when the exit
			// clips start.
			_box_state	= eBOX_STATE.WAIT_PARTICLE_END;
			
			// おまけ取得の場合、パーティクル終了時の余裕時間を確保する
			_limit_time		= 1;
			_elaspe_time	= 0f;
	
			// The balloon hides at once, so the reward text disappears while the particle travels.
			_sprite_balloon.HideSetForce(_sprite_balloon.IDGetParts("root"), true, true);
			_sprite_balloon.gameObject.SetActive(false);
		}
		
		// タップ音
		TapSound();
	}

	// 動画再生を完了した
	public void PlayedVideo()
	{
		// Same reward path as a gift touch, without the save flag.
		Log(_happy_point);
		float	seconds	= EmitParticle();
		_pm._hm.AddHappyPoint(_happy_point, (int)seconds);
		
		_box_state	= eBOX_STATE.WAIT_PARTICLE_END;
		
		// おまけ取得の場合、パーティクル終了時の余裕時間を確保する
		_limit_time		= 1;
		_elaspe_time	= 0f;

		_sprite_balloon.HideSetForce(_sprite_balloon.IDGetParts("root"), true, true);
		_sprite_balloon.gameObject.SetActive(false);
	}
	
	// リボンをブタの子にする
	private void SetPigChild()
	{
		_sprite[RIBN].HideSetForce(_sprite[RIBN].IDGetParts("ribbon"), false, false);

		// 顔の子に
		Transform	face			= _enter_pig.GetPartsObject(Pig.ePARTS.FACE).transform;
		// The ribbon becomes a child of the pig's face. Its scale is reset to 1 because the face's
		// scale now applies, and x and y snap to the face while z is kept.
		_sprite[RIBN].transform.parent	= face;
		_sprite[RIBN].transform.localScale
			= new Vector3(1,1,1);
			
		_sprite[RIBN].transform.position
			= new Vector3(face.transform.position.x, face.transform.position.y, _sprite[RIBN].transform.position.z);
	}
	
	// ブタのパートから戻す
	private void UnsetPigChild()
	{
		_sprite[RIBN].HideSetForce(	_sprite[RIBN].IDGetParts("ribbon"), true, false);

		// Returns the ribbon to the box, hidden, with the scale recorded in Start and a local z of
		// -10.
		_sprite[RIBN].transform.parent = transform;
		_sprite[RIBN].transform.localScale = _default_ribbon_size;
		_sprite[RIBN].transform.localPosition = new Vector3(_sprite[RIBN].transform.localPosition.x, _sprite[RIBN].transform.localPosition.y, -10);
	}

	// 影色設定
	protected void SetShadowColor()
	{
		// In MODE_4 the shadow gets no colour operation with white. In every other tab it is
		// multiplied by Table.COLOR_ON_LABEL.
		if (_pm._tab == PigManager.eTAB.MODE_4)
		{
			Color	mul		= Color.white;
			_cb_shadow.SetOverall(KindColorOperation.NON, ref mul);
		}
		else
		{
			Color	mul		= Table.COLOR_ON_LABEL;
			_cb_shadow.SetOverall(KindColorOperation.MUL, ref mul);
		}
	}
	
	// ブタが入る際の計算
	public Vector2	EnterTarget(LittlePig pig)
	{
		// ブタ向き位置
		Vector2	off		= _gOFFSET[(int)pig._direction, (int)pig._side];
		
		// 原点地移動
		Vector2	world	= transform.parent.TransformPoint(
			new Vector2(transform.localPosition.x + off.x,
						transform.localPosition.y + off.y));
		// 座標近似変換
		Vector2	localpos	= Utils.InverseToLocalPosition(world)	;

		return	localpos;
	}

	// ブタが入る
	public Vector2	EnterBox(LittlePig pig)
	{
		// Records the pig, plays the front clip for its side and starts the wait in PigEnterBox.
		// The return value tells the pig where to stand.
		_enter_pig	= pig;
		SetEnterBoxAnimation(1f, pig._side);
		_pig_enter_state	= ePIG_ENTER_STATE.START_ENTER;
		
		// 到着地点を教えて待機させる
		return	EnterTarget(pig);
	}

	// ブタが出る
	public void ExitBox(Pig pig)
	{
		// Plays the enter clip at negative speed, with the ribbon shown and also run at negative
		// speed. EXIT_BOX waits on that ribbon clip.
		SetExitBoxAnimation(1f, pig._side);
		
		// リボンは一緒に出なきゃダメ
		_sprite[RIBN].HideSetForce( _sprite[RIBN].IDGetParts("ribbon"), false, false);
		SetExitRibbonAnimation(2f);
		
		_pig_enter_state	= ePIG_ENTER_STATE.EXIT_BOX;
	}
	
	// おかし箱の前パーツのローカル位置（カメラから測った位置）を取得
	public float	GetFrontZ()
	{
		// Depth of the front part in the same local space that Utils.InverseToLocalPosition gives
		// for other objects.
		return	Utils.InverseToLocalPosition(_sprite[FRNT].transform.position).z;
	}

	/// <summary>
	/// A pig can enter only when all of these hold: the box is in one of the three NORMAL states,
	/// holds no pig, has no pedestal or a concave one, and the pig's nose lies inside the collider.
	/// The pig must also stand on the correct side for its facing.
	/// </summary>
	public bool IsPossibleToEnter(Pig pig)
	{
		if (_box_state == eBOX_STATE.NORMAL
		||	_box_state == eBOX_STATE.VIDEO_NORMAL
		||	_box_state == eBOX_STATE.GIFT_NORMAL)
		{
			// ブタがいないならば
			if (_enter_pig == null)
			{
				// インガメ無いか、凹輪表示で当たったら
				if (_pedestal == null || _pedestal._table_state == Table.eTABLE_STATE.CONCAVE)
				{
					// あたり範囲内（当たり幅が狭いため、鼻の先テストに変更）
					if (_box_collider.OverlapPoint(pig.PartsWorldPos(Pig.ePARTS.NOSE)))
					{
						// ブタの向きと位置関係から判定
						Vector2	box	= Utils.InverseToLocalPosition(transform.position);
						// Along the pig's main axis the margin is 10. On diagonal directions one
						// axis uses 5. For example, a DOWNWARD pig must be more than 10 above
						// box.y.
						if (pig._direction == ExObject.eDIR.DOWNWARD)
						{
							if (pig.transform.localPosition.y > box.y + 10)
							{
								return true;
							}
						}
						else if(pig._direction == ExObject.eDIR.UPWARD)
						{
							if (pig.transform.localPosition.y < box.y - 10)
							{
								return true;
							}
						}
						else if (pig._direction == ExObject.eDIR.HORIZONTAL)
						{
							// Each side is tested on its own. For HORIZONTAL, a LEFT pig must be
							// more than 10 to the right of the box, and a RIGHT pig more than 10
							// to the left.
							if (pig._side == ExObject.eSIDE.LEFT)
							{
								if (pig.transform.localPosition.x > box.x + 10)
								{
									return true;
								}
							}
							if (pig._side == ExObject.eSIDE.RIGHT)
							{
								if (pig.transform.localPosition.x < box.x - 10)
								{
									return true;
								}
							}
						}
						else if (pig._direction == ExObject.eDIR.DIAGONAL_UPWARD)
						{
							// DIAGONAL_UPWARD needs 5 along x and 10 below the box in y.
							if (pig._side == ExObject.eSIDE.LEFT)
							{
								if (pig.transform.localPosition.x > box.x + 5
								&&  pig.transform.localPosition.y < box.y - 10)
								{
									return true;
								}
							}
							if (pig._side == ExObject.eSIDE.RIGHT)
							{
								if (pig.transform.localPosition.x < box.x - 5
								&&  pig.transform.localPosition.y < box.y - 10)
								{
									return true;
								}
							}
						}
						else if(pig._direction == ExObject.eDIR.HORIZONTAL_UPWARD)
						{
							// HORIZONTAL_UPWARD swaps those margins: 10 along x and 5 below in y.
							if (pig._side == ExObject.eSIDE.LEFT)
							{
								if (pig.transform.localPosition.x > box.x + 10
								&&  pig.transform.localPosition.y < box.y - 5)
								{
									return true;
								}
							}
							if (pig._side == ExObject.eSIDE.RIGHT)
							{
								if (pig.transform.localPosition.x < box.x - 10
								&&  pig.transform.localPosition.y < box.y - 5)
								{
									return true;
								}
							}
						}
						else if (pig._direction == ExObject.eDIR.DOWNWARD_SIDE)
						{
							// DOWNWARD_SIDE needs 5 along x and more than 10 above the box.
							if (pig._side == ExObject.eSIDE.LEFT)
							{
								if (pig.transform.localPosition.x > box.x + 5
								&&  pig.transform.localPosition.y > box.y + 10 )
								{
									return true;
								}
							}
							if (pig._side == ExObject.eSIDE.RIGHT)
							{
								if (pig.transform.localPosition.x < box.x - 5
								&&  pig.transform.localPosition.y > box.y + 10)
								{
									return true;	
								}
							}
						}
						else if (pig._direction == ExObject.eDIR.DIAGONAL_DOWNWARD)
						{
							// DIAGONAL_DOWNWARD needs 10 along x and more than 5 above the box.
							if (pig._side == ExObject.eSIDE.LEFT)
							{
								if (pig.transform.localPosition.x > box.x + 10
								&&  pig.transform.localPosition.y > box.y + 5)
								{
									return true;
								}
							}
							if (pig._side == ExObject.eSIDE.RIGHT)
							{
								if (pig.transform.localPosition.x < box.x - 10
								&&  pig.transform.localPosition.y > box.y + 5)
								{
									return true;	
								}
							}
						}
					}
				}
			}
		}
		
		return	false;
	}
	
	// 未取得のおかし箱を決定する
	public Data.eBOX	DesidePresentBox()
	{
		Data.eBOX	box	= Data.eBOX.NONE;
		// Scans indices 0 to 9 and stops at the first box whose d.present_box entry is 0.
		for (int i = 0; i < 10 && box == Data.eBOX.NONE; i ++)
		{
			if (d.present_box[i] == 0)
			{
				box	= (Data.eBOX)i;
				Log(box);
			}
		}
		
		// 全て取得済みならランダム
		if (box == Data.eBOX.NONE)
		{
			// Random.Range with int arguments excludes the maximum, so this returns a value from 1
			// to 9.
			return	(Data.eBOX)Random.Range(1, 10);
		}
		
		// Each check below applies to one candidate. When its condition fails, it returns the
		// value one below, and that value is not checked again. For example, a first unowned T9
		// outside winter returns the value just below T9.
		if (box == Data.eBOX.T10)
		{
			if (d.IsMaster(8, 7, 0)
			&&  d.IsMaster(9, 7, 0)
			&&	_pm._tab == PigManager.eTAB.MODE_5)
			{
				return	box;
			}
			else
			{
				return	(Data.eBOX)((int)box - 1);
			}
		}

		// 冬の季節のみ
		if (box == Data.eBOX.T9)
		{
			if (d.IsMaster(8, 7, 0)
			&&	d.season == Data.eSEASON.WINTER)
			{
				return	box;
			}
			else
			{
				return	(Data.eBOX)((int)box - 1);
			}
		}

		// 夏の季節のみ
		if (box == Data.eBOX.T8)
		{
			if (d.IsMaster(3, 6, 0)
			&&  d.IsMaster(6, 6, 0)
			&&	d.season == Data.eSEASON.SUMMER
			)
			{
				return	box;
			}
			else
			{
				return	(Data.eBOX)((int)box - 1);
			}
		}

		if (box == Data.eBOX.T7)
		{
			if (d.IsMaster(5, 7, 0))
			{
				return	box;
			}
			else
			{
				return	(Data.eBOX)((int)box - 1);
			}
		}

		if (box == Data.eBOX.T6)
		{
			if (d.IsMaster(1, 16, 0))
			{
				return	box;
			}
			else
			{
				return	(Data.eBOX)((int)box - 1);
			}
		}

		if (box == Data.eBOX.T5)
		{
			if (d.present_box[(int)Data.eBOX.T4] == 1)
			{
				return	box;
			}
			else
			{
				return	(Data.eBOX)((int)box - 1);
			}
		}

		if (box == Data.eBOX.T4)
		{
			if (d.present_box[(int)Data.eBOX.T3] == 1)
			{
				return	box;
			}
			else
			{
				return	(Data.eBOX)((int)box - 1);
			}
		}

		if (box == Data.eBOX.T3)
		{
			if (d.present_box[(int)Data.eBOX.T2] == 1)
			{
				return	box;
			}
			else
			{
				return	(Data.eBOX)((int)box - 1);
			}
		}

		// A candidate that matches none of the checks above comes out as T2.
		return	Data.eBOX.T2;
	}
	
	// 共通の位置を返す
	override public Vector3	LocalPosition()
	{
		return	Utils.InverseToLocalPosition(transform.position);
	}
	
	// アニメーションを「登場」に変更
	private void	SetAppearRibbonAnimation(float speed)
	{
		int		anime_no	= Utils.AnimationNo(_sprite[RIBN], "run");
		// 6 frames per ribbon variant. Box 4 maps to variant 2, giving frames 12–17.
		int		start_frm	= 6 * _gRIBBON_TYPE[(int)_box];
		int		end_frm		= start_frm + 5;
		Utils.AnimationPlay(_sprite[RIBN], anime_no, 1, 0, speed,
							Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
							start_frm, "_start", end_frm);
	}
	// アニメーションを「退場」に変更
	private void	SetExitRibbonAnimation(float speed)
	{
		// Reuses the appear range at negative speed.
		SetAppearRibbonAnimation(-speed);
	}


	// アニメーションを「登場」に変更
	private void	SetAppearFrontAnimation(float speed)
	{
		int		anime_no	= Utils.AnimationNo(_sprite[FRNT], "run");
		// Each box owns 25 front frames starting at 6: appear at +0..+5, pig entry at +5 + 6*side,
		// and balloon appear at +17..+24. Box 2 appears on frames 56–61.
		int		start_frm	= 6 + 25 * (int)_box;
		int		end_frm		= start_frm + 5;
		Utils.AnimationPlay(_sprite[FRNT], anime_no, 1, 0, speed,
							Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
							start_frm, "_start", end_frm);
	}

	// アニメーションを「退場」に変更
	private void	SetExitFrontAnimation(float speed)
	{
		SetAppearFrontAnimation(-speed);
	}

	// おまけ表示でのアニメーション設定
	// アニメーションを「登場」に変更
	private void	SetAppearFromBalloonFrontAnimation(float speed)
	{
		int		anime_no	= Utils.AnimationNo(_sprite[FRNT], "run");
		int		start_frm	= 6 + 25 * (int)_box + 17;
		int		end_frm		= start_frm + 7;
		Utils.AnimationPlay(_sprite[FRNT], anime_no, 1, 0, speed,
							Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
							start_frm, "_start", end_frm);
	}


	// アニメーションを「登場」に変更
	private void	SetAppearBackAnimation(float speed)
	{
		int		anime_no	= Utils.AnimationNo(_sprite[BACK], "run");
		// 6 back frames per box starting at 6. Box 2 uses frames 18–23, and SetStopBackAnimation
		// holds frame 23.
		int		start_frm	= 6 + 6 * (int)_box;
		int		end_frm		= start_frm + 5;
		Utils.AnimationPlay(_sprite[BACK], anime_no, 1, 0, speed,
							Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
							start_frm, "_start", end_frm);
	}

	// アニメーションを「静止」に変更
	private void	SetStopBackAnimation(float speed)
	{
		int		anime_no	= Utils.AnimationNo(_sprite[BACK], "run");
		int		start_frm	= 6 + 6 * (int)_box + 5;
		Utils.AnimationPlay(_sprite[BACK], anime_no, 1, 0, speed,
							Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
							start_frm, "_start", start_frm);
	}

	// アニメーションを「退場」に変更
	private void	SetExitBackAnimation(float speed)
	{
		SetAppearBackAnimation(-speed);
	}
	
	// アニメーションを「登場」に変更
	private void	SetAppearShadowAnimation(float speed)
	{
		int		anime_no	= Utils.AnimationNo(_sprite[SHDW], "run");
		// 14 frames per shadow variant. Box 9 maps to variant 2, giving frames 34–39.
		int		start_frm	= 6 + 14 * _gSHADOW_TYPE[(int)_box];
		int		end_frm		= start_frm + 5;
		Utils.AnimationPlay(_sprite[SHDW], anime_no, 1, 0, speed,
							Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
							start_frm, "_start", end_frm);
	}

	
	// おまけ表示でのアニメーション設定
	// アニメーションを「登場」に変更
	private void	SetAppearFromBalloonShadowAnimation(float speed)
	{
		int		anime_no	= Utils.AnimationNo(_sprite[SHDW], "run");
		// The balloon version starts 6 frames later and runs 8 frames. Box 9 gives frames 40–47.
		int		start_frm	= 6 + 14 * _gSHADOW_TYPE[(int)_box] + 6;
		int		end_frm		= start_frm + 7;
		Utils.AnimationPlay(_sprite[SHDW], anime_no, 1, 0, speed,
							Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
							start_frm, "_start", end_frm);
	}

	// アニメーションを「退場」に変更
	private void	SetExitShadowAnimation(float speed)
	{
		SetAppearShadowAnimation(-speed);
	}

	// アニメーションを「ブタがBOXに入る」に変更
	private void	SetEnterBoxAnimation(float speed, ExObject.eSIDE side)
	{
		int		anime_no	= Utils.AnimationNo(_sprite[FRNT], "run");
		// The side picks a block 6 frames apart. Box 1 with side 1 gives frames 42–47.
		int		start_frm	= 6 + 25 * (int)_box + 5 + 6 * (int)side;
		int		end_frm		= start_frm + 5;
		Utils.AnimationPlay(_sprite[FRNT], anime_no, 1, 0, speed,
							Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
							start_frm, "_start", end_frm);
	}

	// アニメーションを「ブタがBOXから出る」に変更
	private void	SetExitBoxAnimation(float speed, ExObject.eSIDE side)
	{
		SetEnterBoxAnimation(-speed, side);
	}
	
	// アニメーションを「登場」に変更
	private void	SetAppearLockAnimation(Script_SpriteStudio_Root sprite, float speed)
	{
		int		anime_no	= Utils.AnimationNo(sprite, "run");
		// Lock clips use frames 0–5 on every sprite, whatever the box.
		int		start_frm	= 0;
		int		end_frm		= start_frm + 5;
		Utils.AnimationPlay(sprite, anime_no, 1, 0, speed,
							Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
							start_frm, "_start", end_frm);
	}

	// 吹き出し
	private void	SetBalloonAnimation(float speed, eBALLOON balloon)
	{
		// The clip name comes from the language. Each balloon kind takes 9 frames.
		int		anime_no	= Utils.AnimationNo(_sprite_balloon, RUN_STR[(int)d.lang]);
		int		start_frm	= 9 * (int)balloon;
		int		end_frm		= start_frm + 8;
		Utils.AnimationPlay(_sprite_balloon, anime_no, 0, 0, speed,
							Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
							start_frm, "_start", end_frm);
	}

	// 効果音
	private void	EmitSound()
	{
		// Sounds play only when d.volume is 1. The first AudioSource is the particle sound and the
		// second the tap sound, so the object needs at least two.
		if (d.volume == 1)
		{
			AudioSource[]	source	= GetComponents<AudioSource>();
			source[0].Play();
		}
	}
	// タップ音
	private void	TapSound()
	{
		if (d.volume == 1)
		{
			AudioSource[]	source	= GetComponents<AudioSource>();
			source[1].Play();
		}
	}

	// 退場
	private void	SetExitLockAnimation(Script_SpriteStudio_Root sprite, float speed)
	{
		SetAppearLockAnimation(sprite, -speed);
	}

	// 土台が凸輪の時に、避けるための処理
	private void	AvoidButton(Table b)
	{
		// 凸輪表示中か
		if (b._table_state == Table.eTABLE_STATE.CONVEX)
		{
			// While it overlaps a convex table, the box is nudged 1 unit, or 0.5 for level
			// buttons, on each trigger-stay step. The direction depends on the tab and the button
			// type.
			if (_pm._tab == PigManager.eTAB.MODE_2)
			{
				// キャラ台は一番上でたまにブロックされる
				if (b._type == Table.eBUTTON.CHARACTER)
				{
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 1, transform.localPosition.z);
				}
				// レベル台
				else if (b._type == Table.eBUTTON.LEVEL)
				{
					// 最も高いレベルボタン
					float	btm	= _pm._status.GetLevelButtonY();
					
					// ボタンが自分より高ければ
					if (btm > transform.localPosition.y)
					{
						transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 0.5f, transform.localPosition.z);
					}
				}
				// ノード台
				else if (b._type == Table.eBUTTON.NODE)
				{
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 1, transform.localPosition.z);
				}
			}
			else if (_pm._tab == PigManager.eTAB.MODE_3)
			{
				// エサ台
				if (b._type == Table.eBUTTON.MEAL)
				{
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 1, transform.localPosition.z);
				}
			}
			else if (_pm._tab == PigManager.eTAB.MODE_4)
			{
				// コレクション台
				if (b._type == Table.eBUTTON.COLLECTION)
				{
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 1, transform.localPosition.z);
				}
			}
			else if (_pm._tab == PigManager.eTAB.MODE_5)
			{
				// 設定台
				if (b._type == Table.eBUTTON.SETTING)
				{
					// The cast assumes any table of type SETTING is a SettingButton.
					SettingButton sb = (SettingButton)b;

					// サウンドボタン
					if (sb._setting_type == SettingButton.eSETTING_TYPE.VOLUME)
					{
						transform.localPosition = new Vector3(transform.localPosition.x + 1, transform.localPosition.y, transform.localPosition.z);
					}
					// レビューボタン
					else if (sb._setting_type == SettingButton.eSETTING_TYPE.REVIEW)
					{
						transform.localPosition = new Vector3(transform.localPosition.x + 1, transform.localPosition.y, transform.localPosition.z);
					}
					// おすすめボタン
					else if (sb._setting_type == SettingButton.eSETTING_TYPE.RECOMMEND)
					{
						transform.localPosition = new Vector3(transform.localPosition.x + 1, transform.localPosition.y + 1, transform.localPosition.z);
					}
					// 英語ボタン
					else if (sb._setting_type == SettingButton.eSETTING_TYPE.LANG_EN)
					{
						transform.localPosition = new Vector3(transform.localPosition.x + 1, transform.localPosition.y + 1, transform.localPosition.z);
					}
					// 日本語ボタン
					else if (sb._setting_type == SettingButton.eSETTING_TYPE.LANG_JA)
					{
						transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 1, transform.localPosition.z);
					}
					// 韓国語ボタン
					else if (sb._setting_type == SettingButton.eSETTING_TYPE.LANG_KO)
					{
						transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 1, transform.localPosition.z);
					}
					// 中国語ボタン
					else if (sb._setting_type == SettingButton.eSETTING_TYPE.LANG_CN)
					{
						transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 1, transform.localPosition.z);
					}
				}
			}
		}
	}
	
	// 衝突判定処理
	private void OnTriggerStay2D(Collider2D other)
	{
		// ペデスタルが置かれていない場合のみ
		// 置かれている場合は子テーブルの移動によって位置が変わる為、再衝突判定の必要は無い
		if (_pedestal == null)
		{
			// ゲームモードならば
			if (_pm._tab != PigManager.eTAB.MODE_1)
			{
				// テーブルならば
				if (other.gameObject.layer == LayerMask.NameToLayer("ITEM"))
				{
					Table	t	= other.gameObject.GetComponent<Table>();
					if (t != null)
					{
						AvoidButton(t);
					}
				}	
			}
	
			// An object named "core" pushes the box 1 unit per step to the right when
			// _pm._parent_pig is left of the screen centre, and to the left otherwise.
			if ((other.gameObject).name == "core")
			{
				// 画面中央より左ならば土台を右に移動
				if (_pm._parent_pig.transform.localPosition.x < AreaLimit._screen_center.x)
				{
					transform.localPosition = new Vector3(transform.localPosition.x + 1, transform.localPosition.y, transform.localPosition.z);
				}
				// 画面中央より右ならば土台を左に移動
				else
				{
					transform.localPosition = new Vector3(transform.localPosition.x - 1, transform.localPosition.y, transform.localPosition.z);
				}
			}
		}
	}
}
