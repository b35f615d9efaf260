/*
 * Serves as the base for status buttons on Table. Appear, Activation and Resume each record the
 * id, level and node and set running, while the other virtual members are empty hooks for
 * subclasses. IsTop and IsTail compare _list_no with 0 and with the tail index from _sm, which
 * must be set before IsTail is called.
 */
using UnityEngine;
using Library_SpriteStudio.Utility;

public class StatusButton : Table
{
	/// <summary>
	/// Stays -1 until Appear, Activation or Resume assigns a value.
	/// </summary>
	public int							_id					= -1;
	public int							_lv					= -1;
	public int							_node				= -1;

	public int							_list_no;

	public const int					TEXT				= 0;
	public const int					LABEL				= 1;

	protected StatusManager				_sm;
	
	// リセット
	public virtual void Cleanup()
	{
	}
	
	// パーツが表示
	public virtual void Appear( int id, int level, int node )
	{
		// id、lv、nodeをセット
		_id			= id;
		_lv			= level;
		_node		= node;
		
		running		= true;
	}
	
	// パーツが入れ替わる
	public virtual void Activation( int id, int level, int node )
	{
		// id、lv、nodeをセット
		_id			= id;
		_lv			= level;
		_node		= node;
		
		running		= true;
	}
	
	// パーツが復帰
	public virtual void Resume( int id, int level, int node )
	{
		// id、lv、nodeをセット
		_id			= id;
		_lv			= level;
		_node		= node;

		running		= true;
	}
	
	public virtual void Off()
	{
	}
	
	public virtual void On()
	{
	}
	
	public virtual void Invalidation( int speed )
	{
	}
	
	public override void Exit( int speed )
	{
		base.Exit( speed );
	}
	
	public override void Exit( Color color, int speed )
	{
		base.Exit( color, speed );
	}
	
	// アンロックしたときに呼ばれる
	public virtual void Unlock()
	{
	}
	
	// レベルアップしたときに呼ばれる
	public virtual void Levelup()
	{
	}
	
	// 自分が最初のノードかどうか
	public bool IsTop()
	{
		if( _list_no == 0 )
			return true;
		return false;
	}
	
	// 自分が最後のノードかどうか
	public bool IsTail()
	{
		if( _list_no == _sm.GetTailIndex( this ) )
			return true;
		return false;
	}
}
