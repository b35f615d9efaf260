/*
 * Runs one floating "happy" sprite that pops up beside the parent pig, waits to be touched, and
 * then awards happy points. Each instance cycles END, then Resume after 5 to 9 seconds sets NONE,
 * then Appear sets NORMAL, then Touched returns it to END; this cycle starts only once
 * Data.IsMaster(0, 0, 1) is true. The first instance whose Start finds the static Data unset
 * becomes the leader. It fills the statics that every instance shares (Data, PigManager, the
 * add_point text pool, the pitch), and only its Update advances the time since the last touch.
 * While in NORMAL, trigger contacts push the sprite away from pigs and from other instances.
 */
using UnityEngine;
using System.Collections;

public class Happy : Module {

	public enum eSTATE				// for _state
	{
		NONE = -1,
		START,
		NORMAL,
		END
	}

	public bool						running;
	private static PigManager		_pm;
	private static Data				d;
	private Script_SpriteStudio_Root _sprite;
	private Vector2					_default_scale;
	static private int				LEFT = 0, RIGHT = 0, TOP = 0, BOTTOM = 0;

	private ParticleSystem _effect;
	private	bool		_effect_2;

	/// <summary>
	/// Touch-sound pitch shared by all instances: it rises by 0.1 per quick touch up to about 2.1,
	/// then drops back to 1.
	/// </summary>
	private static float _pitch = 0;			// for 音階
	/// <summary>
	/// Seconds since the last sounded touch. Only the leader's Update adds to it, and any
	/// instance's Touched resets it.
	/// </summary>
	private static float _interval_time = 0;	// for 前回touchしてからの経過時間
	private bool	_leader = false;

	/// <summary>
	/// Add_point texts shared by all instances and used round-robin: the head is used, then moved
	/// to the tail.
	/// </summary>
	private static ArrayList _add_point = new ArrayList();

	public eSTATE	_state = eSTATE.NONE;
	/// <summary>
	/// Stops repeated trigger contacts from restarting the sway animation; Continued clears it when
	/// an animation ends.
	/// </summary>
	private bool	_sway = false;

	void Start()
	{
		// Only the first instance to start finds the static Data null, so that instance alone does
		// the shared setup and becomes leader.
		if(d == null)
		{
			_leader = true;
			d = GameObject.Find("Manager").GetComponent<Data>();
			_pm = GameObject.Find("Character").GetComponent<PigManager>();

			_pitch = 1;
			_interval_time = 0;

			// add_pointの取得
			Transform v = Utils.ViewObj().GetComponentInChildren<Transform>();
			foreach (Transform child in v)
			{
				if (child.gameObject.name == "add_point")
				{
					AddPointText ap = child.gameObject.GetComponent<AddPointText>();
					ap.Init(gameObject);
					_add_point.Add(ap);
				}
			}
		}
		_sprite = Library_SpriteStudio.Utility.Parts.RootGetChild(this.gameObject);
		_sprite.HideSetForce(_sprite.IDGetParts("root"), true, true);
		_default_scale = transform.localScale;

		// Starting in END keeps the sprite hidden until Init's Resume coroutine switches it to
		// NONE.
		_state = eSTATE.END;
		if(LEFT == 0)
		{
			LEFT = (int)AreaLimit._screen_left + 50;
			RIGHT = (int)AreaLimit._screen_right - 50;
			TOP = (int)AreaLimit._screen_top - 50;
			BOTTOM = (int)AreaLimit._screen_bottom + 100;
		}

		running = false;
	}

	private void Init()
	{
		_state = eSTATE.END;
		// Integer Random.Range excludes its maximum, so the first appearance waits 5 to 9 seconds.
		StartCoroutine("Resume", Random.Range(5, 10));
		// Once running is true, Update never calls Init again, so this start happens once per
		// instance.
		running = true;
	}

	void Update () {
		if(running)
		{
			if(_state == eSTATE.NONE)
			{
				Appear();
			}
			else if(_state == eSTATE.NORMAL)
			{
				Continued();
			}
		}
		else if(d.IsMaster(0, 0, 1))
		{
			// 遊びを開始する
			Init();
		}

		// 前ハッピーからの経過時間
		if(_leader)
			_interval_time += Time.deltaTime;
	}
	private void Appear()
	{
		// The sprite is resized by a random 80% to 120%; for example, per 1.1 on a default scale
		// of 100 gives 110.
		float per = Random.Range(0.8f, 1.2f);	// 大きさを%でずらす
		transform.localScale = new Vector3(_default_scale.x * per, _default_scale.y * per, 1);

		// Offsets the sprite 20 units toward the side of the screen centre away from the pig; a
		// pig right of centre gives x = -20.
		int x = 20, y = 20;
		if(_pm._parent_pig.transform.localPosition.x > AreaLimit._screen_center.x)
		{
			// ブタが右半分にいるのでユーザーがいる左側に現れるようにする
			x = -20;
		}
		if(_pm._parent_pig.transform.localPosition.y > AreaLimit._screen_center.y)
		{
			// ブタが上半分にいるのでユーザーがいる下側に現れるようにする
			y = -20;
		}

		// Adds integer jitter of -10 to 9 on each axis on top of the 20-unit offset.
		int px = (int)_pm._parent_pig.transform.localPosition.x + Random.Range(-10, 10) + x;
		int py = (int)_pm._parent_pig.transform.localPosition.y + Random.Range(-10, 10) + y;
		transform.localPosition = new Vector3(px, py, -1000);

		_sprite.HideSetForce(_sprite.IDGetParts("root"), false, true);
		SetAppearAnimation(1);

		_state = eSTATE.NORMAL;
	}
	private void Continued()
	{
		// When the current motion has finished, the stay motion starts and sway may trigger again.
		if(!_sprite.AnimationCheckPlay())
		{
			SetStayAnimation(0);
			_sway = false;
		}
		// Collision moves assign a Vector2, which sets z to 0, so z is put back to -1000 here
		// every frame.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1000);

		// 画面外に出てしまったら再登場させる
		if(	(transform.localPosition.x < (AreaLimit._screen_left + 10)) ||
			(transform.localPosition.x > (AreaLimit._screen_right - 10)) ||
			(transform.localPosition.y < (AreaLimit._screen_bottom + 10)) ||
			(transform.localPosition.y > (AreaLimit._screen_top - 10))
		  )
		{
			// If the sprite is within 10 units of any screen edge, it is placed again next to the
			// pig.
			Appear();
		}
	}

	// タッチされた
	public void Touched()
	{
		// Only NORMAL counts, so a sprite that is already exiting can't score twice.
		if(_state == eSTATE.NORMAL)
		{
			// The reward uses integer division: master_count 0 gives 1 point, and 25 gives 3.
			int happy = (d.master_count+10)/10;
			d.AddHappyPoint(happy);	// %1でハッピーポイント追加

			// しゅーんとする演出
			SetExitAnimation(1);
			SetEffect();
			// SetEffect detaches the effect, so it is moved to this sprite's position on every
			// touch.
			_effect.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _effect.transform.localPosition.z);
			_effect.Play();

			_state = eSTATE.END;

			// サウンド追加
			if(d.volume == 1)
			{
				AudioSource[] asc = GetComponents<AudioSource>();

				// Touches under a second apart raise the pitch 1.1, 1.2, and so on; a slow touch
				// or the cap resets it to 1.
				if(_pitch < 2.1f && _interval_time < 1.0f)
				{
					// 音を段階的に変化
					_pitch += 0.1f;
				}
				else
				{
					_pitch = 1;
				}
				asc[0].pitch = _pitch;
				asc[0].Play();

				_interval_time = 0;
			}

			// AddPointの表示
			AddPointText	ap = (AddPointText)_add_point[0];
			Vector3			pos = new Vector3(transform.localPosition.x, transform.localPosition.y, ap.transform.localPosition.z);
			ap.Plus(pos, happy, 1.5f, 1.0f, Utils.Color(255, 110, 110, 0.9f));
			_add_point.Remove(ap);
			_add_point.Add(ap);

			StartCoroutine("Resume", Random.Range(5, 10));
		}
	}

	/// <summary>
	/// Setting NONE makes the next running Update call Appear.
	/// </summary>
	IEnumerator Resume(int time)
	{
		yield return new WaitForSeconds(time);		// 次のハッピーが現れるまで休憩する
		_state = eSTATE.NONE;
	}

	//  エフェクトの表示
	private void SetEffect()
	{
		// One effect is kept and replaced only when the tab switches between MODE_2 and the
		// others; _effect_2 records which prefab is loaded.
		if(_pm._tab == PigManager.eTAB.MODE_2)
		{
			if(!_effect_2 || _effect == null)
			{
				if(_effect != null)
					Destroy(_effect.gameObject);
				_effect = Instantiate(Resources.Load<ParticleSystem>("prefab/EffectHappy2"));
				_effect_2 = true;
			}
		}
		else
		{
			if(_effect_2 || _effect == null)
			{
				if(_effect != null)
					Destroy(_effect.gameObject);
				_effect = Instantiate(Resources.Load<ParticleSystem>("prefab/EffectHappy"));
				_effect_2 = false;
			}
		}

		// 親子関係を外して，localPositionを変化させる
		Vector3 scale = this._effect.transform.localScale;
		// The scale is saved before reparenting to the view object and restored after, so the
		// effect keeps its prefab scale.
		this._effect.transform.parent = Utils.ViewObj().transform;
		this._effect.transform.localScale = scale;
	}

	// モーションを再生
	private void SetAppearAnimation(float speed)
	{
		// All four motions play the same "run" animation and differ only in count, speed and the
		// numbers passed around "_start".
		int animation = Utils.AnimationNo(_sprite, "run");
		Utils.AnimationPlay(_sprite, animation, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 0, "_start", 6);
	}

	// 途中でとまる(2フレーム)モーションを再生
	private void SetStayAnimation(int count)
	{
		int animation = Utils.AnimationNo(_sprite, "run");
		Utils.AnimationPlay(_sprite, animation, count, 0, 1, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 6, "_start", 6);
	}

	// ゆらゆらモーションを再生
	private void SetSwayAnimation(float speed, int count)
	{
		int animation = Utils.AnimationNo(_sprite, "run");
		Utils.AnimationPlay(_sprite, animation, count, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 6, "_start", 21);
	}

	// 無くなるモーション
	private void SetExitAnimation(float speed)
	{
		int animation = Utils.AnimationNo(_sprite, "run");
		Utils.AnimationPlay(_sprite, animation, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 22, "_start", 26);
	}

	// 他のハッピーやブタと重ならないように避ける
	void OnTriggerStay2D(Collider2D other)
	{
		if(_state == eSTATE.NORMAL)
		{
			// ブタとぶつかった
			Pig pig = other.transform.parent.gameObject.GetComponent<Pig>();
			if(pig != null)
			{
				Vector2 p = pig.transform.localPosition;
				Vector2 avoid = Utils.GetAvoidPosFromTarget(p, transform.localPosition);	// 避ける位置

				// Assigning a Vector2 drops z to 0; Continued restores it.
				transform.localPosition = new Vector2(transform.localPosition.x + avoid.x, transform.localPosition.y + avoid.y);

				// ゆらゆらモーション
				if(!_sway)
				{
					// Integer Random.Range(2, 5) gives 2 to 4 sway loops against a pig.
					SetSwayAnimation(Random.Range(0.8f, 1.2f), Random.Range(2, 5));
					_sway = true;
				}
			}
			else
			{
				// ハッピーとぶつかった
				Happy happy = other.gameObject.GetComponent<Happy>();
				if(happy != null)
				{
					Vector2 p = happy.transform.localPosition;
					// Against another Happy, each of the two moves away by 0.8 of the offset and
					// sways once.
					Vector2 avoid = Utils.GetAvoidPosFromTarget(p, transform.localPosition) * 0.8f;	// 避ける位置は0.8倍(少しでも当たったら早く離れよう)

					transform.localPosition = new Vector2(transform.localPosition.x + avoid.x, transform.localPosition.y + avoid.y);

					// ゆらゆらモーション
					if(!_sway)
					{
						SetSwayAnimation(Random.Range(0.8f, 1.2f), 1);
						_sway = true;
					}
				}
			}
		}
	}
}
