/*
 * The happies that flow from the happy counter to the node being mastered (prefab/EffectMaster,
 * one instance made by HappyManager.Init and reused for every mastery). BecomeBubble(target,
 * from, count, time) moves the effect from the counter to the node over time seconds and goes
 * idle EMIT_TIME later; count is not used. HappyManager times the rest itself, so the effect
 * only plays and goes idle; it is not destroyed.
 */
using UnityEngine;

public class EffectMaster : Module
{
	private const float	EMIT_TIME = 0.5f;	// 放出にかかる時間

	private Transform	_target;
	private Vector2		_from_pos;		// View座標
	private float		_time;
	private float		_elapsed_time;
	protected bool		_playing;

	public void BecomeBubble(Transform target, Transform from, int count, float time) {
		_target			= target;
		_from_pos		= Utils.InverseToLocalPosition((Vector2)from.position);
		_time			= time;
		_elapsed_time	= 0f;
		_playing		= true;
		Vector3 pos = from.position;
		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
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
