/*
 * Keeps the play area fitted to the current screen: it scales the "Manager" object, shifts and
 * scales the camera view and the "View/UI" object, and moves this object to a screen corner. This
 * fills static bounds that other classes such as Balloon read. An object named AREA_LIMIT_L_TOP
 * fills _screen_left, _screen_top and _screen_center; any other name fills _screen_right and
 * _screen_bottom. Awake runs GameScale, FixView, UI and Set in that order, and Update repeats this
 * whenever the screen size differs from the one Set last stored.
 */
using UnityEngine;

public class AreaLimit : MonoBehaviour {

	/// <summary>
	/// Static, so all instances and other classes share one set of bounds, in the local space of
	/// this object's parent.
	/// </summary>
	public static float _screen_left	= 0;	// 左限
	public static float _screen_right	= 0;	// 右限
	public static float _screen_top		= 0;	// 上限
	public static float _screen_bottom	= 0;	// 下限

	// 種類
	public enum eTYPE{
		IGNORE = 0,
		LEFT_TOP,
		RIGHT_BOTTOM,
	};

	private eTYPE _type;	// 種類
	public Vector2 _offset;	// 補正
	/// <summary>
	/// Written only by the left-top instance in Set: a local point at half the screen width and 60%
	/// of its height.
	/// </summary>
	public static Vector2 _screen_center = new Vector2(0,0); // 画面のちょっと上にしたほうが見晴らしがいい

	/// <summary>
	/// Screen size last applied by Set; Update compares against it so the layout is redone only
	/// after a resize.
	/// </summary>
	public int _screen_width;	// 幅のサイズ
	public int _screen_height;	// 高さのサイズ

	private Transform _manager;	// マネージャー
	private Transform _ui;		// UI

	/**
		初期化
	*/
	private void Awake() {

		// マネージャー
		_manager = GameObject.Find("Manager").transform;

		// UI
		_ui = GameObject.Find("View/UI").transform;

		// 種類
		if( name == "AREA_LIMIT_L_TOP" )  _type = eTYPE.LEFT_TOP;
		else						     _type = eTYPE.RIGHT_BOTTOM;

		GameScale();
		float fix_view_reminer = FixView();
		UI(fix_view_reminer);// ******* View の計算が先に終わってから ********
		Set();
	}

	/**
		更新
	*/
	private void Update () {
		if( Screen.width != _screen_width ||  Screen.height != _screen_height )
		{
			GameScale();
			float fix_view_reminer = FixView();
			UI(fix_view_reminer);// ******* View の計算が先に終わってから ********
			Set();
		}
	}

	/**
		ゲームスケールの調整
	*/
	private void GameScale()
	{
		float panel_aspect = 1.7777778f;
		float screen_height = (float)Screen.height;
		float screen_width = (float)Screen.width;
		// panel_aspect / (h/w) equals 1.7777778*w/h, clamped to 0.95..1. A 1080x2340 screen gives
		// about 0.82, raised to 0.95; 1080x1920 gives 1.
		float screen_ratio = panel_aspect / ( screen_height / screen_width );

		if( screen_ratio < 0.95f )
			screen_ratio = 0.95f;
		else if( 1.0f <= screen_ratio )
			screen_ratio = 1f;

		_manager.localScale = new Vector3( 1.0f*screen_ratio, 1.0f*screen_ratio, 1f );
	}


	/**
		UIの調整
	*/
	private void UI( float fix_view_reminer )
	{
		//-------------------------------------------------------------------------
		// ステータスバーの下 - スクリーンの半分

		float ratio = (160.0f/1024.0f);
		// Screens taller than 2.1 heights per width use a quarter of the width instead of 160/1024
		// of it. At 1080 wide this gives 270 px instead of 168.75 px, measured up from the screen
		// bottom.
		if( ((float)Screen.height / (float)Screen.width) > 2.1f )
			ratio = (256.0f/1024.0f);

		float status_bar_height = Screen.width * ratio;

		Vector2 pos = Camera.main.ScreenToWorldPoint( new Vector2(Screen.width*0.5f, status_bar_height) );
	
		// 画面上部サイズにする
		_ui.position = new Vector3( pos.x, pos.y, _ui.position.z );

		// 位置調整
		// ---------------------------------------------------------
		Vector2 view_pos = Camera.main.WorldToScreenPoint( _ui.position );
		// ---------------------------------------------------------

		// サイズ調整
		// ---------------------------------------------------------
		_ui.transform.localScale = new Vector3(1f-fix_view_reminer,1f-fix_view_reminer,1f);
	}

	/**
		左端上端に作成する
	*/
	private void Set()
	{
		// 現在のサイズを記憶
		_screen_width = Screen.width;
		// Together with the width, recorded so Update will not redo the layout until the screen
		// changes again.
		_screen_height = Screen.height;

		if( _type == eTYPE.LEFT_TOP )
		{
			SetLeftTop();

			// センター補正
			Vector2 screen_center = Camera.main.ScreenToWorldPoint( new Vector2(Screen.width/2, Screen.height*0.6f) );
			// Screen.width/2 is integer division, so odd widths round down.
			_screen_center = Utils.InverseToLocalPosition( screen_center );

			// 補正
			Vector2 centerb = Camera.main.ScreenToWorldPoint( new Vector2(Screen.width, Screen.height*0.8f) );
			centerb = Utils.InverseToLocalPosition( centerb );
		}
		else if( _type == eTYPE.RIGHT_BOTTOM )
		{
			SetRightBottom();
		}

		// 表示されている座標 - ( Screen.full_hd_width, Screen.full_hd_height )
		// 誤差解消用
		_offset = Camera.main.ScreenToWorldPoint( new Vector2( Screen.width/3, Screen.height/3 ) );
	}

	// 画面の大きさに合わせて、表示サイズを変更する
	private float FixView()
	{
		// 表示リミット, ローカル座標
		float offset = 0;

		GameObject camera = GameObject.Find("Character/Camera/View");
		float panel_aspect = 1.7777778f;
		float adjust_limit = 0.1f;
		// Distance from the 16:9 portrait ratio: 0 at 1080x1920. At 1080x2340 it is about 0.389,
		// which moves the view up about 9.72 local units.
		float fix_view = Mathf.Abs( panel_aspect - (float)Screen.height/(float)Screen.width ); // 表示倍率
		camera.transform.localPosition = new Vector3( 0, fix_view * 25.0f, 0 );// カメラ2Dのと一緒

		// 調整
		// ------------
		// ※ もうちょっと倍率に相関関係がある値
		fix_view *= 0.63f;
		// -------------

		// リミット
		if( fix_view > adjust_limit )
		{
			// After the 0.63 factor (0.389 becomes about 0.245), any part over 0.1 is returned,
			// here about 0.145, and fix_view is held at 0.1. The view then scales to at most 0.9,
			// and UI scales down by the excess to about 0.855.
			offset = fix_view - adjust_limit;
			fix_view = adjust_limit;
		}

		camera.transform.localScale = new Vector3( 1f-fix_view, 1f-fix_view, 1f );

		return offset;
	}

	/**
		左端上端に作成する
	*/
	private void SetLeftTop()
	{
		// Screen point (0, height) is the top-left corner, since screen y grows upward.
		float pos_x		= 0;	// 上は左端から
		float pos_y		= 0;	// 上は上端から

		Vector2 pos = Camera.main.ScreenToWorldPoint( new Vector2(pos_x, Screen.height-pos_y) );
		Vector2 local_pos = Utils.InverseToLocalPosition(pos);

		transform.position = new Vector3( pos.x, pos.y, transform.position.z );

		// Read from localPosition after the world move, so the bounds are in the parent's space
		// rather than world units.
		_screen_left 	= transform.localPosition.x;
		_screen_top 	= transform.localPosition.y;
	}

	/**
		右下端に作成する
	*/
	private void SetRightBottom()
	{
		float pos_x		= 0;	// 下は右端から
		float pos_y		= 0;	// 下は下端から

		// The bottom bound sits a quarter of the screen height up from the bottom, not at the
		// edge. Screen.height/4 is integer division, so 2342 gives 585.
		Vector2 pos = Camera.main.ScreenToWorldPoint( new Vector2(Screen.width - pos_x, (float)(Screen.height/4) + pos_y*2f) );

		transform.position = new Vector3( pos.x, pos.y, transform.position.z );

		_screen_right 	= transform.localPosition.x;
		_screen_bottom 	= transform.localPosition.y;
	}
}
