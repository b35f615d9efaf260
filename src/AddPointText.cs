/*
 * Shows a floating heart-count text (such as "+♥3") that drifts toward a target point and clears
 * itself after a set time. Plus, Minus and PlusWithMsg set the text and call Common, which sets
 * lifetime, color and scale and marks the text running; then they place it and pick its target.
 * Update moves it each frame and, when the time is up, clears the text and stops. Init must store
 * the owner before the message Plus overload or Minus is called, because both read the owner's
 * height.
 */
using UnityEngine;

public class AddPointText : Module
{
	/// <summary>
	/// Set by Common and cleared by Update once the lifetime ends; Update does nothing while it is
	/// false.
	/// </summary>
	private bool running;			// 動作中
	private GameObject _owner;		// マスター
	private float _limit_time;		// 消失時間
	private float _elapse_time;		// 経過時間
	/// <summary>
	/// Read in Start; Common always multiplies this saved value by coef, so repeated calls do not
	/// compound the scale.
	/// </summary>
	private Vector2 _default_scale;	// 標準の大きさ

	private Vector3 _target;	// 移動先

	private TextMesh _text;		// テキスト

	/**
		初期化
	*/
	private void Start()
	{
		_default_scale = transform.localScale; // デフォルトの大きさ保存

		_text = GetComponent<TextMesh>();
		// Starts blank so nothing shows until a Plus or Minus call.
		_text.text = string.Empty;
	}

	/**
		更新.
	*/
	private void Update()
	{
		// アクティブか？
		if( running != false )
		{
			// 目的地へ移動------
			transform.position = Vector3.MoveTowards(
				transform.position,
				_target,
				0.05f * Time.deltaTime
			);

			// 経過時間
			_elapse_time += Time.deltaTime;

			// 消して良しか？
			if( _elapse_time >= _limit_time )
			{
				// The text moves toward _target at 0.05 units per second until elapsed time
				// reaches the limit. For example, with a limit of 1.5 and frames adding 0.5 each,
				// the check passes on the third frame. The text is then cleared, returned to the
				// owner's height if there is one, the timer is zeroed and running ends.
				_text.text = string.Empty; // テキストを消す

				//-------------------------------
				// 親子関係が解除されている場合 = コピーしてそのまま使っている場合は戻す必要がない
				if( _owner != null )
					transform.position = new Vector3(transform.position.x, _owner.transform.position.y, transform.position.z); // 親と同じ高さに戻す

				// 各データを初期化-----
				_elapse_time = 0;	// 経過時間
				//--------------------

				// おしまい-------
				running = false;
				//----------------
			}
		}
	}

	/**
		初期化
	*/
	public void Init( GameObject owner )
	{
		// Needed before the message Plus overload or Minus, which read the owner's y position.
		_owner = owner; // 所有者を保存
	}

	/// <summary>
	/// Starts at pos.x on the owner's height in world space and aims 0.1 units above that height,
	/// keeping x and z, so the text rises.
	/// </summary>
	public void Plus( Vector2 pos, int happy, float limit_time, float coef, Color color, string msg )
	{
		// ハート分加算する-----
		_text.text = msg + "+♥" + happy.ToString();

		// 共通化
		Common( limit_time, coef, color );

		// 親の位置へ--------------------------------------
		transform.position = new Vector3(pos.x, _owner.transform.position.y, transform.position.z); // 参照点
		_target            = new Vector3(transform.position.x, _owner.transform.position.y+0.1f, transform.position.z); // 移動先
	}

	/// <summary>
	/// Uses a fixed color from Utils.Color and a target 0.2 units below the owner's height, so the
	/// text sinks.
	/// </summary>
	public void Minus( Vector2 pos, int happy, float limit_time, float coef )
	{
		// ハート分減算する-----
		_text.text = "-♥" + happy.ToString();

		// 共通化
		Common( limit_time, coef, Utils.Color(151f, 115f, 115f, 0.8f) );

		// 親の位置へ--------------------------------------
		transform.position = new Vector3(pos.x, _owner.transform.position.y, transform.position.z); // 参照点
		_target            = new Vector3(transform.position.x, _owner.transform.position.y-0.2f, transform.position.z); // 移動先
	}

	/// <summary>
	/// Places the text by local position and takes its target from Utils.InverseToWorldPosition of
	/// a point 10 above pos, keeping the current world z.
	/// </summary>
	public void Plus( Vector2 pos, int happy, float limit_time, float coef, Color color )
	{
		// ハート分加算する-----
		_text.text = "+♥" + happy.ToString();

		// 共通化
		Common( limit_time, coef, color );

		// 親の位置へ--------------------------------------
		transform.localPosition = pos; // 参照点

		Vector3 view_pos = Utils.InverseToWorldPosition( new Vector3(pos.x, pos.y+10.0f) );
		_target            = new Vector3(view_pos.x, view_pos.y, transform.position.z); // 移動先
	}

	/// <summary>
	/// Same placement and target as the five-argument Plus, with msg put before the heart count.
	/// </summary>
	public void PlusWithMsg( Vector2 pos, int happy, float limit_time, float coef, Color color, string msg )
	{
		// ハート分加算する-----
		_text.text = msg + "+♥" + happy.ToString();

		// 共通化
		Common( limit_time, coef, color );

		// 親の位置へ--------------------------------------
		transform.localPosition = pos; // 参照点

		Vector3 view_pos = Utils.InverseToWorldPosition( new Vector3(pos.x, pos.y+10.0f) );
		_target            = new Vector3(view_pos.x, view_pos.y, transform.position.z); // 移動先
	}

	/// <summary>
	/// Sets the scale from the stored default times coef; a default of (2,2) with coef 1.5 gives
	/// (3,3,1). Running is set last, so the next Update begins moving the text.
	/// </summary>
	private void Common( float limit_time, float coef, Color color )
	{
		_limit_time	= limit_time; // 消えるまでの時間

		// データの初期化-------------
		_elapse_time = 0; // 経過時間
		//----------------------------

		// 色
		_text.color = color;

		// 大きさを保存してあるのと同じに---------------------------------
		transform.localScale = new Vector3(_default_scale.x * coef, _default_scale.y * coef, 1f);

		// おしまい-------
		running = true;
		//----------------

	}
}
