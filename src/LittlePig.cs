/*
 * Runs one piglet character: Init looks up scene objects, derives the piglet's number from its
 * GameObject name and builds collision layer masks, while InitSpriteStudio is deferred to the
 * first FixedUpdate in which the sprite roots can be set up and also decides whether the piglet
 * starts active. Each later FixedUpdate runs the handler for the current state, then the avoid and
 * chase passes, random sub-state changes, teat release and stomach upkeep. It then overwrites the
 * local position with GetFixPosition and the Z depth with GetFixZPosition, in that order.
 * Admission and Exit hand the piglet to a Hole, and FixAdmission and FixExit complete those moves;
 * FixAdmission is also called directly when quickly is set.
 */
using UnityEngine;
using System.Collections;

public partial class LittlePig : Pig
{
    //east_wood
    public bool _flat_collision;
    public GenericTarget _generic_target = null;
    public int _collision_gt_count = 0;
    public int _collision_friend_count = 0;
    ArrayList _collision_gt_list = new ArrayList();
    ArrayList _collision_friends_list = new ArrayList();
    ArrayList _collision_hole_list = new ArrayList();
    ArrayList _collision_status_list = new ArrayList();
    ArrayList _collision_setting_list = new ArrayList();
    ArrayList _collision_box_list = new ArrayList();
    ArrayList _collision_meal_list = new ArrayList();
    ArrayList _collision_collection_list = new ArrayList();
    ZOrderManager _zoder;
    protected ParentPig _parent_pig;
    /// <summary>
    /// _chase_pig holds one of these two codes; its default of 11 equals _gCHASE_NON, and Init sets
    /// it to that value again.
    /// </summary>
    public const int _gCHASE_PARENT = 10;
    public const int _gCHASE_NON = 11;
    int _oink_counter;
    public int _chase_pig = 11;
    public bool _avoid_parent; // true:avoid
    /// <summary>
    /// Sentinel meaning no sleep countdown is running; Init puts _sleep_countdown back to it.
    /// </summary>
    public const int _gSLEEP_IGNORE = 9999;
    public int _sleep_countdown = _gSLEEP_IGNORE;

    //merge
    public Boobs.ePOS _feed_pos;
    public Boobs.eFEED_TYPE _feed_type;
    public int _boobs_time;
    public Effect _effect = null;
    public eFEED_STATE _feed_state = eFEED_STATE.NONE;
    public eFEED_GO_BOOBS_STATE _feed_go_boobs_state = eFEED_GO_BOOBS_STATE.NONE;
    //rolling
    public eROLLING_STATE _rolling_state = eROLLING_STATE.NONE;
    private ExObject.eSIDE _rolling_to;
    private bool _rolling_creep_side;
    /// <summary>
    /// Three direction slots used by the rolling behaviour.
    /// </summary>
    private ExObject.eDIR[] _rolling_dir = new ExObject.eDIR[3];
    public const int _gROLLING_LONGER_NORMAL = 1;
    public const int _gROLLING_LONGER_TURN = 2;
    int _rolling_longer_type = _gROLLING_LONGER_NORMAL;
    float _rolling_long_turn_speed;
    //climb
    public bool _climb = false;
    private Vector2 _climb_target;
    private bool _climb_get_off;
    public Table _climb_button;
    //box
    public PresentBox _enter_box;
    public eENTER_STATE _enter_state = eENTER_STATE.NONE;
    //enable_migration
    public Food _collision_food = null;
    public ExObject.eSIDE _chk_collision_side = ExObject.eSIDE.IGNORE;

    //debug
    public ExObject.eSIDE _debug_enable_migration_side;
    public ExObject.eDIR _debug_enable_migration_dir = ExObject.eDIR.IGNORE;
    public int _debug_force_target_no = -1;
    public int _debug_chk_log_no = -1;
    public int _debug_log_no = -1;
    public int _debug_button_log_no = -1;

    /// <summary>
    /// World Z of the shadow, captured once after its local Z is set to 2000; FixedUpdate writes it
    /// back every frame so the shadow keeps that depth while the body's Z changes.
    /// </summary>
    float _shadow_world_z_pos;
    /// <summary>
    /// Counts qualifying frames in OperStomach. The check runs before the increment, so the first
    /// decrease comes on the 32nd qualifying frame and later ones every 31 frames.
    /// </summary>
    int _stomach_count = 0;
    bool _specific_feeding = false;

    public bool _turn_animation;
    bool _on_walk_scratch = false;

    int _OnStay_creep_count;
    int _cleeping_count;
    Vector2 _cleeping_start_pos;
    /// <summary>
    /// Bit mask of the other nine piglets' layers, built in Init.
    /// </summary>
    int _layerMask;
    /// <summary>
    /// Bit mask of the chick, duck, both leader, friend and food layers, built in Init.
    /// </summary>
    int _other_layerMask;
    public LittlePig _collision_little_pig;
    int _go_boobs_count;
    bool _adjust_feed_pose;
    int _rolling_speed;
    int _pushed_count;
    int _pushed_frame;
    double _prev_pushed_time;
    int _admission_no;

    protected override void Init()
    {
        _state = eSTATE.NONE;

        //east_wood
        _chase_pig = _gCHASE_NON;
        _sleep_countdown = _gSLEEP_IGNORE;
        // The ZOrderManager found here supplies the _z_pos table indexed by piglet number, which
        // is read in FixAdmission and GetFixZPosition.
        _zoder = GameObject.Find("Character").GetComponent<ZOrderManager>();
        _AREA_LIMIT_L_TOP = GameObject.Find("Character/Camera/View/" + "AREA_LIMIT_L_TOP").GetComponent<AreaLimit>();
        _AREA_LIMIT_R_BOTTOM = GameObject.Find("Character/Camera/View/" + "AREA_LIMIT_R_BOTTOM").GetComponent<AreaLimit>();
        // ParentPig is optional at this point; FixedUpdate and OperStomach check _parent_pig for
        // null before relying on it.
        GameObject obj = GameObject.Find("Character/Camera/View/" + "ParentPig");
        if (obj != null) _parent_pig = obj.GetComponent<ParentPig>();

        _clip_oink = (AudioClip)Resources.Load("se/" + "oink_" + (1 + 0));

        _feelings = GetComponent<Feelings>();

        _collider = transform.Find("collider").gameObject;
        // Number from the name: "LittlePig_10" gives 9, otherwise the character at index 10 (just
        // after "LittlePig_") minus one, so "LittlePig_3" gives 2. A name shorter than 11
        // characters throws IndexOutOfRangeException, and a non-digit there makes int.Parse throw.
        if (gameObject.name == "LittlePig_10") no = 9;
        else no = int.Parse(gameObject.name[10].ToString()) - 1;
        SetDataID(1, 2, 7, 1, 5, 8, 3, 6, -1, 9, 10, 11, 12, -1);
        _default_scale = transform.localScale;
        HOLE_SIZE = 0.4f;
        _avoid_parent = false;
        // Each piglet gets its own physics layer, LITTLE_PIG_1 to LITTLE_PIG_10, so the masks
        // below can select siblings by number.
        _collider.gameObject.layer = LayerMask.NameToLayer("LITTLE_PIG_" + (no + 1));
        _layerMask = 0;
        // Sets bits for every LITTLE_PIG layer except this piglet's own. For no = 2 the mask
        // covers LITTLE_PIG_1, 2 and 4 to 10.
        for (int i = 0; i < 10; i++)
        {
            if (i != no) _layerMask |= 1 << LayerMask.NameToLayer("LITTLE_PIG_" + (i + 1)); // for friends array 
        }
        _other_layerMask = 0;
        _other_layerMask |= 1 << LayerMask.NameToLayer("CHICK");
        _other_layerMask |= 1 << LayerMask.NameToLayer("DUCK");
        _other_layerMask |= 1 << LayerMask.NameToLayer("CHICK_LEADER");
        _other_layerMask |= 1 << LayerMask.NameToLayer("DUCK_LEADER");
        _other_layerMask |= 1 << LayerMask.NameToLayer("FRIEND");
        _other_layerMask |= 1 << LayerMask.NameToLayer("FOOD"); // ex:meal
        // Starts with no allowed migration direction.
        _enable_migration.dir = ExObject.eDIR.IGNORE;
    }
    protected override void InitSpriteStudio()
    {
        // Lower body, upper body and shadow roots. Once _sprite is non-null, FixedUpdate stops
        // calling this method and runs the behaviour instead.
        _sprite = Utils.GetChildSpriteStudioRoot(gameObject, "lower/child");
        _upper_sprite = Utils.GetChildSpriteStudioRoot(gameObject, "upper/child");
        _shadow = Utils.GetChildSpriteStudioRoot(gameObject, "shadow_child");
        _parts = GetSpriteStudioParts(gameObject.name + "/" + "lower/child");
        _upper_parts = GetSpriteStudioParts(gameObject.name + "/" + "upper/child");

        // Hides two lower-body parts by index before the default hide set is applied.
        _parts[2].gameObject.SetActive(false);
        _parts[18].gameObject.SetActive(false);

        SetPartsHideDefault();
        _upper_shadow = Utils.GetChildSpriteStudioRoot(gameObject, "upper/shadow_child");
        // Force-hides five named parts of the upper shadow.
        _upper_shadow.HideSetForce(_upper_shadow.IDGetParts("Shadow"), true, false);
        _upper_shadow.HideSetForce(_upper_shadow.IDGetParts("shadow_1"), true, false);
        _upper_shadow.HideSetForce(_upper_shadow.IDGetParts("shadow_2"), true, false);
        _upper_shadow.HideSetForce(_upper_shadow.IDGetParts("shadow_3"), true, false);
        _upper_shadow.HideSetForce(_upper_shadow.IDGetParts("shadow_4"), true, false);
        _cb_upper_shadow = _upper_shadow.DataGetColorBlendOverwrite();
        // The same RGB 121, 73, 45 colour at alpha 0.7 is passed to both shadows, with MIX for the
        // upper shadow and NON for the ground shadow. The bodies get white with NON.
        Color color = Utils.Color(121, 73, 45, 0.7f);
        _cb_upper_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.MIX, ref color);
        _cb_shadow = _shadow.DataGetColorBlendOverwrite();
        _cb_shadow.SetOverall(Library_SpriteStudio.KindColorOperation.NON, ref color);
        _cb_upper_body = _upper_sprite.DataGetColorBlendOverwrite();
        _cb_body = _sprite.DataGetColorBlendOverwrite();
        Color white = Color.white;
        _cb_upper_body.SetOverall(Library_SpriteStudio.KindColorOperation.NON, ref white);
        _cb_body.SetOverall(Library_SpriteStudio.KindColorOperation.NON, ref white);

        //east_wood
        _shadow.transform.localPosition = new Vector3(_shadow.transform.localPosition.x, _shadow.transform.localPosition.y, 2000f);
        _shadow_world_z_pos = _shadow.transform.position.z;
        CreateStayFacePattern();
        CreateWalkFacePattern();
        CreateRunFacePattern();
        CreateSittingFacePattern();
        _is_first_sitting = false;
        _sprite.AnimationStop();
        // Decides whether the piglet starts active. It is turned off when d.born[0] is 0 or the
        // WALK_FR flag is not set. Otherwise it stays on only if its number is below born_no, so
        // with born_no 3 piglets 0, 1 and 2 start and the rest are hidden.
        int born_no = d.born[0];
        if (born_no == 0)
        {
            gameObject.SetActive(false);
        }
        else if (!d.IsMaster(DATA_ID, WALK_FR, 0))
        {
            gameObject.SetActive(false);
        }
        else
        {
            if (born_no > no)
            {
                // Directions are always randomised; the starting state is randomised only when the
                // RUN_FR flag is set.
                InitState(true, d.IsMaster(DATA_ID, RUN_FR, 0));
                running = true;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        // Turns off all three debug log and target selectors.
        _debug_log_no = -1;
        _debug_chk_log_no = -1;
        _debug_force_target_no = -1;
    }
    void InitState(bool dir_random, bool state_random)
    {
        if (dir_random)
        {
            // Random.Range with ints excludes the maximum, so this picks direction values 0 to 6.
            _direction = (ExObject.eDIR)Random.Range(0, 7);
            // Downward and upward facings always use the LEFT side; any other direction draws side
            // value 0 or 1.
            if (_direction == ExObject.eDIR.DOWNWARD || _direction == ExObject.eDIR.UPWARD)
            {
                _side = ExObject.eSIDE.LEFT;
            }
            else
            {
                _side = (ExObject.eSIDE)Random.Range(0, 2);
            }
        }
        else
        {
            _direction = ExObject.eDIR.DOWNWARD;
            _side = ExObject.eSIDE.LEFT;
        }
        _face_dir = SetStayNextFaceDir(PigAnimation.eFACE_DIR.FRONT);
        // Falls back to FRONT when SetStayNextFaceDir returns MAX.
        if (_face_dir == PigAnimation.eFACE_DIR.MAX) _face_dir = PigAnimation.eFACE_DIR.FRONT;
        _prev_direction = _direction;
        _prev_side = _side;
        _angle = Utils.GetStandardAngle(_direction, _side);
        // STAY is forced when state_random is false. Otherwise it is chosen when Random.Range(0,
        // 6) gives 2, a 1-in-6 chance, and the rest of the time a state value from 1 to 4 is
        // drawn.
        if (!state_random || Random.Range(0, 6) == 2)
        {
            _state = ExObject.eSTATE.STAY;
        }
        else
        {
            _state = (ExObject.eSTATE)Random.Range(1, 5);
        }
        _prev_state = _state;
        _sub_state = eSUB_STATE.NORMAL;
        // Clears any teat claim and feeding progress, so a re-initialised piglet starts with no
        // hold on the parent's teats.
        _feed_pos = Boobs.ePOS.IGNORE;
        _feed_state = eFEED_STATE.NONE;
        _feed_type = Boobs.eFEED_TYPE.NORMAL;
        _feed_go_boobs_state = eFEED_GO_BOOBS_STATE.NONE;
        _walk_speed = SetWalkSpeed();
        // Feelings are anchored to lower-body part 7.
        _feelings.Init(_parts[7], null);
    }
    public void Running()
    {
        gameObject.SetActive(true);
        running = true;
    }
    // 穴から出てくる
    public override void Admission(Hole hole, bool quickly)
    {
        gameObject.SetActive(true);
        _hole = hole;
        // Before InitSpriteStudio has run, _sprite is null, so state and animation setup are
        // skipped here.
        if (_sprite != null)
        {
            InitState(true, false);
        }
        ClearCollision();
        // Stops FixedUpdate's behaviour branch while the piglet comes out; FixAdmission sets
        // running back to true.
        running = false;

        // ステータス画面では遊びエリアの自分の位置に出てくる
        Vector3 pos = _play_area.GetPlayPos(no, true);
        // The hole is forced visible only on the MODE_2 tab.
        _hole._force_visible = (_pm._tab == PigManager.eTAB.MODE_2);
        if (_sprite != null)
        {
            // The STUP_FR flag chooses between a standing pose and the hibernation pose while
            // emerging.
            if (d.IsMaster(DATA_ID, STUP_FR, 0))
            {
                SetStayAnimation(_direction, _face_dir);
            }
            else
            {
                SetHibernationAnimation();
            }
            Utils.TurnTo(_side, transform);
        }

        // With quickly set, the piglet is placed at the play position, keeping its current Z, and
        // admission finishes at once. Otherwise it is pushed to Z 3000 and the Hole takes over the
        // emerging step.
        if (quickly)
        {
            transform.localPosition = new Vector3(pos.x, pos.y, transform.localPosition.z);
            FixAdmission();
        }
        else
        {
            transform.localPosition = new Vector3(pos.x, pos.y, 3000f);
            hole.Admission(this);
        }
    }
    // 入り終わった
    public override void FixAdmission()
    {
        _init = true;
        running = true;
        SetShadowColor(_pm._tab);
        SetPartsHideDefault();
        // A pending stand-up from hibernation takes priority over the STUP_FR check.
        if (_hiber_to_stand)
        {
            // 出てくる間に起き上がりが始まっていた
            _state = ExObject.eSTATE.HIBER;
        }
        else if (d.IsMaster(DATA_ID, STUP_FR, 0))
        {
            _state = ExObject.eSTATE.STAY;
            StartStay(_face_dir);
        }
        else
        {
            // 冬眠中（まだ立てない）
            _state = ExObject.eSTATE.HIBER;
            SetUpperShadowDefault();
            SetHibernationAnimation();
            SetStayCollider();
        }
        Utils.TurnTo(_side, transform);

        // Sorts and assigns depths first so that _z_pos[no] holds this piglet's fresh slot before
        // it is applied.
        _zoder.SortList();
        _zoder.DecideZOrder();
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _zoder._z_pos[no]);
    }
    // 穴に入る
    public override void Exit(Hole hole)
    {
        _hole = hole;
        running = false;
        // Drops any object the piglet was riding or playing with before it goes into the hole.
        InitGetonObj();
        InitPlayfulObj();
        // Z 4000 is the depth used while the hole animation runs.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 4000f);
        // Restores the default scale size but keeps the sign of x, which holds the facing flip.
        // For example, x = -0.5 with a default of 0.6 becomes -0.6.
        transform.localScale = new Vector3(_default_scale.x * Mathf.Sign(transform.localScale.x), _default_scale.y, _default_scale.z);
        Utils.TurnTo(_side, transform);
        hole.Exit(this);
    }
    // 入り終わった
    public override void FixExit()
    {
        ClearCollision();
        // A held teat is released on the parent's Boobs so it can be claimed again.
        if (_feed_pos != Boobs.ePOS.IGNORE)
        {
            _parent_pig._boobs.ReleaseBoobs(_feed_pos);
            _feed_pos = Boobs.ePOS.IGNORE;
        }
        _force_target.Ignore();
        _state = ExObject.eSTATE.NONE;
        _hiber_to_stand = false;
        Utils.TurnTo(_side, transform);
        _hole = null;
        // Deactivated until Admission or Running turns it back on.
        gameObject.SetActive(false);
    }
    void FixedUpdate()
    {
        if (_sprite == null)
        {
            // Sprite setup waits until the parent's first upper part exists, or until there is no
            // parent pig at all. InitSpriteStudio then runs once, and DoBehavior starts only when
            // d.opening is 0 and WALK_FR is set.
            if (_parent_pig == null || _parent_pig._upper_parts[0] != null)
            {
                InitSpriteStudio();
                if (d.opening == 0 && d.IsMaster(DATA_ID, WALK_FR, 0)) DoBehavior(_state);
                _init = true;
            }
        }
        else if (running)
        {
            if (d.opening != 0) DisappearLoop();

            // Re-binds the force target to this piglet every frame before the state handlers read
            // it.
            _force_target.Owner(this);
            _force_target.debug_no = _debug_force_target_no;

            // Only one handler runs per frame, chosen by _state.
            if (_state == ExObject.eSTATE.STAY) OnStay();
            else if (_state == ExObject.eSTATE.WALK) OnWalk();
            else if (_state == ExObject.eSTATE.TURN) OnTurn();
            else if (_state == ExObject.eSTATE.RUN) OnRun();
            else if (_state == ExObject.eSTATE.DASH) OnDash();
            else if (_state == ExObject.eSTATE.SLEEP) OnSleep();
            else if (_state == ExObject.eSTATE.FEED) OnFeed();
            else if (_state == ExObject.eSTATE.ROLLING) OnRolling();
            else if (_state == ExObject.eSTATE.HIBER)
            {
                OnHiber();
                // This early return also skips the position and Z fix-ups below for that frame.
                if (_hiber_to_stand)
                {
                    //スタンド遷移したら、AvoidしたりChaseしたりしない
                    return;
                }
            }

            DoOink();

            // Avoid and AvoidParent run only after WALK_FR. When AvoidButton returns true, the
            // generic-target, friend, food, hole and box passes are skipped that frame. Chase runs
            // last so it sees the avoid results.
            if (_parent_pig != null && d.opening == 0)
            {
                if (d.IsMaster(DATA_ID, WALK_FR, 0))
                {
                    Avoid();
                    AvoidParent();
                }

                if (!AvoidButton())
                {
                    AvoidGenericTarget();
                    AvoidFriends();
                    AvoidFood();
                    AvoidHole();
                    AvoidBox();
                }

                if (d.IsMaster(DATA_ID, WALK_FR, 0)) Chase();
            }

            // Per-frame mood dice: EXCITING ends with a 1-in-50 chance, and NORMAL turns EXCITING
            // with a 1-in-300 chance.
            if (_sub_state == eSUB_STATE.EXCITING) { if (Random.Range(0, 50) == 10) _sub_state = eSUB_STATE.NORMAL; }
            else if (_sub_state == eSUB_STATE.NORMAL) { if (Random.Range(0, 300) == 10) _sub_state = eSUB_STATE.EXCITING; }
            else if (_sub_state == eSUB_STATE.TRACKING_PARENT)
            {
                // Tracking ends only while the parent stays, with a 1-in-40 chance per frame. It
                // then becomes EXCITING 1 time in 10 and NORMAL otherwise, and the tracking walk
                // speed goes back to 1.0.
                if (_parent_pig != null && _parent_pig._state == ExObject.eSTATE.STAY && Random.Range(0, 40) == 3)
                {
                    int ran = Random.Range(0, 10);
                    if (ran == 0) _sub_state = eSUB_STATE.EXCITING;
                    else _sub_state = eSUB_STATE.NORMAL;
                    _tracking_walk_speed = 1.0f;
                }
            }
            else if (_sub_state == eSUB_STATE.AVOID)
            {
                // AVOID lasts while the core collider touches something; once it does not, it ends
                // with a 1-in-20 chance per frame.
                if (!_core_collision && Random.Range(0, 20) == 3) { _sub_state = eSUB_STATE.NORMAL; }
            }

            // 転がりが他の行動で打ち切られた
            if (_state != ExObject.eSTATE.ROLLING && _rolling_state != eROLLING_STATE.NONE)
            {
                _rolling_state = eROLLING_STATE.NONE;
            }
            // お乳に向かうのをやめた子豚は、取っておいた乳首を放す
            if (_state != ExObject.eSTATE.FEED && _feed_state == eFEED_STATE.NONE && _feed_pos != Boobs.ePOS.IGNORE)
            {
                // The slot is released only if it still records this piglet, so a teat now held by
                // a sibling is not freed. _feed_pos is cleared either way.
                if (_parent_pig._boobs._pigs[(int)_feed_pos] == this)
                {
                    _parent_pig._boobs.ReleaseBoobs(_feed_pos);
                }
                _feed_pos = Boobs.ePOS.IGNORE;
                _adjust_feed_pose = false;
            }

            OperStomach();
            SetFeelingMilk();
            // The x and y from GetFixPosition are written first because GetFixZPosition builds its
            // result from the updated localPosition.
            transform.localPosition = GetFixPosition();
            transform.localPosition = GetFixZPosition();

            _shadow.transform.position = new Vector3(_shadow.transform.position.x, _shadow.transform.position.y, _shadow_world_z_pos);
            // Counts down to 0 and stays there.
            if (_boobs_time > 0) _boobs_time--;

            // Copies the force-target and migration values into debug fields; behaviour does not
            // depend on them.
            _debug_target = _force_target.pos;
            Utils.sMigration temp_debug = _force_target.GetMigration(transform.localPosition);
            _debug_migration_dir = temp_debug.dir;
            _debug_migration_side = temp_debug.side;
            _debug_migration_boobs = _force_target.boobs;
            _debug_enable_migration_dir = _enable_migration.dir;
            _debug_enable_migration_side = _enable_migration.side;
        }
    }
    void OperStomach()
    {
        // Runs only with a parent pig, flag 16 set and sleepiness at 10. Only piglet 0 drives the
        // shared stomach value, and only when it is not feeding, the stomach is above 0 and milk
        // is 100. The parent must also be awake, or the stomach must be 60 or less.
        if (_parent_pig != null && d.IsMaster(DATA_ID, 16, 0))
        {
            if (d.sleepiness == 10)
            {
                int stomach = d.stomach[0];
                bool cond = false;
                if (no == 0)
                {
                    if (_state != ExObject.eSTATE.FEED && stomach > 0 && d.milk == 100)
                    {
                        if (d.sleepiness == 10)
                        {
                            if (_parent_pig._state != ExObject.eSTATE.SLEEP || stomach <= 60) cond = true;
                        }
                    }
                }
                if (cond)
                {
                    if (_stomach_count > 30)
                    {
                        // Each decrease is saved straight away, then the frame counter restarts.
                        d.DecreaseStomach(Data.eSON.PIG);
                        d.Save();
                        _stomach_count = 0;
                    }
                    _stomach_count++;
                }
            }
        }
    }
    /// <summary>
    /// Expects _collider_obstacle to be non-null, which GetFixPosition checks first.
    /// </summary>
    protected Vector2 GetPosObstracle(Vector2 pos)
    {
        // Once the piglet's world position leaves the obstacle collider, the reference is dropped
        // and pos is returned unchanged.
        if (!_collider_obstacle.OverlapPoint((Vector2)transform.position))
        {
            _collider_obstacle = null;
        }
        else
        {
            // While inside, the piglet is pushed by half of the parent-relative avoid vector. A
            // staying piglet also struggles against the parent unless it is in a playful turn.
            Vector2 avoid_pos = Utils.GetAvoidPosFromTarget(_parent_pig.transform.localPosition, transform.localPosition) * 0.5f;
            pos = new Vector2(pos.x + avoid_pos.x, pos.y + avoid_pos.y);
            if (_state == ExObject.eSTATE.STAY && _stay_state != eSTAY.PLAYFUL_TURN) DoStayStruggleStable(_parent_pig.transform);
        }
        return pos;
    }
    protected virtual Vector2 GetFixPosition()
    {
        // During the opening, the position is left as it is.
        if (d.opening != 0) return transform.localPosition;
        // Before WALK_FR, the only correction is a push by twice the avoid vector while the parent
        // collision flag is set. Without that flag, the method falls through to the button and
        // obstacle checks.
        if (!d.IsMaster(DATA_ID, WALK_FR, 0))
        {
            if (_parent_collision)
            {
                Vector3 avoid_pos = Utils.GetAvoidPosFromTarget(_parent_pig.transform.localPosition, transform.localPosition) * 2.0f;
                return new Vector2(transform.localPosition.x + avoid_pos.x, transform.localPosition.y + avoid_pos.y);
            }
        }
        else if (_climb || _parent_pig._sleep_state == eSLEEP.SLEEPING)
        {
            Vector2 disPos = (Vector2)(_parent_pig.transform.localPosition - _parent_pig._prev_position);
            if (_sleep_state == eSLEEP.SLEEPING)
            {
                return new Vector2(transform.localPosition.x + disPos.x, transform.localPosition.y + disPos.y);
            }
            else if (_core_collision)
            {
                if (disPos != Vector2.zero)
                {
                    return new Vector2(transform.localPosition.x + disPos.x, transform.localPosition.y + disPos.y);
                }
            }
        }
        // A piglet on a climb button moves with the button's frame delta. For example, a button
        // delta of (3, -1) moves the piglet by (3, -1). During the STATUS event, the x part comes
        // from _sm.GetDiffX instead.
        if (_climb_button != null)
        {
            Vector2 disPos = (Vector2)_climb_button.LocalPosition() - _climb_button._prev_pos;
            float diff_x = disPos.x;
            if (_pm._event == PigManager.eEVENT.STATUS)
            {
                diff_x = _sm.GetDiffX(_climb_button._type);
            }
            _log_4(string.Empty + disPos + " " + _climb_button.LocalPosition() + " " +
                _climb_button._prev_pos + " " + diff_x);
            return new Vector2(transform.localPosition.x + diff_x, transform.localPosition.y + disPos.y);
        }

        Vector2 pos = transform.localPosition;
        // The obstacle push is applied first. A piglet heading to the teats returns right away,
        // skipping the parent-contact handling below.
        if (_collider_obstacle != null)
        {
            pos = GetPosObstracle(pos);
            if (_feed_state == eFEED_STATE.GOTO_BOOBS) return pos;
        }
        // Parent-contact handling applies only when the piglet is not feeding, not riding or
        // creeping, and not in a get-on step toward the teats.
        if (_core_collision && _state != ExObject.eSTATE.FEED && _stay_state != eSTAY.GET_ON && _stay_state != eSTAY.CREEPING &&
            !Tag(eFEED_GO_BOOBS_STATE.TAG_GETON, _feed_go_boobs_state))
        {
            // When the parent sleeps or is feeding or finishing a feed, the piglet slides toward a
            // point 20 units away along the avoid angle. MoveTowards caps each step at 50 units
            // per second, so at a deltaTime of 0.02 it moves 1 unit per frame.
            if (_parent_pig._state == ExObject.eSTATE.SLEEP ||
                (_parent_pig._state == ExObject.eSTATE.FEED && (_parent_pig._feed_state == ParentPig.eFEED.FEEDING || _parent_pig._feed_state == ParentPig.eFEED.PRE_FINISH)))
            {
                int angle = Utils.GetParentSleepAvoidAngle(_parent_pig, transform.position);
                Vector2 next_pos = Utils.GetPosFromDistanceAndAngle(pos, 20.0f, angle);
                Vector2 moved = Vector2.MoveTowards(pos, next_pos, 50.0f * Time.deltaTime);
                pos = new Vector2(moved.x, moved.y);
            }
            else
            {
                // In other cases it is pushed by twice the avoid vector. If its current heading is
                // blocked within the 0.1 target distance it stops; otherwise it turns toward the
                // allowed migration direction, but only if that turn is unlocked.
                Vector3 avoid_pos = Utils.GetAvoidPosFromTarget(_parent_pig.transform.localPosition, transform.localPosition) * 2.0f;
                pos = new Vector2(pos.x + avoid_pos.x, pos.y + avoid_pos.y);
                if (_state != ExObject.eSTATE.TURN && !Tag(eSTAY.TAG_GETON, _stay_state))
                {
                    if (!ChkEnableMigration(_direction, _side, TargetWorldDistance(0.1f)))
                    {
                        StartStay(_face_dir);
                    }
                    else
                    {
                        if (_enable_migration.dir != _direction || _enable_migration.side != _side)
                        {
                            Utils.sMigration temp_mig = Utils.GetNextToTarget(_direction, _side, _enable_migration);
                            if (IsMasterTurn(temp_mig.dir)) StartTurn(temp_mig);
                        }
                    }
                }
            }
            if (_state == ExObject.eSTATE.STAY && _stay_state != eSTAY.PLAYFUL_TURN) DoStayStruggleStable(_parent_pig.transform);
            return pos;
        }

        // A rolling piglet is steered away from siblings. While the parent is feeding, it moves
        // off at 50 units per second from the first touching sibling that is itself feeding, using
        // _collider_list index j as the index into _little_pig. During parent trouble states it
        // moves off at 30 units per second.
        if (_state == ExObject.eSTATE.ROLLING)
        {
            if (_parent_pig._feed_state == ParentPig.eFEED.FEEDING)
            {
                if (_collider_count > 0)
                {
                    for (int j = 0; j < _collider_list.Length; j++)
                    {
                        if (_collider_list[j])
                        {
                            LittlePig pig = (LittlePig)_parent_pig._little_pig[j];
                            if (pig._state == ExObject.eSTATE.FEED)
                            {
                                Vector2 next_pos = Utils.GetPosFromDistanceAndAngle(pos, 200.0f, Utils.GetParentSleepAvoidAngle(_parent_pig, transform.position));
                                Vector2 moved = Vector2.MoveTowards(pos, next_pos, 50.0f * Time.deltaTime);
                                pos = new Vector2(moved.x, moved.y);
                                break;
                            }
                        }
                    }
                }
            }
            else if (ParentPig.Tag(ParentPig.eFEED.TAG_TROUBLE, _parent_pig._feed_state))
            {
                Vector2 next_pos = Utils.GetPosFromDistanceAndAngle(pos, 200.0f, Utils.GetParentSleepAvoidAngle(_parent_pig, transform.position));
                Vector2 moved = Vector2.MoveTowards(pos, next_pos, 30.0f * Time.deltaTime);
                pos = new Vector2(moved.x, moved.y);
            }
        }

        // When the parent cannot turn toward one side, piglets in that side's collider list are
        // pushed by one avoid vector. A staying piglet starts struggling, and a moving one stops
        // first only if RUN_FR is set. Piglets not in the list keep avoid_pos at zero, so pos is
        // unchanged.
        if (_parent_pig != null && _parent_pig._impossible_to_turn != ExObject.eSIDE.IGNORE)
        {
            Vector3 avoid_pos = Vector3.zero;
            if ((_parent_pig._impossible_to_turn == ExObject.eSIDE.LEFT && _parent_pig._L_collider_list.Contains(this)) ||
                (_parent_pig._impossible_to_turn == ExObject.eSIDE.RIGHT && _parent_pig._R_collider_list.Contains(this)))
            {
                avoid_pos = Utils.GetAvoidPosFromTarget(_parent_pig.transform.localPosition, transform.localPosition);
                if (_state == ExObject.eSTATE.STAY && _stay_state != eSTAY.STRUGGLE && _stay_state != eSTAY.PLAYFUL_TURN)
                {
                    DoStayStruggleStable(_parent_pig.transform);
                }
                else if (IsMove() && d.IsMaster(DATA_ID, RUN_FR, 0))
                {
                    StartStay(_face_dir);
                    DoStayStruggleStable(_parent_pig.transform);
                }
            }
            pos = new Vector2(pos.x + avoid_pos.x, pos.y + avoid_pos.y);
            return pos;
        }
        return pos;
    }
    Vector3 GetFixZPosition()
    {
        // The default depth is this piglet's slot in the z-order table; the checks below replace
        // it, and the first matching case wins.
        Vector3 ret = new Vector3(transform.localPosition.x, transform.localPosition.y, _zoder._z_pos[no]);
        if (_enter_box != null)
        {
            // A box that has returned to NONE is forgotten and any playful link is cleared, so the
            // normal depth rules apply.
            if (_enter_box._box_state == PresentBox.eBOX_STATE.NONE)
            {
                Log(_enter_box + " already state none");
                _enter_box = null;
                _enter_state = eENTER_STATE.NONE;
                InitPlayfulObj();
            }
            else
            {
                // The box sets the depth while the piglet peeks in, after frame 8 of the get-off
                // animation when entering, or during get-on when exiting.
                bool cond = false;
                if (Tag(eSTAY.TAG_LOOKIN, _stay_state)) cond = true;
                else if (_enter_state == eENTER_STATE.ENTER && _stay_state == eSTAY.GET_OFF)
                {
                    int frame = GetFrameNow(_upper_sprite);
                    if (frame > 8) cond = true;
                }
                else if (_enter_state == eENTER_STATE.EXIT && _stay_state == eSTAY.GET_ON)
                {
                    cond = true;
                }
                if (cond)
                {
                    float z_pos = _enter_box.GetFrontZ();
                    // For downward and horizontal facings, peeking in or climbing out uses the box
                    // front Z plus 100, and other steps use plus 460. Every other facing uses plus
                    // 460.
                    if (_direction == ExObject.eDIR.DOWNWARD || _direction == ExObject.eDIR.DOWNWARD_SIDE ||
                        _direction == ExObject.eDIR.DIAGONAL_DOWNWARD || _direction == ExObject.eDIR.HORIZONTAL)
                    {
                        if (_stay_state == eSTAY.LOOKIN || (_enter_state == eENTER_STATE.EXIT && _stay_state == eSTAY.GET_ON))
                            ret = new Vector3(transform.localPosition.x, transform.localPosition.y, z_pos + 100);
                        else
                            ret = new Vector3(transform.localPosition.x, transform.localPosition.y, z_pos + 460f);
                    }
                    else
                    {
                        if (_parent_pig._stay_state == eSTAY.SITTING)
                            ret = new Vector3(transform.localPosition.x, transform.localPosition.y, z_pos + 460f);
                        else
                            ret = new Vector3(transform.localPosition.x, transform.localPosition.y, z_pos + 460f);
                    }
                    return ret;
                }
            }
        }
        // Order of precedence: peeking at a climb button, then sleeping, then get-on and dive
        // steps toward the teats, then feeding, then riding a button, then grabbing, riding or
        // playful stays, and finally rolling without parent contact.
        if (_stay_state == eSTAY.LOOKIN)
        {
            if (_climb_button != null)
            {
                // The button's world position is converted to local space so its Z can be compared
                // with this piglet's local Z.
                Vector3 button_pos = Utils.InverseToLocalPosition(_climb_button.transform.position);
                _log_4(string.Empty + button_pos);
                ret = new Vector3(ret.x, ret.y, button_pos.z + 100);
            }
        }
        else if (_state == ExObject.eSTATE.SLEEP)
        {
            ret = new Vector3(ret.x, ret.y, _zoder._z_pos[no] + 10);
        }
        else if (Tag(eFEED_GO_BOOBS_STATE.TAG_GETON, _feed_go_boobs_state))
        {
            // Teat positions below 5 get -100 during get-on; higher positions keep the default
            // depth.
            if ((int)_feed_pos < 5) ret = new Vector3(ret.x, ret.y, _zoder._z_pos[no] - 100);
        }
        else if (Tag(eFEED_GO_BOOBS_STATE.TAG_DIVE, _feed_go_boobs_state))
        {
            // Only the DIVE step itself adds 100; other dive-tagged steps keep the default depth.
            if (_feed_go_boobs_state == eFEED_GO_BOOBS_STATE.DIVE) ret = new Vector3(ret.x, ret.y, _zoder._z_pos[no] + 100);
        }
        else if (_state == ExObject.eSTATE.FEED)
        {
            // For teat positions below 5 the offset is -100 at START_FEED and otherwise 100 plus 5
            // times the position, so position 3 gives 115. Positions 5 and above use 200.
            int num = 0;
            if ((int)_feed_pos < 5)
            {
                if (_feed_state == eFEED_STATE.START_FEED)
                    num = -100;//頭跑出去
                else
                    num = 100 + (int)_feed_pos * 5;
            }
            else
            {
                num = 200;
            }
            ret = new Vector3(ret.x, ret.y, _zoder._z_pos[no] + num);
        }
        else if (_climb_button != null)
        {
            // A piglet on a button takes depth from the z slot indexed by the button's own number,
            // minus 500.
            ret = new Vector3(ret.x, ret.y, _zoder._z_pos[_climb_button.no] - 500);
        }
        else if (Pig.Tag(eSTAY.TAG_GRAB, _stay_state))
        {
            if (_playful_obj != null)
            {
                // When grabbing another piglet, it takes that piglet's slot minus 10. For any
                // other playful object it uses its own slot minus 10.
                if (_playful_obj.IsLittlePig()) ret = new Vector3(ret.x, ret.y, _zoder._z_pos[_playful_obj.no] - 10);
                else ret = new Vector3(ret.x, ret.y, _zoder._z_pos[no] - 10);
            }
            else if (_climb)
            {
                // A climbing grab uses -10 when horizontal and -50 for the three downward facings;
                // other facings keep the default.
                if (_direction == ExObject.eDIR.HORIZONTAL) ret = new Vector3(ret.x, ret.y, _zoder._z_pos[no] - 10);
                else if (_direction == ExObject.eDIR.DIAGONAL_DOWNWARD || _direction == ExObject.eDIR.DOWNWARD_SIDE || _direction == ExObject.eDIR.DOWNWARD)
                    ret = new Vector3(ret.x, ret.y, _zoder._z_pos[no] - 50);
            }
        }
        else if (Pig.Tag(eSTAY.TAG_GETON, _stay_state))
        {
            if (_geton_obj != null)
            {
                // Riding a piglet uses that piglet's slot minus 10, riding another object uses its
                // own slot minus 500, and riding with no object recorded uses minus 50.
                if (_geton_obj.IsLittlePig()) ret = new Vector3(ret.x, ret.y, _zoder._z_pos[_geton_obj.no] - 10);
                else ret = new Vector3(ret.x, ret.y, _zoder._z_pos[no] - 500);
            }
            else
            {
                ret = new Vector3(ret.x, ret.y, _zoder._z_pos[no] - 50);
            }
        }
        else if (Pig.Tag(eSTAY.TAG_PLAYFUL, _stay_state))
        {
            int num = 0;
            // Playful stays use -10 facing down, -5 facing down-side, -3 facing diagonally down
            // and no offset otherwise.
            if (_direction == ExObject.eDIR.DOWNWARD) num = -10;
            else if (_direction == ExObject.eDIR.DOWNWARD_SIDE) num = -5;
            else if (_direction == ExObject.eDIR.DIAGONAL_DOWNWARD) num = -3;
            ret = new Vector3(ret.x, ret.y, _zoder._z_pos[no] + num);
        }
        else if (!_parent_collision)
        {
            if (_state == ExObject.eSTATE.ROLLING) ret = new Vector3(ret.x, ret.y, _zoder._z_pos[no] + 100); //Ｚ軸移動
        }
        return ret;
    }
}
