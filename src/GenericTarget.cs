/*
 * Provides a timed trigger circle that calls little pigs toward a point. Init adds a trigger
 * collider and a kinematic rigidbody and parks the circle 5000 units away along x. SetTarget moves
 * the object, re-centres the circle and starts a timer. When the timer runs out, GtUpdate releases
 * the pigs, parks the circle again and may destroy the object. Callover and Release act on the
 * pigs in the shared list, and subclasses react to contacts through the trigger hooks.
 */
using UnityEngine;
using System.Collections;

public class GenericTarget : ExObject {
	public bool _gt_enabled = false;
	public const int PRIORITY_PARENT_SLEEP = 0;
	public const int PRIORITY_FRIENDS_FORCE = 1;
	public const int PRIORITY_BUTTERFLY = 2;
	public const int PRIORITY_PARENT_SITTING = 3;
	public const int PRIORITY_ITEM = 4;
	public const int PRIORITY_FRIENDS = 5;

	public int _priority;
	public Utils.ePURPOSE _purpose;	
	public float _elapsed_time = 0;
	private float _end_time;
	private bool _auto_destroy;
	ArrayList _little_pig = new ArrayList();

	public void Init(int layer, int radius, ArrayList list, int n, int priority)
	{
		no = n;
		_purpose = Utils.ePURPOSE.PARENT;
		// The purpose is PARENT unless no is 69 or the object is a chick or duck.
		if (no == 69)
		{
			_purpose = Utils.ePURPOSE.BUTTERFLY;
		}
		else if(IsChickOrDuck())
		{
			_purpose = Utils.ePURPOSE.FRIEND;
		}
		_priority = priority;
		_little_pig = list;
		this.gameObject.AddComponent<CircleCollider2D>();
		CircleCollider2D cc2 = this.gameObject.GetComponent<CircleCollider2D>();
		cc2.gameObject.layer = layer;
		cc2.radius = radius;
		cc2.isTrigger = true;
		cc2.offset = new Vector2(5000, 0);

		// A kinematic Rigidbody2D lets the trigger report contacts without being moved by physics.
		Rigidbody2D rb = this.gameObject.AddComponent<Rigidbody2D>();
		rb.isKinematic = true;
        _gt_enabled = false;
    }

    public void SetList(ArrayList list)
    {
        // The list is shared by reference, so pigs added to it later are also called.
        _little_pig = list;
    }

    public void ChgRadius(int radius)
    {
        CircleCollider2D cc2 = this.gameObject.GetComponent<CircleCollider2D>();
        cc2.radius = radius;
    }

    public void ChgPriority(int priority)
    {
        _priority = priority;
    }

    void Update()
    {
        GtUpdate();
    }
	public void GtUpdate () {
		// An _end_time of zero means no timer is running. EndTarget sets it back to zero, so
		// expiry fires once per SetTarget.
		if (_end_time > 0)
		{
			_elapsed_time += Time.deltaTime;
			if(_elapsed_time > _end_time)
			{
				Release();
				EndTarget();
				// The radius is dropped at once, so no contacts occur during the 0.5-second wait
				// before destruction.
				if(_auto_destroy)
				{
					CircleCollider2D cc2 = this.gameObject.GetComponent<CircleCollider2D>();
					cc2.radius = 0;
					Destroy(this.gameObject, 0.5f);
				}
			}
		}
    }
	public void SetTarget(Vector2 pos, float end_time, bool auto_destroy)
	{
		this.transform.localPosition = pos;
		_end_time = end_time;
		_elapsed_time = 0;
		_auto_destroy = auto_destroy;
		CircleCollider2D cc2 = this.gameObject.GetComponent<CircleCollider2D>();
		cc2.offset = new Vector2(0, 0);
		_gt_enabled = true;
	}

	public void EndTarget()
	{
		_end_time = 0;
		_elapsed_time = 0;
		CircleCollider2D cc2 = this.gameObject.GetComponent<CircleCollider2D>();
		cc2.offset = new Vector2(5000, 0);
        _gt_enabled = false;
    }

    public void Callover()
    {
        for (int i = 0; i < _little_pig.Count; i++)
        {
            LittlePig pig = (LittlePig)_little_pig[i];
            // Null entries and pigs that are not running are skipped.
            if (pig != null && pig.running == true)
            {
                pig.Callover(this, _purpose);
            }
        }
    }

    public void Release()
    {
        for (int i = 0; i < _little_pig.Count; i++)
        {
            LittlePig pig = (LittlePig)_little_pig[i];
            if (pig != null && pig.running == true)
            {
                pig.FinishCallover();
            }
        }
    }
	public float GetElapsedTime()
	{
		return _elapsed_time;
	}

	public void InitElapsedTime()
	{
		_elapsed_time = 0;
	}

    public virtual void OnGenericTriggerEnter2D(Collider2D other)
    {

	}

	public virtual void OnGenericTriggerExit2D(Collider2D other)
    {

	}
}
