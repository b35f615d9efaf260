using UnityEngine;

/// <summary>
/// 食べ物ボタンクラス
/// </summary>
public class FoodButton : Module {
	public enum eFOOD_STATE {
		NONE = 0,		//!< パーツを格納していない状態です.
		VISIBLE,		//!< パーツを表示する状態です.
		NORMAL,			//!< パーツを通常状態です.
		INVISIBLE,		//!< パーツを非表示にする状態です.
		LOCK,			//!< パーツを鍵状態にします.
		UNLOCK,			//!< パーツをアンロックします.
	}
	public Data.eFOOD_TYPE _type = Data.eFOOD_TYPE.NONE;			//!< 食べ物の種類
	private Data d;													//!< データへの参照
	private FoodManager _fm;										//!< 食べ物制御クラスへの参照
	public eFOOD_STATE _food_state;									//!< 食べ物の状態
	private int _delay_time;										//!< 表示までの遅延時間(フレーム)
	protected Script_SpriteStudio_Root _sprite;						//!< スプライトスタジオのプレハブ
	private float _prev_diff_x;										//!< 一つ前のパーツとの距離(x座標)
	private float _next_diff_x;										//!< 一つ後のパーツとの距離(x座標)
	public BoxCollider2D _box_collider;								//!< 食べ物ボタンの当たり判定用BOX
	private Vector2 _target;										//!< 目標地点
	private Vector2 _default_pos;									//!< 初期配置
	private Vector2 _default_collider_size;							//!< 当たり判定のBOXの初期サイズ
	private bool _initial;											//!< 最小化完了フラグ

	//! @brief	初期化処理
	//! @details	当たり判定BOXを初期化し、このスクリプトが存在するゲームオブジェクトのスプライトスタジオを取得し、
	//!				食べ物の状態を未設定に、目標地点と初期配置を設定し、スプライトスタジオを表示しない状態にします.
	//! @param[in]	なし
	//! @return	なし
	private void Start() {
		d = GameObject.Find("Manager").GetComponent<Data>();
		_sprite = Utils.GetChildSpriteStudioRoot(gameObject, "food");
		_box_collider = gameObject.GetComponent<BoxCollider2D>();
		_food_state = eFOOD_STATE.NONE;
		_target = transform.localPosition;
		_default_pos = transform.localPosition;
		_default_collider_size = _box_collider.size;
		_box_collider.size = new Vector2(0.0f, 0.0f);
		_sprite.HideSetForce(_sprite.IDGetParts("food"), true, true);
	}

	//! @brief	アクセッサ
	//! @details	管理クラス、一つ前のパーツ、一つ後のパーツを引数に、それぞれを記録し、一つ前のパーツと一つ後のパーツとの距離を計算します.
	//!				前か後のパーツが無い場合は、固定値をセットします.
	//! @param[in] fm		管理クラスへの参照
	//! @param[in] prev		一つ前のパーツへの参照
	//! @param[in] next		一つ後のパーツへの参照
	//! @return	なし
	public void Init(FoodManager fm, FoodButton prev, FoodButton next) {
		_fm = fm;
		if(prev == null) {
			_prev_diff_x = 40.0f;
		}else {
			_prev_diff_x = Mathf.Abs(transform.localPosition.x-prev.transform.localPosition.x);
		}
		if(next == null) {
			_next_diff_x = 40.0f;
		}else {
			_next_diff_x = Mathf.Abs(transform.localPosition.x-next.transform.localPosition.x);
		}
	}

	//! @brief	パーツの最小化
	//! @details	このスクリプトが存在するゲームオブジェクトのスプライトスタジオのボタンパーツを表示しない状態にし、
	//!				管理クラスのパーツ最小化完了関数を実行します.
	//! @param[in]	なし
	//! @return	なし
	private void initialization() {
		_sprite.HideSetForce(_sprite.IDGetParts("food"), true, true);
		_fm.CompleteInit();
	}

	// フレーム毎の更新処理
	private void FixedUpdate() {
		if(!_initial) {
			initialization();
			_initial = true;
		}else {
			if(_food_state == eFOOD_STATE.VISIBLE) {
				OnVisible();
			}else if(_food_state == eFOOD_STATE.INVISIBLE) {
				OnInvisible();
			}else if(_food_state == eFOOD_STATE.UNLOCK){
				if(!_sprite.AnimationCheckPlay()) {
					SetVisibleAnimation(2.0f);
					_food_state = eFOOD_STATE.NORMAL;
				}
			}
		}
		if(_food_state != eFOOD_STATE.NONE) {
			// 目的地への移動処理
			Vector3 target = new Vector3(_target.x, transform.localPosition.y, transform.localPosition.z);
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, 200.0f*Time.deltaTime);
		}
	}
	//! @brief	次の表示処理
	//! @details	表示までの残りフレームが0より大きい場合、直前の処理の表示までの残りフレームを減らして処理を終了し、
	//! 					表示までの残りフレームが0の場合は食べ物の解放状態を参照して、食べ物の状態に合わせた処理を行います.
	//! @param[in]	なし
	//! @return	なし
	private void OnVisible() {
		if(_delay_time == 0) {
			_sprite.HideSetForce(_sprite.IDGetParts("food"), false, true);
			if(d.food_enable[(int)_type] == 1) {
				SetVisibleAnimation(2.0f);
				_food_state = eFOOD_STATE.NORMAL;
			}else {
				SetFoodLockAnimation(2.0f);
				_food_state = eFOOD_STATE.LOCK;
			}
			_box_collider.size = _default_collider_size;
		}
		_delay_time--;
	}

	//! @brief	非表示処理
	//! @details	スプライトスタジオのアニメーション再生が終了しているか確認し、完了していたら食べ物の状態を未設定に更新し、最小化処理を実行します.
	//! @param[in]	なし
	//! @return	なし
	private void OnInvisible() {
		if(!_sprite.AnimationCheckPlay()) {
			_food_state = eFOOD_STATE.NONE;
			initialization();
		}
	}

	//! @brief	初期配置
	//! @details	このスクリプトが存在するゲームオブジェクトのローカル座標をデフォルト位置に設定し、目標地点はその座標に設定します.
	//! @param[in]	なし
	//! @return	なし
	public void SetDefault() {
		transform.localPosition = new Vector3(_default_pos.x, _default_pos.y, transform.localPosition.z);
		_target = transform.localPosition;
	}

	//! @brief	表示要求
	//! @details	表示までの遅延時間を引数から設定して、食べ物の状態を表示状態にします.
	//! @param[in] delay	表示までの遅延時間(フレーム)
	//! @return	なし
	public void Visible(int delay) {
		_delay_time = delay;
		_food_state = eFOOD_STATE.VISIBLE;
	}

	//! @brief	非表示要求
	//! @details	食べ物の状態に合わせて、非表示アニメーションを再生するか、鍵のアニメーションを逆再生して、
	//!				当たり判定BOXのサイズを無くします.
	//! @param[in]	なし
	//! @return	なし
	public void Invisible() {
		if(_food_state != eFOOD_STATE.NONE) {
			_food_state = eFOOD_STATE.INVISIBLE;
			_box_collider.size = new Vector2(0.0f, 0.0f);
			if(d.food_enable[(int)_type] == 1) {
				SetVisibleAnimation(-2.0f);
			}else {
				SetFoodLockAnimation(-2.0f);
			}
		}else {
			// もし、食べ物が未設定ならば、すぐさま最小化処理を開始する
			initialization();
		}
	}
	//! アンロック要求
	public void Unlock() {
		Log(_type);
		SetFoodUnlockAnimation(2.0f);
		_food_state = eFOOD_STATE.UNLOCK;
	}

	//! @brief	現在の座標から上へのスワップ処理
	//! @details	次のパーツの座標から一つ後ろのパーツとの距離を引いて、このスクリプトが存在するゲームオブジェクトのローカル座標に代入し、
	//!				目標の座標はこのスクリプトが存在するゲームオブジェクトのローカル座標と目標を現在の座標の差を加算した座標に設定します.
	//! @param[in] next	次のパーツへの参照
	//! @return	なし
	public void SwapTop(FoodButton next) {
		float diff = (_target.x-transform.localPosition.x);
		transform.localPosition = new Vector3(next.transform.localPosition.x-_next_diff_x, transform.localPosition.y, transform.localPosition.z);
		_target = new Vector2(transform.localPosition.x+diff,_target.y);
	}

	//! @brief	現在の座標から下へのスワップ処理
	//! @details	一つ前のパーツの座標から次のパーツとの距離を足して、このスクリプトが存在するゲームオブジェクトのローカル座標に代入し、
	//!				目標の座標はこのスクリプトが存在するゲームオブジェクトのローカル座標と目標を現在の座標の差を加算した座標に設定します.
	//! @param[in] prev	一つ前のパーツへの参照
	//! @return	なし
	public void SwapTail(FoodButton prev) {
		float diff = (_target.x-transform.localPosition.x);
		transform.localPosition = new Vector3(prev.transform.localPosition.x+_prev_diff_x, transform.localPosition.y, transform.localPosition.z);
		_target = new Vector2(transform.localPosition.x+diff,_target.y);
	}

	//! @brief	移動処理
	//! @details	距離の分だけ座標を加算して目標地点に設定します.
	//! @param[in] distance 移動距離
	//! @return	なし
	public void Scroll(float distance) {
		_target = new Vector2(transform.localPosition.x+distance, transform.localPosition.y);
	}

	//! @brief	停止処理
	//! @details	現在の座標を目標地点に設定します.
	//! @param[in]	なし
	//! @return	なし
	public void StopScroll() {
		_target = transform.localPosition;
	}
	//! 表示アニメーションの設定
	//!	@details	speedが正の場合は順再生し、負の場合は逆再生します.
	//! @param[in] speed 再生速度(正:順再生、負:逆再生)
	private void SetVisibleAnimation(float speed) {
		int id = Utils.AnimationNo(_sprite, "run");
		int from = 6 + 20*(int)_type;
		int to = from+5;
		Utils.AnimationPlay(_sprite, id, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, from, "_start", to);
	}
	//! 鍵アニメーションの設定
	private void SetFoodLockAnimation(float speed) {
		int id = Utils.AnimationNo(_sprite, "run");
		int from = 0;
		int to = from+5;
		Utils.AnimationPlay(_sprite, id, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, from, "_start", to);
	}
	//! 鍵アンロックアニメーションの設定
	private void SetFoodUnlockAnimation(float speed) {
		SetFoodLockAnimation(-speed);
	}
}
