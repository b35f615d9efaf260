/*
 * Runs one pooled food item, which is parked hidden 300 units left of the left area limit between
 * uses. Appear shows it at a point with a per-type trigger circle and plays its opening. It
 * becomes NORMAL when that ends, and from then on its z follows ZOrderManager. Eating drops the
 * trigger and keeps the item on the eater for eatup_count ticks, then End parks it again.
 * EffectEating plays the happy particle and floating text, and little pigs overlapping the item
 * are kept in _collider_list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (CircleCollider2D))]
public class Food : StateObject {
    public enum eFOOD_STATE
    {
        NONE,
        APPEAR,
        NORMAL,
        EATING
    };

    /// <summary>
    /// Trigger offset and radius per food type, indexed by (int)_type in Appear, so every type
    /// passed in must be below 7. Type 1 is shifted by (-3,-2) and type 3 uses radius 25.
    /// </summary>
    static Vector2[] CENTER = new Vector2[]
    {
        new Vector2(  0,  0),
        new Vector2( -3, -2),
        new Vector2(  0 , 0),
        new Vector2(  0 , 0),
        new Vector2(  0 , 0),
        new Vector2(  0 , 0),
        new Vector2(  0 , 0)
    };
    static int[] RADIUS = new int[]
    {
        20,
        20,
        20,
        25,
        20,
        20,
        20
    };

    public Data.eFOOD_TYPE _type = Data.eFOOD_TYPE.NONE;
    public eFOOD_STATE _food_state;
    public bool _food_mini;

    private ZOrderManager _zoder;

    Script_SpriteStudio_Root _sprite;
    AreaLimit _area_limit_l_top, _area_limit_r_btm;
    ArrayList _collider_list = new ArrayList();
    GameObject _eating_obj;
    ParticleSystem _effect;
    AddPointText _ap;
    Vector2 _default_effect_scale;
    int _sign;
    int _eating_count;
    Transform _default_parent;

    void Start () {
        no = 68;

        d = GameObject.Find("Manager").GetComponent<Data>();

        _zoder = GameObject.Find("Character").GetComponent<ZOrderManager>();

        _state = eSTATE.STAY;
        _stay_state = eSTAY.NORMAL;

        _sprite = Utils.GetChildSpriteStudioRoot(this.gameObject, "food");
        _sprite.HideSetForce(_sprite.IDGetParts("root"), true, true);

        _area_limit_l_top = GameObject.Find("Character/Camera/View/AREA_LIMIT_L_TOP").GetComponent<AreaLimit>();
        _area_limit_r_btm = GameObject.Find("Character/Camera/View/AREA_LIMIT_R_BOTTOM").GetComponent<AreaLimit>();
        _ap = GameObject.Find("Character/Camera/View/add_point_food").GetComponent<AddPointText>();
        _ap.Init(this.gameObject);
        _default_parent = this.transform.parent;
        // The radius starts at zero, so nothing collides before the first Appear sets the per-type
        // size.
        _collider = this.gameObject;
        CircleCollider2D cc2 = GetComponent<CircleCollider2D>();
        cc2.radius = 0;

        _food_mini = false;
        this.transform.localPosition = new Vector2(_area_limit_l_top.transform.localPosition.x - 300, transform.localPosition.y);
        _default_scale = transform.localScale;

        _effect = Instantiate(Resources.Load<ParticleSystem>("prefab/EffectHappy"));
        // Assigning transform.parent keeps the world transform and so changes localScale. The
        // prefab scale is saved before the assignment, reapplied after it, and kept as the base
        // for EffectEating.
        Vector3 lspd = _effect.transform.localScale;
        _effect.transform.parent = Utils.ViewObj().transform;
        _effect.transform.localScale = lspd;
        _default_effect_scale = lspd;
    }

    void FixedUpdate()
    {
        if (running == false) return;
		
        if (_food_state == eFOOD_STATE.APPEAR)
        {
            if (_sprite.AnimationCheckPlay() == false)
            {
                _food_state = eFOOD_STATE.NORMAL;
            }
        }
        else if (_food_state == eFOOD_STATE.NORMAL)
        {
            this.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _zoder._z_pos[no] - 400f);
        }
        else if (_food_state == eFOOD_STATE.EATING)
        {
            // Each tick the item moves to the eater's position, 10 units deeper in z.
            if (_eating_obj != null)
            {
                Vector3 pos = Utils.InverseToLocalPosition(_eating_obj.transform.position);
                this.transform.localPosition = new Vector3(pos.x, pos.y, pos.z + 10f);
            }

            // The count is checked before it is decremented, so End runs after eatup_count+1
            // ticks: with 2 the count reads 2, 1, then 0 on the third tick. End stops running, so
            // later ticks are skipped.
            if (_eating_count == 0)
            {
                End();
            }
            _eating_count--;
        }

    }

    public void Appear(Data.eFOOD_TYPE t, Vector2 pos)
    {
        _sprite.HideSetForce(_sprite.IDGetParts("root"), false, true);
        running = true;
        _food_mini = false;
		_type = t;
        _food_state = eFOOD_STATE.APPEAR;
        _sign = 1;
        if (Random.Range(0,2) == 0) _sign = -1;

        // Rotation and scale are reset every time, which also undoes the halving from an earlier
        // AppearMini.
        transform.localEulerAngles = new Vector3(0f, 0f, 0);
        transform.localScale = _default_scale;
        CircleCollider2D cc2 = GetComponent<CircleCollider2D>();
		cc2.offset = CENTER[(int)_type];
		cc2.radius = RADIUS[(int)_type];
        this.transform.localPosition = new Vector3(pos.x, pos.y) ;
		SetStartAnimation();
    }

    public void AppearMini(Data.eFOOD_TYPE t, Vector2 pos)
    {
        // The halving must come after Appear, because Appear restores the default scale.
        Appear(t, pos);
        _food_mini = true;
        transform.localScale = new Vector3(_default_scale.x * 0.5f, _default_scale.y * 0.5f, 1.0f);
    }

    public void Eating(GameObject eating_obj, int eatup_count)
    {        
        CircleCollider2D cc2 = GetComponent<CircleCollider2D>();
        cc2.radius = 0;
        _food_state = eFOOD_STATE.EATING;
        // Mini food plays no eating animation.
        if ((_food_mini) == false)
        {
            SetEatingAnimation();
        }
        _eating_count = eatup_count;
        if (eating_obj != null)
        {
            _eating_obj = eating_obj;
            Vector3 pos = Utils.InverseToLocalPosition(eating_obj.transform.position);
            this.transform.localPosition = new Vector3(pos.x, pos.y, pos.z + 10f);
        }
        else
        {
            // Without an eater the item stays where it is, pushed to z 2000, until the count runs
            // out.
            _eating_obj = null;
            this.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 2000);            
        }
    }

    /// <summary>
    /// Parks the item off-screen and puts it back under the parent saved in Start. It then stops
    /// and hides the sprite and stops ticking until the next Appear.
    /// </summary>
    public void End()
    {
        _food_state = eFOOD_STATE.NONE;
        this.transform.localPosition = new Vector2(_area_limit_l_top.transform.localPosition.x - 300, transform.localPosition.y);
        transform.parent = _default_parent;
        _sprite.AnimationStop();
        _sprite.HideSetForce(_sprite.IDGetParts("root"), true, true);
        running = false;
    }
	
	public void EffectEating(int happy, string msg, Vector2 pos)
	{
        _effect.transform.localPosition = new Vector3(pos.x, pos.y, _effect.transform.localPosition.z);
        // Full-size food gets an effect 1.3 times the base scale; mini food gets the base scale.
        if (_food_mini)
        {
            _effect.transform.localScale = _default_effect_scale;
        }
        else
        {
            _effect.transform.localScale = new Vector3(_default_effect_scale.x * 1.3f, _default_effect_scale.y * 1.3f, 1.0f);
		}
		_effect.Play();

        Vector3 epos = new Vector3(pos.x, pos.y, _ap.transform.localPosition.z);
        _ap.PlusWithMsg(pos, happy, 2.0f, 1.0f, Utils.Color( 255,110,110,0.9f), msg);
	}

    /// <summary>
    /// Each food type owns a 20-frame block of the run animation. The opening plays frames 12 to 24
    /// of that block at rate 1.5, for example frames 32 to 44 for type 1.
    /// </summary>
    void SetStartAnimation()
	{
		int anim = Utils.AnimationNo(_sprite, "run");
		int animsta_num = 12 + (20 * (int)_type);
		int animend_num = animsta_num + 12;
		Utils.AnimationPlay(_sprite, anim, 1, 0, 1.5f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE
			, null, animsta_num, "_start", animend_num);
	}

    /// <summary>
    /// Start and end are the same frame, 25 plus 20 times the type (45 for type 1), so only one
    /// frame is shown.
    /// </summary>
    void SetEatingAnimation()
    {
        int anim = Utils.AnimationNo(_sprite, "run");
        int animsta_num = 25 + (20 * (int)_type);
        Utils.AnimationPlay(_sprite, anim, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE
            , null, animsta_num, "_start", animsta_num);
    }

    /// <summary>
    /// Little pigs are looked up on the parent of the entering collider, and other objects are
    /// ignored. OnTriggerExit2D removes one matching entry per exit.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        GameObject o = other.transform.parent.gameObject;

        LittlePig lp = o.GetComponent<LittlePig>();
        if (lp != null)
        {
            _collider_list.Add(lp);
        }

        return;
    }

    void OnTriggerExit2D(Collider2D other)
    {
        GameObject o = other.transform.parent.gameObject;

        LittlePig lp = o.GetComponent<LittlePig>();
        if (lp != null)
        {
            _collider_list.Remove(lp);
        }

        return;
    }
}
