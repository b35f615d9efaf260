/*
 * Moves a piglet away from things it overlaps and starts its special states. Each avoid method
 * shifts transform.localPosition directly, using an offset from Utils.GetAvoidPosFromTarget or a
 * fixed step. The Start methods set _state together with one of _stay_state, _rolling_state or
 * _feed_state, plus _target, _angle and an animation, and most call SetPrevState before changing
 * _state. The methods hand off to one another: StartFeed may fall back to StartTurn, StartRolling
 * may pick StartRollingHard, and StartPlayfulClimb chooses between grabbing, climbing and
 * StartPlayful. UnityEngine.Random decides most branches, and the IsMaster checks limit what a
 * piglet may try.
 */
using System;
using UnityEngine;

public partial class LittlePig : Pig
{
	/// <summary>
	/// Handles only the food in _collision_food and does nothing while climbing. Food in the APPEAR
	/// state always pushes the piglet away. NORMAL food may instead be grabbed or mounted, or it
	/// pushes the piglet away.
	/// </summary>
	private void AvoidFood()
	{
		if (_collision_food != null && !_climb) {
			// No trick or state checks apply here, so the piglet is pushed away from appearing
			// food in every state.
			if (_collision_food._food_state == Food.eFOOD_STATE.APPEAR) {
				Vector2 avoidPosFromTarget = Utils.GetAvoidPosFromTarget(_collision_food.transform.localPosition, base.transform.localPosition);
				base.transform.localPosition = new Vector2(base.transform.localPosition.x + avoidPosFromTarget.x, base.transform.localPosition.y + avoidPosFromTarget.y);
			} else if (_collision_food._food_state == Food.eFOOD_STATE.NORMAL) {
				// An interaction is tried only when all of these hold: the piglet isn't turning;
				// the food isn't mini and nobody rides it; the piglet holds no ride or play
				// object; it is moving or in a plain or struggling stay; and its face point lies
				// inside the food's collider.
				if (_state != ExObject.eSTATE.TURN && !_collision_food._food_mini && _collision_food._geton_obj == null && _geton_obj == null && _playful_obj == null && (IsMove() || _stay_state == ExObject.eSTAY.NORMAL || _stay_state == ExObject.eSTAY.STRUGGLE) && _collision_food._collider.GetComponent<Collider2D>().OverlapPoint(PartsWorldPos(Pig.ePARTS.FACE))) {
					if (!StartPlayfulGrab(_collision_food)) {
						// Random.Range(0, 10) gives 0 to 9. After a failed grab, a piglet that
						// knows the get-on trick mounts the food one time in ten, and is otherwise
						// pushed away.
						int num = UnityEngine.Random.Range(0, 10);
						if (IsMasterGeton() && num == 0) {
							StartGetOn(_collision_food);
						} else {
							Vector2 avoidPosFromTarget2 = Utils.GetAvoidPosFromTarget(_collision_food.transform.localPosition, base.transform.localPosition);
							base.transform.localPosition = new Vector2(base.transform.localPosition.x + avoidPosFromTarget2.x, base.transform.localPosition.y + avoidPosFromTarget2.y);
						}
					}
					// Returning here keeps the fallback push below from moving the piglet a second
					// time.
					return;
				}
				// Food that this piglet rides or plays with never pushes it. Any other NORMAL food
				// does.
				if (_collision_food._geton_obj != this && _collision_food._playful_obj != this) {
					Vector2 avoidPosFromTarget3 = Utils.GetAvoidPosFromTarget(_collision_food.transform.localPosition, base.transform.localPosition);
					base.transform.localPosition = new Vector2(base.transform.localPosition.x + avoidPosFromTarget3.x, base.transform.localPosition.y + avoidPosFromTarget3.y);
				}
			}
		}
	}

	/// <summary>
	/// Pushes the piglet away from every hole it overlaps, once per hole. Each offset is five times
	/// the plain avoid offset, so two overlapping holes give two separate pushes.
	/// </summary>
	private void AvoidHole()
	{
		for (int i = 0; i < _collision_hole_list.Count; i++) {
			Hole hole = (Hole)_collision_hole_list[i];
			Vector2 avoidPosFromTarget = Utils.GetAvoidPosFromTarget(hole.transform.localPosition, base.transform.localPosition);
			avoidPosFromTarget *= 5f;
			base.transform.localPosition = new Vector2(base.transform.localPosition.x + avoidPosFromTarget.x, base.transform.localPosition.y + avoidPosFromTarget.y);
		}
	}

	/// <summary>
	/// Skips box handling while climbing, pressing a climb button, entering a box, feeding or
	/// sleeping, and logs which case applied. Otherwise it walks the overlapping boxes. The first
	/// box that is entered or grabbed ends the loop. Every other box may redirect the movement and
	/// always shoves the piglet sideways.
	/// </summary>
	private void AvoidBox()
	{
		if (_climb) {
			_log_4("Now Climbing Parent");
		} else if (_climb_button != null) {
			_log_4("Now Climbing button: " + _climb_button);
		} else if (_enter_box != null) {
			_log_4("Now BOX entering: " + _enter_box._box_state);
		} else if (_state == ExObject.eSTATE.FEED || _state == ExObject.eSTATE.SLEEP) {
			_log_4("now SLEEPING or FEEDING: " + _state);
		} else {
			for (int i = 0; i < _collision_box_list.Count; i++) {
				PresentBox presentBox = (PresentBox)_collision_box_list[i];
				// A null entry stops processing of all remaining boxes.
				if (presentBox == null) {
					break;
				}
				_log_4(presentBox.gameObject.name + " : " + presentBox._box_state);
				// A box on a pedestal whose table isn't CONCAVE ends the loop before any entry,
				// turn or shove.
				if (presentBox._pedestal != null && presentBox._pedestal._table_state != Table.eTABLE_STATE.CONCAVE) {
					_log_4("pedestal is " + presentBox._pedestal._table_state + " END");
					break;
				}
				bool flag = false;
				if (presentBox.IsPossibleToEnter(this)) {
					flag = true;
				}
				// Random.Range(0, 4) gives 0 to 3, so an enterable box is entered three times in
				// four when the get-on trick is known. The remaining quarter can still fall
				// through to grabbing.
				if (flag && IsMasterGeton() && UnityEngine.Random.Range(0, 4) != 3) {
					// _enter_box is set before StartGetOn. Later calls therefore return early at
					// the _enter_box check above.
					_enter_box = presentBox;
					_enter_state = LittlePig.eENTER_STATE.ENTER;
					StartGetOn(presentBox);
					break;
				}
				if (flag && IsMasterGrab()) {
					StartGrabItem(presentBox);
					break;
				}
				// While moving, ChkEnableMigration tests whether the heading has a free route at
				// TargetWorldDistance(0.1f). If it has none, the piglet stays. If it reports
				// another direction or side in _enable_migration, the piglet turns toward
				// Utils.GetNextToTarget of that result, unless it is already turning.
				if (IsMove()) {
					if (!ChkEnableMigration(_direction, _side, TargetWorldDistance(0.1f))) {
						if (_state != ExObject.eSTATE.STAY) {
							StartStay(_face_dir);
							_log_4("Collision, non route >> STAY");
						}
					} else if (_enable_migration.dir != _direction || _enable_migration.side != _side) {
						if (_state != ExObject.eSTATE.TURN) {
							Utils.sMigration nextToTarget = Utils.GetNextToTarget(_direction, _side, _enable_migration);
							_log_4(string.Concat(new object[]
							{
								"Collision, chk route >> TURN : ",
								nextToTarget.dir,
								" ",
								nextToTarget.side
							}));
							StartTurn(nextToTarget);
						}
					}
				}
				// The sideways shove is 2 units away from the box in x. A box to the right gives
				// -2, and a box to the left or at the same x gives +2. The vertical shove is 0.5
				// units.
				float num = 0f;
				if (presentBox.LocalPosition().x > base.transform.localPosition.x) {
					num = -2f;
				} else {
					num = 2f;
				}
				float num2 = 0.5f;
				// In MODE_4 both shoves shrink: x becomes ±0.1 (2 × 0.05) and y becomes 0.1.
				if (_pm._tab == PigManager.eTAB.MODE_4) {
					num *= 0.05f;
					num2 = 0.1f;
				}
				// A box above moves the piglet down, and any other box moves it up, so an equal y
				// counts as below.
				if (presentBox.LocalPosition().y > base.transform.localPosition.y) {
					base.transform.localPosition = new Vector2(base.transform.localPosition.x + num, base.transform.localPosition.y - num2);
				} else {
					base.transform.localPosition = new Vector2(base.transform.localPosition.x + num, base.transform.localPosition.y + num2);
				}
				// After the shove, a moving piglet's target is re-aimed 5 units ahead along its
				// current direction and side, which drops the earlier target.
				if (IsMove()) {
					_target = Utils.GetPosFromDistanceAndAngle(base.transform.localPosition, 5f, Utils.GetStandardAngle(_direction, _side));
				}
			}
		}
	}

	/// <summary>
	/// All four IsMaster overrides call d.IsMaster with the same DATA_ID and middle index 14. Only
	/// the last index differs: 0 for jump, 1 for rolling, 2 for get-on and 3 for grab.
	/// </summary>
	public override bool IsMasterJump()
	{
		return d.IsMaster(DATA_ID, 14, 0);
	}

	public override bool IsMasterGrab()
	{
		return d.IsMaster(DATA_ID, 14, 3);
	}

	public override bool IsMasterGeton()
	{
		return d.IsMaster(DATA_ID, 14, 2);
	}

	public override bool IsMasterRolling()
	{
		return d.IsMaster(DATA_ID, 14, 1);
	}

	/// <summary>
	/// Scales a step (x, y) by 2 or 3 depending on which 30-degree band the angle to _target falls
	/// in, and which sign each component has. A component with the unaffected sign for that band
	/// passes through unchanged.
	/// </summary>
	public Vector2 SetAngleCorrect(float x, float y)
	{
		Vector2 result = new Vector2(x, y);
		// When the piglet isn't moving, x and y come back exactly as given.
		if (IsMove()) {
			float angle = Utils.GetAngle(base.transform.localPosition, _target);
			// In the bands next to 0 and 180 degrees only x is scaled by 3, next to 90 and 270
			// degrees only y is scaled by 3, and the diagonal bands scale both by 2. For example,
			// angle 40 with (-1, -2) gives (-2, -4), while (1, 2) stays (1, 2).
			if (angle >= 0f && (double)angle < 30.0) {
				result.x = ((x >= 0f) ? result.x : (result.x * 3f));
			} else if (angle >= 30f && (double)angle < 60.0) {
				result.x = ((x >= 0f) ? result.x : (result.x * 2f));
				result.y = ((y >= 0f) ? result.y : (result.y * 2f));
			} else if (angle >= 60f && (double)angle < 90.0) {
				result.y = ((y >= 0f) ? result.y : (result.y * 3f));
			} else if (angle >= 90f && (double)angle < 120.0) {
				result.y = ((y >= 0f) ? result.y : (result.y * 3f));
			} else if (angle >= 120f && (double)angle < 150.0) {
				result.x = ((x <= 0f) ? result.x : (result.x * 2f));
				result.y = ((y >= 0f) ? result.y : (result.y * 2f));
			} else if (angle >= 150f && (double)angle < 180.0) {
				result.x = ((x <= 0f) ? result.x : (result.x * 3f));
			} else if (angle >= 180f && (double)angle < 210.0) {
				result.x = ((x <= 0f) ? result.x : (result.x * 3f));
			} else if (angle >= 210f && (double)angle < 240.0) {
				result.x = ((x <= 0f) ? result.x : (result.x * 2f));
				result.y = ((y <= 0f) ? result.y : (result.y * 2f));
			} else if (angle >= 240f && (double)angle < 270.0) {
				result.y = ((y <= 0f) ? result.y : (result.y * 3f));
			} else if (angle >= 270f && (double)angle < 300.0) {
				result.y = ((y <= 0f) ? result.y : (result.y * 3f));
			} else if (angle >= 300f && (double)angle < 330.0) {
				result.x = ((x >= 0f) ? result.x : (result.x * 2f));
				result.y = ((y <= 0f) ? result.y : (result.y * 2f));
			} else if (angle >= 330f && angle <= 360f) {
				result.x = ((x >= 0f) ? result.x : (result.x * 3f));
			}
		}
		return result;
	}

	/// <summary>
	/// Returns early during a non-NORMAL event, while riding or climbing, for a hungry piglet under
	/// forced tracking, while rolling, feeding or heading to feed, while the mother feeds, and
	/// while sleeping. When the mother sleeps the piglet is set up to sleep too. Otherwise it gets
	/// a forced avoid target away from her.
	/// </summary>
	protected virtual void DoAvoidParent()
	{
		if (_pm._event != PigManager.eEVENT.NONE) {
			return;
		}
		if (_geton_obj != null) {
			return;
		}
		if (_climb) {
			return;
		}
		// A stomach[0] of 9 under TRACKING_FORCE returns here. A value of 10 or more carries on.
		if (d.stomach[0] < 10 && _sub_state == Pig.eSUB_STATE.TRACKING_FORCE) {
			return;
		}
		if (_rolling_state != LittlePig.eROLLING_STATE.NONE) {
			return;
		}
		if (_state == ExObject.eSTATE.FEED) {
			return;
		}
		if (_feed_state == LittlePig.eFEED_STATE.GOTO_BOOBS) {
			return;
		}
		if (_parent_pig._state == ExObject.eSTATE.FEED) {
			return;
		}
		if (_state == ExObject.eSTATE.SLEEP || _reserved_state == ExObject.eSTATE.SLEEP) {
			return;
		}
		// A sleeping mother makes the piglet stay and reserve SLEEP only once, because any
		// reserved state other than NONE is left alone. A nonzero _sleep_countdown, a turn or a
		// playful turn postpones this.
		if (_parent_pig._state == ExObject.eSTATE.SLEEP && _state != ExObject.eSTATE.SLEEP && _state != ExObject.eSTATE.TURN && _stay_state != ExObject.eSTAY.PLAYFUL_TURN && _sleep_countdown == 0) {
			if (_reserved_state == ExObject.eSTATE.NONE) {
				StartStay(_face_dir);
				_adjust_turn_migration.dir = ExObject.eDIR.IGNORE;
				_reserved_state = ExObject.eSTATE.SLEEP;
			}
		} else if (_force_target.pos == Vector2.zero) {
			_avoid_parent = true;
			// With no core collision and a sleeping mother, one call in three returns here, having
			// only set _avoid_parent.
			if (!_core_collision && _parent_pig._sleep_state == Pig.eSLEEP.SLEEPING && UnityEngine.Random.Range(0, 3) == 0) {
				return;
			}
			float num = _angle;
			// The angle runs from the mother to the piglet, so a point along it lies farther from
			// her.
			num = Utils.GetAngle(_parent_pig.transform.localPosition, base.transform.localPosition);
			// When the mother runs, walks, turns or sleeps, or the cores collide, the switch sets
			// _backward if the away direction opposes the current heading. StartTurn then reverses
			// its angle with Utils.GetTurnAngle.
			if (_parent_pig._state == ExObject.eSTATE.RUN || _parent_pig._state == ExObject.eSTATE.WALK || _parent_pig._state == ExObject.eSTATE.TURN || _parent_pig._state == ExObject.eSTATE.SLEEP || _core_collision) {
				_play_count = 0;
				Utils.sMigration migration = Utils.GetMigration(num);
				switch (_direction) {
				case ExObject.eDIR.UPWARD:
					if (migration.dir == ExObject.eDIR.DOWNWARD) {
						_backward = true;
					}
					break;
				case ExObject.eDIR.DIAGONAL_UPWARD:
					if (_side != migration.side && migration.dir == ExObject.eDIR.DOWNWARD_SIDE) {
						_backward = true;
					}
					break;
				case ExObject.eDIR.HORIZONTAL_UPWARD:
					if (_side != migration.side && migration.dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
						_backward = true;
					}
					break;
				case ExObject.eDIR.HORIZONTAL:
					if (_side != migration.side && migration.dir == ExObject.eDIR.HORIZONTAL) {
						_backward = true;
					}
					break;
				case ExObject.eDIR.DIAGONAL_DOWNWARD:
					if (_side != migration.side && migration.dir == ExObject.eDIR.IGNORE) {
						_backward = true;
					}
					break;
				case ExObject.eDIR.DOWNWARD_SIDE:
					if (migration.dir == ExObject.eDIR.UPWARD) {
						_backward = true;
					} else if (_side != migration.side && migration.dir == ExObject.eDIR.IGNORE) {
						_backward = true;
					}
					break;
				default:
					if (migration.dir == ExObject.eDIR.UPWARD) {
						_backward = true;
					}
					break;
				}
			}
			Vector2 pos;
			// Utils.GetPosFromDistanceAndAngle gets a distance from the integer Random.Range,
			// which excludes its upper bound. The avoid point is therefore 5 to 9 units away from
			// a sleeping mother and 10 to 29 units otherwise.
			if (_parent_pig._state == ExObject.eSTATE.SLEEP) {
				pos = Utils.GetPosFromDistanceAndAngle(base.transform.localPosition, UnityEngine.Random.Range(5, 10), num);
			} else {
				pos = Utils.GetPosFromDistanceAndAngle(base.transform.localPosition, UnityEngine.Random.Range(10, 30), num);
			}
			_force_target.Set(pos, Utils.ePURPOSE.AVOID);
			_target_over = false;
			// Resetting _target to the current position discards the old walking target.
			_target = base.transform.localPosition;
			_play_count = 0;
			_chase_pig = 11;
			// Only when d.IsMaster(DATA_ID, RUN_FR, 0) is true is the avoid marked as following a
			// RUN, or a DASH on a core collision. Otherwise _sub_state and _prev_state keep their
			// values.
			if (d.IsMaster(DATA_ID, RUN_FR, 0)) {
				_sub_state = Pig.eSUB_STATE.AVOID;
				_prev_state = ExObject.eSTATE.RUN;
				if (_core_collision) {
					_sub_state = Pig.eSUB_STATE.AVOID;
					_prev_state = ExObject.eSTATE.DASH;
				}
			}
		}
	}

	/// <summary>
	/// Records the previous state and applies m's direction and side. It then aims _target along
	/// the new heading, reversed when _backward is set, and picks a turn animation based on the
	/// state the piglet came from.
	/// </summary>
	protected override void StartTurn(Utils.sMigration m)
	{
		// These two checks only log, and the turn goes ahead either way.
		if (_state == ExObject.eSTATE.TURN && _sprite.AnimationCheckPlay()) {
			Log("NOW Tunning");
		}
		if (this._geton_obj != null && _geton_start) {
			Log("GETON_START");
		}
		SetPrevState();
		_adjust_turn_migration.dir = ExObject.eDIR.IGNORE;
		SetDirection(m.dir, m.side);
		_angle = Utils.GetStandardAngle(_direction, _side);
		if (_backward) {
			_angle = Utils.GetTurnAngle(_angle);
		}
		// A forced target closer than 10 units becomes _target directly. A farther one is replaced
		// by a point TargetDistance(10f) away along the new angle. For example, a forced target 6
		// units away is used as it is, while one 25 units away is not.
		if (_force_target.pos != Vector2.zero) {
			if (10f > _force_target.Distance(base.transform.localPosition)) {
				_target = _force_target.pos;
			} else {
				_target = Utils.GetPosFromDistanceAndAngle(base.transform.localPosition, TargetDistance(10f), _angle);
			}
		} else {
			_target = Utils.GetPosFromDistanceAndAngle(base.transform.localPosition, 10f, _angle);
		}
		// After RUN or DASH the face direction is recomputed for the turn. After a DASH, the dash
		// and fast turn animations are chosen with even odds.
		if (_prev_state == ExObject.eSTATE.RUN || _prev_state == ExObject.eSTATE.DASH) {
			PigAnimation.eFACE_DIR turnFaceDir = GetTurnFaceDir(_prev_direction, _direction, _side);
			if (_face_dir != turnFaceDir) {
				_face_dir = turnFaceDir;
			}
			if (_prev_state == ExObject.eSTATE.RUN) {
				SetRunTurnAnimation();
			} else if (_prev_state == ExObject.eSTATE.DASH) {
				if (UnityEngine.Random.Range(0, 2) == 0) {
					SetDashTurnAnimation();
				} else {
					SetFastTurnAnimation();
				}
			}
		} else {
			// Only WALK is passed on as the previous state, and anything else becomes NONE. If
			// TurnAdjustFaceDir returns true, the method returns before _state becomes TURN and
			// before parts and facing are updated.
			ExObject.eSTATE prev_state = (_prev_state != ExObject.eSTATE.WALK) ? ExObject.eSTATE.NONE : _prev_state;
			if (TurnAdjustFaceDir(prev_state)) {
				return;
			}
			SetTurnAnimation();
		}
		_state = ExObject.eSTATE.TURN;
		SetPartsHideDefault();
		// Facing is set from _prev_side, not _side.
		Utils.TurnTo(_prev_side, base.transform);
	}

	/// <summary>
	/// A piglet not facing FRONT stays, asks to turn to FRONT and reserves SLEEP. Once facing
	/// front, it falls asleep only when the mother's _play_count exceeds 10. Otherwise it clears
	/// the reservation and sets _play_count to 1.
	/// </summary>
	protected override void StartSleep()
	{
		_on_walk_scratch = false;
		if (_face_dir != PigAnimation.eFACE_DIR.FRONT) {
			_state = ExObject.eSTATE.STAY;
			_to_face_dir = PigAnimation.eFACE_DIR.FRONT;
			_play_count = 3;
			_reserved_state = ExObject.eSTATE.SLEEP;
		} else if (_parent_pig._play_count > 10) {
			if (_reserved_state == ExObject.eSTATE.SLEEP) {
				_reserved_state = ExObject.eSTATE.NONE;
			}
			SetPrevState();
			_state = ExObject.eSTATE.SLEEP;
			_sleep_state = Pig.eSLEEP.SLEEP_TO;
			// The piglet's count is the mother's minus 5 to 8, so a mother at 12 gives 4 to 7.
			_play_count = _parent_pig._play_count - UnityEngine.Random.Range(5, 9);
			_face_dir = PigAnimation.eFACE_DIR.FRONT;
			_sleep_pose = PigAnimation.eSLEEP_POSE.NORMAL_1;
			// Random.Range(0, 3) returns the integer 0, 1 or 2, stored as a float, so each of the
			// three poses is equally likely.
			float num = UnityEngine.Random.Range(0, 3);
			if (num == 1.0) {
				_sleep_pose = PigAnimation.eSLEEP_POSE.NORMAL_2;
			} else if (num == 2.0) {
				_sleep_pose = PigAnimation.eSLEEP_POSE.NORMAL_3;
			}
			SetSleepToAnimation(PigAnimation.eSLEEP_POSE.IGNORE);
		} else {
			_play_count = 1;
			_reserved_state = ExObject.eSTATE.NONE;
		}
		Utils.TurnTo(_side, base.transform);
	}

	/// <summary>
	/// Feeding starts at once when the feed motion for _feed_pos matches the piglet's direction and
	/// side (side is ignored for UPWARD and DOWNWARD). It also starts when _adjust_feed_pose is
	/// already set. Otherwise the flag is set, the corrected feed position becomes the forced
	/// target and the piglet turns, so the next call starts feeding whatever the facing.
	/// </summary>
	protected override void StartFeed()
	{
		_on_walk_scratch = false;
		// Ride and play links are cleared before feeding begins, so a feeding piglet holds
		// neither.
		InitGetonObj();
		InitPlayfulObj();
		Boobs.sFeedMotion feedMotion = _parent_pig._boobs.GetFeedMotion(_direction, _side, _feed_pos);
		if (_adjust_feed_pose || (feedMotion.dir == _direction && (feedMotion.side == _side || feedMotion.dir == ExObject.eDIR.UPWARD || feedMotion.dir == ExObject.eDIR.DOWNWARD))) {
			_adjust_feed_pose = false;
			SetPrevState();
			_state = ExObject.eSTATE.FEED;
			_sub_state = Pig.eSUB_STATE.NORMAL;
			_pushed_count = 0;
			_pushed_frame = 0;
			_parent_pig._boobs.DisableCorrectBoobs(no);
			_feed_state = LittlePig.eFEED_STATE.START_FEED;
			_feed_type = Boobs.eFEED_TYPE.NORMAL;
			_feed_go_boobs_state = LittlePig.eFEED_GO_BOOBS_STATE.NONE;
			_rolling_state = LittlePig.eROLLING_STATE.NONE;
			_force_target.Ignore();
			_chk_collision_side = ExObject.eSIDE.IGNORE;
			SetStartFeedAnimation();
			SetFeedCollider();
			_parent_pig._boobs.StartSwayBoobs(_feed_pos, 1f);
			Utils.TurnTo(_side, base.transform);
		} else {
			_adjust_feed_pose = true;
			// For UPWARD and DOWNWARD the side is forced to LEFT. For other directions the feed
			// motion's side is cast to eSIDE.
			Utils.sMigration b = new Utils.sMigration(feedMotion.dir, (feedMotion.dir != ExObject.eDIR.UPWARD && feedMotion.dir != ExObject.eDIR.DOWNWARD) ? ((ExObject.eSIDE)feedMotion.side) : ExObject.eSIDE.LEFT);
			Utils.sMigration nextToTarget = Utils.GetNextToTarget(_direction, _side, b);
			_force_target.Set(_parent_pig._boobs.GetBoobsCorrectPosition(_feed_pos), _feed_pos);
			StartTurn(nextToTarget);
		}
	}

	/// <summary>
	/// Shared setup for every roll. It drops ride and play links, resets the stay and feed states,
	/// sets _state to ROLLING and faces front. It sets no speed, target or animation, so callers
	/// must set those afterward.
	/// </summary>
	private void SetRollingState(LittlePig.eROLLING_STATE rolling_state, ExObject.eSIDE rolling_to)
	{
		_on_walk_scratch = false;
		SetPrevState();
		_state = ExObject.eSTATE.ROLLING;
		_rolling_to = rolling_to;
		_face_dir = PigAnimation.eFACE_DIR.FRONT;
		if (_geton_obj != null) {
			// When riding in a get-on stay or heading for the boobs, that progress is cleared
			// before the ride link is dropped.
			if (Pig.Tag(ExObject.eSTAY.TAG_GETON, _stay_state) || _feed_go_boobs_state != LittlePig.eFEED_GO_BOOBS_STATE.NONE) {
				_feed_go_boobs_state = LittlePig.eFEED_GO_BOOBS_STATE.NONE;
				_stay_state = ExObject.eSTAY.NORMAL;
			}
			InitGetonObj();
		}
		InitPlayfulObj();
		_stay_state = ExObject.eSTAY.NORMAL;
		_rolling_state = rolling_state;
		_feed_state = LittlePig.eFEED_STATE.NONE;
		Utils.TurnTo(_side, base.transform);
	}

	/// <summary>
	/// Random.Range(0, 3) gives 0 to 2. A 2 hands off to a hard roll. A 1 or 0 slides 5 to 14 units
	/// at speed 20, using slide animation 1 or 2.
	/// </summary>
	private void StartRolling(ExObject.eSIDE rolling_to, float angle)
	{
		int num = UnityEngine.Random.Range(0, 3);
		if (num == 2) {
			StartRollingHard(rolling_to, angle, LittlePig.eROLLING_STATE.ROLLING);
		} else {
			SetRollingState(LittlePig.eROLLING_STATE.ROLLING, rolling_to);
			_angle = angle;
			if (num == 1) {
				_rolling_speed = 20;
				_target = Utils.GetPosFromDistanceAndAngle(base.transform.localPosition, UnityEngine.Random.Range(5, 15), angle);
				SetRollingSlide1Animation(_rolling_to);
			} else {
				_rolling_speed = 20;
				_target = Utils.GetPosFromDistanceAndAngle(base.transform.localPosition, UnityEngine.Random.Range(5, 15), angle);
				SetRollingSlide2Animation(_rolling_to);
			}
			SetStayCollider();
		}
	}

	/// <summary>
	/// A hard roll travels 40 to 49 units at speed 35. IsPossibleToRolling fills _rolling_dir. When
	/// its first entry isn't IGNORE, the roll also turns the body; otherwise the piglet rolls
	/// straight with a plain or longer-start animation.
	/// </summary>
	private void StartRollingHard(ExObject.eSIDE rolling_to, float angle, LittlePig.eROLLING_STATE rolling_state)
	{
		if (_state == ExObject.eSTATE.FEED) {
			Log(" : StartRollingHard with FEED");
		}
		SetRollingState(rolling_state, rolling_to);
		_angle = angle;
		bool flag = false;
		IsPossibleToRolling(_rolling_to, out _rolling_dir, out flag);
		if (_rolling_dir[0] != ExObject.eDIR.IGNORE) {
			_rolling_speed = 35;
			_target = Utils.GetPosFromDistanceAndAngle(base.transform.localPosition, UnityEngine.Random.Range(40, 50), angle);
			_rolling_long_turn_speed = 1.2f;
			// The turn speed is negated when the current direction differs from _rolling_dir[0],
			// so 1.2 becomes -1.2.
			if (_direction != _rolling_dir[0]) {
				_rolling_long_turn_speed *= -1f;
			}
			if (_rolling_state == LittlePig.eROLLING_STATE.ROLLING_LONGER_START) {
				_rolling_longer_type = 2;
				SetRollingTurnLongerStartAnimation(_rolling_dir[0], _rolling_dir[1], _rolling_dir[2], _rolling_long_turn_speed);
			} else {
				SetRollingTurnAnimation(_rolling_dir[0], _rolling_dir[1], _rolling_dir[2], _rolling_long_turn_speed);
			}
			_prev_direction = _direction;
			// If _rolling_dir[1] equals the current direction, the direction is kept. Otherwise it
			// becomes _rolling_dir[2]. _prev_direction already holds the old value.
			_direction = ((_rolling_dir[1] != _direction) ? _rolling_dir[2] : _rolling_dir[1]);
			ExObject.eSIDE prev_side = _prev_side;
			// prev_side was saved before this possible side flip, so the flip can be undone below.
			if (flag) {
				_prev_side = _side;
				_side = ((_prev_side == ExObject.eSIDE.LEFT) ? ExObject.eSIDE.RIGHT : ExObject.eSIDE.LEFT);
			}
			// UPWARD and DOWNWARD always use side LEFT. A RIGHT side there is reset, and
			// _prev_side goes back to its value from before this method.
			if ((_direction == ExObject.eDIR.DOWNWARD || _direction == ExObject.eDIR.UPWARD) && _side == ExObject.eSIDE.RIGHT) {
				_side = ExObject.eSIDE.LEFT;
				_prev_side = prev_side;
			}
			SetPartsVisibleAll();
		} else {
			_rolling_speed = 35;
			_target = Utils.GetPosFromDistanceAndAngle(base.transform.localPosition, UnityEngine.Random.Range(40, 50), angle);
			if (_rolling_state == LittlePig.eROLLING_STATE.ROLLING_LONGER_START) {
				_rolling_longer_type = 1;
				_rolling_creep_side = false;
				// The creeping longer-start variant is chosen with even odds.
				if (UnityEngine.Random.Range(0, 2) == 0) {
					_rolling_creep_side = true;
				}
				SetRollingLongerStartAnimation(_rolling_to, _rolling_creep_side);
			} else {
				SetRollingAnimation(_rolling_to);
			}
			SetPartsVisibleAll();
		}
		SetStayCollider();
	}

	/// <summary>
	/// Rolls 20 units straight ahead at speed 35. For UPWARD, HORIZONTAL and HORIZONTAL_UPWARD, the
	/// stored direction and side are then replaced by the migration of Utils.GetTurnAngle(_angle),
	/// while _target stays ahead.
	/// </summary>
	private void StartRollingForward()
	{
		SetRollingState(LittlePig.eROLLING_STATE.ROLLING, ExObject.eSIDE.IGNORE);
		_rolling_speed = 35;
		_angle = Utils.GetStandardAngle(_direction, _side);
		_target = Utils.GetPosFromDistanceAndAngle(base.transform.localPosition, 20f, _angle);
		SetRollingForwardAnimation();
		if (_direction == ExObject.eDIR.UPWARD || _direction == ExObject.eDIR.HORIZONTAL || _direction == ExObject.eDIR.HORIZONTAL_UPWARD) {
			Utils.sMigration migration = Utils.GetMigration(Utils.GetTurnAngle(_angle));
			_prev_direction = _direction;
			_prev_side = _side;
			_direction = migration.dir;
			_side = migration.side;
		}
		SetPartsVisibleAll();
		SetStayCollider();
	}

	protected void StartLookin(StateObject other)
	{
		// _play_count is 1000 when entering a box on a pedestal, and 20 to 39 otherwise.
		if (_enter_box != null && _enter_box._pedestal != null) {
			_play_count = 1000;
		} else {
			_play_count = UnityEngine.Random.Range(20, 40);
		}
		_stay_state = ExObject.eSTAY.LOOKIN_START;
		_face_dir = PigAnimation.eFACE_DIR.UP;
		SetLookinStartAnimation();
		// During a turn, _prev_state isn't overwritten, so TURN is never stored as the previous
		// state.
		if (_state != ExObject.eSTATE.TURN) {
			_prev_state = _state;
		}
		SetPlayfulObj(other);
		_state = ExObject.eSTATE.STAY;
		_stay_state = ExObject.eSTAY.LOOKIN_START;
		_walk_speed = SetWalkSpeed();
		Utils.TurnTo(_side, base.transform);
		SetStayCollider();
		SetPartsHideDefault();
		_target = base.transform.localPosition;
	}

	/// <summary>
	/// Reacts to another piglet getting on this one, using the push side that GetPushedTo gives for
	/// the climber's _angle.
	/// </summary>
	private void DoPassiveGetOn(LittlePig geton_pig)
	{
		float degree = geton_pig._angle;
		ExObject.eSIDE pushedTo = GetPushedTo(degree);
		int num = UnityEngine.Random.Range(0, 2);
		if (pushedTo == ExObject.eSIDE.IGNORE && num == 0) {
			StartStay(_face_dir);
			DoStayStruggle(base.transform);
		} else if (pushedTo != ExObject.eSIDE.IGNORE && num == 1) {
			StartRollingHard(pushedTo, degree, LittlePig.eROLLING_STATE.ROLLING_LONGER_START);
			_target = Utils.GetPosFromDistanceAndAngle(base.transform.localPosition, 5f, degree);
			_rolling_speed = 10;
		} else {
			// In every other case the piglet enters CLOUCHY_START in place, and _rolling_to may be
			// IGNORE.
			SetPrevState();
			_state = ExObject.eSTATE.ROLLING;
			_rolling_state = LittlePig.eROLLING_STATE.CLOUCHY_START;
			_rolling_to = pushedTo;
			_face_dir = PigAnimation.eFACE_DIR.FRONT;
			_stay_state = ExObject.eSTAY.NORMAL;
			_target = base.transform.localPosition;
			SetClouchyStartAnimation();
			SetStayCollider();
			Utils.TurnTo(_side, base.transform);
		}
	}

	/// <summary>
	/// Has no effect while feeding, sleeping or rolling. During a turn it only rewrites _prev_state
	/// to DASH.
	/// </summary>
	private void PassiveGetOn(LittlePig geton_pig)
	{
		if (_state != ExObject.eSTATE.FEED && _state != ExObject.eSTATE.SLEEP && _state != ExObject.eSTATE.ROLLING && _state != ExObject.eSTATE.TURN) {
			DoPassiveGetOn(geton_pig);
		} else if (_state == ExObject.eSTATE.TURN) {
			_prev_state = ExObject.eSTATE.DASH;
		}
	}

	protected virtual void StartPlayful()
	{
		// Requires the jump trick, a NORMAL stay and no pending turn adjustment.
		if (IsMasterJump() && _stay_state == ExObject.eSTAY.NORMAL && _adjust_turn_migration.dir == ExObject.eDIR.IGNORE) {
			_on_walk_scratch = false;
			SetPrevState();
			_state = ExObject.eSTATE.STAY;
			float angle = Utils.GetAngle(base.transform.localPosition, _parent_pig.transform.localPosition);
			Utils.sMigration migration = Utils.GetMigration(angle);
			// Random.Range(0, 6) gives 0 to 5. A 1 jumps 20 units toward the mother, but only when
			// _from_front is set and the piglet already faces her direction and side. A 2 starts a
			// playful turn, and 3 or 4 play animation type 2. Anything else, including a 1 that
			// fails the facing test, plays the default animation facing UP.
			int num = UnityEngine.Random.Range(0, 6);
			if (num == 1 && _from_front && migration.dir == _direction && migration.side == _side) {
				_face_dir = PigAnimation.eFACE_DIR.FRONT;
				_stay_state = ExObject.eSTAY.PLAYFUL;
				SetPartsHideForeBody();
				SetJumpAnimation();
				_target = Utils.GetPosFromDistanceAndAngle(base.transform.localPosition, 20f, angle);
				Utils.TurnTo(_side, base.transform);
			} else if (num == 2) {
				_stay_state = ExObject.eSTAY.PLAYFUL_TURN;
				SetPartsHideForeBody();
				DoPlayfulTurn();
			} else if (num == 3) {
				_face_dir = PigAnimation.eFACE_DIR.FRONT;
				_stay_state = ExObject.eSTAY.PLAYFUL;
				SetPlayfulType2Animation();
				_target = base.transform.localPosition;
				Utils.TurnTo(_side, base.transform);
			} else if (num == 4) {
				_face_dir = PigAnimation.eFACE_DIR.FRONT;
				_stay_state = ExObject.eSTAY.PLAYFUL;
				SetPlayfulType2Animation();
				_target = base.transform.localPosition;
				Utils.TurnTo(_side, base.transform);
			} else {
				_face_dir = PigAnimation.eFACE_DIR.UP;
				_stay_state = ExObject.eSTAY.PLAYFUL;
				SetPlayfulAnimation();
				_target = base.transform.localPosition;
				Utils.TurnTo(_side, base.transform);
			}
			// Each playful start reports a happy event worth the point stored at node 14, entry 0.
			_pm._hm.TimesOccurHappy(d.character[DATA_ID].node[14].data[0].point, "Tumble!\n");
		}
	}

	/// <summary>
	/// Only runs from a NORMAL stay. When the piglet faces the mother, a sleeping mother allows a
	/// grab or a climb, and a sitting mother allows a grab. Every other case falls back to
	/// StartPlayful and a milk or heart feeling, and only when the jump trick is known.
	/// </summary>
	protected virtual void StartPlayfulClimb()
	{
		if (_stay_state == ExObject.eSTAY.NORMAL) {
			_on_walk_scratch = false;
			SetPrevState();
			float angle = Utils.GetAngle(base.transform.localPosition, _parent_pig.transform.localPosition);
			Utils.sMigration migration = Utils.GetMigration(angle);
			if (migration.dir == _direction && migration.side == _side) {
				if (_parent_pig._sleep_state == Pig.eSLEEP.SLEEPING) {
					// Random.Range(0, 10) gives 0 to 9, and both options need _from_front. A roll
					// of 0 to 3 grabs when the grab trick is known. A 4, or a 0 to 3 without the
					// grab trick, climbs when get-on is known. Any other result jumps.
					int num = UnityEngine.Random.Range(0, 10);
					if (_from_front && num <= 3 && IsMasterGrab()) {
						_climb = true;
						// _climb is set before StartGrab. AvoidFood, AvoidBox and DoAvoidParent
						// all skip their work while it is set.
						StartGrab(_parent_pig, PigAnimation.eFACE_DIR.UP, UnityEngine.Random.Range(2, 20));
					} else if (_from_front && num <= 4 && IsMasterGeton()) {
						StartClimb();
						// One climb in six sets _climb_get_off.
						if (UnityEngine.Random.Range(0, 6) == 1) {
							_climb_get_off = true;
						}
					} else if (IsMasterJump()) {
						StartPlayful();
						// SetFeelingHeart(2, 20) runs only when SetFeelingMilk returns false.
						if (!SetFeelingMilk()) {
							SetFeelingHeart(2, 20);
						}
					}
				} else if (_parent_pig._state == ExObject.eSTATE.STAY && _parent_pig._stay_state == ExObject.eSTAY.SITTING) {
					// A grab on a sitting mother needs the piglet nearer her hip than her face, on
					// a side Utils.ChkParentSittingEnableSide allows, and a 0 from Random.Range(0,
					// 2). Otherwise it falls back to a jump.
					if (Vector2.Distance(base.transform.localPosition, _parent_pig.PartsPos(Pig.ePARTS.HIP)) < Vector2.Distance(base.transform.localPosition, _parent_pig.PartsPos(Pig.ePARTS.FACE))) {
						if (Utils.ChkParentSittingEnableSide(_parent_pig, base.transform.localPosition)) {
							int num2 = UnityEngine.Random.Range(0, 2);
							if (num2 == 0 && IsMasterGrab()) {
								_climb = true;
								StartGrab(_parent_pig, PigAnimation.eFACE_DIR.UP, UnityEngine.Random.Range(2, 20));
							} else if (IsMasterJump()) {
								StartPlayful();
								if (!SetFeelingMilk()) {
									SetFeelingHeart(2, 20);
								}
							}
						} else if (IsMasterJump()) {
							StartPlayful();
							if (!SetFeelingMilk()) {
								SetFeelingHeart(2, 20);
							}
						}
					} else if (IsMasterJump()) {
						StartPlayful();
						if (!SetFeelingMilk()) {
							SetFeelingHeart(2, 20);
						}
					}
				} else if (IsMasterJump()) {
					StartPlayful();
					if (!SetFeelingMilk()) {
						SetFeelingHeart(2, 20);
					}
				}
			} else if (IsMasterJump()) {
				StartPlayful();
				if (!SetFeelingMilk()) {
					SetFeelingHeart(2, 20);
				}
			}
		}
	}
}
