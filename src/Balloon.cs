/*
 * Drives a balloon that flies across the play area between the bounds kept in AreaLimit, with two
 * shadow sprites and a circle collider. Start collects the SpriteStudio roots and shadow color
 * handles and zeroes the collider; the first Update hides the balloon and deactivates its object.
 * Appear picks a random height and side, starts the appear animations, restores the collider and
 * enters NORMAL. Update then moves the balloon toward the far side while bobbing and calls Exit on
 * arrival. Pause and Exit play the animation backward and switch off hits; Update waits for it to
 * stop before resetting.
 */
using UnityEngine;

public class Balloon : Module {

	// 上下
	private const int UPPER		=	0;
	private const int LOWER		=	1;

	// 状態
	public enum eSTATE{
		NONE = -1,
		NORMAL = 0,
		PAUSE,
		EXIT,
	};

	private PigManager _pm;			// マネージャー

	private Script_SpriteStudio_Root _sprite_balloon;
	/// <summary>
	/// Filled in Start in the order the children named balloon_shadow are found: index 0 (UPPER)
	/// gets z 0 and index 1 (LOWER) gets z 5000.
	/// </summary>
	private Script_SpriteStudio_Root[] _sprite_shadow = new Script_SpriteStudio_Root[2];
	private Library_SpriteStudio.Control.ColorBlendOverwrite[] _cb_shadow = new Library_SpriteStudio.Control.ColorBlendOverwrite[2];
	private CircleCollider2D _collider;

	public eSTATE _state = eSTATE.NONE;		// 状態
	public bool running;					// 動作確認用

	private Vector2 _target;				// x target
	/// <summary>
	/// Only y is used: the height the balloon currently bobs toward.
	/// </summary>
	private Vector2 _y_target;				// y target

	private float _default_collider_radius;	// デフォルトの当たり判定のサイズ
	private Vector3 _default_pos;				// デフォルトの位置
	/// <summary>
	/// Set by the first Update after it runs Init, so hiding and deactivation happen once, after
	/// Start has set up the sprites.
	/// </summary>
	private bool _initial = false;			// 初期化したか確認用

	/**
		初期化.
	*/
	private void Start () {

		_pm = GameObject.Find("Character").GetComponent<PigManager>();

		//-------------------------------------------------------------------------------
		// SpriteStudio
		_sprite_balloon = Utils.GetChildSpriteStudioRoot( this.gameObject, "balloon" );

		//---------------------------------------------------------------------
		// shadow
		Transform tsa = this.gameObject.GetComponentInChildren<Transform>();
		int i = 0;
		// foreach over a Transform visits its direct children; tsa is this object's own transform,
		// since GetComponentInChildren checks the object itself first.
		foreach( Transform tf in tsa )
		{
			if( tf.gameObject.name == "balloon_shadow" )
			{
				// SS5 root parts
				_sprite_shadow[i] = Library_SpriteStudio.Utility.Parts.RootGetChild( tf.gameObject );

				// カラーのアクセスポイント取得
				_cb_shadow[i] = _sprite_shadow[i].DataGetColorBlendOverwrite();	
				i++;
			}
		}

		// Z
		_sprite_shadow[UPPER].transform.localPosition = new Vector3(
			_sprite_shadow[UPPER].transform.localPosition.x,
			_sprite_shadow[UPPER].transform.localPosition.y,
			0
		);

		// Z
		_sprite_shadow[LOWER].transform.localPosition = new Vector3(
			_sprite_shadow[LOWER].transform.localPosition.x,
			_sprite_shadow[LOWER].transform.localPosition.y,
			5000.0f
		);


		_collider = this.gameObject.GetComponent<CircleCollider2D>();

		// 初期化
		_default_pos = transform.localPosition;
		_default_collider_radius = _collider.radius; // 保存
		// A radius of 0 keeps the balloon from being hit until Appear or Restart puts the saved
		// radius back.
		_collider.radius = 0.0f; // 適用
	}

	/**
		強制的に非表示にする
	*/
	private void HideSetForce( bool hide )
	{
		_sprite_balloon.HideSetForce( _sprite_balloon.IDGetParts("parts"), hide, true );

		_sprite_shadow[UPPER].HideSetForce( _sprite_shadow[UPPER].IDGetParts("shadow"), hide, true );
		_sprite_shadow[LOWER].HideSetForce( _sprite_shadow[LOWER].IDGetParts("shadow"), hide, true );
	}

	/**
		バルーンを初期化する.
	*/
	private void Init()
	{
		transform.localPosition = _default_pos;
		HideSetForce(true);
		// Deactivating stops Update, so the balloon stays hidden until Appear reactivates it.
		this.gameObject.SetActive(false);
	}

	/**
		更新.
	*/
	private void Update () {

		if( !_initial )
		{
			Init();		// バルーンを初期化する
			_initial = true;
		}

		// 動作中か確認
		if( running )
		{
			// 通常状態か？
			if( _state == eSTATE.NORMAL )
			{
				// 移動
				Vector2 pos = Vector2.MoveTowards(
					transform.localPosition,
					_target,
					8.0f * Time.deltaTime
				);

				Vector2 probable_pos = new Vector2(
					pos.x,
					_y_target.y
				);

				// This second step moves only toward the bobbing height, at 5 units per second, on
				// top of the 8 per second step toward the end point.
				pos = Vector2.MoveTowards(
					pos,
					probable_pos,
					5.0f * Time.deltaTime
				);
					
				transform.localPosition = new Vector3( pos.x, pos.y, transform.localPosition.z );
				
				// xの終わりか？
				if( transform.localPosition.x == _target.x )
				{
					// Exact equality works because MoveTowards lands exactly on the target x once
					// it is within one step, and the second step never changes x.
					Exit();
				}
				// yの終わりか？
				else if( 1.0f >= Mathf.Abs( _y_target.y - transform.localPosition.y ) )
				{
					// Flips the bobbing height to 3 below or above the end height. Appear starts
					// at _target.y with _y_target 1 above it, so on the first frame the balloon is
					// already within 1 and the aim becomes _target.y - 3. Once that is reached,
					// the aim becomes _target.y + 3, and so on.
					_y_target.y = (_y_target.y > _target.y)? _target.y - 3.0f:_target.y + 3.0f;
				}
			}
			else if( _state == eSTATE.PAUSE )
			{
				// まだアニメーション中か
				if( _sprite_balloon.AnimationCheckPlay() == false )
				{
					// おしまい
					Init();
					// The state stays PAUSE after the reset; Init has already deactivated the
					// object.
					running = false;
				}
			}
			else if( _state == eSTATE.EXIT )
			{
				// まだアニメーション中か
				if( _sprite_balloon.AnimationCheckPlay() == false )
				{
					// おしまい
					Init();
					_state = eSTATE.NONE;
					running = false;
					this.gameObject.SetActive(false);
				}
			}
		}
	}

	/**
		登場
	*/
	public void Appear()
	{
		this.gameObject.SetActive(true);
	
		// 適当に座標を決める
		float pos_y = Random.Range( AreaLimit._screen_bottom + 100.0f, AreaLimit._screen_top - 100.0f );
		// Random.Range with ints excludes the upper bound, so the side is 0 or 1. The balloon
		// starts 100 units outside one side's bound and heads for 100 outside the other at the
		// same height, which lies at least 100 inside the top and bottom bounds.
		float pos_x = 0;
		if( Random.Range(0,2)==0 )
		{
			// 行く座標を保存
			pos_x = AreaLimit._screen_left - 100.0f;
			_target = new Vector2( AreaLimit._screen_right + 100.0f, pos_y );
		}
		else
		{
			// 行く座標を保存
			pos_x = AreaLimit._screen_right + 100.0f;
			_target = new Vector2( AreaLimit._screen_left - 100.0f, pos_y );
		}

		transform.localPosition = new Vector3( pos_x, pos_y, transform.localPosition.z );

		// 上下補正目的用(横方向に動きながら補正目的のyへ動く)
		_y_target = new Vector2(
			0,
			_target.y+1.0f
		);

		// 表示
		HideSetForce(false);
		SetAppearAnimation( _sprite_balloon );
		SetAppearAnimation( _sprite_shadow[0] );
		SetAppearAnimation( _sprite_shadow[1] );

		// 影を調整
		SetShadowColor(_pm._tab);

		// 当たる
		_collider.radius = _default_collider_radius;

		// おしまい
		_state = eSTATE.NORMAL;
		running = true;
	}

	/**
		再開
	*/
	public void Restart()
	{
		// 表示
		SetAppearAnimation( _sprite_balloon );
		// Unlike Appear, this picks no new position or target and does not call SetActive; flight
		// continues toward the target chosen by the last Appear.
		SetAppearAnimation( _sprite_shadow[0] );
		SetAppearAnimation( _sprite_shadow[1] );

		// 影を調整
		SetShadowColor(_pm._tab);

		// 当たる
		_collider.radius = _default_collider_radius;

		// おしまい
		_state = eSTATE.NORMAL;
		running = true;
	}

	/**
		一旦停止.
	*/
	public void Pause()
	{
		SetExitAnimation( _sprite_balloon );
		SetExitAnimation( _sprite_shadow[0] );
		SetExitAnimation( _sprite_shadow[1] );

		// 当たらない
		_collider.radius = 0.0f;
		// Update resets the balloon once the backward animation ends, but keeps the PAUSE state.
		_state = eSTATE.PAUSE;
	}

	/**
		抜ける.
	*/
	public void Exit()
	{
		SetExitAnimation( _sprite_balloon );
		SetExitAnimation( _sprite_shadow[0] );
		SetExitAnimation( _sprite_shadow[1] );

		// 当たらない
		_collider.radius = 0.0f;
		// Also entered from Update when the end x is reached; after the backward animation, Update
		// resets the balloon and sets NONE.
		_state = eSTATE.EXIT;
	}

	/**
		箱のサウンド.
	*/
	public void BoxSound()
	{
		// Plays only when the volume value read through _pm.d is exactly 1, using the first
		// AudioSource on this object.
		if( _pm.d.volume == 1 )
		{
			AudioSource[] bgm = GetComponents<AudioSource>();
			bgm[0].Play () ;
		}
	}

	/**
		影の色を設定する.
	*/
	public void SetShadowColor(PigManager.eTAB tab)
	{
		Color col = Utils.Color( 255, 10, 10, 1 );

		// MODE_1 and MODE_3 reset both shadows to white with no blending. MODE_2, MODE_4 and
		// MODE_5 multiply the upper shadow by col and the lower one by a per-mode color from
		// Table. Any other tab leaves the shadow colors unchanged.
		if( (int)tab == (int)PigManager.eTAB.MODE_1 || tab == PigManager.eTAB.MODE_3 )
		{
			Color col1 = Color.white;
			_cb_shadow[0].SetOverall(Library_SpriteStudio.KindColorOperation.NON, ref col1);
			_cb_shadow[1].SetOverall(Library_SpriteStudio.KindColorOperation.NON, ref col1);
		}
		else if( tab == PigManager.eTAB.MODE_2 )
		{
			Color col2 = Table.COLOR_STATUS_SHADOW;
			_cb_shadow[0].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref col);
			_cb_shadow[1].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref col2 );
		}
		else if( tab == PigManager.eTAB.MODE_4 )
		{
			Color col2 = Table.COLOR_COLLECTION_SHADOW;
			_cb_shadow[0].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref col);
			_cb_shadow[1].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref col2 );
		}
		else if( tab == PigManager.eTAB.MODE_5 )
		{
			Color col2 = Table.COLOR_SETTING_SHADOW;
			_cb_shadow[0].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref col);
			_cb_shadow[1].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref col2 );
		}
	}

	private void SetAppearAnimation( Script_SpriteStudio_Root sprite )
	{
		// Plays "run" forward from the "_start" point; Appear and Restart call it on the balloon
		// and on both shadows.
		int play_no = Utils.AnimationNo( sprite, "run" );
		Utils.AnimationPlay(
			sprite,
			play_no, // 再生アニメーション番号（カットNo.）
			1,// 透明度反映を有効化.
			0,// 親(子)の"不透明度のブレンド方法"をそのまま引き継いで使用する.
			1.0f, // 再生速度を設定.
			Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, // カットを変更せず終了.
			null, // 呼び出しコールバック
			0, // コールバックを呼び出す再生フレーム
			"_start", // 再生開始位置アトリビュート名
			5 // フレームレート
		);
	}

	private void SetExitAnimation( Script_SpriteStudio_Root sprite )
	{
		// The same animation at speed -1, so it plays backward; Update treats AnimationCheckPlay
		// returning false as the end of Pause or Exit.
		int play_no = Utils.AnimationNo( sprite, "run" );
		Utils.AnimationPlay(
			sprite,
			play_no, // 再生アニメーション番号（カットNo.）
			1,// 透明度反映を有効化.
			0,// 親(子)の"不透明度のブレンド方法"をそのまま引き継いで使用する.
			-1.0f, // 再生速度を設定.
			Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, // カットを変更せず終了.
			null, // 呼び出しコールバック
			0, // コールバックを呼び出す再生フレーム
			"_start", // 再生開始位置アトリビュート名
			5 // フレームレート
		);
	}
}
