/*
 * Places, rotates and scales the child transforms that shape a pig's colliders, with one layout
 * per facing direction and per pose such as walking, turning, sitting, sleeping or feeding, and
 * passes 2D trigger events from those colliders on to the parent Pig. The static setters take an
 * ExObject.eDIR and one or more Transforms. They either read the shared seven-entry tables indexed
 * by (int)dir or branch on dir and write fixed literals. The turn setters blend the z rotation
 * from the current direction's table angle toward the next direction's angle as frame_now runs
 * from 0 to frame_end. The instance part caches the parent Pig in Start, and the trigger callbacks
 * depend on that cache.
 */
using UnityEngine;

/// <summary>
/// Sits on a child object whose parent holds a Pig. The static setters need no instance and only
/// write local position, rotation and scale on the Transforms the caller passes, so any collider
/// objects laid out in the same parent space can be driven by them.
/// </summary>
public class PigCollider : MonoBehaviour
{
	/// <summary>
	/// Set once in Start from the parent object and read by every trigger callback; it stays null
	/// until Start has run.
	/// </summary>
	private Pig _pig;

	void Start()
	{
		// Needs a parent. With no parent, transform.parent is null and this line throws. If the
		// parent has no Pig, GetComponent returns null, and the trigger callbacks below then throw
		// a NullReferenceException instead.
		_pig = transform.parent.GetComponent<Pig>();
	}

	/// <summary>
	/// Writes position, z rotation and scale for the paired L and R transforms of the current
	/// direction. A dir that matches none of the seven branches leaves both transforms as they
	/// were. Angles are Euler degrees, so the upward R angle of 336 equals -24 and mirrors the L
	/// angle of 24.
	/// </summary>
	public static void SetParentPigLRTurn(
		ExObject.eDIR dir, ExObject.eSIDE side, PigAnimation.eFACE_DIR face_dir, Transform L, Transform R)
	{
		PigAnimation.eFACE_DIR face_side = Utils.GetFaceSide(face_dir, side);

		if (dir == ExObject.eDIR.UPWARD) {
			L.localPosition = new Vector3(-66.0f, 98.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 24.0f);
			L.localScale = new Vector3(0.53f, 0.8f, 1.0f);

			R.localPosition = new Vector3(65.0f, 98.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 336.0f);
			R.localScale = new Vector3(0.56f, 0.89f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_UPWARD) {
			L.localPosition = new Vector3(-92.0f, 30.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 242.0f);
			L.localScale = new Vector3(0.53f, 0.89f, 1.0f);

			R.localPosition = new Vector3(29.0f, 74.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 185.0f);
			R.localScale = new Vector3(0.53f, 0.93f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL_UPWARD) {
			L.localPosition = new Vector3(-105.0f, -18.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 261.0f);
			L.localScale = new Vector3(0.55f, 0.94f, 1.0f);

			R.localPosition = new Vector3(-20.0f, 68.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 226.0f);
			R.localScale = new Vector3(0.56f, 0.95f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL) {
			// In this pose both scales are wider than tall (0.79 by 0.65 and 0.76 by 0.61), while
			// in every other branch the y scale exceeds x.
			L.localPosition = new Vector3(-99.0f, -63.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 24.0f);
			L.localScale = new Vector3(0.79f, 0.65f, 1.0f);

			R.localPosition = new Vector3(-111.0f, 34.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 346.0f);
			R.localScale = new Vector3(0.76f, 0.61f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
			L.localPosition = new Vector3(-21.0f, -94.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 320.0f);
			L.localScale = new Vector3(0.55f, 0.94f, 1.0f);

			R.localPosition = new Vector3(-92.0f, -33.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 304.0f);
			R.localScale = new Vector3(0.56f, 0.95f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD_SIDE) {
			L.localPosition = new Vector3(7.0f, -88.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 349.0f);
			L.localScale = new Vector3(0.53f, 0.8f, 1.0f);

			R.localPosition = new Vector3(-78.0f, -72.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 317.0f);
			R.localScale = new Vector3(0.56f, 0.83f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD) {
			L.localPosition = new Vector3(44.0f, -85.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 16.0f);
			L.localScale = new Vector3(0.55f, 0.94f, 1.0f);

			R.localPosition = new Vector3(-29.0f, -87.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 344.0f);
			R.localScale = new Vector3(0.56f, 0.95f, 1.0f);
		}
	}

	/// <summary>
	/// Local positions of the parent pig's body collider, read by (int)dir. Every eDIR value passed
	/// to the table-based setters must therefore cast to 0 through 6, or the lookup throws
	/// IndexOutOfRangeException. The walk, stay, sleep-to and turn setters share this table, so
	/// editing an entry moves the collider in all of those poses.
	/// </summary>
	private static readonly Vector3[] _parent_pig_walk_pos = new[] {
		new Vector3(6.0f, 29.0f, -10.0f),
		new Vector3(2.0f, 30.0f, -10.0f),
		new Vector3(-35.0f, -1.0f, -10.0f),
		new Vector3(-3.0f, -27.0f, -10.0f),
		new Vector3(-10.0f, -44.0f, -10.0f),
		new Vector3(-2.0f, 11.0f, -10.0f),
		new Vector3(-3.0f, -21.0f, -10.0f)
	};

	/// <summary>
	/// Z-only Euler rotations in degrees, paired entry by entry with the position table.
	/// SetParentPigTurn reads the z values of both the current and the next direction to blend
	/// between them, and SetParnetPigSitting reuses one entry, so a changed angle also shifts those
	/// poses.
	/// </summary>
	private static readonly Vector3[] _parent_pig_walk_rotation = new[] {
		new Vector3(0.0f, 0.0f, 200.05f),
		new Vector3(0.0f, 0.0f, 180.00f),
		new Vector3(0.0f, 0.0f, 269.07f),
		new Vector3(0.0f, 0.0f, 359.00f),
		new Vector3(0.0f, 0.0f, 310.19f),
		new Vector3(0.0f, 0.0f, 240.06f),
		new Vector3(0.0f, 0.0f, 331.80f),
	};

	/// <summary>
	/// Base x and y scales. The initializers are Vector3 values that convert implicitly to Vector2,
	/// dropping z. Callers multiply x and y by a pose factor and write z as 1.
	/// </summary>
	private static readonly Vector2[] _parent_pig_walk_scale = new Vector2[] {
		new Vector3(0.74f, 1.563f),
		new Vector3(0.694f, 1.548f),
		new Vector3(0.857f, 1.592f),
		new Vector3(0.711f, 1.373f),
		new Vector3(0.746f, 1.377f),
		new Vector3(0.808f, 1.362f),
		new Vector3(0.834f, 1.385f),
	};

	/// <summary>
	/// Copies the table entry for dir into the transform and enlarges the x and y scale by 1.2.
	/// </summary>
	public static void SetParnetPigWalk(ExObject.eDIR dir, Transform t)
	{
		t.localPosition = _parent_pig_walk_pos[(int)dir];
		t.localEulerAngles = _parent_pig_walk_rotation[(int)dir];
		// For the entry at index 0, the base scale (0.74, 1.563) becomes (0.888, 1.8756, 1). The
		// factor applies to scale only, not to position or rotation.
		t.localScale = new Vector3(_parent_pig_walk_scale[(int)dir].x * 1.2f, _parent_pig_walk_scale[(int)dir].y * 1.2f, 1.0f);
	}

	/// <summary>
	/// Writes the same position, rotation and scale as SetParnetPigWalk, including the 1.2 factor,
	/// so the collider does not change when the pig switches between these two poses.
	/// </summary>
	public static void SetParnetPigStay(ExObject.eDIR dir, Transform t)
	{
		t.localPosition = _parent_pig_walk_pos[(int)dir];
		t.localEulerAngles = _parent_pig_walk_rotation[(int)dir];
		t.localScale = new Vector3(_parent_pig_walk_scale[(int)dir].x * 1.2f, _parent_pig_walk_scale[(int)dir].y * 1.2f, 1.0f);
	}

	/// <summary>
	/// Fixed sitting layout per direction, at the same z of -10 used by the walk table. Only the
	/// upward case reads a table; every other branch uses literals, and a dir outside the seven
	/// branches leaves the transform unchanged.
	/// </summary>
	public static void SetParnetPigSitting(ExObject.eDIR dir, Transform t)
	{
		if (dir == ExObject.eDIR.UPWARD) {
			t.localPosition = new Vector3(1.0f, 35.0f, -10.0f);
			// Takes the walk rotation for this direction from the shared table, so editing that
			// table entry also rotates the upward sitting collider.
			t.localEulerAngles = _parent_pig_walk_rotation[(int)dir];
			t.localScale = new Vector3(0.632f, 1.321f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_UPWARD) {
			t.localPosition = new Vector3(4.0f, -7.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 205.0f);
			t.localScale = new Vector3(0.649f, 1.281f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL_UPWARD) {
			t.localPosition = new Vector3(-25.0f, 10.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 235.0f);
			t.localScale = new Vector3(0.712f, 1.335f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL) {
			t.localPosition = new Vector3(-27.0f, 1.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 261.0f);
			t.localScale = new Vector3(0.736f, 1.22f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD) {
			// Downward is tested before diagonal downward here, unlike in the other setters. Each
			// test is an exact match, so the order of the branches does not change the result.
			t.localPosition = new Vector3(-3.0f, -64.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 359.0f);
			t.localScale = new Vector3(0.59f, 1.314f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
			t.localPosition = new Vector3(-23.0f, -47.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 309.0f);
			t.localScale = new Vector3(0.71f, 1.491f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD_SIDE) {
			t.localPosition = new Vector3(-9.0f, -44.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 331.0f);
			t.localScale = new Vector3(0.687f, 1.371f, 1.0f);
		}
	}

	/// <summary>
	/// Same table lookup as walking but with a larger 1.3 factor: the index 0 base scale (0.74,
	/// 1.563) becomes (0.962, 2.0319).
	/// </summary>
	public static void SetParnetPigSleepTo(ExObject.eDIR dir, Transform t)
	{
		t.localPosition = _parent_pig_walk_pos[(int)dir];
		t.localEulerAngles = _parent_pig_walk_rotation[(int)dir];
		t.localScale = new Vector3(_parent_pig_walk_scale[(int)dir].x * 1.3f, _parent_pig_walk_scale[(int)dir].y * 1.3f, 1.0f);
	}

	/// <summary>
	/// Fixed sleeping layout per direction, using literal values rather than the table. An
	/// unmatched dir leaves the transform as it was.
	/// </summary>
	public static void SetParnetPigSleep(ExObject.eDIR dir, Transform t)
	{
		if (dir == ExObject.eDIR.UPWARD) {
			t.localPosition = new Vector3(4.0f, 10.0f, -10.0f);
			// The integer 7 converts to float, so this is a 7 degree z rotation like the other
			// literals.
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 7);
			t.localScale = new Vector3(0.629f, 1.475f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_UPWARD) {
			t.localPosition = new Vector3(9.0f, 10.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 215.0f);
			t.localScale = new Vector3(0.688f, 1.497f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL_UPWARD) {
			t.localPosition = new Vector3(-8.0f, -8.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 248.0f);
			t.localScale = new Vector3(0.712f, 1.22f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL) {
			t.localPosition = new Vector3(-42.0f, -20.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 278.0f);
			t.localScale = new Vector3(0.648f, 1.562f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
			t.localPosition = new Vector3(-3.0f, -38.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 303.0f);
			t.localScale = new Vector3(0.895f, 1.652f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD_SIDE) {
			t.localPosition = new Vector3(-1.0f, -22.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 331.0f);
			t.localScale = new Vector3(0.766f, 1.342f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD) {
			t.localPosition = new Vector3(-6.0f, -14.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.674f, 1.473f, 1.0f);
		}
	}

	/// <summary>
	/// Sets one transform for the normal pose of a second, smaller collider at z 0. Its scales stay
	/// below 0.5 in every branch, and an unmatched dir writes nothing.
	/// </summary>
	public static void SetFlatCollider(ExObject.eDIR dir, Transform t)
	{
		if (dir == ExObject.eDIR.UPWARD) {
			t.localPosition = new Vector3(1.0f, 7.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.162f, 0.296f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_UPWARD) {
			t.localPosition = new Vector3(-14.0f, 9.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 1.0f);
			t.localScale = new Vector3(0.163f, 0.311f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL_UPWARD) {
			t.localPosition = new Vector3(-45.0f, 4.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 9.0f);
			t.localScale = new Vector3(0.277f, 0.439f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL) {
			t.localPosition = new Vector3(-41.0f, 24.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 9.0f);
			t.localScale = new Vector3(0.133f, 0.368f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
			t.localPosition = new Vector3(-56.0f, 39.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.164f, 0.415f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD_SIDE) {
			t.localPosition = new Vector3(-20.0f, 33.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.159f, 0.424f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD) {
			t.localPosition = new Vector3(7.0f, 25.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.184f, 0.413f, 1.0f);
		}
	}

	/// <summary>
	/// Sleeping counterpart of SetFlatCollider. Every branch zeroes the rotation, so only position
	/// and scale differ by direction.
	/// </summary>
	public static void SetFlatColliderSleep(ExObject.eDIR dir, Transform t)
	{
		if (dir == ExObject.eDIR.UPWARD) {
			t.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.407f, 0.689f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_UPWARD) {
			t.localPosition = new Vector3(-28.0f, 0.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.285f, 0.607f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL_UPWARD) {
			t.localPosition = new Vector3(-42.0f, 4.00f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.315f, 0.929f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL) {
			t.localPosition = new Vector3(-64.0f, 15.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.183f, 0.598f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
			t.localPosition = new Vector3(-26.0f, 14.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.262f, 0.639f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD_SIDE) {
			t.localPosition = new Vector3(-21.0f, 21.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.17f, 0.602f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD) {
			t.localPosition = new Vector3(3.0f, 11.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.133f, 0.552f, 1.0f);
		}
	}

	/// <summary>
	/// Tighter sleeping variant of the small collider. Only the horizontal branch rotates, by 17
	/// degrees; an unmatched dir writes nothing.
	/// </summary>
	public static void SetFlatColliderSleepTight(ExObject.eDIR dir, Transform t)
	{
		if (dir == ExObject.eDIR.UPWARD) {
			t.localPosition = new Vector3(6.0f, -4.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.356f, 0.679f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_UPWARD) {
			t.localPosition = new Vector3(-43.0f, 9.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.202f, 0.585f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL_UPWARD) {
			t.localPosition = new Vector3(-34.0f, 0.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.234f, 0.667f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL) {
			t.localPosition = new Vector3(-67.0f, 16.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 17.0f);
			t.localScale = new Vector3(0.139f, 0.495f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
			t.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.895f, 1.652f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD_SIDE) {
			t.localPosition = new Vector3(-37.0f, 11.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.229f, 0.610f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD) {
			t.localPosition = new Vector3(20.0f, 22.0f, 00.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.238f, 0.602f, 1.0f);
		}
	}

	/// <summary>
	/// Sets the L and R side colliders for the sleeping pose. Unlike the single-transform setters,
	/// a dir matching none of the seven branches does not leave them as they were; the final branch
	/// collapses both.
	/// </summary>
	public static void SetParnetPigSleepLRCollider(
		ExObject.eDIR dir, Transform L, Transform R)
	{
		if (dir == ExObject.eDIR.UPWARD) {
			L.localPosition = new Vector3(-40.0f, -18.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 17.0f);
			L.localScale = new Vector3(0.882f, 1.912f, 1.0f);
			
			R.localPosition = new Vector3(32.0f, 80.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 5.0f);
			R.localScale = new Vector3(0.873f, 1.741f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_UPWARD) {
			L.localPosition = new Vector3(-25.0f, -30.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 218.0f);
			L.localScale = new Vector3(0.706f, 1.826f, 1.0f);
			
			R.localPosition = new Vector3(76.0f, 60.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 218.0f);
			R.localScale = new Vector3(0.920f, 1.786f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL_UPWARD) {
			L.localPosition = new Vector3(-30.0f, -66.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 245.0f);
			L.localScale = new Vector3(0.747f, 1.890f, 1.0f);
			
			R.localPosition = new Vector3(16.0f, 50.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 250.0f);
			R.localScale = new Vector3(0.837f, 2.200f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL) {
			L.localPosition = new Vector3(-32.0f, -79.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 12.0f);
			// In the horizontal case both side colliders are wider than tall (1.418 by 0.744 and
			// 1.988 by 1.003). In every other direction y is the larger scale.
			L.localScale = new Vector3(1.418f, 0.744f, 1.0f);

			R.localPosition = new Vector3(-47.0f, 42.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 8.0f);
			R.localScale = new Vector3(1.988f, 1.003f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
			L.localPosition = new Vector3(30.0f, -98.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 307.0f);
			L.localScale = new Vector3(0.82f, 1.649f, 1.0f);

			R.localPosition = new Vector3(-52.0f, 35.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 298.0f);
			R.localScale = new Vector3(0.876f, 2.243f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD_SIDE) {
			L.localPosition = new Vector3(51.0f, -80.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 336.0f);
			L.localScale = new Vector3(0.901f, 1.701f, 1.0f);

			R.localPosition = new Vector3(-41.0f, 28.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 322.0f);
			R.localScale = new Vector3(0.903f, 2.121f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD) {
			L.localPosition = new Vector3(1.0f, -68.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 5.0f);
			L.localScale = new Vector3(0.496f, 1.593f, 1.0f);

			R.localPosition = new Vector3(-21.0f, 94.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 12.0f);
			R.localScale = new Vector3(1.185f, 1.228f, 1.0f);

		} else {
			// Zero scale shrinks both transforms to nothing, so for an unrecognised direction the
			// side colliders cover no area. Position and rotation keep their previous values.
			L.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			R.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		}
	}

	/// <summary>
	/// Body layout for the tighter sleeping pose, at z -10 like the other body setters. Values are
	/// literals per direction, and an unmatched dir leaves the transform unchanged.
	/// </summary>
	public static void SetParnetPigSleepTight(ExObject.eDIR dir, Transform t)
	{
		if (dir == ExObject.eDIR.UPWARD) {
			t.localPosition = new Vector3(39.0f, 28.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 5.0f);
			t.localScale = new Vector3(0.64f, 1.647f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_UPWARD) {
			t.localPosition = new Vector3(40.0f, 36.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 209.0f);
			t.localScale = new Vector3(0.663f, 1.626f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL_UPWARD) {
			t.localPosition = new Vector3(21.0f, 17.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 246.0f);
			t.localScale = new Vector3(0.698f, 1.635f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL) {
			t.localPosition = new Vector3(-46.0f, 17.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 271.0f);
			t.localScale = new Vector3(0.666f, 1.883f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
			t.localPosition = new Vector3(28.0f, -55.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 298.0f);
			t.localScale = new Vector3(0.708f, 1.624f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD_SIDE) {
			t.localPosition = new Vector3(32.0f, -27.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 325.0f);
			t.localScale = new Vector3(0.646f, 1.544f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD) {
			t.localPosition = new Vector3(44.0f, -7.0f, -10.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.660f, 1.608f, 1.0f);
		}
	}

	/// <summary>
	/// Side colliders for the tighter sleeping pose, built the same way as
	/// SetParnetPigSleepLRCollider: seven literal branches plus a fallback that zeroes both scales.
	/// </summary>
	public static void SetParnetPigSleepTightLRCollider(
		ExObject.eDIR dir, Transform L, Transform R)
	{
		if (dir == ExObject.eDIR.UPWARD) {
			L.localPosition = new Vector3(-33.0f, 19.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 10.0f);
			L.localScale = new Vector3(1.124f, 2.072f, 1.0f);
			
			R.localPosition = new Vector3(174.0f, 67.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 11.0f);
			R.localScale = new Vector3(1.056f, 2.17f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_UPWARD) {
			L.localPosition = new Vector3(-63.0f, -45.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 216.0f);
			L.localScale = new Vector3(0.811f, 1.814f, 1.0f);
			
			R.localPosition = new Vector3(106.0f, 81.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 216.0f);
			R.localScale = new Vector3(1.154f, 2.362f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL_UPWARD) {
			L.localPosition = new Vector3(-30.0f, -78.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 246.0f);
			L.localScale = new Vector3(0.747f, 2.345f, 1.0f);
			
			R.localPosition = new Vector3(30.0f, 92.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 245.0f);
			R.localScale = new Vector3(0.896f, 2.505f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL) {
			// As in the plain sleep variant, the horizontal case swaps to wide-and-short scales
			// (2.334 by 0.818 and 2.476 by 0.927).
			L.localPosition = new Vector3(-54.0f, -72.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 354.0f);
			L.localScale = new Vector3(2.334f, 0.818f, 1.0f);

			R.localPosition = new Vector3(-50.0f, 99.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 355.0f);
			R.localScale = new Vector3(2.476f, 0.927f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
			L.localPosition = new Vector3(50.0f, -112.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 296.0f);
			L.localScale = new Vector3(0.82f, 2.264f, 1.0f);
			
			R.localPosition = new Vector3(-29.0f, 40.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 295.0f);
			R.localScale = new Vector3(0.876f, 2.505f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD_SIDE) {
			L.localPosition = new Vector3(74.0f, -56.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 332.0f);
			L.localScale = new Vector3(0.901f, 1.701f, 1.0f);

			R.localPosition = new Vector3(-20.0f, 38.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 308.0f);
			R.localScale = new Vector3(0.903f, 2.121f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD) {
			L.localPosition = new Vector3(-72.0f, -41.0f, 0.0f);
			L.localEulerAngles = new Vector3(0.0f, 0.0f, 11.0f);
			L.localScale = new Vector3(0.975f, 2.344f, 1.0f);

			R.localPosition = new Vector3(133.0f, 30.0f, 0.0f);
			R.localEulerAngles = new Vector3(0.0f, 0.0f, 14.0f);
			R.localScale = new Vector3(1.185f, 2.508f, 1.0f);
			
		} else {
			// Same fallback as the plain sleep variant: both sides get scale 0 while their
			// position and rotation stay as before.
			L.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			R.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		}
	}

	/// <summary>
	/// Lays out four obstacle transforms for the normal pose; t must hold at least four elements,
	/// or the fixed-index writes throw IndexOutOfRangeException. Only t[0] depends on dir. An
	/// unmatched dir leaves t[0] unchanged, while t[1] to t[3] are still reset below.
	/// </summary>
	public static void SetObstacleNormal(Transform[] t, ExObject.eDIR dir)
	{
		if (dir == ExObject.eDIR.UPWARD) {
			t[0].localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localScale = new Vector3(1.937f, 1.21f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_UPWARD) {
			t[0].localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localScale = new Vector3(1.795f, 1.221f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL_UPWARD) {
			// Only this direction moves t[0] off the local origin, by (10, -3).
			t[0].localPosition = new Vector3(10.0f, -3.0f, 0.0f);
			t[0].localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localScale = new Vector3(1.781f, 1.267f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL) {
			t[0].localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localScale = new Vector3(1.744f, 1.244f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
			t[0].localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localScale = new Vector3(1.78f, 1.277f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD_SIDE) {
			t[0].localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localScale = new Vector3(1.766f, 1.226f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD) {
			t[0].localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localScale = new Vector3(1.715f, 1.191f, 1.0f);
		}

		// t[1] and t[2] get position and scale but no rotation, so any rotation they already had
		// stays.
		t[1].localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		t[1].localScale = new Vector3(0.8f, 0.8f, 1.0f);

		t[2].localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		t[2].localScale = new Vector3(0.5f, 0.5f, 1.0f);

		// t[3] alone also has its rotation reset, undoing the tilt of 356, 12 or 8 degrees that
		// SetObstacleFeed can give it.
		t[3].localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		t[3].localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		t[3].localScale = new Vector3(0.8f, 0.8f, 1.0f);
	}

	/// <summary>
	/// Starts from the normal layout and then patches a single case, so every direction but
	/// horizontal ends up identical to SetObstacleNormal.
	/// </summary>
	public static void SetObstacleSitting(Transform[] t, ExObject.eDIR dir)
	{
		SetObstacleNormal(t, dir);

		if (dir == ExObject.eDIR.HORIZONTAL) {
			// Moves t[0] to (4, 8) and raises its y scale from 1.244 to 1.379. The x scale of
			// 1.744 and the zero rotation set by SetObstacleNormal are kept.
			t[0].localPosition = new Vector3(4.0f, 8.0f, 0.0f);
			t[0].localScale = new Vector3(1.744f, 1.379f, 1.0f);
		}
	}

	/// <summary>
	/// Feeding layout for the same four obstacle transforms, again requiring at least four
	/// elements. Each branch sets the position and scale of all four, and t[3] also gets its tilt;
	/// the rotations of t[1] and t[2] are not written here.
	/// </summary>
	public static void SetObstacleFeed(Transform[] t, ExObject.eDIR dir, ExObject.eSIDE side)
	{
		// Zeroes the rotation of t[0] up front because six of the seven branches below set only
		// its position and scale; the diagonal upward branch writes the same zero again.
		t[0].localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

		if (dir == ExObject.eDIR.UPWARD) {
			t[0].localPosition = new Vector3(111.0f, -5.0f, 0.0f);
			t[0].localScale = new Vector3(1.236f, 1.269f, 1.0f);

			t[1].localPosition = new Vector3(-69.0f, 84.0f, 0.0f);
			t[1].localScale = new Vector3(2.114f, 0.683f, 1.177f);

			t[2].localPosition = new Vector3(33.0f, -97.0f, 0.0f);
			t[2].localScale = new Vector3(2.106f, 0.294f, 1.0f);

			t[3].localPosition = new Vector3(-191.0f, -103.0f, 0.0f);
			t[3].localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t[3].localScale = new Vector3(1.168f, 0.16f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_UPWARD) {
			t[0].localPosition = new Vector3(-93.0f, 12.0f, 0.0f);
			t[0].localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t[0].localScale = new Vector3(1.464f, 0.993f, 1.0f);

			t[1].localPosition = new Vector3(74.0f, -80.0f, 0.0f);
			t[1].localScale = (
				side == ExObject.eSIDE.LEFT) ? new Vector3(0.801f * 1.0f, 0.801f, 0.801f) : 
											   new Vector3(0.801f * 1.0f, 0.801f, 0.801f);

			t[2].localPosition = new Vector3(-70.0f, 93.0f, 0.0f);
			t[2].localScale = (
				side == ExObject.eSIDE.LEFT) ? new Vector3(0.545f, 0.545f, 0.545f) : 
											   new Vector3(0.545f, 0.545f, 0.545f);

			t[3].localPosition = new Vector3(114.0f, 110.0f, 0.0f);
			t[3].localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t[3].localScale = new Vector3(1.382f, 0.146f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL_UPWARD) {
			t[0].localPosition = new Vector3(-82.0f, 8.0f, 0.0f);
			t[0].localScale = new Vector3(1.318f, 1.021f, 1.0f);

			t[1].localPosition = new Vector3(100.0f, -105.0f, 0.0f);
			t[1].localScale = (
				side == ExObject.eSIDE.LEFT) ? new Vector3(0.757f * 1.0f, 0.757f, 0.757f) : 
											   new Vector3(0.757f * 1.0f, 0.757f, 0.757f);

			t[2].localPosition = new Vector3(-57.0f, 86.0f, 0.0f);
			t[2].localScale = (
				side == ExObject.eSIDE.LEFT) ? new Vector3(0.583f, 0.583f, 0.583f) : 
											   new Vector3(0.583f, 0.583f, 0.583f);

			t[3].localPosition = new Vector3(130.0f, 107.0f, 0.0f);
			t[3].localEulerAngles = new Vector3(0.0f, 0.0f, 356.0f);
			t[3].localScale = new Vector3(1.226f, 0.144f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL) {
			t[0].localPosition = new Vector3(-113.0f, 6.0f, 0.0f);
			t[0].localScale = new Vector3(1.070f, 1.002f, 1.0f);

			t[1].localPosition = new Vector3(96.0f, -82.0f, 0.0f);
			t[1].localScale = (
				side == ExObject.eSIDE.LEFT) ? new Vector3(0.743f, 0.743f, 0.743f) : 
											   new Vector3(0.743f, 0.743f, 0.743f);

			t[2].localPosition = new Vector3(-49.0f, 87.0f, 0.0f);
			t[2].localScale = (
				side == ExObject.eSIDE.LEFT) ? new Vector3(0.511f, 0.511f, 0.511f) : 
											   new Vector3(0.511f, 0.511f, 0.511f);

			t[3].localPosition = new Vector3(150.0f, 105.0f, 0.0f);
			t[3].localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t[3].localScale = new Vector3(0.919f, 0.175f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
			t[0].localPosition = new Vector3(87.0f, 2.0f, 0.0f);
			t[0].localScale = new Vector3(1.497f, 1.129f, 1.0f);

			t[1].localPosition = new Vector3(-39.0f, -104.0f, 0.0f);
			t[1].localScale = (
				side == ExObject.eSIDE.LEFT) ? new Vector3(0.755f * 1.0f, 0.755f, 0.755f) : 
											   new Vector3(0.755f * 1.0f, 0.755f, 0.755f);
			
			t[2].localPosition = new Vector3(-12.0f, 91.0f, 0.0f);
			t[2].localScale = (
				side == ExObject.eSIDE.LEFT) ? new Vector3(1.717f, 0.524f, 1.0f) : 
											   new Vector3(1.717f, 0.524f, 1.0f);

			t[3].localPosition = new Vector3(-170.0f, 94.0f, 0.0f);
			t[3].localEulerAngles = new Vector3(0.0f, 0.0f, 12.0f);
			t[3].localScale = new Vector3(0.970f, 0.150f, 0.95f);

		} else if (dir == ExObject.eDIR.DOWNWARD_SIDE) {
			t[0].localPosition = new Vector3(136.0f, -1.0f, 0.0f);
			t[0].localScale = new Vector3(1.367f, 1.065f, 1.0f);

			t[1].localPosition = new Vector3(-100.0f, -100.0f, 0.0f);
			t[1].localScale = (
				side == ExObject.eSIDE.LEFT) ? new Vector3(0.762f * 1.0f, 0.762f, 0.762f) : 
											   new Vector3(0.762f * 1.0f, 0.762f, 0.762f);

			t[2].localPosition = new Vector3(33.0f, 91.0f, 0.0f);
			t[2].localScale = (
				side == ExObject.eSIDE.LEFT) ? new Vector3(0.554f, 0.554f, 0.554f) : 
											   new Vector3(0.554f, 0.554f, 0.554f);

			t[3].localPosition = new Vector3(-127.0f, 97.0f, 0.0f);
			t[3].localEulerAngles = new Vector3(0.0f, 0.0f, 8.0f);
			t[3].localScale = new Vector3(1.018f, 0.157f, 1.0f);

		} else {
			// This fallback branch has no condition and takes every dir not matched above. Unlike
			// the per-direction setters, this method therefore writes all four transforms whatever
			// dir is.
			t[0].localPosition = new Vector3(76.0f, 3.0f, 0.0f);
			t[0].localScale = new Vector3(1.352f, 1.141f, 1.0f);

			t[1].localPosition = new Vector3(-118.0f, -88.0f, 0.0f);
			t[1].localScale = new Vector3(1.813f, 0.772f, 1.152f);
			
			t[2].localPosition = new Vector3(39.0f, 90.0f, 0.0f);
			t[2].localScale = new Vector3(1.815f, 0.275f, 1.354f);
			
			t[3].localPosition = new Vector3(-112.0f, 109.0f, 0.0f);
			t[3].localEulerAngles = new Vector3(0.0f, 0.0f, 356.0f);
			t[3].localScale = new Vector3(1.144f, 0.176f, 1.0f);
		}
	}

	/// <summary>
	/// Feeding layout with one override. It calls SetObstacleFeed first so every transform is fully
	/// set, then changes t[0] only for the horizontal direction; other directions keep the feeding
	/// values.
	/// </summary>
	public static void SetObstacleSleep(Transform[] t, ExObject.eDIR dir, ExObject.eSIDE side)
	{
		SetObstacleFeed(t, dir, side);

		if (dir == ExObject.eDIR.UPWARD) {
			
		} else if (
			(dir == ExObject.eDIR.DIAGONAL_UPWARD) ||
			(dir == ExObject.eDIR.HORIZONTAL_UPWARD)) {

		} else if (dir == ExObject.eDIR.HORIZONTAL) {
			// Shifts t[0] from the feeding (-113, 6) to (-9, 7) and widens its x scale from 1.070
			// to 1.77, with y staying at 1.002.
			t[0].localPosition = new Vector3(-9.0f, 7.0f, 0.0f);
			t[0].localScale = new Vector3(1.77f, 1.002f, 1.0f);

		} else if (
			(dir == ExObject.eDIR.DIAGONAL_DOWNWARD) || 
			(dir == ExObject.eDIR.DOWNWARD_SIDE)) {

		}
	}

	/// <summary>
	/// Rotates the parent pig's body collider during a turn. Position comes from the current
	/// direction's table entry and stays fixed; only the z angle moves from dir's table angle
	/// toward next_dir's as frame_now goes from 0 to frame_end. Each call computes one frame on its
	/// own and holds no state between calls.
	/// </summary>
	public static void SetParentPigTurn(
		ExObject.eDIR dir, ExObject.eSIDE side, 
		ExObject.eDIR next_dir, ExObject.eSIDE next_side,
		Transform t, int frame_now, int frame_end)
	{
		// The angle still to travel is taken as current minus next, so subtracting a share of it
		// walks from the current angle toward the next. The blend uses the plain numeric
		// difference of the two table values and does not wrap across 0/360.
		float angle_diff = 
			_parent_pig_walk_rotation[(int)dir].z - 
			_parent_pig_walk_rotation[(int)next_dir].z;

		// For the two vertical directions, a change of side negates the difference, so the angle
		// moves away from next_dir's value and ends at current plus difference. Example: a current
		// angle of 200.05 and a next angle of 180.00 give 20.05; negated, the final frame reaches
		// 220.10 instead of 180.00.
		if (dir == ExObject.eDIR.DOWNWARD || dir == ExObject.eDIR.UPWARD) {
			if (side != next_side) {
				angle_diff *= -1.0f;
			}
		}
	
		// Linear blend in float: angle_diff is float, so frame_end and frame_now convert and no
		// integer division occurs. Example: going from 200.05 toward 180.00 with frame_end 10 and
		// frame_now 5 gives 200.05 - 20.05 / 10 * 5 = 190.025. Frame_now 0 gives 200.05, and
		// frame_now 10 gives 180.00. A frame_end of 0 divides a float by zero and yields infinity
		// or NaN rather than throwing.
		angle_diff = _parent_pig_walk_rotation[(int)dir].z - angle_diff / frame_end * frame_now;
		
		// Position comes from dir only, so the collider rotates in place and does not slide toward
		// next_dir's position.
		t.localPosition = _parent_pig_walk_pos[(int)dir];
		t.localEulerAngles = new Vector3(
			_parent_pig_walk_rotation[(int)dir].x, 
			_parent_pig_walk_rotation[(int)dir].y, 
			angle_diff);
		// Scale uses a 1.1 factor, smaller than the 1.2 used for walking. It is taken from dir
		// only, so it does not blend toward next_dir.
		t.localScale = new Vector3(
			_parent_pig_walk_scale[(int)dir].x * 1.1f, _parent_pig_walk_scale[(int)dir].y * 1.1f, 1.0f);
	}

	/// <summary>
	/// Little pig body positions, read by (int)dir with the same 0 to 6 index requirement as the
	/// parent tables.
	/// </summary>
	private static readonly Vector3[] _little_pig_walk_pos = new Vector3[] {
		new Vector3(-14f, 27f, -10),
		new Vector3(-1f, 8f, -10),
		new Vector3(-10f, 00f, -10),
		new Vector3(2.2f, 2f, -10),
		new Vector3(-11f, -9f, -10),
		new Vector3(-11f, 4f, -10),
		new Vector3(-0f, -10f)
	};
	/// <summary>
	/// Z-only angles for the little pig, close to but not equal to the parent table.
	/// SetLittlePigTurn blends between two entries of this table.
	/// </summary>
	private static readonly Vector3[] _little_pig_walk_rotation = new Vector3[] {
		new Vector3(0, 0, 200.6f),
		new Vector3(0, 0, 179.79f),
		new Vector3(0, 0, 271.87f),
		new Vector3(0, 0, 359),
		new Vector3(0, 0, 305.53f),
		new Vector3(0, 0, 230.48f),
		new Vector3(0, 0, 332.97f)
	};
	/// <summary>
	/// Base scales with a constant x of 0.24. They are built with two arguments, so z is 0, and the
	/// callers replace it with 1.
	/// </summary>
	private static readonly Vector3[] _little_pig_walk_scale = new Vector3[] {
		new Vector3(0.24f, 0.65f),
		new Vector3(0.24f, 0.5f),
		new Vector3(0.24f, 0.58f),
		new Vector3(0.24f, 0.501f),
		new Vector3(0.24f, 0.5f),
		new Vector3(0.24f, 0.6f),
		new Vector3(0.24f, 0.5f)
	};

	/// <summary>
	/// Walk layout from the little pig tables. The x scale shrinks by 0.88 and y is kept, so index
	/// 0 gives (0.2112, 0.65, 1).
	/// </summary>
	public static void SetLittlePigWalk(ExObject.eDIR dir, Transform t)
	{
		t.localPosition = _little_pig_walk_pos[(int)dir];
		t.localEulerAngles = _little_pig_walk_rotation[(int)dir];
		t.localScale = new Vector3(_little_pig_walk_scale[(int)dir].x * 0.88f, _little_pig_walk_scale[(int)dir].y * 1.0f, 1.0f);
	}

	/// <summary>
	/// Same position and rotation as walking, but the y scale grows by 1.2: index 0 gives (0.2112,
	/// 0.78, 1), a taller collider than while walking.
	/// </summary>
	public static void SetLittlePigStay(ExObject.eDIR dir, Transform t)
	{
		t.localPosition = _little_pig_walk_pos[(int)dir];
		t.localEulerAngles = _little_pig_walk_rotation[(int)dir];
		t.localScale = new Vector3(_little_pig_walk_scale[(int)dir].x * 0.88f, _little_pig_walk_scale[(int)dir].y * 1.2f, 1.0f);
	}

	public static void SetLittlePigSleepStay(ExObject.eDIR dir, Transform t, PigAnimation.eSLEEP_POSE pose)
	{
	}

	/// <summary>
	/// Little pig version of SetParentPigTurn. It uses the same blend and the same vertical side
	/// flip, reads the little pig tables, and holds no state between calls.
	/// </summary>
	public static void SetLittlePigTurn(
		ExObject.eDIR dir, ExObject.eSIDE side, 
		ExObject.eDIR next_dir, ExObject.eSIDE next_side,
		Transform t, int frame_now, int frame_end)
	{
		float angle_diff = 
			_little_pig_walk_rotation[(int)dir].z - 
			_little_pig_walk_rotation[(int)next_dir].z;

		if (dir == ExObject.eDIR.DOWNWARD || dir == ExObject.eDIR.UPWARD) {
			if (side != next_side) {
				angle_diff *= -1.0f;
			}
		}

		// Example with the first two entries: going from 200.6 toward 179.79 gives a difference of
		// 20.81. At frame_now 3 of frame_end 4, the angle is 200.6 - 20.81 / 4 * 3 = 184.9925.
		angle_diff = _little_pig_walk_rotation[(int)dir].z - angle_diff / frame_end * frame_now;
		
		t.localPosition = _little_pig_walk_pos[(int)dir];
		t.localEulerAngles = new Vector3(
			_little_pig_walk_rotation[(int)dir].x, 
			_little_pig_walk_rotation[(int)dir].y, 
			angle_diff);
		// The scale factors here (0.90 on x, 1.2 on y) differ from both walk (0.88, 1.0) and stay
		// (0.88, 1.2), so index 0 gives (0.216, 0.78, 1).
		t.localScale = new Vector3(
			_little_pig_walk_scale[(int)dir].x * 0.90f, _little_pig_walk_scale[(int)dir].y * 1.2f, 1.0f);
	}

	/// <summary>
	/// Single collider layout for a little pig feeding in the normal pose. Only the diagonal upward
	/// and downward cases look at pos; other directions ignore it, and an unmatched dir changes
	/// nothing.
	/// </summary>
	public static void SetLittlePigFeedNormal(ExObject.eDIR dir, Transform t, Boobs.ePOS pos)
	{
		if (dir == ExObject.eDIR.UPWARD) {
			t.localPosition = new Vector3(1.0f, 21.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			t.localScale = new Vector3(0.235f, 0.678f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_UPWARD) {
			// Relies on ePOS declaration order: values declared before BTM_LL compare as smaller
			// and take this branch. Here only the angle differs, 22 versus 29 degrees.
			if (pos < Boobs.ePOS.BTM_LL) {
				t.localPosition = new Vector3(-13.0f, 30.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 22.0f);
				t.localScale = new Vector3(0.235f, 0.730f, 1.0f);

			} else {
				t.localPosition = new Vector3(-13.0f, 30.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 29.0f);
				t.localScale = new Vector3(0.235f, 0.730f, 1.0f);
			}

		} else if (dir == ExObject.eDIR.HORIZONTAL_UPWARD) {
			t.localPosition = new Vector3(-37.0f, 29.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 65.0f);
			t.localScale = new Vector3(0.235f, 0.730f, 1.0f);

		} else if (dir == ExObject.eDIR.HORIZONTAL) {
			t.localPosition = new Vector3(-25.0f, 4.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			// The horizontal case uses a wide-and-short scale (0.697 by 0.235) with no rotation.
			// The other directions keep x at 0.235 or less and turn the shape instead.
			t.localScale = new Vector3(0.697f, 0.235f, 1.0f);

		} else if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) {
			t.localPosition = new Vector3(-22.0f, -27.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 131.0f);
			t.localScale = new Vector3(0.235f, 0.707f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD_SIDE) {
			t.localPosition = new Vector3(-11.0f, -30.0f, 0.0f);
			t.localEulerAngles = new Vector3(0.0f, 0.0f, 148.0f);
			t.localScale = new Vector3(0.215f, 0.610f, 1.0f);

		} else if (dir == ExObject.eDIR.DOWNWARD) {
			// Same ordering test as above, but here position, angle and x scale all change with
			// pos.
			if (pos < Boobs.ePOS.BTM_LL) {
				t.localPosition = new Vector3(-7.0f, -22.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 175.0f);
				t.localScale = new Vector3(0.224f, 0.610f, 1.0f);
			} else {
				t.localPosition = new Vector3(-2.0f, -24.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 183.0f);
				t.localScale = new Vector3(0.214f, 0.610f, 1.0f);
			}
		}
	}

	/// <summary>
	/// Chooses the little pig's collider for a typed feeding pose. Two PigAnimation helpers turn
	/// parent_dir and pos into a slot (no) and a sub-index. The method branches first on the slot,
	/// then on the index, then on whether type is A.
	/// </summary>
	public static void SetLittlePigFeedType(
		ExObject.eDIR parent_dir, ExObject.eDIR dir, Transform t, 
		Boobs.eFEED_TYPE type, Boobs.ePOS pos)
	{
		// The helper result is cast to ePOS so it can be compared with the slot names below. A
		// value matching no slot leaves position and rotation as they were, and only the default
		// scale applies.
		Boobs.ePOS no = (Boobs.ePOS)PigAnimation.GetFeedNo(parent_dir, pos);
		int index = PigAnimation.GetFeedTypeIndex(parent_dir, pos);

		// Default scale written before branching. Branches that set no scale keep it; only some
		// index 2 cases replace it with a shorter, wider one such as (0.265, 0.565).
		t.localScale = new Vector3(0.225f, 0.730f, 1.0f);

		// Any type other than A takes the else side of each type test. In branches without a type
		// test, A and the other types share one layout.
		if (no == Boobs.ePOS.TOP_LL) {
			if (index == 0) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-25.0f, 10.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 29.0f);

				} else {
					t.localPosition = new Vector3(-31.0f, 23.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 29.0f);
				}

			} else if (index == 1) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-12.0f, -30.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 113.0f);

				} else {
					t.localPosition = new Vector3(-11.0f, -39.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 113.0f);
				}

			} else if (index == 2) {
				t.localPosition = new Vector3(-4.0f, -30.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
				t.localScale = new Vector3(0.265f, 0.565f, 1.0f);
			}


		} else if (no == Boobs.ePOS.TOP_L) {
			if (index == 0) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-26.0f, 24.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 11.0f);
				} else {
					t.localPosition = new Vector3(-7.0f, 25.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 11.0f);
				}
			} else if (index == 1) {
				t.localPosition = new Vector3(-20.0f, 5.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 268.0f);
			} else if (index == 2) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-8.0f, -29.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 331.0f);
					t.localScale = new Vector3(0.265f, 0.588f, 1.0f);
				} else {
					t.localPosition = new Vector3(2.0f, -26.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 331.0f);
					t.localScale = new Vector3(0.265f, 0.588f, 1.0f);
				}
			}


		} else if (no == Boobs.ePOS.TOP_C) {
			if (index == 0) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-12.0f, 8.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 12.0f);
				} else {
					t.localPosition = new Vector3(-18.0f, 5.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 12.0f);
				}
			} else if (index == 1) {
				t.localPosition = new Vector3(-32.0f, 20.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 78.0f);
			} else if (index == 2) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-9.0f, -21.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 321.0f);
					t.localScale = new Vector3(0.265f, 0.595f, 1.0f);
				} else {
					t.localPosition = new Vector3(-4.0f, -25.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 335.0f);
					t.localScale = new Vector3(0.265f, 0.595f, 1.0f);
				}
			}


		} else if (no == Boobs.ePOS.TOP_R) {
			if (index == 0) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(7.0f, 18.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 27.0f);
				} else {
					t.localPosition = new Vector3(10.0f, 22.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 18.0f);
				}
			} else if (index == 1) {
				t.localPosition = new Vector3(-36.0f, 13.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 73.0f);
			} else if (index == 2) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-24.0f, -25.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 310.0f);
				} else {
					t.localPosition = new Vector3(-30.0f, -12.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 327.0f);
				}
			}


		} else if (no == Boobs.ePOS.TOP_RR) {
			if (index == 0) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-30.0f, 13.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 37.0f);
				} else {
					t.localPosition = new Vector3(-25.0f, 17.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 42.0f);
				}
			} else if (index == 1) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-32.0f, 17.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 65.0f);
				} else {
					t.localPosition = new Vector3(-31.0f, 18.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 56.0f);
				}
			} else if (index == 2) {
				t.localPosition = new Vector3(-32.0f, -17.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 289.0f);
			}


		} else if (no == Boobs.ePOS.BTM_LL) {
			// BTM_LL is the only slot with an index 3 case. For the other slots, an index of 3 or
			// more matches nothing and leaves position and rotation unchanged.
			if (index == 0) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-53.0f, 37.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 10.0f);
				} else {
					t.localPosition = new Vector3(-43.0f, 37.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 24.0f);
				}
			} else if (index == 1) {
				t.localPosition = new Vector3(-47.0f, -13.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 106.0f);
			} else if (index == 2) {
				t.localPosition = new Vector3(-13.0f, -27.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 350.0f);
			} else if (index == 3) {
				t.localPosition = new Vector3(-26.0f, 23.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 51.0f);
			}


		} else if (no == Boobs.ePOS.BTM_L) {
			if (index == 0) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-7.0f, 40.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 11.0f);
				} else {
					t.localPosition = new Vector3(11.0f, 36.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 356.0f);
				}
			} else if (index == 1) {
				t.localPosition = new Vector3(-36.0f, -10.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 286.0f);
			} else if (index == 2) {
				t.localPosition = new Vector3(-9.0f, -42.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 339.0f);
				t.localScale = new Vector3(0.265f, 0.612f, 1.0f);
			}


		} else if (no == Boobs.ePOS.BTM_C) {
			if (index == 0) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(10.0f, 34.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
				} else {
					t.localPosition = new Vector3(14.0f, 30.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
				}
			} else if (index == 1) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-27.0f, 3.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 87.0f);
				} else {
					t.localPosition = new Vector3(-27.0f, 3.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 101.0f);
				}
			} else if (index == 2) {
				t.localPosition = new Vector3(-8.0f, -29.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 324.0f);
				t.localScale = new Vector3(0.265f, 0.619f, 1.0f);
			}


		} else if (no == Boobs.ePOS.BTM_R) {
			if (index == 0) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-13.0f, 25.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 6.0f);
				} else {
					t.localPosition = new Vector3(-13.0f, 25.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 15.0f);
				}
			} else if (index == 1) {
				t.localPosition = new Vector3(-32.0f, 2.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 83.0f);
			} else if (index == 2) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-19.0f, -31.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 324.0f);
				} else {
					t.localPosition = new Vector3(-26.0f, -24.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 303.0f);
				}
			}


		} else if (no == Boobs.ePOS.BTM_RR) {
			if (index == 0) {
				if (type == Boobs.eFEED_TYPE.A) {
					t.localPosition = new Vector3(-19.0f, 6.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 35.0f);
				} else {
					t.localPosition = new Vector3(-15.0f, 5.0f, 0.0f);
					t.localEulerAngles = new Vector3(0.0f, 0.0f, 21.0f);
				}
			} else if (index == 1) {
				t.localPosition = new Vector3(-37.0f, 15.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 73.0f);
			} else if (index == 2) {
				t.localPosition = new Vector3(-9.0f, -35.0f, 0.0f);
				t.localEulerAngles = new Vector3(0.0f, 0.0f, 317.0f);
				t.localScale = new Vector3(0.265f, 0.620f, 1.0f);
			}
		}
	}

	/// <summary>
	/// Unity calls this on the physics step where another 2D collider starts overlapping a trigger
	/// here. The event is passed to the parent Pig only while its running flag is set and is
	/// dropped otherwise.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		if (_pig.running) {
			_pig.OnPigTriggerEnter2D(other);
		}
	}

	void OnTriggerStay2D(Collider2D other)
	{
		// Passed on every overlapping physics step without the running check used by the enter and
		// exit handlers, so the Pig receives stay events even while enter and exit are being
		// dropped.
		_pig.OnPigTriggerStay2D(other);
	}

	void OnTriggerExit2D(Collider2D other)
	{
		// Gated by running, like the enter handler. If running changes while a collider is inside,
		// the Pig can receive an exit without the matching enter, or an enter without the matching
		// exit.
		if (_pig.running) {
			_pig.OnPigTriggerExit2D(other);
		}
	}
}
