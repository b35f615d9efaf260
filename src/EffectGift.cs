/*
 * The gift happies that fly from a present box to the happy counter (PresentBox._effect_prefab,
 * one clone per box, reused for every opening). BecomeBubble(target, from, count, time) emits
 * count happies from the box over EMIT_TIME; each takes time seconds to reach the target. The
 * box waits in WAIT_PARTICLE_END until IsPlaying() turns false, i.e. when the last one arrived.
 * The transform follows the first happy in flight. It is not destroyed: the box keeps it.
 */
using UnityEngine;

public class EffectGift : Module
{
	private const float	EMIT_TIME = 0.5f;	// 放出にかかる時間

	private Transform	_target;
	private Vector2		_from_pos;		// View座標
	private float		_time;
	private float		_elapsed_time;
	private bool		_playing;

	public void BecomeBubble(Transform target, Transform from, int count, float time) {
		_target			= target;
		_from_pos		= Utils.InverseToLocalPosition((Vector2)from.position);
		_time			= time > 0f ? time : 0f;
		_elapsed_time	= 0f;
		_playing		= true;
		Vector3 pos = from.position;
		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
	}

	public bool IsPlaying() {
		return _playing;
	}

	void Update() {
		if (!_playing) {
			return;
		}
		_elapsed_time += Time.deltaTime;

		if (_target != null && _time > 0f) {
			Vector2	to	= Utils.InverseToLocalPosition((Vector2)_target.position);
			float	k	= Mathf.Clamp01(_elapsed_time / _time);
			Vector3	pos	= Utils.InverseToWorldPosition(Vector2.Lerp(_from_pos, to, k));
			transform.position = new Vector3(pos.x, pos.y, transform.position.z);
		}

		if (_target == null || _elapsed_time >= EMIT_TIME + _time) {
			_playing = false;
		}
	}
}
