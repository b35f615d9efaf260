/*
 * Runs a settings download button on top of TableMini. Appear raises it and shows its text. Push
 * and Pause sink it and store a SettingManager callback, and OnPreConcave fires the stored
 * callback once the base state is CONCAVE. Each callback fires once and is then cleared. A push
 * callback also re-raises the button, and a pause callback sets running to false.
 */
using UnityEngine;

/// <summary>
/// Dlボタン処理
/// </summary>
public class DlButton : TableMini {
	protected Script_SpriteStudio_Root _sprite_text;	// テキストアニメーションリソース
	private SettingManager _button_push_callback;		// 到達時コールする関数
	private SettingManager _button_pause_callback;		// 離した時にコールする関数

	//! 初期化
	private void Start() {
		base.Start();
		_type = Table.eBUTTON.NONE;
		_sprite_text = Utils.GetChildSpriteStudioRoot(gameObject, "setting_text");
		_sprite_text.transform.parent = _sprite[0].transform;
	}
	//! 初期化
	protected override void Init() {
		base.Init();
		_sprite_text.HideSetForce(_sprite_text.IDGetParts("parts"), true, false);
		int id = Utils.AnimationNo(_sprite_text, "run");
		Utils.AnimationPlay(_sprite_text, id, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 13, "_start", 13);
		_sprite_text.AnimationStop();
	}
	//! OnPreConcave共通ハンドラ
	protected override void OnPreConcave() {
		base.OnPreConcave();
		// Callbacks fire only after the sink reaches CONCAVE, so the press animation has finished
		// first.
		if(_table_state == Table.eTABLE_STATE.CONCAVE) {
			if(_button_push_callback != null) {
				_button_push_callback.CallbackButtonPush();
				_button_push_callback = null;
				// After the push callback, the button rises again on its own.
				Appear();
			}
			if(_button_pause_callback != null) {
				_button_pause_callback.CallbackButtonPause();
				_button_pause_callback = null;
				running = false;
			}
		}
	}
	//! 表示設定
	public void Appear() {
		// The rise starts from the background colour when idle, and from COLOR_SETTING_OFF
		// otherwise.
		if(_table_state == Table.eTABLE_STATE.NONE) {
			Convex(_pm.GetBgColor(), Table.COLOR_SETTING_DL_PEDESTAL, Table.COLOR_SETTING_DL_PEDESTAL_SIDE, Table.COLOR_SETTING_SHADOW, 20, 6, 20);
			SetButtonAnimation(Table.eSIDE_COLOR.MAX);
		}else {
			Convex(Table.COLOR_SETTING_OFF, Table.COLOR_SETTING_DL_PEDESTAL, Table.COLOR_SETTING_DL_PEDESTAL_SIDE, Table.COLOR_SETTING_SHADOW, 20, 6, 20);
			SetButtonAnimation(Table.eSIDE_COLOR.MAX);
		}
		_sprite_text.HideSetForce(_sprite_text.IDGetParts("parts"), false, false);
		running = true;
	}
	//! 押下処理
	//! @param[in] callback	到達時コールする関数
	public void Push(SettingManager callback) {
		if(_table_state == Table.eTABLE_STATE.NONE) {
			base.Concave(_pm.GetBgColor(), Table.COLOR_SETTING_DL_PEDESTAL, Table.COLOR_SETTING_DL_PEDESTAL_SIDE, Table.COLOR_SETTING_SHADOW, 1, 20);
			SetButtonAnimation(Table.eSIDE_COLOR.MAX);
		}else {
			base.Concave(Table.COLOR_SETTING_OFF, Table.COLOR_SETTING_DL_PEDESTAL, Table.COLOR_SETTING_DL_PEDESTAL_SIDE, Table.COLOR_SETTING_SHADOW, 1, 20);
			SetButtonAnimation(Table.eSIDE_COLOR.MAX);
		}
		// Fired once by OnPreConcave when the sink completes.
		_button_push_callback = callback;
	}
	//! 押下後処理
	//! @param[in] callback	離した時にコールする関数
	public void Pause(SettingManager callback) {
		// Compared with Push, the first two colours are swapped and both counts are 10, so the
		// button sinks toward the background colour.
		base.Concave(Table.COLOR_SETTING_DL_PEDESTAL, _pm.GetBgColor(), Table.COLOR_SETTING_DL_PEDESTAL_SIDE, Table.COLOR_SETTING_SHADOW, 10, 10);
		SetButtonAnimation(Table.eSIDE_COLOR.DARK_WHITE);
		_button_pause_callback = callback;
		_sprite_text.HideSetForce(_sprite_text.IDGetParts("parts"), false, true);
	}
	//! 退場処理
	public void Exit() {
		base.Exit(100);
		_sprite_text.HideSetForce(_sprite_text.IDGetParts("parts"), true, true);
	}
}
