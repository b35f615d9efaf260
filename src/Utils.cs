/*
 * Static helpers for a Unity 2D scene with pigs. They cover timestamped logging, null-guarded
 * SpriteStudio animation calls, and conversion between world space and the local space of a scene
 * object named "View". They also hold angle and collision geometry and the facing system, where
 * each facing is an eDIR with an eSIDE. Bearings from GetAngle are in degrees in [0,360).
 * GetMigration sorts them into an sMigration, and the GetNextTo* family steps a current facing one
 * call at a time toward a target facing. The shared state is the lazily cached View transform and
 * two static lookup tables indexed by casting enums to int.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;

public static class Utils
{
	/// <summary>
	/// Seven-by-two-by-two table of angles in degrees, read only by GetParentSleepAvoidAngle and
	/// GetParentBoobsFrontAngle as [direction, parent side, side]. The casts index it directly, so
	/// any eDIR passed must convert to 0–6 and any eSIDE to 0 or 1, or the lookup throws
	/// IndexOutOfRangeException.
	/// </summary>
	static readonly int[,,] _gFORCE_POS_ANGLE =
	{
		{{200, 30},{150, 340}},
		{{180, 0}, {0, 180}},
		{{270, 90},{90, 270}},
		{{180, 0}, {0, 180}},
		{{120, 310},{230, 40}},
		{{240, 60},{120, 290}},
		{{160, 340},{200, 20}}
	};
	/// <summary>
	/// Cached Transform of the object named "View", filled on first use by ViewObj or any Inverse*
	/// conversion. If no such object exists, GameObject.Find returns null and reading .transform
	/// throws NullReferenceException.
	/// </summary>
	public static Transform _view_obj;

	/// <summary>
	/// Appends only the millisecond part of the current clock time (0–999), not a full timestamp,
	/// so it orders log lines within a second at most.
	/// </summary>
	public static void Log(object message)
	{
		Debug.Log(message + " t:" + DateTime.Now.Millisecond);
	}

	/// <summary>
	/// Returns the index of the smallest element, not its value. The comparison is strict, so on a
	/// tie the first index wins. An empty array returns 0, and NaN entries are never chosen because
	/// every comparison with NaN is false.
	/// </summary>
	public static int Min(float[] value)
	{
		float min = float.MaxValue;
		int min_no = 0;

		for(int i = 0; i < value.Length; i++)
		{
			if(min > value[i])
			{
				min = value[i];
				min_no = i;
			}
		}

		return min_no;
	}

	/// <summary>
	/// Forwards every argument unchanged to the sprite's AnimationPlay, and does nothing when the
	/// sprite reference is null.
	/// </summary>
	public static void AnimationPlay(
		Script_SpriteStudio_Root sprite, 
    	int No, int TimesPlay, int FrameInitial, float RateTime, Script_SpriteStudio_Root.PlayStyle KindStylePlay,
    	string LabelStart, int FrameOffsetStart, string LabelEnd, int FrameOffsetEnd)
	{
		if(sprite != null){
			sprite.AnimationPlay(No, TimesPlay, FrameInitial, 
				RateTime, KindStylePlay, LabelStart, FrameOffsetStart, LabelEnd, FrameOffsetEnd);
		}
	}

	/// <summary>
	/// Returns -1 when the sprite is null; otherwise returns whatever index SpriteStudio reports
	/// for the animation name.
	/// </summary>
	public static int AnimationNo(Script_SpriteStudio_Root sprite, string str)
	{
		if(sprite != null){
			return sprite.IndexGetAnimation(str);
		}
		return -1;
	}

	/// <summary>
	/// Finds a direct child by name or path under self and returns the SpriteStudio root found from
	/// it.
	/// </summary>
	public static Script_SpriteStudio_Root GetChildSpriteStudioRoot(GameObject self, string child_name)
	{
		// Transform.Find returns null for a missing child, so a wrong name throws
		// NullReferenceException here rather than returning null.
		GameObject child = self.transform.Find(child_name).gameObject;
		Script_SpriteStudio_Root retSpriteStudio = Library_SpriteStudio.Utility.Parts.RootGetChild(child);
		return retSpriteStudio;
	}

	/// <summary>
	/// Returns the View GameObject, looking it up by name only the first time and reusing the
	/// cached transform afterwards.
	/// </summary>
	public static GameObject ViewObj()
	{
		if(_view_obj == null){
			_view_obj = GameObject.Find("View").transform;
		}
		return _view_obj.gameObject;
	}

	/// <summary>
	/// Converts a world point into View-local coordinates and drops the resulting z. The Vector2
	/// argument widens to a Vector3 with z = 0 before the transform is applied.
	/// </summary>
	public static Vector2 InverseToLocalPosition(Vector2 position)
	{
		if(_view_obj == null){
			_view_obj = GameObject.Find("View").transform;
		}
		Vector3 pos = _view_obj.InverseTransformPoint(position);
		return new Vector2(pos.x, pos.y);
	}

	/// <summary>
	/// Inverse of the Vector2 InverseToLocalPosition: treats the input as View-local with z = 0 and
	/// returns the full world-space Vector3.
	/// </summary>
	public static Vector3 InverseToWorldPosition(Vector2 position)
	{
		if(_view_obj == null){
			_view_obj = GameObject.Find("View").transform;
		}
		return _view_obj.TransformPoint(position);
	}

	/// <summary>
	/// Same as the Vector2 overload but keeps the local z, so a point's depth relative to View
	/// survives the conversion.
	/// </summary>
	public static Vector3 InverseToLocalPosition(Vector3 position)
	{
		if(_view_obj == null){
			_view_obj = GameObject.Find("View").transform;
		}
		Vector3 pos = _view_obj.InverseTransformPoint(position);
		return pos;
	}

	public static Vector3 InverseToWorldPosition(Vector3 position)
	{
		if(_view_obj == null){
			_view_obj = GameObject.Find("View").transform;
		}
		return _view_obj.TransformPoint(position);
	}

	/// <summary>
	/// Tests a point against the collider's axis-aligned bounds, which can be larger than its real
	/// shape for rotated or non-box colliders.
	/// </summary>
	public static bool ColliderContains(Collider2D collider, Vector3 pos)
	{
		// Replaces the point's z with the collider's own z so that the 3D Bounds.Contains check
		// ignores depth and acts as a 2D test.
		Vector3 new_pos = new Vector3(pos.x, pos.y, collider.transform.position.z);
		if(collider.bounds.Contains(new_pos))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True as soon as any point lies inside the bounds; an empty array returns false.
	/// </summary>
	public static bool ColliderContains(Collider2D collider, Vector3[] pos)
	{
		for(int ii = 0; ii < pos.Length; ii++){
			if(Utils.ColliderContains(collider, pos[ii]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Like the array ColliderContains, but it uses Collider2D.OverlapPoint, which tests the
	/// collider's actual shape. Each Vector3 is narrowed to a Vector2, dropping z.
	/// </summary>
	public static bool OverlapPoint(Collider2D collider, Vector3[] pos)
	{
		for(int ii = 0; ii < pos.Length; ii++){
			if(collider.OverlapPoint(pos[ii]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Converts degrees to radians as angle / 180 * 3.14, for example 90 → 1.57. ConvToAngle uses
	/// the same 3.14, so the two functions invert each other exactly.
	/// </summary>
	public static float ConvToTheta(float angle)
	{
		float theta = angle / 180 * 3.14f;
		return theta;
	}

	/// <summary>
	/// Classifies point A against the directed line from P to Q using the sign of the 2D cross
	/// product of PQ and PA. Swapping P and Q flips every LEFT/RIGHT answer.
	/// </summary>
	public static ExObject.eSIDE PointSegment(Vector2 P, Vector2 Q, Vector2 A)
	{
		Vector2 v = new Vector2(Q.x - P.x, Q.y - P.y);
		Vector2 w = new Vector2(A.x - P.x, A.y - P.y);

		// Worked example: P=(0,0), Q=(1,0), A=(0,1) gives d = 1·1 − 0·0 = 1 > 0, so A is LEFT of a
		// line heading along +x.
		float d = v.x * w.y - v.y * w.x;

		// Only a strictly positive cross product counts as LEFT; a point exactly on the line (d =
		// 0) is reported as RIGHT.
		if(d > 0){
			return ExObject.eSIDE.LEFT;
		}
		else{
			return ExObject.eSIDE.RIGHT;
		}

	}

	//	theta to angle
	public static float ConvToAngle(float theta)
	{
		// Radians back to degrees using the same 3.14 constant as ConvToTheta, for example 1.57 →
		// 90.
		float angle = theta * 180 / 3.14f;
		return angle;
	} 

	/// <summary>
	/// Bearing from one point to another in degrees, counter-clockwise from +x, normalised to
	/// [0,360). Only x and y are used.
	/// </summary>
	public static float GetAngle(Vector3 from, Vector3 to)
	{
		// 指定した２点間の角度（ラジアン）を求める
		float dy = to.x - from.x;
		float dx = to.y - from.y;

		// Atan2 receives the y difference first and the x difference second, which is the standard
		// (y, x) order, even though the local names suggest the reverse.
		float rad = Mathf.Atan2(dx, dy);


		// ラジアンを度に変換して返す
		float angle = rad * Mathf.Rad2Deg;
		// Atan2 yields (−180, 180]; adding 360 before the modulo maps negatives up. For example,
		// from (0,0) to (0,−1) gives −90 → 270, and an angle of 90 stays 90.
		return (angle + 360) % 360;
	}

	/// <summary>
	/// Same bearing as GetAngle but left signed in (−180, 180]. A point straight below therefore
	/// gives −90 instead of 270.
	/// </summary>
	public static float GetAngle180(Vector3 from, Vector3 to)
	{
		// 指定した２点間の角度（ラジアン）を求める
		float dy = to.x - from.x;
		float dx = to.y - from.y;
		float rad = Mathf.Atan2(dx, dy); // ラジアンを求める
		// ラジアンを度に変換して返す


		float angle = rad * Mathf.Rad2Deg;
		return angle;
	}

	/// <summary>
	/// Unsigned angle at p between the rays p→a and p→b, in degrees from 0 to 180. z is ignored.
	/// </summary>
	public static float GetAngleOf2Vector(Vector3 a, Vector3 b, Vector3 p){
		Vector2 a1 = new Vector2(a.x - p.x, a.y - p.y);
		Vector2 a2 = new Vector2(b.x - p.x, b.y - p.y);
		float bai1 = Mathf.Pow( (float)(a1.x * a1.x + a1.y * a1.y ) , 0.5f);
		float bai2 =  Mathf.Pow( (float)(a2.x * a2.x + a2.y * a2.y ) , 0.5f);
		// If either ray has zero length the cosine is forced to 1, so the result is 0 instead of a
		// NaN from dividing by zero.
		float cos = (bai1 * bai2 == 0) ? 1f : (a1.x * a2.x + a1.y * a2.y) / (bai1 * bai2 );
		// Clamping keeps rounding error, such as a cosine of 1.0000001 for parallel rays, from
		// making Acos return NaN.
		float ramda = Mathf.Acos(Mathf.Clamp(cos, -1f, 1f)); // ベクトルaと、bのなす角度
		float angle = ramda * 180 / Mathf.PI;
		return angle;
	}

	/// <summary>
	/// Rotates a bearing by a quarter turn. C# % keeps the sign of the dividend, so a negative
	/// input stays negative, for example −100 → −10.
	/// </summary>
	public static float GetAvoidAngle(float angle)
	{
		return (angle + 90) % 360 ;
	}

	/// <summary>
	/// Reverses a bearing, for example 30 → 210 and 270 → 90. As with GetAvoidAngle, negative
	/// inputs keep a negative result.
	/// </summary>
	public static float GetTurnAngle(float angle)
	{
		return (angle + 180) % 360 ;
	}

	/// <summary>
	/// Returns a small step offset pointing roughly along the bearing from target to pos, that is,
	/// away from target. The bearing is snapped to one of twelve 30° sectors centred on multiples
	/// of 30°.
	/// </summary>
	public static Vector2 GetAvoidPosFromTarget(Vector2 target, Vector2 pos)
	{

		Vector2 vec = new Vector2(0, 0);
		// GetAngle's result is in [0,360), so the sector chain below covers every value. The final
		// else catches [345,360), which shares the 0° sector's offset.
		float angle = GetAngle(target, pos);
		if(angle >= 0 && angle < 15)
		{
			vec.x = 0.5f;
		}else if(angle >= 15 && angle < 45)
		{
			vec.x = 0.3f;
			vec.y = 0.1f;
		}else if(angle >= 45 && angle < 75)
		{
			vec.x = 0.1f;
			vec.y = 0.3f;
		}else if(angle >= 75 && angle < 105)
		{
			vec.y = 0.5f;
		}else if(angle >= 105 && angle < 135)
		{
			vec.x = -0.1f;
			vec.y = 0.3f;
		}else if(angle >= 135 && angle < 165)
		{
			vec.x = -0.3f;
			vec.y = 0.1f;
		}else if(angle >= 165 && angle < 195)
		{
			vec.x = -0.5f;
		}else if(angle >= 195 && angle < 225)
		{
			vec.x = -0.3f;
			vec.y = -0.1f;
		}else if(angle >= 225 && angle < 255)
		{
			vec.x = -0.1f;
			vec.y = -0.3f;
		}else if(angle >= 255 && angle < 285)
		{
			vec.y = -0.5f;
		}else if(angle >= 285 && angle < 315)
		{
			vec.x = 0.1f;
			vec.y = -0.3f;
		}else if(angle >= 315 && angle < 345)
		{
			vec.x = 0.3f;
			vec.y = -0.1f;
		}else{
			vec.x = 0.5f;
		}
		// Scales the chosen offset by 1.2. For example, a bearing of 30° picks (0.3, 0.1) and
		// returns (0.36, 0.12); a bearing of 90° returns (0, 0.6).
		vec *= 1.2f;
		return vec;
	}

	/// <summary>
	/// Reports which side of the parent pig's body pos lies on. For each facing it picks two
	/// body-part positions as a directed line and passes them to PointSegment. The order of each
	/// pair matters because reversing it flips the answer.
	/// </summary>
	public static ExObject.eSIDE GetParentSide(ParentPig parent_pig, Vector2 pos)
	{
		ExObject.eSIDE side = ExObject.eSIDE.LEFT;
		if(parent_pig._direction == ExObject.eDIR.UPWARD){
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.FOREFOOT_R_TOP].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.BACKFOOT_L].transform.position, pos);
		}else if(parent_pig._direction == ExObject.eDIR.DIAGONAL_UPWARD){
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.FOREFOOT_R_TOP].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.BACKFOOT_L_TOP].transform.position, pos);
		}else if(parent_pig._direction == ExObject.eDIR.HORIZONTAL_UPWARD){
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.FOREFOOT_L].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.BACKFOOT_L_TOP].transform.position, pos);
		}else if(parent_pig._direction == ExObject.eDIR.HORIZONTAL){
			// HORIZONTAL runs shoulder to hip while DOWNWARD below runs hip to shoulder, so the
			// same pair of parts gives opposite sides in those two facings.
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.SHOULDER].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.HIP].transform.position, pos);
		}else if(parent_pig._direction == ExObject.eDIR.DOWNWARD){
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.HIP].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.SHOULDER].transform.position, pos);
		}else if(parent_pig._direction == ExObject.eDIR.DIAGONAL_DOWNWARD){
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.BACKFOOT_L].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.FOREFOOT_L].transform.position, pos);
		}else{
			// Every facing not listed above, including DOWNWARD_SIDE, uses the same back-foot to
			// fore-foot line as DIAGONAL_DOWNWARD.
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.BACKFOOT_L].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.FOREFOOT_L].transform.position, pos);
		}
		return side;
	}


	/// <summary>
	/// Identical to GetParentSide except for HORIZONTAL, where the line runs from the right
	/// fore-foot top to the hip instead of from the shoulder to the hip.
	/// </summary>
	public static ExObject.eSIDE GetParentSide2(ParentPig parent_pig, Vector2 pos)
	{
		ExObject.eSIDE side = ExObject.eSIDE.LEFT;
		if(parent_pig._direction == ExObject.eDIR.UPWARD){
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.FOREFOOT_R_TOP].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.BACKFOOT_L].transform.position, pos);
		}else if(parent_pig._direction == ExObject.eDIR.DIAGONAL_UPWARD){
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.FOREFOOT_R_TOP].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.BACKFOOT_L_TOP].transform.position, pos);
		}else if(parent_pig._direction == ExObject.eDIR.HORIZONTAL_UPWARD){
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.FOREFOOT_L].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.BACKFOOT_L_TOP].transform.position, pos);
		}else if(parent_pig._direction == ExObject.eDIR.HORIZONTAL){
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.FOREFOOT_R_TOP].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.HIP].transform.position, pos);
		}else if(parent_pig._direction == ExObject.eDIR.DOWNWARD){
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.HIP].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.SHOULDER].transform.position, pos);
		}else if(parent_pig._direction == ExObject.eDIR.DIAGONAL_DOWNWARD){
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.BACKFOOT_L].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.FOREFOOT_L].transform.position, pos);
		}else{
			side = Utils.PointSegment(parent_pig._upper_parts[(int)Pig.ePARTS.BACKFOOT_L].transform.position,
				parent_pig._upper_parts[(int)Pig.ePARTS.FOREFOOT_L].transform.position, pos);
		}
		return side;
	}


	/// <summary>
	/// Looks up the table angle for the parent's facing and side, choosing the last index by which
	/// side of the body pos lies on, as found by GetParentSide.
	/// </summary>
	public static int GetParentSleepAvoidAngle(ParentPig parent_pig, Vector2 pos)
	{
		ExObject.eSIDE side = Utils.GetParentSide(parent_pig, pos);
		return _gFORCE_POS_ANGLE[(int)parent_pig._direction, (int)parent_pig._side, (int)side];
	}

	/// <summary>
	/// Reads the table with the parent's own side in both side positions. Only the [d, s, s]
	/// entries are ever returned here.
	/// </summary>
	public static int GetParentBoobsFrontAngle(ParentPig parent_pig)
	{
		return _gFORCE_POS_ANGLE[(int)parent_pig._direction, (int)parent_pig._side, (int)parent_pig._side];
	}

	/// <summary>
	/// Returns a small x/y nudge for pos based on where target lies relative to pos's own heading
	/// for dir and side. A facing not handled below, such as IGNORE, returns zero.
	/// </summary>
	public static Vector2 GetAvoidPosDirection(Vector2 target, Vector2 pos, ExObject.eDIR dir, ExObject.eSIDE side)
	{
		Vector2 vec = new Vector2(0, 0);
		// Builds a point 10 units ahead along the facing's standard angle so PointSegment can test
		// target against the heading line. For example, HORIZONTAL RIGHT has angle 0, so front =
		// pos + (10, 0).
		Vector2 front = GetPosFromDistanceAndAngle(pos, 10, GetStandardAngle(dir, side));
		// Continuing the example: a target above pos gives a positive cross product, so LEFT. That
		// differs from side RIGHT, so the HORIZONTAL branch sets x = 0.5.
		ExObject.eSIDE target_side = Utils.PointSegment(pos, front, target);
		// DOWNWARD and HORIZONTAL compare against the facing's side, and UPWARD compares against
		// LEFT alone. The diagonal facings use LEFT for x and the facing's side for y, so each
		// facing mixes the two tests differently.
		if(dir == ExObject.eDIR.DOWNWARD){
			if(target_side == side){
				vec.x = -0.5f;
			}else{
				vec.x = 0.5f;
			}
		}else if(dir == ExObject.eDIR.UPWARD){
			if(target_side == ExObject.eSIDE.LEFT){
				vec.x = 0.5f;
			}else{
				vec.x = -0.5f;
			}
		}else if(dir == ExObject.eDIR.DOWNWARD_SIDE){
			if(target_side == ExObject.eSIDE.LEFT){
				vec.x = -0.4f;
			}else{
				vec.x = 0.4f;
			}
			if(target_side == side){
				vec.y = 0.1f;
			}else{
				vec.y = -0.1f;
			}
		}else if(dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
			if(target_side == ExObject.eSIDE.LEFT){
				vec.x = -0.3f;
			}else{
				vec.x = 0.3f;
			}
			if(target_side == side){
				vec.y = 0.2f;
			}else{
				vec.y = -0.2f;
			}
		}else if(dir == ExObject.eDIR.HORIZONTAL){
			if(target_side == side){
				vec.y = -0.5f;
			}else{
				vec.x = 0.5f;
			}
		}else if(dir == ExObject.eDIR.HORIZONTAL_UPWARD){
			if(target_side == ExObject.eSIDE.LEFT){
				vec.x = 0.3f;
			}else{
				vec.x = -0.3f;
			}
			if(target_side == side){
				vec.y = 0.2f;
			}else{
				vec.y = -0.2f;
			}
		}else if(dir == ExObject.eDIR.DIAGONAL_UPWARD){
			if(target_side == ExObject.eSIDE.LEFT){
				vec.x = 0.4f;
			}else{
				vec.x = -0.4f;
			}
			if(target_side == side){
				vec.y = 0.1f;
			}else{
				vec.y = -0.1f;
			}
		}
		return vec;
	}

	/// <summary>
	/// Mutable value type holding a pig's current goal: a position, a turn hint, a purpose and a
	/// teat position. Its methods assign to this, so they only change the copy they are called on.
	/// A copy read from a property or collection must be written back for changes to stick.
	/// </summary>
	public struct sForceTarget
	{

		/// <summary>
		/// A position of exactly Vector2.zero serves as the "no target" marker. Ignore writes it,
		/// and GetMigration treats it as empty.
		/// </summary>
		public Vector2 pos;
		public ExObject.eSIDE turn_LR;
		public ePURPOSE  purpose;
		public Boobs.ePOS  boobs;
		public Pig  owner;
		/// <summary>
		/// Compared with owner.no in _force_target_log; only the pig whose number matches this
		/// value emits trace messages.
		/// </summary>
		public int debug_no;

		public sForceTarget(Vector2 v, ExObject.eSIDE s, ePURPOSE pp, Boobs.ePOS p, Pig pig, int d)
		{
			pos = v;
			turn_LR = s;
			purpose = pp;
			boobs = p;
			owner = pig;
			debug_no = d;
		}

		public void Owner(Pig pig)
		{
			owner = pig;
		}


		/// <summary>
		/// Writes a trace line tagged with the owner's local position, and stays silent when there
		/// is no owner or owner.no differs from debug_no.
		/// </summary>
		void _force_target_log(object message)
		{
			if(owner != null && owner.no == debug_no){
				owner.Log(message + " : ownter_pos=" + owner.transform.localPosition);
			}
		}
		/// <summary>
		/// Replaces the goal and always clears the other fields first through Ignore. turn_LR and
		/// boobs end up IGNORE even if they were set before.
		/// </summary>
		public void Set(Vector2 v, ePURPOSE p)
		{
			_force_target_log("new(" + v + ") - old(" + pos + ")");
			this.Ignore();
			this.pos = v;
			this.purpose = p;
		}
		/// <summary>
		/// Sets a teat goal. boobs is assigned after the inner Set because that call runs Ignore,
		/// which would otherwise reset boobs to IGNORE.
		/// </summary>
		public void Set(Vector2 v, Boobs.ePOS p)
		{
			_force_target_log(p);
			this.Set(v, ePURPOSE.BOOBS);
			this.boobs = p;
		}
		/// <summary>
		/// Returns every field except owner and debug_no to its empty value, so logging ownership
		/// survives a reset.
		/// </summary>
		public void Ignore()
		{
			_force_target_log("IGNORE");
			this.pos = Vector2.zero;
			this.turn_LR = ExObject.eSIDE.IGNORE;
			this.purpose = ePURPOSE.NONE;
			this.boobs = Boobs.ePOS.IGNORE;
		}

		/// <summary>
		/// Converts the bearing from from to the target into a facing via Utils.GetMigration. An
		/// empty (zero) target yields a default-constructed sMigration.
		/// </summary>
		public sMigration GetMigration(Vector2 from)
		{
			sMigration migretion;
			if(this.pos == Vector2.zero)
			{
				migretion = new sMigration();
			}else{
				float angle = Utils.GetAngle(from, pos);
				migretion = Utils.GetMigration(angle);
			}
			return migretion;
		}

		public void TurnLR(ExObject.eSIDE s)
		{
			turn_LR = s;
		}
		/// <summary>
		/// Straight-line distance with from taken in the same space as pos. DistanceW below is for
		/// a world-space from.
		/// </summary>
		public float Distance(Vector2 from)
		{
			return Vector2.Distance(from, this.pos);
		}

		/// <summary>
		/// pos is treated as View-local and converted to world space before measuring, so from must
		/// be a world position. This also triggers the View lookup on first use.
		/// </summary>
		public float DistanceW(Vector2 from)
		{
			return Vector2.Distance(from, Utils.InverseToWorldPosition(this.pos));
		}

	}


	/// <summary>
	/// A facing: one of the eDIR directions plus the side the character faces. Several helpers
	/// normalise UPWARD and DOWNWARD to side LEFT.
	/// </summary>
	public struct sMigration
	{
		public ExObject.eDIR dir;
		public ExObject.eSIDE side;

		public sMigration(ExObject.eDIR d, ExObject.eSIDE s)
		{
			dir = d;
			side = s;
		}


	}

	/// <summary>
	/// Goal categories stored in sForceTarget.purpose. NONE is what Ignore writes, and Set with a
	/// teat position stores BOOBS.
	/// </summary>
	public enum ePURPOSE
	{
		NONE,
		SCREEN,
		PLAY_AREA,
		BOOBS,
		FOOD,
		PARENT,
		LITTLE_PIG,
		BUTTERFLY,
		FRIEND,
		AVOID,
		EVENT,
	}


	/// <summary>
	/// Point at distance dis along bearing angle (degrees, counter-clockwise from +x) from the
	/// given origin; from's z is dropped. For example, from (1,2), dis 10 and angle 90 gives about
	/// (1.008, 12), because cos(1.57) ≈ 0.0008.
	/// </summary>
	public static Vector2 GetPosFromDistanceAndAngle(Vector3 from, float dis, float angle)
	{
		Vector2 p2 = new Vector2(0, 0);
		float theta = ConvToTheta(angle);
		p2.x = dis * Mathf.Cos(theta) + from.x;
		p2.y = dis * Mathf.Sin(theta) + from.y;
		return p2;
	}

	/// <summary>
	/// Planar distance that ignores the z of both points.
	/// </summary>
	public static float GetDistance2D(Vector3 a, Vector3 b)
	{
		return Vector2.Distance(new Vector2(a.x, a.y), new Vector2(b.x, b.y));
	}

	/// <summary>
	/// Canonical heading in degrees for a facing. UPWARD (90) and DOWNWARD (270) ignore side, and
	/// each LEFT angle mirrors the RIGHT one about the vertical (250↔290, 225↔315, 180↔0, 150↔30,
	/// 120↔60). A side facing with a side other than LEFT or RIGHT returns 0.
	/// </summary>
	public static float GetStandardAngle(ExObject.eDIR dir, ExObject.eSIDE side)
	{
		float ret = 0;
		if(dir == ExObject.eDIR.DOWNWARD){
			ret = 270;
		}
		else if(dir == ExObject.eDIR.UPWARD){
			ret = 90;
		}
		else if(side == ExObject.eSIDE.LEFT){
			if(dir == ExObject.eDIR.DOWNWARD_SIDE){
				ret = 250;
			}else if(dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
				ret = 225;
			}else if(dir == ExObject.eDIR.HORIZONTAL){
				ret = 180;
			}else if(dir == ExObject.eDIR.HORIZONTAL_UPWARD){
				ret = 150;
			}else if(dir == ExObject.eDIR.DIAGONAL_UPWARD){
				ret = 120;
			}
		}else if(side == ExObject.eSIDE.RIGHT){
			if(dir == ExObject.eDIR.DOWNWARD_SIDE){
				ret = 290;
			}else if(dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
				ret = 315;
			}else if(dir == ExObject.eDIR.HORIZONTAL){
				ret = 0;
			}else if(dir == ExObject.eDIR.HORIZONTAL_UPWARD){
				ret = 30;
			}else if(dir == ExObject.eDIR.DIAGONAL_UPWARD){
				ret = 60;
			}
		}
		return ret;
	}

	/// <summary>
	/// Snaps a bearing in [0,360) to the nearest of twelve facings. The bands are uneven, for
	/// example DOWNWARD covers (255,285] and DOWNWARD_SIDE RIGHT only (285,295]. A bearing of 45
	/// gives HORIZONTAL_UPWARD RIGHT.
	/// </summary>
	public static sMigration GetMigration(float angle)
	{
		sMigration migration; 
		// This first test also catches every negative angle and every angle above 360, so
		// out-of-range input always becomes HORIZONTAL RIGHT.
		if(angle <= 20 || angle > 340)
		{
			migration = new sMigration(ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT);
		}else if(angle <= 50 && angle > 20)
		{
			migration = new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, ExObject.eSIDE.RIGHT);
		}else if(angle <= 75 && angle > 50)
		{
			migration = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.RIGHT);
		}else if(angle <= 105 && angle > 75)
		{
			migration = new sMigration(ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT);
		}else if(angle <= 125 && angle > 105)
		{
			migration = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.LEFT);
		}else if(angle <= 160 && angle > 125)
		{
			migration = new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, ExObject.eSIDE.LEFT);
		}else if(angle <= 200 && angle > 160)
		{
			migration = new sMigration(ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.LEFT);
		}else if(angle <= 235 && angle > 200)
		{
			migration = new sMigration(ExObject.eDIR.DIAGONAL_DOWNWARD, ExObject.eSIDE.LEFT);
		}else if(angle <= 255 && angle > 235)
		{
			migration = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, ExObject.eSIDE.LEFT);
		}else if(angle <= 285 && angle > 255)
		{
			// UPWARD and DOWNWARD are returned with side LEFT, matching the convention other
			// helpers use for the two vertical facings.
			migration = new sMigration(ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT);
		}
		else if(angle <= 295 && angle > 285)
		{
			migration = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, ExObject.eSIDE.RIGHT);
		}else
		{
			// Reached only for bearings in (295,340], once the earlier tests have taken every
			// other value.
			migration = new sMigration(ExObject.eDIR.DIAGONAL_DOWNWARD, ExObject.eSIDE.RIGHT);
		}
		return migration;
	}

	/// <summary>
	/// Faces the opposite way. UPWARD and DOWNWARD swap and keep their side. The other facings flip
	/// side and mirror vertically: DOWNWARD_SIDE↔DIAGONAL_UPWARD,
	/// DIAGONAL_DOWNWARD↔HORIZONTAL_UPWARD, and HORIZONTAL stays HORIZONTAL.
	/// </summary>
	public static sMigration GetTurnMigration(sMigration m)
	{
		sMigration migration;
		if(m.dir == ExObject.eDIR.DOWNWARD){
			migration = new sMigration(ExObject.eDIR.UPWARD, m.side);
		}else if(m.dir == ExObject.eDIR.DOWNWARD_SIDE){
			migration = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, (m.side == ExObject.eSIDE.LEFT) ? ExObject.eSIDE.RIGHT : ExObject.eSIDE.LEFT); 
		}else if(m.dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
			migration = new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, (m.side == ExObject.eSIDE.LEFT) ? ExObject.eSIDE.RIGHT : ExObject.eSIDE.LEFT); 
		}else if(m.dir == ExObject.eDIR.HORIZONTAL){
			migration = new sMigration(ExObject.eDIR.HORIZONTAL, (m.side == ExObject.eSIDE.LEFT) ? ExObject.eSIDE.RIGHT : ExObject.eSIDE.LEFT); 
		}else if(m.dir == ExObject.eDIR.HORIZONTAL_UPWARD){
			migration = new sMigration(ExObject.eDIR.DIAGONAL_DOWNWARD, (m.side == ExObject.eSIDE.LEFT) ? ExObject.eSIDE.RIGHT : ExObject.eSIDE.LEFT); 
		}else if(m.dir == ExObject.eDIR.DIAGONAL_UPWARD){
			migration = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, (m.side == ExObject.eSIDE.LEFT) ? ExObject.eSIDE.RIGHT : ExObject.eSIDE.LEFT); 
		}else if(m.dir == ExObject.eDIR.UPWARD){
			migration = new sMigration(ExObject.eDIR.DOWNWARD, m.side);
		}else{
			// Any direction outside the seven facings, such as IGNORE, is logged and returned
			// unchanged.
			Log("ERROOOOOOOOORRR!!!");
			migration = m;
		}

		return migration;
	}


	/// <summary>
	/// True when the directions match, whenever dir is UPWARD, and when dir is DOWNWARD_SIDE with
	/// any target except DOWNWARD. Every other dir returns false unless it equals target.
	/// </summary>
	public static bool ChkDirUnder(ExObject.eDIR dir, ExObject.eDIR target)
	{
		bool ret = false;
		if(dir == target)
		{
			ret = true;
		}
		// 上は削り
		else if(dir == ExObject.eDIR.UPWARD)
		{
			ret= true;
		}
		// 横下は下、左右削り
		else if(dir == ExObject.eDIR.DOWNWARD_SIDE)
		{
			if(target != ExObject.eDIR.DOWNWARD){
				ret = true;
			}
		}
		return ret;
	}



	/// <summary>
	/// Two candidate neighbour facings per eDIR value, indexed by (int)dir. GetNextTo reads it only
	/// for facings other than UPWARD and DOWNWARD. Rows whose pair is IGNORE give IGNORE back if
	/// that dir is ever used.
	/// </summary>
	static ExObject.eDIR[,] _NEXTTO_SET =
		new ExObject.eDIR[,]{
		{ExObject.eDIR.UPWARD		, ExObject.eDIR.HORIZONTAL_UPWARD},
		{ExObject.eDIR.IGNORE		, ExObject.eDIR.IGNORE},
		{ExObject.eDIR.HORIZONTAL_UPWARD	, ExObject.eDIR.DIAGONAL_DOWNWARD},
		{ExObject.eDIR.IGNORE		, ExObject.eDIR.IGNORE},
		{ExObject.eDIR.HORIZONTAL ,ExObject.eDIR.DOWNWARD_SIDE},
		{ExObject.eDIR.DIAGONAL_UPWARD ,ExObject.eDIR.HORIZONTAL},
		{ExObject.eDIR.DIAGONAL_DOWNWARD ,ExObject.eDIR.DOWNWARD}, 
	};

	// 隣の向きを決める
	public static sMigration GetNextTo(ExObject obj, ExObject.eDIR dir, ExObject.eSIDE side, ExObject.eDIR prev)
	{
		// Starts from a default facing that each branch below overwrites. In the last branch it is
		// replaced by TurnDueToMaster's result.
		sMigration mig = new sMigration();

		// 正面は斜め下
		if(dir == ExObject.eDIR.DOWNWARD)
		{
			mig.dir = ExObject.eDIR.DOWNWARD_SIDE;
			mig.side = ExObject.eSIDE.LEFT;
			// Random.Range with int bounds excludes the maximum, so this yields 0 or 1 and each
			// side is chosen half the time.
			if(UnityEngine.Random.Range(0, 2) == 1)
			{
				mig.side = ExObject.eSIDE.RIGHT;
			}
		}
		// 上は削り
		else if(dir == ExObject.eDIR.UPWARD)
		{
			mig.dir = ExObject.eDIR.DIAGONAL_UPWARD;
			if(side == ExObject.eSIDE.LEFT){
				// Range(0,5) gives 0–4, so the side flips with a 1-in-5 chance and is kept
				// otherwise.
				if(UnityEngine.Random.Range(0, 5) == 1){
					mig.side = ExObject.eSIDE.RIGHT;
				}else{
					mig.side = ExObject.eSIDE.LEFT;
				}
			}else{
				if(UnityEngine.Random.Range(0, 5) == 1){
					mig.side = ExObject.eSIDE.LEFT;
				}else{
					mig.side = ExObject.eSIDE.RIGHT;
				}
			}
		}
		// 横上は、左右削り
		else
		{
			// The object's own TurnDueToMaster rule gets first say; its answer is used as is
			// unless it returns IGNORE as the direction.
			mig = obj.TurnDueToMaster(dir, side, prev);
			if(mig.dir == ExObject.eDIR.IGNORE){
				// One time in ten a neighbour is picked at random from the table. Otherwise the
				// choice alternates: if prev matches the first neighbour the second is taken, and
				// vice versa, so the facing swings back and forth instead of repeating.
				if(UnityEngine.Random.Range(0, 10) == 1){
					int num = UnityEngine.Random.Range(0, 2);
					mig.dir = _NEXTTO_SET[(int)dir, num];
					mig.side = side;
				}else{
					if(prev == _NEXTTO_SET[(int)dir, 0]){
						mig.dir = _NEXTTO_SET[(int)dir, 1];
					}else{
						mig.dir = _NEXTTO_SET[(int)dir, 0];
					}
					mig.side = side;
				}
			}

			// Vertical facings are normalised to side LEFT whatever the table or TurnDueToMaster
			// supplied.
			if(mig.dir == ExObject.eDIR.DOWNWARD ||	mig.dir == ExObject.eDIR.UPWARD){
				mig.side = ExObject.eSIDE.LEFT;
			}
		}

		return mig;
	}

	// 隣の向きを決める
	public static sMigration GetNextSideMigration(sMigration now, ExObject.eSIDE next_side)
	{
		sMigration mig = new sMigration();

		// Moves one step along the half-circle of facings. A next_side equal to the current side
		// steps toward DOWNWARD; a different one steps back toward UPWARD. A direction not listed
		// returns a default sMigration.
		switch(now.dir)
		{
		case ExObject.eDIR.UPWARD: 
			mig.dir = ExObject.eDIR.DIAGONAL_UPWARD;
			mig.side = next_side;
			break;
		case ExObject.eDIR.DIAGONAL_UPWARD: 
			{
				if(now.side == next_side)
				{
					mig.dir = ExObject.eDIR.HORIZONTAL_UPWARD;
					mig.side = now.side;
				}else{
					mig.dir = ExObject.eDIR.UPWARD;
					mig.side = ExObject.eSIDE.LEFT;
				}
			}
			break;
		case ExObject.eDIR.HORIZONTAL_UPWARD: 
			{
				if(now.side == next_side)
				{
					mig.dir = ExObject.eDIR.HORIZONTAL;
					mig.side = now.side;
				}else{
					mig.dir = ExObject.eDIR.DIAGONAL_UPWARD;
					mig.side = now.side;
				}
			}
			break;
		case ExObject.eDIR.HORIZONTAL: 
			{
				if(now.side == next_side)
				{
					mig.dir = ExObject.eDIR.DIAGONAL_DOWNWARD;
					mig.side = now.side;
				}else{
					mig.dir = ExObject.eDIR.HORIZONTAL_UPWARD;
					mig.side = now.side;
				}
			}
			break;
		case ExObject.eDIR.DIAGONAL_DOWNWARD: 
			{
				if(now.side == next_side)
				{
					mig.dir = ExObject.eDIR.DOWNWARD_SIDE;
					mig.side = now.side;
				}else{
					mig.dir = ExObject.eDIR.HORIZONTAL;
					mig.side = now.side;
				}
			}
			break;
		case ExObject.eDIR.DOWNWARD_SIDE: 
			{
				if(now.side == next_side)
				{
					mig.dir = ExObject.eDIR.DOWNWARD;
					mig.side = ExObject.eSIDE.LEFT;
				}else{
					mig.dir = ExObject.eDIR.DIAGONAL_DOWNWARD;
					mig.side = now.side;
				}
			}
			break;
		// The DOWNWARD result depends only on whether next_side equals the stored side. With the
		// usual stored LEFT, asking for LEFT gives DOWNWARD_SIDE RIGHT and asking for RIGHT gives
		// DOWNWARD_SIDE LEFT.
		case ExObject.eDIR.DOWNWARD: 
			{
				if(now.side == next_side)
				{
					mig.dir = ExObject.eDIR.DOWNWARD_SIDE;
					mig.side = ExObject.eSIDE.RIGHT;
				}else{
					mig.dir = ExObject.eDIR.DOWNWARD_SIDE;
					mig.side = ExObject.eSIDE.LEFT;
				}
			}
			break;
		}
		return mig;
	}

	/// <summary>
	/// Returns the next single-step facing on the way from the current facing to target, to be
	/// called repeatedly until it returns target. Targets on the other side are reached through
	/// UPWARD or DOWNWARD, depending on the branch. Example: DIAGONAL_UPWARD LEFT toward HORIZONTAL
	/// RIGHT goes to UPWARD LEFT, then DIAGONAL_UPWARD RIGHT, then HORIZONTAL_UPWARD RIGHT, then
	/// HORIZONTAL RIGHT.
	/// </summary>
	public static sMigration GetNextToTarget(ExObject.eDIR dir, ExObject.eSIDE side, sMigration target)
	{

		if(dir == target.dir && side == target.side)
		{
			return new sMigration(dir, side);
		}
		sMigration ret;;
		switch(dir)
		{
		// Starting from DOWNWARD the first step already commits to the target's side.
		case(ExObject.eDIR.DOWNWARD):
			ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side);
			break;
		case(ExObject.eDIR.DOWNWARD_SIDE):
			{
				if(target.dir == ExObject.eDIR.UPWARD){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_DOWNWARD, side);
				}else if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_DOWNWARD, side);
				}else if(target.dir == ExObject.eDIR.HORIZONTAL_UPWARD){
					if(side == target.side){
						ret = new sMigration(ExObject.eDIR.DIAGONAL_DOWNWARD, side);
					}else{
						ret = new sMigration(ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT);
					}
				}else if(target.dir == ExObject.eDIR.HORIZONTAL){
					if(side == target.side){
						ret = new sMigration(ExObject.eDIR.DIAGONAL_DOWNWARD, side);
					}else{
						ret = new sMigration(ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT);
					}
				}else if(target.dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
					if(side == target.side){
						ret = new sMigration(ExObject.eDIR.DIAGONAL_DOWNWARD, side);
					}else{
						ret = new sMigration(ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT);
					}
				}else if(target.dir == ExObject.eDIR.DOWNWARD_SIDE){
					ret = new sMigration(ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT);
				}else{
					ret = new sMigration(ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT);
				}
			}
			break;
		case(ExObject.eDIR.DIAGONAL_DOWNWARD):
			{
				if(target.dir == ExObject.eDIR.UPWARD){
					ret = new sMigration(ExObject.eDIR.HORIZONTAL, side);
				}else if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
					ret = new sMigration(ExObject.eDIR.HORIZONTAL, side);
				}else if(target.dir == ExObject.eDIR.HORIZONTAL_UPWARD){
					ret = new sMigration(ExObject.eDIR.HORIZONTAL, side);
				}else if(target.dir == ExObject.eDIR.HORIZONTAL){
					if(side == target.side){
						ret = new sMigration(ExObject.eDIR.HORIZONTAL, side);
					}else{
						ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, side);
					}
				}else if(target.dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
					ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, side);
				}else {
					ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, side);
				}
			}
			break;
		case(ExObject.eDIR.HORIZONTAL):
			{
				if(target.dir == ExObject.eDIR.UPWARD){
					ret = new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, side);
				}else if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
					ret = new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, side);
				}else if(target.dir == ExObject.eDIR.HORIZONTAL_UPWARD){
					ret = new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, side);
				}else if(target.dir == ExObject.eDIR.HORIZONTAL){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_DOWNWARD, side);
				}else if(target.dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_DOWNWARD, side);
				}else if(target.dir == ExObject.eDIR.DOWNWARD_SIDE){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_DOWNWARD, side);
				}else {
					ret = new sMigration(ExObject.eDIR.DIAGONAL_DOWNWARD, side);
				}
			}
			break;
		case(ExObject.eDIR.HORIZONTAL_UPWARD):
			{
				if(target.dir == ExObject.eDIR.UPWARD){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, side);
				}else if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, side);
				}else if(target.dir == ExObject.eDIR.HORIZONTAL_UPWARD){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, side);
				}else if(target.dir == ExObject.eDIR.HORIZONTAL){
					if(side == target.side){
						ret = new sMigration(ExObject.eDIR.HORIZONTAL, side);
					}else{
						ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, side);
					}
				}else if(target.dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
					ret = new sMigration(ExObject.eDIR.HORIZONTAL, side);
				}else if(target.dir == ExObject.eDIR.DOWNWARD_SIDE){
					ret = new sMigration(ExObject.eDIR.HORIZONTAL, side);
				}else {
					ret = new sMigration(ExObject.eDIR.HORIZONTAL, side);
				}
			}
			break;
		case(ExObject.eDIR.DIAGONAL_UPWARD):
			{
				if(target.dir == ExObject.eDIR.UPWARD){
					ret = new sMigration(ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT);
				}else if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
					ret = new sMigration(ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT);
				}else if(target.dir == ExObject.eDIR.HORIZONTAL_UPWARD){
					if(side == target.side){
						ret = new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, side);
					}else{
						ret = new sMigration(ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT);
					}
				}else if(target.dir == ExObject.eDIR.HORIZONTAL){
					if(side == target.side){
						ret = new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, side);
					}else{
						ret = new sMigration(ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT);
					}
				}else if(target.dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
					if(side == target.side){
						ret = new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, side);
					}else{
						ret = new sMigration(ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT);
					}
				}else if(target.dir == ExObject.eDIR.DOWNWARD_SIDE){
					ret = new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, side);
				}else {
					ret = new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, side);
				}
			}
			break;
		// UPWARD has no case of its own and lands here, stepping to DIAGONAL_UPWARD on the
		// target's side.
		default:
			ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, target.side);
			break;
		}
		return ret;
	}


	// targetに対してprev1回だけskip
	public static sMigration GetNextToTargetSkipOne(ExObject.eDIR dir, ExObject.eSIDE side, sMigration target)
	{
		// Same walk as GetNextToTarget but tries to advance two steps per call. For example,
		// DOWNWARD goes straight to DIAGONAL_DOWNWARD on the target side, and UPWARD (the final
		// else) to HORIZONTAL_UPWARD on the target side.
		if(dir == target.dir && side == target.side)
		{
			return new sMigration(dir, side);
		}
		// Combinations not covered below keep this IGNORE result and are logged. These include
		// targets one step away, such as DOWNWARD from DOWNWARD_SIDE, and a DIAGONAL_DOWNWARD
		// target on the same side from DOWNWARD_SIDE.
		sMigration ret = new sMigration(ExObject.eDIR.IGNORE, ExObject.eSIDE.IGNORE);
		if(dir == ExObject.eDIR.DOWNWARD){
			ret = new sMigration(ExObject.eDIR.DIAGONAL_DOWNWARD, target.side);
		}else if(dir == ExObject.eDIR.DOWNWARD_SIDE){
			if(target.dir == ExObject.eDIR.UPWARD){
				ret = new sMigration(ExObject.eDIR.HORIZONTAL, side);
			}else if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
				ret = new sMigration(ExObject.eDIR.HORIZONTAL, side);
			}else if(target.dir == ExObject.eDIR.HORIZONTAL_UPWARD){
				ret = ((side == target.side) ? new sMigration(ExObject.eDIR.HORIZONTAL, side) : new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side));
			}else if(target.dir == ExObject.eDIR.HORIZONTAL){
				ret = ((side == target.side) ? new sMigration(ExObject.eDIR.HORIZONTAL, side) : new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side));
			}else if(side != target.side && target.dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
				ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side);
			}else if(side != target.side && target.dir == ExObject.eDIR.DOWNWARD_SIDE){
				ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side);
			}
		}
		else if(dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
			if(target.dir == ExObject.eDIR.UPWARD){
				ret = new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, side);
			}else if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
				ret = ((side == target.side) ? new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, side) : new sMigration(ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT));
			}else if(target.dir == ExObject.eDIR.HORIZONTAL_UPWARD){
				ret = ((side == target.side) ? new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, side) : new sMigration(ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT));
			}else if(side != target.side && target.dir == ExObject.eDIR.HORIZONTAL){
				ret = new sMigration(ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT);
			}else if(side != target.side && target.dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
				ret = new sMigration(ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT);
			}else if(side != target.side && target.dir == ExObject.eDIR.DOWNWARD_SIDE){
				ret = new sMigration(ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT);
			}
			else if(target.dir == ExObject.eDIR.DOWNWARD){
				ret = new sMigration(ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT);
			}
		}
		else if(dir == ExObject.eDIR.HORIZONTAL){
			if(target.dir == ExObject.eDIR.UPWARD){
				ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.LEFT);
			}else if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
				ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, side);
			}else if(side != target.side && target.dir == ExObject.eDIR.HORIZONTAL_UPWARD){
				ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, side);
			}else if(side != target.side && target.dir == ExObject.eDIR.HORIZONTAL){
				ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, side);
			}else if(side != target.side && target.dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
				ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, side);
			}else if(target.dir == ExObject.eDIR.DOWNWARD_SIDE){
				ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, side);
			}else if(target.dir == ExObject.eDIR.DOWNWARD){
				ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, side);
			}
		}
		else if(dir == ExObject.eDIR.HORIZONTAL_UPWARD){
			if(target.dir == ExObject.eDIR.UPWARD){
				ret = new sMigration(ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT);
			}else if(side != target.side && target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
				ret = new sMigration(ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT);
			}else if(side != target.side && target.dir == ExObject.eDIR.HORIZONTAL_UPWARD){
				ret = new sMigration(ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT);
			}else if(side != target.side && target.dir == ExObject.eDIR.HORIZONTAL){
				ret = new sMigration(ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT);
			}else if(target.dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
				ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side);
			}else if(target.dir == ExObject.eDIR.DOWNWARD_SIDE){
				ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side);
			}else if(target.dir == ExObject.eDIR.DOWNWARD){
				ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side);
			}
		}
		else if(dir == ExObject.eDIR.DIAGONAL_UPWARD){
			if(side != target.side && target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
				ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, target.side);
			}else if(side != target.side && target.dir == ExObject.eDIR.HORIZONTAL_UPWARD){
				ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, target.side);
			}else if(target.dir == ExObject.eDIR.HORIZONTAL){
				ret = ((side == target.side) ? new sMigration(ExObject.eDIR.HORIZONTAL, side) : new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, target.side));
			}else if(target.dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
				ret = ((side == target.side) ? new sMigration(ExObject.eDIR.HORIZONTAL, side) : new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, target.side));
			}else if(target.dir == ExObject.eDIR.DOWNWARD_SIDE){
				ret = ((side == target.side) ? new sMigration(ExObject.eDIR.HORIZONTAL, side) : new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, target.side));
			}else if(target.dir == ExObject.eDIR.DOWNWARD){
				ret = new sMigration(ExObject.eDIR.HORIZONTAL, side);
			}
		}else{
			ret = new sMigration(ExObject.eDIR.HORIZONTAL_UPWARD, target.side);
		} 

		if(ret.dir == ExObject.eDIR.IGNORE){
			Log("GetNextMoreToTarget ELLIGAL! : "+ dir + " " + side + " target= " + target.dir + " " + target.side);
		}
		return ret;
	}

	// ターゲットが隣だったらtrue
	public static bool IsTargetNextTo(ExObject.eDIR dir, ExObject.eSIDE side, sMigration target)
	{
		// True when target is one step away on the half-circle ring used by GetNextSideMigration.
		// UPWARD and DOWNWARD are adjacent to the diagonal facing next to them on either side. All
		// other pairs must share a side, and identical facings return false.
		bool is_next = false;
		if(dir == ExObject.eDIR.UPWARD){
			if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
				is_next = true;
			}
		}else if(dir == ExObject.eDIR.DIAGONAL_UPWARD){
			if(target.dir == ExObject.eDIR.UPWARD){
				is_next = true;
			}else if(side == target.side && target.dir == ExObject.eDIR.HORIZONTAL_UPWARD){
				is_next = true;
			}
		}
		else if(dir == ExObject.eDIR.HORIZONTAL_UPWARD){
			if(side == target.side){
				if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD || target.dir == ExObject.eDIR.HORIZONTAL){
					is_next = true;
				}
			}
		}
		else if(dir == ExObject.eDIR.HORIZONTAL){
			if(side == target.side){
				if(target.dir == ExObject.eDIR.HORIZONTAL_UPWARD || target.dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
					is_next = true;
				}
			}
		}
		else if(dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
			if(side == target.side){
				if(target.dir == ExObject.eDIR.DOWNWARD_SIDE || target.dir == ExObject.eDIR.HORIZONTAL){
					is_next = true;
				}
			}
		}
		else if(dir == ExObject.eDIR.DOWNWARD_SIDE){
			if(target.dir == ExObject.eDIR.DOWNWARD){
				is_next = true;
			}else if(side == target.side && target.dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
				is_next = true;
			}
		}
		else if(dir == ExObject.eDIR.DOWNWARD){
			if(target.dir == ExObject.eDIR.DOWNWARD_SIDE){
				is_next = true;
			}
		}
		return is_next;
	}


	/// <summary>
	/// A faster variant. When both facings share a side it jumps straight to target. Otherwise it
	/// crosses over through DIAGONAL_UPWARD for higher targets or DOWNWARD_SIDE for lower ones.
	/// Example: HORIZONTAL LEFT toward DIAGONAL_DOWNWARD RIGHT returns DOWNWARD_SIDE RIGHT, and the
	/// next call jumps to the target.
	/// </summary>
	public static sMigration GetNextToTargetFeed(ExObject.eDIR dir, ExObject.eSIDE side, sMigration target)
	{
		if(dir == target.dir && side == target.side)
		{
			return new sMigration(dir, side);
		}
		sMigration ret;
		switch(dir)
		{

		case(ExObject.eDIR.DOWNWARD):
			// When the current facing is DOWNWARD with its usual LEFT side, this direct jump only
			// happens for LEFT targets; RIGHT targets cross via one of the two intermediate
			// facings.
			if(side == target.side){
				ret = new sMigration(target.dir, target.side);
			}else{
				if(target.dir == ExObject.eDIR.UPWARD || target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, target.side);
				}else{
					ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side);
				}
			}
			break;
		// From DOWNWARD_SIDE a DOWNWARD target is also reached directly, because the two are
		// adjacent whatever the side.
		case(ExObject.eDIR.DOWNWARD_SIDE):
			if(side == target.side || target.dir == ExObject.eDIR.DOWNWARD){
				ret = new sMigration(target.dir, target.side);
			}else{
				if(target.dir == ExObject.eDIR.UPWARD ){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, side);
				}else if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, target.side);
				}else {
					ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side);
				}
			}
			break;
		case(ExObject.eDIR.DIAGONAL_DOWNWARD):
			if(side == target.side){
				ret = new sMigration(target.dir, target.side);
			}else{
				if(target.dir == ExObject.eDIR.UPWARD ){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, side);
				}else if(target.dir == ExObject.eDIR.DOWNWARD ){
					ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, side);
				}else if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, target.side);
				}else {
					ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side);
				}
			}
			break;

		case(ExObject.eDIR.HORIZONTAL):
			if(side == target.side){
				ret = new sMigration(target.dir, target.side);
			}else{
				if(target.dir == ExObject.eDIR.UPWARD ){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, side);
				}else if(target.dir == ExObject.eDIR.DOWNWARD ){
					ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, side);
				}else if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD || target.dir == ExObject.eDIR.HORIZONTAL_UPWARD){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, target.side);
				}else{
					ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side);
				}
			}
			break;
		case(ExObject.eDIR.HORIZONTAL_UPWARD):
			if(side == target.side){
				ret = new sMigration(target.dir, target.side);
			}else{
				if(target.dir == ExObject.eDIR.UPWARD ){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, side);
				}else if(target.dir == ExObject.eDIR.DOWNWARD ){
					ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, side);
				}else if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD || target.dir == ExObject.eDIR.HORIZONTAL_UPWARD || target.dir == ExObject.eDIR.HORIZONTAL){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, target.side);
				}else{
					ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side);
				}
			}
			break;
		case(ExObject.eDIR.DIAGONAL_UPWARD):
			if(side == target.side){
				ret = new sMigration(target.dir, target.side);
			}else{
				if(target.dir == ExObject.eDIR.UPWARD ){
					ret = new sMigration(target.dir, target.side);
				}else if(target.dir == ExObject.eDIR.DOWNWARD ){
					ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, side);
				}else if(target.dir == ExObject.eDIR.DIAGONAL_UPWARD || target.dir == ExObject.eDIR.HORIZONTAL_UPWARD || target.dir == ExObject.eDIR.HORIZONTAL){
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, target.side);
				}else{
					ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side);
				}
			}
			break;
		// UPWARD and any other unlisted direction land here; a lower target on the other side goes
		// through DOWNWARD_SIDE, anything else through DIAGONAL_UPWARD.
		default:
			if(side == target.side){
				ret = new sMigration(target.dir, target.side);
			}else{
				if(target.dir == ExObject.eDIR.DOWNWARD_SIDE){
					ret = new sMigration(ExObject.eDIR.DOWNWARD_SIDE, target.side);
				}else{
					ret = new sMigration(ExObject.eDIR.DIAGONAL_UPWARD, target.side);
				}
			}
			break;
		}
		return ret;
	}

	/// <summary>
	/// Returns the left or right neighbour of the centre value in face_dir's group; any side other
	/// than LEFT, including IGNORE, counts as right.
	/// </summary>
	public static PigAnimation.eFACE_DIR GetFaceSide(PigAnimation.eFACE_DIR face_dir, ExObject.eSIDE side)
	{
		PigAnimation.eFACE_DIR center = GetFaceCenter(face_dir);
		if(side == ExObject.eSIDE.LEFT)
		{
			return center - 1;
		}else{
			return center + 1;
		}

	}

	/// <summary>
	/// Treats eFACE_DIR values as groups of three consecutive integers and returns the middle one.
	/// For example, 5 → 5 / 3 = 1 → 1·3 + 1 = 4, so GetFaceSide then gives 3 for LEFT and 5 for
	/// RIGHT.
	/// </summary>
	public static PigAnimation.eFACE_DIR  GetFaceCenter(PigAnimation.eFACE_DIR face_dir)
	{
		PigAnimation.eFACE_DIR dir = (PigAnimation.eFACE_DIR)(((int)face_dir / 3) * 3 + 1);
		return dir;
	}

	/// <summary>
	/// Position within the group of three (0, 1 or 2), cast back to eFACE_DIR.
	/// </summary>
	public static PigAnimation.eFACE_DIR  GetFaceDir(PigAnimation.eFACE_DIR face_dir)
	{
		PigAnimation.eFACE_DIR dir = (PigAnimation.eFACE_DIR)((int)face_dir % 3);
		return dir;
	}

	/// <summary>
	/// Picks which of the three head poses in face_dir's group looks at target, given the body's
	/// bearing angle in degrees. Every call is logged.
	/// </summary>
	public static PigAnimation.eFACE_DIR GetFaceDirToTarget(PigAnimation.eFACE_DIR face_dir, float angle, Vector2 pos, Vector2 target)
	{
		PigAnimation.eFACE_DIR dir = face_dir;
		// DeltaAngle gives the shortest signed turn from the body bearing to the target bearing,
		// in (−180, 180]. A facing of 350 with a target at 10 gives +20, not −340.
		float a = Mathf.DeltaAngle(angle, GetAngle(pos, target));
		// Targets within 30° either way use the centre pose. For example, a body at 180 with a
		// target at 240 gives a = 60; angles of exactly 90 or 270 count as left-facing, so that
		// target picks the RIGHT pose.
		if(a > -30 && a < 30)
		{
			dir = GetFaceCenter(face_dir);
		}else if((a >= 30) != (angle < 90 || angle > 270))	// a right-facing pig is drawn mirrored (TurnTo): its turn runs the other way
		{
			dir = GetFaceSide(face_dir, ExObject.eSIDE.RIGHT);
		}else{
			dir = GetFaceSide(face_dir, ExObject.eSIDE.LEFT);
		}
		Log("GetFaceDirToTarget : " + face_dir + " " + angle + " " + pos + " " + target + " " + a + " " + dir);
		return dir;
	}

	// 親をセットする関数
	public static GameObject SetParent(GameObject parent, string path){

		// Looks the child up by full hierarchy path; a missing object makes Find return null and
		// throws here.
		GameObject child = GameObject.Find(path).gameObject;
		// Assigning Transform.parent keeps world scale and adjusts localScale. Saving it first and
		// restoring it after the move keeps the object's own scale under the new parent.
		Vector3 scale = child.transform.localScale;
		child.transform.parent = parent.transform;
		child.transform.localPosition =  Vector3.zero;
		child.transform.localScale =  scale;
        return child;
	}

	/// <summary>
	/// Takes r, g and b in 0–255 and alpha already in 0–1. For example, Color(255, 128, 0, 1) gives
	/// roughly (1, 0.502, 0, 1).
	/// </summary>
	public static UnityEngine.Color Color(float r,float g ,float b ,float a)
	{
		return new UnityEngine.Color(r/255f, g/255f, b/255f, a);
	}

	/// <summary>
	/// Per-step movement offset for a facing. Diagonals combine smaller x and y parts, and the side
	/// sets the x sign. Facings not listed, including DOWNWARD_SIDE and IGNORE, give a zero vector.
	/// </summary>
	public static UnityEngine.Vector2 GetCreepingVector(ExObject.eDIR dir, ExObject.eSIDE side)
	{
		Vector2 pos = new Vector2(0, 0);
		if(dir == ExObject.eDIR.DIAGONAL_UPWARD){
			if(side == ExObject.eSIDE.LEFT){
				pos.x -= 0.05f;
			}else{
				pos.x += 0.05f;
			}
			pos.y += 0.08f;
		}else if(dir == ExObject.eDIR.UPWARD){
			pos.y += 0.1f;
		}
		else if(dir == ExObject.eDIR.HORIZONTAL){
			if(side == ExObject.eSIDE.LEFT){
				pos.x -= 0.1f;
			}else{
				pos.x += 0.1f;
			}
		}else if(dir == ExObject.eDIR.DOWNWARD){
			pos.y -= 0.1f;
		}else if(dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
			if(side == ExObject.eSIDE.LEFT){
				pos.x -= 0.08f;
			}else{
				pos.x += 0.08f;
			}
			pos.y -= 0.05f;
		}else if(dir == ExObject.eDIR.HORIZONTAL_UPWARD){
			if(side == ExObject.eSIDE.LEFT){
				pos.x -= 0.08f;
			}else{
				pos.x += 0.08f;
			}
			pos.y += 0.05f;
		}
		return pos;
	}

	/// <summary>
	/// Table of which facing pairs count as crossing. The answer depends on argument order:
	/// HORIZONTAL against DOWNWARD_SIDE is true, but DOWNWARD_SIDE as dir always returns false.
	/// </summary>
	public static bool IsInterSection(ExObject.eDIR dir, ExObject.eSIDE side, ExObject.eDIR other_dir, ExObject.eSIDE other_side)
	{
		bool ret = false;
		if(dir == ExObject.eDIR.DIAGONAL_UPWARD)
		{
			if(other_dir == ExObject.eDIR.HORIZONTAL){
				ret = true;
			}
			else if(other_dir == ExObject.eDIR.HORIZONTAL_UPWARD && other_side != side){
				ret = true;
			}
			else if(other_dir == ExObject.eDIR.DIAGONAL_DOWNWARD && other_side == side){
				ret = true;
			}
		}
		else if(dir == ExObject.eDIR.UPWARD)
		{
			if(other_dir == ExObject.eDIR.HORIZONTAL){
				ret = true;
			}
			else if(other_dir == ExObject.eDIR.HORIZONTAL_UPWARD){
				ret = true;
			}
			else if(other_dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
				ret = true;
			}
		}
		else if(dir == ExObject.eDIR.HORIZONTAL)
		{
			if(other_dir == ExObject.eDIR.UPWARD){
				ret = true;
			}
			else if(other_dir == ExObject.eDIR.DOWNWARD){
				ret = true;
			}
			else if(other_dir == ExObject.eDIR.DIAGONAL_UPWARD){
				ret = true;
			}
			else if(other_dir == ExObject.eDIR.DOWNWARD_SIDE){
				ret = true;
			}
		}
		else if(dir == ExObject.eDIR.DOWNWARD)
		{
			if(other_dir == ExObject.eDIR.HORIZONTAL){
				ret = true;
			}
			else if(other_dir == ExObject.eDIR.HORIZONTAL_UPWARD){
				ret = true;
			}
			else if(other_dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
				ret = true;
			}
		}
		else if(dir == ExObject.eDIR.DIAGONAL_DOWNWARD)
		{
			if(other_dir == ExObject.eDIR.UPWARD || other_dir == ExObject.eDIR.DOWNWARD){
				ret = true;
			}
			else{
				if(other_side == side && (other_dir == ExObject.eDIR.HORIZONTAL_UPWARD || other_dir == ExObject.eDIR.DIAGONAL_UPWARD)){
					ret = true;
				}else if(other_side != side && (other_dir == ExObject.eDIR.DIAGONAL_DOWNWARD || other_dir == ExObject.eDIR.DOWNWARD_SIDE)){
					ret = true;
				}
			}
		}
		else if(dir == ExObject.eDIR.HORIZONTAL_UPWARD)
		{
			if(other_dir == ExObject.eDIR.UPWARD || other_dir == ExObject.eDIR.DOWNWARD){
				ret = true;
			}
			else{
				if(other_side != side && (other_dir == ExObject.eDIR.HORIZONTAL_UPWARD || other_dir == ExObject.eDIR.DIAGONAL_UPWARD)){
					ret = true;
				}if(other_side == side && (other_dir == ExObject.eDIR.DIAGONAL_DOWNWARD || other_dir == ExObject.eDIR.DOWNWARD_SIDE)){
					ret = true;
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// True when pos lies on the same side of a body line as the parent's _side. Each facing uses
	/// its own pair of body-part positions.
	/// </summary>
	public static bool ChkParentSittingEnableSide(ParentPig parent, Vector2 pos)
	{
		ExObject.eSIDE side = ExObject.eSIDE.IGNORE;
		if(parent._direction == ExObject.eDIR.DIAGONAL_UPWARD){
			side = Utils.PointSegment(parent.PartsPos(Pig.ePARTS.BACKFOOT_R_TOP),
				parent.PartsPos(Pig.ePARTS.FOREFOOT_L), pos);
		}else if(parent._direction == ExObject.eDIR.HORIZONTAL_UPWARD){
			side = Utils.PointSegment(parent.PartsPos(Pig.ePARTS.TAIL),
				parent.PartsPos(Pig.ePARTS.FOREFOOT_L_TOP), pos);
		}else if(parent._direction == ExObject.eDIR.UPWARD){
			side = Utils.PointSegment(parent.PartsPos(Pig.ePARTS.BACKFOOT_R_TOP),
				parent.PartsPos(Pig.ePARTS.BACKFOOT_L_TOP), pos);
		}else if(parent._direction == ExObject.eDIR.HORIZONTAL){
			side = Utils.PointSegment(parent.PartsPos(Pig.ePARTS.TAIL),
				parent.PartsPos(Pig.ePARTS.FOREFOOT_L_TOP), pos);
		}else if(parent._direction == ExObject.eDIR.DIAGONAL_DOWNWARD){
			side = Utils.PointSegment(parent.PartsPos(Pig.ePARTS.BACKFOOT_L),
				parent.PartsPos(Pig.ePARTS.FOREFOOT_L_TOP), pos);
		}else if(parent._direction == ExObject.eDIR.DOWNWARD_SIDE){
			side = Utils.PointSegment(parent.PartsPos(Pig.ePARTS.BACKFOOT_L_TOP),
				parent.PartsPos(Pig.ePARTS.FOREFOOT_L_TOP), pos);
		}else if(parent._direction == ExObject.eDIR.DOWNWARD){
			// DOWNWARD has no body line; side stays IGNORE, so the result is true only if the
			// parent's own _side is IGNORE.
			side = ExObject.eSIDE.IGNORE;
		}
		if(side == parent._side)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Appends the LittlePig component of each object found at the fixed paths numbered 1 to 10, in
	/// that order. Missing objects are skipped, and the list is not cleared first.
	/// </summary>
	public static void SetLittlePig( ArrayList list)
	{
		for(int ii = 0; ii < 10; ii++)
		{
			GameObject littlePig = GameObject.Find("Character/Camera/View/LittlePig_"+ (ii + 1));
			if(littlePig)
			{
				// GetComponent returns null for an object without a LittlePig component, and
				// ArrayList accepts that null entry.
				list.Add(littlePig.GetComponent<LittlePig>());
			}
		}
	}

	public static bool ChkBitmap(int bit, int bitmap)
	{
		// Shift binds tighter than &, so this tests (1 << bit) & bitmap. For example, bit 3 with
		// bitmap 10 (binary 1010) gives 8 & 10 = 8, so true. C# masks an int shift count to its
		// low five bits, so bit 33 tests bit 1.
		if((1 << bit & bitmap) == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Copies into food, in order, the entries of temp whose food_enable flag equals 1, and returns
	/// how many were copied.
	/// </summary>
	public static int SetEnableFood(Data d, Data.eFOOD_TYPE[] temp, out Data.eFOOD_TYPE[] food)
	{
		// The output is sized to the full input, so only the first returned-count entries are
		// meaningful. For example, [A, B, C] with A and C enabled gives [A, C, default] and
		// returns 2.
		food = new Data.eFOOD_TYPE[temp.Length];
		int no = 0;
		for(int ii = 0; ii < temp.Length; ii++)
		{
			if(d.food_enable[(int)temp[ii]] == 1)
			{
				food[no] = temp[ii];
				no ++;
			}
		}
		return no;
	}
	/// <summary>
	/// Faces a transform by the sign of its x scale: LEFT makes it positive, and any other side
	/// makes it negative. Abs keeps the magnitude, so repeated calls give the same result.
	/// </summary>
	public static void TurnTo(ExObject.eSIDE side, Transform t)
	{
		if(side == ExObject.eSIDE.LEFT)
		{
			t.localScale = new Vector3(Mathf.Abs(t.localScale.x), t.localScale.y, t.localScale.z);
		}else{
			t.localScale = new Vector3(-1 * Mathf.Abs(t.localScale.x), t.localScale.y, t.localScale.z);
		}


	}
	/// <summary>
	/// Per-step colour delta for fading from now_color to color over chg_count steps. For example,
	/// r going from 1.0 to 0.4 over 3 steps gives −0.2 per step.
	/// </summary>
	public static Color GetChangeColor(Color color, Color now_color, int chg_count)
	{
		// Float division: a chg_count of 0 gives infinity rather than an exception, which then
		// spreads into every channel.
		float change = 1.0f / chg_count;
		// Alpha is left at 0, so adding this step in ChangeColor never changes transparency.
		return new Color()
		{
			r = (color.r - now_color.r) * change,
			g = (color.g - now_color.g) * change,
			b = (color.b - now_color.b) * change,
		};
	}
	/// <summary>
	/// Advances a fade by one step while count is positive and returns the remaining count; at 0 it
	/// does nothing. Starting from GetChangeColor's delta, chg_count calls bring now_color to the
	/// target colour, within float rounding.
	/// </summary>
	public static int ChangeColor(int count, Library_SpriteStudio.Control.ColorBlendOverwrite cb, Color chg_color, ref Color now_color)
	{
		if(count > 0)
		{
			// now_color is ref, so the caller's running colour accumulates across calls. It is
			// then applied as a multiply over the whole sprite.
			now_color +=  chg_color;
			cb.SetOverall(Library_SpriteStudio.KindColorOperation.MUL,ref  now_color);
			count--;
		}
		return count;
	}

	public static void ObjectCount()
	{
		int hoge = 0;
		Log(hoge);
	}
	/// <summary>
	/// Returns the first object hit by a 2D raycast along the main camera's ray through the current
	/// mouse position. The ray runs up to 100 units and only layers in layer_mask count; with no
	/// hit it returns null.
	/// </summary>
	public static GameObject GetObject(Vector2 pos, int layer_mask)
	{
		GameObject obj = null;
		// Camera.main is looked up by the MainCamera tag; without such a camera it is null and
		// this line throws.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 100f, layer_mask);
		if (hit.collider != null)
		{
			obj = hit.collider.gameObject;
		}
		return obj;
	}
}
