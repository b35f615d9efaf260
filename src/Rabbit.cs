/*
 * Defines a rabbit character, a Penguin subclass, that drives its own movement, collisions,
 * feeding and sprite animation each physics step. Init locates the sibling Rabbit_N objects to
 * find this rabbit's index and its leader. SetSpriteStudio and InitGeneralTarget then use that
 * index: it becomes the slot number `no`, set as 30 plus the index. Admission later subtracts 30
 * from `no` to place the rabbit, and FixedUpdate uses `no` to look up its depth. Every animation
 * setter builds a clip name from the colour picked in Admission and the current direction, then
 * plays a fixed frame range inside that clip.
 */
using UnityEngine;

public class Rabbit : Penguin {
	public enum eCOLOR {
	    NONE = 0
	,   GRAY
	,   YELLOW
		,	MAX
	};

	public const int RABBIT_MAX = 4;
	/// <summary>
	/// Chosen in Admission. Its integer value forms part of every clip name, so GRAY gives clips
	/// named "run_1_…".
	/// </summary>
	Rabbit.eCOLOR _color;

	/// <summary>
	/// Fills _chicks with the Rabbit_1 to Rabbit_4 components up to and including this rabbit, then
	/// stops. It returns this rabbit's zero-based index. If no match is found, the index falls back
	/// to 0.
	/// </summary>
	protected override int Init()
    {
        _chicks = new Chick[RABBIT_MAX];

		GameObject obj = GameObject.Find("Character/Camera/View/Rabbit_1");
		// Rabbit_1 has no leader. Every other rabbit follows the component on Rabbit_1, when that
		// object exists.
		if (this.gameObject.name != "Rabbit_1" && obj != null) {
			_leader = obj.GetComponent<Chick>();
		}

		int chick_no = 0;
		for (int i = 0; i < RABBIT_MAX; i++) {
			obj = GameObject.Find("Character/Camera/View/Rabbit_" + (i + 1));
			if (obj != null) {
				_chicks[i] = obj.GetComponent<Chick>();
				if (obj.name == this.gameObject.name) {
					chick_no = i;
					break;
				}
			}
		}
		_collider = this.transform.Find("collider").gameObject.GetComponent<CircleCollider2D>();
		// The radius is kept so that Admission can restore the collider to its scene size each
		// time the rabbit enters.
		_default_collider_radius = _collider.radius;
		return chick_no;
	}

	protected override void SetSpriteStudio(int chick_no)
    {
        SetDataID(5, 2, 1, 3, -1, 5, 7);
        SLEEP_LV = 5;
        FOOD_LV = 7;
        _body = Utils.GetChildSpriteStudioRoot(this.gameObject, "body/rabbit");
        _legs = Utils.GetChildSpriteStudioRoot(this.gameObject, "legs/rabbit");
        _shadow = Utils.GetChildSpriteStudioRoot(this.gameObject, "rabbit_shadow");

        _feelings = this.transform.GetComponent<Feelings>();
        _feelings.Init(this.transform.Find("body/rabbit/body/shoulder/face").gameObject, null);
        _need_avoid_behavior = true;
		HOLE_SIZE = 0.35f;

        // Pushes the shadow to z 1000 while keeping its x and y.
        _shadow.transform.localPosition = new Vector3(_shadow.transform.localPosition.x, _shadow.transform.localPosition.y, 1000f);
        _cb_shadow = _shadow.DataGetColorBlendOverwrite();
        ChangeTab(PigManager.eTAB.MODE_1);
        CreateFaceTable(Chick.eFACE_TABLE.STAY);
        CreateFaceTable(Chick.eFACE_TABLE.WALK);
        HideSetForce(true);
        _gSON_TYPE = Data.eSON.RABBIT;
        _expect_food = Data.eFOOD_TYPE.NONE;
        // An expected food is set only when this character's stomach entry is zero. Otherwise it
        // stays NONE, which the crowding check in FixedUpdate treats as not waiting for food.
        if (d.stomach[(int)_gSON_TYPE] == 0) {
            _expect_food = ExpectFood();
        }
        PartsInActive();
    }

    /// <summary>
    /// Hides the four feet under the body root and the face and tail under the legs root.
    /// </summary>
    protected override void PartsInActive()
    {
        _body.transform.Find("body/shoulder/forefoot_L").gameObject.SetActive(false);
        _body.transform.Find("body/shoulder/forefoot_R").gameObject.SetActive(false);
        _body.transform.Find("body/hip/backfoot_L").gameObject.SetActive(false);
        _body.transform.Find("body/hip/backfoot_R").gameObject.SetActive(false);
        _legs.transform.Find("body/shoulder/face").gameObject.SetActive(false);
        _legs.transform.Find("body/hip/tail").gameObject.SetActive(false);
    }

    protected override void InitGeneralTarget(int chick_no)
    {
        // For example, index 2 gives 32. Admission reverses this to get the index back, and
        // FixedUpdate uses the value to index _zoder._z_pos.
        no = 30+chick_no;
    }

    void FixedUpdate() {
        // Runs the first time the flag is false: it sets the flag, forces part visibility on the
        // body and legs, then deactivates the whole object until Admission turns it back on.
        if (!_hide_set_force) {
            _hide_set_force = true;
            _body.HideSetForce(_body.IDGetParts("forefoot_L"), true, false);
            _body.HideSetForce(_body.IDGetParts("forefoot_R"), true, false);
            _body.HideSetForce(_body.IDGetParts("backfoot_L"), true, false);
            _body.HideSetForce(_body.IDGetParts("backfoot_R"), true, false);
            _legs.HideSetForce(_legs.IDGetParts("body"), true, true);
            _body.HideSetForce(_body.IDGetParts("forefoot_L"), false, true);
            _body.HideSetForce(_body.IDGetParts("forefoot_R"), false, true);
            _body.HideSetForce(_body.IDGetParts("backfoot_L"), false, true);
            _body.HideSetForce(_body.IDGetParts("backfoot_R"), false, true);

            this.gameObject.SetActive(false);
        }
        else {
            // While running, the step order is: the state handler, then position, then depth, then
            // the crowding and bump reactions, then the sleep check, then the stomach update.
            if (running) {
                if (_state == eSTATE.STAY) {
                    OnStay();
                }
                else if (_state == eSTATE.WALK) {
                    OnWalk();
                }
                else if (_state == eSTATE.TURN) {
                    OnTurn();
                }
                else if (_state == eSTATE.SLEEP) {
                    OnSleep();
                }
                else if (_state == eSTATE.EATING) {
                    OnEating();
                }

                SetXYPosition();
                // Keeps the current x and y and takes the depth from this rabbit's slot in the
                // shared z table.
                this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, _zoder._z_pos[no]);

                // Crowding is handled only while walking or staying, and only when the IsMaster
                // check on DATA_ID and WALK_FR passes.
                if (d.IsMaster(DATA_ID, WALK_FR, 0) && _state != eSTATE.TURN && _state != eSTATE.EATING && _state != eSTATE.SLEEP) {
                    bool stayed = false;
                    if (_pm._event != PigManager.eEVENT.STATUS) {
                        if (_state != eSTATE.STAY) {
                            // A walking rabbit stops to stay when it touches more than one
                            // collider or more than one friend of another type. It does this only
                            // when no food is in its NORMAL state or when it expects none.
                            if (_collider_list.Count > 1 || _other_type_collider_friends_count > 1) {
                                if (_food._food_state != Food.eFOOD_STATE.NORMAL || _expect_food == Data.eFOOD_TYPE.NONE) {
                                    StartStay();
                                    stayed = true;
                                }
                            }
                        }
                    }
                    // Plays the quick walk only when the body has no animation playing, so an
                    // animation already under way is not cut short.
                    if (!stayed && (_parent_collision || (_state != eSTATE.SLEEP && _collider_list.Count > 0))) {
                        if (!_body.AnimationCheckPlay()) {
                            SetWalkQuicklyAnimation();
                        }
                    }
                }
                ChkSleep();

                OperStomach();
            }
        }
    }

    protected override void CollisionParentPig() {
        // The rabbit steers around the parent while the parent sleeps, or while it feeds in any
        // phase other than START or FINISH. The rabbit moves toward a point 20 units away at the
        // avoid angle, at up to 60 units per second.
        if (_parent_pig._state == eSTATE.SLEEP ||
            (_parent_pig._state == eSTATE.FEED && _parent_pig._feed_state != ParentPig.eFEED.START && _parent_pig._feed_state != ParentPig.eFEED.FINISH)) {

            int avoid_angle = Utils.GetParentSleepAvoidAngle(_parent_pig, this.transform.position);
            Vector2 pig_new_pos = Utils.GetPosFromDistanceAndAngle(this.transform.localPosition, 20, avoid_angle);
            this.transform.localPosition = Vector2.MoveTowards(this.transform.localPosition, pig_new_pos, 60 * Time.deltaTime);
        }
        else {
            // Otherwise the rabbit is pushed back one unit per step, directly away from the
            // parent's centre.
            Vector2 dir = _parent_pig.gameObject.transform.localPosition - this.transform.localPosition;
            this.transform.localPosition = new Vector3(this.transform.localPosition.x - dir.normalized.x * 1, this.transform.localPosition.y - dir.normalized.y * 1, this.transform.localPosition.z);
        }
    }

    protected override void CollisionLittlePig() {
        // Applies a one-unit push away from each listed collider that ChkNotCollision does not
        // exclude. Several overlaps therefore add up within a single step.
        for (int i = 0; i < _collider_list.Count; ++i) {
            Pig pig = (Pig)_collider_list[i];
            if (ChkNotCollision(pig, _collider_list)) {
                continue;
            }

            Vector2 dir = pig.transform.localPosition - this.transform.localPosition;
            this.transform.localPosition = new Vector3(this.transform.localPosition.x - dir.normalized.x * 1, this.transform.localPosition.y - dir.normalized.y * 1, this.transform.localPosition.z);
        }
    }

    protected override float GetSpeed()
    {
        // The float overload of Random.Range includes both ends, so each call gives a speed from 1
        // up to 1.5.
        return Random.Range(1f, 1.5f);
    }

    public override void Admission(Hole hole, bool quickly)
    {
        this.gameObject.SetActive(true);
        HideSetForce(false);

		_hole = hole;
		InitDir();
		// Restores the scene-size radius read in Init.
		_collider.radius = _default_collider_radius;
		SetSleepAnimation();
		Utils.TurnTo(_side, this.transform);

		// random color.
		_color = Rabbit.eCOLOR.YELLOW;
		if (d.IsMaster(DATA_ID, 4, 0)) {
			// The integer overload of Random.Range excludes its upper end. Here that is Range(1,
			// 3), which gives 1 or 2, so the colour is GRAY or YELLOW and never NONE.
			_color = (eCOLOR)(Random.Range((int)Rabbit.eCOLOR.NONE + 1, (int)Rabbit.eCOLOR.YELLOW + 1));
		}

		Vector3 pos;
		if (_pm._tab == PigManager.eTAB.MODE_2) {
			pos = GetPlayPos(true);
			_hole._force_visible = true;
			_play_area.SetFriendPosZForHole(PlayPosIndex(), false);
		}
		else {
			_hole._force_visible = false;
			// Recovers the index from `no`. Starting from the corner, x shifts by 15 times (index
			// minus 1). For example, index 0 moves 15 left, index 1 stays put, and index 3 moves
			// 30 right.
			int chick_no = no - 30;
			pos = _play_area.GetPlayAreaCorner(this.transform.localPosition);
			pos.x -= 15 - 15*(float)chick_no;
			// A y that falls below 30 above the bottom limit is reset to between 30 and 49 above
			// that limit, because the integer Random.Range excludes 50.
			if (pos.y < _area_limit_r_btm.transform.localPosition.y + 30) {
				pos.y = _area_limit_r_btm.transform.localPosition.y + Random.Range(30, 50);
			}
		}

        // A quick entry places the rabbit at once. Otherwise the rabbit starts at z 3000 with its
        // shadow hidden, and the hole runs the entry.
        if (quickly) {
            this.transform.localPosition = pos;
            FixAdmission();
        } else {
            this.transform.localPosition = new Vector3(pos.x, pos.y, 3000f);
            _shadow.HideSetForce(0, true, true);
            hole.Admission(this);
            SetSleepAnimation();
        }
    }

    protected override bool IsFamily(Chick other)
    {
        // Only other rabbits count as family.
        if (other.IsRabbit()) {
            return true;
        }
        return false;
    }

    protected override void _eatingFood() {
        _food.Eating(null, 100);
    }

    protected override int OperStomachLimit() {
        // The limit grows with the born count for this character type. For example, a count of 3
        // gives 120.
        return 40 * d.born[(int)_gSON_TYPE];
    }

    protected override Data.eFOOD_TYPE ExpectFood() {
        return Data.eFOOD_TYPE.BAIT;
    }

    protected override void SetWalkAnimation()
    {
        // The body and legs play at the move speed, while the shadow always plays at speed 1.
        SetBodyWalkAnimation(_body, 1.0f*_move_speed);
        SetShadowWalkAnimation(1.0f);
        if (_legs != null) {
            SetBodyWalkAnimation(_legs, 1.0f * _move_speed);
        }
    }

    protected override void SetTurnAnimation(eDIR prev, eFACE face)
    {
        // Turning plays at 0.8 times the move speed on the body, the shadow and the legs.
        SetBodyTurnAnimation(_body, prev, face, 0.8f*_move_speed);
        SetShadowTurnAnimation(prev, face, 0.8f * _move_speed);
        if (_legs != null) {
            SetBodyTurnAnimation(_legs, prev, face, 0.8f * _move_speed);
        }
    }

    protected override void SetEatingAnimation()
    {
        SetBodyEatingAnimation(_body, 2);
        SetShadowStayAnimation(2);
        if (_legs != null) {
            SetBodyEatingAnimation(_legs, 2);
        }
    }

    protected override void SetBodyStayAnimation(Script_SpriteStudio_Root sprite, float speed)
    {
        // Each clip holds frame blocks seven frames apart. Stay uses frames 7×face to 7×face+5.
        // For example, face 1 with a GRAY rabbit facing direction 0 plays frames 7 to 12 of
        // "run_1_1".
        int anime_no = Utils.AnimationNo(sprite, "run_"+(int)_color+"_"+ ((int)_direction + 1));
        int head = 0 + 7 * (int)_face;
        int tail = head + 5;

        Utils.AnimationPlay(sprite, anime_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
            null, head, "_start", tail);
    }

    protected override void SetBodyWalkAnimation(Script_SpriteStudio_Root sprite, float speed) {
        int anime_no = Utils.AnimationNo(sprite, "run_" + (int)_color + "_" + ((int)_direction + 1));
        // Walk frames sit 21 frames after the stay block. For example, face 0 gives frames 21 to
        // 26.
        int head = 21 + 7 * (int)_face;
        int tail = head + 5;

        Utils.AnimationPlay(sprite, anime_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
            null, head, "_start", tail);
    }

    protected override void SetBodyTurnAnimation(Script_SpriteStudio_Root sprite, eDIR prev, eFACE face, float speed)
    {
        // The clip is chosen from the previous direction, not the current one. The turn uses
        // frames 42 to 47, or 49 to 54 when turning to FRONT_R.
        int anime_no = Utils.AnimationNo(sprite, "run_" + (int)_color + "_" + ((int)prev + 1));
        int head = 21 * 2;
        if (face == eFACE.FRONT_R) {
            head += 7;
        }
        int tail = head + 5;

        Utils.AnimationPlay(sprite, anime_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
            null, head, "_start", tail);
    }

    protected override void SetBodySleepAnimation(Script_SpriteStudio_Root sprite, float speed) {
        int anime_no = Utils.AnimationNo(sprite, "run_" + (int)_color + "_" + ((int)_direction + 1));
        // Sleep uses frames 56 to 62, a block one frame longer than the others.
        int head = 21 * 2 + 7 * 2;
        int tail = head + 6;

        Utils.AnimationPlay(sprite, anime_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
            null, head, "_start", tail);
    }

    protected override void SetBodyEatingAnimation(Script_SpriteStudio_Root sprite, float speed) {
        int anime_no = Utils.AnimationNo(sprite, "run_" + (int)_color + "_" + ((int)_direction + 1));
        // Eating uses frames 63 to 67. The fourth AnimationPlay argument here is 10, where the
        // other setters pass 1.
        int head = 21 * 2 + 7 * 3;
        int tail = head + 4;

        Utils.AnimationPlay(sprite, anime_no, 10, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
            null, head, "_start", tail);
    }

    void SetShadowWalkAnimation(float speed) {
        int anime_no = Utils.AnimationNo(_shadow, "run");
        // Plays a single frame, 112 plus the direction, because the start and end frames are the
        // same.
        int head = 112 + (int)_direction;

        Utils.AnimationPlay(_shadow, anime_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
            null, head, "_start", head);
    }
}
