/*
 * Drives a character-select status button. On top of the base pedestal it manages a text sprite
 * and a label sprite whose multiply colours step toward a target, a two-sprite level number, an
 * item sprite showing a crown or a lock, and a shared level-up sprite. Appear, Resume, Off and On
 * pick target colours by whether the character is unlocked and fully mastered, and set
 * _ex_chg_count. The base state handlers then call ChangeColor each frame until that count runs
 * out. Levelup, GoldCrown and Unlock put _table_state into states that the On* handlers advance,
 * ending with a call to the StatusManager.
 */
using UnityEngine;
using Library_SpriteStudio;
using Library_SpriteStudio.Control;
using Library_SpriteStudio.Utility;

/// <summary>
/// キャラ選択ボタン処理
/// </summary>
public class CharacterButton : StatusButton {
	protected Script_SpriteStudio_Root _item_sprite;										// キャラ名テキストアニメーションリソース
	/// <summary>
	/// Static, so every CharacterButton shares one level-up sprite; each Start looks it up again
	/// under CharacterArea and overwrites it, along with its default position.
	/// </summary>
	protected static Script_SpriteStudio_Root _level_up_sprite;								// LevelUP！テキストアニメーションリソース
	protected static Vector3 _default_level_up_pos;											// LevelUP！テキストのデフォルト位置
	/// <summary>
	/// Colour steps left for the extra sprites. ChangeColor decrements it while it is positive, 0
	/// means done, and -1 (set by On) lets OnConcave run exactly one step.
	/// </summary>
	protected int _ex_chg_count;															// 拡張色変化フレームカウント
	protected Script_SpriteStudio_Root[] _ex_sprite = new Script_SpriteStudio_Root[2];		// SpriteStudioアニメーションリソース（拡張部）
	protected ColorBlendOverwrite[] _ex_cb = new ColorBlendOverwrite[2];					// スプライトの色設定（拡張部）
	private Script_SpriteStudio_Root[] _level_sprite = new Script_SpriteStudio_Root[2];		// レベル数アニメーションリソース
	protected Color[] _ex_now_color = new Color[2]{Color.white, Color.white};				// 現在の色（拡張部）
	/// <summary>
	/// Per-step delta that ChangeColor adds to _ex_now_color; it is filled from getChangeColor with
	/// a target colour, the current colour and a step count.
	/// </summary>
	protected Color[] _ex_chg_color = new Color[2]{Color.black, Color.black};				// 色変化情報（拡張部）
	/// <summary>
	/// Saved by Levelup and GoldCrown so that OnLevelup can restore it once both animations have
	/// stopped.
	/// </summary>
	protected Table.eTABLE_STATE _prev_table_state = Table.eTABLE_STATE.NONE;				// レベルアップ前のステート退避

	//! 初期化
	private void Start() {
		_start();
		no = 74;
		_type = Table.eBUTTON.CHARACTER;
		_sm = GameObject.Find("Character/Camera/View/Status").GetComponent<StatusManager>();
		// スプライト取得
		_ex_sprite[0] = Utils.GetChildSpriteStudioRoot(gameObject, "status_text");
		_ex_sprite[1] = Utils.GetChildSpriteStudioRoot(gameObject, "status_label");
		for(int i=0 ; i<_ex_sprite.Length ; i++) {
			_ex_cb[i] = _ex_sprite[i].DataGetColorBlendOverwrite();
			_ex_sprite[i].transform.localPosition = new Vector3(_ex_sprite[i].transform.localPosition.x, _ex_sprite[i].transform.localPosition.y, -1.0f);	
			// Reparented under the base sprite so the text and label move with the pedestal; Unity
			// keeps their world position when the parent changes.
			_ex_sprite[i].transform.parent = _sprite[0].transform;
		}
		_item_sprite = Utils.GetChildSpriteStudioRoot(gameObject, "status_item");
		_item_sprite.transform.localPosition = new Vector3(_item_sprite.transform.localPosition.x, _item_sprite.transform.localPosition.y, -2.0f);
		_item_sprite.transform.parent = _sprite[0].transform;
		// GetComponentInChildren returns this object's own Transform, so the loop walks its direct
		// children. The first status_number children fill _level_sprite in child order, and both
		// entries are reparented below, so two such children are needed.
		Transform list = gameObject.GetComponentInChildren<Transform>();
		int count = 0;
		foreach(Transform child in list) {
			if(child.gameObject.name == "status_number") {
				_level_sprite[count] = Parts.RootGetChild(child.gameObject);
				_level_sprite[count].transform.localPosition = new Vector3(_level_sprite[count].transform.localPosition.x, _level_sprite[count].transform.localPosition.y, -2.0f);
				count++;
			}
		}
		_level_sprite[0].transform.parent = _sprite[0].transform;
		_level_sprite[1].transform.parent = _sprite[0].transform;
		_level_up_sprite = Utils.GetChildSpriteStudioRoot(GameObject.Find("CharacterArea"), "status_level_up");
		// Captured once so OnLevelup can put the shared sprite back after Levelup moves it.
		_default_level_up_pos = _level_up_sprite.transform.localPosition;
	}
	//! 初期化
	protected override void Init() {
		base.Init();
		int id = Utils.AnimationNo(_ex_sprite[1], "run");
		Utils.AnimationPlay(_ex_sprite[1], id, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 0, "_start", 0);
		_level_up_sprite.AnimationStop();
		_level_up_sprite.HideSetForce(_item_sprite.IDGetParts("parts"), true, true);
		// Starts with every extra part hidden until Appear or Resume shows them.
		Cleanup();
	}
	//! クリーン
	public override void Cleanup() {
		_ex_sprite[0].HideSetForce(_ex_sprite[0].IDGetParts("parts"), true, false);
		_ex_sprite[1].HideSetForce(_ex_sprite[1].IDGetParts("parts"), true, false);
		_level_sprite[0].HideSetForce(_level_sprite[0].IDGetParts("parts"), true, false);
		_level_sprite[1].HideSetForce(_level_sprite[1].IDGetParts("parts"), true, false);
		_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_1"), true, true);
		_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_3"), true, true);
	}
	//! OnPreConvex、OnConvex共通ハンドラ
	protected override void OnPreConvex() {
		base.OnPreConvex();
		// Each state handler advances the extra sprites by one colour step after the base handler
		// has run.
		_ex_chg_count = ChangeColor(_ex_chg_count);
	}
	//! OnConvex共通ハンドラ
	protected override void OnConvex() {
		base.OnConvex();
		_ex_chg_count = ChangeColor(_ex_chg_count);
	}
	//! OnPreConcave共通ハンドラ
	protected override void OnPreConcave() {
		base.OnPreConcave();
		_ex_chg_count = ChangeColor(_ex_chg_count);
	}
	//! OnConcave共通ハンドラ
	protected override void OnConcave() {
		base.OnConcave();
		// On leaves the count at -1, which ChangeColor treats as finished. Mapping -1 to 1 applies
		// exactly one step, which reaches On's target because On computed its delta for one step;
		// the count then stays at 0.
		int count = (_ex_chg_count == -1) ? 1 : _ex_chg_count;
		_ex_chg_count = ChangeColor(count);
	}
	//! OnExit共通ハンドラ
	protected override void OnExit() {
		base.OnExit();
		// Resets the text and label colours to the background colour, matching the base exit.
		Color bg_color = _pm.GetBgColor();
		_ex_cb[0].SetOverall(KindColorOperation.MUL, ref bg_color);
		_ex_cb[1].SetOverall(KindColorOperation.MUL, ref bg_color);
		// Parts are hidden only once the base has returned to NONE, so they stay visible while the
		// exit is still running.
		if(_table_state == Table.eTABLE_STATE.NONE) {
			Cleanup();
		}
	}
	//! OnLevelup共通ハンドラ
	protected override void OnLevelup() {
		// Waits until both the crown animation and the level-up text have stopped. It then returns
		// the shared sprite to the status area, restores the saved state and notifies the manager.
		if(!_item_sprite.AnimationCheckPlay() && !_level_up_sprite.AnimationCheckPlay()) {
			_level_up_sprite.transform.parent = _sm._area[0].transform;
			_level_up_sprite.transform.localPosition = _default_level_up_pos;
			_table_state = _prev_table_state;
			UnlockEnd();
		}
	}
	//! OnUnlockStart共通ハンドラ
	protected override void OnUnlockStart() {
		base.OnUnlockStart();
		// Waits for the unlock animation on the item sprite before clearing the button away.
		if(!_item_sprite.AnimationCheckPlay()) {
			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_1"), true, true);
			_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_3"), true, true);
			int id = _id;
			// Invalidation acts only while _id is not -1, and it starts the exit toward the table
			// colour at speed 20.
			Invalidation(20);
			_id = id;	// Invalidationの中で=-1されちゃうので…
			// OnUnlock runs next and redraws the button once the exit reaches NONE.
			_table_state = Table.eTABLE_STATE.UNLOCK;
		}
	}
	//! OnUnlock共通ハンドラ
	protected override void OnUnlock() {
		// OnExit keeps stepping the exit colours. When the state reaches NONE, Appear redraws the
		// same character, now unlocked, using the _id kept in OnUnlockStart.
		OnExit();
		if(_table_state == Table.eTABLE_STATE.NONE) {
			Appear(_id);
			_table_state = Table.eTABLE_STATE.UNLOCK_END;
		}
	}
	//! OnUnlockEnd共通ハンドラ
	protected override void OnUnlockEnd() {
		// Runs the convex colour step; once the base reaches CONVEX, the manager is told the
		// unlock has finished.
		OnPreConvex();
		if(_table_state == Table.eTABLE_STATE.CONVEX) {
			UnlockEnd();
		}
	}
	//! 色を変更する
	//!	@param[in] count	カウント値
	//! @return カウント値
	protected int ChangeColor(int count) {
		// Example: after _appear sets the count to 20, twenty calls each add the delta and return
		// 19 down to 0. A count of 0 or -1 leaves the colours unchanged.
		if(count > 0) {
			for(int i=0 ; i<_ex_chg_color.Length ; i++) {
				_ex_now_color[i] += _ex_chg_color[i];
				_ex_cb[i].SetOverall(KindColorOperation.MUL, ref _ex_now_color[i]);
			}
			count--;
		}
		return count;
	}
	//! 星マーク位置設定
	//!	@param[in] enable	表示状態
	private void SetItemPos(bool enable) {
		// Positioned while parented to the button root, then moved back under the base sprite. The
		// world position is kept, so the x offset is measured from the root.
		_item_sprite.transform.parent = transform;
		if(enable) {
			_item_sprite.transform.localPosition = new Vector3(-5.969f, _item_sprite.transform.localPosition.y, -2.0f);
		}else {
			_item_sprite.transform.localPosition = new Vector3(0.03f, _item_sprite.transform.localPosition.y, -2.0f);
		}
		_item_sprite.transform.parent = _sprite[0].transform;
	}
	//! マスターキャラか？
	//!	@return false...マスターキャラでない	true...マスターキャラ
	private bool IsGold() {
		// Mastered only when the level equals the node count and every entry of the top node,
		// node[level-1], is MASTER. Example: level 3 with 3 nodes whose last node's entries are
		// all MASTER returns true; level 2 of 3 returns false at once.
		int level = d.character[_id].level;
		if(level != d.character[_id].node.Length) {
			return false;
		}
		for(int i=0 ; i<d.character[_id].node[level-1].data.Length ; i++) {
			if(d.character[_id].node[level-1].data[i].state != DataStatus.eSTATE.MASTER) {
				return false;
			}
		}
		return true;
	}
	//! 表示処理
	//!	@param[in] first_color	初期カラー
	//! @param[in] id			状態数
	//!	@param[in] level		レベル
	//!	@param[in] node			情報数
	private void _appear(Color first_color, int id, int level, int node) {
		// The extra sprites fade over 20 steps, starting from first_color.
		_ex_chg_count = 20;
		for(int i=0 ; i<_ex_sprite.Length ; i++) {
			_ex_now_color[i] = first_color;
			_ex_sprite[i].HideSetForce(_ex_sprite[i].IDGetParts("parts"), false, false);
			_ex_cb[i].SetOverall(KindColorOperation.MUL, ref first_color);
		}
		Table.SetTextAnimation(_ex_sprite[0], d.character[_id].text, d.lang);
		_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_1"), false, true);
		_item_sprite.HideSetForce(_item_sprite.IDGetParts("parts_3"), false, true);
		// Three looks: mastered (gold crown, orange side), unlocked (second crown, red side), and
		// locked (lock, disabled colours, item not offset).
		if(d.character[_id].level > 0) {
			// キャラクター解放済み
			if(IsGold()) {
				// マスターキャラ
				Convex(first_color, Table.COLOR_COMP, Table.COLOR_COMP_SIDE, Table.COLOR_STATUS_SHADOW, _ex_chg_count, 7, 20);
				SetButtonAnimation(Table.eSIDE_COLOR.ORANGE);
				_ex_chg_color[1] = getChangeColor(Table.COLOR_COMP_LABEL, _ex_now_color[1], _ex_chg_count);
				Table.SetCrown1Animation(_item_sprite);
			}else {
				Convex(first_color, Table.COLOR_OFF, Table.COLOR_OFF_SIDE, Table.COLOR_STATUS_SHADOW, _ex_chg_count, 7, 20);
				SetButtonAnimation(Table.eSIDE_COLOR.RED);
				_ex_chg_color[1] = getChangeColor(Table.COLOR_OFF_LABEL, _ex_now_color[1], _ex_chg_count);
				Table.SetCrown2Animation(_item_sprite);
			}
			_ex_chg_color[0] = getChangeColor(Color.white , _ex_now_color[0], _ex_chg_count);
			Table.SetNumberAnimation(_level_sprite, d.character[_id].level);
			SetItemPos(true);
		}else {
			// キャラクター未解放
			Convex(first_color, Table.COLOR_DISABLE, Table.COLOR_DISABLE_SIDE, Table.COLOR_STATUS_SHADOW, _ex_chg_count, 7, 20);
			SetButtonAnimation(Table.eSIDE_COLOR.DARK_WHITE);
			_ex_chg_color[1] = getChangeColor(Table.COLOR_DISABLE_LABEL, _ex_now_color[1], _ex_chg_count);
			_ex_chg_color[0] = getChangeColor(Table.COLOR_TEXT_DISABLE , _ex_now_color[0], _ex_chg_count);
			SetItemPos(false);
			Table.SetLockAnimation(_item_sprite);
		}
	}
	//! 表示設定
	//!	@param[in] id		キャラクタへの参照ID
	//! @param[in] level	レベル
	//!	@param[in] node		情報数
	public override void Appear(int id, int level=-1, int node=-1) {
		base.Appear(id, level, node);
		SetColorBg();
		// The fade starts from the current background colour, so the button appears out of the
		// background.
		_appear(_pm.GetBgColor(), id, level, node);
	}
	//! 緊急用設定
	//!	@param[in] id		キャラクタへの参照ID
	//! @param[in] level	レベル
	//!	@param[in] node		情報数
	public override void Resume(int id, int level, int node) {
		// Unlike Appear, _appear starts from the final pedestal colour, so the extra sprites start
		// from the same colour as the restored pedestal.
		base.Resume(id, level, node);
		if(d.character[_id].level > 0) {
			if(IsGold()) {
				// マスターキャラ
				RestoreColor(Table.COLOR_COMP, Table.COLOR_COMP_SIDE, Table.COLOR_STATUS_SHADOW);
				_appear(Table.COLOR_COMP, id, level, node);
			}else {
				// キャラクター解放済み
				RestoreColor(Table.COLOR_OFF, Table.COLOR_OFF_SIDE, Table.COLOR_STATUS_SHADOW);
				_appear(Table.COLOR_OFF, id, level, node);
			}
		}else {
			// キャラクター未解放
			RestoreColor(Table.COLOR_DISABLE, Table.COLOR_DISABLE_SIDE, Table.COLOR_STATUS_SHADOW);
			_appear(Table.COLOR_DISABLE, id, level, node);
		}
	}
	//! 無効設定
	public override void Off() {
		// A shorter 7-step change. Only the gold and red looks are chosen here, so this path
		// assumes an unlocked character.
		_ex_chg_count = 7;
		if(IsGold()) {
			// マスターキャラ
			Convex(Table.COLOR_COMP, Table.COLOR_COMP, Table.COLOR_COMP_SIDE, Table.COLOR_STATUS_SHADOW, _ex_chg_count, 7, 100);
			SetButtonAnimation(Table.eSIDE_COLOR.ORANGE);
			_ex_chg_color[1] = getChangeColor(Table.COLOR_COMP_LABEL, _ex_now_color[1], _ex_chg_count);
			Table.SetCrown1Animation(_item_sprite);
		}else {
			// キャラクター解放済み
			Convex(Table.COLOR_OFF, Table.COLOR_OFF, Table.COLOR_OFF_SIDE, Table.COLOR_STATUS_SHADOW, _ex_chg_count, 7, 100);
			SetButtonAnimation(Table.eSIDE_COLOR.RED);
			_ex_chg_color[1] = getChangeColor(Table.COLOR_OFF_LABEL, _ex_now_color[1], _ex_chg_count);
			Table.SetCrown2Animation(_item_sprite);
		}
		_ex_chg_color[0] = getChangeColor(Color.white , _ex_now_color[0], _ex_chg_count);
	}
	//! 有効設定
	public override void On() {
		// -1 makes OnConcave's first ChangeColor call a single step, matching the step count of 1
		// used for the deltas below.
		_ex_chg_count = -1;
		base.Concave(Table.COLOR_ON, Table.COLOR_ON, Table.COLOR_ON_SIDE, Table.COLOR_STATUS_SHADOW, 0, 100);
		SetButtonAnimation(Table.eSIDE_COLOR.DARK_WHITE);
		_ex_chg_color[1] = getChangeColor(Table.COLOR_ON_LABEL, _ex_now_color[1], 1);
		_ex_chg_color[0] = getChangeColor(Color.white, _ex_now_color[0], 1);
	}
	//! 表示外設定への切り替わり処理
	//!	@param[in] speed	表示速度
	private void _invalidation(int speed) {
		_ex_sprite[0].HideSetForce(_ex_sprite[0].IDGetParts("parts"), true, false);
		if(d.character[_id].level > 0) {
			if(IsGold()) {
				Table.SetCrown1EndAnimation(_item_sprite);
			}else {
				Table.SetCrown2EndAnimation(_item_sprite);
			}
			_level_sprite[0].HideSetForce(_level_sprite[0].IDGetParts("parts"), true, false);
			_level_sprite[1].HideSetForce(_level_sprite[1].IDGetParts("parts"), true, false);
		}else {
			Table.SetLockEndAnimation(_item_sprite);
		}
		// Marks the button empty so that repeated Exit or Invalidation calls do nothing.
		_id = -1;
	}
	//! 退場処理
	//!	@param[in] speed	表示速度
	public override void Exit(int speed) {
		if(_id != -1) {
			_invalidation(speed);
			base.Exit(speed);
		}
	}
	//! 表示外処理
	//!	@param[in] speed	表示速度
	public override void Invalidation(int speed) {
		if(_id != -1) {
			_invalidation(speed);
			// Unlike Exit, this fades toward Table.COLOR_TABLE.
			base.Exit(Table.COLOR_TABLE, speed);
		}
	}
	//! レベルアップ演出
	public override void Levelup() {
		// The shared sprite is attached to this button's label so that it follows the button
		// during the effect.
		_level_up_sprite.transform.parent = _ex_sprite[1].transform;
		// The depth comes from a point at z -1000 passed through Utils.InverseToWorldPosition and
		// expressed in the label's local space.
		float z = _level_up_sprite.transform.parent.InverseTransformPoint(Utils.InverseToWorldPosition(new Vector3(0, 0, -1000.0f))).z;
		if(_table_state == Table.eTABLE_STATE.CONVEX) {
			// Raised 20 units when the button is convex.
			_level_up_sprite.transform.localPosition = new Vector3(0.0f, _level_up_sprite.transform.localPosition.y + 20.0f, z);
		}else {
			_level_up_sprite.transform.localPosition = new Vector3(0.0f, _level_up_sprite.transform.localPosition.y, z);
		}
		_level_up_sprite.HideSetForce(_item_sprite.IDGetParts("parts"), false, true);
		Table.SetLevelupAnimation(_level_up_sprite);
		if(IsGold()) {
			// マスターキャラ
			Table.SetLevelupCrown1Animation(_item_sprite);
		}else {
			// キャラクター解放済み
			Table.SetLevelupCrown2Animation(_item_sprite);
		}
		Table.SetNumberAnimation(_level_sprite, d.character[_id].level);
		SetItemPos(true);
		// OnLevelup restores this state once the effect ends.
		_prev_table_state = _table_state;
		_table_state = Table.eTABLE_STATE.LEVEL_UP;
	}
	//! 王冠（金）に変更演出
	public void GoldCrown() {
		Table.SetCrown1Animation(_item_sprite);
		_prev_table_state = _table_state;
		_table_state = Table.eTABLE_STATE.LEVEL_UP;
	}
	//! アンロック演出
	public override void Unlock() {
		Table.SetUnlockAnimation(_item_sprite);
		// OnUnlockStart picks this state up and waits for the unlock animation.
		_table_state = Table.eTABLE_STATE.UNLOCK_START;
	}
	//! アンロック終了処理
	private void UnlockEnd() {
		_sm.UnlockCallback();
	}
}
