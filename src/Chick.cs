/*
 * Runs one chick-type character in a Unity scene. Each physics step drives a state machine (stay,
 * walk, turn, sleep, eating), then pushes the character out of whatever it overlaps and resets its
 * z order. Trigger enter and exit callbacks keep the contact lists and flags that the push-back
 * code and target selection read. Chick_1 acts as leader and picks its own targets, while the
 * others follow it. The lifecycle runs in order: Start resolves scene objects, the first
 * FixedUpdate hides and deactivates the object, Admission and FixAdmission bring it in, and Exit
 * and FixExit take it out. Calls to d.IsMaster on this character's data nodes decide which
 * behaviours are enabled.
 */
using UnityEngine;
using System.Collections;

public class Chick : GenericTarget
{
	/// <summary>
	/// Sizes _chicks and bounds the scene search in Init, which looks for objects named Chick_1 up
	/// to Chick_6.
	/// </summary>
	public const int CHICK_MAX = 6;
	/// <summary>
	/// Index into d.stomach, and the type passed to every stomach call (IsStomach, DecreaseStomach,
	/// StomachRecover).
	/// </summary>
	protected Data.eSON _gSON_TYPE = Data.eSON.CHICK;

	/// <summary>
	/// Node ids passed to d.IsMaster to gate sleeping, hunger and voice playback; SetSpriteStudio
	/// assigns them again for each chick number.
	/// </summary>
	protected int SLEEP_LV = 5;
	protected int FOOD_LV = 6;
	protected int SE_LV = 4;

	/// <summary>
	/// Provides the per-no z position that FixedUpdate and FixAdmission write into
	/// transform.localPosition.z.
	/// </summary>
	protected ZOrderManager _zoder;
	/// <summary>
	/// Index of this object among the Chick_N objects, as returned by Init; it selects the sprite
	/// set and feeds the stomach calls.
	/// </summary>
	protected int _family_id;
	/// <summary>
	/// Null for Chick_1 and set to Chick_1 for every other chick; a null test on this field is how
	/// the code tells the leader from a follower throughout.
	/// </summary>
	public Chick _leader;
	public Chick[] _chicks;
	public Script_SpriteStudio_Root _body;
	/// <summary>
	/// Assigned only in the chick_no 0 branch of SetSpriteStudio, so it stays null for followers;
	/// every use outside the leader-only paths checks it for null.
	/// </summary>
	public Script_SpriteStudio_Root _legs;
	protected Script_SpriteStudio_Root _shadow;
	/// <summary>
	/// Colour-blend handle on the shadow sprite; ChangeTab tints it to match the current tab.
	/// </summary>
	protected Library_SpriteStudio.Control.ColorBlendOverwrite _cb_shadow;
	protected Table _meal_t;
	protected Feelings _feelings;
	protected GenericTarget _gt;
	/// <summary>
	/// Destination of the current walk; Vector2.zero means "no target" and is written back on
	/// arrival, when eating, and when food leaves.
	/// </summary>
	public Vector2 _target;
	/// <summary>
	/// Short waypoint 10 units along the current heading, set when reaching _target first needs a
	/// change of heading; OnTurn slides toward it while the turn animation plays; Vector2.zero
	/// means none.
	/// </summary>
	public Vector2 _via_target;

	protected Food _food;
	/// <summary>
	/// Little pigs currently touching, as kept by the trigger callbacks; ChkNotCollision can also
	/// remove an entry once it has stopped touching for long enough.
	/// </summary>
	protected System.Collections.ArrayList _collider_list = new System.Collections.ArrayList();
	/// <summary>
	/// Receives a little pig on roughly 1 in 30 trigger entries, and only while it is also being
	/// added to _collider_list.
	/// </summary>
	protected System.Collections.ArrayList _collider_gt_list = new System.Collections.ArrayList();
	/// <summary>
	/// Other chicks, ducks or FRIEND-layer objects touching, excluding this chick's own leader.
	/// </summary>
	protected System.Collections.ArrayList _collider_friends_list = new System.Collections.ArrayList();
	/// <summary>
	/// Table components met on the ITEM layer; SetXYPositionInternal pushes away from these.
	/// </summary>
	protected System.Collections.ArrayList _collider_button_list = new System.Collections.ArrayList();
	/// <summary>
	/// Food currently overlapped on the FOOD layer; cleared on trigger exit and in FixExit.
	/// </summary>
	protected Food _collision_food;
	protected AudioClip _clip_voice;
	protected AudioSource _audio_voice;
	/// <summary>
	/// True only for chick number 0, so AvoidBehaviors does nothing for the other chicks.
	/// </summary>
	protected bool _need_avoid_behavior;
	/// <summary>
	/// Hash of the single object ChkNotCollision is tracking as "listed but not touching"; NOBODY
	/// means none is tracked.
	/// </summary>
	public int _not_touching_hash = -1;
	public CircleCollider2D _collider;
	/// <summary>
	/// Saved in Init so Admission can restore the radius that Exit sets to 0.
	/// </summary>
	protected float _default_collider_radius;
	public eFACE _face;
	/// <summary>
	/// Raised on trigger entry from a non-family chick and lowered on exit for the cross-type pairs
	/// tested there; FixedUpdate forces a stay once it exceeds 1.
	/// </summary>
	public int _other_type_collider_friends_count = 0;
	public bool _collision_leader = false;
	protected float _move_speed = 1.0f;
	/// <summary>
	/// Output of ChkEnableMigration: the heading it found clear, or dir IGNORE when every probe was
	/// blocked.
	/// </summary>
	protected Utils.sMigration _enable_migration = new Utils.sMigration();
	protected AreaLimit _area_limit_l_top;
	protected AreaLimit _area_limit_r_btm;
	protected ParentPig _parent_pig;
	public Item _item_collider;
	public const int NOBODY = -1;
	/// <summary>
	/// Number of consecutive ChkNotCollision checks that found the tracked object not touching;
	/// more than 5 removes it from its list.
	/// </summary>
	public int _not_touching_count = 0;
	/// <summary>
	/// False until the first FixedUpdate has run its one-time hiding and deactivation; Start runs
	/// before that first step.
	/// </summary>
	protected bool _hide_set_force = false;

	/// <summary>
	/// Head orientation; MAX sizes the face tables, and the value picks a 7-frame block in the body
	/// animation frame maths.
	/// </summary>
	public enum eFACE
	{
		FRONT = 0,
		FRONT_L,
		FRONT_R,
		MAX,
	}
	/// <summary>
	/// Selects which data node (STUP_FR, WALK_FR or RUN_FR) GetNextFace and CreateFaceTable
	/// consult, and which row set of the face tables they use.
	/// </summary>
	public enum eFACE_TABLE
	{
		STAY = 0,
		WALK,
		RUN,
		MAX,
	}
	/// <summary>
	/// NEXT_FACE[table, current face, k] holds the faces allowed to follow the current one, and
	/// NEXT_FACE_MAX[table, current face] holds how many k entries are filled; CreateFaceTable
	/// builds both.
	/// </summary>
	private eFACE[,,] NEXT_FACE = new eFACE[(int)eFACE_TABLE.MAX, (int)eFACE.MAX, (int)eFACE.MAX];
	private int[,] NEXT_FACE_MAX = new int[(int)eFACE_TABLE.MAX, (int)eFACE.MAX];
	/// <summary>
	/// Counts physics steps between stomach decreases in OperStomach.
	/// </summary>
	private int _oper_stomach_count = 0;
	protected int _layerMask;
	/// <summary>
	/// Lazily built static mask of the chick and duck layers; 0 means it has not been built yet.
	/// </summary>
	public static int CHICK_DUCK_LAYER_MAXK = 0;

	void Start ()
	{
		_not_touching_hash = NOBODY;

		// Default position and scale are saved before anything moves the object; FixExit returns
		// here and Exit restores the scale.
		_default_pos = transform.localPosition;
		_default_scale = transform.localScale;
		_zoder = GameObject.Find("Character").GetComponent<ZOrderManager>();
		d = GameObject.Find("Manager").GetComponent<Data>();
		_pm = GameObject.Find("Character").GetComponent<PigManager>();
		_meal_t = GameObject.Find("Meal").GetComponent<Table>();
		_play_area = GameObject.Find("PlayArea").gameObject.GetComponent<PlayArea>();
		_area_limit_l_top = GameObject.Find("Character/Camera/View/AREA_LIMIT_L_TOP").GetComponent<AreaLimit>();
		_area_limit_r_btm = GameObject.Find("Character/Camera/View/AREA_LIMIT_R_BOTTOM").GetComponent<AreaLimit>();
		{
			GameObject gameobject = GameObject.Find("Character/Camera/View/ParentPig");
			_parent_pig = gameobject.GetComponent<ParentPig>();
		}
		{
			GameObject gameobject = GameObject.Find("Character/Camera/View/Food");
			_food = gameobject.GetComponent<Food>();
		}

		// Hands the child "collider" a reference to this object so its trigger events can reach
		// the OnGenericTrigger methods.
		GenericCollider c = transform.Find("collider").gameObject.GetComponent<GenericCollider>();
		c.Init(this);

		AudioSource[] a = GetComponents<AudioSource>();
 		if( a.Length > 0 )
		{
			// Only the first AudioSource is used for the voice; with none present, _audio_voice
			// stays null and PlayVoice and StopOink skip it.
			_audio_voice = a[0];
		}

		// Order matters: Init returns the family index that chooses the sprite set,
		// InitGeneralTarget turns it into no, and SetLayerMask reads no. SetSpriteStudio also
		// builds the face tables that GetNextFace uses a few lines below.
		_family_id = Init();
		SetSpriteStudio(_family_id);
		InitGeneralTarget(_family_id);

		// eDIR values are drawn from 0 up to MAX - 1 because the int Random.Range excludes its
		// upper bound.
		_direction = (eDIR)Random.Range(0, (int)eDIR.MAX);
		_prev_direction = eDIR.DOWNWARD;
		_side = (eSIDE)Random.Range(0, (int)eSIDE.RIGHT+1);
		_face = GetNextFace(eFACE_TABLE.STAY);
		_side = (eSIDE)Random.Range(0, (int)(eSIDE.LEFT+1));
		SetSleepAnimation();
		SetState(eSTATE.NONE);
		SetLayerMask();
		// Starts with no walk target, so the first StartWalk plans one through SetTarget.
		_target = Vector2.zero;
	}

	protected virtual int Init()
	{
		_chicks = new Chick[CHICK_MAX];
		// Every chick except Chick_1 looks up Chick_1 as its leader; if Chick_1 is not in the
		// scene, _leader stays null and this chick behaves as a leader.
		if( this.gameObject.name != "Chick_1" )
		{
			GameObject chick_1 = GameObject.Find("Character/Camera/View/Chick_1");
			if( chick_1 != null )
			{
				_leader = chick_1.GetComponent<Chick>();
			}
		}

		// Walks Chick_1, Chick_2 and so on until it meets its own name. For Chick_3, slots 0 to 2
		// are filled and 2 is returned; later slots stay null. With no match the result stays 0.
		int family = 0;
		for( int i=0; i<_chicks.Length; i++ )
		{
			GameObject chick = GameObject.Find("Character/Camera/View/Chick_" + (i+1));
			if( chick != null )
			{
				_chicks[i] = chick.GetComponent<Chick>();
				if( chick.name == this.gameObject.name )
				{
					family = i;
					break;
				}
			}
		}

		// The radius is saved here because Exit sets it to 0 and Admission puts this value back.
		_collider = transform.Find("collider").gameObject.GetComponent<CircleCollider2D>();
		_default_collider_radius = _collider.radius;

		return family;
	}

	protected virtual void SetSpriteStudio(int chick_no)
	{
		// Chick number 0 uses the chicken sprites with separate legs, feelings bubbles and hunger;
		// every other number uses the chick body alone, without legs or a Feelings component,
		// which is why StartStay and StartWalk test _feelings for null.
		if( chick_no == 0 )
		{
			SetDataID(3, 2, 1, 3, -1, 5, 6);
			SLEEP_LV = 5;
			FOOD_LV = 6;
			SE_LV = 4;

			_body = Utils.GetChildSpriteStudioRoot(gameObject, "body/chicken");
			_legs = Utils.GetChildSpriteStudioRoot(gameObject, "legs/chicken");
			_shadow = Utils.GetChildSpriteStudioRoot(gameObject, "chicken_shadow");
			_feelings = GetComponent<Feelings>();
			_feelings.Init(transform.Find("body/chicken/body/neck/head/beak").gameObject, null);

			_clip_voice = (AudioClip)Resources.Load("se/chicken");
			_need_avoid_behavior = true;
			HOLE_SIZE = 0.5f;
			_expect_food = Data.eFOOD_TYPE.NONE;
			// Hunger is expected at start only when this stomach already reads 0; later hunger is
			// set by OperStomach.
			if( d.stomach[(int)_gSON_TYPE] == 0 )
			{
				_expect_food = ExpectFood();
			}
			PartsInActive();
		}
		else
		{
			SetDataID(4, 2, 1, 3, -1, 5, -1);
			SLEEP_LV = 5;
			SE_LV = 4;

			_body = Utils.GetChildSpriteStudioRoot(gameObject, "body/chick");
			_shadow = Utils.GetChildSpriteStudioRoot(gameObject, "duck_shadow");
			_clip_voice = (AudioClip)Resources.Load("se/chick");
			_need_avoid_behavior = false;
			HOLE_SIZE = 0.2f;
			_expect_food = Data.eFOOD_TYPE.NONE;
		}
		// Only the STAY and WALK face tables are built; nothing here builds the RUN row.
		CreateFaceTable(eFACE_TABLE.STAY);
		CreateFaceTable(eFACE_TABLE.WALK);

		// Pushes the shadow to local z 1000 so it is drawn behind the body.
		_shadow.transform.localPosition = new Vector3(_shadow.transform.localPosition.x, _shadow.transform.localPosition.y, 1000);
		_cb_shadow = _shadow.DataGetColorBlendOverwrite();

		ChangeTab(PigManager.eTAB.MODE_1);
		// Everything stays hidden until Admission calls HideSetForce(false).
		HideSetForce(true);
	}

	protected virtual void PartsInActive()
	{
		// Switches off parts of the chicken prefab that this sprite set does not show: the duck
		// legs on the body and the neck inside the legs object.
		_body.transform.Find("body/duck_legs_L").gameObject.SetActive(false);
		_body.transform.Find("body/duck_legs_R").gameObject.SetActive(false);
		_legs.transform.Find("body/neck").gameObject.SetActive(false);
	}

	protected void HideSetForce(bool invisible)
	{
		// Hides or shows the whole root of each sprite; legs exist only for chick number 0, so
		// they are checked for null.
		_body.HideSetForce(_body.IDGetParts("root"), invisible, true);
		_shadow.HideSetForce(_shadow.IDGetParts("root"), invisible, true);
		if( _legs != null )
		{
			_legs.HideSetForce(_legs.IDGetParts("root"), invisible, true);
		}
	}

	protected virtual void InitGeneralTarget(int chick_no)
	{
		// Chick_1 gets no == NO_CHICK and each later chick one more; PlayPosIndex undoes this by
		// subtracting NO_CHICK during the STATUS event.
		no = NO_CHICK + chick_no;
	}

	private void SetLayerMask()
	{
		// Only the characters whose no is NO_DUCK or NO_CHICK build a mask; the rest keep 0, so
		// the ChkCollision raycast tests no layers for them.
		if( no == NO_DUCK || no == NO_CHICK )
		{
			_layerMask = 0;
			for( int i=0; i<NO_PARENT; i++ )
			{
				// One bit for each little-pig layer, LITTLE_PIG_1 up to NO_PARENT.
				_layerMask |= 1 << LayerMask.NameToLayer("LITTLE_PIG_" + (i+1));
			}
			_layerMask |= 1 << LayerMask.NameToLayer("ITEM");
			_layerMask |= 1 << LayerMask.NameToLayer("FOOD");

			_layerMask |= 1 << LayerMask.NameToLayer("DUCK");
			_layerMask |= 1 << LayerMask.NameToLayer("CHICK");
			_layerMask |= 1 << LayerMask.NameToLayer("FRIEND");
			// The chick adds the duck leader's layer and the duck adds the chick leader's layer;
			// neither adds its own leader layer.
			if( no == NO_CHICK )
			{
				_layerMask |= 1 << LayerMask.NameToLayer("DUCK_LEADER");
			}
			else
			{
				_layerMask |= 1 << LayerMask.NameToLayer("CHICK_LEADER");
			}
		}
	}

	private void FixedUpdate()
	{
		// First step after Start: set the leg parts and deactivate the object. FixedUpdate then
		// stops until Admission reactivates it, and after that only the running branch below is
		// taken.
		if(_hide_set_force == false)
		{
			if( no == NO_CHICK )
			{
				// Hides the duck legs drawn on the body and the body drawn inside the legs sprite,
				// and shows the legs sprite's own duck legs.
				_body.HideSetForce(_body.IDGetParts("duck_legs_L"), true, false);
				_body.HideSetForce(_body.IDGetParts("duck_legs_R"), true, false);
				_legs.HideSetForce(_legs.IDGetParts("body"), true, true);
				_legs.HideSetForce(_legs.IDGetParts("duck_legs_L"), false, false);
				_legs.HideSetForce(_legs.IDGetParts("duck_legs_R"), false, false);
			}
			_hide_set_force = true;
			gameObject.SetActive(false);
		}
		else if (running )
		{
			// Dispatch by state; RUN, HIBER and NONE have no handler here, so in those states only
			// the positioning and checks below run.
			if( _state == eSTATE.STAY )
			{
				OnStay();
			}
			else if( _state == eSTATE.WALK )
			{
				OnWalk();
			}
			else if( _state == eSTATE.TURN )
			{
				OnTurn();
			}
			else if( _state == eSTATE.SLEEP )
			{
				OnSleep();
			}
			else if( _state == eSTATE.EATING )
			{
				OnEating();
			}
			// Push-back runs after the state handler so it corrects this step's movement; z is
			// then set from the z-order manager every step.
			SetXYPosition();
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _zoder._z_pos[no]+0.1f);

			if( d.IsMaster(DATA_ID, WALK_FR, 0) )
			{
				if( _state != eSTATE.TURN && _state != eSTATE.EATING && _state != eSTATE.SLEEP )
				{
					// Crowding rule: touching more than one little pig, or more than one chick of
					// another type, outside the STATUS event makes a moving character stop.
					if( (_pm._event != PigManager.eEVENT.STATUS) && (_state != eSTATE.STAY) &&
						((_collider_list.Count > 1) || (_other_type_collider_friends_count > 1)) )
					{
						StartStay();
					}
					else if( (_parent_collision || 
						((_state != eSTATE.SLEEP) && (_collider_list.Count > 0))) )
					{
						// While it touches the parent pig or a little pig, the quick walk
						// animation starts again each time the previous one ends.
						if( !_body.AnimationCheckPlay() )
						{
							SetWalkQuicklyAnimation();
						}
					}
					else if( (_item_collider != null) && (_state == eSTATE.WALK) && !_body.AnimationCheckPlay() &&
							 (Random.Range(0, 5) == 1) )
					{
						StartWalk(new Utils.sMigration(eDIR.IGNORE, eSIDE.IGNORE));
					}
				}
			}
			ChkSleep();
			// Only the leader tracks hunger; followers never call OperStomach.
			if( _leader == null )
			{
				OperStomach();
			}
		}
	}

	protected void OnStay()
	{
		// Acts only when the stay animation ends: a new face is chosen first so that the animation
		// started by SetNextBehavior uses it.
		if( !_body.AnimationCheckPlay() )
		{
			_face = GetNextFace(eFACE_TABLE.STAY);
			SetNextBehavior();
		}
	}

	protected virtual void OnWalk()
	{
		OnWalkTarget();
	}

	protected virtual void OnTurn()
	{
		// During a turn the chick slides toward the waypoint at _move_speed * 10 units per second.
		// In the STATUS event, and in a stone circle while the parent sits, it slides only while
		// more than 10 units from its play position.
		if( _via_target != Vector2.zero )
		{
			if( _pm._event == PigManager.eEVENT.STATUS )
			{
				if( 10 < Vector2.Distance(transform.localPosition, GetPlayPos(false)) )
				{
					transform.localPosition = Vector2.MoveTowards(transform.localPosition, _via_target, _move_speed * 10 * Time.deltaTime);
				}
			}
			else if( _leader != null )
			{
				transform.localPosition = Vector2.MoveTowards(transform.localPosition, _via_target, _move_speed * 10 * Time.deltaTime);
			}
			else if( (_pm._event == PigManager.eEVENT.STONE_CIRCLE) && (_parent_pig._stay_state == ExObject.eSTAY.SITTING) )
			{
				if( 10 < Vector2.Distance(transform.localPosition, GetPlayPos(false)) )
				{
					transform.localPosition = Vector2.MoveTowards(transform.localPosition, _via_target, _move_speed * 10 * Time.deltaTime);
				}
			}
			else
			{
				transform.localPosition = Vector2.MoveTowards(transform.localPosition, _via_target, _move_speed * 10 * Time.deltaTime);
			}
		}

		// When the turn animation ends, the transform is mirrored to the new side. A pending
		// forced turn runs next; otherwise the chick stays if walking is not unlocked or if it is
		// parked at its play position during those events, and walks on in every other case.
		if( !_body.AnimationCheckPlay() )
		{
			Utils.TurnTo(_side, transform);
			if( !ForceTurn() )
			{
				if( !d.IsMaster(DATA_ID, WALK_FR, 0) )
				{
					StartStay();
				}
				else if( (_pm._event == PigManager.eEVENT.STONE_CIRCLE) && (_parent_pig._stay_state == ExObject.eSTAY.SITTING) && (IsAdequatePosition(true) == true) )
				{
					StartStay();
				}
				else if( (_pm._event == PigManager.eEVENT.STATUS) && (IsAdequatePosition(true) == true) )
				{
					StartStay();
				}
				else
				{
					StartWalk(new Utils.sMigration(eDIR.IGNORE, eSIDE.IGNORE));
				}
			}
		}
	}

	protected void OnSleep()
	{
		if( !_body.AnimationCheckPlay() )
		{
			SetSleepAnimation();
		}

		// Only the leader shows a sleep bubble, on about 1 step in 35 while no bubble is visible.
		if( (_leader == null) && (!_feelings._visible) )
		{
			if( Random.Range(0, 35) == 11 )
			{
				_feelings.FeelingsBubble(_direction, 2, 1);
			}
		}

		// Once the parent pig is awake, each step has about a 1 in 30 chance of waking.
		if( (_parent_pig._state != eSTATE.SLEEP) && (Random.Range(0, 30) == 11) )
		{
			StartStay();
		}
	}

	protected void OnEating()
	{
		if( !_body.AnimationCheckPlay() )
		{
			// The food expectation is cleared only after the eating animation finishes, so hunger
			// can start again on a later step.
			_expect_food = Data.eFOOD_TYPE.NONE;
			SetNextBehavior();
		}
	}

	protected void OnWalkTarget()
	{
		// Step size is _move_speed * 10 * deltaTime; at speed 1.5 that is 15 units per second.
		transform.localPosition = Vector2.MoveTowards(transform.localPosition, _target, _move_speed * 10 * Time.deltaTime);

		if( !_body.AnimationCheckPlay() )
		{
			_face = GetNextFace(eFACE_TABLE.WALK);
			if( _leader == null )
			{
				SetWalkAnimation();
			}
			else
			{
				// A follower more than 100 units from its leader plans a new walk at the end of
				// each walk animation instead of looping it.
				if( Vector2.Distance(_leader.transform.localPosition, transform.localPosition) < 100 )
				{
					SetWalkAnimation();
				}
				else
				{
					StartWalk(new Utils.sMigration(eDIR.IGNORE, eSIDE.IGNORE));
				}
			}
		}

		// Arrival within 0.1 units clears the target; a pending forced turn takes priority over
		// choosing the next behaviour.
		if( Vector2.Distance(transform.localPosition, _target) < 0.1f )
		{
			_target = Vector2.zero;
			if( !ForceTurn() )
			{
				SetNextBehavior();
			}
		}
	}

	/// <summary>
	/// Moves toward the waypoint; on arrival it checks whether the heading toward _target is clear,
	/// using a 0.3 parent-ray distance.
	/// </summary>
	protected void OnWalkViaTarget()
	{
		transform.localPosition = Vector2.MoveTowards(transform.localPosition, _via_target, _move_speed * 10 * Time.deltaTime);

		if( Vector2.Distance(transform.localPosition, _via_target) < 0.1f )
		{
			_via_target = Vector2.zero;
			if( _target == Vector2.zero )
			{
				StartStay();
			}
			else
			{
				float angle = Utils.GetAngle(transform.localPosition, _target);
				Utils.sMigration m = Utils.GetMigration(angle);
				// If every probed heading is blocked, the chick stops. If the clear heading
				// differs from the current one, it takes one turning step toward it through
				// GetNextToTarget. If the current heading is clear, it sets the next waypoint 10
				// units ahead.
				if( !ChkEnableMigration(m.dir, m.side, 0.3f) )
				{
					StartStay();
				}
				else if( (_enable_migration.dir != _direction) ||
						 (_enable_migration.side != _side) )
				{
						Utils.sMigration next = Utils.GetNextToTarget(_direction, _side, _enable_migration);
					if( _state == eSTATE.RUN )
					{
						StartRun(next);
					}
					else
					{
						StartWalk(next);
					}
				}
				else
				{
					_via_target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 10, Utils.GetStandardAngle(_direction, _side));
				}
			}
		}
	}

	protected void ChkSleep()
	{
		if( d.IsMaster(DATA_ID, SLEEP_LV, 0) )
		{
			// Leaders and rabbits fall asleep when the parent pig is sleeping and has started
			// sleeping. Followers fall asleep only when they touch their sleeping leader and are
			// within 32 units of it.
			if( (_leader == null) || IsRabbit() )
			{
				if( (_parent_pig._sleep_state == Pig.eSLEEP.SLEEPING) && _parent_pig._start_sleep &&
					(_state != eSTATE.SLEEP) && (_state != eSTATE.TURN) )
				{
					StartSleep();
				}
			}
			else
			{
				if( _collision_leader && (_leader._state == eSTATE.SLEEP) &&
					(_state != eSTATE.SLEEP) && (_state != eSTATE.TURN) )
				{
					if( Vector2.Distance(_leader.transform.localPosition, transform.localPosition) < 32 )
					{
						StartSleep();
					}
				}
			}
		}
	}

	/// <summary>
	/// Number of physics steps between stomach decreases; subclasses can change it.
	/// </summary>
	protected virtual int OperStomachLimit()
	{
		return 40;
	}

	protected void OperStomach()
	{
		if( d.IsMaster(DATA_ID, FOOD_LV, 0) && (_state != eSTATE.SLEEP) )
		{
			// With an empty stomach and IsStomach true, the chick chooses the food it wants and
			// shows a hungry bubble on about 1 step in 20 while no bubble is visible.
			if( d.stomach[(int)_gSON_TYPE] == 0 )
			{
				if( d.IsStomach(_gSON_TYPE, _family_id) )
				{
					if( _expect_food == Data.eFOOD_TYPE.NONE )
					{
						_expect_food = ExpectFood();
					}

					if( (!_feelings._visible) && (Random.Range(0, 20) == 5) )
					{
						_feelings.FeelingsHungry(_direction, 2, 1, _expect_food);
					}
				}
			}
			else
			{
				// The counter is compared before it is incremented. Starting from 0, the first
				// decrease happens on step 41, and each later one 40 steps after the previous.
				// Each decrease is saved at once.
				if( _oper_stomach_count == OperStomachLimit() )
				{
					d.DecreaseStomach(_gSON_TYPE);
					d.Save();
					_oper_stomach_count = 0;
				}
				_oper_stomach_count++;
			}
		}
	}

	protected virtual void SetXYPosition()
	{
		if( d.IsMaster(DATA_ID, WALK_FR, 0) )
		{
			// A character parked at its play position during STATUS, or a leader staying in place
			// in a sitting stone circle, is not pushed at all this step.
			if( (_pm._event == PigManager.eEVENT.STATUS) && (IsAdequatePosition(true) == true) )
			{
				return;
			}
			else if( (_pm._event == PigManager.eEVENT.STONE_CIRCLE) && (_parent_pig._stay_state == ExObject.eSTAY.SITTING) &&
					 (_leader == null) && (_state == eSTATE.STAY) && (IsAdequatePosition(true) == true) )
			{
				return;
			}
		}

		// SetXYPositionInternal returns true when it has already handled this step; only when it
		// returns false, and the chick is awake, do the leader and friend push-backs below apply.
		if( !SetXYPositionInternal() )
		{
			if( _state != eSTATE.SLEEP )
			{
				// In the TRACKING event, a follower that touches the little pig whose no is 0
				// stops and backs off by 0.3 on x and 0.5 on y, then ends the step.
				if( (_pm._event == PigManager.eEVENT.TRACKING) && (_leader != null) )
				{
					for( int i=0; i<_collider_list.Count; i++ )
					{
						Pig other_pig = ((Pig)_collider_list[i]);
						if( !ChkNotCollision(other_pig, _collider_list) )
						{
							if( other_pig.no == 0 )
							{
								if( (_state != eSTATE.STAY) || (!_body.AnimationCheckPlay()) )
								{
									StartStay();
								}
								Vector2 v = other_pig.transform.localPosition - transform.localPosition;
								transform.localPosition = new Vector3(transform.localPosition.x - (v.normalized.x * 0.3f), transform.localPosition.y - (v.normalized.y * 0.5f), transform.localPosition.z);
								return;
							}
						}
					}
				}
				else
				{
					if( _collision_leader )
					{
						Vector2 v = _leader.transform.localPosition - transform.localPosition;
						// Backing away from the leader moves 5 times farther while walking. If the
						// leader walks to the right of a walking chick, the direction is (1, 0)
						// and each step moves x by -0.2 * 5 = -1.
						float scale = (_state == eSTATE.WALK) ? 5 : 1;
						if( (_leader._state == eSTATE.WALK) || (_leader._state == eSTATE.TURN) )
						{
							transform.localPosition = new Vector3(transform.localPosition.x - (v.normalized.x * 0.2f * scale), transform.localPosition.y - (v.normalized.y * 0.2f * scale), transform.localPosition.z);
						}
						else if( _leader._state == eSTATE.SLEEP )
						{
							// Next to a sleeping leader, the chick backs away only when closer
							// than 23 units, and in smaller steps of 0.1 * scale.
							if( Vector2.Distance(_leader.transform.localPosition, transform.localPosition) < 23 )
							{
								transform.localPosition = new Vector3(transform.localPosition.x - (v.normalized.x * 0.1f * scale), transform.localPosition.y - (v.normalized.y * 0.1f * scale), transform.localPosition.z);
							}
						}
						else
						{
							transform.localPosition = new Vector3(transform.localPosition.x - (v.normalized.x * 0.2f * scale), transform.localPosition.y - (v.normalized.y * 0.2f * scale), transform.localPosition.z);
						}
					}

					for( int i=0; i<_collider_friends_list.Count; i++ )
					{
						Chick other_friend = ((Chick)_collider_friends_list[i]);
						if( !ChkNotCollision(other_friend, _collider_friends_list) )
						{
							// A leader ignores friends already parked at their play positions, so
							// it does not push them out of place.
							if( _leader == null && other_friend.IsAdequatePosition(true) )
							{
								continue;
							}
							// Non-family friends are pushed away by 0.3 each. Family members are
							// separated only for followers, by 0.3 while walking and 0.2
							// otherwise.
							if( !IsFamily(other_friend) )
							{
								Vector2 v = other_friend.transform.localPosition - transform.localPosition;
								transform.localPosition = new Vector3(transform.localPosition.x - (v.normalized.x * 0.3f), transform.localPosition.y - (v.normalized.y * 0.3f), transform.localPosition.z);
							}
							else
							{
								if( _leader != null )
								{
									Vector2 v = other_friend.transform.localPosition - transform.localPosition;
									float scale = (_state == eSTATE.WALK) ? 3f : 2f;
									transform.localPosition = new Vector3(transform.localPosition.x - (v.normalized.x * 0.1f * scale), transform.localPosition.y - (v.normalized.y * 0.1f * scale), transform.localPosition.z);							}
							}
						}
					}
				}
			}
		}
	}

	protected virtual void CollisionParentPig()
	{
		// While the parent pig sleeps, or is feeding between the START and FINISH feed states, the
		// chick slides around it toward a point 20 units along the avoid angle at 50 units per
		// second; otherwise it steps 0.3 straight away.
		if( (_parent_pig._state == eSTATE.SLEEP) ||
			((_parent_pig._state == eSTATE.FEED) && ((_parent_pig._feed_state != ParentPig.eFEED.START) && (_parent_pig._feed_state != ParentPig.eFEED.FINISH))) )
		{
			int angle = Utils.GetParentSleepAvoidAngle(_parent_pig, transform.position);
			Vector2 target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 20, angle);
			transform.localPosition = Vector2.MoveTowards(transform.localPosition, target, 50 * Time.deltaTime);
		}
		else
		{
			Vector2 v = _parent_pig.transform.localPosition - transform.localPosition;
			transform.localPosition = new Vector3(transform.localPosition.x - (v.normalized.x * 0.3f), transform.localPosition.y - (v.normalized.y * 0.3f), transform.localPosition.z);
		}
	}

	protected virtual void CollisionLittlePig()
	{
		// Each little pig still confirmed as touching adds its own 0.3 step away, so several pigs
		// push the chick together.
		for( int i=0; i<_collider_list.Count; i++ )
		{
			Pig other_pig = ((Pig)_collider_list[i]);
			if( !ChkNotCollision(other_pig, _collider_list) )
			{
				Vector2 v = other_pig.transform.localPosition - transform.localPosition;
				transform.localPosition = new Vector3(transform.localPosition.x - (v.normalized.x * 0.3f), transform.localPosition.y - (v.normalized.y * 0.3f), transform.localPosition.z);
			}
		}
	}

	protected bool IsNeedAvoidMealTable()
	{
		// Avoiding applies only in MODE_3, while the meal table is running and not CONCAVE, when
		// the chick is horizontally inside the screen and below the table.
		if( (_pm._tab == PigManager.eTAB.MODE_3) && (_meal_t.running) && (_meal_t._table_state != Table.eTABLE_STATE.CONCAVE) )
		{
			if( AreaLimit._screen_left < transform.localPosition.x )
			{
				if( AreaLimit._screen_right > transform.localPosition.x )
				{
					if( _meal_t.transform.localPosition.y > transform.localPosition.y )
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	protected bool IsNeedAvoidCollection()
	{
		// Applies only in MODE_4, when the chick is below pedestal 5 and horizontally within the
		// screen widened by 30 units on each side.
		if( _pm._tab == PigManager.eTAB.MODE_4 )
		{
			if( _pm._collection.PedestalPos(5).y > transform.localPosition.y )
			{
				if( AreaLimit._screen_left-30 < transform.localPosition.x )
				{
					if( AreaLimit._screen_right+30 > transform.localPosition.x )
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true when this step's movement has been handled, which makes SetXYPosition skip its
	/// own push-backs. Higher checks come first: tables, food, obstacle, parent pig, item, little
	/// pigs, then an always-true result while eating.
	/// </summary>
	protected bool SetXYPositionInternal()
	{
		// In MODE_2 the chick is pushed 1 unit down when a touching table lies above it or is not
		// a CHARACTER button, and 1 unit up otherwise. All touching tables are processed and the
		// method does not return early.
		if( _pm._tab == PigManager.eTAB.MODE_2 )
		{
			for( int i=0; i<_collider_button_list.Count; i++ )
			{
				Table table = ((Table)_collider_button_list[i]);
				if( !ChkNotCollision(table, _collider_button_list) )
				{
					if( table.running )
					{
						if( _pm._tab == PigManager.eTAB.MODE_2 )
						{
							if( table._table_state == Table.eTABLE_STATE.CONCAVE )
							{
								continue;
							}
						}
						if( AreaLimit._screen_left < transform.localPosition.x )
						{
							if( AreaLimit._screen_right > transform.localPosition.x )
							{
								if( (table.LocalPosition().y > transform.localPosition.y) ||
									(table._type != Table.eBUTTON.CHARACTER) )
								{
									transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y-1);
								}
								else
								{
									transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y+1);
								}
							}
						}
					}
				}
			}
		}
		else if( _pm._tab == PigManager.eTAB.MODE_3 )
		{
			if( _collision_food != null )
			{
				// A chick that expects no food is pushed 0.5 away from food that is appearing or
				// resting.
				if( _expect_food == Data.eFOOD_TYPE.NONE )
				{
					if( (_collision_food._food_state == Food.eFOOD_STATE.APPEAR) ||
						(_collision_food._food_state == Food.eFOOD_STATE.NORMAL) )
					{
						Vector2 v = _collision_food.transform.localPosition - transform.localPosition;
						transform.localPosition = new Vector3(transform.localPosition.x - (v.normalized.x * 0.5f), transform.localPosition.y - (v.normalized.y * 0.5f), transform.localPosition.z);
					}
				}
				else
				{
					if( _collision_food._food_state == Food.eFOOD_STATE.NORMAL )
					{
						// Mini food is eaten only when it lies within 40 degrees either side of
						// the current heading; otherwise a forced turn toward it starts. Either
						// way the step is taken.
						if( _collision_food._food_mini == true )
						{
							if( ChkTargetDeltaAngle(_collision_food.transform.localPosition, 40, -40) )
							{
								Utils.TurnTo(_side, transform);
								EatingFood();
							}
							else
							{
								_force_migration = Utils.GetMigration(Utils.GetAngle(transform.localPosition, _collision_food.transform.localPosition));
								ForceTurn();
							}
							return true;
						}
						else 
						{
							// Food that is not mini gets a question bubble and a stop if the chick
							// was walking, and the chick is pushed back from it.
							if( _state == eSTATE.WALK )
							{
								_feelings.FeelingsQuestion(_direction, 3, 0.8f);
								StartStay();
							}
							Vector2 v = _collision_food.transform.localPosition - transform.localPosition;
							transform.localPosition = new Vector3(transform.localPosition.x - (v.normalized.x * 0.5f), transform.localPosition.y - (v.normalized.y * 0.5f), transform.localPosition.z);
						}
					}
				}
			}
		}

		if( (_pm._tab == PigManager.eTAB.MODE_3) ||
			(_pm._tab == PigManager.eTAB.MODE_4) ||
			(_pm._tab == PigManager.eTAB.MODE_5) )
		{
			if( _collider_button_list.Count > 0 )
			{
				// In modes 3 to 5 only the first running, non-CONCAVE table the chick touches
				// inside the screen moves it, by 0.5 vertically; MODE_5 also shifts it 0.5 to the
				// right.
				for( int i=0; i<_collider_button_list.Count; i++ )
				{
					Table table = ((Table)_collider_button_list[i]);
					if( !ChkNotCollision(table, _collider_button_list) )
					{
						if( table.running )
						{
							if( _pm._tab == PigManager.eTAB.MODE_3 || _pm._tab == PigManager.eTAB.MODE_4 || _pm._tab == PigManager.eTAB.MODE_5 )
							{
								if( table._table_state == Table.eTABLE_STATE.CONCAVE )
								{
									continue;
								}
							}

							if( AreaLimit._screen_left < transform.localPosition.x )
							{
								if( AreaLimit._screen_right > transform.localPosition.x )
								{
									float x = (_pm._tab == PigManager.eTAB.MODE_5) ? 0.5f : 0;
									if( table.LocalPosition().y > transform.localPosition.y )
									{
										transform.localPosition = new Vector2(transform.localPosition.x + x, transform.localPosition.y-0.5f);
									}
									else
									{
										transform.localPosition = new Vector2(transform.localPosition.x + x, transform.localPosition.y+0.5f);
									}
									return true;
								}
							}
						}
					}
				}
			}
		}

		if( _collider_obstacle != null )
		{
			// The obstacle reference is dropped once its collider no longer contains the chick's
			// world position; while it still does, the chick steps 0.5 away from it.
			if( !_collider_obstacle.OverlapPoint(transform.position) )
			{
				_collider_obstacle = null;
			}
			else
			{
				Vector3 v = Utils.InverseToLocalPosition(_collider_obstacle.transform.position);
				Vector2 n = v - transform.localPosition;
				transform.localPosition = new Vector3(transform.localPosition.x - (n.normalized.x * 0.5f), transform.localPosition.y - (n.normalized.y * 0.5f), transform.localPosition.z);
				return true;
			}
		}

		if( _parent_collision )
		{
			CollisionParentPig();
			return true;
		}
		else if( _item_collider != null )
		{
			// Pushes 0.5 on x and 0.53 on y away from the item's local position.
			Vector2 n = _item_collider.transform.localPosition - transform.localPosition;
			transform.localPosition = new Vector3(transform.localPosition.x - (n.normalized.x * 0.5f), transform.localPosition.y - (n.normalized.y * 0.53f), transform.localPosition.z);
			Log("");
			return true;
		}

		if( _collider_list.Count > 0 )
		{
			if( _state != eSTATE.EATING )
			{
				CollisionLittlePig();
			}
		}

		// Eating always claims the step, so nothing else moves the chick until the eating state
		// ends.
		if( _state == eSTATE.EATING )
		{
			return true;
		}

		return false;
	}

	protected bool ChkTargetDeltaAngle(Vector2 target_pos, float delta_limit_plus, float delta_limit_minus)
	{
		float subject = Utils.GetStandardAngle(_direction, _side);
		float the_target = Utils.GetAngle(transform.localPosition, target_pos);
		// Mathf.DeltaAngle gives the shortest signed difference. With a heading of 90 and the
		// target at 120, delta is 30, which lies inside the bounds 40 and -40, so the result is
		// true.
		float delta = Mathf.DeltaAngle(subject, the_target);
		if( (delta < delta_limit_plus) && (delta > delta_limit_minus) )
		{
			return true;
		}
		return false;
	}

	protected eFACE GetNextFace(eFACE_TABLE table)
	{
		int[] hash = { STUP_FR,
						 WALK_FR,
						 RUN_FR };

		// _face を優先する
		if( d.IsMaster(DATA_ID, hash[(int)table], (int)_face) )
		{
			// With the current face enabled, it is kept half the time; otherwise a follower is
			// drawn uniformly from the NEXT_FACE row for that face.
			if( Random.Range(0, 2) == 0 )
			{
				return _face;
			}
		}

		int r = Random.Range(0, NEXT_FACE_MAX[(int)table, (int)_face]);
		return NEXT_FACE[(int)table, (int)_face, r];
	}

	public void CreateFaceTable(eFACE_TABLE t)
	{
		int[] hash = { STUP_FR,
						 WALK_FR,
						 RUN_FR };

		// Flags which faces the table's data node enables; three entries, one for each eFACE value
		// below MAX.
		bool[] next_face_sw = {false, false, false};
		for(int i=0; i<(int)eFACE.MAX; i++)
		{
			if( d.IsMaster(DATA_ID, hash[(int)t], i) )
			{
				next_face_sw[i] = true;
			}
		}

		NEXT_FACE_MAX[(int)t, (int)eFACE.FRONT] = 0;
		NEXT_FACE_MAX[(int)t, (int)eFACE.FRONT_L] = 0;
		NEXT_FACE_MAX[(int)t, (int)eFACE.FRONT_R] = 0;
		// With every face enabled, the FRONT row becomes {FRONT, FRONT_L, FRONT_R} with a count of
		// 3, the FRONT_L row becomes {FRONT_L, FRONT}, and the FRONT_R row becomes {FRONT_R,
		// FRONT}, each with a count of 2. A side face can only stay or return to the front.
		if( next_face_sw[0] )
		{
			NEXT_FACE[(int)t, (int)eFACE.FRONT, 0] = eFACE.FRONT;
			NEXT_FACE[(int)t, (int)eFACE.FRONT_L, 1] = eFACE.FRONT;
			NEXT_FACE[(int)t, (int)eFACE.FRONT_R, 1] = eFACE.FRONT;
			NEXT_FACE_MAX[(int)t, (int)eFACE.FRONT]++;
		}
		if( next_face_sw[1] )
		{
			NEXT_FACE[(int)t, (int)eFACE.FRONT, NEXT_FACE_MAX[(int)t, (int)eFACE.FRONT]] = eFACE.FRONT_L;
			NEXT_FACE[(int)t, (int)eFACE.FRONT_L, 0] = eFACE.FRONT_L;
			NEXT_FACE_MAX[(int)t, (int)eFACE.FRONT]++;
			NEXT_FACE_MAX[(int)t, (int)eFACE.FRONT_L] = 2;
		}
		if( next_face_sw[2] )
		{
			NEXT_FACE[(int)t, (int)eFACE.FRONT, NEXT_FACE_MAX[(int)t, (int)eFACE.FRONT]] = eFACE.FRONT_R;
			NEXT_FACE[(int)t, (int)eFACE.FRONT_R, 0] = eFACE.FRONT_R;
			NEXT_FACE_MAX[(int)t, (int)eFACE.FRONT]++;
			NEXT_FACE_MAX[(int)t, (int)eFACE.FRONT_R] = 2;
		}
	}

	protected Utils.sMigration SetTarget()
	{
		// A follower of a running leader aims 20 units from a sleeping leader along the turned
		// angle of the leader's heading, and otherwise uses GetTargetOther. If the leader is not
		// running, _target keeps its previous value.
		if( _leader != null )
		{
			if( _leader.running )
			{
				if( _leader._state == eSTATE.SLEEP )
				{
					_target = Utils.GetPosFromDistanceAndAngle(_leader.transform.localPosition, 20, Utils.GetTurnAngle(Utils.GetStandardAngle(_leader._direction, _leader._side)));
				}
				else
				{
					_target = GetTargetOther();
				}
			}
		}
		else
		{
			_target = PrimaryTarget();
			// When the leader has no primary target, the fallback order is: a sleeping parent
			// pig's position, then 50 units away from the parent, then away from the first
			// touching pig, then away from an item, then a random spot near a play-area corner.
			if( _target == Vector2.zero )
			{
				if( _parent_pig._sleep_state == Pig.eSLEEP.SLEEPING && _parent_pig._start_sleep )
				{
					_target = _parent_pig.transform.localPosition;
				}
				else if( _parent_collision == true )
				{
					_target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 50, Utils.GetAngle(_parent_pig.transform.localPosition, transform.localPosition));
				}
				else if( _collider_list.Count > 0 )
				{
					Pig other_pig = (Pig)_collider_list[0];
					_target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 50, Utils.GetAngle(other_pig.transform.localPosition, transform.localPosition));
				}
				else if( _item_collider != null )
				{
					_target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 50, Utils.GetAngle(_item_collider.transform.localPosition, transform.localPosition));
				}
				else
				{
					_target = GetTargetLeader();
				}
			}
		}

		Utils.sMigration angle = Utils.GetMigration(Utils.GetAngle(transform.localPosition, _target));
		// GetNextToTarget yields the next heading on the way to the target, which may be a single
		// step of a longer rotation.
		Utils.sMigration next = Utils.GetNextToTarget(_direction, _side, angle);

		_via_target = Vector2.zero;
		// If the heading must change, a waypoint 10 units along the old heading is set so that
		// OnTurn drifts forward while the turn animation plays.
		if( (_direction != next.dir) || (_side != next.side) )
		{
			_via_target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 10, Utils.GetStandardAngle(_direction, _side));
		}

		return next;
	}

	protected virtual Vector2 GetTargetOther()
	{
		if( _pm._event == PigManager.eEVENT.STATUS )
		{
			Vector2 pos = GetPlayPos(false);
			// When away from its play position in STATUS, the chick picks a random forced heading
			// between 1 and 359 degrees, unless one is already pending.
			if( (!IsAdequatePosition(true)) && (_force_migration.dir == eDIR.IGNORE) )
			{
				_force_migration = Utils.GetMigration(Random.Range(1, 360));
			}
			return pos;
		}

		if( IsNeedAvoidMealTable() )
		{
			// The chick escapes horizontally toward the nearer screen edge, judged against the
			// screen centre, to a point 50 units beyond it (30 for the collection), keeping its
			// current y.
			if( AreaLimit._screen_center.x > transform.localPosition.x )
			{
				return new Vector2(AreaLimit._screen_left - 50, transform.localPosition.y);
			}
			else
			{
				return new Vector2(AreaLimit._screen_right + 50, transform.localPosition.y);
			}
		}
		else if( IsNeedAvoidCollection() )
		{
			if( AreaLimit._screen_center.x > transform.localPosition.x )
			{
				return new Vector2(AreaLimit._screen_left - 30, transform.localPosition.y);
			}
			else
			{
				return new Vector2(AreaLimit._screen_right + 30, transform.localPosition.y);
			}
		}
		else if( _pm._event == PigManager.eEVENT.TRACKING )
		{
			LittlePig little_pig = (LittlePig)_parent_pig._little_pig[0];
			// Followers circle the first little pig at 20 units. The angle is no * 50 mod 360, so
			// a no of 9 gives 450 mod 360 = 90 degrees.
			int angle = ((no * 50) % 360);
			return Utils.GetPosFromDistanceAndAngle(little_pig.transform.localPosition, 20, angle);
		}

		return _leader.transform.localPosition;
	}

	protected Vector2 PrimaryTarget()
	{
		if( _pm._event == PigManager.eEVENT.STATUS )
		{
			if( (IsAdequatePosition(true) == false) && (_force_migration.dir == eDIR.IGNORE) )
			{
				_force_migration = Utils.GetMigration(Random.Range(1, 360));
			}
			return GetPlayPos(false);
		}

		// The escape side is chosen from the meal table's own x rather than the screen centre; a
		// table to the right sends the chick 80 units past the left edge.
		if( IsNeedAvoidMealTable() )
		{
			Vector3 v = Utils.InverseToLocalPosition(_meal_t.transform.position);
			if( v.x > transform.localPosition.x )
			{
				return new Vector2(AreaLimit._screen_left - 80, transform.localPosition.y);
			}
			else
			{
				return new Vector2(AreaLimit._screen_right + 80, transform.localPosition.y);
			}
		}
		else if( IsNeedAvoidCollection() )
		{
			Vector3 v = Utils.InverseToLocalPosition(_pm._collection.transform.position);
			if( v.x > transform.localPosition.x )
			{
				return new Vector2(AreaLimit._screen_left - 50, transform.localPosition.y);
			}
			else
			{
				return new Vector2(AreaLimit._screen_right + 50, transform.localPosition.y);
			}
		}
		else if( _expect_food != Data.eFOOD_TYPE.NONE )
		{
			// Food is a target only while it is appearing or resting, and only when this chick
			// expects food.
			if( (_food._food_state == Food.eFOOD_STATE.APPEAR) ||
				(_food._food_state == Food.eFOOD_STATE.NORMAL) )
			{
				return _food.transform.localPosition;
			}
		}

		if( (_pm._event == PigManager.eEVENT.STONE_CIRCLE) && (_parent_pig._stay_state == ExObject.eSTAY.SITTING) )
		{
			Vector2 pos = GetPlayPos(false);
			if( !IsAdequatePosition(true) && ( _force_migration.dir == eDIR.IGNORE ) )
			{
				// When not yet in place in the sitting stone circle, the pending forced heading is
				// the angle from the play position toward the parent pig, so the chick faces it
				// once it arrives.
				_force_migration = Utils.GetMigration(Utils.GetAngle(pos, _parent_pig.transform.localPosition));
			}
			return pos;
		}
		// Vector2.zero tells SetTarget that no primary target applies.
		return Vector2.zero;
	}

	protected Vector2 GetTargetLeader()
	{
		Vector2 a = _play_area.GetPlayAreaCorner(transform.localPosition);
		// The integer Random.Range gives offsets from -50 to 49 on each axis around the chosen
		// corner.
		int a_rand = Random.Range(-50, 50);
		int b_rand = Random.Range(-50, 50);
		return new Vector2(a.x+a_rand, a.y+b_rand);
	}

	protected virtual int PlayPosIndex()
	{
		if( _pm._event == PigManager.eEVENT.STATUS )
		{
			// During STATUS each chick gets its own slot, equal to its family index; at other
			// times all chicks share slot 2 and other subclasses share slot 3.
			return no - NO_CHICK;
		}
		else if( IsChick() )
		{
			return 2;
		}
		return 3;
	}

	protected virtual Vector2 GetPlayPos(bool correct)
	{
		if( _pm._event == PigManager.eEVENT.STATUS )
		{
			// The correct flag is honoured only in STATUS; at every other time the play position
			// is requested with correct set to true.
			return _play_area.GetFriendPlayPos(PlayPosIndex(), transform.localPosition, correct);
		}
		return _play_area.GetFriendPlayPos(PlayPosIndex(), transform.localPosition, true);
	}

	public virtual bool IsAdequatePosition(bool correct)
	{
		// Only leaders, or any chick during STATUS, can count as in position; within 0.1 units of
		// the play position is close enough.
		if( (_leader == null) || (_pm._event == PigManager.eEVENT.STATUS) )
		{
			if( 0.1f > Vector2.Distance(transform.localPosition, GetPlayPos(correct)) )
			{
				return true;
			}
		}
		return false;
	}

	public bool IsEventAdequatePosition()
	{
		// True only while the parent sits during the stone-circle event and this chick is at its
		// play position.
		if( _pm._event == PigManager.eEVENT.STONE_CIRCLE && _parent_pig._stay_state == ExObject.eSTAY.SITTING )
		{
			return IsAdequatePosition(true);
		}
		return false;
	}

	protected void StartStay()
	{
		SetState(eSTATE.STAY);
		Utils.TurnTo(_side, transform);
		SetStayAnimation();
		// About 1 in 30 stays shows a bubble: silent or question, half and half, when parked in a
		// sitting stone circle, and a heart otherwise.
		if( (_feelings != null) && (!_feelings._visible) && (Random.Range(0, 30) == 11) )
		{
			if( (_pm._event == PigManager.eEVENT.STONE_CIRCLE) &&
				(_parent_pig._stay_state == ExObject.eSTAY.SITTING) && (IsAdequatePosition(true) == true) )
			{
				if( Random.Range(0, 2) == 0 )
				{
					_feelings.FeelingsSilent(_direction, 5, 0.8f);
				}
				else
				{
					_feelings.FeelingsQuestion(_direction, 3, 0.8f);
				}
			}
			else
			{
				_feelings.FeelingsHeart(_direction, 2, 1);
			}
		}

		SetStayCollider();
		PlayVoice();
	}

	protected void StartSleep()
	{
		// Sleeping awards happy points using the first data point of this character's SLEEP_ST
		// node.
		_pm._hm.TimesOccurHappy(d.character[DATA_ID].node[SLEEP_ST].data[0].point, "Sleeping!\n");

		SetState(eSTATE.SLEEP);
		StopOink();
		SetSleepAnimation();
		Utils.TurnTo(_side, transform);
	}

	protected void StartWalk(Utils.sMigration expect_next)
	{
		// A migration with dir IGNORE asks for a new plan through SetTarget; any other value is
		// used as the next heading as it stands.
		Utils.sMigration next = (expect_next.dir != eDIR.IGNORE) ? expect_next : SetTarget();
		eDIR prev_dir = _direction;
		eSIDE prev_side = _side;
		_direction = next.dir;
		_side = next.side;

		// A follower more than 50 units from its leader moves at 2.0. Otherwise speed is a random
		// float from 1.0 to 1.5 inclusive, fixed at 1.5 while the chick touches the parent or a
		// little pig.
		if( (_leader != null) && (Vector2.Distance(transform.localPosition, _leader.transform.localPosition) > 50) )
		{
			_move_speed = 2.0f;
		}
		else
		{
			_move_speed = Random.Range(1.0f, 1.5f);
			if( _parent_collision || _collider_list.Count > 0 )
			{
				_move_speed = 1.5f;
			}
		}

		// A change of heading goes through a TURN first; OnTurn later calls StartWalk again with
		// IGNORE, which runs SetTarget once more.
		if( (prev_dir != _direction) || (prev_side != _side) )
		{
			StartTurn(prev_dir, prev_side, eSTATE.WALK);
		}
		else
		{
			SetState(eSTATE.WALK);
			_face = GetNextFace(eFACE_TABLE.WALK);
			Utils.TurnTo(_side, transform);
			SetWalkAnimation();
			SetStayCollider();
		}

		if( (_feelings != null) && (!_feelings._visible) && (Random.Range(0, 30) == 11) )
		{
			_feelings.FeelingsHeart(_direction, 2, 1);
		}

		PlayVoice();
	}

	protected virtual void StartRun(Utils.sMigration expect_next)
	{
	}

	protected void StartTurn(eDIR prev_dir, eSIDE prev_side, eSTATE state)
	{
		SetState(eSTATE.TURN);
		_prev_direction = prev_dir;	// 変更前のdirectionは前回のdirectionではない

		// This face only chooses the turn animation; the checks below then set the face the chick
		// shows once it walks off after the turn.
		_face = GetSideAndFace(prev_dir, _direction, _side);

		if( state == eSTATE.WALK )
		{
			SetTurnAnimation(prev_dir, _face);
		}
		else if( state == eSTATE.RUN )
		{
			SetRunTurnAnimation(prev_dir, _face);
		}
		SetTurnCollider(prev_dir, prev_side, _direction, _side);

		// Each turn into or out of a straight up or down heading settles on the side face opposite
		// the previous side. Going from UPWARD to DIAGONAL_UPWARD settles on FRONT_L.
		if( (prev_dir == eDIR.UPWARD) && (_direction == eDIR.DIAGONAL_UPWARD) )
		{
			_face = eFACE.FRONT_L;
		}
		else if( _direction == eDIR.UPWARD )
		{
			if( prev_side == eSIDE.LEFT )
			{
				_face = eFACE.FRONT_R;
			}
			else
			{
				_face = eFACE.FRONT_L;
			}
		}
		else if( (prev_dir == eDIR.DOWNWARD) && (_direction == eDIR.DOWNWARD_SIDE) )
		{
			_face = eFACE.FRONT_R;
		}
		else if( _direction == eDIR.DOWNWARD )
		{
			if( prev_side == eSIDE.LEFT )
			{
				_face = eFACE.FRONT_L;
			}
			else
			{
				_face = eFACE.FRONT_R;
			}
		}
	}

	protected virtual float GetSpeed()
	{
		// Uses the same speed rules as StartWalk: 2.0 when far from the leader, 1.5 when touching,
		// otherwise random from 1.0 to 1.5.
		if( (_leader != null) &&
			(Vector2.Distance(transform.localPosition, _leader.transform.localPosition) > 50) )
		{
			return 2.0f;
		}

		if( _parent_collision || _collider_list.Count > 0 )
		{
			return 1.5f;
		}

		return Random.Range(1.0f, 1.5f);
	}

	/// <summary>
	/// Collider-shape hooks for subclasses; empty in this class.
	/// </summary>
	protected virtual void SetStayCollider()
	{
	}

	protected virtual void SetTurnCollider(eDIR prev_dir, eSIDE prev_side, eDIR dir, eSIDE side)
	{
	}

	public void SetNextBehavior()
	{
		// A next state of HIBER or NONE matches no branch, so nothing starts and the current
		// animation simply ends.
		eSTATE next = GetNextState();
		if( next == eSTATE.STAY )
		{
			StartStay();
		}
		else if( next == eSTATE.WALK )
		{
			StartWalk(new Utils.sMigration(eDIR.IGNORE, eSIDE.IGNORE));
		}
		else if( next == eSTATE.RUN )
		{
			StartRun(new Utils.sMigration(eDIR.IGNORE, eSIDE.IGNORE));
		}
		else if( next == eSTATE.TURN )
		{
			// For TURN, Utils.GetNextTo proposes a heading; a different one starts a walk-type
			// turn in place, and anything else falls back to staying.
			Utils.sMigration migration = Utils.GetNextTo(this, _direction, _side, _prev_direction);
			if( migration.dir != eDIR.IGNORE )
			{
				if( (_direction != migration.dir) || (_side != migration.side) )
				{
					var prev_dir = _direction;
					var prev_side = _side;
					_direction = migration.dir;
					_side = migration.side;

					StartTurn(prev_dir, prev_side, eSTATE.WALK);
					return;
				}
			}

			StartStay();
		}
	}

	protected bool ForceTurn()
	{
		// A pending forced heading is applied only once the chick is at its play position. Each
		// call turns one step toward it; the turn's end calls here again until the heading
		// matches, and then the pending value is cleared.
		if( (_force_migration.dir != eDIR.IGNORE) && (IsAdequatePosition(true)) )
		{
			if( (_force_migration.dir == _direction) && (_force_migration.side == _side) )
			{
				_force_migration.dir = eDIR.IGNORE;
			}
			else
			{
				Utils.sMigration next = Utils.GetNextToTarget(_direction, _side, _force_migration);
				eDIR prev_dir = _direction;
				eSIDE prev_side = _side;
				_direction = next.dir;
				_side = next.side;
				// The waypoint is cleared so the chick turns on the spot instead of drifting.
				_via_target = Vector2.zero;
				StartTurn(prev_dir, prev_side, eSTATE.WALK);
				return true;
			}
		}

		return false;
	}

	protected virtual eSTATE GetNextState()
	{
		// With STUP_FR not enabled, the chick hibernates; the HIBER branch of GetNextStateInternal
		// brings it back to STAY once the node is enabled.
		if( !d.IsMaster(DATA_ID, STUP_FR, 0) )
		{
			return eSTATE.HIBER;
		}
		else
		{
			if( d.IsMaster(DATA_ID, WALK_FR, 0) && ((_leader == null) || (_pm._event == PigManager.eEVENT.STATUS)) )
			{
				if( (_pm._event == PigManager.eEVENT.STATUS) ||
					(_pm._event == PigManager.eEVENT.STONE_CIRCLE) && (_parent_pig._stay_state == ExObject.eSTAY.SITTING) )
				{
					// Parked characters in STATUS, or in a sitting stone circle, keep staying
					// instead of wandering off.
					if( IsAdequatePosition(true) )
					{
						return eSTATE.STAY;
					}
				}
			}
		}

		return GetNextStateInternal();
	}

	protected virtual eSTATE GetNextStateInternal()
	{	
		if( _state == eSTATE.STAY )
		{
			if( d.IsMaster(DATA_ID, WALK_FR, 0) )
			{
				// From STAY the chick walks on about 1 check in 8, or whenever it is a follower
				// more than 100 units from its leader. When walking is not enabled but DIR_LV is,
				// it turns on about 1 check in 5.
				if( Random.Range(0, 8) == 1 )
				{
					return eSTATE.WALK;
				}
				else if( (_leader != null) && (Vector2.Distance(transform.localPosition, _leader.transform.localPosition) > 100) )
				{
					return eSTATE.WALK;
				}
			}
			else
			{
				if( d.IsMaster(DATA_ID, DIR_LV, 0) && (Random.Range(0, 5) == 3) )
				{
					Log(_direction + " " + _side);
					return eSTATE.TURN;
				}
			}
		}
		else if( _state == eSTATE.WALK )
		{
			// The integer Random.Range(0, 1) always returns 0, so a finished walk always returns
			// STAY.
			if( Random.Range(0, 1) == 0 )
			{
				return eSTATE.STAY;
			}
		}
		else if( _state == eSTATE.EATING )
		{
			return eSTATE.STAY;
		}
		else if( _state == eSTATE.HIBER )
		{
			if( d.IsMaster(DATA_ID, STUP_FR, 0) )
			{
				return eSTATE.STAY;
			}
		}

		return _state;
	}

	protected void SetState(eSTATE new_state)
	{
		// _prev_state is not overwritten when leaving TURN, so after a turn it still holds the
		// state from before the turn; the RUN checks in AvoidBehaviors, AppearFood and the trigger
		// code rely on this.
		if( _state != eSTATE.TURN )
		{
			_prev_state = _state;
		}
		_state = new_state;
	}

	protected eFACE GetSideAndFace(eDIR prev, eDIR dir, eSIDE side)
	{
		// FRONT_L is the default; only the transitions listed below choose FRONT_R.
		eFACE face = eFACE.FRONT_L;
		if( (prev == eDIR.DIAGONAL_UPWARD) && (dir == eDIR.UPWARD) )
		{
			face = eFACE.FRONT_R;
		}
		else if( (prev == eDIR.UPWARD) && (side == eSIDE.RIGHT) )
		{
			face = eFACE.FRONT_R;
		}
		else if( (prev == eDIR.HORIZONTAL) && (dir == eDIR.HORIZONTAL_UPWARD) )
		{
			face = eFACE.FRONT_R;
		}
		else if( (prev == eDIR.DOWNWARD) && (side == eSIDE.LEFT) )
		{
			face = eFACE.FRONT_R;
		}
		else if( (prev == eDIR.DIAGONAL_DOWNWARD) && (dir == eDIR.HORIZONTAL) )
		{
			face = eFACE.FRONT_R;
		}
		else if( (prev == eDIR.HORIZONTAL_UPWARD) && (dir == eDIR.DIAGONAL_UPWARD) )
		{
			face = eFACE.FRONT_R;
		}
		else if( (prev == eDIR.DOWNWARD_SIDE) && (dir == eDIR.DIAGONAL_DOWNWARD) )
		{
			face = eFACE.FRONT_R;
		}
		return face;
	}

	private bool ChkCollision(float dis, float parent_dis, Utils.sMigration m, Color ray_color)
	{
		bool hit = false;
		// The ray starts 20 units ahead along heading m and points toward a spot 100 units ahead,
		// converted to world space, so it follows the heading in world coordinates. The local d
		// holds that direction and hides the data field d inside this method.
		float base_angle = Utils.GetStandardAngle(m.dir, m.side);
		Vector2 right = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 100, base_angle);
		Vector2 center = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 20, base_angle);
		Vector2 d = Utils.InverseToWorldPosition(right) - transform.position;

		// A non-zero parent distance first checks the parent pig along the heading; a hit there
		// ends the check.
		if( parent_dis != 0 )
		{
			hit = ChkCollisionParent(transform.position, parent_dis, base_angle, Utils.Color(213.0f, 132.0f, 224.0f, 1.0f));
			if( hit == true )
			{
				return hit;
			}
		}
		if( Physics2D.Raycast(Utils.InverseToWorldPosition(center), d.normalized, dis, _layerMask).collider != null )
		{
			return true;
		}

		return false;
	}
	private void _log_2(string str)
	{
	}
	protected bool ChkEnableMigration(eDIR dir, eSIDE side, float parent_ray_distance)
	{
		_enable_migration = new Utils.sMigration(dir, side);
		_log_2("[START] --- " + _enable_migration.dir + " " + _enable_migration.side);

		// Ray length for the forward raycasts; only the parent-check distance changes between
		// probes.
		float dis = 0.2f;
		{
			_log_2("- 0: " + _enable_migration.dir + " " + _enable_migration.side);
			if( ChkCollision(dis, parent_ray_distance, _enable_migration, Color.green) == true )
			{
				// A parent ray distance above 0.5 is widened to 5 for the remaining probes; with
				// the 0.3 used by the callers, it stays 0.3.
				float ray_dis = (parent_ray_distance > 0.5f ) ? 5 : parent_ray_distance;

				Utils.sMigration prev1 = _enable_migration;
				_log_2("- 1: " + _enable_migration.dir + " " + _enable_migration.side);
				// The second probe tests the same heading again with ray_dis, and only a second
				// hit starts the search for other headings.
				if( ChkCollision(dis, ray_dis, _enable_migration, Color.yellow) == true )
				{
					// Sideの変動をなくすために最初に一度回転する方向を決める
					eSIDE first_side = (eSIDE)Random.Range((int)eSIDE.LEFT, (int)eSIDE.RIGHT+1);

					Utils.sMigration prev2 = _enable_migration;
					// Up to seven alternative headings are built with GetNextSideMigration, always
					// on the one side drawn above, alternating between prev1 and prev2 as the
					// base. If all of them hit, dir becomes IGNORE and the result is false.
					_enable_migration = Utils.GetNextSideMigration(prev1, first_side);
					_log_2("- 2: " + first_side + " " + _enable_migration.dir + " " + _enable_migration.side);
					if( ChkCollision(dis, ray_dis, _enable_migration, Color.blue) == true )
					{
						prev1 = _enable_migration;
						_enable_migration = Utils.GetNextSideMigration(prev2, first_side);
						_log_2("- 3: " + first_side + " " + _enable_migration.dir + " " + _enable_migration.side);
						if( ChkCollision(dis, ray_dis, _enable_migration, Color.white) == true )
						{
							prev2 = _enable_migration;
							_enable_migration = Utils.GetNextSideMigration(prev1, first_side);
							_log_2("- 4: " + first_side + " " + _enable_migration.dir + " " + _enable_migration.side);
							if( ChkCollision(dis, ray_dis, _enable_migration, Color.cyan) == true )
							{
								prev1 = _enable_migration;
								_enable_migration = Utils.GetNextSideMigration(prev2, first_side);
								_log_2("- 5: " + first_side + " " + _enable_migration.dir + " " + _enable_migration.side);
								if( ChkCollision(dis, ray_dis, _enable_migration, Color.magenta) == true )
								{
									prev2 = _enable_migration;
									_enable_migration = Utils.GetNextSideMigration(prev1, first_side);
									_log_2("- 6: " + first_side + " " + _enable_migration.dir + " " + _enable_migration.side);
									if( ChkCollision(dis, ray_dis, _enable_migration, Color.grey) == true )
									{
										prev1 = _enable_migration;
										_enable_migration = Utils.GetNextSideMigration(prev2, first_side);
										_log_2("- 7: " + first_side + " " + _enable_migration.dir + " " + _enable_migration.side);
										if( ChkCollision(dis, ray_dis, _enable_migration, new Color(0.1f, 0.2f, 0.4f)) == true )
										{
											_enable_migration = Utils.GetNextSideMigration(prev1, first_side);
											_log_2("- 8: " + first_side + " " + _enable_migration.dir + " " + _enable_migration.side);
											if( ChkCollision(dis, ray_dis, _enable_migration, new Color(0.4f, 0.4f, 0.1f)) == true )
											{
												_enable_migration.dir = eDIR.IGNORE;
												return false;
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

		// On success _enable_migration holds the last heading tested, which is the one found
		// clear.
		_log_2("[END] --- " + _enable_migration.dir + " " + _enable_migration.side);
		return true;
	}

	protected void AvoidBehaviors()
	{
		// Only chick number 0 avoids obstacles. It must be walking, with walking enabled, and away
		// from its play position; the handling then matches the waypoint logic in OnWalkViaTarget.
		if( _need_avoid_behavior )
		{
			if( d.IsMaster(DATA_ID, WALK_FR, 0) && !IsAdequatePosition(true) )
			{
				if( _state == eSTATE.WALK )
				{
					if( !ChkEnableMigration(_direction, _side, 0.3f) )
					{
						StartStay();
					}
					else if(
						(_enable_migration.dir != _direction) ||
						(_enable_migration.side != _side)
						)
					{
						Utils.sMigration next = Utils.GetNextToTarget(_direction, _side, _enable_migration);
						if( (_state == eSTATE.RUN) || (_prev_state == eSTATE.RUN) )
						{
							StartRun(next);
						}
						else
						{
							StartWalk(next);
						}
					}
					else
					{
						_via_target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 10, Utils.GetStandardAngle(_direction, _side));
					}

				}
			}
		}
	}

	public static bool IsColliderChickOrDuck(Collider2D col)
	{
		// The mask is built on the first call and kept in the static field for every later call.
		if( 0 == CHICK_DUCK_LAYER_MAXK )
		{
			CHICK_DUCK_LAYER_MAXK |= 1 << LayerMask.NameToLayer("DUCK");
			CHICK_DUCK_LAYER_MAXK |= 1 << LayerMask.NameToLayer("CHICK");
			CHICK_DUCK_LAYER_MAXK |= 1 << LayerMask.NameToLayer("DUCK_LEADER");
			CHICK_DUCK_LAYER_MAXK |= 1 << LayerMask.NameToLayer("CHICK_LEADER");
		}

		return Utils.ChkBitmap((int)col.gameObject.layer, CHICK_DUCK_LAYER_MAXK);
	}

	public override float FrontZ()
	{
		// Front z is just in front of the body. Back z uses the legs for the leader, the only one
		// with a legs sprite, and the body for followers.
		return _body.transform.position.z - 1;
	}

	public override float BackZ()
	{
		if( _leader == null )
		{
			return _legs.transform.position.z + 1;
		}
		return _body.transform.position.z + 1;
	}

	public override void FixAdmission()
	{
		// Admission hid the shadow for the hole entry; it is shown again and tinted for the
		// current tab.
		_shadow.HideSetForce(0, false, true);
		ChangeTab(_pm._tab);

		if( d.IsMaster(DATA_ID, STUP_FR, 0) )
		{
			SetState(eSTATE.STAY);
			SetStayAnimation();
		}
		else
		{
			SetState(eSTATE.HIBER);
		}
		Utils.TurnTo(_side, transform);

		// From here FixedUpdate runs the state machine.
		running = true;

		// The z order is sorted again so this character has a z slot before its position is set
		// from _z_pos.
		_zoder.SortList();
		_zoder.DecideZOrder();
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _zoder._z_pos[no]+0.1f);

		_play_area.SetFriendPosZForHole(PlayPosIndex(), true);
	}

	public override void FixExit()
	{
		// Every contact list and flag is cleared, so stale trigger state cannot carry over into
		// the next Admission.
		_collision_food = null;
		_collider_list.Clear();
		_collider_gt_list.Clear();
		_collider_friends_list.Clear();
		_collider_button_list.Clear();
		_other_type_collider_friends_count = 0;
		_collision_leader = false;
		_item_collider = null;
		SetState(eSTATE.NONE);

		Utils.TurnTo(_side, transform);

		transform.localPosition = _default_pos;
		_play_area.SetFriendPosZForHole(PlayPosIndex(), true);

		_expect_food = Data.eFOOD_TYPE.NONE;
		HideSetForce(true);

		_hole = null;
		gameObject.SetActive(false);
	}

	public override void Admission(Hole hole, bool quickly)
	{
		gameObject.SetActive(true);
		HideSetForce(false);

		// InitDir picks a new enabled heading and side before the sleep animation is chosen from
		// them.
		InitDir();
		_hole = hole;
		_collider.radius = _default_collider_radius;

		SetSleepAnimation();
		Utils.TurnTo(_side, transform);

		Vector3 default_pos;
		// In MODE_2 the chick appears straight at its play position and the hole is forced
		// visible. Otherwise a leader appears near a play-area corner and a follower 30 units from
		// its leader.
		if( _pm._tab == PigManager.eTAB.MODE_2 )
		{
			default_pos = (Vector3)GetPlayPos(true);

			_hole._force_visible = true;
			_play_area.SetFriendPosZForHole(PlayPosIndex(), false);
		}
		else
		{
			_hole._force_visible = false;
			if( _leader == null )
			{
				default_pos = (Vector3)_play_area.GetPlayAreaCorner(transform.localPosition);

				// Entry points are kept at least 30 units above the bottom-right area limit; a
				// follower that was too low is lifted by 30 to 49 units and shifted 30 to the
				// left.
				if( default_pos.y < _area_limit_r_btm.transform.localPosition.y + 30 )
				{
					default_pos.y = _area_limit_r_btm.transform.localPosition.y + 30;
				}
			}
			else
			{
				// Followers spread around the leader by no * 45 degrees, taken mod 360.
				int angle = (int)((no * 45) % 360);
				default_pos = Utils.GetPosFromDistanceAndAngle(_leader.transform.localPosition, 30, angle);
				if( default_pos.y < _area_limit_r_btm.transform.localPosition.y + 30 )
				{
					default_pos.y = _area_limit_r_btm.transform.localPosition.y + Random.Range(30, 50);
					default_pos.x -= 30;
				}
			}
		}

		// Quick entry places the chick and finishes at once. Otherwise it waits at z 3500 with its
		// shadow hidden while the hole takes over through hole.Admission.
		if( quickly )
		{
			transform.localPosition = default_pos;
			FixAdmission();
		}
		else
		{
			transform.localPosition = new Vector3(default_pos.x, default_pos.y, 3500);
			_shadow.HideSetForce(0, true, true);
			hole.Admission(this);
		}
	}

	public override void Exit(Hole hole)
	{
		_hole = hole;
		_play_area.SetFriendPosZForHole(PlayPosIndex(), false);

		// The chick is sent to z 4000 and stops running before the hole plays the exit.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 4000);
		running = false;

		transform.localScale = _default_scale;
		Utils.TurnTo(_side, transform);
		_shadow.HideSetForce(0, true, true);
		if( _collider != null )
		{
			// A zero radius shrinks the trigger circle; Admission restores the radius saved in
			// Init.
			_collider.radius = 0;
		}
		hole.Exit(this);
	}

	protected void SetExitHoleVisibility(Hole hole)
	{
		// The hole is kept visible only in MODE_2, and only when the chick stands within 0.1 units
		// of its play position.
		hole._force_visible = false;
		if( _pm._tab == PigManager.eTAB.MODE_2 )
		{
			Vector2 target_pos = GetPlayPos(true);
			if( 0.1f > Vector2.Distance(transform.localPosition, target_pos) )
			{
				hole._force_visible = true;
			}
		}
	}

	protected void InitDir()
	{
		int num = 1;
		eDIR[] dirs = new eDIR[(int)eDIR.MAX];

		// The candidate list always contains DOWNWARD, then every direction id that IsMasterTurn
		// enables, and one of them is picked uniformly.
		dirs[0] = eDIR.DOWNWARD;
		for( int i=0; i<(int)eDIR.MAX-1; i++ )
		{
			if( IsMasterTurn(d.IDToDir(i)) )
			{
				dirs[num] = d.IDToDir(i);
				num++;
			}
		}

		_direction = dirs[Random.Range(0, num)];
		_prev_direction = _direction;

		_side = (eSIDE)Random.Range(0, (int)eSIDE.RIGHT+1);
		// The side ends up LEFT for straight up and down headings and RIGHT for every other
		// heading.
		if( (_direction == eDIR.DOWNWARD) || (_direction == eDIR.UPWARD) )
		{
			_side = eSIDE.LEFT;
		}
		else
		{
			_side = eSIDE.RIGHT;
		}
	}

	protected virtual void PlayVoice()
	{
		// The voice plays only when volume is 1, a source exists, SE_LV is enabled and nothing is
		// already playing, so a voice in progress is never cut off.
		if( (d.volume == 1) && ( _audio_voice != null ) && d.IsMaster(DATA_ID, SE_LV, 0) && (!_audio_voice.isPlaying) )
		{
			_audio_voice.Stop();
			_audio_voice.clip = _clip_voice;
			_audio_voice.Play();
		}
	}

	protected void StopOink()
	{
		if( _audio_voice != null )
		{
			_audio_voice.Stop();
		}
	}

	public void ChangeTab(PigManager.eTAB tab)
	{
		// The shadow is tinted by multiplication in MODE_2 and MODE_5 and reset to no colour
		// operation in the other tabs; the tab is read from _pm._tab.
		if( _pm._tab == PigManager.eTAB.MODE_2 )
		{
			Color color = Table.COLOR_TABLE_LABEL;
			_cb_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref color);
		}
		else if( _pm._tab == PigManager.eTAB.MODE_5 )
		{
			Color color = Table.COLOR_SETTING_ON;
			_cb_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref color);
		}
		else
		{
			Color color = Color.white;
			_cb_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.NON, ref color);
		}
	}

	protected virtual bool IsFamily(Chick other)
	{
		// Other chicks count as family; subclasses override this, and the trigger code uses it to
		// decide whether to avoid each other.
		if( other.IsChick() )
		{ 
			return true;
		}
		return false;
	}

	protected virtual Data.eFOOD_TYPE ExpectFood()
	{
		return Data.eFOOD_TYPE.BAIT;
	}

	public override void AppearFood(Data.eFOOD_TYPE current_food, Vector2 pos)
	{
		// Mini food is spawned only when no food is active and this chick either expects food or
		// is hungry with an empty stomach.
		if( _food._food_state == Food.eFOOD_STATE.NONE )
		{
			if( (_expect_food != Data.eFOOD_TYPE.NONE) ||
				((d.stomach[(int)_gSON_TYPE] == 0) && (d.IsStomach(_gSON_TYPE, _family_id))) )
			{
				_food.AppearMini(current_food, pos);
			}
		}

		// A new food position makes the chick plan again, running if it was running before, so
		// SetTarget can head for the food.
		if( _target != pos )
		{
			if( (_state == eSTATE.RUN) || (_prev_state == eSTATE.RUN) )
			{
				StartRun(new Utils.sMigration(eDIR.IGNORE, eSIDE.IGNORE));
			}
			else
			{
				StartWalk(new Utils.sMigration(eDIR.IGNORE, eSIDE.IGNORE));
			}
		}
	}

	protected virtual void _eatingFood()
	{
		_food.Eating(null, 50);
	}

	protected void EatingFood()
	{
		Log("");
		// The stomach is refilled whichever food was eaten. With a base point of 10, wrong food
		// awards 10 with a bad reaction, and the expected food awards 12 plus 100 happy points.
		d.StomachRecover(_gSON_TYPE, _family_id);
		d.Save();

		if( _food._type != _expect_food )
		{
			int point = d.character[DATA_ID].node[FOOD].data[0].point;
			_feelings.FeelingsBad(_direction, 3, 1.0f);
			_food.EffectEating(point, ExObject.EATING_STR_BAD[(int)d.lang], _food.transform.localPosition);
		}
		else
		{
			float f_point = d.character[DATA_ID].node[FOOD].data[0].point * 1.2f;
			_feelings.FeelingsGood(_direction, 3, 1.0f);
			d.AddHappyPoint(100);
			_food.EffectEating((int)f_point, ExObject.EATING_STR_GOOD[(int)d.lang], _food.transform.localPosition);
		}
		d.Save();

		_eatingFood();

		SetEatingAnimation();
		_target = Vector2.zero;
		_via_target = Vector2.zero;
		// The state is assigned directly, without SetState, so _prev_state keeps its earlier value
		// while the chick eats.
		_state = eSTATE.EATING;
	}

	protected void ChkExitCollision(ExObject obj)
	{
		// When the tracked object leaves, tracking is reset, so another object can be checked by
		// ChkNotCollision.
		if( obj.GetHashCode() == _not_touching_hash )
		{
			_not_touching_hash = NOBODY;
			_not_touching_count = 0;
		}
	}

	protected bool ChkNotCollision(ExObject obj, System.Collections.ArrayList list)
	{
		// Only one object is tracked at a time. A check that finds it not touching adds 1 to the
		// count; a check that finds it touching resets the tracking. On the sixth miss in a row
		// the object is removed from the given list and true is returned.
		if( (_not_touching_hash == NOBODY) || (obj.GetHashCode() == _not_touching_hash) )
		{
			int prev = _not_touching_count;
			// 狭いわけではないのに、Clear()でわかる通り、当たってない判定を行う不思議を解決しない限り仕様としてこのままにする
			if( obj.IsLittlePig() )
			{
				LittlePig little_pig = (LittlePig)obj;
				if( !MyCollider().IsTouching(little_pig._collider.GetComponent<BoxCollider2D>()) )
				{
					_not_touching_hash = obj.GetHashCode();
					_not_touching_count++;
				}
			}
			else if( obj.IsButton() )
			{
				Table table = (Table)obj;
				if( table._box_collider != null )
				{
					if( !MyCollider().IsTouching(table._box_collider) )
					{
						_not_touching_hash = obj.GetHashCode();
						_not_touching_count++;
					}
				}
			}
			else
			{
				Chick chick = (Chick)obj;
				if( !MyCollider().IsTouching(chick.MyCollider()) )
				{
					_not_touching_hash = obj.GetHashCode();
					_not_touching_count++;
				}
			}

			if( _not_touching_count > 5 )
			{
				_not_touching_hash = NOBODY;
				_not_touching_count = 0;
				list.Remove(obj);
				return true;
			}

			if( prev == _not_touching_count )
			{
				_not_touching_hash = NOBODY;
				_not_touching_count = 0;
			}
		}
		return false;
	}

	/// <summary>
	/// The collider used for the touching checks; subclasses may supply another one.
	/// </summary>
	protected virtual Collider2D MyCollider()
	{
		return _collider;
	}

 	public override void ExitFood()
	{
		// When the food leaves, the walk target and waypoint are dropped, so the next SetTarget
		// picks a new goal.
		_target = Vector2.zero;
		_via_target = Vector2.zero;
	}

	protected void SetStayAnimation()
	{
		SetBodyStayAnimation(_body, 1);
		SetShadowStayAnimation(1);
		if( _legs != null )
		{
			SetBodyStayAnimation(_legs, 1);
		}
	}

	protected virtual void SetWalkAnimation()
	{
		SetBodyWalkAnimation(_body, 1 * _move_speed);
		SetShadowStayAnimation(1);
		if( _legs != null )
		{
			SetBodyWalkAnimation(_legs, 1 * _move_speed);
		}
	}

	protected virtual void SetWalkQuicklyAnimation()
	{
		SetBodyWalkAnimation(_body, 1.5f);
		SetShadowStayAnimation(1);
		if( _legs != null )
		{
			SetBodyWalkAnimation(_legs, 1.5f);
		}
	}

	protected virtual void SetRunAnimation()
	{
	}

	protected virtual void SetTurnAnimation(eDIR prev, Chick.eFACE face)
	{
		SetBodyTurnAnimation(_body, prev, face, 1 * _move_speed);
		SetShadowTurnAnimation(prev, face, 1 * _move_speed);
		if( _legs != null )
		{
			SetBodyTurnAnimation(_legs, prev, face, 1 * _move_speed);
		}
	}

	protected virtual void SetRunTurnAnimation(eDIR prev, Chick.eFACE face)
	{
	}

	protected void SetSleepAnimation()
	{
		SetBodySleepAnimation(_body, 0.7f);
		SetShadowSleepAnimation(1);
		if( _legs != null )
		{
			SetBodySleepAnimation(_legs, 0.7f);
		}
	}

	protected virtual void SetEatingAnimation()
	{
		SetBodyEatingAnimation(_body, 2);
		SetShadowStayAnimation(1);
		if( _legs != null )
		{
			SetBodyEatingAnimation(_legs, 2);
		}
	}

	protected virtual void SetBodyStayAnimation(Script_SpriteStudio_Root sprite, float speed)
	{
		// The animation is named after the heading ("run_" plus direction + 1). Frames come in
		// 7-frame blocks per face: stay covers 7 * face to +5, so FRONT_L plays frames 7 to 12.
		int animation = Utils.AnimationNo(sprite, "run_" + ((int)_direction + 1));
		int stay_start = 7 * (int)_face;
		int stay_end = stay_start + 5;
		Utils.AnimationPlay(sprite, animation, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
				stay_start, "_start", stay_end);
	}

	protected virtual void SetBodyWalkAnimation(Script_SpriteStudio_Root sprite, float speed)
	{
		int animation = Utils.AnimationNo(sprite, "run_" + ((int)_direction + 1));
		// Walk frames start after the three stay blocks, at 21 + 7 * face; FRONT_L plays frames 28
		// to 33.
		int walk_start = 7 * 3 + 7 * (int)_face;
		int walk_end = walk_start + 5;
		Utils.AnimationPlay(sprite, animation, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
				walk_start, "_start", walk_end);
	}

	protected virtual void SetBodyTurnAnimation(Script_SpriteStudio_Root sprite, eDIR prev, eFACE face, float speed)
	{
		// Turn frames use the previous heading's animation: 42 to 47, or 49 to 54 when the face is
		// FRONT_R.
		int animation = Utils.AnimationNo(sprite, "run_" + ((int)prev + 1));
		int turn_start = 42;
		if( face == eFACE.FRONT_R )
		{
			turn_start += 7;
		}
		int turn_end = turn_start + 5;
		Utils.AnimationPlay(sprite, animation, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
				turn_start, "_start", turn_end);
	}

	protected virtual void SetBodySleepAnimation(Script_SpriteStudio_Root sprite, float speed)
	{
		int animation = Utils.AnimationNo(sprite, "run_" + ((int)_direction + 1));
		// Sleep uses frames 56 to 62 and eating frames 63 to 67 of the heading's animation.
		int sleep_start = 42 + 7 * 2;
		int sleep_end = sleep_start + 6;
		Utils.AnimationPlay(sprite, animation, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
				sleep_start, "_start", sleep_end);
	}

	protected virtual void SetBodyEatingAnimation(Script_SpriteStudio_Root sprite, float speed)
	{
		int animation = Utils.AnimationNo(sprite, "run_" + ((int)_direction + 1));
		int eating_start = 42 + 7 * 3;
		int eating_end = eating_start + 4;
		Utils.AnimationPlay(sprite, animation, 10, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
				eating_start, "_start", eating_end);
	}

	protected virtual void SetShadowStayAnimation(float speed)
	{
		int animation = Utils.AnimationNo(_shadow, "run");
		// The shadow's single "run" animation holds one stay frame per heading, then the sleep
		// frames from 7 + direction.
		int stay_start = (int)_direction;
		Utils.AnimationPlay(_shadow, animation, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
				stay_start, "_start", stay_start);
	}

	protected virtual void SetShadowSleepAnimation(float speed)
	{
		int animation = Utils.AnimationNo(_shadow, "run");
		int sleep_start = 7 + (int)_direction;
		Utils.AnimationPlay(_shadow, animation, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
				sleep_start, "_start", sleep_start);
	}

	protected virtual void SetShadowTurnAnimation(eDIR prev, eFACE face, float speed)
	{
		int animation = Utils.AnimationNo(_shadow, "run");
		// Shadow turn frames sit in 14-frame blocks per previous heading; with prev 0 and FRONT_R,
		// the turn plays 21 to 26.
		int turn_start = 14 * ((int)prev+1);
		if( face == eFACE.FRONT_R )
		{
			turn_start += 7;
		}
		int turn_end = turn_start + 5;
		Utils.AnimationPlay(_shadow, animation, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
				turn_start, "_start", turn_end);
	}

	public override void OnGenericTriggerEnter2D(Collider2D other)
	{
		// Colliders are child objects; the character they belong to is their parent.
		GameObject target = other.transform.parent.gameObject;
		if( other.gameObject.layer == LayerMask.NameToLayer("FOOD") )
		{
			_collision_food = other.gameObject.GetComponent<Food>();

			// Food this chick does not want is treated as an obstacle to steer around.
			if( _expect_food == Data.eFOOD_TYPE.NONE )
			{
				AvoidBehaviors();
			}
		}
		else if( other.gameObject.layer == LayerMask.NameToLayer("ITEM") )
		{
			Table table = other.gameObject.GetComponent<Table>();
			// A new Table re-plans the walk at once (running if it was running), except while
			// turning, eating, or when walking is not enabled.
			if( (table != null) && !_collider_button_list.Contains(table) )
			{
				_collider_button_list.Add(table);
				if( (_state != eSTATE.TURN) && (_state != eSTATE.EATING) && d.IsMaster(DATA_ID, WALK_FR, 0) )
				{
					if( (_state == eSTATE.RUN) || (_prev_state == eSTATE.RUN) )
					{
						StartRun(new Utils.sMigration(eDIR.IGNORE, eSIDE.IGNORE));
					}
					else
					{
						StartWalk(new Utils.sMigration(eDIR.IGNORE, eSIDE.IGNORE));
					}
				}
			}
			else
			{
				// Non-table items other than "Hole" become the item to push away from.
				if( other.gameObject.name == "Hole" )
				{
					return;
				}
				_item_collider = target.GetComponent<Item>();
				AvoidBehaviors();
			}
		}
		else if( IsColliderChickOrDuck(other) || (other.gameObject.layer == LayerMask.NameToLayer("FRIEND")) )
		{
			Chick chick = target.GetComponent<Chick>();
			// Touching the leader sets a flag rather than adding to the friends list, and the
			// chick stops if the leader is staying, outside STATUS.
			if( chick == _leader )
			{
				_collision_leader = true;
				if( (_state != eSTATE.TURN) && (_leader._state == eSTATE.STAY) && (_pm._event != PigManager.eEVENT.STATUS) )
				{
					StartStay();
				}
			}
			else
			{
				if( !_collider_friends_list.Contains(chick) )
				{
					_collider_friends_list.Add(chick);
				}
			}

			// Chickの距離If文がちょっと変なのでやっぱり定義づけ判定にする
			if( !IsFamily(chick) )
			{
				_other_type_collider_friends_count++;
				if( _state != eSTATE.EATING )
				{
					AvoidBehaviors();
				}
			}
		}
		// 当たり判定を足単位にする
		else if( (target.name == "ForeFoot_L_Top") && !IsBabies())
		{
			// Contacts with the parent's foot tops set bits in _collision_pos, which exit clears
			// again.
			_collision_pos |= eCOLLISION.FOREFOOT_L;
		}
		else if( (target.name == "ForeFoot_R_Top") && !IsBabies() )
		{
			_collision_pos |= eCOLLISION.FOREFOOT_R;
		}
		else if( (target.name == "BackFoot_L_Top") && !IsBabies() )
		{
			_collision_pos |= eCOLLISION.BACKFOOT_L;
		}
		else if( (target.name == "BackFoot_R_Top") && !IsBabies() )
		{
			_collision_pos |= eCOLLISION.BACKFOOT_R;
		}
		else
		{
			Pig pig = target.GetComponent<Pig>();
			if( pig != null )
			{
				if( pig.IsLittlePig() && !_collider_list.Contains(pig) )
				{
					_collider_list.Add(pig);
					// About 1 pig entry in 30 also records the pig in _collider_gt_list and
					// returns early, skipping the stay and avoid reaction below.
					if( Random.Range(0, 30) == 10 )
					{
						if( !_collider_gt_list.Contains(pig) )
						{
							_collider_gt_list.Add(pig);
						}
						return;
					}
				}
				else
				{
					if( pig.no == NO_PARENT )
					{
						// Only the parent's main "collider" marks a body collision and re-plans;
						// collider_L and collider_R set the front and back flags instead.
						if( other.gameObject.name == "collider" )
						{
							_parent_collision = true;
							if( (_state != eSTATE.TURN) && (_state != eSTATE.EATING) && d.IsMaster(DATA_ID, WALK_FR, 0) )
							{
								SetTarget();
							}
						}
						else if( !IsBabies() && (other.gameObject.name == "collider_L") )
						{
							_from_front = true;
						}
						else if( !IsBabies() && (other.gameObject.name == "collider_R") )
						{
							_from_back = true;
						}
					}
				}

				// A sleeping chick wakes when touched by an awake pig. Otherwise a chick that is
				// idle and has no waypoint stops, and the avoidance check runs in both cases.
				if( (_state != eSTATE.TURN) && (_state != eSTATE.EATING) && d.IsMaster(DATA_ID, STUP_FR, 0) )
				{
					if( (_state == eSTATE.SLEEP) && (pig._state != eSTATE.SLEEP) )
					{
						StartStay();
					}
					else if( !IsBabies() && (_via_target == Vector2.zero) && !_body.AnimationCheckPlay() )
					{
						StartStay();
					}

					AvoidBehaviors();
				}

			}
		}
	}

	public override void OnGenericTriggerExit2D(Collider2D other)
	{
		GameObject target = other.transform.parent.gameObject;
		if( other.gameObject.layer == LayerMask.NameToLayer("FOOD") )
		{
			_collision_food = null;
		}
		else if( other.gameObject.layer == LayerMask.NameToLayer("ITEM") )
		{
			Table table = other.gameObject.GetComponent<Table>();
			if( table != null )
			{
				// The table is removed and, if ChkNotCollision was tracking it, that tracking ends
				// too.
				_collider_button_list.Remove(table);
				ChkExitCollision(table);
			}
			else
			{
				if( other.gameObject.name == "Hole" )
				{
					return;
				}

				_item_collider = null;
			}
		}
		else if( IsColliderChickOrDuck(other) || (other.gameObject.layer == LayerMask.NameToLayer("FRIEND")) )
		{
			Chick chick = target.GetComponent<Chick>();
			if( chick == _leader )
			{
				_collision_leader = false;
			}
			else
			{
				_collider_friends_list.Remove(chick);
			}

			// ChickとDuckの当たり判定が取れてないので定義づけ判定にしました
			if ( (IsChick() && chick.IsDuck()) ||
				 (IsDuck() && chick.IsChick()) ||
				 (IsChickOrDuck() && chick.IsRabbit()) ||
				 (IsRabbit() && chick.IsChickOrDuck()) )
			{
				_other_type_collider_friends_count--;
			}
		}
		else if( (target.name == "ForeFoot_L_Top") && !IsBabies() )
		{
			_collision_pos &= ~eCOLLISION.FOREFOOT_L;
		}
		else if( (target.name == "ForeFoot_R_Top") && !IsBabies() )
		{
			_collision_pos &= ~eCOLLISION.FOREFOOT_R;
		}
		else if( (target.name == "BackFoot_L_Top") && !IsBabies() )
		{
			_collision_pos &= ~eCOLLISION.BACKFOOT_L;
		}
		else if( (target.name == "BackFoot_R_Top") && !IsBabies() )
		{
			_collision_pos &= ~eCOLLISION.BACKFOOT_R;
		}
		else
		{
			Pig pig = target.GetComponent<Pig>();
			if( pig != null )
			{
				if( pig.IsLittlePig() )
				{
					// Leaving little pigs are removed only from _collider_list; _collider_gt_list
					// keeps them.
					_collider_list.Remove(pig);
				}
				else
				{
					if( pig.no == NO_PARENT )
					{
						if( other.gameObject.name == "collider" )
						{
							_parent_collision = false;
						}
						else if( !IsBabies() && (other.gameObject.name == "collider_L") )
						{
							_from_front = false;
						}
						else if( !IsBabies() && (other.gameObject.name == "collider_R") )
						{
							_from_back = false;
						}
					}
				}
			}
		}
	}
}
