public partial class LittlePig : Pig
{
	/// <summary>
	/// Sends the piglet up onto the sow's back. It stays in GET_ON, drops any forced target and
	/// collision side, and heads for a point near the sow's flat collider. That point is chosen by
	/// her direction. For a direction outside the four branches, v stays at the zero vector before
	/// it is converted.
	/// </summary>
	private void StartClimb()
	{
		this._on_walk_scratch = false;
		this._climb = true;
		this._climb_get_off = false;
		this._force_target.Ignore();
		this._chk_collision_side = ExObject.eSIDE.IGNORE;
		this._stay_state = ExObject.eSTAY.GET_ON;
		this._state = ExObject.eSTATE.STAY;
		this._face_dir = PigAnimation.eFACE_DIR.FRONT;
		this._walk_speed = 10f;
		UnityEngine.Vector2 v = UnityEngine.Vector2.zero;
		if (this._parent_pig._direction == ExObject.eDIR.UPWARD || this._parent_pig._direction == ExObject.eDIR.DOWNWARD)
		{
			// For a vertical sow the point has no sideways jitter. It sits 0.3 below the collider
			// centre and rises 0.03 per unit of no, so no = 2 gives y - 0.24.
			v = new UnityEngine.Vector2(this._parent_pig._flat_collider.transform.position.x, this._parent_pig._flat_collider.transform.position.y - 0.3f + 0.03f * (float)no);
		}
		else if (this._parent_pig._direction == ExObject.eDIR.DOWNWARD_SIDE || this._parent_pig._direction == ExObject.eDIR.DIAGONAL_UPWARD)
		{
			// This branch adds ±0.01 of jitter in x, and the y offset is -0.2 + 0.05·no. For
			// example, no = 2 lands the point 0.1 below the collider.
			v = new UnityEngine.Vector2(this._parent_pig._flat_collider.transform.position.x + UnityEngine.Random.Range(-0.01f, 0.01f), this._parent_pig._flat_collider.transform.position.y - 0.2f + 0.05f * (float)no);
		}
		else if (this._parent_pig._direction == ExObject.eDIR.HORIZONTAL_UPWARD || this._parent_pig._direction == ExObject.eDIR.DIAGONAL_DOWNWARD)
		{
			// Jitter widens to ±0.02, and the y offset is -0.1 + 0.01·no.
			v = new UnityEngine.Vector2(this._parent_pig._flat_collider.transform.position.x + UnityEngine.Random.Range(-0.02f, 0.02f), this._parent_pig._flat_collider.transform.position.y - 0.1f + 0.01f * (float)no);
		}
		else if (this._parent_pig._direction == ExObject.eDIR.HORIZONTAL)
		{
			// A horizontal sow gives the widest jitter (±0.1) and the smallest drop, -0.05 +
			// 0.01·no.
			v = new UnityEngine.Vector2(this._parent_pig._flat_collider.transform.position.x + UnityEngine.Random.Range(-0.1f, 0.1f), this._parent_pig._flat_collider.transform.position.y - 0.05f + 0.01f * (float)no);
		}
		// The world point v is passed through Utils.InverseToLocalPosition before it is compared
		// with localPosition in GetAngle below.
		this._climb_target = Utils.InverseToLocalPosition(v);
		float angle = Utils.GetAngle(base.transform.localPosition, this._climb_target);
		Utils.sMigration migration = Utils.GetMigration(angle);
		// A turn clip plays only when both direction and side differ from the migration. In every
		// other case the plain get-on clip runs.
		if (migration.dir != this._direction && migration.side != this._side)
		{
			// GetNextToTarget reduces the raw migration to one step from the current facing.
			// SetDirection applies that step, and the turn clip gets the previous and new
			// direction.
			migration = Utils.GetNextToTarget(this._direction, this._side, migration);
			this.SetDirection(migration.dir, migration.side);
			this.SetGetOnTurnAnimation(this._prev_direction, this._direction, this._side);
		}
		else
		{
			this.SetGetOnAnimation();
		}
		// All parts are shown, so a fore body hidden by an earlier grab or playful start is
		// visible while climbing.
		this.SetPartsVisibleAll();
		Utils.TurnTo(this._side, base.transform);
	}

	/// <summary>
	/// Shared tail of StartGrabItem and StartPlayfulGrab. It clears the get-on object and stores
	/// what is grabbed. It then sets GRAB_START with the given face and count, hides the fore body
	/// and reports a happy event.
	/// </summary>
	private void StartGrab(StateObject other, PigAnimation.eFACE_DIR face_dir, int play_count)
	{
		this._on_walk_scratch = false;
		this.InitGetonObj();
		this.SetPlayfulObj(other);
		this._state = ExObject.eSTATE.STAY;
		this._face_dir = face_dir;
		this._stay_state = ExObject.eSTAY.GRAB_START;
		// An IGNORE adjust-turn direction means no turn adjustment is pending. The playful starts
		// check this before they act.
		this._adjust_turn_migration.dir = ExObject.eDIR.IGNORE;
		// Both callers pass Random.Range(5, 20), which gives an integer from 5 to 19.
		this._play_count = play_count;
		this.SetGrabStartAnimation();
		this.SetPartsHideForeBody();
		Utils.TurnTo(this._side, base.transform);
		// The point value is read from the character data at DATA_ID.
		this._pm._hm.TimesOccurHappy(d.character[this.DATA_ID].node[14].data[3].point, "Grab!\n");
	}

	/// <summary>
	/// Acts only from a NORMAL stay, with no pending turn adjustment and no turn under way. If the
	/// step toward the other pig is the current facing, it either jumps at the other's shoulder or
	/// tries StartPlayfulOther. Otherwise it first dash-turns and stays in PLAYFUL_TURN, aimed at
	/// the other's nose top.
	/// </summary>
	private void StartPlayfulOtherPig(LittlePig other)
	{
		if (this._stay_state == ExObject.eSTAY.NORMAL && this._adjust_turn_migration.dir == ExObject.eDIR.IGNORE && this._state != ExObject.eSTATE.TURN && this._stay_state != ExObject.eSTAY.PLAYFUL_TURN)
		{
			this._on_walk_scratch = false;
			float angle = Utils.GetAngle(base.transform.localPosition, other.transform.localPosition);
			Utils.sMigration migration = Utils.GetMigration(angle);
			migration = Utils.GetNextToTarget(this._direction, this._side, migration);
			// Equality here means the next step toward the other is the facing the piglet already
			// has, so no turn is needed.
			if (migration.dir == this._direction && migration.side == this._side)
			{
				// Random.Range(0, 3) yields 0, 1 or 2, so the jump is chosen one time in three.
				if (UnityEngine.Random.Range(0, 3) == 0)
				{
					this._face_dir = PigAnimation.eFACE_DIR.FRONT;
					this._target = other.PartsPos(Pig.ePARTS.SHOULDER);
					this._playful_obj = other;
					this.SetPartsHideForeBody();
					this._stay_state = ExObject.eSTAY.PLAYFUL;
					Utils.TurnTo(this._side, base.transform);
					this.SetJumpAnimation();
				}
				else if (this.StartPlayfulOther(other.gameObject))
				{
					this._target = other.PartsPos(Pig.ePARTS.SHOULDER);
					this._playful_obj = other;
				}
			}
			else
			{
				Utils.TurnTo(this._side, base.transform);
				// SetPrevState runs before SetDirection. GetTurnFaceDir then compares
				// _prev_direction with the new _direction to choose the face for the turn clip.
				this.SetPrevState();
				this.SetDirection(migration.dir, migration.side);
				this._state = ExObject.eSTATE.STAY;
				this._stay_state = ExObject.eSTAY.PLAYFUL_TURN;
				PigAnimation.eFACE_DIR turnFaceDir = this.GetTurnFaceDir(this._prev_direction, this._direction, this._side);
				if (this._face_dir != turnFaceDir)
				{
					this._face_dir = turnFaceDir;
				}
				this.SetDashTurnAnimation();
				this._playful_obj = other;
				// During the turn the target is the other's nose top rather than its shoulder.
				this._target = other.PartsPos(Pig.ePARTS.NOSE_TOP);
			}
		}
	}

	/// <summary>
	/// Starts play on this piglet first. The other piglet is started back toward this one only if
	/// it is staying or moving and its playful object is empty or already this piglet, so two
	/// piglets never steal each other's partner.
	/// </summary>
	private void StartPlayfulEachOther(LittlePig other)
	{
		if (this._stay_state == ExObject.eSTAY.NORMAL && this._adjust_turn_migration.dir == ExObject.eDIR.IGNORE)
		{
			this.StartPlayfulOtherPig(other);
			if (other._state == ExObject.eSTATE.STAY || other.IsMove())
			{
				// Casting to UnityEngine.Object makes == use Unity's overloaded null check, so a
				// destroyed playful object also counts as null.
				if ((UnityEngine.Object)other._playful_obj == null || (UnityEngine.Object)other._playful_obj == this)
				{
					other.StartPlayfulOtherPig(this);
				}
			}
		}
	}

	/// <summary>
	/// Starts grabbing obj only when the piglet is not turning, has no callover target, and is in a
	/// NORMAL or STRUGGLE stay. Otherwise it returns false and changes nothing.
	/// </summary>
	private bool StartGrabItem(StateObject obj)
	{
		if (this._state != ExObject.eSTATE.TURN && this._generic_target == null && (this._stay_state == ExObject.eSTAY.NORMAL || this._stay_state == ExObject.eSTAY.STRUGGLE))
		{
			// After these two checks the face is always FRONT or UP. Up-facing directions force
			// UP, and any face other than FRONT or UP also becomes UP.
			if (this._direction == ExObject.eDIR.DIAGONAL_UPWARD || this._direction == ExObject.eDIR.UPWARD)
			{
				this._face_dir = PigAnimation.eFACE_DIR.UP;
			}
			else if (this._face_dir != PigAnimation.eFACE_DIR.FRONT && this._face_dir != PigAnimation.eFACE_DIR.UP)
			{
				this._face_dir = PigAnimation.eFACE_DIR.UP;
			}
			this._on_walk_scratch = false;
			// SetPrevState records the current state before _state is overwritten with STAY.
			this.SetPrevState();
			this._state = ExObject.eSTATE.STAY;
			this.StartGrab(obj, this._face_dir, UnityEngine.Random.Range(5, 20));
			return true;
		}
		return false;
	}

	/// <summary>
	/// _climb_button is set only when the grab started. GetOffButton later matches against it to
	/// release the piglet when the button sinks or leaves.
	/// </summary>
	private bool StartGrabButton(Table b)
	{
		if (this.StartGrabItem(b))
		{
			this._climb_button = b;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Works like StartGrabItem, but also needs IsMasterGrab() and a face that is already FRONT or
	/// UP. If the grabbed object is a little pig that is staying, walking or running in a NORMAL or
	/// STRUGGLE stay, it is stopped through StartStay with its own current face.
	/// </summary>
	private bool StartPlayfulGrab(StateObject other)
	{
		if (this.IsMasterGrab() && this._state != ExObject.eSTATE.TURN && this._generic_target == null && (this._stay_state == ExObject.eSTAY.NORMAL || this._stay_state == ExObject.eSTAY.STRUGGLE) && (this._face_dir == PigAnimation.eFACE_DIR.FRONT || this._face_dir == PigAnimation.eFACE_DIR.UP))
		{
			if (this._direction == ExObject.eDIR.DIAGONAL_UPWARD || this._direction == ExObject.eDIR.UPWARD)
			{
				this._face_dir = PigAnimation.eFACE_DIR.UP;
			}
			this._on_walk_scratch = false;
			this.SetPrevState();
			this._state = ExObject.eSTATE.STAY;
			this.StartGrab(other, this._face_dir, UnityEngine.Random.Range(5, 20));
			if (other._state == ExObject.eSTATE.STAY || other._state == ExObject.eSTATE.WALK || other._state == ExObject.eSTATE.RUN)
			{
				if (other._stay_state == ExObject.eSTAY.NORMAL || other._stay_state == ExObject.eSTAY.STRUGGLE)
				{
					if (other.IsLittlePig())
					{
						// other is typed as StateObject, so its LittlePig component is fetched to
						// reach StartStay.
						LittlePig component = ((UnityEngine.Component)other).gameObject.GetComponent<LittlePig>();
						component.StartStay(component._face_dir);
					}
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Needs a NORMAL stay, no pending turn adjustment, and the other inside the ±35° window of
	/// ChkTargetDeltaAngle. Random.Range(0, 4) picks one of four equally likely actions. A 0 does a
	/// playful turn, 1 and 2 play two front-facing clips, and 3 plays an up-facing clip with the
	/// fore body hidden.
	/// </summary>
	private bool StartPlayfulOther(UnityEngine.GameObject other)
	{
		bool result = false;
		if (this._stay_state == ExObject.eSTAY.NORMAL && this._adjust_turn_migration.dir == ExObject.eDIR.IGNORE && this.ChkTargetDeltaAngle(other.transform.localPosition, 35f, -35f))
		{
			this._on_walk_scratch = false;
			this.SetPrevState();
			this._state = ExObject.eSTATE.STAY;
			int num = UnityEngine.Random.Range(0, 4);
			if (num == 0)
			{
				this.DoPlayfulTurn();
				this._stay_state = ExObject.eSTAY.PLAYFUL_TURN;
			}
			else
			{
				if (num == 1)
				{
					this._face_dir = PigAnimation.eFACE_DIR.FRONT;
					this.SetPlayfulType1Animation();
				}
				else if (num == 2)
				{
					this._face_dir = PigAnimation.eFACE_DIR.FRONT;
					this.SetPlayfulType2Animation();
				}
				else
				{
					this._face_dir = PigAnimation.eFACE_DIR.UP;
					this.SetPartsHideForeBody();
					this.SetPlayfulAnimation();
				}
				// SetFeelingHeart(2, 5) shows a heart when Random.Range(0, 5) equals 5 / 2 = 2.
				// That is one time in five, and only when no feeling is already visible.
				this.SetFeelingHeart(2, 5);
				this._stay_state = ExObject.eSTAY.PLAYFUL;
				// Pins the target to the piglet's current position while it plays in place.
				this._target = base.transform.localPosition;
				Utils.TurnTo(this._side, base.transform);
			}
			// Once the guard passes, all four outcomes return true.
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Turns one step to a neighbouring direction picked at random from two choices, and keeps the
	/// old direction in _prev_direction. UPWARD and DOWNWARD each have a single neighbour here, so
	/// they pick a side instead. Any other direction is left as it is, but the fore body is still
	/// hidden and the clip is still set.
	/// </summary>
	private void DoPlayfulTurn()
	{
		Utils.TurnTo(this._side, base.transform);
		if (this._direction == ExObject.eDIR.UPWARD)
		{
			this._prev_direction = this._direction;
			this._direction = ExObject.eDIR.DIAGONAL_UPWARD;
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				this._side = ExObject.eSIDE.LEFT;
				this._face_dir = PigAnimation.eFACE_DIR.UP_L;
			}
			else
			{
				this._side = ExObject.eSIDE.RIGHT;
				this._face_dir = PigAnimation.eFACE_DIR.UP_L;
			}
		}
		else if (this._direction == ExObject.eDIR.DIAGONAL_UPWARD)
		{
			this._prev_direction = this._direction;
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				this._direction = ExObject.eDIR.UPWARD;
				this._side = ExObject.eSIDE.LEFT;
				this._face_dir = PigAnimation.eFACE_DIR.UP_R;
			}
			else
			{
				this._direction = ExObject.eDIR.HORIZONTAL_UPWARD;
				this._face_dir = PigAnimation.eFACE_DIR.UP_L;
			}
		}
		else if (this._direction == ExObject.eDIR.HORIZONTAL)
		{
			// HORIZONTAL goes either to HORIZONTAL_UPWARD or to DIAGONAL_DOWNWARD, and the side is
			// kept.
			this._prev_direction = this._direction;
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				this._direction = ExObject.eDIR.HORIZONTAL_UPWARD;
				this._face_dir = PigAnimation.eFACE_DIR.UP_R;
			}
			else
			{
				this._direction = ExObject.eDIR.DIAGONAL_DOWNWARD;
				this._face_dir = PigAnimation.eFACE_DIR.UP_L;
			}
		}
		else if (this._direction == ExObject.eDIR.DOWNWARD)
		{
			// DOWNWARD has no side of its own, so moving to DOWNWARD_SIDE also draws a side at
			// random.
			this._prev_direction = this._direction;
			this._direction = ExObject.eDIR.DOWNWARD_SIDE;
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				this._side = ExObject.eSIDE.LEFT;
				this._face_dir = PigAnimation.eFACE_DIR.UP_R;
			}
			else
			{
				this._side = ExObject.eSIDE.RIGHT;
				this._face_dir = PigAnimation.eFACE_DIR.UP_R;
			}
		}
		else if (this._direction == ExObject.eDIR.DIAGONAL_DOWNWARD)
		{
			this._prev_direction = this._direction;
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				this._direction = ExObject.eDIR.HORIZONTAL;
				this._face_dir = PigAnimation.eFACE_DIR.UP_R;
			}
			else
			{
				this._direction = ExObject.eDIR.DOWNWARD_SIDE;
				this._face_dir = PigAnimation.eFACE_DIR.UP_L;
			}
		}
		else if (this._direction == ExObject.eDIR.HORIZONTAL_UPWARD)
		{
			this._prev_direction = this._direction;
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				this._direction = ExObject.eDIR.DIAGONAL_UPWARD;
				this._face_dir = PigAnimation.eFACE_DIR.UP_R;
			}
			else
			{
				this._direction = ExObject.eDIR.HORIZONTAL;
				this._face_dir = PigAnimation.eFACE_DIR.UP_L;
			}
		}
		else if (this._direction == ExObject.eDIR.DOWNWARD_SIDE)
		{
			this._prev_direction = this._direction;
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				this._direction = ExObject.eDIR.DIAGONAL_DOWNWARD;
				this._face_dir = PigAnimation.eFACE_DIR.UP_R;
			}
			else
			{
				this._direction = ExObject.eDIR.DOWNWARD;
				this._face_dir = PigAnimation.eFACE_DIR.UP_L;
			}
		}
		this.SetPartsHideForeBody();
		// The argument order here is new, previous, side. SetGetOnTurnAnimation takes previous,
		// new, side instead.
		this.SetPlayfulTurnAnimation(this._direction, this._prev_direction, this._side);
	}

	/// <summary>
	/// Turns toward other and starts climbing onto it. Unlike StartClimb, a turn clip plays here
	/// when either the direction or the side differs from the migration toward other.
	/// </summary>
	private void StartGetOn(StateObject other)
	{
		this._on_walk_scratch = false;
		this.SetPrevState();
		this._state = ExObject.eSTATE.STAY;
		this._stay_state = ExObject.eSTAY.GET_ON;
		this._face_dir = PigAnimation.eFACE_DIR.FRONT;
		this.SetGetonObj(other);
		this._adjust_turn_migration.dir = ExObject.eDIR.IGNORE;
		// Resets the creep counter for this new climb.
		this._OnStay_creep_count = 0;
		// The climb speed of 10 is the same one StartClimb and ExitBox use.
		this._walk_speed = 10f;
		Utils.TurnTo(this._side, base.transform);
		float angle = Utils.GetAngle(base.transform.localPosition, other.LocalPosition());
		Utils.sMigration migration = Utils.GetMigration(angle);
		if (migration.dir != this._direction || migration.side != this._side)
		{
			migration = Utils.GetNextToTarget(this._direction, this._side, migration);
			this.SetDirection(migration.dir, migration.side);
			this.SetGetOnTurnAnimation(this._prev_direction, this._direction, this._side);
		}
		else
		{
			this.SetGetOnAnimation();
		}
		this.SetPartsVisibleAll();
	}

	private void StartCreep()
	{
		this._stay_state = ExObject.eSTAY.CREEPING;
		this._face_dir = PigAnimation.eFACE_DIR.FRONT;
		// Random.Range(0, 3) == 1 chooses the second creep clip one time in three. The plain creep
		// clip plays otherwise.
		if (UnityEngine.Random.Range(0, 3) == 1)
		{
			this.SetCreep2Animation();
		}
		else
		{
			this.SetCreepAnimation();
		}
	}

	public void StartGetOff()
	{
		// The sow calls this on a piglet asleep on her back: it wakes and climbs down.
		if (this._state != ExObject.eSTATE.STAY)
		{
			this.SetPrevState();
			this._state = ExObject.eSTATE.STAY;
			this._sleep_state = Pig.eSLEEP.NONE;
			this.SetUpperShadowDefault();
		}
		this._stay_state = ExObject.eSTAY.GET_OFF;
		this._face_dir = PigAnimation.eFACE_DIR.FRONT;
		Utils.TurnTo(this._side, base.transform);
		this.SetGetOffAnimation();
		this.SetPartsHideDefault();
	}

	/// <summary>
	/// Tells a piglet standing on a button that the button sinks or leaves: it drops the button and
	/// steps off, or just stops where it is when it is not on top of it.
	/// </summary>
	public void GetOffButton(Table t)
	{
		// Returns at once unless t is the button being grabbed or the object the piglet stands on.
		if (this._climb_button != t && this._geton_obj != t)
		{
			return;
		}
		this._climb_button = null;
		this.InitGetonObj();
		// A piglet standing on the button, in any GET_ON-tagged stay or plain NORMAL, gets off.
		// One grabbing or looking in only ends the play and stays put. In every other state the
		// piglet just loses both references.
		if (this._state == ExObject.eSTATE.STAY && (Pig.Tag(ExObject.eSTAY.TAG_GETON, this._stay_state) || this._stay_state == ExObject.eSTAY.NORMAL))
		{
			this.StartGetOff();
		}
		else if (Pig.Tag(ExObject.eSTAY.TAG_GRAB, this._stay_state) || Pig.Tag(ExObject.eSTAY.TAG_LOOKIN, this._stay_state))
		{
			this.InitPlayfulObj();
			this.StartStay(this._face_dir);
		}
	}

	/// <summary>
	/// Called by the box when it pauses or leaves, and by the piglet itself when it has looked out
	/// long enough: the piglet climbs out over the front edge and gets off (GetFixZPosition draws
	/// it in front of the box meanwhile).
	/// </summary>
	public void ExitBox(PresentBox box)
	{
		if (this._enter_box != box)
		{
			return;
		}
		this.InitPlayfulObj();
		this.InitGetonObj();
		// The exit reuses the GET_ON stay and clip, with _enter_state set to EXIT.
		this._enter_state = LittlePig.eENTER_STATE.EXIT;
		if (this._state != ExObject.eSTATE.STAY)
		{
			// The previous state is saved only when the piglet is not already staying.
			this.SetPrevState();
		}
		this._state = ExObject.eSTATE.STAY;
		this._stay_state = ExObject.eSTAY.GET_ON;
		this._face_dir = PigAnimation.eFACE_DIR.FRONT;
		this._walk_speed = 10f;
		// The target is 20 units ahead along the standard angle of the current direction and side,
		// so the piglet walks straight out the way it faces.
		this._target = Utils.GetPosFromDistanceAndAngle(base.transform.localPosition, 20f, Utils.GetStandardAngle(this._direction, this._side));
		this.SetGetOnAnimation();
		this.SetPartsVisibleAll();
		Utils.TurnTo(this._side, base.transform);
	}

	/// <summary>
	/// Follows PigManager's tab change, like the sow: the shadow takes the tab's colour and the
	/// piglet drops its walking target so that it re-plans in the new layout.
	/// </summary>
	public void ChangeTab(PigManager.eTAB tab)
	{
		// A sleeping or feeding piglet keeps its plans, and only its shadow colour follows the
		// tab.
		if (this._state != ExObject.eSTATE.SLEEP && this._state != ExObject.eSTATE.FEED)
		{
			// The play count drops to 1.
			this._play_count = 1;
			// A piglet on its way to a teat keeps its target. Any other piglet stops where it is,
			// drops its forced target and leaves a tracking sub-state.
			if (this._feed_state != LittlePig.eFEED_STATE.GOTO_BOOBS)
			{
				this._target = base.transform.localPosition;
				this._force_target.Ignore();
				this._chk_collision_side = ExObject.eSIDE.IGNORE;
				if (LittlePig.Tag(Pig.eSUB_STATE.TAG_TRAKING, this._sub_state))
				{
					this._sub_state = Pig.eSUB_STATE.NORMAL;
				}
			}
		}
		this.SetShadowColor(tab);
	}

	/// <summary>
	/// The opening title: the piglet is shown, even if unborn, and sucks at its teat of the sow lying
	/// as ParentPig.OpeningFeed lays her out, facing as the teat's feed motion wants and with its nose
	/// on the teat, until its letter has shown (EndTitle).
	/// </summary>
	public void StartTitle(Boobs.ePOS pos)
	{
		this.Running();
		this.InitState(false, false);
		this._feed_pos = pos;
		// The teat is reserved before the feed motion is looked up, so it is held for this piglet.
		this._parent_pig._boobs.ReservedBoobs(pos, this);
		Boobs.sFeedMotion motion = this._parent_pig._boobs.GetFeedMotion(this._direction, this._side, pos);
		this.SetDirection(motion.dir, motion.side);
		Utils.TurnTo(this._side, base.transform);
		// Moves the piglet by the gap between the teat's corrected position and its nose, so the
		// nose sits on the teat before feeding starts. For example, teat (1.0, 2.0) and nose (0.9,
		// 2.1) move it by (0.1, -0.1).
		base.transform.localPosition += (UnityEngine.Vector3)(this._parent_pig._boobs.GetBoobsCorrectPosition(pos) - (UnityEngine.Vector2)this.PartsPos(Pig.ePARTS.NOSE));
		this.StartFeed();
	}

	/// <summary>
	/// The opening title letter this piglet carried has finished showing: the piglet fades out.
	/// </summary>
	public void EndTitle()
	{
		this.Disappear();
	}

	/// <summary>
	/// On the way to a teat, climbs over another piglet in the way: it sets the GETON step and
	/// dashes at run speed. If the forced target is still this piglet's teat and lies within ±20°
	/// ahead, it then picks a teat again before turning or playing the get-on clip.
	/// </summary>
	private void StartGetOnOtherFeed(LittlePig other)
	{
		this._on_walk_scratch = false;
		this._feed_go_boobs_state = LittlePig.eFEED_GO_BOOBS_STATE.GETON;
		this._turn_animation = false;
		this.SetPrevState();
		this._state = ExObject.eSTATE.DASH;
		this._walk_speed = this.SetRunSpeed();
		this._face_dir = PigAnimation.eFACE_DIR.FRONT;
		this.SetGetonObj(other);
		Utils.TurnTo(this._side, base.transform);
		// Unity's Vector2 == compares approximately, so a teat position that moved by a tiny
		// amount still counts as the same target.
		if (this._force_target.pos == this._parent_pig._boobs.GetBoobsCorrectPosition(this._feed_pos) && this.ChkTargetDeltaAngle(this._force_target.pos, 20f, -20f))
		{
			// 取っておいた乳首を放してから選び直す
			if (this._parent_pig._boobs._pigs[(int)this._feed_pos] == this)
			{
				// The teat is released only while the sow's teat table still lists this piglet
				// there. This way another piglet's reservation is never dropped.
				this._parent_pig._boobs.ReleaseBoobs(this._feed_pos);
			}
			// GetNearBoobs receives no, the nose's world position and the previous teat. The
			// forced target and the walking target are both rebuilt from the teat it returns.
			this._feed_pos = this._parent_pig._boobs.GetNearBoobs(no, this.PartsWorldPos(Pig.ePARTS.NOSE), this._force_target.boobs);
			this._force_target.Set(this._parent_pig._boobs.GetBoobsPosition(this._feed_pos, this), this._feed_pos);
			this._target = this.GetBoobsTargetFitNose();
		}
		Utils.sMigration migration = this._force_target.GetMigration(base.transform.localPosition);
		// As in StartClimb, the turn clip plays only when both the direction and the side differ.
		if (migration.dir != this._direction && migration.side != this._side)
		{
			migration = Utils.GetNextToTarget(this._direction, this._side, migration);
			this.SetDirection(migration.dir, migration.side);
			this.SetGetOnTurnAnimation(this._prev_direction, this._direction, this._side);
		}
		else
		{
			this.SetGetOnAnimation();
		}
		this.SetPartsVisibleAll();
	}

	private void StartCreepOtherFeed()
	{
		this._feed_go_boobs_state = LittlePig.eFEED_GO_BOOBS_STATE.CREEPING;
		this._face_dir = PigAnimation.eFACE_DIR.FRONT;
		// The second creep clip is chosen one time in four here, against one in three in
		// StartCreep.
		if (UnityEngine.Random.Range(0, 4) == 1)
		{
			this.SetCreep2Animation();
		}
		else
		{
			this.SetCreepAnimation();
		}
	}

	private void StartGetOffOtherFeed()
	{
		this._feed_go_boobs_state = LittlePig.eFEED_GO_BOOBS_STATE.GETOFF;
		this._face_dir = PigAnimation.eFACE_DIR.FRONT;
		// The get-on object is cleared before the get-off clip starts.
		this.InitGetonObj();
		this.SetGetOffAnimation();
		Utils.TurnTo(this._side, base.transform);
	}

	protected override void SetUpperShadowDefault()
	{
		// The default upper shadow scale is 0.001159. The sleep scale of 0.00105 is about 9%
		// smaller.
		this._upper_shadow.transform.localScale = new UnityEngine.Vector3(0.001159f, 0.001159f, 1f);
	}

	protected override void SetUpperShadowSleep()
	{
		this._upper_shadow.transform.localScale = new UnityEngine.Vector3(0.00105f, 0.00105f, 1f);
	}

	/// <summary>
	/// Reacts to a push arriving at angle, and a rolling piglet ignores it. While feeding, the
	/// piglet counts a push at most once per half second. When the count has reached 10, the next
	/// push resets it and knocks the piglet off the teat into a roll. A staying or moving piglet
	/// loses its feeding plan and rolls at once.
	/// </summary>
	public void Pushed(float angle)
	{
		if (this._state != ExObject.eSTATE.ROLLING)
		{
			bool flag = false;
			if (this._state == ExObject.eSTATE.FEED)
			{
				if (this._pushed_count >= 10)
				{
					flag = true;
					this._pushed_count = 0;
				}
				else
				{
					ExObject.eSIDE eSIDE = this.GetPushedTo(angle);
					if (eSIDE != ExObject.eSIDE.IGNORE)
					{
						// Ticks are 100 ns each, so Ticks / 1000000 counts tenths of a second.
						// Storing now + 5 blocks further counted pushes for 0.5 s.
						if (this._prev_pushed_time < (double)(System.DateTime.Now.Ticks / 1000000L))
						{
							this._pushed_count++;
							this._feed_state = LittlePig.eFEED_STATE.PUSHED;
							this._feed_type = Boobs.eFEED_TYPE.NORMAL;
							this._prev_pushed_time = (double)(System.DateTime.Now.Ticks / 1000000L + 5L);
							// Sweat shows half the time, and only when no other feeling is
							// visible.
							if (!this._feelings._visible)
							{
								if (UnityEngine.Random.Range(0, 2) == 0)
								{
									this._feelings.FeelingsSweat(2);
								}
							}
							// The pushed clip plays at a random speed between 1 and 1.5, toward
							// the side from GetPushedTo.
							this.SetFeedPushedAnimation(UnityEngine.Random.Range(1f, 1.5f), eSIDE);
						}
					}
				}
			}
			else if (this._state == ExObject.eSTATE.STAY || this.IsMove())
			{
				this._feed_go_boobs_state = LittlePig.eFEED_GO_BOOBS_STATE.NONE;
				this._feed_state = LittlePig.eFEED_STATE.NONE;
				// A push whose angle maps to the current direction and side rolls the piglet
				// forward. Any other push rolls it sideways.
				if (this.IsRollingForward(angle))
				{
					this.StartRollingForward();
				}
				else
				{
					ExObject.eSIDE eSIDE2 = this.GetPushedTo(angle);
					// For a non-vertical facing, _rolling_to becomes LEFT when it already equalled
					// _side and RIGHT otherwise. For example, side RIGHT with _rolling_to RIGHT
					// gives LEFT.
					if (this._direction != ExObject.eDIR.UPWARD && this._direction != ExObject.eDIR.DOWNWARD)
					{
						this._rolling_to = ((this._side == this._rolling_to) ? ExObject.eSIDE.LEFT : ExObject.eSIDE.RIGHT);
					}
					this.StartRolling(eSIDE2, angle);
				}
			}
			if (flag)
			{
				bool flag2 = this.IsRollingForward(angle);
				ExObject.eSIDE eSIDE3 = this.GetPushedTo(angle);
				if (eSIDE3 != ExObject.eSIDE.IGNORE || flag2)
				{
					if (this._state == ExObject.eSTATE.FEED)
					{
						// When knocked off while feeding, _boobs_time is set to a value from 400
						// to 599.
						this._boobs_time = UnityEngine.Random.Range(400, 600);
					}
					this._feed_go_boobs_state = LittlePig.eFEED_GO_BOOBS_STATE.NONE;
					this._feed_state = LittlePig.eFEED_STATE.NONE;
					this._feed_type = Boobs.eFEED_TYPE.NORMAL;
					// The teat stops swaying and is released before _feed_pos is cleared, because
					// both calls need that position.
					if (this._feed_pos != Boobs.ePOS.IGNORE)
					{
						this._parent_pig._boobs.StopSwayBoobs(this._feed_pos);
						this._parent_pig._boobs.ReleaseBoobs(this._feed_pos);
						this._feed_pos = Boobs.ePOS.IGNORE;
					}
					this._force_target.Ignore();
					if (flag2)
					{
						this.StartRollingForward();
					}
					else
					{
						// A piglet facing UPWARD is given side LEFT before its sideways roll.
						if (this._direction == ExObject.eDIR.UPWARD)
						{
							this._side = ExObject.eSIDE.LEFT;
						}
						this.StartRolling(eSIDE3, angle);
					}
				}
			}
		}
	}

	private bool IsRollingForward(float angle)
	{
		// True when the direction and side that angle maps to equal the piglet's own.
		Utils.sMigration migration = Utils.GetMigration(angle);
		return migration.dir == this._direction && migration.side == this._side;
	}

	// 転がりの向きのパターン（方向ごとの回数）
	private static int[] _rolling_pattern = new int[7];

	/// <summary>
	/// Rolling turn sequences per current direction and pattern, stored as eDIR + 1 so that 0 means
	/// IGNORE (roll straight, no turn). Each entry is {clip direction, turn from, turn to}: a pair of
	/// neighbouring directions that has a rolling turn clip (see PigAnimation.SetRollingTurn). From
	/// the second direction of the pair the clip plays backward.
	/// </summary>
	private static readonly int[,,] _gROLLING_DIR_R = new int[,,] {
		{ {1, 1, 3}, {0, 0, 0}, {1, 1, 5}, {0, 0, 0} },		// DIAGONAL_UPWARD
		{ {2, 2, 3}, {0, 0, 0}, {2, 2, 6}, {0, 0, 0} },		// UPWARD
		{ {4, 4, 3}, {3, 3, 7}, {0, 0, 0}, {1, 1, 3} },		// HORIZONTAL
		{ {4, 4, 3}, {0, 0, 0}, {4, 4, 5}, {0, 0, 0} },		// DOWNWARD
		{ {4, 4, 5}, {0, 0, 0}, {1, 1, 5}, {0, 0, 0} },		// DIAGONAL_DOWNWARD
		{ {3, 3, 6}, {0, 0, 0}, {2, 2, 6}, {0, 0, 0} },		// HORIZONTAL_UPWARD
		{ {3, 3, 7}, {0, 0, 0}, {0, 0, 0}, {3, 3, 7} },		// DOWNWARD_SIDE
	};
	/// <summary>
	/// Mirrors _gROLLING_DIR_R for rolls to the left, with the same layout and the same +1
	/// encoding.
	/// </summary>
	private static readonly int[,,] _gROLLING_DIR_L = new int[,,] {
		{ {1, 1, 5}, {0, 0, 0}, {1, 1, 3}, {0, 0, 0} },		// DIAGONAL_UPWARD
		{ {2, 2, 6}, {0, 0, 0}, {2, 2, 3}, {0, 0, 0} },		// UPWARD
		{ {3, 3, 6}, {2, 2, 3}, {0, 0, 0}, {4, 4, 3} },		// HORIZONTAL
		{ {4, 4, 5}, {0, 0, 0}, {4, 4, 3}, {0, 0, 0} },		// DOWNWARD
		{ {1, 1, 5}, {0, 0, 0}, {4, 4, 5}, {0, 0, 0} },		// DIAGONAL_DOWNWARD
		{ {2, 2, 6}, {0, 0, 0}, {3, 3, 6}, {0, 0, 0} },		// HORIZONTAL_UPWARD
		{ {0, 0, 0}, {3, 3, 7}, {0, 0, 0}, {0, 0, 0} },		// DOWNWARD_SIDE
	};

	/// <summary>
	/// Reads the table row for the current direction at pattern counter % 4 and subtracts 1, so 0
	/// entries become IGNORE. It then bumps the static counter that all piglets share, so the next
	/// roll from that direction uses the next pattern. For example, a right roll facing HORIZONTAL
	/// with counter 5 reads pattern 1. result is never changed, so the method returns true.
	/// </summary>
	private bool IsPossibleToRolling(ExObject.eSIDE rolling_to, out ExObject.eDIR[] rolling_dir, out bool turn_side)
	{
		bool result = true;
		turn_side = false;
		rolling_dir = new ExObject.eDIR[3];
		rolling_dir[0] = ExObject.eDIR.IGNORE;
		rolling_dir[1] = ExObject.eDIR.IGNORE;
		rolling_dir[2] = ExObject.eDIR.IGNORE;
		int num = LittlePig._rolling_pattern[(int)this._direction] % 4;
		if (rolling_to == ExObject.eSIDE.RIGHT)
		{
			rolling_dir[0] = (ExObject.eDIR)(LittlePig._gROLLING_DIR_R[(int)this._direction, num, 0] - 1);
			rolling_dir[1] = (ExObject.eDIR)(LittlePig._gROLLING_DIR_R[(int)this._direction, num, 1] - 1);
			rolling_dir[2] = (ExObject.eDIR)(LittlePig._gROLLING_DIR_R[(int)this._direction, num, 2] - 1);
		}
		else if (rolling_to == ExObject.eSIDE.LEFT)
		{
			rolling_dir[0] = (ExObject.eDIR)(LittlePig._gROLLING_DIR_L[(int)this._direction, num, 0] - 1);
			rolling_dir[1] = (ExObject.eDIR)(LittlePig._gROLLING_DIR_L[(int)this._direction, num, 1] - 1);
			rolling_dir[2] = (ExObject.eDIR)(LittlePig._gROLLING_DIR_L[(int)this._direction, num, 2] - 1);
		}
		LittlePig._rolling_pattern[(int)this._direction]++;
		// A {4, 4, 3} entry decodes to DOWNWARD, DOWNWARD, HORIZONTAL, and it is the only kind of
		// entry that sets turn_side.
		if (result && rolling_dir[1] == ExObject.eDIR.DOWNWARD && rolling_dir[2] == ExObject.eDIR.HORIZONTAL)
		{
			turn_side = true;
		}
		return result;
	}

	/// <summary>
	/// Maps a push angle to a side for a feeding piglet, by the sow's direction and the piglet's
	/// own direction and side. An angle outside each window, and any combination not listed, gives
	/// IGNORE. Most windows are open at their ends: with the sow vertical and the piglet
	/// HORIZONTAL, 40° gives IGNORE and 41° gives RIGHT.
	/// </summary>
	private ExObject.eSIDE GetFeedPushedTo(float angle)
	{
		ExObject.eSIDE result = ExObject.eSIDE.IGNORE;
		if (this._parent_pig._direction == ExObject.eDIR.UPWARD || this._parent_pig._direction == ExObject.eDIR.DOWNWARD)
		{
			if (this._direction == ExObject.eDIR.HORIZONTAL || this._direction == ExObject.eDIR.HORIZONTAL_UPWARD)
			{
				if (angle > 40f && angle < 140f)
				{
					result = ExObject.eSIDE.RIGHT;
				}
				else if (angle > 220f && angle < 320f)
				{
					result = ExObject.eSIDE.LEFT;
				}
			}
			else if (this._direction == ExObject.eDIR.DIAGONAL_DOWNWARD)
			{
				if (angle > 40f && angle < 140f)
				{
					result = ExObject.eSIDE.LEFT;
				}
				else if (angle > 220f && angle < 320f)
				{
					result = ExObject.eSIDE.RIGHT;
				}
			}
		}
		else if (this._parent_pig._direction == ExObject.eDIR.HORIZONTAL)
		{
			if (this._direction == ExObject.eDIR.DIAGONAL_UPWARD || this._direction == ExObject.eDIR.UPWARD)
			{
				// Here the result depends on _side. A push near 0° or 360° gives the opposite
				// side, and a push near 180° gives the same side.
				if ((angle >= 0f && angle < 60f) || (angle > 300f && angle <= 360f))
				{
					ExObject.eSIDE side;
					if (this._side == ExObject.eSIDE.LEFT)
					{
						side = ExObject.eSIDE.RIGHT;
					}
					else
					{
						side = ExObject.eSIDE.LEFT;
					}
					result = side;
				}
				else if (angle > 120f && angle < 240f)
				{
					result = ((this._side == ExObject.eSIDE.LEFT) ? ExObject.eSIDE.LEFT : ExObject.eSIDE.RIGHT);
				}
			}
		}
		else if (this._parent_pig._direction == ExObject.eDIR.DIAGONAL_UPWARD)
		{
			if (this._direction == ExObject.eDIR.DIAGONAL_UPWARD || this._direction == ExObject.eDIR.HORIZONTAL || this._direction == ExObject.eDIR.HORIZONTAL_UPWARD)
			{
				// With a diagonal-upward sow the windows shift with her side. Facing LEFT, RIGHT
				// starts at 45°. Facing RIGHT, RIGHT starts at 0°.
				if (this._parent_pig._side == ExObject.eSIDE.LEFT)
				{
					if (angle >= 45f && angle < 160f)
					{
						result = ExObject.eSIDE.RIGHT;
					}
					else if (angle > 225f && angle < 360f)
					{
						result = ExObject.eSIDE.LEFT;
					}
				}
				else if (this._parent_pig._side == ExObject.eSIDE.RIGHT)
				{
					if (angle >= 0f && angle < 90f)
					{
						result = ExObject.eSIDE.RIGHT;
					}
					else if (angle > 180f && angle < 315f)
					{
						result = ExObject.eSIDE.LEFT;
					}
				}
			}
		}
		else if (this._parent_pig._direction == ExObject.eDIR.HORIZONTAL_UPWARD)
		{
			if (this._direction == ExObject.eDIR.DIAGONAL_UPWARD || this._direction == ExObject.eDIR.HORIZONTAL)
			{
				if (angle > 120f && angle < 240f)
				{
					result = ((this._side == ExObject.eSIDE.RIGHT) ? ExObject.eSIDE.RIGHT : ExObject.eSIDE.LEFT);
				}
				else if ((angle >= 0f && angle < 60f) || (angle > 300f && angle <= 360f))
				{
					result = ((this._side != ExObject.eSIDE.RIGHT) ? ExObject.eSIDE.RIGHT : ExObject.eSIDE.LEFT);
				}
			}
			else if (this._direction == ExObject.eDIR.UPWARD)
			{
				if (angle > 120f && angle < 240f)
				{
					result = ((this._side == ExObject.eSIDE.RIGHT) ? ExObject.eSIDE.RIGHT : ExObject.eSIDE.LEFT);
				}
				else if ((angle >= 0f && angle < 60f) || (angle > 300f && angle <= 360f))
				{
					result = ((this._side != ExObject.eSIDE.RIGHT) ? ExObject.eSIDE.RIGHT : ExObject.eSIDE.LEFT);
				}
			}
		}
		else if (this._parent_pig._direction == ExObject.eDIR.DIAGONAL_DOWNWARD)
		{
			if (this._direction == ExObject.eDIR.DOWNWARD_SIDE || this._direction == ExObject.eDIR.DIAGONAL_DOWNWARD)
			{
				if (angle > 120f && angle < 240f)
				{
					result = ((this._side == ExObject.eSIDE.LEFT) ? ExObject.eSIDE.LEFT : ExObject.eSIDE.RIGHT);
				}
				else if ((angle >= 0f && angle < 60f) || (angle > 300f && angle <= 360f))
				{
					ExObject.eSIDE side2;
					if (this._side == ExObject.eSIDE.LEFT)
					{
						side2 = ExObject.eSIDE.RIGHT;
					}
					else
					{
						side2 = ExObject.eSIDE.LEFT;
					}
					result = side2;
				}
			}
			else if (this._direction == ExObject.eDIR.DOWNWARD)
			{
				if (angle > 120f && angle < 240f)
				{
					result = ExObject.eSIDE.LEFT;
				}
				else if ((angle >= 0f && angle < 60f) || (angle > 300f && angle <= 360f))
				{
					result = ExObject.eSIDE.RIGHT;
				}
			}
		}
		else if (this._parent_pig._direction == ExObject.eDIR.DOWNWARD_SIDE)
		{
			if (this._direction == ExObject.eDIR.DOWNWARD_SIDE || this._direction == ExObject.eDIR.DIAGONAL_DOWNWARD)
			{
				if (angle > 90f && angle < 270f)
				{
					result = ((this._side == ExObject.eSIDE.LEFT) ? ExObject.eSIDE.LEFT : ExObject.eSIDE.RIGHT);
				}
				else if ((angle >= 0f && angle < 90f) || (angle > 270f && angle <= 360f))
				{
					ExObject.eSIDE side3;
					if (this._side == ExObject.eSIDE.LEFT)
					{
						side3 = ExObject.eSIDE.RIGHT;
					}
					else
					{
						side3 = ExObject.eSIDE.LEFT;
					}
					result = side3;
				}
			}
			else if (this._direction == ExObject.eDIR.HORIZONTAL)
			{
				if (angle > 90f && angle < 270f)
				{
					ExObject.eSIDE side4;
					if (this._side == ExObject.eSIDE.LEFT)
					{
						side4 = ExObject.eSIDE.RIGHT;
					}
					else
					{
						side4 = ExObject.eSIDE.LEFT;
					}
					result = side4;
				}
				else if ((angle >= 0f && angle < 90f) || (angle > 270f && angle <= 360f))
				{
					result = ((this._side == ExObject.eSIDE.LEFT) ? ExObject.eSIDE.LEFT : ExObject.eSIDE.RIGHT);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Maps a push angle to the side the piglet rolls toward, by its facing. Each of the seven
	/// listed facings starts at LEFT and switches to RIGHT inside a window, so only a facing
	/// outside them yields IGNORE. For HORIZONTAL, 0–180° inclusive gives RIGHT, so 180° gives
	/// RIGHT and 181° gives LEFT.
	/// </summary>
	private ExObject.eSIDE GetPushedTo(float angle)
	{
		ExObject.eSIDE result = ExObject.eSIDE.IGNORE;
		if (this._direction == ExObject.eDIR.UPWARD || this._direction == ExObject.eDIR.DOWNWARD)
		{
			result = ExObject.eSIDE.LEFT;
			if ((angle >= 0f && angle < 90f) || (angle >= 270f && angle < 360f))
			{
				result = ExObject.eSIDE.RIGHT;
			}
		}
		else if (this._direction == ExObject.eDIR.DIAGONAL_UPWARD)
		{
			result = ExObject.eSIDE.LEFT;
			// Side LEFT and side RIGHT use different arcs for RIGHT. LEFT uses 0–120° or 290–360°,
			// and RIGHT uses 70–240°.
			if (this._side == ExObject.eSIDE.LEFT)
			{
				if ((angle >= 0f && angle < 120f) || (angle >= 290f && angle < 360f))
				{
					result = ExObject.eSIDE.RIGHT;
				}
			}
			else if (this._side == ExObject.eSIDE.RIGHT && angle >= 70f && angle < 240f)
			{
				result = ExObject.eSIDE.RIGHT;
			}
		}
		else if (this._direction == ExObject.eDIR.HORIZONTAL_UPWARD)
		{
			result = ExObject.eSIDE.LEFT;
			if (this._side == ExObject.eSIDE.LEFT)
			{
				if ((angle >= 0f && angle < 140f) || (angle >= 320f && angle < 360f))
				{
					result = ExObject.eSIDE.RIGHT;
				}
			}
			else if (this._side == ExObject.eSIDE.RIGHT && angle >= 45f && angle < 220f)
			{
				result = ExObject.eSIDE.RIGHT;
			}
		}
		else if (this._direction == ExObject.eDIR.HORIZONTAL)
		{
			result = ExObject.eSIDE.LEFT;
			if (angle >= 0f && angle <= 180f)
			{
				result = ExObject.eSIDE.RIGHT;
			}
		}
		else if (this._direction == ExObject.eDIR.DIAGONAL_DOWNWARD)
		{
			result = ExObject.eSIDE.LEFT;
			if (this._side == ExObject.eSIDE.LEFT)
			{
				if ((angle >= 0f && angle < 45f) || (angle >= 220f && angle < 360f))
				{
					result = ExObject.eSIDE.RIGHT;
				}
			}
			else if (this._side == ExObject.eSIDE.RIGHT && angle >= 135f && angle < 315f)
			{
				result = ExObject.eSIDE.RIGHT;
			}
		}
		else if (this._direction == ExObject.eDIR.DOWNWARD_SIDE)
		{
			result = ExObject.eSIDE.LEFT;
			if (this._side == ExObject.eSIDE.LEFT)
			{
				if ((angle >= 0f && angle < 70f) || (angle >= 250f && angle < 360f))
				{
					result = ExObject.eSIDE.RIGHT;
				}
			}
			else if (this._side == ExObject.eSIDE.RIGHT && angle >= 110f && angle < 290f)
			{
				result = ExObject.eSIDE.RIGHT;
			}
		}
		return result;
	}

	/// <summary>
	/// Accepts a callover target unless the piglet is climbing or the STONE_CIRCLE event is on. It
	/// also refuses while the sow is feeding, while this piglet feeds or sleeps, and while it heads
	/// to a teat.
	/// </summary>
	public virtual void Callover(GenericTarget gt, Utils.ePURPOSE purpose)
	{
		if (!this._climb && this._pm._event != PigManager.eEVENT.STONE_CIRCLE)
		{
			if (this._parent_pig._state != ExObject.eSTATE.FEED)
			{
				if (this._state != ExObject.eSTATE.FEED)
				{
					if (this._state != ExObject.eSTATE.SLEEP)
					{
						if (this._feed_state != LittlePig.eFEED_STATE.GOTO_BOOBS)
						{
							// A new target replaces the current one when the current _priority is
							// greater than or equal to the new one. For example, current 3 and new
							// 3 is replaced, while current 2 and new 3 is kept.
							if (this._generic_target == null || this._generic_target._priority >= gt._priority)
							{
								this._generic_target = gt;
								this._force_target.Set(gt.transform.localPosition, purpose);
								// The shortest-path side is computed only on entering
								// TRACKING_FORCE, not on every retarget while the piglet already
								// tracks.
								if (this._sub_state != Pig.eSUB_STATE.TRACKING_FORCE)
								{
									this._sub_state = Pig.eSUB_STATE.TRACKING_FORCE;
									this._chk_collision_side = this.ChkShortestPath();
								}
								this._expect_face_dir = PigAnimation.eFACE_DIR.UP;
								this._chase_pig = 11;
								if (this._state == ExObject.eSTATE.STAY || this._state == ExObject.eSTATE.RUN || this._state == ExObject.eSTATE.WALK)
								{
									if (this._stay_state == ExObject.eSTAY.NORMAL || this._stay_state == ExObject.eSTAY.SITTING)
									{
										// One time in three, a staying, running or walking piglet
										// in a NORMAL or SITTING stay reacts at once. It dashes at
										// speed 25 when d.IsMaster(DATA_ID, RUN_FR, 0) holds.
										if (UnityEngine.Random.Range(0, 3) == 0)
										{
											this.SetPrevState();
											if (d.IsMaster(this.DATA_ID, RUN_FR, 0))
											{
												this.StartDash();
												this._walk_speed = 25f;
											}
											// Caps the play count: values up to 1 stay as they
											// are, and anything larger becomes 1.
											this._play_count = ((this._play_count <= 1) ? this._play_count : 1);
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	public void FinishCallover()
	{
		// The target is always cleared. The forced tracking is undone only while the piglet is
		// still in TRACKING_FORCE, so a sub-state that changed meanwhile is left alone.
		this._generic_target = null;
		if (this._sub_state == Pig.eSUB_STATE.TRACKING_FORCE)
		{
			this._sub_state = Pig.eSUB_STATE.NORMAL;
			this._expect_face_dir = PigAnimation.eFACE_DIR.MAX;
			this._force_target.Ignore();
			this._chk_collision_side = ExObject.eSIDE.IGNORE;
		}
	}

	private void SetFeeling(int time, int probability)
	{
		if (!this._feelings._visible)
		{
			// The bubble shows when Random.Range(0, probability) equals probability / 2. With
			// probability 4 that is a draw of 2, one time in four. With probability 1 the draw is
			// always 0, which equals 1 / 2, so it always shows.
			if (UnityEngine.Random.Range(0, probability) == probability / 2)
			{
				this._feelings.FeelingsMilk(time, 0.8f);
			}
		}
	}

	/// <summary>
	/// A hungry piglet (the little pig's milk level mastered, the stomach below 10 and the sow not
	/// already nursing) wants milk: now and then it shows the milk bubble, and it returns true so
	/// that callers show no heart. Otherwise it returns false.
	/// </summary>
	private bool SetFeelingMilk()
	{
		// A feeding or sleeping piglet, or one already in any feed state, is never treated as
		// hungry here.
		if (this._state == ExObject.eSTATE.FEED || this._state == ExObject.eSTATE.SLEEP || this._feed_state != LittlePig.eFEED_STATE.NONE)
		{
			return false;
		}
		if (!this.d.IsMaster(this.DATA_ID, 16, 0) || this.d.stomach[0] >= 10 || this._parent_pig._state == ExObject.eSTATE.FEED)
		{
			return false;
		}
		// The milk bubble appears on about one call in 300, and only when no feeling is visible.
		// The method still returns true when no bubble is drawn.
		if (!this._feelings._visible && UnityEngine.Random.Range(0, 300) == 150)
		{
			this._feelings.FeelingsMilk(2, 0.8f);
		}
		return true;
	}

	private void SetFeelingHeart(int time, int probability)
	{
		if (!this._feelings._visible)
		{
			// Uses the same draw as SetFeeling: Random.Range(0, probability) must equal
			// probability / 2. The heart is drawn for the current direction.
			if (UnityEngine.Random.Range(0, probability) == probability / 2)
			{
				this._feelings.FeelingsHeart(this._direction, time, 0.8f);
			}
		}
	}
}
