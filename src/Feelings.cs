 /*
  * Shows a speech-bubble emotion icon over a creature's face by playing one SpriteStudio animation
  * segment, then hides it after a whole number of seconds. The sprite root and Data are looked up
  * lazily on the first FixedUpdate, and Init must already have supplied the face (and an optional
  * hip) to follow. Each public Feelings* method arms the timer through FeelingsSet, starts an
  * animation segment and resets the scale. After that, FixedUpdate moves the bubble with the face
  * each step and calls EndFeeling when the time runs out.
  */
 using UnityEngine;


public class Feelings : Module {

    /// <summary>
    /// Filled by InitSpriteStudio; AnimationNo reads its season, so speech icons need the first
    /// FixedUpdate to have run.
    /// </summary>
    private Data d;
	// スプライトスタジオ
	private Script_SpriteStudio_Root _sprite;
	// 追従対象顔面
	private GameObject _face;
	// 追従対象尻尾
	private GameObject _hip;
	// 表示中かどうか
	public bool _visible;
	// 回数の経過時間
	private float _elapsed_time;
	// 再生する制限時間
	private int _visible_limit_time;
	// 吹き出しのルート
	private const string ROOT_PARTS_NAME = "feelings";
	// 横向き固定フラグ
	private bool _keep_dir;
	// 初期スケール
	private Vector2 _default_scale;
	// deoth
	private float _z;
	// 位置をセットする場合控え
	private Vector3 _sprite_pos = Vector3.zero;


	/*
	 * 初期化
	 */
	private void InitSpriteStudio(){
        // Finds the Manager object's Data and the child root named feelings, then hides every
        // bubble part.
        d = GameObject.Find("Manager").GetComponent<Data>();
		// スプライトスタジオ取得
		_sprite = Utils.GetChildSpriteStudioRoot(this.gameObject, ROOT_PARTS_NAME);
		// フキダシ（　）のパーツを全て隠す
		_sprite.HideSetForce(_sprite.IDGetParts(ROOT_PARTS_NAME), true, true);
		// スケール保存
		_default_scale = (Vector2)_sprite.transform.localScale;
		// depth
		_z = Utils.InverseToWorldPosition(new Vector3(0, 0, -2000)).z;
		// 表示中じゃない
		_visible = false;

	}

    /*
     * 外部から初期化
     */
	public void Init(GameObject appear_obj, GameObject appear_obj_2){
		// 顔面
		_face = appear_obj;
		// _hip may be null; it only serves as the fallback anchor in FixedUpdate. _face is read at
		// once, so it must be set.
		_hip = appear_obj_2;
		_sprite_pos = _face.transform.position;
	}

    /*
     * 毎フレーム処理
     */
	void FixedUpdate(){
		// null check
		if(_sprite == null){
			// The first step only initialises and returns, so the bubble neither moves nor times
			// out until the next step.
			InitSpriteStudio();
			return;
		}
		// 表示していないなら here
		if (!_visible) return;
		// 経過時間
		_elapsed_time += Time.deltaTime;
		// 左右固定
		if(_keep_dir){
			// While _keep_dir is set, the bubble's x scale takes the sign of this object's own x
			// scale and keeps its magnitude: a parent scale of -1 gives a negative bubble x.
			if (transform.localScale.x >0){
				_sprite.transform.localScale = new Vector2 (Mathf.Abs (_sprite.transform.localScale.x), _sprite.transform.localScale.y);
			}else{
				_sprite.transform.localScale = new Vector2 (-1.0f * Mathf.Abs (_sprite.transform.localScale.x), _sprite.transform.localScale.y);
			}
		}
		//顔の位置に少しオフセットを足した位置に出現
		_sprite.transform.position = new Vector3 (_face.transform.position.x + 0.01f, _face.transform.position.y + 0.03f, _z);
		// The bubble sits at face plus (0.01, 0.03) at depth _z. When the face's local y is at or
		// above AreaLimit._screen_top, the same offset is taken from the hip instead.
		if( _hip != null ) {
			if( Utils.InverseToLocalPosition(_face.transform.position).y >= AreaLimit._screen_top) {
				_sprite.transform.position = new Vector3 (_hip.transform.position.x + 0.01f, _hip.transform.position.y + 0.03f, _z);
			}
		}
		// 制限時間を超えたら終了
		if(_elapsed_time > _visible_limit_time){
			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timer counts
			// fixed-step time against whole seconds. A time of 2 ends the bubble on the first step
			// after 2 s have passed, and 0 ends it on the first step after showing.
			EndFeeling();
		}

	}

	/*
	 * 外から呼ばれるのはここから下
	 */
	private void FeelingsSet(int time){
		// When the sprite is not found yet, nothing is armed, but the caller still goes on to use
		// _sprite and d. Otherwise the timer restarts, the bubble parts are shown and _keep_dir is
		// cleared, so callers that want it set must set it afterwards.
		if (_sprite != null) {
			// 経過時間
			_elapsed_time = 0.0f;
			// 再生する制限時間
			_visible_limit_time = time;
			// フキダシを表示に
			_sprite.HideSetForce (_sprite.IDGetParts (ROOT_PARTS_NAME), false, true);
			// 左右固定を解除
			_keep_dir = false;
			// 表示中
			_visible = true;
		}
	}

	/*
	 * うれしい
	 * @time 再生秒数
	 * @coef スケール
	 */

	public void FeelingsMilk(int time, float coef){
		// Milk, no-milk, sweat and unpleasant ignore direction and use fixed offsets from the
		// face; the direction-based variants use GetFeelingsPos.
		FeelingsSet(time);
		SetFeelingMilkAnimation ();
		// 位置設定
		_sprite_pos = new Vector3(_face.transform.position.x + 0.01f, _face.transform.position.y + 0.03f, -10);
		_sprite.transform.localScale = _default_scale*coef;
	}

	/*
	 * うれしくない
	 * @time 再生秒数
	 * @coef スケール
	 */

	public void FeelingsNoMilk(int time, float coef){
		FeelingsSet(time);
		SetFeelingNoMilkAnimation ();
		// 位置設定
		_sprite_pos = new Vector3(_face.transform.position.x + 0.01f, _face.transform.position.y + 0.03f, -10);
		_sprite.transform.localScale = _default_scale*coef;
	}

	/*
	 * 大好き
	 * @dir 首の位置を基準にしたアイコンの出現方向
	 * @time 再生秒数
	 * @coef スケール
	 */
	public void FeelingsHeart(ExObject.eDIR dir, int time, float coef){
		FeelingsSet(time);
		SetFeelingHeartAnimation ();
		// 位置設定
		_sprite_pos = GetFeelingsPos (dir);
		// Hearts get an extra 0.6 factor, so coef 1 shows them at 60% of the saved scale.
		_sprite.transform.localScale = _default_scale*0.6f*coef;
	}

	/*
	 * 大好き多重
	 * @dir 首の位置を基準にしたアイコンの出現方向
	 * @time 再生秒数
	 * @coef スケール
	 */
	public void FeelingsHeartMulti(ExObject.eDIR dir, int time, float coef){
		FeelingsSet(time);
		SetFeelingHeartMultiAnimation ();
		// 位置設定
		_sprite_pos = GetFeelingsPos (dir);
		_sprite.transform.localScale = _default_scale*0.6f*coef;
	}

	/*
	 * 焦るタイミング
	 * @time 再生秒数
	 */
	public void FeelingsSweat(int time){
		FeelingsSet(time);
		SetFeelingSweatAnimation();
		// 位置設定
		_sprite_pos = new Vector3(_face.transform.position.x + 0.01f, _face.transform.position.y + 0.03f, -10);
		// Sweat takes no coef and always returns to the saved scale.
		_sprite.transform.localScale = _default_scale;
	}


	/*
	 * 遊びたいとき
	 * @dir 首の位置を基準にしたアイコンの出現方向
	 * @time 再生秒数
	 * @coef スケール
	 */
	public void FeelingsBubble(ExObject.eDIR dir, int time, float coef){
		FeelingsSet(time);
		SetFeelingBubbleAnimation();
		// 位置設定
		_sprite_pos = GetFeelingsPos (dir);
		_sprite.transform.localScale = _default_scale*coef;
	}

	/*
	 * 不機嫌
	 * @dir 首の位置を基準にしたアイコンの出現方向
	 * @time 再生秒数
	 * @coef スケール
	 */
	public void FeelingsUnpleasant(ExObject.eDIR dir, int time, float coef){
		FeelingsSet(time);
		SetFeelingUnpleasantAnimation();
		// 位置設定
		_sprite_pos = new Vector3(_face.transform.position.x + 0.01f, _face.transform.position.y + 0.1f, -10);
		_sprite.transform.localScale = _default_scale*coef;
	}

	/*
	 * 眠い
	 * @dir 首の位置を基準にしたアイコンの出現方向
	 * @time 再生秒数
	 * @coef スケール
	 */
	public void FeelingsSleepy(ExObject.eDIR dir, int time, float coef){
		FeelingsSet(time);
		SetFeelingSleepyAnimation ();
		// 位置設定
		_sprite_pos = GetFeelingsPos (dir);
		_sprite.transform.localScale = _default_scale*coef;
	}

	/*
	 * 空腹
	 * @dir 首の位置を基準にしたアイコンの出現方向
	 * @time 再生秒数
	 * @coef スケール
	 */
	public void FeelingsHungry(ExObject.eDIR dir, int time, float coef, Data.eFOOD_TYPE food_type){
		FeelingsSet(time);
		SetFeelingHungryAnimation (food_type);
		// 位置設定
		_sprite_pos = GetFeelingsPos (dir);
		_sprite.transform.localScale = _default_scale*coef;
	}

	/*
	 * いやいやお手おもの満腹
	 * @dir 首の位置を基準にしたアイコンの出現方向
	 * @time 再生秒数
	 * @coef スケール
	 */
	public void FeelingsSwipe(ExObject.eDIR dir, int time, float coef){
		FeelingsSet(time);
		SetFeelingSwipeAnimation ();
		// 位置設定
		_sprite_pos = GetFeelingsPos (dir);
		_sprite.transform.localScale = _default_scale*coef;
	}

	/*
	 * 食べたとき
	 * @dir 首の位置を基準にしたアイコンの出現方向
	 * @time 再生秒数
	 * @coef スケール
	 */
	public void FeelingsGood(ExObject.eDIR dir, int time, float coef){
		FeelingsSet(time);
		SetFeelingGoodAnimation ();
		// 位置設定
		_sprite_pos = GetFeelingsPos (dir);
		_sprite.transform.localScale = _default_scale*coef;
	}

	/*
	 * 食べない
	 * @dir 首の位置を基準にしたアイコンの出現方向
	 * @time 再生秒数
	 * @coef スケール
	 */
	public void FeelingsBad(ExObject.eDIR dir, int time, float coef){
		FeelingsSet(time);
		SetFeelingBadAnimation ();
		// 位置設定
		_sprite_pos = GetFeelingsPos (dir);
		_sprite.transform.localScale = _default_scale*coef;
	}

	/*
	 * 左右を固定して喋る
	 */
	public void FeelingsSilent(ExObject.eDIR dir, int time, float coef){
		FeelingsSet(time);
		// Set after FeelingsSet, which clears it, so the bubble keeps its sign from this object's
		// scale while shown.
		_keep_dir = true;
		SetFeelingSilentAnimation ();
		// 位置設定
		_sprite_pos = GetFeelingsPos (dir);
		_sprite.transform.localScale = _default_scale*coef;
	}

	/*
	 * 左右を固定して顔の上に疑問
	 */
	public void FeelingsQuestion(ExObject.eDIR dir, int time, float coef){
		FeelingsSet(time);
		// Same ordering as FeelingsSilent: _keep_dir is set after FeelingsSet clears it.
		_keep_dir = true;
		SetFeelingQuestionAnimation ();
		// 位置設定
		_sprite_pos = GetFeelingsPos (dir);
		_sprite.transform.localScale = _default_scale*coef;
	}
	/*
	 * 吹き出しの場所決定
	 */
	private Vector2 GetFeelingsPos(ExObject.eDIR dir){
		// Upward facings place the bubble 0.2 above the face: UPWARD at x+0.01, DIAGONAL_UPWARD at
		// x-0.01, HORIZONTAL_UPWARD at x-0.03. HORIZONTAL sits 0.1 up and 0.05 left, and the two
		// downward-side facings sit 0.01 below. DOWNWARD, IGNORE and anything else fall through to
		// (-0.03, -0.03). The Vector3 values lose their z of -10 on return as a Vector2.
		if (dir == ExObject.eDIR.UPWARD) {
			// 顔の上
			return new Vector3(_face.transform.position.x + 0.01f, _face.transform.position.y + 0.2f, -10);
		}
		if (dir == ExObject.eDIR.DIAGONAL_UPWARD) {
			// 顔の斜め上
			return new Vector3(_face.transform.position.x - 0.01f, _face.transform.position.y + 0.2f, -10);
		}
		if (dir == ExObject.eDIR.HORIZONTAL_UPWARD) {
			// 顔から少し横
			return new Vector3(_face.transform.position.x - 0.03f, _face.transform.position.y + 0.2f, -10);
		}
		if (dir == ExObject.eDIR.HORIZONTAL) {
			// 顔からかなり横
			return new Vector3(_face.transform.position.x - 0.05f, _face.transform.position.y + 0.1f, -10);
		}
		if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
			// 顔から少し下
			return new Vector3(_face.transform.position.x - 0.03f, _face.transform.position.y -0.01f, -10);
		}
		if (dir == ExObject.eDIR.DOWNWARD_SIDE) {
			// 顔から少し下
			return new Vector3(_face.transform.position.x - 0.03f, _face.transform.position.y -0.01f, -10);
		}
		// 顔
		return new Vector3(_face.transform.position.x - 0.03f, _face.transform.position.y - 0.03f, -10);
	}


	/*
	 * 吹き出し終了
	 */
	public void EndFeeling(){
		// フラグ切って
		_visible = false;
		// アニメ切って
		_sprite.AnimationStop();
		// フキダシを隠す
		_sprite.HideSetForce(_sprite.IDGetParts(ROOT_PARTS_NAME), true, true);
		// 経過時間リセット
		_elapsed_time = 0.0f;
	}

    private int AnimationNo(Script_SpriteStudio_Root sprite)
    {
        // Winter selects run_speech_2; every other season selects run_speech_1.
        if (d.season == Data.eSEASON.WINTER)
        {
            return Utils.AnimationNo(_sprite, "run_speech_2");
        }
        return Utils.AnimationNo(_sprite, "run_speech_1");
    }

    /*
	 * 以下アニメセット
	 */
    private void SetFeelingHeartMultiAnimation(){
		// Heart-multi, sweat, bubble and unpleasant play the run animation and ignore the season;
		// every other icon plays the season's speech animation. In each setter, endTopIndex is
		// offset plus a fixed count, so moving an offset moves its end with it.
		int animationNo = Utils.AnimationNo(_sprite, "run");
		int offset = 11;
		int endTopIndex = offset + 12;
		Utils.AnimationPlay (_sprite, animationNo, 5, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}

	private void SetFeelingHeartAnimation(){
		int animationNo = AnimationNo(_sprite);
		int offset = 0;
		int endTopIndex = offset + 5;
		Utils.AnimationPlay (_sprite, animationNo, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}

	private void SetFeelingSweatAnimation(){
		int animationNo = Utils.AnimationNo(_sprite, "run");
		int offset = 0;
		int endTopIndex = offset + 10;
		Utils.AnimationPlay (_sprite, animationNo, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}

	private void SetFeelingBubbleAnimation(){
		int animationNo = Utils.AnimationNo(_sprite, "run");
		// The run animation starts bubble at 24, the same offset milk uses in the speech
		// animation; the two index different animations.
		int offset = 24;
		int endTopIndex = offset + 14;
		Utils.AnimationPlay (_sprite, animationNo, 1, 0, 0.8f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}

	private void SetFeelingUnpleasantAnimation(){
		int animationNo = Utils.AnimationNo(_sprite, "run");
		// Silent also uses 39, but in the speech animation, so the two do not clash.
		int offset = 39;
		int endTopIndex = offset + 10;
		Utils.AnimationPlay (_sprite, animationNo, 5, 0, 1.2f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}

	private void SetFeelingSleepyAnimation(){
		int animationNo = AnimationNo(_sprite);
		int offset = 6;
		int endTopIndex = offset + 8;
		Utils.AnimationPlay (_sprite, animationNo, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}

	private void SetFeelingHungryAnimation(Data.eFOOD_TYPE food_type){
		int animationNo = AnimationNo(_sprite);
		// 15 covers any food type not listed below, NONE included. The listed types start at
		// strawberry 53, bait 62, fish 71, orange 107, grape 116 and apple 125, each with an end
		// of offset + 8, so fish plays from 71 with an end of 79.
		int offset = 15;
		if (food_type == Data.eFOOD_TYPE.STRAWBERRY) {
			offset = 53;
		}else if (food_type == Data.eFOOD_TYPE.BAIT) {
			offset = 62;
		}else if (food_type == Data.eFOOD_TYPE.FISH) {
			offset = 71;
		}else if (food_type == Data.eFOOD_TYPE.ORANGE) {
			offset = 107;
		}else if (food_type == Data.eFOOD_TYPE.GRAPE) {
			offset = 116;
		}else if (food_type == Data.eFOOD_TYPE.APPLE) {
			offset = 125;
		}
		int endTopIndex = offset + 8;
		Utils.AnimationPlay (_sprite, animationNo, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}

	private void SetFeelingSwipeAnimation(){
		int animationNo = AnimationNo(_sprite);
		int offset = 80;
		int endTopIndex = offset + 8;
		Utils.AnimationPlay (_sprite, animationNo, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}

	private void SetFeelingGoodAnimation(){
		int animationNo = AnimationNo(_sprite);
		int offset = 89;
		int endTopIndex = offset + 8;
		Utils.AnimationPlay (_sprite, animationNo, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}

	private void SetFeelingBadAnimation(){
		int animationNo = AnimationNo(_sprite);
		int offset = 98;
		int endTopIndex = offset + 8;
		Utils.AnimationPlay (_sprite, animationNo, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}

	private void SetFeelingMilkAnimation(){
		int animationNo = AnimationNo(_sprite);
		// Milk and no-milk share the speech animation with the other food icons; their offsets 24
		// and 30 sit between hungry's default 15 and swipe's 80.
		int offset = 24;
		int endTopIndex = offset + 5;
		Utils.AnimationPlay (_sprite, animationNo, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}

	private void SetFeelingNoMilkAnimation(){
		int animationNo = AnimationNo(_sprite);
		int offset = 30;
		int endTopIndex = offset + 7;
		Utils.AnimationPlay (_sprite, animationNo, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}

	private void SetFeelingSilentAnimation(){
		int animationNo = AnimationNo(_sprite);
		int offset = 39;
		int endTopIndex = offset + 7;
		Utils.AnimationPlay (_sprite, animationNo, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}

	private void SetFeelingQuestionAnimation(){
		int animationNo = AnimationNo(_sprite);
		int offset = 47;
		int endTopIndex = offset + 5;
		Utils.AnimationPlay (_sprite, animationNo, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, offset, "_start", endTopIndex);
	}
}
