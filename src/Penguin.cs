/*
 * Implements a penguin on top of Chick: it finds its own slot among the scene objects Penguin_1 to
 * Penguin_7, sets up its sprite parts, sounds and food, and runs its state machine on each physics
 * step. Init returns the slot index as chick_no, which SetSpriteStudio and InitGeneralTarget
 * consume; no becomes 23 plus that index and is reused for z-order and play-position lookups.
 * While _hide_set_force is false, FixedUpdate applies the part hiding once, sets the flag and
 * deactivates the object. Admission later reactivates it and places it. After that, each step runs
 * the current state handler, pushes the penguin apart from others, then checks sleep and stomach.
 */
using UnityEngine;

public class Penguin : Chick
{
	/// <summary>
	/// Sizes _chicks and bounds the name search, so only Penguin_1 through Penguin_7 are ever
	/// looked up.
	/// </summary>
	public const int PENGUIN_MAX = 7;
	private AudioClip _clip_voice_2;
	private GameObject _beak;

	protected override int Init()
	{
		_chicks = new Chick[PENGUIN_MAX];
		GameObject gameObject;
		// Every penguin except Penguin_1 takes Penguin_1 as its leader; Penguin_1 keeps its
		// current _leader, which Admission handles with separate placement when it is null.
		if (base.gameObject.name != "Penguin_1")
		{
			gameObject = GameObject.Find("Character/Camera/View/Penguin_1");
			if (gameObject != (Object)null)
			{
				_leader = gameObject.GetComponent<Chick>();
			}
		}
		// _chicks is filled in order up to and including this object's own slot, and the loop
		// stops there, so later slots stay null. The index is zero-based (Penguin_3 gives 2); if
		// the own name is never matched, chick_no stays 0.
		int chick_no = 0;
		for (int i = 0; i < PENGUIN_MAX; i++)
		{
			gameObject = GameObject.Find("Character/Camera/View/Penguin_" + (i + 1));
			if (gameObject != (Object)null)
			{
				_chicks[i] = gameObject.GetComponent<Chick>();
				if (gameObject.name == base.gameObject.name)
				{
					chick_no = i;
					break;
				}
			}
		}
		_collider = base.transform.Find("collider").gameObject.GetComponent<CircleCollider2D>();
		// Saved so that Admission can restore the radius on every entry.
		_default_collider_radius = _collider.radius;
		return chick_no;
	}

	protected override void SetSpriteStudio(int chick_no)
	{
		SetDataID(8, 2, 1, 3, -1, 5, 7);
		SLEEP_LV = 5;
		FOOD_LV = 7;
		SE_LV = 4;
		_body = Utils.GetChildSpriteStudioRoot(base.gameObject, "body/penguin");
		_legs = Utils.GetChildSpriteStudioRoot(base.gameObject, "legs/penguin");
		_shadow = Utils.GetChildSpriteStudioRoot(base.gameObject, "penguin_shadow");
		_feelings = base.GetComponent<Feelings>();
		if (_feelings != (Object)null)
		{
			_feelings.Init(base.transform.Find("body/penguin/body/head/beak").gameObject, null);
		}
		_clip_voice = (AudioClip)Resources.Load("se/penguin_1");
		_clip_voice_2 = (AudioClip)Resources.Load("se/penguin_2");
		_need_avoid_behavior = true;
		HOLE_SIZE = 0.4f;
		_shadow.transform.localPosition = new Vector3(_shadow.transform.localPosition.x, _shadow.transform.localPosition.y, 1000f);
		_cb_shadow = _shadow.DataGetColorBlendOverwrite();
		ChangeTab(PigManager.eTAB.MODE_1);
		CreateFaceTable(Chick.eFACE_TABLE.STAY);
		CreateFaceTable(Chick.eFACE_TABLE.WALK);
		HideSetForce(true);
		_gSON_TYPE = Data.eSON.PENGUIN;
		_expect_food = Data.eFOOD_TYPE.NONE;
		// A fish expectation is set only when this species' stomach entry in d is zero; otherwise
		// it stays NONE.
		if (d.stomach[(int)_gSON_TYPE] == 0)
		{
			_expect_food = ExpectFood();
		}
		PartsInActive();
	}

	protected override void PartsInActive()
	{
		// The body copy hides its legs and the legs copy hides its head and wings, so each copy
		// shows only its own part of the penguin.
		_body.transform.Find("body/legs_L").gameObject.SetActive(value: false);
		_body.transform.Find("body/legs_R").gameObject.SetActive(value: false);
		_legs.transform.Find("body/head").gameObject.SetActive(value: false);
		_legs.transform.Find("body/wing_L").gameObject.SetActive(value: false);
		_legs.transform.Find("body/wing_R").gameObject.SetActive(value: false);
	}

	protected override void InitGeneralTarget(int chick_no)
	{
		// Penguin_1 gets 23 and Penguin_7 gets 29; PlayPosIndex subtracts 23 to get the slot back.
		no = 23 + chick_no;
	}

	private void FixedUpdate()
	{
		if (!_hide_set_force)
		{
			_hide_set_force = true;
			_body.HideSetForce(_body.IDGetParts("legs_L"), fc: true, fh: false);
			_body.HideSetForce(_body.IDGetParts("legs_R"), fc: true, fh: false);
			_legs.HideSetForce(_legs.IDGetParts("body"), fc: true, fh: true);
			_legs.HideSetForce(_legs.IDGetParts("legs_L"), fc: false, fh: true);
			_legs.HideSetForce(_legs.IDGetParts("legs_R"), fc: false, fh: true);
			base.gameObject.SetActive(value: false);
		}
		else if (running)
		{
			if (_state == ExObject.eSTATE.STAY)
			{
				OnStay();
			}
			else if (_state == ExObject.eSTATE.WALK)
			{
				OnWalk();
			}
			else if (_state == ExObject.eSTATE.TURN)
			{
				OnTurn();
			}
			else if (_state == ExObject.eSTATE.SLEEP)
			{
				OnSleep();
			}
			else if (_state == ExObject.eSTATE.EATING)
			{
				OnEating();
			}
			SetXYPosition();
			// Depth comes from the shared z table, indexed by no.
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, _zoder._z_pos[no]);
			// Applies only when walking is enabled and the penguin is not turning, eating or
			// sleeping. Outside the STATUS event, a moving penguin touching more than one collider
			// is stopped. Otherwise, any contact restarts a quick walk animation each time the
			// body animation ends.
			if (d.IsMaster(DATA_ID, WALK_FR, 0) && _state != ExObject.eSTATE.TURN && _state != ExObject.eSTATE.EATING && _state != ExObject.eSTATE.SLEEP)
			{
				if (_pm._event != PigManager.eEVENT.STATUS && _state != ExObject.eSTATE.STAY && (_collider_list.Count > 1 || _other_type_collider_friends_count > 1))
				{
					StartStay();
				}
				else if (_parent_collision || (_state != ExObject.eSTATE.SLEEP && _collider_list.Count > 0))
				{
					if (!_body.AnimationCheckPlay())
					{
						SetWalkQuicklyAnimation();
					}
				}
			}
			ChkSleep();
			OperStomach();
		}
	}

	protected override void OnWalk()
	{
		OnWalkTarget();
	}

	protected virtual void OnTurn()
	{
		// Moves toward _via_target at ten times the move speed. During STATUS, or a stone circle
		// with the parent sitting, it moves only while it is more than 10 units from its play
		// position.
		if (_via_target != Vector2.zero)
		{
			if (_pm._event == PigManager.eEVENT.STATUS || (_pm._event == PigManager.eEVENT.STONE_CIRCLE && _parent_pig._stay_state == ExObject.eSTAY.SITTING))
			{
				if (10f < Vector2.Distance(base.transform.localPosition, GetPlayPos(correct: true)))
				{
					base.transform.localPosition = Vector2.MoveTowards(base.transform.localPosition, _via_target, _move_speed * 10f * Time.deltaTime);
				}
			}
			else
			{
				base.transform.localPosition = Vector2.MoveTowards(base.transform.localPosition, _via_target, _move_speed * 10f * Time.deltaTime);
			}
		}
		// Once the turn animation ends, the penguin faces _side. If ForceTurn returns false, it
		// stays when walking is disabled or when it has reached its event position, and walks
		// otherwise.
		if (!_body.AnimationCheckPlay())
		{
			Utils.TurnTo(_side, base.transform);
			if (!ForceTurn())
			{
				if (!d.IsMaster(DATA_ID, WALK_FR, 0))
				{
					StartStay();
				}
				else if (_pm._event == PigManager.eEVENT.STONE_CIRCLE && _parent_pig._stay_state == ExObject.eSTAY.SITTING && IsAdequatePosition(correct: true))
				{
					StartStay();
				}
				else if (_pm._event == PigManager.eEVENT.STATUS && IsAdequatePosition(correct: true))
				{
					StartStay();
				}
				else
				{
					StartWalk(new Utils.sMigration(ExObject.eDIR.IGNORE, ExObject.eSIDE.IGNORE));
				}
			}
		}
	}

	protected override void SetXYPosition()
	{
		// A penguin holding its event position skips all pushing apart, so others cannot shove it
		// off the spot.
		if (d.IsMaster(DATA_ID, WALK_FR, 0) && (_pm._event == PigManager.eEVENT.STATUS || (_pm._event == PigManager.eEVENT.STONE_CIRCLE && _parent_pig._stay_state == ExObject.eSTAY.SITTING)) && IsAdequatePosition(correct: true))
		{
			return;
		}
		// When SetXYPositionInternal returns false and the penguin is not asleep, it moves away
		// from each overlapping friend that is not at its own event position. The push is doubled
		// against other penguins: an avoid vector of (0.5, 0) moves it by 1 unit.
		if (!SetXYPositionInternal() && _state != ExObject.eSTATE.SLEEP)
		{
			for (int i = 0; i < _collider_friends_list.Count; i++)
			{
				Chick chick = (Chick)_collider_friends_list[i];
				if (!ChkNotCollision(chick, _collider_friends_list) && !chick.IsEventAdequatePosition())
				{
					if (!IsFamily(chick))
					{
						Vector2 avoidPosFromTarget = Utils.GetAvoidPosFromTarget(chick.transform.localPosition, base.transform.localPosition);
						avoidPosFromTarget *= 1f;
						base.transform.localPosition = new Vector2(base.transform.localPosition.x + avoidPosFromTarget.x, base.transform.localPosition.y + avoidPosFromTarget.y);
					}
					else
					{
						Vector2 avoidPosFromTarget2 = Utils.GetAvoidPosFromTarget(chick.transform.localPosition, base.transform.localPosition);
						avoidPosFromTarget2 *= 2f;
						base.transform.localPosition = new Vector2(base.transform.localPosition.x + avoidPosFromTarget2.x, base.transform.localPosition.y + avoidPosFromTarget2.y);
					}
				}
			}
		}
	}

	protected override float GetSpeed()
	{
		// A colliding penguin always gets the top speed of 1.5; otherwise the speed is random
		// between 1 and 1.5.
		if (_parent_collision || _collider_list.Count > 0)
		{
			return 1.5f;
		}
		return Random.Range(1f, 1.5f);
	}

	protected override Vector2 GetTargetOther()
	{
		Vector2 result = PrimaryTarget();
		// A zero vector means there is no primary target, so the penguin falls back to following
		// its leader.
		if (result == Vector2.zero)
		{
			return GetTargetLeader();
		}
		return result;
	}

	protected override ExObject.eSTATE GetNextState()
	{
		if (d.IsMaster(DATA_ID, WALK_FR, 0) && (_pm._event == PigManager.eEVENT.STATUS || (_pm._event == PigManager.eEVENT.STONE_CIRCLE && _parent_pig._stay_state == ExObject.eSTAY.SITTING)) && IsAdequatePosition(correct: true))
		{
			return ExObject.eSTATE.STAY;
		}
		return GetNextStateInternal();
	}

	protected override ExObject.eSTATE GetNextStateInternal()
	{
		if (_state == ExObject.eSTATE.STAY)
		{
			if (d.IsMaster(DATA_ID, WALK_FR, 0))
			{
				// The integer Random.Range excludes its upper bound, so this is a 1 in 8 chance
				// per call.
				if (Random.Range(0, 8) == 1)
				{
					return ExObject.eSTATE.WALK;
				}
			}
			else if (d.IsMaster(DATA_ID, DIR_LV, 0) && Random.Range(0, 5) == 3)
			{
				return ExObject.eSTATE.TURN;
			}
		}
		else if (_state == ExObject.eSTATE.WALK)
		{
			// Random.Range(0, 1) returns only 0, so a walk always ends in STAY.
			if (Random.Range(0, 1) == 0)
			{
				return ExObject.eSTATE.STAY;
			}
		}
		else
		{
			if (_state == ExObject.eSTATE.EATING)
			{
				return ExObject.eSTATE.STAY;
			}
			if (_state == ExObject.eSTATE.HIBER && d.IsMaster(DATA_ID, STUP_FR, 0))
			{
				return ExObject.eSTATE.STAY;
			}
		}
		return _state;
	}

	protected override int PlayPosIndex()
	{
		if (IsPenguin())
		{
			// For penguins this gives slot 0 to 6, from the no set in InitGeneralTarget.
			return no - 23;
		}
		return no - 30;
	}

	protected override Vector2 GetPlayPos(bool correct)
	{
		return _play_area.GetFriendPlayPos(PlayPosIndex(), base.transform.localPosition, correct);
	}

	public override bool IsAdequatePosition(bool correct)
	{
		// Counts as in position within 0.1 units of the play position.
		if (0.1f > Vector2.Distance(base.transform.localPosition, GetPlayPos(correct)))
		{
			return true;
		}
		return false;
	}

	public override void Admission(Hole hole, bool quickly)
	{
		base.gameObject.SetActive(value: true);
		HideSetForce(invisible: false);
		_hole = hole;
		InitDir();
		_collider.radius = _default_collider_radius;
		SetSleepAnimation();
		Utils.TurnTo(_side, base.transform);
		Vector2 vector;
		// In MODE_2 the penguin goes straight to its play position and the hole is forced visible.
		// In other modes the hole is not forced, and placement depends on the leader.
		if (_pm._tab == PigManager.eTAB.MODE_2)
		{
			vector = GetPlayPos(correct: true);
			_hole._force_visible = true;
			_play_area.SetFriendPosZForHole(PlayPosIndex(), restore: false);
		}
		else
		{
			_hole._force_visible = false;
			if (_leader == (Object)null)
			{
				Vector2 vector2 = _play_area._pos_sub[1].transform.localPosition;
				Vector2 vector3 = _play_area._pos_sub[3].transform.localPosition;
				// x is the midpoint between sub positions 1 and 3, and y is sub position 1 plus 0
				// to 9. y is then clamped to at least 30 above the bottom limit.
				vector = new Vector2(vector2.x + (vector3.x - vector2.x) * 0.5f, vector2.y + (float)Random.Range(0, 10));
				if (vector.y < _area_limit_r_btm.transform.localPosition.y + 30f)
				{
					vector.y = _area_limit_r_btm.transform.localPosition.y + 30f;
				}
			}
			else
			{
				// Spreads penguins around the leader at 30 units: no 25 gives 1125 % 360 = 45
				// degrees. A spot too near the bottom is moved to 30 to 49 above it and 30 units
				// left.
				int angle = no * 45 % 360;
				vector = Utils.GetPosFromDistanceAndAngle(_leader.transform.localPosition, 30f, angle);
				if (vector.y < _area_limit_r_btm.transform.localPosition.y + 30f)
				{
					vector.y = (float)Random.Range(30, 50) + _area_limit_r_btm.transform.localPosition.y;
					vector.x -= 30f;
				}
			}
		}
		// A quick entry places the penguin directly. Otherwise it is parked at z 3000 with its
		// shadow hidden, and the hole runs the entry.
		if (quickly)
		{
			base.transform.localPosition = vector;
			FixAdmission();
			return;
		}
		base.transform.localPosition = new Vector3(vector.x, vector.y, 3000f);
		_shadow.HideSetForce(0, fc: true, fh: true);
		hole.Admission(this);
		SetSleepAnimation();
	}

	protected override void PlayVoice()
	{
		// Plays only at volume 1, with a voice source present, sound enabled and nothing already
		// playing. The first clip has a 1 in 6 chance; otherwise the second clip plays.
		if (d.volume == 1 && _audio_voice != (Object)null && d.IsMaster(DATA_ID, SE_LV, 0) && !_audio_voice.isPlaying)
		{
			_audio_voice.Stop();
			if (Random.Range(0, 6) == 0)
			{
				_audio_voice.clip = _clip_voice;
			}
			else
			{
				_audio_voice.clip = _clip_voice_2;
			}
			_audio_voice.Play();
		}
	}

	protected override void _eatingFood()
	{
		// The beak is looked up once and cached for later meals.
		if (_beak == (Object)null)
		{
			_beak = base.transform.Find("body/penguin/body/head/beak").gameObject;
		}
		_food.Eating(_beak, 30);
	}

	protected override bool IsFamily(Chick other)
	{
		if (other.IsPenguin())
		{
			return true;
		}
		return false;
	}

	protected override Data.eFOOD_TYPE ExpectFood()
	{
		return Data.eFOOD_TYPE.FISH;
	}

	protected override int OperStomachLimit()
	{
		// The limit grows with this species' born count: a count of 3 gives 120.
		return 40 * d.born[(int)_gSON_TYPE];
	}

	protected override void SetEatingAnimation()
	{
		SetBodyEatingAnimation(_body, 1f);
		SetShadowStayAnimation(1f);
		if (_legs != (Object)null)
		{
			SetBodyEatingAnimation(_legs, 1f);
		}
	}

	protected override void SetBodyEatingAnimation(Script_SpriteStudio_Root sprite, float speed)
	{
		// The animation run_N is chosen from the direction plus one, and it is played with start
		// 63 and end 71 (63 + 8) at the "_start" label.
		int num = Utils.AnimationNo(sprite, "run_" + ((int)_direction + 1));
		int num2 = 63;
		int end = num2 + 8;
		Utils.AnimationPlay(sprite, num, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, num2, "_start", end);
	}
}
