/*
 * Runs one animated pig through staying, sitting, walking, running, dashing, turning and sleeping,
 * choosing each next state partly at random and partly from checks against d.IsMaster. Start
 * caches scene components and then calls Init. The Create*FacePattern methods build per-pig tables
 * of allowed face directions, which the Set*NextFaceDir methods later sample. SetNextBehavior and
 * DoBehavior pick the next state, and the Start* methods switch animation, collider, sound and
 * part visibility; they fall back to a STAY face-change step when the current face is not allowed
 * for the new gait. Most animation, collider and sound hooks are empty virtuals for derived
 * classes to fill in.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Members used here but not declared in this class, such as _state, _direction, _side,
/// _prev_direction and _sprite, are inherited.
/// </summary>
public class Pig : PigAnimation
{
    /// <summary>
    /// Starts false and is never written in this class; GetInitFlag lets other objects poll it.
    /// </summary>
    protected bool _init = false;
    public bool GetInitFlag() { return _init; }
    protected StatusManager _sm;
    protected Bgm _bgm;
    protected SettingManager _setting;

    /// <summary>
    /// Each index matches an ePARTS value, and there are 19 entries to match ePARTS.MAX.
    /// SetPartsActive turns an enum value into a sprite part ID by looking up this name, so the
    /// order must stay in step with the enum.
    /// </summary>
    public static readonly string[] PARTS_NAME = new string[]{ 
        "Body", "Shoulder", "Face", "Ear_R", "Ear_L", "Eye_R", "Eye_L", "Nose", "Nose_Top", "ForeFoot_R", "ForeFoot_R_Top", "ForeFoot_L" ,"ForeFoot_L_Top", "Hip", "BackFoot_L", "BackFoot_L_Top", "BackFoot_R", "BackFoot_R_Top", "Tail" 
    };

    /// <summary>
    /// IGNORE is -1 and so falls outside every array sized by MAX. MAX (19) sizes _parts,
    /// _upper_parts and the array built in GetSpriteStudioParts.
    /// </summary>
    public enum ePARTS
    {
        IGNORE = -1,
        BODY = 0, SHOULDER = 1, FACE = 2, EAR_R = 3, EAR_L = 4, EYE_R = 5, EYE_L = 6, NOSE = 7, NOSE_TOP = 8,
        FOREFOOT_R = 9, FOREFOOT_R_TOP = 10, FOREFOOT_L = 11, FOREFOOT_L_TOP = 12, HIP = 13, 
        BACKFOOT_L = 14, BACKFOOT_L_TOP = 15, BACKFOOT_R = 16, BACKFOOT_R_TOP = 17, TAIL = 18, 
        MAX = 19
    };

    /// <summary>
    /// Indexed by the integer value of the previous eDIR. GetTurnFaceDir compares the entry with
    /// the new side for UPWARD or DOWNWARD and with the new direction otherwise; a match selects
    /// the left face variant.
    /// </summary>
    private static readonly int[] _TURN_FACE_LEFT = new int[] { 1, 1, 5, 0, 2, 0, 4 };

    /// <summary>
    /// One row per face index 0–8. Column 0 holds how many candidates follow, and columns 1..count
    /// list the faces reachable from that row. Row 0 reads count 4 with candidates 1, 4, 3, 6; row
    /// 4 lists all eight other faces. CreateWalkFacePattern filters these rows into
    /// _gWALK_CHG_NEXT_FACE_IND.
    /// </summary>
    public static readonly int[,] _gWALK_CHG_NEXT_FACE = new int[,]{{4, 1, 4, 3, 6, 0, 0, 0, 0},
                                                                    {4, 0, 2, 4, 7, 0, 0, 0, 0},
                                                                    {4, 1, 4, 5, 8, 0, 0, 0, 0},
                                                                    {3, 0, 4, 6, 0, 0, 0, 0, 0},
                                                                    {8, 0, 1, 2, 3, 5, 6, 7, 8},
                                                                    {3, 2, 4, 8, 0, 0, 0, 0, 0},
                                                                    {4, 0, 4, 3, 7, 0, 0, 0, 0},
                                                                    {4, 1, 4, 6, 8, 0, 0, 0, 0},
                                                                    {4, 2, 4, 5, 7, 0, 0, 0, 0}};

    protected static readonly int[] _gSTAY_PATTERN_NUM = new int[]{2, 1, 1, 1, 2, 1, 1, 3, 1};

    /// <summary>
    /// The upper hex digit groups the values: the three tracking entries share 0x2000 under a
    /// 0xF000 mask, AVOID has 0x1000, and NORMAL and EXCITING have 0.
    /// </summary>
    public enum eSUB_STATE
    {
        NORMAL          = 0x0000,
        AVOID           = 0x1001,
        TAG_TRAKING     = 0x2000,
        TRACKING_PARENT = 0x2001,
        TRACKING_FORCE  = 0x2002,
        EXCITING        = 0x0001,
        MAX             = 0x0005,
    };
    public eSUB_STATE _sub_state = eSUB_STATE.NORMAL;
    /// <summary>
    /// OnSleep steps through these in order: SLEEP_TO, then SLEEPING, then WAKEUP, then back to
    /// NONE.
    /// </summary>
    public enum eSLEEP
    {
        NONE, SLEEP_TO, SLEEPING, WAKEUP,
        MAX,
    };
    public eSLEEP _sleep_state = eSLEEP.NONE;
    public eSLEEP_POSE _sleep_pose;
    /// <summary>
    /// A loop counter whose meaning depends on the state. StartStay and StartSitting fill it,
    /// OnSleep counts it down, and IsNeedStop treats exactly 0 as done. The Start* methods set it
    /// to 0 when they divert into a face-change STAY step.
    /// </summary>
    public int _play_count = 0;

    protected AudioSource _audio_oink, _audio_action;
    protected AudioClip _clip_oink;
    protected AudioClip _clip_walk, _clip_run;
    protected bool _target_over;

    protected Transform _upper, _lower;
    protected Feelings _feelings;
    /// <summary>
    /// Heading angle. DoBehavior turns it into a direction and side through GetMigration and sets
    /// _target along it. TurnAdjustFaceDir and the TURN branch of DoBehavior reset it to the
    /// standard angle for a direction and side.
    /// </summary>
    public float _angle;
    /// <summary>
    /// Destination in local coordinates. DoBehavior places it 5–9 units along _angle, and
    /// MoveTowardsForParts moves the root toward it.
    /// </summary>
    public Vector2 _target;
    /// <summary>
    /// When set, GetMigration mirrors the migration computed from an angle, and the TURN branch of
    /// DoBehavior mirrors the new angle, so the pig moves tail-first.
    /// </summary>
    public bool _backward;
    /// <summary>
    /// A pos of Vector2.zero means "no target" in SetNextBehavior, TargetDistance and
    /// TargetWorldDistance, so a real target at the exact origin would be treated as none. Start
    /// calls Ignore and then Owner(this) on it.
    /// </summary>
    public Utils.sForceTarget _force_target = new Utils.sForceTarget(Vector2.zero, ExObject.eSIDE.IGNORE, Utils.ePURPOSE.NONE, Boobs.ePOS.IGNORE, null, -1);
    /// <summary>
    /// Any value other than IGNORE makes SetNextBehavior choose TURN instead of asking
    /// GetNextState.
    /// </summary>
    public ExObject.eSIDE _impossible_to_turn = ExObject.eSIDE.IGNORE;
    protected AreaLimit _AREA_LIMIT_L_TOP, _AREA_LIMIT_R_BOTTOM;
    public int _collider_count;
    public bool[] _collider_list = new bool[10];
    /// <summary>
    /// Both arrays are indexed by ePARTS. PartsPos, PartsWorldPos and GetPartsObject read
    /// _upper_parts, so it must be filled (for example from GetSpriteStudioParts) before any
    /// position query, or those calls hit a null entry.
    /// </summary>
    public GameObject[] _parts = new GameObject[(int)ePARTS.MAX];
    public GameObject[] _upper_parts = new GameObject[(int)ePARTS.MAX];
    protected Library_SpriteStudio.Control.ColorBlendOverwrite _cb_shadow, _cb_upper_shadow;
    protected Library_SpriteStudio.Control.ColorBlendOverwrite _cb_upper_body, _cb_body;

    public Vector3 _prev_position;

    protected bool _debug;
    public ExObject.eSIDE _debug_migration_side;
    public Vector2 _debug_target = Vector2.zero;
    public ExObject.eDIR _debug_migration_dir = ExObject.eDIR.IGNORE;
    public Boobs.ePOS _debug_migration_boobs = Boobs.ePOS.IGNORE;
    public Utils.ePURPOSE _debug_purpose;

    /// <summary>
    /// Unity calls this once before the first frame. Each GameObject.Find call needs its named
    /// object to exist and be active, or the chained GetComponent call throws. At least one
    /// AudioSource must be on this object, and the second becomes _audio_action only when there are
    /// exactly two.
    /// </summary>
    void Start()
    {
        d = GameObject.Find("Manager").GetComponent<Data>();
        _bgm = GameObject.Find("BGM").GetComponent<Bgm>();
        _pm = GameObject.Find("Character").GetComponent<PigManager>();
        _sm = GameObject.Find("Character/Camera/View/Status").GetComponent<StatusManager>();
        _setting = GameObject.Find("Character/Camera/View/Setting").GetComponent<SettingManager>();
        _play_area = GameObject.Find("PlayArea").gameObject.GetComponent<PlayArea>();

        _upper = transform.Find("upper");
        _lower = transform.Find("lower");
        _prev_state = eSTATE.NONE;
        _state = eSTATE.NONE;
        // Clears the target first, so that pos reads as zero and SetNextBehavior does not take the
        // ContinueGotoScreen branch before a real target is set.
        _force_target.Ignore();
        _force_target.Owner(this);
        _backward = false;

        _AREA_LIMIT_L_TOP = GameObject.Find("Character/Camera/View/AREA_LIMIT_L_TOP").GetComponent<AreaLimit>();
        _AREA_LIMIT_R_BOTTOM = GameObject.Find("Character/Camera/View/AREA_LIMIT_R_BOTTOM").GetComponent<AreaLimit>();

        AudioSource[] sources = gameObject.GetComponents<AudioSource>();
        _audio_oink = sources[0];
        if(sources.Length == 2) {
            _audio_action = sources[1];
        }

        // Runs last so that a derived Init can rely on every reference cached above.
        Init();
    }

    protected virtual void Init() { }
    protected virtual void InitSpriteStudio() { }

    /// <summary>
    /// Builds a fresh ePARTS-indexed array of the sprite parts under the root path. Each path
    /// follows the nesting Body → Shoulder → Face/forefeet and Body → Hip → back feet/Tail.
    /// GameObject.Find returns null for a path it cannot find, so missing parts leave null entries.
    /// </summary>
    protected GameObject[] GetSpriteStudioParts(string path)
    {
        GameObject[] parts = new GameObject[(int)ePARTS.MAX];
        parts[(int)ePARTS.BODY]            = GameObject.Find(path + "/Body");
        parts[(int)ePARTS.SHOULDER]        = GameObject.Find(path + "/Body/Shoulder");
        parts[(int)ePARTS.FACE]            = GameObject.Find(path + "/Body/Shoulder/Face");
        parts[(int)ePARTS.EAR_R]           = GameObject.Find(path + "/Body/Shoulder/Face/Ear_R");
        parts[(int)ePARTS.EAR_L]           = GameObject.Find(path + "/Body/Shoulder/Face/Ear_L");
        parts[(int)ePARTS.EYE_R]           = GameObject.Find(path + "/Body/Shoulder/Face/Eye_R");
        parts[(int)ePARTS.EYE_L]           = GameObject.Find(path + "/Body/Shoulder/Face/Eye_L");
        parts[(int)ePARTS.NOSE]            = GameObject.Find(path + "/Body/Shoulder/Face/Nose");
        parts[(int)ePARTS.NOSE_TOP]        = GameObject.Find(path + "/Body/Shoulder/Face/Nose/Nose_Top");
        parts[(int)ePARTS.FOREFOOT_R]      = GameObject.Find(path + "/Body/Shoulder/ForeFoot_R");
        parts[(int)ePARTS.FOREFOOT_R_TOP]  = GameObject.Find(path + "/Body/Shoulder/ForeFoot_R/ForeFoot_R_Top");
        parts[(int)ePARTS.FOREFOOT_L]      = GameObject.Find(path + "/Body/Shoulder/ForeFoot_L");
        parts[(int)ePARTS.FOREFOOT_L_TOP]  = GameObject.Find(path + "/Body/Shoulder/ForeFoot_L/ForeFoot_L_Top");
        parts[(int)ePARTS.HIP]             = GameObject.Find(path + "/Body/Hip");
        parts[(int)ePARTS.BACKFOOT_L]      = GameObject.Find(path + "/Body/Hip/BackFoot_L");
        parts[(int)ePARTS.BACKFOOT_L_TOP]  = GameObject.Find(path + "/Body/Hip/BackFoot_L/BackFoot_L_Top");
        parts[(int)ePARTS.BACKFOOT_R]      = GameObject.Find(path + "/Body/Hip/BackFoot_R");
        parts[(int)ePARTS.BACKFOOT_R_TOP]  = GameObject.Find(path + "/Body/Hip/BackFoot_R/BackFoot_R_Top");
        parts[(int)ePARTS.TAIL]            = GameObject.Find(path + "/Body/Hip/Tail");

        return parts;

    }
    protected virtual void OnWalk() {}
    protected virtual void OnStay() { }

    /// <summary>
    /// Picks the left or right variant of the current face for a turn. When the old direction is
    /// UPWARD or DOWNWARD, _TURN_FACE_LEFT[dir] is compared with the new side; otherwise it is
    /// compared with the new direction. Utils.GetFaceSide then maps _face_dir to that side. The MAX
    /// start value is always overwritten.
    /// </summary>
    protected eFACE_DIR GetTurnFaceDir(ExObject.eDIR dir, ExObject.eDIR next_dir, ExObject.eSIDE next_side)
    {
        eFACE_DIR next_face = eFACE_DIR.MAX;
        if(dir == ExObject.eDIR.UPWARD || dir == ExObject.eDIR.DOWNWARD)
        {
            if(_TURN_FACE_LEFT[(int)dir] == (int)next_side) { next_face = Utils.GetFaceSide(_face_dir, ExObject.eSIDE.LEFT); }
            else { next_face = Utils.GetFaceSide(_face_dir, ExObject.eSIDE.RIGHT); }
        }
        else
        {
            if(_TURN_FACE_LEFT[(int)dir] == (int)next_dir) { next_face = Utils.GetFaceSide(_face_dir, ExObject.eSIDE.LEFT); }
            else { next_face = Utils.GetFaceSide(_face_dir, ExObject.eSIDE.RIGHT); }
        }

        return next_face;
    }
    /// <summary>
    /// Checks whether the face the turn needs differs from the current one. If so, it records the
    /// intended direction and side, rolls direction and side back, plays a stay face-change
    /// animation into the needed face, and returns true. It returns false when the turn can go
    /// ahead with the face as it is.
    /// </summary>
    protected bool TurnAdjustFaceDir(eSTATE reserve_state)
    {
        eFACE_DIR next_face = GetTurnFaceDir(_prev_direction, _direction, _side);
        if(_face_dir != next_face)
        {
            _adjust_turn_migration = new Utils.sMigration(_direction, _side);  // 調整に使ったターン先を退避する
            // Direction and side roll back so the face change plays in the old heading. StartWalk,
            // StartRun and StartDash later discard the record kept in _adjust_turn_migration by
            // setting its dir to IGNORE.
            _direction = _prev_direction;
            _side = _prev_side;
            _state = eSTATE.STAY;
            // A NONE argument leaves any already reserved state in place, not cleared.
            if(reserve_state != eSTATE.NONE) { _reserved_state = reserve_state; }
            SetStayChgAnimation(_prev_direction, _face_dir, next_face);
            _to_face_dir = eFACE_DIR.MAX;
            _angle = Utils.GetStandardAngle(_direction, _side);
            _face_dir = next_face;
            return true;    // 向きが違ったのでフラグ立て
        }
        return false; // 元々向いている向きで良かった
    }
    protected virtual void OnTurn() {}
    /// <summary>
    /// Updates the face after a turn. The order of checks decides which case wins: a turn out of
    /// UPWARD always takes the right variant, even when the new direction is DOWNWARD. A turn
    /// between two directions that are neither UPWARD nor DOWNWARD leaves _face_dir unchanged.
    /// </summary>
    protected void OnTurnSetFaceDir()
    {
        eFACE_DIR dir = Utils.GetFaceDir(_face_dir);
        if(_prev_direction == ExObject.eDIR.UPWARD) {
            _face_dir = Utils.GetFaceSide(_face_dir, ExObject.eSIDE.RIGHT);
        }
        else if(_direction == ExObject.eDIR.UPWARD) {
            _face_dir = Utils.GetFaceSide(_face_dir, _prev_side);
        }
        else if(_prev_direction == ExObject.eDIR.DOWNWARD) {
            _face_dir = Utils.GetFaceSide(_face_dir, ExObject.eSIDE.LEFT);
        }
        else if(_direction == ExObject.eDIR.DOWNWARD) {
            // Into DOWNWARD, the face takes the side opposite the previous one: coming from LEFT
            // gives the right variant.
            if(_prev_side == ExObject.eSIDE.LEFT) {
                _face_dir = Utils.GetFaceSide(_face_dir, ExObject.eSIDE.RIGHT);
            }
            else {
                _face_dir = Utils.GetFaceSide(_face_dir, ExObject.eSIDE.LEFT);
            }
        }
    }
    protected virtual void OnRun() { }
    /// <summary>
    /// Acts only when the current sprite animation has stopped playing, so each step moves on at an
    /// animation boundary. SLEEP_TO enters SLEEPING. SLEEPING counts _play_count down one loop at a
    /// time. WAKEUP resets the sleep fields and hands control back to SetNextBehavior.
    /// </summary>
    protected virtual void OnSleep()
    {
        if(!_sprite.AnimationCheckPlay()) {
            if(_sleep_state == eSLEEP.SLEEP_TO) {
                _sleep_state = eSLEEP.SLEEPING;
                SetPartsHideSleep();
                SetUpperShadowSleep();
                SetSleepAnimation();
                SetSleepCollider();
                // Runs once each time SLEEPING is entered. It passes the point of the first data
                // entry of the SLEEP_ST node for this DATA_ID to _pm._hm.TimesOccurHappy.
                _pm._hm.TimesOccurHappy(d.character[DATA_ID].node[SLEEP_ST].data[0].point, "Sleeping!\n");
            } else if(_sleep_state == eSLEEP.SLEEPING) {
                if(IsNeedStop()) {
                    // When the count has reached zero but IsPossibleToSleep returns false, the
                    // counter is reloaded with 3 and the state stays SLEEPING; only a true result
                    // moves on to WAKEUP.
                    if(!IsPossibleToSleep()) {
                        _play_count = 3;
                        SetSleepToCollider();
                    } else {
                        _sleep_state = eSLEEP.WAKEUP;
                        SetWakeupAnimation();
                        SetSleepToCollider();
                    }
                } else {
                    _play_count--;
                    SetSleepAnimation();
                    Sleeping();
                }
            } else if(_sleep_state == eSLEEP.WAKEUP) {
                _play_count = 0;
                _sleep_state = eSLEEP.NONE;
                _sleep_pose = eSLEEP_POSE.IGNORE;
                SetPartsHideDefault();
                SetUpperShadowDefault();
                FinishedSleep();
                SetNextBehavior();
            }
        }
    }
    /// <summary>
    /// Stops only at exactly 0, so a count that starts below zero is never caught here.
    /// </summary>
    protected virtual bool IsNeedStop()
    {
        if(_play_count == 0) { return true; }
        return false;
    }
    protected virtual void Sleeping() {}    
    protected virtual void FinishedSleep() { }

    protected virtual float SetWalkSpeed() { return 1.0f; }
    protected virtual float SetRunSpeed() { return 1.0f; }
    protected virtual eSTATE GetNextState()
    {
        return eSTATE.NONE;
    }
    protected virtual eSTATE GetNextStateFromSleep()
    {
        return eSTATE.NONE;
    }
    /// <summary>
    /// For a FOOD target, picks a random face from DOWN_L to DOWN_R inclusive; the +1 is needed
    /// because the integer Random.Range excludes its maximum. Otherwise, half the time it picks
    /// from _gFACE_DIR_PATTERN, which CreateStayFacePattern must have built. A result equal to the
    /// current face, or no pick at all, returns MAX.
    /// </summary>
    protected virtual eFACE_DIR SetStayNextFaceDir(eFACE_DIR now)
    {
        eFACE_DIR dir = eFACE_DIR.MAX;
        int ifroudworld = Random.Range(0, 2);
        if(_force_target.purpose == Utils.ePURPOSE.FOOD) {
            dir = (eFACE_DIR)Random.Range((int)eFACE_DIR.DOWN_L, (int)eFACE_DIR.DOWN_R+1);
        }
        else {
            if(ifroudworld == 0) {
                int i = Random.Range(0, _gFACE_DIR_PATTERN_MAX);
                dir = _gFACE_DIR_PATTERN[i];
            }
        }
        if(dir == now) { dir = eFACE_DIR.MAX; }
        return dir;
    }
    /// <summary>
    /// From UP, n is 0–4: 4 keeps UP; 2 picks UP_L and 3 picks UP_R when that face passes
    /// d.IsMaster; every other case, including a failed check, gives FRONT. From any other face
    /// there is a 1-in-3 chance (i == 1) of UP when UP passes d.IsMaster; otherwise the face stays
    /// as it is.
    /// </summary>
    protected eFACE_DIR SetSittingNextFaceDir(eFACE_DIR now)
    {
        eFACE_DIR dir = now;
        if(now == eFACE_DIR.UP) {
            int n = Random.Range(0, 0+5);
            if(n == 4) {
                dir = eFACE_DIR.UP;
            } else if(n == 2 && d.IsMaster(DATA_ID, SITTING_UP, d.FaceToID(eFACE_DIR.UP_L))) {
                dir = eFACE_DIR.UP_L;
            } else if(n == 3 && d.IsMaster(DATA_ID, SITTING_UP, d.FaceToID(eFACE_DIR.UP_R))) {
                dir = eFACE_DIR.UP_R;
            }
            else {
                dir = eFACE_DIR.FRONT;
            }
        } else {
            int i = Random.Range(0, 0+3);
            if(i == 1 && d.IsMaster(DATA_ID, SITTING_UP, d.FaceToID(eFACE_DIR.UP))) {
                dir = eFACE_DIR.UP;
            }
        }
        return dir;
    }

    protected virtual bool IsPossibleToSitting(eFACE_DIR now)
    {
        return true;
    }

    /// <summary>
    /// The integer Random.Range excludes its maximum, so the count is 5–19.
    /// </summary>
    protected virtual int GetStayPlayCount()
    {
        return Random.Range(5, 20);
    }
    /// <summary>
    /// Enters the plain stay loop facing `from`. It resets the stay sub-state, walk speed, sprite
    /// flip, collider, action sound and part visibility.
    /// </summary>
    protected virtual void StartStay(eFACE_DIR from)
    {
        _play_count = GetStayPlayCount();
        SetStayAnimation(_direction, from);
        // Skipping the overwrite while turning keeps, in _prev_state, the state from before the
        // turn; StartMoving uses it to continue a run or dash.
        if(_state != eSTATE.TURN) { _prev_state = _state; }
        _state = eSTATE.STAY;
        _stay_state = eSTAY.NORMAL;
        _walk_speed = SetWalkSpeed();
        Utils.TurnTo(_side, transform);
        SetStayCollider();
        StopActionSound();
        SetPartsHideDefault();
    }
    /// <summary>
    /// Sitting starts directly from FRONT, or from UP_L or UP_R when that face passes d.IsMaster.
    /// Any other face is first changed to a random face from _gFACE_DIR_START_SITTING_PATTERN as a
    /// zero-count STAY step, and the chosen face is kept in _adjust_sitting_face_dir. In that case
    /// the method returns without starting the sit.
    /// </summary>
    protected  virtual void StartSitting()
    {
        _adjust_sitting_face_dir = eFACE_DIR.MAX;
        if(_face_dir == eFACE_DIR.FRONT) {
        } else if((_face_dir == eFACE_DIR.UP_L || _face_dir == eFACE_DIR.UP_R) && d.IsMaster(DATA_ID, SITTING_UP, d.FaceToID(_face_dir))) {
        } else {
            // If CreateSittingFacePattern found no allowed face, the count is 0 and
            // Random.Range(0, 0) returns 0, so this reads slot 0.
            int i = Random.Range(0, _gFACE_DIR_START_SITTING_PATTERN_MAX);
            eFACE_DIR dir = _gFACE_DIR_START_SITTING_PATTERN[i];
            SetStayChgAnimation(_direction, _face_dir, dir);
            _adjust_sitting_face_dir = dir;
            _face_dir = dir;
            _to_face_dir = eFACE_DIR.MAX;
            _play_count = 0;
            _state = eSTATE.STAY;
            return;
        }

        // The reward call runs only on a real sitting start, not on the face-change path above.
        _pm._hm.TimesOccurHappy(d.character[DATA_ID].node[SITTING_FR].data[0].point, "Sitting!\n");     // 侍る

	    // The integer Random.Range gives 20–39 sitting loops.
	    _play_count = Random.Range(20, 40);
        SetSittingStartAnimation();
        if(_state != eSTATE.TURN) { _prev_state = _state; }
        _state = eSTATE.STAY;
        _stay_state = eSTAY.SITTING_START;
        _walk_speed = SetWalkSpeed();
        Utils.TurnTo(_side, transform);
        SetSittingCollider();
        StopActionSound();
        SetPartsHideDefault();
    }
    /// <summary>
    /// Picks which side's legs scratch. For each listed direction, the face named in the test (UP
    /// or FRONT) maps to side value 0, and any other face maps to 1. Directions not listed keep
    /// LEFT.
    /// </summary>
    protected void BetweenDoScratch()
    {
        ExObject.eSIDE side = ExObject.eSIDE.LEFT;
        if(_direction == ExObject.eDIR.DIAGONAL_UPWARD) {
            side = (ExObject.eSIDE)(_face_dir == eFACE_DIR.UP ? 0 : 1);
        }
        else if(_direction == ExObject.eDIR.UPWARD) {
            side = (ExObject.eSIDE)(_face_dir == eFACE_DIR.FRONT ? 0 : 1);
        }
        else if (_direction == ExObject.eDIR.HORIZONTAL) {  // 横向
            side = (ExObject.eSIDE)((_face_dir == eFACE_DIR.FRONT) ? 0 : 1);
        }
        else if(_direction == ExObject.eDIR.DOWNWARD) {
            side = (ExObject.eSIDE)(_face_dir == eFACE_DIR.UP ? 0 : 1);
        }
        else if(_direction == ExObject.eDIR.DIAGONAL_DOWNWARD) {
            side = (ExObject.eSIDE)(_face_dir == eFACE_DIR.FRONT ? 0 : 1);
        }
        else if(_direction == ExObject.eDIR.HORIZONTAL_UPWARD) {
            side = (ExObject.eSIDE)(_face_dir == eFACE_DIR.UP ? 0 : 1);
        }
        else if(_direction == ExObject.eDIR.DOWNWARD_SIDE) {
            side = (ExObject.eSIDE)(_face_dir == eFACE_DIR.FRONT ? 0 : 1);
        }
        // The sprite is flipped by the current _side; the side computed above only goes to the
        // scratch animation.
        Utils.TurnTo(_side, transform);
        // Passes the point from the first data entry of node 13 for this DATA_ID to
        // _pm._hm.TimesOccurHappy.
        _pm._hm.TimesOccurHappy(d.character[DATA_ID].node[13].data[0].point, "Itching!\n");     // 痒い
        SetScratchAnimation(side);
    }

    /// <summary>
    /// Chooses a face change during a walk, or MAX for none. With a FOOD target it steers toward
    /// the down faces. Otherwise it picks a random allowed neighbour from _gWALK_CHG_NEXT_FACE_IND,
    /// but only when `changed` is MAX and that face has at least one allowed neighbour.
    /// </summary>
    protected eFACE_DIR SetWalkNextFaceDir(eFACE_DIR changed)
    {
        eFACE_DIR dir = eFACE_DIR.MAX;
        if(_force_target.purpose == Utils.ePURPOSE.FOOD) {
            // When already in the down group, a side face moves to DOWN first, and only DOWN
            // itself switches to the face that GetFaceDirToTarget aims at the food. For example,
            // DOWN_L goes to DOWN; then DOWN goes to `next`. When `next` equals the current face,
            // nothing changes.
            if(Utils.GetFaceCenter(_face_dir) == eFACE_DIR.DOWN) {
                eFACE_DIR next = Utils.GetFaceDirToTarget(_face_dir, Utils.GetStandardAngle(_direction, _side), transform.localPosition, _force_target.pos);
                dir = eFACE_DIR.DOWN;
                if(next == _face_dir) {
                    dir = eFACE_DIR.MAX;
                } else if(_face_dir == eFACE_DIR.DOWN) {
                    dir = next;
                }
            } else {
                // Scans the raw table row for the first candidate whose centre is DOWN. If none
                // matches, dir ends as the last candidate in the row.
                for(int i = 1; i <= _gWALK_CHG_NEXT_FACE[(int)_face_dir, 0]; i++) {
                    dir = (eFACE_DIR)_gWALK_CHG_NEXT_FACE[(int)_face_dir, i];
                    if(Utils.GetFaceCenter(dir) == eFACE_DIR.DOWN) { break; }
                }
            }
        } else if(_gWALK_CHG_NEXT_FACE_COUNT[(int)_face_dir] > 0) {
            int w = Random.Range(0, 3);
            if(changed == eFACE_DIR.MAX && w <= 2) {
                int i = Random.Range(0, _gWALK_CHG_NEXT_FACE_COUNT[(int)_face_dir]);
                dir = (eFACE_DIR)_gWALK_CHG_NEXT_FACE_IND[(int)_face_dir, i];
            }
        }
        return dir;
    }
    /// <summary>
    /// Starts walking if the current face passes IsValidWalkFace. Otherwise it falls back to the
    /// centre of that face, or to FRONT if the centre also fails. It plays a stay face-change into
    /// that face as a zero-count STAY step, and returns before touching the flip, collider or
    /// sound.
    /// </summary>
    protected void StartWalk()
    {
        _adjust_walk_face_dir = eFACE_DIR.MAX;
        if(_state != eSTATE.TURN) { _prev_state = _state; }
        if(!IsValidWalkFace(_face_dir)) {
            eFACE_DIR check = Utils.GetFaceCenter(_face_dir);
            if(!IsValidWalkFace(check)) {
                check = eFACE_DIR.FRONT;
            }
            SetStayChgAnimation(_direction, _face_dir, check);
            _adjust_walk_face_dir = check;
            _face_dir = check;
            _to_face_dir = eFACE_DIR.MAX;
            _play_count = 0;
            _state = eSTATE.STAY;
            return;
        } else {
            _state = eSTATE.WALK;
            // Clears the migration recorded by TurnAdjustFaceDir now that movement has really
            // begun.
            _adjust_turn_migration.dir = ExObject.eDIR.IGNORE;  // 調整に使ったターン先を破棄
            _stay_state = eSTAY.NORMAL;
            _walk_speed = SetWalkSpeed();
            _to_face_dir = eFACE_DIR.MAX;
            // ウォーク開始
            SetWalkAnimation(_direction, _face_dir, 0, 0);
        }
        Utils.TurnTo(_side, transform);
        SetWalkCollider();
        PlayActionSound(_clip_walk, 1.0f);
        SetPartsHideDefault();
    }
	protected virtual void StartTurn(Utils.sMigration m)
	{
	}
    /// <summary>
    /// In this class, a forced turn is pending whenever _force_migration holds any direction other
    /// than IGNORE.
    /// </summary>
    protected virtual bool IsNeedForceTurn()
    {
        if(_force_migration.dir != ExObject.eDIR.IGNORE) { return true; }
        return false;
    }

    /// <summary>
    /// Decides what to do after an action ends. An active force target continues through
    /// ContinueGotoScreen. Otherwise a forced migration that differs from the heading starts a turn
    /// toward it. If IsFitScreen fails, GotoScreen runs. Otherwise the next state comes from
    /// GetNextState, or is TURN when _impossible_to_turn is set.
    /// </summary>
    protected virtual void SetNextBehavior()
    {
        if(_force_target.pos != Vector2.zero) {
            ContinueGotoScreen();
        } else {
            // 外から強制的に目的を変えられた場合の値
            if(IsNeedForceTurn()) {
                if(_force_migration.dir != _direction || _side != _force_migration.side) {
                    Utils.sMigration next = Utils.GetNextToTarget(_direction, _side, _force_migration);
                    StartTurn(next);
                    // Setting the target to the current position means no travel is left pending
                    // during the turn.
                    _target = transform.localPosition;
                    return;
                }
            }
            bool ret = IsFitScreen();
            if(!ret) {
                GotoScreen();
            } else {
                eSTATE next_state = eSTATE.NONE;
                if(_impossible_to_turn == ExObject.eSIDE.IGNORE) {
                    next_state = GetNextState();
                } else {
                    next_state = eSTATE.TURN;
                }

                // Moving states first ask ChkEnableMigration. If it is blocked, the pig stays. If
                // the allowed heading held in _enable_migration differs from the current one, the
                // pig turns toward it; only a matching heading starts the move.
                if(next_state == eSTATE.WALK || next_state == eSTATE.RUN || next_state == eSTATE.DASH) {
                    if(!ChkEnableMigration(_direction, _side, 0.0f)) {
                        DoBehavior(eSTATE.STAY);
                    } else {
                        if(_enable_migration.dir != _direction || _enable_migration.side != _side) {
                            Utils.sMigration next = Utils.GetNextToTarget(_direction, _side, _enable_migration);
                            StartTurn(next);
                        } else {
                            DoBehavior(next_state);
                        }
                    }
                } else {
                    DoBehavior(next_state);
                }
            }
        }
    }

    /// <summary>
    /// The base version approves the current direction and side unchanged, so base pigs never turn
    /// here. Overrides must fill _enable_migration because SetNextBehavior reads it.
    /// </summary>
    protected virtual bool ChkEnableMigration(ExObject.eDIR dir, ExObject.eSIDE side, float parent_ray_distance)
    {
        _enable_migration.dir = _direction;
        _enable_migration.side = _side;
        return true;
    }
    protected virtual bool ChkCollision(float dis, float parent_dis, Utils.sMigration m, Color ray_color)
    {
        return false;
    }

    protected virtual void BehaviorEvent()
    {
    }
    protected virtual bool IsPossibleToTurn(ExObject.eDIR dir, ExObject.eSIDE side, Utils.sMigration m)
    {
        return true;
    }
    protected virtual void ContinueGotoScreen()
    {
    }
    protected Utils.sMigration _enable_migration = new Utils.sMigration();

    /// <summary>
    /// Converts an angle to a direction and side. When _backward is set, the result is mirrored, so
    /// movement runs tail-first.
    /// </summary>
    protected Utils.sMigration GetMigration(float angle)
    {
        Utils.sMigration m = Utils.GetMigration(angle);
        if(_backward) m = Utils.GetTurnMigration(m);
        return m;
    }

    /// <summary>
    /// Rerolls the gait only from STAY or TURN. When no is 10, there is a 1-in-3 chance of RUN;
    /// otherwise n in 0–3 gives RUN for 1 and DASH for 2, both only if IsValidRun passes. Any other
    /// case walks.
    /// </summary>
    protected void StartMoving()
    {
        if(_state == eSTATE.STAY || _state == eSTATE.TURN) {
            if(no == 10) {
                if(IsValidRun() && UnityEngine.Random.Range(0, 0 + 3) == 1) { _state = eSTATE.RUN;  } else { _state = eSTATE.WALK; }
            } else {
                int n = Random.Range(0, 0+4);
    
                
                if(IsValidRun() && n == 1) { _state = eSTATE.RUN; } else if(IsValidRun() && n == 2) { _state = eSTATE.DASH; } else { _state = eSTATE.WALK; }
            }
        }
        // A FOOD target overrides the roll and makes the gait WALK.
        if(_force_target.purpose == Utils.ePURPOSE.FOOD) { _state = eSTATE.WALK; }

        // Testing _prev_state as well means a pig that was running or dashing before a turn keeps
        // that gait, even when _state was set to WALK above.
        if(_prev_state == eSTATE.RUN || _state == eSTATE.RUN) {
            StartRun();
        } else if(_prev_state == eSTATE.DASH || _state == eSTATE.DASH) {
            StartDash();
        } else {
            StartWalk();
        }
    }
    /// <summary>
    /// Sets a SCREEN-purpose force target at GetFitScreenTarget. If the pig already faces the
    /// migration toward it, the pig starts moving to it. Otherwise it turns one step toward it, or
    /// moves on anyway when IsPossibleToTurn refuses.
    /// </summary>
    protected void GotoScreen()
    {
        Vector2 v = GetFitScreenTarget();
        float angle = Utils.GetAngle(transform.localPosition, v);
        _force_target.Set(v, Utils.ePURPOSE.SCREEN);
        Utils.sMigration m = _force_target.GetMigration(transform.localPosition);
        if(_direction == m.dir && _side == m.side) {
            _target = _force_target.pos;
            StartMoving();
        } else {
            Utils.sMigration next = Utils.GetNextToTarget(_direction, _side, m);
            if(IsPossibleToTurn(_direction, _side, next)) {
                StartTurn(next);
            } else {
                StartMoving();
            }
        }
    }
    /// <summary>
    /// Carries out a chosen state. WALK, RUN and DASH first check that _angle maps to the current
    /// heading; if not, they recurse into TURN. A TURN that IsPossibleToTurn refuses becomes a
    /// plain stay.
    /// </summary>
    public void DoBehavior(eSTATE next_state)
    {
        if(next_state == eSTATE.STAY) {
            if(IsPossibleToSitting(_face_dir)) {
                StartSitting();
            } else {
                StartStay(_face_dir);
            }
        } else if(next_state == eSTATE.TURN) {
            Utils.sMigration next = Utils.GetNextTo(this, _direction, _side, _prev_direction);
            if(IsPossibleToTurn(_direction, _side, next)) {
                _angle = Utils.GetStandardAngle(next.dir, next.side);
                if(_backward) { _angle = Utils.GetTurnAngle(_angle); }
                StartTurn(next);
            } else {
                StartStay(_face_dir);
            }
        } else if(next_state == eSTATE.WALK) {
            Utils.sMigration m = GetMigration(_angle);
            if(_direction != m.dir || _side != m.side) {
                DoBehavior(eSTATE.TURN);
            } else {
                // The integer Random.Range gives a distance of 5–9 units along _angle from the
                // current position.
                _target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, UnityEngine.Random.Range(5, 10), _angle);
                SetDirection(m.dir, m.side);
                StartWalk();
            }
        } else if(next_state == eSTATE.RUN) {
            Utils.sMigration m = GetMigration(_angle);
            if(_direction != m.dir || _side != m.side) {
                DoBehavior(eSTATE.TURN);
            } else {
                _target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, UnityEngine.Random.Range(5, 10), _angle);
                SetDirection(m.dir, m.side);
                StartRun();
            }
        } else if(next_state == eSTATE.DASH) {
            Utils.sMigration m = GetMigration(_angle);
            if(_direction != m.dir || _side != m.side) {
                DoBehavior(eSTATE.TURN);
            } else {
                _target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, UnityEngine.Random.Range(5, 10), _angle);
                SetDirection(m.dir, m.side);
                StartDash();
            }
        } else if(next_state == eSTATE.SLEEP) {
            StartSleep();
        } else if(next_state == eSTATE.FEED) {
            StartFeed();
        }
    }

    protected virtual bool IsPossibleToSleep()
    {
        return true;
    }

   /// <summary>
   /// The base version always reports a fit, so SetNextBehavior never calls GotoScreen unless a
   /// derived class overrides this.
   /// </summary>
   public virtual bool IsFitScreen()
    {
        return true;
    }

    protected virtual Vector2 GetFitScreenTarget()
    {
        return new Vector2(0.0f, 0.0f);
    }

    // 走りのための向きを作る
    protected eFACE_DIR SetRunNextFaceDir()
    {
        // Keeps the current face unless it is in the down group, or a 1-in-3 roll hits. In that
        // case it picks from _gFACE_DIR_RUN_PATTERN when more than one entry exists, or uses FRONT
        // otherwise.
        eFACE_DIR dir = _face_dir;
        eFACE_DIR center = Utils.GetFaceCenter(dir);
        if(center == eFACE_DIR.DOWN || UnityEngine.Random.Range(0, 0+3) == 0) {
            if(_gFACE_DIR_RUN_PATTERN_MAX > 1) {
                int i = Random.Range(0, _gFACE_DIR_RUN_PATTERN_MAX);
                eFACE_DIR n = _gFACE_DIR_RUN_PATTERN[i];
                dir = n;
                n = Utils.GetFaceDir(n);
                eFACE_DIR prev = Utils.GetFaceDir(_face_dir);
                // A direct swap between UP_L and UP_R is replaced by the centre of the picked
                // face, so the head does not jump across in one step.
                if((prev == eFACE_DIR.UP_L && n == eFACE_DIR.UP_R) || (prev == eFACE_DIR.UP_R && n == eFACE_DIR.UP_L)) {
                    dir = Utils.GetFaceCenter(dir);
                }
            } else {
                dir = eFACE_DIR.FRONT;
            }
        }
        return dir;
    }

    /// <summary>
    /// Hides the body on the lower sprite and shows it, with all its children, on the upper sprite.
    /// It also resets the lower transform's z to 0.
    /// </summary>
    protected void SetPartsVisibleAll()
    {
        SetPartsActive(_sprite, ePARTS.BODY, false, true);
        SetPartsActive(_upper_sprite, ePARTS.BODY, true, true);
        _lower.localPosition = new Vector3(_lower.localPosition.x, _lower.localPosition.y, 0.0f);
    }
    /// <summary>
    /// Same as SetPartsVisibleAll, except that both back feet are shown on the lower sprite and
    /// hidden on the upper one. The order matters: each body call sets the whole subtree, and the
    /// feet calls then override their own branches.
    /// </summary>
    protected void SetPartsHideForeBody()
    {
       SetPartsActive(_sprite, ePARTS.BODY, false, true);
       SetPartsActive(_sprite, ePARTS.BACKFOOT_L, true, true);
       SetPartsActive(_sprite, ePARTS.BACKFOOT_R, true, true);
       SetPartsActive(_upper_sprite, ePARTS.BODY, true, true);
       SetPartsActive(_upper_sprite, ePARTS.BACKFOOT_L, false, true);
       SetPartsActive(_upper_sprite, ePARTS.BACKFOOT_R, false, true);
       _lower.localPosition = new Vector3(_lower.localPosition.x, _lower.localPosition.y, 0.0f);
    }
    /// <summary>
    /// Like SetPartsHideForeBody, but all four feet are moved to the lower sprite. The calls that
    /// follow the body call override the subtree it set.
    /// </summary>
    protected void SetPartsHideDefault()
    {
        SetPartsActive(_sprite, ePARTS.BODY, false, true);
        SetPartsActive(_sprite, ePARTS.FOREFOOT_L, true, true);
        SetPartsActive(_sprite, ePARTS.FOREFOOT_R, true, true);
        SetPartsActive(_sprite, ePARTS.BACKFOOT_L, true, true);
        SetPartsActive(_sprite, ePARTS.BACKFOOT_R, true, true);
        SetPartsActive(_upper_sprite, ePARTS.BODY, true, true);
        SetPartsActive(_upper_sprite, ePARTS.FOREFOOT_L, false, true);
        SetPartsActive(_upper_sprite, ePARTS.FOREFOOT_R, false, true);
        SetPartsActive(_upper_sprite, ePARTS.BACKFOOT_L, false, true);
        SetPartsActive(_upper_sprite, ePARTS.BACKFOOT_R, false, true);
        _lower.localPosition = new Vector3(_lower.localPosition.x, _lower.localPosition.y, 0.0f);
    }

    protected virtual void SetPartsHideSleep()
    {
    }

    /// <summary>
    /// Resolves the part ID by its PARTS_NAME entry on the given sprite and sets its forced-hide
    /// flag: active true means not hidden. With set_children the flag applies to the whole subtree.
    /// </summary>
    protected void SetPartsActive(Script_SpriteStudio_Root sprite, ePARTS parts, bool active, bool set_children)
    {
        int id = sprite.IDGetParts(PARTS_NAME[(int)parts]);
        if(active) {
            sprite.HideSetForce(id, false, set_children);
        } else {
            sprite.HideSetForce(id, true, set_children);
        }
    }

    /// <summary>
    /// Starts a run. A face in the down group is first moved up by 3; since the pattern builders
    /// test faces 0–2, 3–5 and 6–8 against successive levels, this maps 7 to 4, for example. An
    /// invalid run face falls back to its centre or FRONT as a zero-count STAY step, just as in
    /// StartWalk.
    /// </summary>
    protected void StartRun()
    {
        _adjust_run_face_dir = eFACE_DIR.MAX;
        if(Utils.GetFaceCenter(_face_dir) == eFACE_DIR.DOWN) {
            _face_dir = _face_dir - 3;
        }
        if(!IsValidRunFace(_face_dir)) {
            eFACE_DIR check = Utils.GetFaceCenter(_face_dir);
            if(!IsValidRunFace(check)) {
                check = eFACE_DIR.FRONT;
            }
            SetStayChgAnimation(_direction, _face_dir, check);
            _adjust_run_face_dir = check;
            _face_dir = check;
            _to_face_dir = eFACE_DIR.MAX;
            _play_count = 0;
            _state = eSTATE.STAY;
            return;
        } else {
            // With a boobs target, the run keeps the centre face of its group instead of a side
            // face.
            if(_force_target.boobs != Boobs.ePOS.IGNORE) {
                eFACE_DIR center = Utils.GetFaceCenter(_face_dir);
                _face_dir = center;
            }
            if(_state != eSTATE.TURN) { _prev_state = _state; }
            eFACE_DIR next = eFACE_DIR.MAX;
            // A new random face is picked only when a run continues from a previous run without a
            // boobs target. In that case the change animation plays instead of the plain run
            // animation.
            if(_force_target.boobs == Boobs.ePOS.IGNORE && _prev_state == eSTATE.RUN) { next = SetRunNextFaceDir(); }
            _state = eSTATE.RUN;
            _adjust_turn_migration.dir = ExObject.eDIR.IGNORE;  // 調整に使ったターン先を破棄
            _stay_state = eSTAY.NORMAL;
            _walk_speed = SetRunSpeed();
            if(next != eFACE_DIR.MAX && _face_dir != next) {    // 正面から８方向へ入る
                SetRunChgAnimation(_direction, _face_dir, next);
                _face_dir = next;
            } else {
                SetRunAnimation(_direction, _face_dir);
            }
        }
        Utils.TurnTo(_side, transform);
        SetRunCollider();
        PlayActionSound(_clip_run, 1.0f);
        SetPartsHideDefault();
    }

    /// <summary>
    /// Starts a dash at a fixed speed of 25 that ignores SetRunSpeed. prev is the current face
    /// moved into the 3–5 group (down faces −3, up faces +3), or FRONT if that face is not a valid
    /// run face. A change animation plays from prev whenever the new face differs from it.
    /// </summary>
    protected void StartDash()
    {
        eFACE_DIR prev = _face_dir;
        eFACE_DIR center = Utils.GetFaceCenter(prev);
        if(center == eFACE_DIR.DOWN || center == eFACE_DIR.UP) {
            if(center == eFACE_DIR.DOWN) {
                prev = _face_dir - 3;
            } else if (center == eFACE_DIR.UP) {
                prev = _face_dir + 3;
            }
        }
        if(!IsValidRunFace(prev)) {
            prev = eFACE_DIR.FRONT;
        }

        //移動先の解釈（parts座標）
        if(_force_target.boobs != Boobs.ePOS.IGNORE && (20 + 10) > Vector2.Distance(PartsPos(ePARTS.NOSE), _force_target.pos)) {  //目標に接近した場合は正面を向く
            _face_dir = eFACE_DIR.FRONT;
        }
        else {
            _face_dir = SetRunNextFaceDir();    //そうでなければランダムで８方向dirを取得
        }

        if(!IsValidRunFace(_face_dir)) { _face_dir = eFACE_DIR.FRONT; }     // 使えない向きなら正面

        if(_state != eSTATE.TURN) { _prev_state = _state; }

        _state = eSTATE.DASH;
        _adjust_turn_migration.dir = ExObject.eDIR.IGNORE;  // 調整に使ったターン先を破棄
        _stay_state = eSTAY.NORMAL;
        _walk_speed = 25.0f;
        if(prev == _face_dir) {
            SetDashAnimation(_direction, _face_dir);
        } else {
            SetDashChgAnimation(_direction, prev, _face_dir);
        }
        Utils.TurnTo(_side, transform);
        SetRunCollider();
        PlayActionSound(_clip_run, 1.0f);
        SetPartsHideDefault();
    }

    protected virtual void SetUpperShadowDefault()
    {
    }
    protected virtual void SetUpperShadowSleep()
    {
    }

    protected virtual void StartSleep()
    {
        //declared virtual
    }

    protected virtual void StartFeed()
    {
        //declared virtual
    }

    /// <summary>
    /// Default speed. StartStay, StartWalk and StartSitting reset it from SetWalkSpeed, StartRun
    /// from SetRunSpeed, and StartDash to 25.
    /// </summary>
    protected float _walk_speed = 30.0f;
    protected float _turn_speed = 1.0f;
    protected float _run_speed = 1.0f;
    protected float _tracking_walk_speed = 1.0f;

    public eFACE_DIR _face_dir = eFACE_DIR.FRONT;
    /// <summary>
    /// MAX means no face change is queued; each Start* method clears it.
    /// </summary>
    public eFACE_DIR _to_face_dir = eFACE_DIR.MAX;
    public eFACE_DIR _expect_face_dir = eFACE_DIR.MAX;
    /// <summary>
    /// Holds the heading that TurnAdjustFaceDir postponed. A dir of IGNORE means nothing is held.
    /// </summary>
    protected Utils.sMigration _adjust_turn_migration = new Utils.sMigration(ExObject.eDIR.IGNORE, ExObject.eSIDE.LEFT);   // 向きアジャスト時の元々の向きを退避
    /// <summary>
    /// These three keep the face that StartWalk, StartRun or StartSitting switched to when they
    /// diverted into a STAY face-change step; MAX means no such step is pending.
    /// </summary>
    protected eFACE_DIR _adjust_walk_face_dir = eFACE_DIR.MAX;
    protected eFACE_DIR _adjust_run_face_dir = eFACE_DIR.MAX;
    protected eFACE_DIR _adjust_sitting_face_dir = eFACE_DIR.MAX;

    /// <summary>
    /// Previous values must be saved before the new ones are written, or _prev_direction and
    /// _prev_side would just copy the new heading.
    /// </summary>
    protected void SetDirection(ExObject.eDIR new_dir, ExObject.eSIDE new_side)
    {
        _prev_direction = _direction;
        _prev_side = _side;
        _direction = new_dir;
        _side = new_side;
    }
    /// <summary>
    /// Local position of a part, taken from _upper_parts, so the upper array must be filled.
    /// </summary>
    public Vector3 PartsPos(ePARTS parts)
    {
        return Utils.InverseToLocalPosition(_upper_parts[(int)parts].transform.position);
    }
    public Vector3 PartsWorldPos(ePARTS parts)
    {
        return _upper_parts[(int)parts].transform.position;
    }
    /// <summary>
    /// Returns the smaller of expect_dis and the distance to the force target; a target at
    /// Vector2.zero counts as none. FOOD and BOOBS targets are measured from the nose part, and
    /// others from the root. For example, expect 10 with the target 4 away gives 4.
    /// </summary>
    protected float TargetDistance(float expect_dis)
    {
        float max = expect_dis;
        if(_force_target.pos != Vector2.zero) {
            if(_force_target.purpose == Utils.ePURPOSE.FOOD || _force_target.purpose == Utils.ePURPOSE.BOOBS) {
                expect_dis = Vector2.Distance(PartsPos(ePARTS.NOSE), _force_target.pos);
            } else {
                expect_dis = Vector2.Distance(transform.localPosition, _force_target.pos);
            }
            if(expect_dis < max) { max = expect_dis; }
        }
        return max;
    }
    /// <summary>
    /// Same rule as TargetDistance, but in world space: the target is converted with
    /// Utils.InverseToWorldPosition before measuring.
    /// </summary>
    protected float TargetWorldDistance(float expect_dis)
    {
        float max = expect_dis;
        if(_force_target.pos != Vector2.zero) {
            if(_force_target.purpose == Utils.ePURPOSE.FOOD || _force_target.purpose == Utils.ePURPOSE.BOOBS) {
                expect_dis = Vector2.Distance(PartsWorldPos(ePARTS.NOSE), Utils.InverseToWorldPosition(_force_target.pos));
            } else {
                expect_dis = Vector2.Distance(transform.position, Utils.InverseToWorldPosition(_force_target.pos));
            }
            if(expect_dis < max) { max = expect_dis; }
        }
        return max;
    }
    protected void SetPrevState()
    {
        if(_state != eSTATE.TURN) { _prev_state = _state; }
    }

    /// <summary>
    /// Disappear only raises _disappear_run; DisappearLoop then brightens the sprites a little on
    /// every call until it clears the flag.
    /// </summary>
    protected bool _disappear_run = false;
    private int _disappear_color = 0;
    public void Disappear()
    {
        _disappear_run = true;
    }
    /// <summary>
    /// Each call adds 1 to the counter and sets c = counter / 3, plus counter / 2 once c is above
    /// 5. For example, counter 15 gives 5, and 18 gives 6 + 9 = 15. c is capped at 255 and added to
    /// the body and shadow colours. At counter 306 (102 + 153) it reaches 255 and the run stops.
    /// </summary>
    protected virtual Color DisappearLoop()
    {
        Color col = Color.white;
        if(_disappear_run) {
            _disappear_color += 1;
            int c = _disappear_color / 3;
            if(c > 5) {
                c += _disappear_color/2;
            }
            if(c >= 255) { c = 255; }
            col = Utils.Color((float)c, (float)c, (float)c, 1.0f);
            // Only the upper body blend is null-checked; the other three blends must be set before
            // a disappear runs.
            if(_cb_upper_body != null) _cb_upper_body.SetOverall(Library_SpriteStudio.KindColorOperation.ADD, ref col);
            _cb_body.SetOverall(Library_SpriteStudio.KindColorOperation.ADD, ref col);
            _cb_upper_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.ADD, ref col);
            _cb_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.ADD, ref col);

            if(c >= 255) { _disappear_run = false; }
        }
        return col;
    }

    /// <summary>
    /// Filled by CreateStayFacePattern; only the first _gFACE_DIR_PATTERN_MAX entries are valid.
    /// </summary>
    protected eFACE_DIR[] _gFACE_DIR_PATTERN = new eFACE_DIR [9];
    protected int _gFACE_DIR_PATTERN_MAX;
    /// <summary>
    /// Keeps, in order, every face 0–8 that passes d.IsMaster for the level tbl[i / 3]: faces 0–2
    /// use STUP_UP, 3–5 STUP_FR and 6–8 STUP_DW. For example, face 4 is tested against STUP_FR.
    /// </summary>
    public void CreateStayFacePattern()
    {
        int wk = 0;
	    int[] tbl = {STUP_UP, STUP_FR, STUP_DW};
        for(int i=0; i<9; i++) {
            if(d.IsMaster(DATA_ID, tbl[(int)(i/3)], d.FaceToID((eFACE_DIR)i))) {
                   _gFACE_DIR_PATTERN[wk++] = (eFACE_DIR)i;
            }
        }
        _gFACE_DIR_PATTERN_MAX = wk;
    }

    /// <summary>
    /// Row i lists, in table order, the allowed neighbours of face i; _gWALK_CHG_NEXT_FACE_COUNT[i]
    /// gives how many are valid.
    /// </summary>
    protected int[,] _gWALK_CHG_NEXT_FACE_IND = new int[9, 9];
    protected int[] _gWALK_CHG_NEXT_FACE_COUNT = new int[9];
    /// <summary>
    /// For each face that passes its walk level, keeps only the table candidates that also pass
    /// theirs; batan is the candidate face. A face that fails the check keeps its previous count,
    /// which starts at 0. For example, row 3 lists 0, 4 and 6, so up to three neighbours survive.
    /// </summary>
    public void CreateWalkFacePattern()
    {
        int wk = 0;
	    int[] tbl = {WALK_UP, WALK_FR, WALK_DW};
        for(int i=0; i<9; i++) {
            if(d.IsMaster(DATA_ID, tbl[(int)(i/3)], d.FaceToID((eFACE_DIR)i))) {
                wk = 0;
                for(int j = 1; j < _gWALK_CHG_NEXT_FACE[i, 0]+1; j++) {
                    int batan = _gWALK_CHG_NEXT_FACE[i, j];
                    if(d.IsMaster(DATA_ID, tbl[(int)(batan/3)], d.FaceToID((eFACE_DIR)batan))) {
                        _gWALK_CHG_NEXT_FACE_IND[i, wk++] = batan;
                    }
                }
                _gWALK_CHG_NEXT_FACE_COUNT[i] = wk;
            }
        }
    }

    protected eFACE_DIR[] _gFACE_DIR_RUN_PATTERN = new eFACE_DIR [9];
    protected int _gFACE_DIR_RUN_PATTERN_MAX;
    /// <summary>
    /// Only faces 0–5 are tested: 0–2 against RUN_UP and 3–5 against RUN_FR. The -1 slot for 6–8 is
    /// never reached by this loop and is skipped by the check in any case.
    /// </summary>
    public void CreateRunFacePattern()
    {
        int wk = 0;
	    int[] tbl = {RUN_UP, RUN_FR, -1};
        for(int i=0; i<6;i++) {
            if(tbl[(int)(i/3)] != -1 && d.IsMaster(DATA_ID, tbl[(int)(i/3)], d.FaceToID((eFACE_DIR)i))) {
                _gFACE_DIR_RUN_PATTERN[wk++] = (eFACE_DIR)i;
            }
        }
        _gFACE_DIR_RUN_PATTERN_MAX = wk;
    }

    protected eFACE_DIR[] _gFACE_DIR_START_SITTING_PATTERN = new eFACE_DIR [3];
    protected int _gFACE_DIR_START_SITTING_PATTERN_MAX;
    protected bool _is_first_sitting;
    /// <summary>
    /// Holds up to three faces, in the order FRONT, UP_L, UP_R, each included only when it passes
    /// its sitting level. It also raises _is_first_sitting.
    /// </summary>
    public void CreateSittingFacePattern()
    {   //startsiting_faces
        //4upをチェックし、使用される可能性のあるstartsitting_faceを定義する
        _gFACE_DIR_START_SITTING_PATTERN_MAX = 0;
        if(d.IsMaster(DATA_ID, SITTING_FR, d.FaceToID((eFACE_DIR)eFACE_DIR.FRONT))) {
            _gFACE_DIR_START_SITTING_PATTERN[_gFACE_DIR_START_SITTING_PATTERN_MAX++] = eFACE_DIR.FRONT;
        }
        if(d.IsMaster(DATA_ID, SITTING_UP, d.FaceToID((eFACE_DIR)eFACE_DIR.UP_L))) {
            _gFACE_DIR_START_SITTING_PATTERN[_gFACE_DIR_START_SITTING_PATTERN_MAX++] = eFACE_DIR.UP_L;
        }
        if(d.IsMaster(DATA_ID, SITTING_UP, d.FaceToID((eFACE_DIR)eFACE_DIR.UP_R))) {
            _gFACE_DIR_START_SITTING_PATTERN[_gFACE_DIR_START_SITTING_PATTERN_MAX++] = eFACE_DIR.UP_R;
        }

        _is_first_sitting = true;
    }

    /// <summary>
    /// In this class, running is allowed only when the RUN_FR level passes d.IsMaster with ID 0.
    /// </summary>
    protected virtual bool IsValidRun()
    {
        if(d.IsMaster(DATA_ID, RUN_FR, 0)) { return true; }
        return false;
    }
    /// <summary>
    /// The level to test depends on the face, through WkFaceToLv; IsValidRunFace does the same with
    /// RnFaceToLv.
    /// </summary>
    protected bool IsValidWalkFace(eFACE_DIR face_dir)
    {
        int lv = d.WkFaceToLv(DATA_ID, face_dir);
        return d.IsMaster(DATA_ID, lv, d.FaceToID(face_dir));
    }
    protected bool IsValidRunFace(eFACE_DIR face_dir)
    {
        int lv = d.RnFaceToLv(DATA_ID, face_dir);
        return d.IsMaster(DATA_ID, lv, d.FaceToID(face_dir));
    }

    protected bool _hiber_to_stand;
    /// <summary>
    /// Sets the sleep pose to NORMAL_1 only for the SetWakeupAnimation call, then clears it to
    /// IGNORE and raises _hiber_to_stand.
    /// </summary>
    public void HiberToStandup()
    {
        _sleep_pose = eSLEEP_POSE.NORMAL_1;
        SetWakeupAnimation();
        _sleep_pose = eSLEEP_POSE.IGNORE;
        _hiber_to_stand = true;
    }

    /// <summary>
    /// True when tag equals val with everything but its top hex digit masked off. For example, a
    /// val of 0x2001 masks to 0x2000.
    /// </summary>
    public static bool Tag(ExObject.eSTAY tag, ExObject.eSTAY val)
    {
        if((int)tag == (0xF000 & (int)val)) { return true; }
        return false;
    }

    ///////////////////////////
    /// stay

    protected virtual void SetStayAnimation(ExObject.eDIR dir, eFACE_DIR face_dir)
    {
        //declared virtual
    }
    protected virtual void SetStayChgAnimation(ExObject.eDIR dir, eFACE_DIR from, eFACE_DIR to)
    {
        //declared virtual
    }

    /////////////////////////////////////
    /// walk

    protected virtual void SetWalkAnimation(ExObject.eDIR dir, eFACE_DIR face_dir, int initial_frame, int end_minus_frame)
    {
        //declared virtual
    }

    protected virtual void SetWalkChgAnimation(ExObject.eDIR dir, eFACE_DIR from, eFACE_DIR to)
    {
        //declared virtual
    }
   protected virtual int GetWalkChgFrame(ExObject.eDIR dir, eFACE_DIR from, eFACE_DIR to)
    {
        //declared virtual
        return 0;
    }

    /////////////////////////////////
    /// run

    protected virtual void SetRunAnimation(ExObject.eDIR dir, eFACE_DIR face_dir)
    {
        //declared virtual
    }
    protected virtual void SetRunChgAnimation(ExObject.eDIR dir, eFACE_DIR from, eFACE_DIR to)
    {
        //declared virtual
    }
    ///////////////////////////////////////////////////////////
    /// turn

    protected virtual void SetTurnAnimation()
    {
        //declared virtual
    }

    ///////////////////////////////
    /// run_turn

    protected virtual void SetRunTurnAnimation()
    {
        //declared virtual
    }

    /////////////////////////////////
    /// dash

    protected virtual void SetDashAnimation(ExObject.eDIR dir, eFACE_DIR face_dir)
    {
        //declared virtual
    }

    protected virtual void SetDashChgAnimation(ExObject.eDIR dir, eFACE_DIR f, eFACE_DIR to_f)
    {
        //declared virtual
    }

    ///////////////////////////////////////
    /// dash_turn

    protected virtual void SetDashTurnAnimation()
    {
        //declared virtual
    }

    ////////////////////////////
    /// sleep

    protected virtual void SetSleepToAnimation(eSLEEP_POSE from)
    {
        //declared virtual
    }
    protected virtual void SetSleepAnimation()
    {
        //declared virtual
    }

    ///////////////////////////////////
    /// wakeup

    protected virtual void SetWakeupAnimation()
    {
        //declared virtual
    }

    /// collider
    protected virtual void SetTurnCollider()
    {
        //declared virtual
    }
    protected virtual void SetWalkCollider()
    {
        //declared virtual
    }
    protected virtual void SetRunCollider()
    {
        //declared virtual
    }
    protected virtual void SetStayCollider()
    {
        //declared virtual
    }
    protected virtual void SetSittingCollider()
    {
        // By default, sitting uses the stay collider.
        SetStayCollider();
    }
    protected virtual void SetSleepCollider()
    {
        //declared virtual
    }
    protected virtual void SetSleepToCollider()
    {
        //declared virtual
    }

    // 侍るアニメ
    protected virtual void SetSittingStartAnimation()
    {
        //declared virtual
    }
    protected virtual void SetSittingAnimation()
    {
        //declared virtual
    }
    protected virtual void SetSittingChgAnimation(eFACE_DIR from, eFACE_DIR to)
    {
        //declared virtual
    }
    protected virtual void SetSittingEndAnimation()
    {
        //declared virtual
    }

    // 掻く
    protected virtual void SetScratchAnimation(ExObject.eSIDE legs)
    {
        //declared virtual
    }

    /// <summary>
    /// Moves the whole pig by the step that Vector2.MoveTowards gives a part heading for t, so the
    /// part advances at most `speed` units and the root shifts by the same amount.
    /// </summary>
    protected void DoMoveTowardsForParts(Vector2 parts_pos, Vector2 t, float speed)
    {
        Vector2 trans = Vector2.MoveTowards(parts_pos, t, speed);
        transform.localPosition += new Vector3(trans.x - parts_pos.x, trans.y - parts_pos.y, 0.0f);
    }

    protected void MoveTowardsForParts(ePARTS parts, float speed)
    {
        Vector2 parts_pos = PartsPos(parts);
        // Offsets the target by the part's distance from the root, so the root, not the part, ends
        // on _target. For example, with the root at (0,0), the nose at (2,0) and the target at
        // (10,0), the nose aims for (12,0).
        Vector2 t = _target + new Vector2(parts_pos.x - transform.localPosition.x, parts_pos.y - transform.localPosition.y);
        DoMoveTowardsForParts(parts_pos, t, speed);
    }

    /// <summary>
    /// Plays only when d.volume is 1. With the opening at START it always plays; with the opening
    /// OFF it plays only if d.IsMaster passes for the given id, level and node. It restarts the
    /// oink clip from the beginning.
    /// </summary>
    public void PlayOink(int id, int lv, int node)
    {
       if(d.volume == 1) {
            if(d.opening == Data.eOPENING.START || (d.opening == Data.eOPENING.OFF && d.IsMaster(id, lv, node))) {
                _audio_oink.Stop();
                _audio_oink.clip = _clip_oink;
                _audio_oink.Play();
            }
        }
    }

    /// <summary>
    /// Tabs MODE_2, MODE_4 and MODE_5 multiply both shadows by table colours. Any other tab resets
    /// the lower shadow with NON and white, and mixes the upper shadow with a fixed colour at 0.7
    /// alpha.
    /// </summary>
    public void SetShadowColor(PigManager.eTAB tab)
    {
        Color col;
        if(tab == PigManager.eTAB.MODE_2) {
            col = Table.COLOR_TABLE_LABEL;
            _cb_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref col);
            col = Table.COLOR_STATUS_SHADOW;
            _cb_upper_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref col);
        }
        else if(tab == PigManager.eTAB.MODE_4) {
            col = Table.COLOR_COLLECTION_PEDESTAL_SIDE;
            _cb_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref col);
            col = Table.COLOR_COLLECTION_SHADOW;
            _cb_upper_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref col);
        }
        else if(tab == PigManager.eTAB.MODE_5) {
            col = Table.COLOR_SETTING_ON;
            _cb_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref col);
            col = Table.COLOR_SETTING_SHADOW;
            _cb_upper_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref col);
        }
        else {
            col = Color.white;
            _cb_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.NON, ref col);
            col = Utils.Color(121.0f, 73.0f, 45.0f, 0.7f);
            _cb_upper_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.MIX, ref col);
        }
    }

    /// <summary>
    /// Returns the part from _upper_parts, not from _parts.
    /// </summary>
    public GameObject GetPartsObject(ePARTS parts)
    {
        return _upper_parts[(int)parts];
    }

    public void StopOink()
    {
        _audio_oink.Stop();
    }
    public void FadeoutOink()
    {
        // The fade coroutine runs on this pig's MonoBehaviour, so Unity stops it if this object is
        // disabled or destroyed.
        StartCoroutine(_bgm.Fadeout(_audio_oink));
    }

    /// <summary>
    /// Empty here; StartWalk, StartRun and StartDash call the play hook with their clips, and
    /// StartStay and StartSitting call the stop hook.
    /// </summary>
    protected virtual void PlayActionSound(AudioClip clip, float pitch) {}
    public virtual void StopActionSound() {}

    /// <summary>
    /// Empty trigger hooks that derived classes override.
    /// </summary>
    public virtual void OnPigTriggerEnter2D(Collider2D other) {}
    public virtual void OnPigTriggerStay2D(Collider2D other) {}
    public virtual void OnPigTriggerExit2D(Collider2D other) {}
}
