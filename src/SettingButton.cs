/*
 * Runs a settings toggle button on top of Table. Start sets up the base, marks the type as SETTING
 * and attaches the text sprite to the button face. On and Off start a concave or convex press with
 * colors chosen from the current table state, play the on or off text set earlier by SetTextID,
 * and set running. Once the base step reaches CONCAVE or CONVEX, the overridden hooks notify the
 * SettingManager given to SetButtonOnCallback, and OnExit hides the text when the state returns to
 * NONE.
 */
using UnityEngine;
using Library_SpriteStudio.Utility;

public class SettingButton : Table
{
	public enum eSETTING_TYPE
	{
		NONE		= -1,
		VOLUME,
		REVIEW,
		RECOMMEND,
		LANG_EN,
		LANG_JA,
		LANG_KO,
		LANG_CN,
		ALPACA,
		DOWNLOAD,
		MAX,
	};
	
	public const int TEXT_ON			= 0;
	public const int TEXT_OFF			= 1;
	public const int TEXT_REVIEW		= 2;
	public const int TEXT_RECOMMEND		= 3;
	public const int TEXT_ALPACA		= 4;
	public const int TEXT_LANG_JA		= 5;
	public const int TEXT_LANG_EN		= 6;
	public const int TEXT_LANG_KO		= 7;
	public const int TEXT_LANG_CN		= 8;
	public const int TEXT_ALPACA_EN		= 14;
	
	Script_SpriteStudio_Root			_sprite_text;
	public eSETTING_TYPE				_setting_type		= eSETTING_TYPE.NONE;
	
	SettingManager						_button_on_callback;
	SettingManager						_button_off_callback;
	
	int									_gON_TEXT;						// テキスト
	int									_gOFF_TEXT;						// テキスト
	bool								_on;

	void Start()
	{
		// 表のスタート
		_start();
		_type			= eBUTTON.SETTING;
		
		_sprite_text	= Utils.GetChildSpriteStudioRoot( gameObject, "setting_text" );
		// Parented under _sprite[0] so the text moves with the button face. A local z of -1 puts
		// it in front.
		_sprite_text.transform.parent	= _sprite[0].transform;
		_sprite_text.transform.localPosition	= new Vector3( _sprite_text.transform.localPosition.x, _sprite_text.transform.localPosition.y, -1.0f );
	}
	
	protected override void Init()
	{
		base.Init();
		Cleanup();
	}
	
	public void Cleanup()
	{
		_sprite_text.HideSetForce( _sprite_text.IDGetParts( "parts" ), true, true );
	}

	public void SetTextID( int on, int off )
	{
		_gON_TEXT	= on;
		_gOFF_TEXT	= off;
	}
	
	protected override void OnPreConcave()
	{
		base.OnPreConcave();
		
		// The callback fires only once the base step has reached CONCAVE, and only if
		// SetButtonOnCallback supplied a manager.
		if( _table_state == eTABLE_STATE.CONCAVE )
		{
			if( _button_on_callback != null )
				_button_on_callback.CallbackButtonOn( this );
		}
	}
	
	protected override void OnPreConvex()
	{
		base.OnPreConvex();
		
		if( _table_state == eTABLE_STATE.CONVEX )
		{
			if( _button_off_callback != null )
				_button_off_callback.CallbackButtonOff( this );
		}
	}
	
	protected override void OnExit()
	{
		base.OnExit();
		
		// The text is hidden only when the exit has brought the table state back to NONE.
		if( _table_state == eTABLE_STATE.NONE )
		{
			Cleanup();
		}
	}
	
	// オンになる
	public void On()
	{
		// From NONE the first color argument is the background color; from any other state it is
		// COLOR_SETTING_OFF.
		if( _table_state == eTABLE_STATE.NONE )
		{
			Concave( _pm.GetBgColor(), COLOR_SETTING_ON, COLOR_SETTING_ON, COLOR_SETTING_SHADOW, chg_color_count:0, speed:100 );
			SetButtonAnimation( eSIDE_COLOR.DARK_WHITE );
		}
		else
		{
			Concave( COLOR_SETTING_OFF, COLOR_SETTING_ON, COLOR_SETTING_ON, COLOR_SETTING_SHADOW, chg_color_count:0, speed:100 );
			SetButtonAnimation( eSIDE_COLOR.DARK_WHITE );
		}
		
		SetSettingTextAnimation( _sprite_text, _gON_TEXT );
		_sprite_text.HideSetForce( _sprite_text.IDGetParts( "parts" ), false, true );
		
		_on		= true;
		running	= true;
	}
	
	// オフになる
	public void Off()
	{
		// Off mirrors On but uses a side color, an offset of 7 and a slower speed of 20 with a
		// color count of 20.
		if( _table_state == eTABLE_STATE.NONE )
		{
			Convex( _pm.GetBgColor(), COLOR_SETTING_OFF, COLOR_SETTING_OFF_SIDE, COLOR_SETTING_SHADOW, chg_color_count:20, offset:7, speed:20 );
			SetButtonAnimation( eSIDE_COLOR.DARK_WHITE );
		}
		else
		{
			Convex( COLOR_SETTING_ON, COLOR_SETTING_OFF, COLOR_SETTING_OFF_SIDE, COLOR_SETTING_SHADOW, chg_color_count:20, offset:7, speed:20 );
			SetButtonAnimation( eSIDE_COLOR.DARK_WHITE );
		}
		
		SetSettingTextAnimation( _sprite_text, _gOFF_TEXT );

		_on		= false;

		_sprite_text.HideSetForce( _sprite_text.IDGetParts( "parts" ), false, true );
		
		running	= true;
	}
	
	public void SetText()
	{
		// Before any On or Off call, _on is false, so the off text is shown.
		if( _on )
			SetSettingTextAnimation( _sprite_text, _gON_TEXT );
		else
			SetSettingTextAnimation( _sprite_text, _gOFF_TEXT );
	}
	
	/// <summary>
	/// Pause changes neither _on nor running, so a later SetText still shows the text from the last
	/// On or Off call.
	/// </summary>
	public void Pause()
	{
		Concave( COLOR_SETTING_OFF, _pm.GetBgColor(), _pm.GetBgColor(), COLOR_SETTING_SHADOW, chg_color_count:20, speed:20 );
		SetButtonAnimation( eSIDE_COLOR.DARK_WHITE );
		_sprite_text.HideSetForce( _sprite_text.IDGetParts( "parts" ), false, true );
	}
	
	public override void Exit( int speed )
	{
		base.Exit( speed );
	}
	
	// オン・オフ時に呼ばれるのコールバック設定
	public void SetButtonOnCallback( SettingManager on, SettingManager off )
	{
		_button_on_callback		= on;
		_button_off_callback	= off;
	}
	
	// 文字のアニメーション設定
	protected void SetSettingTextAnimation( Script_SpriteStudio_Root sprite, int id )
	{
		// Unlike Pedestal's overview text, this animation name has no language suffix.
		int run_id		= Utils.AnimationNo( sprite, "run" );
		Utils.AnimationPlay( sprite, run_id, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, id, "_start", id );
	}
}
