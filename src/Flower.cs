/*
 * Runs one pooled flower as a per-tick state machine. Appear waits appear_count ticks, then shows
 * the flower and plays its opening, and the flower settles in NORMAL when that ends. In the
 * visible states its z follows ZOrderManager every tick. Pause closes and hides it in place,
 * Restart reopens it, and Exit closes it, restores its default position and deactivates it for
 * reuse. Touching a little pig, or an object whose no is 10, makes it sway.
 */
using UnityEngine;

public class Flower : ExObject {
    public const int FLOWER_MAX = 30;
    public enum eFLOWER_STATE
    {
        NONE,
        PRE_APPEAR,
        APPEAR,
        NORMAL,
        PAUSE,
        PRE_EXIT,
        EXIT
    };
    public enum eSTAYLE { NORMAL, SQUARE, HEART, START };

    /// <summary>
    /// Shared across all flowers, so each one gets a distinct no in Start (37, 38, ...) and reads
    /// its own ZOrderManager._z_pos slot.
    /// </summary>
    private static int _serial_number = 0;

    public Data.eFLOWER_TYPE _type = Data.eFLOWER_TYPE.NONE;

    private ZOrderManager _zoder;
    public eFLOWER_STATE _flower_state;

    Script_SpriteStudio_Root _sprite;
    protected CircleCollider2D _collider;
    protected float _default_collider_radius;
    int _status_count = 0;

    /// <summary>
    /// The prefab radius is saved before it is zeroed. The object ends inactive, so ticks and
    /// triggers stay off until Appear.
    /// </summary>
    void Start()
    {
        no = 37 + _serial_number++;

        _zoder = GameObject.Find("Character").GetComponent<ZOrderManager>();

        _sprite = Utils.GetChildSpriteStudioRoot(this.gameObject, "flower");
        _sprite.HideSetForce(_sprite.IDGetParts("root"), true, true);

        _default_pos = this.transform.localPosition;
        _collider = this.gameObject.GetComponent<CircleCollider2D>();
        _default_collider_radius = _collider.radius;
        _collider.radius = 0;
        gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        if (running == false) return;

        if (_flower_state == eFLOWER_STATE.PRE_APPEAR)
        {
            // The count is decremented before the test, so appear_count 3 shows the flower on the
            // third tick; the count must be positive.
            _status_count--;
            if (_status_count == 0)
            {
                _sprite.HideSetForce(_sprite.IDGetParts("root"), false, true);
                SetStartAnimation();
                _flower_state = eFLOWER_STATE.APPEAR;
            }
            this.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _zoder._z_pos[no] - 400f);
        }
        else if (_flower_state == eFLOWER_STATE.APPEAR)
        {
            if (_sprite.AnimationCheckPlay() == false)
            {
                _flower_state = eFLOWER_STATE.NORMAL;
            }
            this.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _zoder._z_pos[no] - 400f);
        }
        else if (_flower_state == eFLOWER_STATE.NORMAL)
        {
            this.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _zoder._z_pos[no] - 400f);
		}
        else if (_flower_state == eFLOWER_STATE.PAUSE)
        {
            // Unlike EXIT, this only hides the flower and stops ticking. The object stays active
            // in PAUSE so that Restart or Exit can resume it.
            if (_sprite.AnimationCheckPlay() == false)
            {
                _sprite.HideSetForce(_sprite.IDGetParts("root"), true, true);
                running = false;
            }
        }
        else if (_flower_state == eFLOWER_STATE.PRE_EXIT)
        {
            _status_count--;
            if (_status_count == 0)
            {
                SetExitAnimation();
                _flower_state = eFLOWER_STATE.EXIT;
            }
            this.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _zoder._z_pos[no] - 400f);
        }
        else if (_flower_state == eFLOWER_STATE.EXIT)
        {
            // Flags, position and visibility are reset before the object is deactivated, so the
            // next Appear starts from the same condition as after Start.
            if (_sprite.AnimationCheckPlay() == false)
            {
                _parent_collision = false;
                _core_collision = false;
                this.transform.localPosition = _default_pos;
                _sprite.HideSetForce(_sprite.IDGetParts("root"), true, true);
                _flower_state = eFLOWER_STATE.NONE;
                running = false;
                gameObject.SetActive(false);
            }
        }
    }

    public void Appear(int appear_count)
    {
        gameObject.SetActive(true);
        running = true;
        // The int overload of Random.Range excludes its upper bound, so _type is 0 to 3.
        _type = (Data.eFLOWER_TYPE)Random.Range(0, 4);
        _flower_state = eFLOWER_STATE.PRE_APPEAR;
        _side = eSIDE.LEFT;
        if (Random.Range(0, 2) == 1) _side = eSIDE.RIGHT;
        Utils.TurnTo(_side, this.transform);
        _status_count = appear_count;
        _collider.radius = _default_collider_radius;
    }

    /// <summary>
    /// The radius is zeroed so a closing flower raises no sway or collision flags.
    /// </summary>
    public void Pause()
    {
        _flower_state = eFLOWER_STATE.PAUSE;
        _collider.radius = 0;
        SetExitAnimation();
    }

    public void Restart()
    {
        running = true;
        _flower_state = eFLOWER_STATE.APPEAR;
        _sprite.HideSetForce(_sprite.IDGetParts("root"), false, true);
        _collider.radius = _default_collider_radius;
        SetStartAnimation();
    }

    public void Exit(int exit_count)
    {
        // A paused flower has already closed and stopped, so it jumps to EXIT and is reset on its
        // next tick. Otherwise it waits exit_count ticks in PRE_EXIT.
        if (_flower_state == eFLOWER_STATE.PAUSE)
        {
            _flower_state = eFLOWER_STATE.EXIT;
            running = true;
        }
        else
        {
            _flower_state = eFLOWER_STATE.PRE_EXIT;
            _status_count = exit_count;
        }
        _collider.radius = 0;
    }

    /// <summary>
    /// Each type owns an 11-frame block of the run animation. The opening spans the whole block,
    /// for example frames 22 to 32 for type 2.
    /// </summary>
    void SetStartAnimation()
    {
        int anim = Utils.AnimationNo(_sprite, "run");
        int animsta_num = 11 * (int)_type;
        int animend_num = animsta_num + 10;
        Utils.AnimationPlay(_sprite, anim, 1, 0, 2.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE
            , null, animsta_num, "_start", animend_num);
    }

    /// <summary>
    /// The sway uses frames 6 to 9 of the block, which is 28 to 31 for type 2.
    /// </summary>
    void SetSwayAnimation()
    {
        int anim = Utils.AnimationNo(_sprite, "run");
        int animsta_num = 6 + 11 * (int)_type;
        int animend_num = animsta_num + 3;
        Utils.AnimationPlay(_sprite, anim, 2, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE
            , null, animsta_num, "_start", animend_num);
    }

    /// <summary>
    /// The closing starts at the opening's first frame, ends 6 frames later and runs at rate -1.5.
    /// </summary>
    void SetExitAnimation()
    {
        int anim = Utils.AnimationNo(_sprite, "run");
        int animsta_num = 11 * (int)_type;
        int animend_num = animsta_num + 6;
        Utils.AnimationPlay(_sprite, anim, 1, 0, -1.5f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE
            , null, animsta_num, "_start", animend_num);
    }
	

	/// <summary>
	/// The checks are made on the parent of the other collider. A sway starts only in NORMAL with
	/// nothing playing, so it never cuts into the opening, the closing or a sway already running.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other) {
        GameObject o = other.transform.parent.gameObject;
        ExObject ex = o.GetComponent<ExObject>();
        if (ex != null && ex.IsLittlePig())
		{
            if (_flower_state == eFLOWER_STATE.NORMAL && _sprite.AnimationCheckPlay() == false)
            {
                SetSwayAnimation();
            }
        }
        else if (ex != null && ex.no == 10)
        {
            _parent_collision = true;
            if (_flower_state == eFLOWER_STATE.NORMAL && _sprite.AnimationCheckPlay() == false)
            {
                SetSwayAnimation();
            }
		}
        else if (o.gameObject.name == "core")
		{
			_core_collision = true;
		}
    }

	void OnTriggerExit2D(Collider2D other) {
        GameObject o = other.transform.parent.gameObject;
        ExObject ex = o.GetComponent<ExObject>();
        if (ex != null && ex.no == 10)
            _parent_collision = false;
        else if (o.gameObject.name == "core")
		{
			_core_collision = false;
		}
    }

}
