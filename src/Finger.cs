/*
 * Moves a pointing finger to a spot for a limited time to guide the parent pig, then puts it back
 * and releases the parent's target. SetTarget and EndTarget both do nothing while the parent's
 * forced target has a food purpose. Update counts time only while _end_time is above zero.
 */
using UnityEngine;

public class Finger : MonoBehaviour {

	ParentPig _parent_pig;
	// 現在の経過時間
	public float _elapsed_time;
	// 終了時間
	public float _end_time;
	// タップカウント
	public int _tap_count;
	private Vector2	_default_pos;
	/*
	 * 当たり判定
	 */
	public Collider2D _collider;


	// Use this for initialization
	void Start () {
		// The parent pig is found once by its scene path, so that object must exist when Start
		// runs.
		GameObject ChickManager = GameObject.Find("Character/Camera/View/ParentPig");
		_parent_pig = ChickManager.GetComponent<ParentPig>();

		// 初期位置
		_default_pos = transform.localPosition;
		_collider = GetComponent<Collider2D >();
		_tap_count = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (_end_time > 0){
			// 経過時間加算
			_elapsed_time += Time.deltaTime;
			// 制限時間を過ぎていたら終了
			if (_elapsed_time > _end_time){
				EndTarget();
			}
		}
	}

	// ターゲットおよび指位置設定
	public void SetTarget(Vector2 pos, float end_time){
		// move_targetが餌のとき、モードを邪魔で遊ばれ始めからおやつタップに移行できないよう処理
		if (_parent_pig._force_target.purpose == Utils.ePURPOSE.FOOD) {
			return;
		}
		// 指演出後に現れた餌(部位オフセット(今回は顔)を使わないといけない)に対して、手のタッチ判定をしないよう処理
        if (_parent_pig._food._collider.GetComponent<Collider2D>().OverlapPoint((Vector2)(Utils.InverseToWorldPosition(pos)))) {
			// 操作対象の位置
			if (_parent_pig._collider.GetComponent<Collider2D>().OverlapPoint((Vector2)(Utils.InverseToWorldPosition(pos)))) {
				// Skips only when the point lies on both the food collider and the parent pig's
				// collider; a point on just one of them still moves the finger.
				return;
			}
		}
		// A non-positive end_time still moves the finger but never times out, because Update
		// counts only while _end_time > 0.
		_end_time = end_time;
		_elapsed_time = 0;
		transform.localPosition = pos;
	}
		
	// 終了
	public void EndTarget()
	{
		// move_targetが餌のとき、モードを邪魔で遊ばれ始めからおやつタップに移行できないよう処理
		if(_parent_pig._force_target.purpose == Utils.ePURPOSE.FOOD)
		{
			return;
		}
		// Zeroing _end_time stops Update from counting until the next SetTarget.
		_end_time = 0;
		_elapsed_time = 0;
		// タップ回数リセット
		_tap_count = 0;
		// 初期位置に戻す
		transform.localPosition = _default_pos;
		// 対象ステータスを解除
		_parent_pig.Release();
	}
}
