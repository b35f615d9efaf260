/*
 * The title letter's bubbles (prefab/Effect). BecomeBubble starts it: after the delay, count
 * bubbles leave the owner (a title letter) one after another and fly at speed (View units per
 * second) to the target part of the sow, shifted sideways by offset (world units). When the last
 * bubble has arrived, or ForceEnd is called first, the effect reports once to the Title that owns
 * the letter through Title.EndBubble(this), which destroys it. Nothing is drawn: the transform
 * follows the newest bubble in flight.
 */
using UnityEngine;

public class Effect : Module
{
	private const float	EMIT_INTERVAL	= 0.3f;		// 泡を出す間隔
	private const float	ARRIVE_DIST		= 1.0f;		// 到着とみなす距離

	private Transform	_target;		// 飛んでいく先(親ブタのパーツ)
	private float		_offset;		// 横のずれ(world)
	private ExObject	_owner;			// 泡になる文字
	private Title		_title;			// 終了を伝える先
	private float		_delay;			// 開始までの時間
	private float		_speed;			// 速さ
	private int			_count;			// 泡の数

	private Vector2[]	_bubble_pos;	// 泡の位置(View座標)
	private bool[]		_bubble_flying;	// 飛んでいる
	private int			_emitted;		// 出した泡の数
	private int			_arrived;		// 着いた泡の数
	private float		_elapsed_time;
	private bool		running;
	private bool		_ended;

	// 文字を泡にする
	public void BecomeBubble(Transform target, float offset, ExObject owner, float delay, int speed, int count) {
		_target			= target;
		_offset			= offset;
		_owner			= owner;
		_delay			= delay;
		_speed			= speed;
		_count			= count;
		_title			= FindTitle(owner);
		_bubble_pos		= new Vector2[_count];
		_bubble_flying	= new bool[_count];
		_emitted		= 0;
		_arrived		= 0;
		_elapsed_time	= 0f;
		_ended			= false;
		if (_owner != null) {
			transform.position = _owner.transform.position;
		}
		running = true;
	}

	// 親ブタが生き返ったので、途中でも終える
	public void ForceEnd() {
		End();
	}

	void Update() {
		if (!running) {
			return;
		}
		if (_target == null) {
			End();
			return;
		}

		_elapsed_time += Time.deltaTime;
		if (_elapsed_time < _delay) {
			return;
		}

		// 泡を出す
		while (_emitted < _count && _elapsed_time - _delay >= _emitted * EMIT_INTERVAL) {
			_bubble_pos[_emitted]		= OwnerPos();
			_bubble_flying[_emitted]	= true;
			_emitted++;
		}

		// 泡を飛ばす
		Vector2	target = TargetPos();
		for (int i = 0; i < _emitted; i++) {
			if (_bubble_flying[i]) {
				_bubble_pos[i] = Vector2.MoveTowards(_bubble_pos[i], target, _speed * Time.deltaTime);
				if (Vector2.Distance(_bubble_pos[i], target) < ARRIVE_DIST) {
					_bubble_flying[i] = false;
					_arrived++;
				}
			}
		}
		if (_emitted > 0) {
			Vector3 pos = Utils.InverseToWorldPosition(_bubble_pos[_emitted - 1]);
			transform.position = new Vector3(pos.x, pos.y, transform.position.z);
		}

		if (_arrived >= _count) {
			End();
		}
	}

	private Vector2 OwnerPos() {
		if (_owner != null) {
			return Utils.InverseToLocalPosition((Vector2)_owner.transform.position);
		}
		return Utils.InverseToLocalPosition((Vector2)transform.position);
	}

	private Vector2 TargetPos() {
		Vector2	pos = _target.position;
		return Utils.InverseToLocalPosition(new Vector2(pos.x + _offset, pos.y));
	}

	private void End() {
		if (_ended) {
			return;
		}
		_ended	= true;
		running	= false;
		if (_title != null) {
			_title.EndBubble(this);
		} else {
			Destroy(gameObject);
		}
	}

	// 文字の親をたどってTitleを探す
	private static Title FindTitle(ExObject owner) {
		if (owner == null) {
			return null;
		}
		Transform t = owner.transform;
		while (t != null) {
			Title title = t.GetComponent<Title>();
			if (title != null) {
				return title;
			}
			t = t.parent;
		}
		return null;
	}
}
