/*
 * Drives a status panel made of a label, an overview text sprite and a three-segment line (S, C,
 * E). Start finds the shared Data and PigManager objects, collects the line segments, tints them,
 * saves their original widths and collapses them. Init then hides everything on the first
 * FixedUpdate. Later ticks grow or shrink one segment at a time and step the label color. Callers
 * place the segments with SetLineS, SetLineC and SetLineE, start animations with ExtendLine or
 * ShrinkLine, show text through SetOverviewAnimation or IllegalSeason, and hide it all with Exit.
 */
using UnityEngine;
using Library_SpriteStudio.Utility;
using Library_SpriteStudio.Control;

public class Pedestal : Module
{
	protected Data						d;
	protected PigManager				_pm;
	public enum eLINE_STATE
	{
		NONE,
		PRE_EXTEND,				// 伸びる準備
		EXTEND,					// 伸びている途中
		PRE_SHRINK,			// 縮む準備
		SHRINK,					// 縮んでいる途中
	};
	public const int LINE_S				= 0;
	public const int LINE_C				= 1;
	public const int LINE_E				= 2;
	
	/// <summary>
	/// Index of the segment being animated, from 0 (LINE_S) to 2 (LINE_E). It rises while extending
	/// and falls while shrinking, and neither ExtendLine nor ShrinkLine resets it, so each
	/// animation resumes from where the last one stopped.
	/// </summary>
	public int									_line_order;
	public eLINE_STATE							_line_state				= eLINE_STATE.SHRINK;
	Script_SpriteStudio_Root					_label;
	Script_SpriteStudio_Root					_overview_sprite;
	Script_SpriteStudio_Root[]					_line_sprite				= new Script_SpriteStudio_Root[3];
	ColorBlendOverwrite							_cb_label;
	ColorBlendOverwrite[]						_cb_line					= new ColorBlendOverwrite[3];		// ラインのカラーブレンドオーバーライド
	Color										_now_label_color			= Color.white;
	Color										_chg_label_color			= Color.black;
	int											_chg_label_count;						// ラベル色変更のカウント
	float[]										_default_line_scale			= new float[3];				// ラインの本来のスケール
	/// <summary>
	/// Per-segment x scales that the PRE_EXTEND and PRE_SHRINK steps move toward. ExtendLine,
	/// ShrinkLine and SetLineC fill them.
	/// </summary>
	float[]										_target_line_x				= new float[3];				// ラインの目標地点
	public	bool								_line_visibled;								// 線の表示
	
	float										_elaspe_time;
	int											_limit_time;
	
	Color										_now_color				= Color.white;
	Color										_chg_color				= Color.black;
	int											_chg_count;

	bool										_initial;
	
	void Start()
	{
		d				= GameObject.Find( "Manager" ).GetComponent<Data>();
		_pm				= GameObject.Find( "Character" ).GetComponent<PigManager>();
		
		// ラベルの取得
		_label			= Utils.GetChildSpriteStudioRoot( gameObject, "status_button" );
		_cb_label		= _label.DataGetColorBlendOverwrite();
		_label.transform.localPosition	= new Vector3( _label.transform.localPosition.x, _label.transform.localPosition.y, -1.0f );
		
		_overview_sprite	= Utils.GetChildSpriteStudioRoot( gameObject, "status_text" );

		// 線の取得
		GameObject go		= GameObject.Find( "Pedestal/Line" );
		int index			= 0;
		Color line_color	= Table.COLOR_TABLE_LABEL;
		// Iterating a Transform enumerates its direct children, and GetComponentInChildren returns
		// go's own Transform first. So this walks the direct children of Pedestal/Line in
		// hierarchy order, and that order decides which sprite becomes S, C and E.
		foreach( Transform t in go.GetComponentInChildren<Transform>() )
		{
			if( t.gameObject.name == "status_label" )
			{
				_line_sprite[index]	= t.gameObject.RootGetChild();
				_cb_line[index]		= _line_sprite[index].DataGetColorBlendOverwrite();
				_cb_line[index].SetOverall( Library_SpriteStudio.KindColorOperation.MUL, ref line_color );
				
				// 線の本来のスケールを保存
				_default_line_scale[index]	= _line_sprite[index].transform.localScale.x;
				index++;
			}
		}
				
		// Must come after the array is filled, since it collapses all three segments to zero width
		// and resets the line state.
		InitLine();
	}

	protected void Init()
	{
		// Starting color for the label's color transitions, which FixedUpdate steps away from.
		_now_color		= PigManager.COLOR_TAB_2;
		_label.AnimationStop();
		Cleanup();
		_initial		= true;
	}
	
	void Cleanup()
	{
		// ラベルの非表示
		_label.HideSetForce( _label.IDGetParts( "parts" ), true, false );
		
		// 概要テキストの非表示
		_overview_sprite.HideSetForce( _overview_sprite.IDGetParts( "parts" ), true, false );
		
		// ラインの非表示
		for( int i = 0; i < _line_sprite.Length; i++ )
		{
			_line_sprite[i].AnimationStop();
			_line_sprite[i].HideSetForce( _line_sprite[i].IDGetParts( "parts" ), true, false );
		}
	}
	
	void FixedUpdate()
	{
		// Init runs on the first FixedUpdate rather than in Start, and that tick does nothing
		// else, so line and color updates begin on the second tick.
		if( !_initial )
		{
			Init();
			return;
		}
		
		// Only the PRE_ states animate. EXTEND and SHRINK are resting states in which segment
		// scales are left alone.
		if( _line_state == eLINE_STATE.PRE_EXTEND )
			OnLinePreExtend();
		else
		if( _line_state == eLINE_STATE.PRE_SHRINK )
			OnLinePreShrink();

		// The returned count is stored back so the next tick continues the transition.
		// SetOverviewAnimation and IllegalSeason restart it by setting the count to 20.
		_chg_count	= Utils.ChangeColor( _chg_count, _cb_label, _chg_color, ref _now_color );
	}
	
	// 線が伸びる
	void OnLinePreExtend()
	{
		Vector3 now		= new Vector3( _target_line_x[_line_order], _line_sprite[_line_order].transform.localScale.y, _line_sprite[_line_order].transform.localScale.z );
		// MoveTowards changes only x here, by at most Time.deltaTime per tick (the fixed step
		// inside FixedUpdate), and lands exactly on the target, which the equality test relies on.
		// For example, with a 0.02 step a segment going from 0 to 0.5 takes 25 ticks.
		_line_sprite[_line_order].transform.localScale	= Vector3.MoveTowards( _line_sprite[_line_order].transform.localScale, now, Time.deltaTime * 1.0f );
		if( now.x == _line_sprite[_line_order].transform.localScale.x )
		{
			_line_order++;
			// After E finishes, the order stays at 2, so a following ShrinkLine starts from E and
			// works back toward S.
			if( _line_order > 2 )
			{
				_line_order		= 2;
				_line_state		= eLINE_STATE.EXTEND;
			}
		}
	}

	// 線が縮む
	void OnLinePreShrink()
	{
		Vector3 now		= new Vector3( _target_line_x[_line_order], _line_sprite[_line_order].transform.localScale.y, _line_sprite[_line_order].transform.localScale.z );
		// Same stepping as extending, but walking from the current segment back toward S. Once S
		// reaches its target, the order is clamped to 0 and the line rests in SHRINK.
		_line_sprite[_line_order].transform.localScale	= Vector3.MoveTowards( _line_sprite[_line_order].transform.localScale, now, Time.deltaTime * 1.0f );
		if( now.x == _line_sprite[_line_order].transform.localScale.x )
		{
			_line_order--;
			if( _line_order < 0 )
			{
				_line_order		= 0;
				_line_state		= eLINE_STATE.SHRINK;
			}
		}
	}
	
	// 概要の設定
	public void SetOverviewAnimation( int id, int level )
	{
		_label.HideSetForce( _label.IDGetParts( "parts" ), false, false );
		_overview_sprite.HideSetForce( _overview_sprite.IDGetParts( "parts" ), false, false );

		// Restarts the label's color transition toward COLOR_TABLE_LABEL with a count of 20, which
		// FixedUpdate then steps through.
		_chg_count	= 20;
		_chg_color		= Utils.GetChangeColor( Table.COLOR_TABLE_LABEL, _now_color, _chg_count );
		
		// The animation name is "run" plus the language suffix taken from Table._gLANG at index
		// d.lang.
		int run_id		= Utils.AnimationNo( _overview_sprite, "run" + Table._gLANG[(int)d.lang] );

		// An id of -1 selects a fixed text id instead of reading character data. Any other id must
		// index d.character, and level must index that character's node array.
		int text_id		= (id == -1) ? 116 : d.character[id].node[level].overview_text;
		
		Utils.AnimationPlay( _overview_sprite, run_id, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, text_id, "_start", text_id );
	}
	
	public void IllegalSeason( Data.eSEASON illegal_season )
	{
		// Holds one text id per season. illegal_season is cast to int and used as the index, so it
		// must be 0 to 3.
		int[] text				= { 87, 88, 118, 119 };
		_label.HideSetForce( _label.IDGetParts( "parts" ), false, false );
		_chg_count		= 20;
		// Same 20-step transition as the overview, but toward the disabled label color.
		_chg_color		= Utils.GetChangeColor( Table.COLOR_DISABLE_LABEL, _now_color, _chg_count );
		
		_overview_sprite.HideSetForce( _overview_sprite.IDGetParts( "parts" ), false, false );
		
		int run_id		= Utils.AnimationNo( _overview_sprite, "run" + Table._gLANG[(int)d.lang] );
		int text_id		= text[(int)illegal_season];
		Utils.AnimationPlay( _overview_sprite, run_id, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, text_id, "_start", text_id );
	}
	
	public void Exit()
	{
		// The label is set straight to the background color instead of fading. _now_color is kept
		// in step so the next transition starts from that color.
		Color color		= _pm.GetBgColor();
		_now_color		= color;
		_cb_label.SetOverall( Library_SpriteStudio.KindColorOperation.MUL, ref color );
		Cleanup();
	}
	
	public void InitLine()
	{
		// 線を短く
		_line_sprite[0].transform.localScale	= new Vector3( 0.0f, _line_sprite[0].transform.localScale.y, _line_sprite[0].transform.localScale.z );
		_line_sprite[1].transform.localScale	= new Vector3( 0.0f, _line_sprite[1].transform.localScale.y, _line_sprite[1].transform.localScale.z );
		_line_sprite[2].transform.localScale	= new Vector3( 0.0f, _line_sprite[2].transform.localScale.y, _line_sprite[2].transform.localScale.z );
		
		_line_state		= eLINE_STATE.SHRINK;
		// With _line_visibled false, the next SetLineE unhides all three segments.
		_line_order		= 0;
		_line_visibled	= false;
	}
	
	public void SetLineS( Vector2 start )
	{
		_line_sprite[0].transform.position			= new Vector3( start.x, _line_sprite[0].transform.position.y, _line_sprite[0].transform.position.z );
	}
	
	public void SetLineC()
	{
		// 線 Cの設定
		_line_sprite[1].transform.position			= new Vector3( _line_sprite[0].transform.position.x, _line_sprite[1].transform.position.y, _line_sprite[1].transform.position.z );
		
		// Both ends are converted to local x, so C's width follows the current gap from S to E.
		float pos_calc1	= Utils.InverseToLocalPosition( _line_sprite[2].transform.position ).x;
		float pos_calc2	= Utils.InverseToLocalPosition( _line_sprite[0].transform.position ).x;
		
		// If C has already finished growing (the line is EXTEND, or extension has moved on to E),
		// its width is set at once. Otherwise only its target changes, so the running extension
		// grows it to the new width. Example: a local gap of 100 gives 100 * 0.00303 = 0.303.
		if( (_line_state == eLINE_STATE.EXTEND) || (_line_state == eLINE_STATE.PRE_EXTEND && _line_order > LINE_C ) )
			_line_sprite[1].transform.localScale		= new Vector3( (pos_calc1 - pos_calc2) * 0.00303f, _line_sprite[1].transform.localScale.y, _line_sprite[1].transform.localScale.z );
		else
			_target_line_x[LINE_C]		= (pos_calc1 - pos_calc2) * 0.00303f;
	}
	
	public void SetLineE( Vector2 end )
	{
		// 線の終点を確定。0.008fはあまり気にせず
		_line_sprite[2].transform.position			= new Vector3( end.x - 0.008f, _line_sprite[2].transform.position.y, _line_sprite[2].transform.position.z );
		
		// まだ目には見えない前提なので、点滅しないように移動が終わった瞬間に表示
		if( !_line_visibled )
		{
			for( int i = 0; i < _line_sprite.Length; i++ )
			{
				_line_sprite[i].AnimationStop();
				_line_sprite[i].HideSetForce( _line_sprite[i].IDGetParts( "parts" ), false, false );
			}
			_line_visibled		= true;
		}
	}
	
	// ラインを延ばす
	public void ExtendLine()
	{
		// Cの移動先の決定
		_line_sprite[1].transform.position			= new Vector3( _line_sprite[0].transform.position.x, _line_sprite[1].transform.position.y, _line_sprite[1].transform.position.z );

		float pos_calc1	= Utils.InverseToLocalPosition( _line_sprite[2].transform.position ).x;
		float pos_calc2	= Utils.InverseToLocalPosition( _line_sprite[0].transform.position ).x;

		// S and E grow back to the widths saved in Start, while C's target comes from the current
		// gap as in SetLineC. Extension then begins from the current _line_order.
		_target_line_x[LINE_S]		= _default_line_scale[LINE_S];
		_target_line_x[LINE_C]		= (pos_calc1 - pos_calc2) * 0.00303f;
		_target_line_x[LINE_E]		= _default_line_scale[LINE_E];

		_line_state		= eLINE_STATE.PRE_EXTEND;
	}
	
	// ラインを縮める
	public void ShrinkLine()
	{
		// All targets go to zero. Shrinking starts at the current _line_order, which is 2 after a
		// full extension.
		_target_line_x[LINE_S]		= 0.0f;
		_target_line_x[LINE_C]		= 0.0f;
		_target_line_x[LINE_E]		= 0.0f;
		_line_state		= eLINE_STATE.PRE_SHRINK;
	}
}
