/*
 * Tracks what a piglet's trigger collider is touching and reacts to those contacts by nudging the
 * piglet's position or switching its behaviour. AddCollision and RemoveCollision sort colliders
 * into flags for the parent pig's colliders, a single food reference, lists of targets, friends,
 * holes, boxes and buttons grouped by button type, and a per-sibling boolean array with a running
 * count; ClearCollision resets all of it. AvoidParent, AvoidGenericTarget, AvoidButton and
 * AvoidFriends read that state and either push the piglet away with Utils.GetAvoidPosFromTarget or
 * start a state such as play, climb, sleep, stay, turn, get-on, grab or look-in. The CanGeton
 * methods decide from a button's CONVEX state, the piglet's facing and a distance threshold
 * whether it may mount that button, asking _setting or _sm about neighbouring buttons.
 */
using System.Collections;
using UnityEngine;

public partial class LittlePig : Pig
{
	/// <summary>
	/// Acts only while _parent_collision is set. The branches are tried in order and most of them
	/// return. A rolling piglet is pushed straight out, and a feeding parent may start play. A
	/// climbing piglet may fall asleep on a sleeping parent. Otherwise the outcome depends on
	/// whether the parent is sleeping, sitting, being tracked as a force target, moving or staying.
	/// </summary>
	protected virtual void AvoidParent()
	{
		if (_parent_collision)
		{
			// Overlap with the parent's core while not climbing is skipped entirely, as are
			// sleeping, feeding and turning piglets.
			if (_core_collision && !_climb)
				return;
			if (_state == eSTATE.SLEEP || _state == eSTATE.FEED || _state == eSTATE.TURN || _stay_state == eSTAY.PLAYFUL_TURN)
				return;
			// This is set before any branch runs, so it changes even when a later branch returns
			// without moving the piglet.
			_chase_pig = 11;
			// Any rolling state other than NONE pushes the piglet out by the full avoid offset and
			// skips every later branch.
			switch (_rolling_state)
			{
				case (eROLLING_STATE.NONE):
					break;
				default:
					{
						Vector2 vector = Utils.GetAvoidPosFromTarget(_parent_pig.transform.localPosition, transform.localPosition);
						// Assigning a Vector2 to localPosition converts it to a Vector3 with z set
						// to 0.
						transform.localPosition = new Vector2(transform.localPosition.x + vector.x, transform.localPosition.y + vector.y);
						return;
					}
			}

			// Once the piglet is not rolling, a feeding parent never pushes it: this branch always
			// returns, and play starts at most at a 1 in 40 chance.
			if (_parent_pig._state == eSTATE.FEED)
			{
				if (_state != eSTATE.TURN)
					if (_feed_state == eFEED_STATE.GOTO_BOOBS && _feed_go_boobs_state == eFEED_GO_BOOBS_STATE.NONE && Random.Range(0, 40) == 5)
					{
						// The piglet plays only when it faces the parent. Either the angle to the
						// parent lies within 10 degrees of its facing angle, or the migration
						// derived from that angle matches its direction and side. For example, an
						// angle of 95 to the parent and a facing of 90 give DeltaAngle(95, 90) =
						// -5, which qualifies.
						float angle2 = Utils.GetAngle(transform.localPosition, _parent_pig.transform.localPosition);
						float standardAngle = Utils.GetStandardAngle(_direction, _side);
						Utils.sMigration migration = Utils.GetMigration(angle2);
						float num2 = Mathf.DeltaAngle(angle2, standardAngle);
						if ((num2 < 10f && num2 > -10f) || (migration.dir == _direction && migration.side == _side))
						{
							StartPlayful();
							// The heart feeling is set only when SetFeelingMilk returns false.
							if (!SetFeelingMilk())
							{
								SetFeelingHeart(2, 20);
							}
						}
					}
				return;
			}

			// A climbing piglet is never pushed here. It only acts when the parent sleeps and its
			// own _sleep_countdown is 0, and it falls asleep if its body point lies inside the
			// parent's flat collider.
			if (_climb)
			{
				if ((_parent_pig._state == eSTATE.SLEEP) && (_sleep_countdown == 0))
				{
					if (_state != eSTATE.TURN)
					{
						if (Utils.ColliderContains(_parent_pig._flat_collider.GetComponent<Collider2D>(), PartsWorldPos(ePARTS.BODY)))
						{
							Log("[CLIMB] to Sleep");
							_stay_state = eSTAY.NORMAL;
							StartSleep();
						}
					}
				}
				return;
			}

			// A piglet already holding a get-on or playful object is left where it is.
			if (_geton_obj || _playful_obj)
				return;

			if (_parent_pig._state == eSTATE.SLEEP)
			{
				// The piglet is pushed away when its sleep countdown has run out and no sleep is
				// reserved, or at a 1 in 20 chance whatever the countdown.
				if ((_sleep_countdown == 0 && _reserved_state != eSTATE.SLEEP) || Random.Range(0, 20) == 10)
				{
					DoAvoidParent();
				}
				else
				{
					// A single roll in 0..19 decides. A 10 starts a struggle. A roll of 0 to 9 may
					// start a climb if the parent lies within 30 degrees of the piglet's facing,
					// and 11 to 19 does nothing. In every case the piglet then moves out by 30 %
					// of the avoid offset, keeping z.
					if (_state == eSTATE.STAY && _stay_state != eSTAY.PLAYFUL_TURN && _sleep_countdown > 1)
					{
						int num3 = Random.Range(0, 20);
						if (num3 == 10)
						{
							DoStayStruggleStable(_parent_pig.transform);
						}
						else if ((num3 <= 10) && _state != eSTATE.TURN && _stay_state != eSTAY.PLAYFUL_TURN && ChkTargetDeltaAngle(_parent_pig.transform.localPosition, 30f, -30f))
						{
							StartPlayfulClimb();
						}
						Vector3 vector3 = Utils.GetAvoidPosFromTarget(_parent_pig.transform.localPosition, transform.localPosition) * 0.3f;
						transform.localPosition = new Vector3(transform.localPosition.x + vector3.x, transform.localPosition.y + vector3.y, transform.localPosition.z);
						return;
					}
					// A reserved sleep with a finished countdown starts only when the d.IsMaster
					// check returns true. Otherwise nothing happens, because the else branch is
					// not taken.
					if ((_sleep_countdown == 0 && _reserved_state == eSTATE.SLEEP) && _state != eSTATE.TURN)
					{
						if (d.IsMaster(this.DATA_ID, 12, 0))
						{
							_stay_state = eSTAY.NORMAL;
							StartSleep();
						}
					}
					else if (_feed_state == eFEED_STATE.NONE && _state != eSTATE.TURN)
					{
						// A piglet that is not feeding stops where it is. The force target is
						// dropped and the target is set to its own position, so StartStay does not
						// head anywhere.
						_force_target.Ignore();
						_target = transform.localPosition;
						StartStay(_face_dir);
					}
				}
			}
			else if (_parent_pig._state == eSTATE.STAY && _parent_pig._stay_state == eSTAY.SITTING)
			{
				// A sitting parent invites a climb when it lies within 30 degrees of the piglet's
				// facing. The piglet is pushed out by 30 % of the offset either way.
				if (_state != eSTATE.TURN && ChkTargetDeltaAngle(_parent_pig.transform.localPosition, 30f, -30f))
				{
					StartPlayfulClimb();
				}
				Vector3 vector4 = Utils.GetAvoidPosFromTarget(_parent_pig.transform.localPosition, transform.localPosition) * 0.3f;
				transform.localPosition = new Vector3(transform.localPosition.x + vector4.x, transform.localPosition.y + vector4.y, transform.localPosition.z);
			}
			else
			{
				// A piglet heading for a forced target that lies inside the parent's core may jump
				// on as play, and is then pushed out. This branch returns even when the target is
				// elsewhere, so a tracking piglet that is not turning or playful never reaches the
				// cases below.
				if (_sub_state == eSUB_STATE.TRACKING_FORCE && _state != eSTATE.TURN && (!Tag(eSTAY.TAG_PLAYFUL, _stay_state)))
				{
					if (Utils.ColliderContains(_parent_pig._core_collider.GetComponent<Collider2D>(), Utils.InverseToWorldPosition(_force_target.pos)))
					{
						if (IsMasterJump() && ChkTargetDeltaAngle(_parent_pig.transform.localPosition, 30f, -30f))
						{
							StartPlayful();
							if (!SetFeelingMilk())
							{
								SetFeelingHeart(2, 20);
							}
						}
						Vector3 vector5 = Utils.GetAvoidPosFromTarget(_parent_pig.transform.localPosition, transform.localPosition);
						transform.localPosition = new Vector3(transform.localPosition.x + vector5.x, transform.localPosition.y + vector5.y, transform.localPosition.z);
					}
					return;
				}
				// A moving or turning parent always pushes the piglet away.
				if ((_parent_pig._state == eSTATE.RUN) || (_parent_pig._state == eSTATE.WALK) || (_parent_pig._state == eSTATE.TURN))
				{
					DoAvoidParent();
					return;
				}
				if (_parent_pig._state == eSTATE.STAY)
				{
					if (!((_state == eSTATE.TURN) || Tag(eSTAY.TAG_PLAYFUL, _stay_state)))
					{
						// Against a staying parent, a non-playful piglet that is not turning
						// avoids at a 1 in 50 chance. Otherwise it stops, or, if already staying,
						// it may play when it faces the parent.
						int num2 = Random.Range(0, 50);
						if (num2 == 9)
						{
							DoAvoidParent();
							return;
						}
						// The piglet stops only when _to_face_dir holds MAX.
						if (((_state != eSTATE.STAY) && (_to_face_dir == PigAnimation.eFACE_DIR.MAX)))
						{
							_force_target.Ignore();
							_target = transform.localPosition;
							StartStay(_face_dir);
						}
						else if (_state == eSTATE.STAY)
						{
							float num = Utils.GetAngle(transform.localPosition, _parent_pig.transform.localPosition);
							Utils.sMigration migration = Utils.GetMigration(num);
							if (migration.dir == _direction && migration.side == _side)
							{
								int num4 = Random.Range(0, 5);
								// Roll in 0..4: a 0 always qualifies, and 1 or 2 also qualify when
								// d.born[0] is 1. That gives a 1 in 5 or a 3 in 5 chance.
								if (num4 == 0 || (d.born[0] == 1 && num4 < 3))
								{
									if (IsMasterJump())
									{
										StartPlayful();
										if (!SetFeelingMilk())
										{
											SetFeelingHeart(2, 20);
										}
									}
									Vector3 vector3 = Utils.GetAvoidPosFromTarget(_parent_pig.transform.localPosition, transform.localPosition);
									// Here the avoid offset is subtracted rather than added, so
									// the piglet moves by the opposite of the push used in the
									// other branches.
									transform.localPosition = new Vector3(transform.localPosition.x - vector3.x, transform.localPosition.y - vector3.y, transform.localPosition.z);
								}
							}
						}
					}
					return;
				}
				// This covers any other parent state. The piglet avoids at a 1 in 3 chance, and
				// otherwise stops if it is not feeding, not already staying, has no queued face
				// direction and _avoid_parent is clear.
				if (_state != eSTATE.TURN)
				{
					int num3 = Random.Range(0, 3);
					if (num3 == 1)
					{
						DoAvoidParent();
					}
					else
					{
						if ((_feed_state == eFEED_STATE.NONE && _state != eSTATE.STAY) && ((_to_face_dir == PigAnimation.eFACE_DIR.MAX) && !_avoid_parent))
						{
							_force_target.Ignore();
							_target = transform.localPosition;
							StartStay(_face_dir);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs only when the piglet is not climbing, its force target's purpose is FRIEND, and the
	/// parent is neither asleep nor feeding. Each matching contact may start play and always pushes
	/// the piglet away from that target.
	/// </summary>
	private void AvoidGenericTarget()
	{
		if (!_climb)
		{
			if ((_force_target.purpose == Utils.ePURPOSE.FRIEND) && ((_parent_pig._state != eSTATE.SLEEP) && (_parent_pig._state != eSTATE.FEED)))
			{
				for (int i = 0; i < _collision_gt_list.Count; i++)
				{
					GenericTarget tart = null;

					// Only the current _generic_target or a chick or duck is handled; other
					// entries in the list are passed over.
					if (_generic_target == (GenericTarget)_collision_gt_list[i])
						tart = _generic_target;
					else if (((GenericTarget)_collision_gt_list[i]).IsChickOrDuck())
						tart = (GenericTarget)_collision_gt_list[i];

					// A target whose no is 10 is skipped, as is every target while the piglet
					// feeds, sleeps or rolls.
					if ((tart != null) && (tart.no != 10) && (_state != eSTATE.FEED) && (_state != eSTATE.SLEEP) && (_state != eSTATE.ROLLING))
					{
						// Chicks, ducks and target number 69 share one guard. Play starts only
						// when the piglet is not turning and its stay state carries none of the
						// get-on, playful or grab tags.
						if (tart.IsChickOrDuck())
						{
							if (_state != eSTATE.TURN && (!Tag(eSTAY.TAG_GETON, _stay_state)) && (!Tag(eSTAY.TAG_PLAYFUL, _stay_state)) && (!Tag(eSTAY.TAG_GRAB, _stay_state)))
								StartPlayfulOther(tart.gameObject);
						}
						else if (tart.no == 69)
						{
							if (_state != eSTATE.TURN && (!Tag(eSTAY.TAG_GETON, _stay_state)) && (!Tag(eSTAY.TAG_PLAYFUL, _stay_state)) && (!Tag(eSTAY.TAG_GRAB, _stay_state)))
								StartPlayfulOther(tart.gameObject);
						}

						// The push applies whether or not play started, and repeats for every
						// handled target in the list.
						Vector2 vector = Utils.GetAvoidPosFromTarget(tart.transform.localPosition, transform.localPosition);
						transform.localPosition = new Vector2(transform.localPosition.x + vector.x, transform.localPosition.y + vector.y);
					}
				}
			}
		}
	}

	/// <summary>
	/// Dispatches on button type. SETTING buttons and the remaining types, which are treated as
	/// status buttons, need the matching component on the same object; without it the result is
	/// false.
	/// </summary>
	private bool CanGetonButton(Table t)
	{
		if (t._type == Table.eBUTTON.SETTING)
        {
            SettingButton setting_button = t.GetComponent<SettingButton>();
            if (setting_button != null)
            {
				return CanGetonSettingButton(setting_button);
            }
        }
		else if (t._type == Table.eBUTTON.MEAL)
		{
			return CanGetonTable(t);
		}
		else if (t._type == Table.eBUTTON.COLLECTION || t._type == Table.eBUTTON.NONE)
		{
			_log_b(t, "");
			return CanGetonPedestal(t);
		}
		else
        {
            StatusButton status_button = t.GetComponent<StatusButton>();
            if (status_button != null)
            {
				return CanGetonStatusButton(status_button);
            }
        }

		return false;
	}

	/// <summary>
	/// Only CONVEX buttons qualify. When the piglet faces up or down, the horizontal gap must be
	/// under 10, or under 30 for ALPACA. For example, a piglet at x=100 and a button at x=108 gives
	/// 8 &lt; 10, so the result is true, and an ALPACA button at x=125 gives 25 &lt; 30. When
	/// facing sideways, the vertical gap must be under 10 and the neighbour on the far side must be
	/// missing or CONCAVE.
	/// </summary>
	private bool CanGetonSettingButton(SettingButton b)
    {
		if (b._table_state == Table.eTABLE_STATE.CONVEX)
		{
			Vector2 button_pos = Utils.InverseToLocalPosition(b.transform.position);
			if (_direction == ExObject.eDIR.UPWARD || _direction == ExObject.eDIR.DIAGONAL_UPWARD || _direction == ExObject.eDIR.DOWNWARD || _direction == ExObject.eDIR.DOWNWARD_SIDE)
			{
				_log_b(b, "" + (button_pos.x - transform.localPosition.x));
				int offset = 10;
				if (b._setting_type == SettingButton.eSETTING_TYPE.ALPACA)
					offset = 30;

				if (offset > Mathf.Abs(button_pos.x - transform.localPosition.x))
				{
					return true;
				}
			}
			else
			{
				_log_b(b, "" + (button_pos.y - transform.localPosition.y));
				if (10f > Mathf.Abs(button_pos.y - transform.localPosition.y))
				{
					SettingButton setting_button = null;
					// Side LEFT asks for the RIGHT neighbour, and side RIGHT asks for the LEFT
					// neighbour only with direction HORIZONTAL. In any other case no neighbour is
					// fetched, so the null check below passes.
					if (_side == ExObject.eSIDE.LEFT)
					{
						setting_button = _setting.GetNextToButton(b, ExObject.eSIDE.RIGHT);
						_log_b(b, "[R] " + setting_button + " " + (setting_button != null ? setting_button._table_state.ToString() : "null"));
					}
					else if (_direction == ExObject.eDIR.HORIZONTAL && _side == ExObject.eSIDE.RIGHT)
					{
						setting_button = _setting.GetNextToButton(b, ExObject.eSIDE.LEFT);
						_log_b(b, "[L] " + setting_button + " " + (setting_button != null ? setting_button._table_state.ToString() : "null"));
					}
					if (setting_button == null || setting_button._table_state == Table.eTABLE_STATE.CONCAVE)
						return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Works like CanGetonSettingButton, with a fixed threshold of 10. When the piglet faces up or
	/// down and the gap is 10 or more, it can still get on if the neighbour it looks up is CONVEX.
	/// </summary>
	private bool CanGetonStatusButton(StatusButton b)
    {
		if (b._table_state == Table.eTABLE_STATE.CONVEX)
		{
			Vector2 button_pos = Utils.InverseToLocalPosition(b.transform.position);
			if (_direction == ExObject.eDIR.UPWARD || _direction == ExObject.eDIR.DIAGONAL_UPWARD || _direction == ExObject.eDIR.DOWNWARD || _direction == ExObject.eDIR.DOWNWARD_SIDE)
			{
				_log_b(b, "" + (button_pos.x - transform.localPosition.x));
				if (10f > Mathf.Abs(button_pos.x - transform.localPosition.x))
				{
					return true;
				}
				else
				{
					// A button to the right of the piglet asks for its LEFT neighbour, and a
					// button to the left asks for its RIGHT one. A missing or non-CONVEX neighbour
					// leads to false.
					if (button_pos.x > transform.localPosition.x)
					{
						StatusButton next_to_status_button_L = _sm.GetNextToButton(b, ExObject.eSIDE.LEFT);
						_log_b(b, "next to L=" + next_to_status_button_L + " --- state=" + ((next_to_status_button_L != null) ? next_to_status_button_L._table_state.ToString() : "nothing"));
						if (next_to_status_button_L != null)
						{
							if (next_to_status_button_L._table_state == Table.eTABLE_STATE.CONVEX)
								return true;
						}
					}
					else
					{
						StatusButton next_to_status_button_R = _sm.GetNextToButton(b, ExObject.eSIDE.RIGHT);
						_log_b(b, "next to R=" + next_to_status_button_R + " --- state=" + ((next_to_status_button_R != null) ? next_to_status_button_R._table_state.ToString() : "nothing"));
						if (next_to_status_button_R != null)
						{
							if (next_to_status_button_R._table_state == Table.eTABLE_STATE.CONVEX)
								return true;
						}
					}
				}
			}
			else
			{
				_log_b(b, "" + (button_pos.y - transform.localPosition.y));
				if (10f > Mathf.Abs(button_pos.y - transform.localPosition.y))
				{
					StatusButton status_button = null;
					if (_side == ExObject.eSIDE.LEFT)
					{
						status_button = _sm.GetNextToButton(b, ExObject.eSIDE.RIGHT);
						_log_b(b, "[R] " + status_button + " " + (status_button != null ? status_button._table_state.ToString() : "null"));
					}
					else if (_direction == ExObject.eDIR.HORIZONTAL && _side == ExObject.eSIDE.RIGHT)
					{
						status_button = _sm.GetNextToButton(b, ExObject.eSIDE.LEFT);
						_log_b(b, "[L] " + status_button + " " + (status_button != null ? status_button._table_state.ToString() : "null"));
					}
					if (status_button == null || status_button._table_state == Table.eTABLE_STATE.CONCAVE)
						return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// A NONE-type table counts only while the piglet is climbing a button and the table is a child
	/// of that same _climb_button. COLLECTION buttons skip the horizontal distance check when the
	/// piglet faces up or down.
	/// </summary>
	private bool CanGetonPedestal(Table b)
	{
		if (b._type == Table.eBUTTON.NONE && _climb_button == null)
            return false;

		// b.transform.parent is read without a null check, so this method expects every button it
		// receives to have a parent object.
		Table parent_table = b.transform.parent.gameObject.GetComponent<Table>();
        _log_4(parent_table + " " + (parent_table == null ? "null" : parent_table.gameObject.name));
		if (b._type == Table.eBUTTON.NONE)
        {
            if (parent_table == null || parent_table != _climb_button)
                return false;
        }

        if (b._table_state == Table.eTABLE_STATE.CONVEX)
		{
			Vector2 button_pos = Utils.InverseToLocalPosition(b.transform.position);
			if (_direction == ExObject.eDIR.UPWARD || _direction == ExObject.eDIR.DIAGONAL_UPWARD || _direction == ExObject.eDIR.DOWNWARD || _direction == ExObject.eDIR.DOWNWARD_SIDE)
			{
                _log_4(b.gameObject.name + " : " + (button_pos.x - transform.localPosition.x));
                if (b._type == Table.eBUTTON.COLLECTION || 10f > Mathf.Abs(button_pos.x - transform.localPosition.x))
                {
                    return true;
				}
			}
			else
			{
                _log_4(b.gameObject.name + " : " + (button_pos.y - transform.localPosition.y));
                if (10f > Mathf.Abs(button_pos.y - transform.localPosition.y))
                {
                    return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Meal tables use wider limits: a horizontal gap under 100 when the piglet faces up or down,
	/// and a vertical gap under 15 otherwise. Only CONVEX tables qualify.
	/// </summary>
	private bool CanGetonTable(Table b)
	{
		if (b._table_state == Table.eTABLE_STATE.CONVEX)
		{
			Vector2 button_pos = Utils.InverseToLocalPosition(b.transform.position);
			if (_direction == ExObject.eDIR.UPWARD || _direction == ExObject.eDIR.DIAGONAL_UPWARD || _direction == ExObject.eDIR.DOWNWARD || _direction == ExObject.eDIR.DOWNWARD_SIDE)
			{
                _log_4(b.gameObject.name + " : " + (button_pos.x - transform.localPosition.x));
                if (100f > Mathf.Abs(button_pos.x - transform.localPosition.x))
                {
                    return true;
				}
			}
			else
			{
                _log_4(b.gameObject.name + " : " + (button_pos.y - transform.localPosition.y));
                if (15f > Mathf.Abs(button_pos.y - transform.localPosition.y))
                {
                    return true;
				}
			}
		}
		return false;
	}

	private bool CanKeepGetOnButton(Table t)
	{
		// A button that rises (PRE_CONVEX) under a piglet standing on it carries the piglet up,
		// provided the piglet knows how to get on and is standing still on top of it.
		if (!IsMasterGeton())
			return false;
		// In the STAY state, only NORMAL and STRUGGLE pass; every other stay state refuses the
		// ride.
		if (_state == eSTATE.TURN || _state == eSTATE.ROLLING || _state == eSTATE.SLEEP)
			return false;
		if (_state == eSTATE.STAY && _stay_state != eSTAY.NORMAL && _stay_state != eSTAY.STRUGGLE)
			return false;
		if (t._box_collider == null)
			return false;
		// The test uses the piglet's world position, so its transform pivot must lie inside the
		// button's box collider.
		return t._box_collider.OverlapPoint(transform.position);
	}

	/// <summary>
	/// Routes to _setting or _sm by type, casting to the matching button class. MEAL, COLLECTION
	/// and NONE return null, which AdjustPosByButton treats like a missing neighbour.
	/// </summary>
	private Table GetNextToButton(Table b, ExObject.eSIDE side)
	{
		if (b._type == Table.eBUTTON.SETTING)
        {
			return _setting.GetNextToButton((SettingButton)b, side);
        }
        else if (b._type == Table.eBUTTON.CHARACTER || b._type == Table.eBUTTON.LEVEL || b._type == Table.eBUTTON.NODE)
        {
			return _sm.GetNextToButton((StatusButton)b, side);
		}
		return null;
	}

    /// <summary>
    /// Logs only for the piglet whose no equals _debug_button_log_no.
    /// </summary>
    private void _log_4(string str)
    {
        if (no == _debug_button_log_no)
            Log2(str);
    }

    /// <summary>
    /// Status buttons are labelled by their id, level and node; setting buttons are labelled by
    /// object name.
    /// </summary>
    private void _log_b(Table b, string msg)
    {
        if (b._type == Table.eBUTTON.SETTING)
            _log_4(b.gameObject.name + " : " + msg);
        else if (b._type == Table.eBUTTON.CHARACTER || b._type == Table.eBUTTON.LEVEL || b._type == Table.eBUTTON.NODE)
        {
            StatusButton status_button = (StatusButton)b;
            _log_4("(" + status_button._id + "," + status_button._lv + "," + status_button._node + ") : " + msg);
        }
        else
            _log_4(msg);
    }

    /// <summary>
    /// Only the button list matching _pm's open tab is examined. In any other tab no button contact
    /// is handled and the result is false.
    /// </summary>
    protected virtual bool AvoidButton()
	{
		if (_pm._tab == PigManager.eTAB.MODE_2)
			return AvoidButtonSpecific(_collision_status_list);
		if (_pm._tab == PigManager.eTAB.MODE_3)
			return AvoidButtonSpecific(_collision_meal_list);
		if (_pm._tab == PigManager.eTAB.MODE_4)
			return AvoidButtonSpecific(_collision_collection_list);
		if (_pm._tab == PigManager.eTAB.MODE_5)
			return AvoidButtonSpecific(_collision_setting_list);
		return false;
	}

	/// <summary>
	/// Returns true when a button contact changed the piglet's state or pushed it, and false
	/// otherwise. The early exits cover feeding, climbing the parent, entering a box, riding the
	/// climbed button, and standing on an active button.
	/// </summary>
	private bool AvoidButtonSpecific(ArrayList list)
	{
		bool flag = false;
		if (_state == eSTATE.FEED)
            return false;
        if (_climb)
        {
            _log_4("Now Climbing Parent");
            return false;
        }
        if (_enter_box != null)
        {
            _log_4("Now Entering box");
            return false;
        }
        if (_climb_button != null && _climb_button == _geton_obj)
        {
            _log_4("Now Climbing button: " + _climb_button);
            return false;
        }
        // Standing on a button that is still running and not CONCAVE blocks all handling. Once
        // that button stops or sinks, _climb_button is cleared and the scan goes ahead.
        if (_climb_button != null && !Tag(eSTAY.TAG_GRAB, _stay_state) && !Tag(eSTAY.TAG_LOOKIN, _stay_state))
        {
            _log_4("Now Standing on button: " + _climb_button);
            if (!_climb_button.running || _climb_button._table_state == Table.eTABLE_STATE.CONCAVE)
                _climb_button = null;
            else
                return false;
        }
		for (int i = 0; i < list.Count; i++)
		{
			Table tart = (Table)list[i];
			// A null entry ends the whole scan with false instead of skipping that entry.
			if(tart == null)
				return false;
			if (!tart.running || tart._table_state == Table.eTABLE_STATE.CONCAVE)
				continue;
			if (IsPlaymate(tart))
				continue;
			// When the piglet's x lies more than 30 beyond either screen edge, buttons are passed
			// over.
			if ((AreaLimit._screen_left - 30f > transform.localPosition.x) || (transform.localPosition.x > AreaLimit._screen_right + 30f))
			{
				_log_4("Screen over");
				continue;
			}
			bool flag2 = false;
			// flag2 stays false on both paths, so a piglet busy with a non-button object, even
			// with the parent in a grab, get-on or look-in tag, still receives the push below.
			if ((_playful_obj && !_playful_obj.IsButton()) || (_geton_obj && !_geton_obj.IsButton()))
			{
				_log_4("Playful or Geton, but not button : " + _playful_obj + " " + _geton_obj);
				if (_playful_obj == _parent_pig && !Tag(eSTAY.TAG_GRAB, _stay_state) && !Tag(eSTAY.TAG_GETON, _stay_state) && !Tag(eSTAY.TAG_LOOKIN, _stay_state))
				{
					_log_4("↑ playful_pig is PARENT but stay_state is =" + _stay_state);
				}
				else
				{
					flag2 = false;
				}
			}
			else if (IsMasterGrab() || IsMasterGeton())
			{
				// A rising button can carry the piglet. A piglet playing with a button drops that
				// play and rides; otherwise an idle piglet rides if CanKeepGetOnButton approves.
				// If neither applies, control falls through to the push.
				if (tart._table_state == Table.eTABLE_STATE.PRE_CONVEX)
				{
					if (_playful_obj && _playful_obj.IsButton())
					{
						InitPlayfulObj();
						_climb_button = tart;
						StartStay(_face_dir);
						return true;
					}
					if ((!_geton_obj && CanKeepGetOnButton(tart)))
					{
						_climb_button = tart;
						StartStay(_face_dir);
						return true;
					}
				}
				else
				{
					// A piglet playing with a button passes over other buttons that are not
					// rising.
					if (_playful_obj && _playful_obj.IsButton())
					{
						_log_4("table state is not PRE_CONVEXT and PLAYFUL_obj is not null [END]");
						continue;
					}
					// The button must lie within 40 degrees of the piglet's facing and pass
					// CanGetonButton. If the nose is inside the box, a roll in 0..4 picks: 1 gets
					// on, or nudges without the skill; 2 grabs if able. Any other roll looks in
					// when CanLookinPos returns a non-zero point and grab is mastered, otherwise
					// grabs if get-on is mastered, otherwise nudges.
					if (ChkTargetDeltaAngle(Utils.InverseToLocalPosition(tart.transform.position), 40f, -40f) && CanGetonButton(tart))
					{
						if (tart._box_collider.OverlapPoint(PartsWorldPos(ePARTS.NOSE)))
						{
							int num2 = Random.Range(0, 5);
							if (num2 == 1)
							{
								if (IsMasterGeton())
								{
									StartGetOn(tart);
									_climb_button = tart;
								}
								else
								{
									AdjustPosByButton(tart);
									return false;
								}
							}
							else if (num2 == 2 && IsMasterGrab())
							{
								StartGrabButton(tart);
								_climb_button = tart;
							}
							else
							{
								Vector2 v3 = tart.CanLookinPos(_direction, _side, new Vector2(transform.localPosition.x, transform.localPosition.y));
								if (v3 != Vector2.zero && IsMasterGrab())
								{
									StartLookin(tart);
									_climb_button = tart;
									_target = v3;
								}
								else if (IsMasterGeton())
								{
									StartGrabButton(tart);
									_climb_button = tart;
								}
								else
								{
									AdjustPosByButton(tart);
									return false;
								}
							}
							return true;
						}
						// The nose is not inside yet, so flag2 skips the push and the piglet keeps
						// approaching.
						flag2 = true;
					}
				}
			}
			else if (tart._table_state == Table.eTABLE_STATE.PRE_CONVEX)
			{
				// Without grab or get-on skills, meeting a rising button ends the scan with false.
				return false;
			}
			if (flag2)
				continue;
			// A moving piglet re-plans its route. If ChkEnableMigration finds no open way, the
			// piglet stays. If a different way is open, it turns toward it when IsMasterTurn
			// allows.
			if (IsMove())
			{
				_log_b(tart, "" + _state);
				// The ITEM layer bit is set for the migration check and cleared again at 651.
				_other_layerMask |= 1 << LayerMask.NameToLayer("ITEM");
				if (!ChkEnableMigration(_direction, _side, TargetWorldDistance(0.1f)))
				{
					if (_state != eSTATE.STAY)
					{
						StartStay(_face_dir);
						_log_4("Collision, non route >> STAY");
					}
				}
				else if (_enable_migration.dir != _direction || _enable_migration.side != _side)
				{
					if (_state != eSTATE.TURN)
					{
						Utils.sMigration nextToTarget = Utils.GetNextToTarget(_direction, _side, _enable_migration);
						if (IsMasterTurn(nextToTarget.dir))
						{
							_log_4("Collision, chk route >> TURN : " + nextToTarget.dir + " " + nextToTarget.side);
							StartTurn(nextToTarget);
						}
					}
				}
				_other_layerMask &= ~(1 << LayerMask.NameToLayer("ITEM"));
			}
			// Each button that gets here nudges the piglet, and a moving piglet is retargeted 5
			// units ahead along its facing angle. Several overlapping buttons can therefore each
			// nudge it in one call.
			AdjustPosByButton(tart);
			if (IsMove())
			{
				_target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 5f, Utils.GetStandardAngle(_direction, _side));
			}
			flag = true;
		}
		return flag;
	}

	/// <summary>
	/// Moves the piglet 1 unit vertically away from the button. It also moves 2 units horizontally
	/// away when the neighbour on the piglet's side is missing or CONCAVE. For example, a button at
	/// x=50 and a piglet at x=40 checks the LEFT neighbour; if there is none, x becomes 38.
	/// </summary>
	void AdjustPosByButton(Table b)
	{
		float num = 0f;
		if (b.LocalPosition().x > transform.localPosition.x)
		{
			Table nextToButton = GetNextToButton(b, ExObject.eSIDE.LEFT);
			if (nextToButton == null || nextToButton._table_state == Table.eTABLE_STATE.CONCAVE)
			{
				_log_4("[L] is nothing or CONCAVE");
				num = -2f;
			}
		}
		else
		{
			Table nextToButton = GetNextToButton(b, ExObject.eSIDE.RIGHT);
			if (nextToButton == null || nextToButton._table_state == Table.eTABLE_STATE.CONCAVE)
			{
				_log_b(b, "[R] is nothing or CONCAVE");
				num = 2f;
			}
		}
		// On a rising button, non-CHARACTER types always move the piglet down by 1; only CHARACTER
		// buttons follow the relative height.
		if (b._table_state == Table.eTABLE_STATE.PRE_CONVEX)
		{
			if (b.LocalPosition().y > transform.localPosition.y || b._type != Table.eBUTTON.CHARACTER)
			{
				transform.localPosition = new Vector2(transform.localPosition.x + num, transform.localPosition.y - 1f);
				_log_b(b, "PRE_CONVEX down to");
			}
			else
			{
				transform.localPosition = new Vector2(transform.localPosition.x + num, transform.localPosition.y + 1f);
				_log_b(b, "PRE_CONVEX up to");
			}
		}
		else
		{
			if (b.LocalPosition().y > transform.localPosition.y)
			{
				_log_b(b, "not PRE_CONVEX down to");
				transform.localPosition = new Vector2(transform.localPosition.x + num, transform.localPosition.y - 1f);
			}
			else
			{
				transform.localPosition = new Vector2(transform.localPosition.x + num, transform.localPosition.y + 1f);
				_log_b(b, "not PRE_CONVEX up to");
			}
		}
	}

	/// <summary>
	/// Each friend contact is handled only when the piglet is not climbing, feeding or sleeping. A
	/// moving piglet re-plans at a 1 in 5 chance: it is pushed if no way is open, or it turns
	/// toward an open way without an IsMasterTurn check. It then returns, leaving later friends
	/// unhandled. Otherwise it is pushed by the full offset from each friend.
	/// </summary>
	protected virtual void AvoidFriends()
	{
		if (!_climb)
		{
			for (int i = 0; i < _collision_friends_list.Count; i++)
			{
				GenericTarget gt = (GenericTarget)_collision_friends_list[i];
				if (_state != eSTATE.FEED && _state != eSTATE.SLEEP)
				{
					if (IsMove() && Random.Range(0, 5) == 1)
					{
						if (!ChkEnableMigration(_direction, _side, TargetWorldDistance(0.1f)))
						{
							Vector2 vector = Utils.GetAvoidPosFromTarget(gt.transform.localPosition, transform.localPosition) * 1f;
							transform.localPosition = new Vector2(transform.localPosition.x + vector.x, transform.localPosition.y + vector.y);
						}
						else if (_enable_migration.dir != _direction || _enable_migration.side != _side)
						{
							Utils.sMigration nextToTarget = Utils.GetNextToTarget(_direction, _side, _enable_migration);
							StartTurn(nextToTarget);
						}
						return;
					}
					Vector2 vector2 = Utils.GetAvoidPosFromTarget(gt.transform.localPosition, transform.localPosition) * 1f;
					transform.localPosition = new Vector2(transform.localPosition.x + vector2.x, transform.localPosition.y + vector2.y);
				}
			}
		}
	}

	/// <summary>
	/// The trigger messages of the piglet's collider (relayed by PigCollider) keep the contact
	/// state that the Avoid methods read each frame: the sow's colliders, the siblings in
	/// _collider_list, and the lists of targets, friends, buttons, boxes, holes and the food.
	/// Stay re-asserts the contacts, so contacts that began while the piglet was not running count
	/// as well.
	/// </summary>
	public override void OnPigTriggerEnter2D(Collider2D other)
	{
		AddCollision(other);
	}

	public override void OnPigTriggerStay2D(Collider2D other)
	{
		if (running)
			AddCollision(other);
	}

	public override void OnPigTriggerExit2D(Collider2D other)
	{
		// Exits remove the contact whether or not the piglet is running.
		RemoveCollision(other);
	}

	/// <summary>
	/// The tests run in a fixed order and the first match returns: parent colliders, FOOD, TARGET,
	/// chick or duck or FRIEND, ITEM, and finally sibling piglets.
	/// </summary>
	private void AddCollision(Collider2D other)
	{
		int layer = other.gameObject.layer;
		if (_parent_pig != null && IsParentCollider(other))
		{
			// Parent colliders are matched by identity. A collider under the parent that matches
			// none of them and whose name does not start with obstacle is ignored.
			if (other.gameObject == _parent_pig._collider)
				_parent_collision = true;
			else if (other == _parent_pig._core_collider)
				_core_collision = true;
			else if (other == _parent_pig._flat_collider)
				_flat_collision = true;
			else if (other.gameObject == _parent_pig._L_collider)
			{
				// The L and R colliders also register this piglet in the parent's LEFT and RIGHT
				// collider lists, which RemoveCollision and ClearCollision undo.
				_from_front = true;
				_parent_pig.AddColliderList(ExObject.eSIDE.LEFT, this);
			}
			else if (other.gameObject == _parent_pig._R_collider)
			{
				_from_back = true;
				_parent_pig.AddColliderList(ExObject.eSIDE.RIGHT, this);
			}
			else if (other.gameObject.name.StartsWith("obstacle"))
				_collider_obstacle = other;
			return;
		}
		if (layer == LayerMask.NameToLayer("FOOD"))
		{
			Food food = other.gameObject.GetComponent<Food>();
			// Only the latest food contact is kept, so entering a second food replaces the first.
			if (food != null)
				_collision_food = food;
			return;
		}
		if (layer == LayerMask.NameToLayer("TARGET"))
		{
			GenericTarget gt = other.gameObject.GetComponent<GenericTarget>();
			// The Contains check keeps duplicates out, so repeated Stay messages do not grow the
			// list. The count mirrors the list size.
			if (gt != null && !_collision_gt_list.Contains(gt))
				_collision_gt_list.Add(gt);
			_collision_gt_count = _collision_gt_list.Count;
			return;
		}
		if (Chick.IsColliderChickOrDuck(other) || layer == LayerMask.NameToLayer("FRIEND"))
		{
			// The GenericTarget component is read from the collider's parent object, not from the
			// collider itself.
			GenericTarget friend = other.transform.parent.gameObject.GetComponent<GenericTarget>();
			if (friend == null)
				return;
			// Chicks and ducks can be played with when they call; the other friends are avoided.
			ArrayList list = friend.IsChickOrDuck() ? _collision_gt_list : _collision_friends_list;
			if (!list.Contains(friend))
				list.Add(friend);
			_collision_gt_count = _collision_gt_list.Count;
			_collision_friend_count = _collision_friends_list.Count;
			return;
		}
		if (layer == LayerMask.NameToLayer("ITEM"))
		{
			Hole hole = other.gameObject.GetComponent<Hole>();
			if (hole != null)
			{
				if (!_collision_hole_list.Contains(hole))
					_collision_hole_list.Add(hole);
				return;
			}
			PresentBox box = other.gameObject.GetComponent<PresentBox>();
			if (box != null)
			{
				if (!_collision_box_list.Contains(box))
					_collision_box_list.Add(box);
				return;
			}
			Table table = other.gameObject.GetComponent<Table>();
			if (table != null)
			{
				ArrayList list = GetButtonCollisionList(table);
				if (!list.Contains(table))
					list.Add(table);
			}
			return;
		}
		// Siblings are recognised only through their main _collider. _collider_list is indexed by
		// the sibling's no, and the flag stops _collider_count from counting the same sibling
		// twice.
		LittlePig pig = other.transform.parent != null ? other.transform.parent.gameObject.GetComponent<LittlePig>() : null;
		if (pig != null && pig != this && other.gameObject == pig._collider)
		{
			if (!_collider_list[pig.no])
			{
				_collider_list[pig.no] = true;
				_collider_count++;
			}
		}
	}

	private void RemoveCollision(Collider2D other)
	{
		int layer = other.gameObject.layer;
		// Mirrors AddCollision in the same order. Removing an item that an ArrayList does not hold
		// has no effect, so exits of colliders that were never tracked change nothing.
		if (_parent_pig != null && IsParentCollider(other))
		{
			if (other.gameObject == _parent_pig._collider)
				_parent_collision = false;
			else if (other == _parent_pig._core_collider)
				_core_collision = false;
			else if (other == _parent_pig._flat_collider)
				_flat_collision = false;
			else if (other.gameObject == _parent_pig._L_collider)
			{
				_from_front = false;
				_parent_pig.RemoveColliderList(ExObject.eSIDE.LEFT, this);
			}
			else if (other.gameObject == _parent_pig._R_collider)
			{
				_from_back = false;
				_parent_pig.RemoveColliderList(ExObject.eSIDE.RIGHT, this);
			}
			else if (_collider_obstacle == other)
				_collider_obstacle = null;
			return;
		}
		if (layer == LayerMask.NameToLayer("FOOD"))
		{
			if (_collision_food != null && _collision_food.gameObject == other.gameObject)
				_collision_food = null;
			return;
		}
		if (layer == LayerMask.NameToLayer("TARGET"))
		{
			_collision_gt_list.Remove(other.gameObject.GetComponent<GenericTarget>());
			_collision_gt_count = _collision_gt_list.Count;
			return;
		}
		if (Chick.IsColliderChickOrDuck(other) || layer == LayerMask.NameToLayer("FRIEND"))
		{
			GenericTarget friend = other.transform.parent.gameObject.GetComponent<GenericTarget>();
			// The friend is removed from both lists, because AddCollision put it into one or the
			// other depending on IsChickOrDuck.
			_collision_gt_list.Remove(friend);
			_collision_friends_list.Remove(friend);
			_collision_gt_count = _collision_gt_list.Count;
			_collision_friend_count = _collision_friends_list.Count;
			return;
		}
		if (layer == LayerMask.NameToLayer("ITEM"))
		{
			// Any missing component gives null, and removing it from these lists has no effect.
			_collision_hole_list.Remove(other.gameObject.GetComponent<Hole>());
			_collision_box_list.Remove(other.gameObject.GetComponent<PresentBox>());
			Table table = other.gameObject.GetComponent<Table>();
			if (table != null)
				GetButtonCollisionList(table).Remove(table);
			return;
		}
		LittlePig pig = other.transform.parent != null ? other.transform.parent.gameObject.GetComponent<LittlePig>() : null;
		if (pig != null && pig != this && other.gameObject == pig._collider)
		{
			// Checking the flag first keeps _collider_count from dropping below the number of set
			// flags.
			if (_collider_list[pig.no])
			{
				_collider_list[pig.no] = false;
				_collider_count--;
			}
		}
	}

	private bool IsParentCollider(Collider2D other)
	{
		// The sow's body, core, flat and side colliders, and the obstacles under the core.
		Transform t = other.transform;
		// The walk starts at the collider's own transform, so a collider on the parent object
		// itself counts as well as children at any depth.
		while (t != null)
		{
			if (t == _parent_pig.transform)
				return true;
			t = t.parent;
		}
		return false;
	}

	private ArrayList GetButtonCollisionList(Table t)
	{
		// The same grouping as CanGetonButton: AvoidButton reads the list of the open tab.
		if (t._type == Table.eBUTTON.SETTING)
			return _collision_setting_list;
		if (t._type == Table.eBUTTON.MEAL)
			return _collision_meal_list;
		if (t._type == Table.eBUTTON.COLLECTION || t._type == Table.eBUTTON.NONE)
			return _collision_collection_list;
		// Every other type falls to the status list, matching the StatusButton fallback in
		// CanGetonButton.
		return _collision_status_list;
	}

	/// <summary>
	/// Forgets every contact, for a piglet that leaves through a hole.
	/// </summary>
	private void ClearCollision()
	{
		// The removal is issued for both sides whether or not this piglet was registered on them.
		if (_parent_pig != null)
		{
			_parent_pig.RemoveColliderList(ExObject.eSIDE.LEFT, this);
			_parent_pig.RemoveColliderList(ExObject.eSIDE.RIGHT, this);
		}
		_parent_collision = false;
		_core_collision = false;
		_flat_collision = false;
		_from_front = false;
		_from_back = false;
		_collider_obstacle = null;
		_collision_food = null;
		_collision_gt_list.Clear();
		_collision_friends_list.Clear();
		_collision_hole_list.Clear();
		_collision_status_list.Clear();
		_collision_setting_list.Clear();
		_collision_box_list.Clear();
		_collision_meal_list.Clear();
		_collision_collection_list.Clear();
		_collision_gt_count = 0;
		_collision_friend_count = 0;
		// Every sibling flag is cleared, so the count restarts at zero together with the array.
		for (int i = 0; i < _collider_list.Length; i++)
			_collider_list[i] = false;
		_collider_count = 0;
	}
}
