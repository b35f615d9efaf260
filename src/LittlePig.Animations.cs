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

	/// <summary>
	/// Stay idles on one of the face's stay patterns; a piglet about to sleep idles slower.
	/// </summary>
	protected override void SetStayAnimation(ExObject.eDIR dir, PigAnimation.eFACE_DIR face_dir){
		float time = UnityEngine.Random.Range(0.9f, 1.2f);
		int pattern = UnityEngine.Random.Range(0, _gSTAY_PATTERN_NUM[(int)face_dir]);
		if(_reserved_state == ExObject.eSTATE.SLEEP)time *= 0.8f;
		SetStay(_sprite     , dir, face_dir, pattern, time, 1);
		SetStay(_upper_sprite     , dir, face_dir, pattern, time, 1);
		SetStay(_shadow     , dir, face_dir, pattern, time, 1);
		SetStay(_upper_shadow     , dir, face_dir, pattern, time, 1);
	}
	
	protected override void SetStayChgAnimation(ExObject.eDIR dir, PigAnimation.eFACE_DIR from, PigAnimation.eFACE_DIR to){
		float time = 0.9f;
		SetStayChg(_sprite     , dir, from, to, time, 1);
		SetStayChg(_upper_sprite     , dir, from, to, time, 1);
		SetStayChg(_shadow     , dir, from, to, time, 1);
		SetStayChg(_upper_shadow     , dir, from, to, time, 1);
	}
	
	/// <summary>
	/// The walk clip follows the walking speed, so a piglet at speed 10 plays at 0.9 + 0.1.
	/// </summary>
	protected override void SetWalkAnimation(ExObject.eDIR dir, PigAnimation.eFACE_DIR face_dir, int initial_frame, int end_minus_frame){
		float time = _walk_speed * 0.01f + 0.9f;
		SetWalk(_sprite     , initial_frame, end_minus_frame, dir, face_dir, time, 1);
		SetWalk(_upper_sprite     , initial_frame, end_minus_frame, dir, face_dir, time, 1);
		SetWalk(_shadow     , initial_frame, end_minus_frame, dir, face_dir, time, 1);
		SetWalk(_upper_shadow     , initial_frame, end_minus_frame, dir, face_dir, time, 1);
	}
	
	protected override void SetWalkChgAnimation(ExObject.eDIR dir, PigAnimation.eFACE_DIR from, PigAnimation.eFACE_DIR to){
		float time = _walk_speed * 0.01f + 0.9f;
		SetWalkChg(_sprite     , dir, from, to, time, 1);
		SetWalkChg(_upper_sprite     , dir, from, to, time, 1);
		SetWalkChg(_shadow     , dir, from, to, time, 1);
		SetWalkChg(_upper_shadow     , dir, from, to, time, 1);
	}
	
	protected override int GetWalkChgFrame(ExObject.eDIR dir, PigAnimation.eFACE_DIR from, PigAnimation.eFACE_DIR to){
		return GetWalkChgFrame(_sprite, dir, from, to);
	}
	
	protected override void SetRunAnimation(ExObject.eDIR dir, PigAnimation.eFACE_DIR face_dir){
		float time = _walk_speed * 0.02f + 0.8f;
		SetRun(_sprite     , dir, face_dir, time, 1);
		SetRun(_upper_sprite     , dir, face_dir, time, 1);
		SetRun(_shadow     , dir, face_dir, time, 1);
		SetRun(_upper_shadow     , dir, face_dir, time, 1);
	}
	
	protected override void SetRunChgAnimation(ExObject.eDIR dir, PigAnimation.eFACE_DIR from, PigAnimation.eFACE_DIR to){
		float time = _walk_speed * 0.02f + 0.8f;
		SetRunChg(_sprite     , dir, from, to, time, 1);
		SetRunChg(_upper_sprite     , dir, from, to, time, 1);
		SetRunChg(_shadow     , dir, from, to, time, 1);
		SetRunChg(_upper_shadow     , dir, from, to, time, 1);
	}
	
	/// <summary>
	/// A piglet turns with its own short turn clip, from _prev_direction to _direction.
	/// </summary>
	protected override void SetTurnAnimation(){
		float time = 1f;
		SetLittlePigTurn(_sprite     , _prev_direction, _direction, _side, _face_dir, time);
		SetLittlePigTurn(_upper_sprite     , _prev_direction, _direction, _side, _face_dir, time);
		SetLittlePigTurn(_shadow     , _prev_direction, _direction, _side, _face_dir, time);
		SetLittlePigTurn(_upper_shadow     , _prev_direction, _direction, _side, _face_dir, time);
	}
	
	/// <summary>
	/// The turn after a dash plays the same clip half again as fast.
	/// </summary>
	protected void SetFastTurnAnimation(){
		float time = 1.5f;
		SetLittlePigTurn(_sprite     , _prev_direction, _direction, _side, _face_dir, time);
		SetLittlePigTurn(_upper_sprite     , _prev_direction, _direction, _side, _face_dir, time);
		SetLittlePigTurn(_shadow     , _prev_direction, _direction, _side, _face_dir, time);
		SetLittlePigTurn(_upper_shadow     , _prev_direction, _direction, _side, _face_dir, time);
	}
	
	protected override void SetRunTurnAnimation(){
		float time = _walk_speed * 0.02f + 0.7f;
		SetRunTurn(_sprite     , _prev_direction, _direction, _side, _face_dir, time);
		SetRunTurn(_upper_sprite     , _prev_direction, _direction, _side, _face_dir, time);
		SetRunTurn(_shadow     , _prev_direction, _direction, _side, _face_dir, time);
		SetRunTurn(_upper_shadow     , _prev_direction, _direction, _side, _face_dir, time);
	}
	
	protected override void SetDashAnimation(ExObject.eDIR dir, PigAnimation.eFACE_DIR face_dir){
		float time = 1.2f;
		SetDash(_sprite     , dir, face_dir, time, 1);
		SetDash(_upper_sprite     , dir, face_dir, time, 1);
		SetDash(_shadow     , dir, face_dir, time, 1);
		SetDash(_upper_shadow     , dir, face_dir, time, 1);
	}
	
	protected override void SetDashChgAnimation(ExObject.eDIR dir, PigAnimation.eFACE_DIR f, PigAnimation.eFACE_DIR to_f){
		float time = 1.2f;
		SetDashChg(_sprite     , dir, f, to_f, time, 1);
		SetDashChg(_upper_sprite     , dir, f, to_f, time, 1);
		SetDashChg(_shadow     , dir, f, to_f, time, 1);
		SetDashChg(_upper_shadow     , dir, f, to_f, time, 1);
	}
	
	/// <summary>
	/// The dash turn is part of the run clip of the direction the piglet turns from.
	/// </summary>
	protected override void SetDashTurnAnimation(){
		float time = 1.2f;
		SetDashTurn(_sprite     , _prev_direction, _face_dir, time);
		SetDashTurn(_upper_sprite     , _prev_direction, _face_dir, time);
		SetDashTurn(_shadow     , _prev_direction, _face_dir, time);
		SetDashTurn(_upper_shadow     , _prev_direction, _face_dir, time);
	}
	
	/// <summary>
	/// The piglet sleep clips take the pose chosen in StartSleep; `from` is not used by them.
	/// </summary>
	protected override void SetSleepToAnimation(PigAnimation.eSLEEP_POSE from){
		float time = 0.8f;
		SetLittlePigSleepTo(_sprite     , _direction, _sleep_pose, time);
		SetLittlePigSleepTo(_upper_sprite     , _direction, _sleep_pose, time);
		SetLittlePigSleepTo(_shadow     , _direction, _sleep_pose, time);
		SetLittlePigSleepTo(_upper_shadow     , _direction, _sleep_pose, time);
	}
	
	protected override void SetSleepAnimation(){
		float time = 0.5f;
		SetLittlePigSleep(_sprite     , _direction, _sleep_pose, time, 1);
		SetLittlePigSleep(_upper_sprite     , _direction, _sleep_pose, time, 1);
		SetLittlePigSleep(_shadow     , _direction, _sleep_pose, time, 1);
		SetLittlePigSleep(_upper_shadow     , _direction, _sleep_pose, time, 1);
	}
	
	protected override void SetWakeupAnimation(){
		float time = 0.8f;
		SetLittlePigWakeup(_sprite     , _direction, _sleep_pose, time);
		SetLittlePigWakeup(_upper_sprite     , _direction, _sleep_pose, time);
		SetLittlePigWakeup(_shadow     , _direction, _sleep_pose, time);
		SetLittlePigWakeup(_upper_shadow     , _direction, _sleep_pose, time);
	}
	
	/// <summary>
	/// Hibernation holds one frame of the sleep clip, as the sow's does.
	/// </summary>
	private void SetHibernationAnimation(){
		SetHibernation(_sprite);
		SetHibernation(_upper_sprite);
		SetHibernation(_shadow);
		SetHibernation(_upper_shadow);
	}
	
	/// <summary>
	/// The grab clips follow the face: FRONT plays the side-on grab, any other face the one from
	/// behind. The end clip is the start clip played backward.
	/// </summary>
	protected void SetGrabStartAnimation(){
		float time = 1f;
		SetGrabStart(_sprite     , _direction, _face_dir, time);
		SetGrabStart(_upper_sprite     , _direction, _face_dir, time);
		SetGrabStart(_shadow     , _direction, _face_dir, time);
		SetGrabStart(_upper_shadow     , _direction, _face_dir, time);
	}
	
	protected void SetGrabAnimation(){
		float time = 1f;
		SetGrab(_sprite     , _direction, _face_dir, time);
		SetGrab(_upper_sprite     , _direction, _face_dir, time);
		SetGrab(_shadow     , _direction, _face_dir, time);
		SetGrab(_upper_shadow     , _direction, _face_dir, time);
	}
	
	protected void SetGrabWalkAnimation(){
		float time = 1f;
		SetGrabWalk(_sprite     , _direction, _face_dir, time);
		SetGrabWalk(_upper_sprite     , _direction, _face_dir, time);
		SetGrabWalk(_shadow     , _direction, _face_dir, time);
		SetGrabWalk(_upper_shadow     , _direction, _face_dir, time);
	}
	
	protected void SetGrabEndAnimation(){
		float time = 1f;
		SetGrabEnd(_sprite     , _direction, _face_dir, time);
		SetGrabEnd(_upper_sprite     , _direction, _face_dir, time);
		SetGrabEnd(_shadow     , _direction, _face_dir, time);
		SetGrabEnd(_upper_shadow     , _direction, _face_dir, time);
	}
	
	protected void SetJumpAnimation(){
		float time = 1f;
		SetJump(_sprite     , _direction, _face_dir, time, 1);
		SetJump(_upper_sprite     , _direction, _face_dir, time, 1);
		SetJump(_shadow     , _direction, _face_dir, time, 1);
		SetJump(_upper_shadow     , _direction, _face_dir, time, 1);
	}
	
	protected void SetPlayfulAnimation(){
		float time = 1f;
		SetPlayful(_sprite     , _direction, _face_dir, time, 1);
		SetPlayful(_upper_sprite     , _direction, _face_dir, time, 1);
		SetPlayful(_shadow     , _direction, _face_dir, time, 1);
		SetPlayful(_upper_shadow     , _direction, _face_dir, time, 1);
	}
	
	protected void SetPlayfulType1Animation(){
		float time = 1f;
		SetPlayfulType1(_sprite     , _direction, time, 1);
		SetPlayfulType1(_upper_sprite     , _direction, time, 1);
		SetPlayfulType1(_shadow     , _direction, time, 1);
		SetPlayfulType1(_upper_shadow     , _direction, time, 1);
	}
	
	protected void SetPlayfulType2Animation(){
		float time = 1f;
		SetPlayfulType2(_sprite     , _direction, time, 1);
		SetPlayfulType2(_upper_sprite     , _direction, time, 1);
		SetPlayfulType2(_shadow     , _direction, time, 1);
		SetPlayfulType2(_upper_shadow     , _direction, time, 1);
	}
	
	/// <summary>
	/// The playful turn plays from the clip of prev_dir; the caller has already set the new
	/// direction.
	/// </summary>
	protected void SetPlayfulTurnAnimation(ExObject.eDIR dir, ExObject.eDIR prev_dir, ExObject.eSIDE side){
		float time = 1f;
		SetPlayfulTurn(_sprite     , dir, prev_dir, side, time);
		SetPlayfulTurn(_upper_sprite     , dir, prev_dir, side, time);
		SetPlayfulTurn(_shadow     , dir, prev_dir, side, time);
		SetPlayfulTurn(_upper_shadow     , dir, prev_dir, side, time);
	}
	
	protected void SetGetOnAnimation(){
		float time = 1f;
		SetGetOn(_sprite     , _direction, time);
		SetGetOn(_upper_sprite     , _direction, time);
		SetGetOn(_shadow     , _direction, time);
		SetGetOn(_upper_shadow     , _direction, time);
	}
	
	protected void SetGetOnTurnAnimation(ExObject.eDIR prev_dir, ExObject.eDIR dir, ExObject.eSIDE side){
		float time = 1f;
		SetGetOnTurn(_sprite     , prev_dir, dir, side, time);
		SetGetOnTurn(_upper_sprite     , prev_dir, dir, side, time);
		SetGetOnTurn(_shadow     , prev_dir, dir, side, time);
		SetGetOnTurn(_upper_shadow     , prev_dir, dir, side, time);
	}
	
	protected void SetGetOffAnimation(){
		float time = 1f;
		SetGetOff(_sprite     , _direction, time);
		SetGetOff(_upper_sprite     , _direction, time);
		SetGetOff(_shadow     , _direction, time);
		SetGetOff(_upper_shadow     , _direction, time);
	}
	
	protected void SetCreepAnimation(){
		float time = 1f;
		SetCreep(_sprite     , _direction, time, 1);
		SetCreep(_upper_sprite     , _direction, time, 1);
		SetCreep(_shadow     , _direction, time, 1);
		SetCreep(_upper_shadow     , _direction, time, 1);
	}
	
	protected void SetCreep2Animation(){
		float time = 1f;
		SetCreep2(_sprite     , _direction, time, 1);
		SetCreep2(_upper_sprite     , _direction, time, 1);
		SetCreep2(_shadow     , _direction, time, 1);
		SetCreep2(_upper_shadow     , _direction, time, 1);
	}
	
	/// <summary>
	/// Called right after SetDirection, so the creep turns from _prev_direction to _direction.
	/// </summary>
	protected void SetCreepTurnAnimation(){
		float time = 1f;
		SetCreepTurn(_sprite     , _prev_direction, _direction, _side, time);
		SetCreepTurn(_upper_sprite     , _prev_direction, _direction, _side, time);
		SetCreepTurn(_shadow     , _prev_direction, _direction, _side, time);
		SetCreepTurn(_upper_shadow     , _prev_direction, _direction, _side, time);
	}
	
	/// <summary>
	/// A NORMAL teat motion plays the piglet's own feed clip; a typed one plays the clip that goes
	/// with the sow's direction and the teat.
	/// </summary>
	protected void SetStartFeedAnimation(){
		float time = 1f;
		Boobs.sFeedMotion motion = _parent_pig._boobs.GetFeedMotion(_direction, _side, _feed_pos);
		if(motion.type == Boobs.eFEED_TYPE.NORMAL){
			SetStartFeed(_sprite     , _direction, _feed_pos, time);
			SetStartFeed(_upper_sprite     , _direction, _feed_pos, time);
			SetStartFeed(_shadow     , _direction, _feed_pos, time);
			SetStartFeed(_upper_shadow     , _direction, _feed_pos, time);
		}else{
			SetStartFeedType(_sprite     , _parent_pig._direction, _parent_pig._side, _feed_pos, time);
			SetStartFeedType(_upper_sprite     , _parent_pig._direction, _parent_pig._side, _feed_pos, time);
			SetStartFeedType(_shadow     , _parent_pig._direction, _parent_pig._side, _feed_pos, time);
			SetStartFeedType(_upper_shadow     , _parent_pig._direction, _parent_pig._side, _feed_pos, time);
		}
	}
	
	/// <summary>
	/// One loop of suckling, with the clip of the current feed type.
	/// </summary>
	private void SetFeedAnimation(){
		float time = 1f;
		if(_feed_type == Boobs.eFEED_TYPE.NORMAL){
			SetFeed(_sprite     , _direction, _feed_pos, time, 1);
			SetFeed(_upper_sprite     , _direction, _feed_pos, time, 1);
			SetFeed(_shadow     , _direction, _feed_pos, time, 1);
			SetFeed(_upper_shadow     , _direction, _feed_pos, time, 1);
		}else{
			SetFeedType(_sprite     , _parent_pig._direction, _feed_pos, _feed_type, time, 1);
			SetFeedType(_upper_sprite     , _parent_pig._direction, _feed_pos, _feed_type, time, 1);
			SetFeedType(_shadow     , _parent_pig._direction, _feed_pos, _feed_type, time, 1);
			SetFeedType(_upper_shadow     , _parent_pig._direction, _feed_pos, _feed_type, time, 1);
		}
	}
	
	private void SetFeedSpecificAnimation(){
		float time = 1f;
		SetFeedSpecific(_sprite     , _parent_pig._direction, _feed_pos, time);
		SetFeedSpecific(_upper_sprite     , _parent_pig._direction, _feed_pos, time);
		SetFeedSpecific(_shadow     , _parent_pig._direction, _feed_pos, time);
		SetFeedSpecific(_upper_shadow     , _parent_pig._direction, _feed_pos, time);
	}
	
	/// <summary>
	/// The change between the A and B feed poses; from B the clip plays backward.
	/// </summary>
	protected void SetFeedChgAnimation(float time, Boobs.eFEED_TYPE from){
		SetFeedChg(_sprite     , _parent_pig._direction, _feed_pos, from, time);
		SetFeedChg(_upper_sprite     , _parent_pig._direction, _feed_pos, from, time);
		SetFeedChg(_shadow     , _parent_pig._direction, _feed_pos, from, time);
		SetFeedChg(_upper_shadow     , _parent_pig._direction, _feed_pos, from, time);
	}
	
	/// <summary>
	/// The push sways toward pushed_to and back. It starts from _pushed_frame, so a push that
	/// lands while the last one still plays carries on from the frame it had reached.
	/// </summary>
	protected void SetFeedPushedAnimation(float time, ExObject.eSIDE pushed_to){
		Script_SpriteStudio_Root.PlayStyle style = Script_SpriteStudio_Root.PlayStyle.PINGPONG;
		SetFeedPushed(_sprite     , _pushed_frame, style, _direction, _feed_pos, pushed_to, time);
		SetFeedPushed(_upper_sprite     , _pushed_frame, style, _direction, _feed_pos, pushed_to, time);
		SetFeedPushed(_shadow     , _pushed_frame, style, _direction, _feed_pos, pushed_to, time);
		SetFeedPushed(_upper_shadow     , _pushed_frame, style, _direction, _feed_pos, pushed_to, time);
	}
	
	protected void SetRollingAnimation(ExObject.eSIDE rolling_to){
		float time = 1f;
		SetRolling(_sprite     , _direction, rolling_to, time);
		SetRolling(_upper_sprite     , _direction, rolling_to, time);
		SetRolling(_shadow     , _direction, rolling_to, time);
		SetRolling(_upper_shadow     , _direction, rolling_to, time);
	}
	
	/// <summary>
	/// The first slide clip has no side of its own; rolling_to is kept for the callers' symmetry
	/// with SetRollingSlide2Animation.
	/// </summary>
	protected void SetRollingSlide1Animation(ExObject.eSIDE rolling_to){
		float time = 1f;
		SetRollingSlide1(_sprite     , _direction, time);
		SetRollingSlide1(_upper_sprite     , _direction, time);
		SetRollingSlide1(_shadow     , _direction, time);
		SetRollingSlide1(_upper_shadow     , _direction, time);
	}
	
	protected void SetRollingSlide2Animation(ExObject.eSIDE rolling_to){
		float time = 1f;
		SetRollingSlide2(_sprite     , _direction, rolling_to, time);
		SetRollingSlide2(_upper_sprite     , _direction, rolling_to, time);
		SetRollingSlide2(_shadow     , _direction, rolling_to, time);
		SetRollingSlide2(_upper_shadow     , _direction, rolling_to, time);
	}
	
	/// <summary>
	/// The rolling turn clips come from the direction the roll starts in (anim_dir); a negative
	/// speed plays them backward.
	/// </summary>
	protected void SetRollingTurnAnimation(ExObject.eDIR anim_dir, ExObject.eDIR dir_1, ExObject.eDIR dir_2, float speed){
		SetRollingTurn(_sprite     , anim_dir, dir_1, dir_2, speed);
		SetRollingTurn(_upper_sprite     , anim_dir, dir_1, dir_2, speed);
		SetRollingTurn(_shadow     , anim_dir, dir_1, dir_2, speed);
		SetRollingTurn(_upper_shadow     , anim_dir, dir_1, dir_2, speed);
	}
	
	protected void SetRollingTurnLongerStartAnimation(ExObject.eDIR anim_dir, ExObject.eDIR dir_1, ExObject.eDIR dir_2, float speed){
		SetRollingTurnLongerStart(_sprite     , anim_dir, dir_1, dir_2, speed);
		SetRollingTurnLongerStart(_upper_sprite     , anim_dir, dir_1, dir_2, speed);
		SetRollingTurnLongerStart(_shadow     , anim_dir, dir_1, dir_2, speed);
		SetRollingTurnLongerStart(_upper_shadow     , anim_dir, dir_1, dir_2, speed);
	}
	
	private void SetRollingTurnLongerAnimation(ExObject.eDIR anim_dir, ExObject.eDIR dir_1, ExObject.eDIR dir_2, float speed){
		SetRollingTurnLonger(_sprite     , anim_dir, dir_1, dir_2, speed, 1);
		SetRollingTurnLonger(_upper_sprite     , anim_dir, dir_1, dir_2, speed, 1);
		SetRollingTurnLonger(_shadow     , anim_dir, dir_1, dir_2, speed, 1);
		SetRollingTurnLonger(_upper_shadow     , anim_dir, dir_1, dir_2, speed, 1);
	}
	
	private void SetRollingTurnLongerEndAnimation(ExObject.eDIR anim_dir, ExObject.eDIR dir_1, ExObject.eDIR dir_2, float speed){
		SetRollingTurnLongerEnd(_sprite     , anim_dir, dir_1, dir_2, speed);
		SetRollingTurnLongerEnd(_upper_sprite     , anim_dir, dir_1, dir_2, speed);
		SetRollingTurnLongerEnd(_shadow     , anim_dir, dir_1, dir_2, speed);
		SetRollingTurnLongerEnd(_upper_shadow     , anim_dir, dir_1, dir_2, speed);
	}
	
	protected void SetRollingLongerStartAnimation(ExObject.eSIDE rolling_to, bool creep_side){
		float time = 1f;
		SetRollingLongerStart(_sprite     , _direction, rolling_to, creep_side, time);
		SetRollingLongerStart(_upper_sprite     , _direction, rolling_to, creep_side, time);
		SetRollingLongerStart(_shadow     , _direction, rolling_to, creep_side, time);
		SetRollingLongerStart(_upper_shadow     , _direction, rolling_to, creep_side, time);
	}
	
	private void SetRollingLongerAnimation(bool creep_side){
		float time = 1f;
		SetRollingLonger(_sprite     , _direction, creep_side, time, 1);
		SetRollingLonger(_upper_sprite     , _direction, creep_side, time, 1);
		SetRollingLonger(_shadow     , _direction, creep_side, time, 1);
		SetRollingLonger(_upper_shadow     , _direction, creep_side, time, 1);
	}
	
	private void SetRollingLongerEndAnimation(ExObject.eSIDE rolling_to, bool creep_side){
		float time = 1f;
		SetRollingLongerEnd(_sprite     , _direction, rolling_to, creep_side, time);
		SetRollingLongerEnd(_upper_sprite     , _direction, rolling_to, creep_side, time);
		SetRollingLongerEnd(_shadow     , _direction, rolling_to, creep_side, time);
		SetRollingLongerEnd(_upper_shadow     , _direction, rolling_to, creep_side, time);
	}
	
	protected void SetRollingForwardAnimation(){
		float time = 1f;
		SetRollingForward(_sprite     , _direction, time);
		SetRollingForward(_upper_sprite     , _direction, time);
		SetRollingForward(_shadow     , _direction, time);
		SetRollingForward(_upper_shadow     , _direction, time);
	}
	
	protected void SetClouchyStartAnimation(){
		float time = 1f;
		SetClouchyStart(_sprite     , _direction, time);
		SetClouchyStart(_upper_sprite     , _direction, time);
		SetClouchyStart(_shadow     , _direction, time);
		SetClouchyStart(_upper_shadow     , _direction, time);
	}
	
	private void SetClouchyAnimation(){
		float time = 1f;
		SetClouchy(_sprite     , _direction, time);
		SetClouchy(_upper_sprite     , _direction, time);
		SetClouchy(_shadow     , _direction, time);
		SetClouchy(_upper_shadow     , _direction, time);
	}
	
	private void SetClouchyEndAnimation(bool rewind){
		float time = 1f;
		SetClouchyEnd(_sprite     , _direction, time, rewind);
		SetClouchyEnd(_upper_sprite     , _direction, time, rewind);
		SetClouchyEnd(_shadow     , _direction, time, rewind);
		SetClouchyEnd(_upper_shadow     , _direction, time, rewind);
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
	
	/// <summary>
	/// Going to sleep and waking up use the sleeping-stay shape for the pose.
	/// </summary>
	protected override void SetSleepToCollider(){
		PigCollider.SetLittlePigSleepStay(_direction, _collider.transform, _sleep_pose);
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
		if(d.opening != Data.eOPENING.OFF)return;
		if(_state == ExObject.eSTATE.SLEEP)return;
		// On every 50th counted call there is a 1-in-10 roll: the integer Range(0, 10) gives 0 to
		// 9, and only 1 plays. The counter resets whether or not the sound played.
		_oink_counter++;
		if(_oink_counter >= 50){
			if(UnityEngine.Random.Range(0, 10) == 1){
				// A float draw of 0.15 gives a pitch of 0.85.
				_audio_oink.pitch = 1 - UnityEngine.Random.Range(0f, 0.2f);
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
		if(_stay_state != ExObject.eSTAY.NORMAL)return;//じゃれてるだけ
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
		if(_stay_state != ExObject.eSTAY.NORMAL)return;//じゃれてるだけ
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
			LittlePig individual = null;
			if(_collider_list[i]){
				individual = (LittlePig)_parent_pig._little_pig[i];
				if(individual.running){
					if(!AvoidIndividual(individual, i)){
						return;
					}
				}
			}
		}
	}

	//子供同士の衝突発生時の対応
	protected virtual bool AvoidIndividual(LittlePig other, int index){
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
							// Below BTM_LL (a top-row teat), the piglet climbs onto the feeder when
							// its own position is inside the feeder's collider, or when it is
							// within 8 units of the feeder's body with its body, nose or face.
							// Returning false stops the sibling scan.
							if(_force_target.boobs < Boobs.ePOS.BTM_LL){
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
			}else if(other._state == ExObject.eSTATE.SLEEP || other._state == ExObject.eSTATE.WALK || other._state == ExObject.eSTATE.TURN || other._state == ExObject.eSTATE.RUN || other._state == ExObject.eSTATE.ROLLING || (other._state == ExObject.eSTATE.STAY && other._adjust_turn_migration.dir == ExObject.eDIR.IGNORE && (other._stay_state == ExObject.eSTAY.NORMAL || other._stay_state == ExObject.eSTAY.STRUGGLE))){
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
							if(_stay_state == ExObject.eSTAY.NORMAL || _stay_state == ExObject.eSTAY.STRUGGLE){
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
