/*
 * Piglet behaviour layered on Pig: every animation setter plays the same clip with one fixed
 * duration on four renderers (body sprite, upper sprite and their two shadows), and every collider
 * setter hands the pose to PigCollider along with the collider transform. DoOink is a call counter
 * that now and then plays a randomly pitched oink. Collision handling runs Avoid, then
 * AvoidIndividual for each overlapping running sibling, and may end in DoStayStruggle or
 * DoStayStruggleStable. These methods share inherited fields such as _state, _stay_state,
 * _feed_state, _force_target and _target, and they write those fields before starting the next
 * animation. AvoidIndividual's return value tells Avoid whether to keep checking further siblings.
 */
using UnityEngine;
using System;

public partial class LittlePig : Pig {

	/// <summary>
	/// The four layers get the same direction, face and 0.9 time, so the body, upper body and both
	/// shadows start sitting together.
	/// </summary>
	protected override void SetSittingStartAnimation(){
		float time = 0.9f;
		SetSittingStart(_sprite     , _direction, _face_dir, time);
		SetSittingStart(_upper_sprite     , _direction, _face_dir, time);
		SetSittingStart(_shadow     , _direction, _face_dir, time);
		SetSittingStart(_upper_shadow     , _direction, _face_dir, time);
	}
	
	/// <summary>
	/// cycle_num is 1 and the time is 1 for all four layers, so the layers share one sitting cycle.
	/// </summary>
	protected override void SetSittingAnimation(){
		float    time = 1f;
		int cycle_num = 1;
		SetSitting(_sprite     , _direction, _face_dir, time, cycle_num);
		SetSitting(_upper_sprite     , _direction, _face_dir, time, cycle_num);
		SetSitting(_shadow     , _direction, _face_dir, time, cycle_num);
		SetSitting(_upper_shadow     , _direction, _face_dir, time, cycle_num);
	}
	
	/// <summary>
	/// The caller passes both ends of the face change, so _face_dir is not read here and is not
	/// changed by this method.
	/// </summary>
	protected override void SetSittingChgAnimation(PigAnimation.eFACE_DIR from, PigAnimation.eFACE_DIR to){
		float time = 0.9f;
		SetSittingChg(_sprite     , _direction, from, to, time);
		SetSittingChg(_upper_sprite     , _direction, from, to, time);
		SetSittingChg(_shadow     , _direction, from, to, time);
		SetSittingChg(_upper_shadow     , _direction, from, to, time);
	}
	
	/// <summary>
	/// This mirrors the start animation with the same 0.9 time, so getting up takes as long as
	/// sitting down.
	/// </summary>
	protected override void SetSittingEndAnimation(){
		float time = 0.9f;
		SetSittingEnd(_sprite     , _direction, _face_dir, time);
		SetSittingEnd(_upper_sprite     , _direction, _face_dir, time);
		SetSittingEnd(_shadow     , _direction, _face_dir, time);
		SetSittingEnd(_upper_shadow     , _direction, _face_dir, time);
	}
	
	protected override void SetScratchAnimation(ExObject.eSIDE legs){
		// The method returns before any layer is touched when d.IsMaster(DATA_ID, 13, 0) fails, so
		// scratching plays on all four layers or on none.
		if(!d.IsMaster(DATA_ID, 13, 0)){
			Log(string.Empty);
			return;
		}
		float time = 0.9f;
		SetScratch(_sprite, _direction, legs, time);
		SetScratch(_upper_sprite, _direction, legs, time);
		SetScratch(_shadow, _direction, legs, time);
		SetScratch(_upper_shadow, _direction, legs, time);
	}
	
	/// <summary>
	/// The look-in start and end clips take only the direction, while the looping and change clips
	/// also take the face direction.
	/// </summary>
	protected void SetLookinStartAnimation(){
		float time = 1f;
		SetLookinStart(_sprite     , _direction, time);
		SetLookinStart(_upper_sprite     , _direction, time);
		SetLookinStart(_shadow     , _direction, time);
		SetLookinStart(_upper_shadow     , _direction, time);
	}
	
	protected void SetLookinAnimation(){
		float time = 1f;
		SetLookin(_sprite     , _direction, _face_dir, time);
		SetLookin(_upper_sprite     , _direction, _face_dir, time);
		SetLookin(_shadow     , _direction, _face_dir, time);
		SetLookin(_upper_shadow     , _direction, _face_dir, time);
	}
	
	/// <summary>
	/// The change runs from the current _face_dir to `to`, and _face_dir itself is not updated
	/// here.
	/// </summary>
	protected void SetLookinChgAnimation(PigAnimation.eFACE_DIR to){
		float time = 1f;
		SetLookinChg(_sprite     , _direction, _face_dir, to, time);
		SetLookinChg(_upper_sprite     , _direction, _face_dir, to, time);
		SetLookinChg(_shadow     , _direction, _face_dir, to, time);
		SetLookinChg(_upper_shadow     , _direction, _face_dir, to, time);
	}
	
	protected void SetLookinEndAnimation(){
		float time = 1f;
		SetLookinEnd(_sprite     , _direction, time);
		SetLookinEnd(_upper_sprite     , _direction, time);
		SetLookinEnd(_shadow     , _direction, time);
		SetLookinEnd(_upper_shadow     , _direction, time);
	}

	protected override void SetTurnCollider(){
		// Nothing happens while _end_frame is 0 or less. Otherwise PigCollider gets the old and
		// new direction and side, the sprite's current frame and the frame span. For example,
		// start 2 and end 8 give a span of 6.
		if(_end_frame > 0){
			int cur_frame = GetFrameNow(_sprite);
			PigCollider.SetLittlePigTurn(_prev_direction, _prev_side, _direction, _side, _collider.transform, cur_frame, _end_frame - _start_frame);
		}
	}
	
	protected override void SetWalkCollider(){
		PigCollider.SetLittlePigWalk(_direction, _collider.transform);
	}
	
	/// <summary>
	/// Running reuses the walking collider shape.
	/// </summary>
	protected override void SetRunCollider(){
		PigCollider.SetLittlePigWalk(_direction, _collider.transform);
	}
	
	protected override void SetStayCollider(){
		PigCollider.SetLittlePigStay(_direction, _collider.transform);
	}
	
	/// <summary>
	/// Sleeping leaves the collider in whatever shape it last had.
	/// </summary>
	protected override void SetSleepCollider(){
	}
	
	private void SetFeedCollider(){
		// NORMAL feeding needs only the piglet's own direction. Every other feed type also passes
		// the parent's direction and the feed type.
		if(_feed_type == Boobs.eFEED_TYPE.NORMAL)PigCollider.SetLittlePigFeedNormal(_direction, _collider.transform, _feed_pos);
		else PigCollider.SetLittlePigFeedType(_parent_pig._direction, _direction, _collider.transform, _feed_type, _feed_pos);
	}
	
	private void DoOink(){
		// Only piglets with no below 5 oink, and none oink during an opening event or while
		// asleep.
		if(no >= 5)return;
		if(d.opening != EventData.eOPENING.NONE)return;
		if(_state == ExObject.eSTATE.SLEEP)return;
		// On every 50th counted call there is a 1-in-10 roll: the integer Range(0, 10) gives 0 to
		// 9, and only 1 plays. The counter resets whether or not the sound played.
		_oink_counter++;
		if(_oink_counter >= 50){
			if(UnityEngine.Random.Range(0, 10) == 1){
				// A float draw of 0.25 gives a pitch of 0.75.
				_audio_oink.pitch = 1 - UnityEngine.Random.Range(0f, 2f);
				PlayOink(1, 4, 0);
			}
			_oink_counter = 0;
		}
	}
	
	//パパと被ったら移動
	protected virtual void DoStayStruggle(Transform other_t){
		// These guards let a struggle start only for a piglet that is not climbing, not turning,
		// has no stay state and has no adjust turn pending.
		if(_climb)return;
		if(_stay_state == ExObject.eSTAY.PLAYFUL_TURN)return;//ターンして避ける
		if(_state == ExObject.eSTATE.TURN)return;
		if(_stay_state != ExObject.eSTAY.NONE)return;//じゃれてるだけ
		if(_adjust_turn_migration.dir != ExObject.eDIR.IGNORE)return;//パパが重なっている時にターンしない
		// STRUGGLE is set before the random choice, so it stays set even when no branch below
		// fires. The guard on _stay_state then blocks repeat calls.
		_stay_state = ExObject.eSTAY.STRUGGLE;//パパと重なり状態（もみくちゃ状態）
		// choice is 0 to 4. With 3, a ride object and rolling allowed, the piglet slides. With 2
		// and rolling allowed, it is pushed or rolls. Any other value dashes, but only when RUN_FR
		// passes.
		int choice = UnityEngine.Random.Range(0, 5);
		if(_geton_obj != null && choice == 3 && IsMasterRolling()){
			Utils.TurnTo(_side, transform);
			SetRollingSlide1Animation(ExObject.eSIDE.IGNORE);
			// Ride and play partners are cleared, so the sliding piglet is no longer tied to
			// another pig.
			InitGetonObj();
			InitPlayfulObj();
		}else if(choice == 2 && IsMasterRolling()){
			InitGetonObj();
			InitPlayfulObj();
			// The angle runs from the other pig to this piglet and decides the push side or a
			// forward roll.
			float angle = Utils.GetAngle(other_t.localPosition, transform.localPosition);
			// A forward roll needs a qualifying angle and a 1-in-5 draw. Otherwise a 1-in-20 draw
			// (10 out of 0 to 19) starts a full roll toward the pushed side, and any other draw
			// only slides that way.
			if(IsRollingForward(angle) && UnityEngine.Random.Range(0, 5) == 1){
				StartRollingForward();
				InitGetonObj();
				InitPlayfulObj();
			}else{
				ExObject.eSIDE to = GetPushedTo(angle);
				if(UnityEngine.Random.Range(0, 20) == 10){
					StartRolling(to, angle);
				}else{
					Utils.TurnTo(_side, transform);
					SetRollingSlide2Animation(to);
				}
			}
		}else if(d.IsMaster(DATA_ID, RUN_FR, 0)){
			InitGetonObj();
			InitPlayfulObj();
			Utils.TurnTo(_side, transform);
			SetDashAnimation(_direction, _face_dir);
		}
	}
	
	/// <summary>
	/// Unlike DoStayStruggle, there is no random pick: the piglet always dashes. The RUN_FR gate
	/// comes first, so a failed gate leaves _stay_state untouched, and partners are cleared before
	/// STRUGGLE is set.
	/// </summary>
	protected virtual void DoStayStruggleStable(Transform other_t){
		if(!d.IsMaster(DATA_ID, RUN_FR, 0))return;
		if(_climb)return;
		if(_stay_state == ExObject.eSTAY.PLAYFUL_TURN)return;//ターンして避ける
		if(_state == ExObject.eSTATE.TURN)return;
		if(_stay_state != ExObject.eSTAY.NONE)return;//じゃれてるだけ
		if(_adjust_turn_migration.dir != ExObject.eDIR.IGNORE)return;//パパが重なっている時にターンしない
		InitGetonObj();
		InitPlayfulObj();
		_stay_state = ExObject.eSTAY.STRUGGLE;//パパと重なり状態（もみくちゃ状態）
		Utils.TurnTo(_side, transform);
		SetDashAnimation(_direction, _face_dir);
	}
	
	/// <summary>
	/// Up to 10 sibling slots are scanned. _collider_list[i] flags contact with sibling i, and the
	/// same index is used into _parent_pig._little_pig. Only running siblings are handled, and the
	/// first false from AvoidIndividual ends the scan.
	/// </summary>
	protected virtual void Avoid(){
		if(_parent_pig._little_pig.Count <= 0)return;
		for(int i = 0; i < 10; i++){
			if(_collider_count <= 0)continue;
			EventLittlePig individual = null;
			if(_collider_list[i]){
				individual = (EventLittlePig)_parent_pig._little_pig[i];
				if(individual.running){
					if(!AvoidIndividual(individual, i)){
						return;
					}
				}
			}
		}
	}

	//子供同士の衝突発生時の対応
	protected virtual bool AvoidIndividual(EventLittlePig other, int index){
		// _chase_pig is set to 11 on every call, before any branch is chosen.
		_chase_pig = 11;
		if(_state == ExObject.eSTATE.FEED){
			// A rolling sibling has reached a nursing piglet.
			if(other._rolling_state != eROLLING_STATE.NONE && _feed_state == eFEED_STATE.FEEDING){//転がってきた場合
				if(other._prev_state == ExObject.eSTATE.FEED){//お乳へ向かっていたのなら
					if(IsRollingForward(other._angle)){
						// The teat is stopped swaying and released before the piglet rolls away,
						// and _feed_pos becomes IGNORE so the release happens only once.
						if(_feed_pos != Boobs.ePOS.IGNORE){
							_parent_pig._boobs.StopSwayBoobs(_feed_pos);
							_parent_pig._boobs.ReleaseBoobs(_feed_pos);
							_feed_pos = Boobs.ePOS.IGNORE;
						}
						StartRollingForward();
					}else{
						ExObject.eSIDE to = GetPushedTo(other._angle);
						// An IGNORE side means there is no push direction, and the piglet keeps
						// feeding.
						if(to != ExObject.eSIDE.IGNORE){
							if(_feed_pos != Boobs.ePOS.IGNORE){
								_parent_pig._boobs.StopSwayBoobs(_feed_pos);
								_parent_pig._boobs.ReleaseBoobs(_feed_pos);
								_feed_pos = Boobs.ePOS.IGNORE;
							}
							StartRolling(to, other._angle);
						}
					}
				}else{
					// A sibling that rolled in from another state only nudges the feeder with a
					// feed-change animation, counted in _pushed_count. This is skipped while a
					// turn animation plays, so the nudge does not restart mid-animation.
					ExObject.eSIDE to = GetPushedTo(other._angle);
					if(to != ExObject.eSIDE.IGNORE && !_turn_animation){
						_pushed_count++;
						PushedOnFeeding(to);
					}
				}
			}else if(_feed_state == eFEED_STATE.START_FEED){
				// A piglet that is just starting to feed shoves an established feeder toward the
				// side opposite its own heading angle.
				if(other._state == eSTATE.FEED && other._feed_state == eFEED_STATE.FEEDING && !other._turn_animation){
					ExObject.eSIDE my_pushed = GetPushedTo(Utils.GetTurnAngle(_angle));
					other.PushedOnFeeding(my_pushed);
				}
			}
		}else{
			// While looking in, the piglet returns false, so Avoid stops checking the remaining
			// siblings.
			if(Tag(eSTAY.TAG_LOOKIN, _stay_state)){
				return false;
			}
			// A sleeping climber ignores the contact.
			if(_state == ExObject.eSTATE.SLEEP && _climb){
				return true;
			}
			// A climbing piglet that is grabbing, against a sibling that is also climbing and
			// grabbing, moves 30% of the step away from the sibling plus a full step away from the
			// parent. A climber that is not grabbing moves only the 30% step. For example, an
			// avoid vector of (1, 0) becomes (0.3, 0).
			if(_climb){
				if(Tag(eSTAY.TAG_GRAB, _stay_state)){
					if(other._climb && Tag(eSTAY.TAG_GRAB, other._stay_state)){
						Vector2 avoid_vector = Utils.GetAvoidPosFromTarget(other.transform.localPosition, transform.localPosition);
						avoid_vector = avoid_vector * 0.3f;
						avoid_vector = avoid_vector + Utils.GetAvoidPosFromTarget(_parent_pig.transform.localPosition, transform.localPosition);
						transform.localPosition = new Vector2(transform.localPosition.x + avoid_vector.x, transform.localPosition.y + avoid_vector.y);
					}
				}else{
					Vector2 avoid_vector = Utils.GetAvoidPosFromTarget(other.transform.localPosition, transform.localPosition);
					avoid_vector = avoid_vector * 0.3f;
					transform.localPosition = new Vector2(transform.localPosition.x + avoid_vector.x, transform.localPosition.y + avoid_vector.y);
				}
			}else if(other._climb && Tag(eSTAY.TAG_GRAB, other._stay_state)){
				Vector2 avoid_vector = Utils.GetAvoidPosFromTarget(other.transform.localPosition, transform.localPosition);
				avoid_vector = avoid_vector * 0.3f;
				if(_climb){
					if(Tag(eSTAY.TAG_GRAB, _stay_state)){
						avoid_vector = avoid_vector + Utils.GetAvoidPosFromTarget(_parent_pig.transform.localPosition, transform.localPosition);
					}
				}
				transform.localPosition = new Vector2(transform.localPosition.x + avoid_vector.x, transform.localPosition.y + avoid_vector.y);
			}
			else if(_stay_state == ExObject.eSTAY.PLAYFUL_TURN){
				Vector2 avoid_vector = Utils.GetAvoidPosFromTarget(other.transform.localPosition, transform.localPosition);
				avoid_vector = avoid_vector * 0.3f;
				transform.localPosition = new Vector2(transform.localPosition.x + avoid_vector.x, transform.localPosition.y + avoid_vector.y);
			}
			else if(_state == ExObject.eSTATE.ROLLING){
				if(other._rolling_state != eROLLING_STATE.NONE){
					Vector2 avoid_vector = Utils.GetAvoidPosFromTarget(other.transform.localPosition, transform.localPosition);
					avoid_vector = avoid_vector * 0.3f;
					transform.localPosition = new Vector2(transform.localPosition.x + avoid_vector.x, transform.localPosition.y + avoid_vector.y);
				}
			}
			else if(other._state == ExObject.eSTATE.STAY && other._stay_state == ExObject.eSTAY.GET_OFF && other.GetFrameNow(other._sprite) >= 8 && (_state == ExObject.eSTATE.STAY || IsMove())){
				ExObject.eSIDE pushed_angle = GetPushedTo(Utils.GetStandardAngle(other._direction, other._side));
				if(pushed_angle != ExObject.eSIDE.IGNORE){
					DoStayStruggle(other.transform);
				}
			}else if(_playful_obj != null && _playful_obj._playful_obj == this){
			}else if(_reserved_state == eSTATE.SLEEP){
			}else if(_state == eSTATE.SLEEP){
			
			}else if(_geton_obj != null){
				//乗っている子供と重なったらお乳にも相手にも戻らない
			}else if(other._state == ExObject.eSTATE.FEED){//お乳の子供と重なり
				// A moving or staying piglet meets a feeding sibling. It can react only when it is
				// not already heading to a teat and neither pig carries a rider.
				if(IsMove() || _state == ExObject.eSTATE.STAY){
					if(_feed_go_boobs_state == eFEED_GO_BOOBS_STATE.NONE){
						if(other._geton_obj == null && _geton_obj == null){
							// Below EXCEPT_GRAB_INTENSITY, the piglet climbs onto the feeder when
							// its own position is inside the feeder's collider, or when it is
							// within 8 units of the feeder's body with its body, nose or face.
							// Returning false stops the sibling scan.
							if(_force_target.boobs < Boobs.ePOS.EXCEPT_GRAB_INTENSITY){
								if(other._collider.GetComponent<Collider2D>().OverlapPoint(transform.position)){
									StartGetOnOtherFeed(other);
									return false;
								}else{
									Pig.ePARTS[] parts = {Pig.ePARTS.BODY, Pig.ePARTS.NOSE, Pig.ePARTS.FACE};
									for(int i = 0; i < parts.Length; i++){
										if(Utils.ColliderContains(other._collider.GetComponent<Collider2D>(), transform.position)
										&& IsPossibleToGetOn(other, Pig.ePARTS.BODY, parts[i], 8f)){
											StartGetOnOtherFeed(other);
											return false;
										}
									}
								}
							}else if(_force_target.boobs != Boobs.ePOS.IGNORE){
								if(_feed_go_boobs_state == eFEED_GO_BOOBS_STATE.DIVE){
									//間に合わない場合は何もしない
								}else{
									// The front angle of the parent's teats is reversed, so it is
									// compared with the heading from the piglet toward the teat
									// area.
									float angle = Utils.GetParentBoobsFrontAngle(_parent_pig);
									Utils.sMigration pig_to_base_angle_migration = Utils.GetMigration(Utils.GetTurnAngle(angle));
									Utils.sMigration base_to_boobs_migration = _force_target.GetMigration(transform.localPosition);
									//子供移動方向とパパ前進方向が完全に一致
									if(pig_to_base_angle_migration.dir == base_to_boobs_migration.dir
									&& pig_to_base_angle_migration.side == base_to_boobs_migration.side
									&& pig_to_base_angle_migration.dir == _direction
									&& pig_to_base_angle_migration.side == _side){
										// When direction and side all match, the piglet dives
										// straight in: it dashes at speed 25, faces front, targets
										// the teat by its nose and enters DIVE.
										_state = eSTATE.DASH;
										_walk_speed = 25f;
										_face_dir = PigAnimation.eFACE_DIR.FRONT;
										SetGetOffAnimation();
										_target = GetBoobsTargetFitNose();
										_feed_go_boobs_state = eFEED_GO_BOOBS_STATE.DIVE;
									}
									//子供移動方向とパパ前進方向がにているがターンしないと行けないケース
									else{
										// Otherwise the target is set 50 units in front of the
										// teat along the front angle. If reaching it needs a
										// different heading, the piglet starts a turn with DASH
										// reserved for afterwards.
										_target = Utils.GetPosFromDistanceAndAngle(_parent_pig._boobs.GetBoobsCorrectPosition(_feed_pos), 50f, angle);
										angle = Utils.GetAngle(transform.localPosition, _target);
										pig_to_base_angle_migration = Utils.GetMigration(angle);
										if(pig_to_base_angle_migration.dir != _direction || pig_to_base_angle_migration.side != _side){
											pig_to_base_angle_migration = Utils.GetNextToTarget(_direction, _side, pig_to_base_angle_migration);
											StartTurn(pig_to_base_angle_migration);
											_reserved_state = eSTATE.DASH;
										}
									}
								}
							}
						}
					}
				}
			}else if(_feed_go_boobs_state != eFEED_GO_BOOBS_STATE.NONE){
				// A piglet already heading to a teat keeps going by reserving a dash.
				_reserved_state = eSTATE.DASH;
			}else if(other._state == ExObject.eSTATE.SLEEP && other._climb){
				// A sleeping climber gets a full avoid step rather than the 30% step.
				Vector2 avoid_vector = Utils.GetAvoidPosFromTarget(other.transform.localPosition, transform.localPosition);
				transform.localPosition = new Vector2(transform.localPosition.x + avoid_vector.x, transform.localPosition.y + avoid_vector.y);
			}else if(other._state == ExObject.eSTATE.SLEEP || other._state == ExObject.eSTATE.WALK || other._state == ExObject.eSTATE.TURN || other._state == ExObject.eSTATE.RUN || other._state == ExObject.eSTATE.ROLLING || (other._state == ExObject.eSTATE.STAY && other._adjust_turn_migration.dir == ExObject.eDIR.IGNORE && (other._stay_state == ExObject.eSTAY.NONE || other._stay_state == ExObject.eSTAY.STRUGGLE))){
				// With _sleep_countdown at 0, a sleeping sibling can make this piglet sleep. A
				// climber falls asleep only while over the parent's flat collider; any other
				// piglet has a 1-in-10 chance.
				if(other._state == ExObject.eSTATE.SLEEP && _sleep_countdown == 0){
					if(_climb){
						if(_parent_pig._flat_collider.OverlapPoint(transform.position)){
							StartSleep();
							return false;
						}
					}else{
						if(UnityEngine.Random.Range(0, 10) == 1){
							StartSleep();
							return false;
						}
					}
				}
				
				// A grab or get-on needs intersecting headings, a sibling with no rider, and this
				// piglet's nose, shoulder or body inside the sibling's collider.
				if(_state != ExObject.eSTATE.TURN && _stay_state != ExObject.eSTAY.PLAYFUL_TURN){
					bool is_grab = false;
					if(other._state == ExObject.eSTATE.SLEEP || other._state == ExObject.eSTATE.ROLLING){
						is_grab = true;
					}
					is_grab = Utils.IsInterSection(_direction, _side, other._direction, other._side);
					if(is_grab && other._geton_obj == null){
						if(Utils.ColliderContains(other._collider.GetComponent<Collider2D>() , PartsWorldPos(Pig.ePARTS.NOSE))
						|| Utils.ColliderContains(other._collider.GetComponent<Collider2D>() , PartsWorldPos(Pig.ePARTS.SHOULDER))
						|| Utils.ColliderContains(other._collider.GetComponent<Collider2D>() , PartsWorldPos(Pig.ePARTS.BODY))
						){
							if(_stay_state == ExObject.eSTAY.NONE || _stay_state == ExObject.eSTAY.STRUGGLE){
								is_grab = true;
								// Getting on needs the nose within 10 units of the sibling's body,
								// or within 6 units of its hip or shoulder. The comparison is
								// strict, so a distance of exactly 10 fails.
								if(!IsPossibleToGetOn(other, Pig.ePARTS.BODY, Pig.ePARTS.NOSE, 10f)
								&& !IsPossibleToGetOn(other, Pig.ePARTS.HIP, Pig.ePARTS.NOSE, 6f)
								&& !IsPossibleToGetOn(other, Pig.ePARTS.SHOULDER, Pig.ePARTS.NOSE, 6f)
								){
									is_grab = false;
								}
								if(is_grab){
									// A playful grab is tried first. If it does not start, the
									// piglet climbs on and the sibling is told through
									// PassiveGetOn.
									if(!StartPlayfulGrab(other)){
										StartGetOn(other);
										other.PassiveGetOn(this);
									}
								}else{
									// When the piglet is too far to get on, a coin flip decides
									// whether it tries a grab, falling back to playing with each
									// other.
									if(UnityEngine.Random.Range(0, 2) == 0){
										if(!StartPlayfulGrab(other)){
											StartPlayfulEachOther(other);
										}
									}
								}
							}
							// This returns true whenever the body parts touch, whether or not any
							// play started.
							return true;
						}
					}
				}
				// On a 1-in-20 draw (2 out of 0 to 19), a piglet with no forced target (pos is
				// zero) stops. One with a forced target steps away and returns false instead.
				if(_state != ExObject.eSTATE.TURN && _stay_state != ExObject.eSTAY.PLAYFUL_TURN && _sub_state != eSUB_STATE.AVOID && UnityEngine.Random.Range(0, 20) == 2){
					if(_force_target.pos == Vector2.zero){
						StartStay(_face_dir);
					}else{
						Vector2 avoid_vector = Utils.GetAvoidPosFromTarget(other.transform.localPosition, transform.localPosition);
						transform.localPosition = new Vector2(transform.localPosition.x + avoid_vector.x, transform.localPosition.y + avoid_vector.y);
						return false;
					}
				}else{
					Vector2 avoid_vector = Utils.GetAvoidPosFromTarget(other.transform.localPosition, transform.localPosition);
					transform.localPosition = new Vector2(transform.localPosition.x + avoid_vector.x, transform.localPosition.y + avoid_vector.y);
				}
			}else if(!_core_collision && _reserved_state != eSTATE.SLEEP && (_state == ExObject.eSTATE.STAY || (_state == ExObject.eSTATE.STAY && other._state != ExObject.eSTATE.STAY))){
				if(!Tag(eSTAY.TAG_GRAB, other._stay_state)){//子供はじゃれ状態ではない
					// The piglet yields when it is farther from the parent than the sibling, or
					// when the sibling touches the core or parent, or when it does not touch the
					// parent itself. It side-steps unless the sibling is getting on or creeping,
					// and then it struggles.
					float dist_self = Vector2.Distance(transform.localPosition, _parent_pig.transform.localPosition);
					float dist_other = Vector2.Distance(other.transform.localPosition, _parent_pig.transform.localPosition);
					if(dist_self > dist_other || other._core_collision || other._parent_collision || !_parent_collision){
						if(other._stay_state != ExObject.eSTAY.GET_ON && other._stay_state != ExObject.eSTAY.CREEPING){
							SetAvoidPos(other);
						}
						DoStayStruggle(other.transform);
					}
				}
			}else if(IsMove() || _state == ExObject.eSTATE.TURN){
				float dist = Vector2.Distance(transform.localPosition, other.transform.localPosition);
				//s2 比較的近い
				if(dist < 100f || _state == ExObject.eSTATE.TURN){
					// While turning, the piglet is nudged 0.1 sideways to its heading, away from
					// the sibling, plus the avoid step. For example, heading up with own x 5 and
					// sibling x 3 gives +0.1 on x.
					if(_state == ExObject.eSTATE.TURN){
						float adjust_x = 0;
						float adjust_y = 0;
						if(_direction == ExObject.eDIR.UPWARD || _direction == ExObject.eDIR.DOWNWARD){
							adjust_x = (transform.localPosition.x > other.transform.localPosition.x) ? 0.1f : -0.1f;
						}else if(_direction == ExObject.eDIR.DIAGONAL_UPWARD || _direction == ExObject.eDIR.HORIZONTAL_UPWARD || _direction == ExObject.eDIR.DIAGONAL_DOWNWARD || _direction == ExObject.eDIR.DOWNWARD_SIDE){
							adjust_x = (transform.localPosition.x > other.transform.localPosition.x) ? 0.1f : -0.1f;
							adjust_y = (transform.localPosition.y > other.transform.localPosition.y) ? 0.1f : -0.1f;
						}else if(_direction == ExObject.eDIR.HORIZONTAL){
							adjust_y = (transform.localPosition.y > other.transform.localPosition.y) ? 0.1f : -0.1f;
						}
						Vector2 avoid_vector = Utils.GetAvoidPosFromTarget(other.transform.localPosition, transform.localPosition);
						transform.localPosition = new Vector2(base.transform.localPosition.x + adjust_x + avoid_vector.x, transform.localPosition.y + adjust_y + avoid_vector.y);
					}else{
						// When the path 0.1 ahead is blocked, the piglet stays. Otherwise it turns
						// one step toward _enable_migration if that differs from its heading.
						if(!ChkEnableMigration (_direction, _side, TargetWorldDistance(0.1f))){
							StartStay(_face_dir);
						}else{
							if(_enable_migration.dir != _direction || _enable_migration.side != _side){
								Utils.sMigration pig_to_base_angle_migration = Utils.GetNextToTarget(_direction, _side, _enable_migration);
								StartTurn(pig_to_base_angle_migration);
							}
						}
					}
				}
				//s3 以下は向かう先の近くく別の子供がいた場合（1度目のチェック）
				else if(_state != ExObject.eSTATE.TURN){
					// A sibling more than 100 units away matters only when it lies within 30
					// degrees of the line to _target. For example, a delta of 20 falls inside.
					// fate is then 0 to 29.
					float obstacle_angle  = Utils.GetAngle(transform.localPosition, other.transform.localPosition);
					float target_angle    = Utils.GetAngle(transform.localPosition, _target);
					float delta = Mathf.DeltaAngle(obstacle_angle, target_angle);
					if(-30 < delta && delta < 30){
						int fate = UnityEngine.Random.Range(0, 30);
						if(_feed_state == eFEED_STATE.NONE && _sub_state != eSUB_STATE.AVOID && _to_face_dir == PigAnimation.eFACE_DIR.MAX){
							// The piglet stops when fate is 5 or less and the sibling touches the
							// parent, when fate is 10 or less and it is walking, or when fate is
							// exactly 28 and it is running or dashing.
							if(fate <= 5 && other._parent_collision){
								_chase_pig = 11;
								// Clearing the forced target and pinning _target to the current
								// position keeps the stopped piglet from heading off again.
								_force_target.Ignore();
								_target = transform.localPosition;
								StartStay(_face_dir);
								return false;
							}else if(fate <= 10 && _state == ExObject.eSTATE.WALK){
								_chase_pig = 11;
								_force_target.Ignore();
								_target = transform.localPosition;
								StartStay(_face_dir);
								return false;
							}else if(fate == 28){
								if(_state == ExObject.eSTATE.RUN || _state == ExObject.eSTATE.DASH){
									_chase_pig = 11;
									_force_target.Ignore();
									_target = transform.localPosition;
									StartStay(_face_dir);
									return false;
								}
							}
						}
					}
				}
			}else{
				// Covers piglets that are neither staying nor moving nor turning, such as those
				// rolling, feeding or sleeping. If it is not tracking, not avoiding, not touching
				// the parent and not about to sleep, a free piglet stops and any other side-steps.
				if(_reserved_state != eSTATE.SLEEP && !Tag(eSUB_STATE.TAG_TRAKING, _sub_state) && _sub_state != eSUB_STATE.AVOID && !_parent_collision){
					if(_feed_state == eFEED_STATE.NONE && _state != ExObject.eSTATE.TURN && _state != ExObject.eSTATE.STAY && _to_face_dir == PigAnimation.eFACE_DIR.MAX){
						_force_target.Ignore();
						_target = transform.localPosition;
						StartStay(_face_dir);
					}else{
						SetAvoidPos(other);
					}
				}else{
					if(_state != ExObject.eSTATE.SLEEP && _reserved_state != ExObject.eSTATE.SLEEP){
						// When awake and not about to sleep, a piglet that is not feeding stops on
						// a 1-in-10 draw. Otherwise it steps away from the parent, keeping its z
						// value.
						if(_feed_state == eFEED_STATE.NONE && UnityEngine.Random.Range(0, 10) == 1){
							_force_target.Ignore();
							_target = transform.localPosition;
							StartStay(_face_dir);
						}else{
							Vector3 pos = Utils.GetAvoidPosFromTarget(_parent_pig.transform.localPosition, transform.localPosition);
							transform.localPosition = new Vector3(transform.localPosition.x + pos.x, transform.localPosition.y + pos.y, transform.localPosition.z);
						}
					}
				}
			}
		}
		// True lets Avoid go on to the next sibling.
		return true;
	}

	/// <summary>
	/// All parts are made visible and _turn_animation is set before the feed-change clip starts.
	/// That flag makes the push checks in AvoidIndividual skip this piglet until it is cleared.
	/// </summary>
	public void PushedOnFeeding(ExObject.eSIDE pushed_to){
		float time = 1f;
		SetPartsVisibleAll();
		_turn_animation = true;
		SetFeedChgAnimation(time, _feed_type);
	}
	
	/// <summary>
	/// When the forced target is the corrected teat position, the target is shifted so the nose,
	/// not the body origin, lands on the teat. For example, a teat 30 units beyond the nose gives a
	/// target 30 units from the body along the same angle.
	/// </summary>
	private Vector2 GetBoobsTargetFitNose(){
		if(_force_target.pos == _parent_pig._boobs.GetBoobsCorrectPosition(_feed_pos)){
			float angle = Utils.GetAngle(PartsPos(ePARTS.NOSE), _force_target.pos);
			float dist  = Vector2.Distance(PartsPos(ePARTS.NOSE), _force_target.pos);
			Vector2 target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, dist, angle);
			return target;
		}else{
			return _force_target.pos;
		}
	}
	
	/// <summary>
	/// Distances use PartsPos for both pigs, and equal to allow_dis counts as too far.
	/// </summary>
	private bool IsPossibleToGetOn(LittlePig other, ePARTS other_parts, ePARTS self_parts, float allow_dis){
		bool possible = false;
		Vector2 parts_pos = other.PartsPos(other_parts);
		Vector2 my_parts  = PartsPos(self_parts);
		if(allow_dis > Vector2.Distance(parts_pos, my_parts)){
			possible = true;
		}
		return possible;
	}
	
	/// <summary>
	/// The side step depends on the sibling's heading. Up or down gives ±0.4 on x. DIAGONAL_UPWARD
	/// or DOWNWARD_SIDE gives ±0.3 on x and ±0.2 on y. HORIZONTAL_UPWARD or DIAGONAL_DOWNWARD gives
	/// ±0.2 on both. Anything else gives ±0.4 on y. The sign points away from the sibling, and
	/// equal coordinates take the negative sign.
	/// </summary>
	private void SetAvoidPos(LittlePig other){
		float dist = Vector2.Distance(transform.localPosition, other.transform.localPosition);
		float adjust_x = 0;
		float adjust_y = 0;
		if(other._direction == ExObject.eDIR.UPWARD || other._direction == ExObject.eDIR.DOWNWARD){
			adjust_x = (transform.localPosition.x > other.transform.localPosition.x) ? 0.4f : -0.4f;
		}else if(other._direction == ExObject.eDIR.DIAGONAL_UPWARD || other._direction == ExObject.eDIR.DOWNWARD_SIDE){
			adjust_x = (transform.localPosition.x > other.transform.localPosition.x) ? 0.3f : -0.3f;
			adjust_y = (transform.localPosition.y > other.transform.localPosition.y) ? 0.2f : -0.2f;
		}else if(other._direction == ExObject.eDIR.HORIZONTAL_UPWARD || other._direction == ExObject.eDIR.DIAGONAL_DOWNWARD){
				adjust_x = (transform.localPosition.x > other.transform.localPosition.x) ? 0.2f : -0.2f;
				adjust_y = (transform.localPosition.y > other.transform.localPosition.y) ? 0.2f : -0.2f;
			
		}else{
			adjust_y = (transform.localPosition.y > other.transform.localPosition.y) ? 0.4f : -0.4f;
		}
		// The raw offset goes through SetAngleCorrect before it is added to the position.
		Vector2 avoid_vector = SetAngleCorrect(adjust_x, adjust_y);
		transform.localPosition = new Vector2(transform.localPosition.x + avoid_vector.x, transform.localPosition.y + avoid_vector.y);
	}
}
