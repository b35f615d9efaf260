/*
 * Drives one butterfly that wanders inside the camera's area limits, optionally trails the
 * butterfly named Butterfly_1, and may land on the parent pig. Start caches scene objects, and the
 * first Update builds the sprite, collects the sibling butterflies and hides the object until
 * Admission activates it. While in WALK it moves toward a random target, jitters and tilts each
 * frame, and sometimes switches to STAY when IsValidStay allows. Exit sets SLEEP with an off-edge
 * target, and reaching that target deactivates it. The trigger callbacks fill the pig lists that
 * IsValidStay and the shared GenericTarget read.
 */
using UnityEngine;
using System.Collections;
using System;

public class Butterfly : GenericTarget {
    public const int BUTTERFLY_MAX = 5;

    public enum eBUTTERFLY_TYPE {
        WHITE = 0,
        YELLOW,
        BLUE,
        MAX,
    }
    public eBUTTERFLY_TYPE _butterfly_type;
    public Butterfly _leader;
    
    private Script_SpriteStudio_Root _sprite;
    private GenericTarget _gt; 
    /// <summary>
    /// Filled by InitSpriteStudio with the other four butterflies, so its size is BUTTERFLY_MAX
    /// minus one.
    /// </summary>
    private Butterfly[] _other_butterfly = new Butterfly[4];
    /// <summary>
    /// Pigs whose colliders overlap this one, added and removed by the trigger callbacks and
    /// scanned by IsValidStay.
    /// </summary>
    private ArrayList _collider_list = new ArrayList();
    /// <summary>
    /// Passed to _gt.Init, so GenericTarget reads the same list; Update empties it while _gt is
    /// disabled.
    /// </summary>
    private ArrayList _collider_gt_list = new ArrayList();
    private int _move_speed = 10;
    /// <summary>
    /// Flips between 1 and -1 each frame so the jitter in SetFluffy alternates direction.
    /// </summary>
    private int _fluffy_offset = 1;

    public Vector2 _target;                         // 목적지
    public Vector2 _via_target;                     // 경유지

    public Collider2D _collider;                    // 충돌검사
    private Quaternion _rotate = Quaternion.Euler(0, 0, 0);         // 회전값
    private AreaLimit _area_limit_l_top;
    private AreaLimit _area_limit_r_btm;
    private ParentPig _parent_pig;
    private Vector2 _target_scale;
    private bool _go_left = false;
    private bool _go_up = false;

    public bool _parent_pig_flat_collider;
    /// <summary>
    /// MAX means no facing direction has been recorded, so IsValidStay does not require one.
    /// </summary>
    public PigAnimation.eFACE_DIR _parent_pig_face_dir = PigAnimation.eFACE_DIR.MAX;
    private const string ROOT_PARTS_NAME = "shadow";
    private int _chk_valid_stay_count = 0;
    /// <summary>
    /// Number of IsValidStay calls that must pass before landing is allowed again; set to 100 when
    /// a STAY ends.
    /// </summary>
    public int _valid_limit = 0;
    /// <summary>
    /// Set when the butterfly enters the parent pig's flat collider, so SetTarget keeps new targets
    /// within 10 units.
    /// </summary>
    public bool _reserve_stay = false;

	void Start() {
        d = GameObject.Find("Manager").GetComponent<Data>();

        // 콜라이더 초기화
        _collider = transform.Find("collider").gameObject.GetComponent<Collider2D>();
        _collider.gameObject.GetComponent<GenericCollider>().Init(this);

        // 캐릭터 매니저 찾기
        _pm = GameObject.Find("Character").GetComponent<PigManager>();

        // 제너릭 타겟
        _gt = GetComponent<GenericTarget>();

        // 영역 설정
        _area_limit_l_top = GameObject.Find("Character/Camera/View/AREA_LIMIT_L_TOP").GetComponent<AreaLimit>();
        _area_limit_r_btm = GameObject.Find("Character/Camera/View/AREA_LIMIT_R_BOTTOM").GetComponent<AreaLimit>();

        // 아기 돼지 찾기
        GameObject obj = GameObject.Find("Character/Camera/View/ParentPig");
        if (obj != null) {
            _parent_pig = obj.GetComponent<ParentPig>();
        }

        // 리더 찾기
        if (gameObject.name != "Butterfly_1") {
            obj = GameObject.Find("Character/Camera/View/Butterfly_1");
            if (obj != null) {
                _leader = obj.GetComponent<Butterfly>();
            }
        }

        // Hands the shared _collider_gt_list to GenericTarget at init so both components work on
        // the same pig list.
        _gt.Init(LayerMask.NameToLayer("TARGET"), 40, _collider_gt_list, NO_BUTTERFLY, 5);

        _default_scale = transform.localScale;
        _state = eSTATE.NONE;
    }

    private void InitSpriteStudio() {
        _sprite = Utils.GetChildSpriteStudioRoot(gameObject, "butterfly");

        _sprite.HideSetForce(_sprite.IDGetParts(ROOT_PARTS_NAME), true, true);

        SetFlapAnimation(2.0f, 3);

        // k counts only the siblings found, so this butterfly's own slot is skipped and the array
        // stays packed.
        int k = 0;
        for (int i = 0; i < BUTTERFLY_MAX; i++) {
            GameObject obj = transform.parent.Find("Butterfly_" + (i+1)).gameObject;	// 먼저 숨은 나비도 찾기
            if (obj != null && obj.name != gameObject.name) {
                _other_butterfly[k] = obj.GetComponent<Butterfly>();
                k++;
            }
        }
        _sprite.HideSetForce(_sprite.IDGetParts("roor"), true, true);
        // Stays hidden until Admission calls SetActive(true).
        gameObject.SetActive(false);
    }

	void Update() {
        // Sprite setup runs on the first Update, not in Start, and that frame does nothing else.
        if (_sprite == null) {
            InitSpriteStudio();
            return;
        }

        if (!running) {
            return;
        }
        GtUpdate();

        if (_state == eSTATE.WALK || _state == eSTATE.SLEEP) {
            Move();
            SetFluffy();

            // 강제로 각도 수정
            transform.rotation = Quaternion.Slerp(transform.rotation, _rotate, Time.deltaTime);

            // 강제로 사이즈 수정
            transform.localScale = Vector2.MoveTowards(transform.localScale, _target_scale, 0.1f * Time.deltaTime);

            if (!_sprite.AnimationCheckPlay()) {
                SetFlapAnimation(UnityEngine.Random.Range(0.6f, 2.5f), UnityEngine.Random.Range(3, 8));
            }
        } else if (_state == eSTATE.STAY) {
            // Leaves STAY when landing is no longer valid, or at random with a 1 in 1210 chance
            // per frame.
            if (!IsValidStay() || UnityEngine.Random.Range(0, 1210) == 110) {
                SetTarget();
                _state = eSTATE.WALK;

                // Blocks landing again for the next 100 IsValidStay calls, so it cannot land again
                // at once.
                _valid_limit = 100;

                _parent_pig_face_dir = PigAnimation.eFACE_DIR.MAX;
                _sprite.HideSetForce(_sprite.IDGetParts(ROOT_PARTS_NAME), true, true);
            } else if (!_sprite.AnimationCheckPlay()) {
                SetFlapAnimation(0.3f, 5);
            }
        }

        // While GenericTarget is disabled the pig list is cleared so stale entries are not used
        // when it turns on again.
        if (_gt._gt_enabled) {
            _gt.Callover();
        } else {
            if (_collider_gt_list.Count > 0) {
                _collider_gt_list.Clear();
            }
        }

	}

    private void Move() {
        transform.localPosition = Vector2.MoveTowards(transform.localPosition, _target, _move_speed * Time.deltaTime);
        // Arrival means within 0.3 units. A SLEEP butterfly, sent off screen by Exit, stops and
        // hides there, and a walking one gets a new target and a speed of 10 to 29, since the
        // integer upper bound is excluded.
        if (Vector2.Distance(transform.localPosition, _target) < 0.3f) {
            if (_state == eSTATE.SLEEP) {
                running = false;
                _state = eSTATE.NONE;

                _sprite.HideSetForce(_sprite.IDGetParts("roor"), true, true);
                gameObject.SetActive(false);
            } else {
                SetTarget();
                _move_speed = UnityEngine.Random.Range(10, 30);
            }

        } else {
            // Landing is checked only while still flying, with a 1 in 2120 chance per frame when
            // IsValidStay allows it. The pig's current facing is stored so the butterfly leaves if
            // the pig turns.
            if (IsValidStay() && UnityEngine.Random.Range(0, 2120) == 101) {
                _state = eSTATE.STAY;
                _parent_pig_face_dir = _parent_pig._face_dir;
                transform.localScale = _default_scale;
                _reserve_stay = false;

                _sprite.HideSetForce(_sprite.IDGetParts(ROOT_PARTS_NAME), false, true);
            }
        }
    }
    private void SetFluffy() { 
        // Adds 0.3 to 0.5 units in both x and y with the sign of _fluffy_offset, which flips each
        // call, so frames alternate direction. z is pinned at -2000.
        transform.localPosition = new Vector3(transform.localPosition.x + (_fluffy_offset * UnityEngine.Random.RandomRange(0.3f, 0.5f)),
                                           transform.localPosition.y + (_fluffy_offset * UnityEngine.Random.RandomRange(0.3f, 0.5f)),
                                           -2000f);

        _fluffy_offset = _fluffy_offset * -1;
    }

    private void SetTarget() {

        // Near the flat collider the next target stays within 10 units, so the butterfly hovers
        // where it may land.
        if (_reserve_stay) { 
            _target = new Vector2(transform.localPosition.x + UnityEngine.Random.Range(-10, 10), transform.localPosition.y + UnityEngine.Random.Range(-10, 10));

        } else {
            if (_leader != null && _leader._state == eSTATE.WALK) {
                _target = new Vector2(_leader.transform.localPosition.x + UnityEngine.Random.Range(-20, 20), _leader.transform.localPosition.y + UnityEngine.Random.Range(-20, 20));
            } else {
                _target = new Vector2(transform.localPosition.x + UnityEngine.Random.Range(-200, 200), transform.localPosition.y + UnityEngine.Random.Range(-100, 100));
            }
        }

        // Targets are clamped inside the area limits with margins. For example, with the left
        // limit at x = -500 a target of -490 is past -480 and becomes -500 plus 50 to 99.
        if (_target.x < _area_limit_l_top.transform.localPosition.x + 20) {
            _target.x = _area_limit_l_top.transform.localPosition.x + UnityEngine.Random.Range(50, 100);
        } else if (_target.x > _area_limit_r_btm.transform.localPosition.x - 20) {
            _target.x = _area_limit_r_btm.transform.localPosition.x - UnityEngine.Random.Range(50, 100);
        }
        if (_target.y > _area_limit_l_top.transform.localPosition.y - 100) {
            _target.y = _area_limit_l_top.transform.localPosition.y - UnityEngine.Random.Range(100, 200);
        } else if (_target.y < _area_limit_r_btm.transform.localPosition.y + 50) {
            _target.y = _area_limit_r_btm.transform.localPosition.y + UnityEngine.Random.Range(50, 100);
        }

        int x_r = 0;
        int y_r = 0;

        // A target more than 10 units to the left tilts z by 10 to 19 degrees, one more than 10 to
        // the right tilts it the other way, and a lower target adds a tilt around x. Update then
        // eases toward _rotate.
        if (transform.localPosition.x - 10 > _target.x) {
            y_r = UnityEngine.Random.Range(10, 20);
        } else if (transform.localPosition.x + 10 < _target.x) {
            y_r = UnityEngine.Random.Range(-10, -20);
        }

        if (transform.localPosition.y > _target.y) {
            x_r = UnityEngine.Random.Range(-10, -40);
        }

        _rotate = Quaternion.Euler((float)x_r, 0, (float)y_r);
        // The scale grows up to 10 percent above the default, and Update moves toward it slowly;
        // landing resets it to _default_scale.
        _target_scale = _default_scale * UnityEngine.Random.Range(1f, 1.1f);

    }

    private bool IsValidStay() {
        bool valid_stay = false;
        // While _valid_limit is above zero the checks are skipped and false is returned; each call
        // lowers the count by one.
        if (_valid_limit == 0) {
            if (_state != eSTATE.SLEEP && _parent_pig_flat_collider) {
                // 다른 버터플라이가 안앉아있는 지
                for (int i = 0; i < _other_butterfly.Length; i++) {
                    // Landing is refused if another staying butterfly's collider already touches
                    // this one.
                    if (_other_butterfly[i]._state == ExObject.eSTATE.STAY) {
                        if (_other_butterfly[i]._collider.IsTouching(_collider)) {
                            return false;
                        }
                    }
                }

                // 현재 아기돼지가 바라보고 있는 방향이어야함.
                if (_parent_pig_face_dir == PigAnimation.eFACE_DIR.MAX || Utils.GetFaceDir(_parent_pig_face_dir) == Utils.GetFaceDir(_parent_pig._face_dir)) {
                    if ((_parent_pig._state == eSTATE.STAY && _parent_pig._stay_state == Pig.eSTAY.SITTING)) {
                        valid_stay = true;
                    } else if (_parent_pig._sleep_state == Pig.eSLEEP.SLEEPING || _parent_pig._feed_state == ParentPig.eFEED.FEEDING) {
                        valid_stay = true;
                    }

                    // 아기돼지 몸통 주위에 다른 돼지가 있는 지
                    if (valid_stay && _collider_list.Count > 1) {
                        for (int i = 0; i < _collider_list.Count && valid_stay; i++) {
                            Pig pig = (_collider_list[i] as Pig);
                            if (pig.IsLittlePig() && pig._sleep_state != Pig.eSLEEP.SLEEPING) {
                                valid_stay = false;
                            }
                        }
                    }
                }
            }

        }

        if (_valid_limit > 0) {
            _valid_limit--;
        }

        return valid_stay;
    }

    private eBUTTERFLY_TYPE GetButterflyType() {
        // WHITE is always a choice, and for each index i from 0 to 1 that d.IsMaster reports, type
        // i+1 is added. For example, if only i = 1 passes, the array holds WHITE and BLUE, cnt is
        // 2, and one of them is picked at random.
        eBUTTERFLY_TYPE[] arr = new eBUTTERFLY_TYPE[(int)eBUTTERFLY_TYPE.MAX];
        arr[0] = eBUTTERFLY_TYPE.WHITE;
        int cnt = 1;
        for (int i = 0; i < (int)eBUTTERFLY_TYPE.MAX - 1; i++) {
            if (d.IsMaster(DataStatus.ID_BUTTERFLY, 1, i)) {
                arr[cnt++] = (eBUTTERFLY_TYPE)(i+1);
            }
        }
        return arr[UnityEngine.Random.Range(0, cnt)];
    }

    public override void Admission(Hole hole, bool quickly) {
        gameObject.SetActive(true);
        _sprite.HideSetForce(_sprite.IDGetParts("roor"), false, true);

        // 색 선택
        _butterfly_type = GetButterflyType();
        // Runs after the type is chosen because SetFlapAnimation picks its frame range from
        // _butterfly_type.
        SetFlapAnimation(2.0f, 1);
        _hole = hole;
        _state = eSTATE.WALK;
        // The target is picked from the previous position before the butterfly is moved to a
        // flower, or to that target if no flower is returned.
        SetTarget();

        Flower flower = _pm.GetRandomFlower();
        if (flower != null) {
            transform.localPosition = flower.transform.localPosition;
        } else {
            transform.localPosition = _target;
        }
        running = true;

    }

    public override void Exit(Hole hole) {
        _hole = hole;

        // The exit y is the vertical distance between the two limits plus or minus up to 50. The
        // side is chosen by the current hour: even hours go past the left limit and odd hours past
        // the right.
        int limit = (int)(_area_limit_l_top.transform.localPosition.y - _area_limit_r_btm.transform.localPosition.y) + UnityEngine.Random.Range(-50, 50);
        if (DateTime.Now.Hour % 2 == 0) {
            _target = new Vector2(_area_limit_l_top.transform.localPosition.x - 30, limit);
        } else {
            _target = new Vector2(_area_limit_r_btm.transform.localPosition.x + 30, limit);
        }

        _state = eSTATE.SLEEP;
    }

    private void SetFlapAnimation(float speed, int count) {
        int run_no = Utils.AnimationNo(_sprite, "run");
        // Each type uses seven frames starting at type times 7, so BLUE (2) gives head 14 and tail
        // 19.
        int head = (int)_butterfly_type * 7;
        int tail = head + 5;
        Utils.AnimationPlay(_sprite, run_no, count, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, head, "_start", tail);
    }

    public override void OnGenericTriggerEnter2D(Collider2D other) {
        // The flat collider sets the landing flags. Other colliders are resolved to a Pig through
        // their parent object.
        if (other.gameObject.name == "flat") {
            _parent_pig_flat_collider = true;
            _reserve_stay = true;
        } else {
            GameObject go = other.transform.parent.gameObject;
            Pig pig = go.GetComponent<Pig>();
            if (pig != null) {
                if (pig.IsLittlePig()) {
                    _collider_list.Add(pig);
                    // A 1 in 10 chance also adds the little pig, without duplicates, to the
                    // GenericTarget list and starts the target at the current position if it is
                    // not already enabled.
                    if (UnityEngine.Random.Range(0, 10) == 2) {                        
                        if (!_collider_gt_list.Contains(pig)) {
                            _collider_gt_list.Add(pig);
                        }
                        if (!_gt._gt_enabled) {
                            _gt.SetTarget(transform.localPosition, 10, false);
                        }
                    }
                } else if (pig.no == ExObject.NO_PARENT && other.gameObject.name == "collider") {
                    _collider_list.Add(pig);
                }
            }
        }
    }

    public override void OnGenericTriggerExit2D(Collider2D other) {
        // Leaving the flat collider clears both flags, so landing and the short-range targets
        // stop.
        if (other.gameObject.name == "flat") {
            _parent_pig_flat_collider = false;
            _reserve_stay = false;
        } else {
            GameObject go = other.transform.parent.gameObject;
            Pig pig = go.GetComponent<Pig>();
            if (pig != null) {
                // Removal mirrors the enter checks, so each pig added is also removed.
                if (pig.IsLittlePig()) {
                    _collider_list.Remove(pig);
                } else if (pig.no == ExObject.NO_PARENT && other.gameObject.name == "collider") {
                    _collider_list.Remove(pig);
                }
            }
        }
    }
}
