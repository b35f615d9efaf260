/*
 * The sparkle where the sow is petted (Manager._effect_prefab, one clone per touch). Manager
 * places it at the touch, then Init and Play(false): it plays for PLAY_TIME and then destroys
 * itself. Play(true) keeps it playing until it is destroyed from outside.
 */
using UnityEngine;

public class EffectTouch : Module
{
	private const float	PLAY_TIME = 0.5f;	// 再生時間

	private float	_elapsed_time;
	private bool	_loop;
	private bool	running;

	public void Init() {
		_elapsed_time	= 0f;
		_loop			= false;
		running			= false;
	}

	public void Play(bool loop) {
		_loop			= loop;
		_elapsed_time	= 0f;
		running			= true;
	}

	void Update() {
		if (!running) {
			return;
		}
		_elapsed_time += Time.deltaTime;
		if (!_loop && _elapsed_time >= PLAY_TIME) {
			running = false;
			Destroy(gameObject);
		}
	}
}
