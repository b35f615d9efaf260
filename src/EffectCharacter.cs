/*
 * The burst on a character that has just mastered a move (prefab/EffectCharacter, one clone per
 * ExObject.Master). EmitShieldsWithDrops(t, scale, time) sizes it to the character (scale) and
 * keeps it on the character for time seconds, then it destroys itself.
 */
using UnityEngine;

public class EffectCharacter : Module
{
	private Transform	_owner;
	private float		_limit_time;
	private float		_elapsed_time;
	private bool		running;

	public void EmitShieldsWithDrops(Transform t, float scale, float time) {
		_owner			= t;
		_limit_time		= time;
		_elapsed_time	= 0f;
		transform.localScale = transform.localScale * scale;
		Follow();
		running = true;
	}

	void Update() {
		if (!running) {
			return;
		}
		Follow();
		_elapsed_time += Time.deltaTime;
		if (_elapsed_time >= _limit_time) {
			running = false;
			Destroy(gameObject);
		}
	}

	private void Follow() {
		if (_owner != null) {
			Vector3 pos = _owner.position;
			transform.position = new Vector3(pos.x, pos.y, transform.position.z);
		}
	}
}
