/*
 * Small Table that runs its own state dispatch each physics step until RequestFoundation switches
 * it to the base FixedUpdate. The first step only runs Init. After that, each step records sprite
 * 0's world position in _prev_pos and then calls the handler for the current state, and Run moves
 * sprites 0 and 2 toward their targets. GetDiff reports how far sprite 0 moved during the step.
 */
using UnityEngine;

public class TableMini : Table
{
    public int _serial;
    private bool _foundation = false;

    public void Start()
    {
        _start();
        _mini = true;
    }

    public void RequestFoundation()
    {
        // This switch only turns on; nothing shown turns it off again.
        _foundation = true;
    }

    public void FixedUpdate()
    {
        if (!_initial)
        {
            Init();
            _initial = true;
        }
        else if (_foundation)
        {
            base.FixedUpdate();
        }
        else
        {
            // This is captured before any handler moves the sprite, so GetDiff measures only this
            // step's movement.
            _prev_pos = _sprite[0].transform.position;

            if(_table_state == eTABLE_STATE.NONE)
            {
                return;
            }
            else if(_table_state == eTABLE_STATE.PRE_CONVEX)
            {
                OnPreConvex();
            }
            else if(_table_state == eTABLE_STATE.CONVEX)
            {
                OnConvex();
            }
            else if(_table_state == eTABLE_STATE.PRE_CONCAVE)
            {
                OnPreConcave();
            }
            else if(_table_state == eTABLE_STATE.CONCAVE)
            {
                OnConcave();
            }
            else if(_table_state == eTABLE_STATE.EXIT)
            {
                OnExit();
            }
        }
    }

    protected override void Run(eTABLE_STATE next_state, float speed)
    {
        // Example: at speed 100 and deltaTime 0.02, each sprite moves at most 2 units and the
        // shadow scale moves 0.1, because the scale uses 5% of the speed.
        Vector2 pos = Vector2.MoveTowards(_sprite[0].transform.localPosition, _target[0], speed * Time.deltaTime);
        _sprite[0].transform.localPosition = new Vector3(pos.x, pos.y, -4.0f);

        pos = Vector2.MoveTowards(_sprite[2].transform.localPosition, _target[2], speed * Time.deltaTime);
        _sprite[2].transform.localPosition = new Vector3(pos.x, pos.y, -2.0f);

        Vector2 scale = Vector3.MoveTowards(_sprite[2].transform.localScale, _target_shadow_scale, (speed * 0.05f) * Time.deltaTime);
        // Only the x scale of the shadow animates; y stays at its default value.
        _sprite[2].transform.localScale = new Vector3(scale.x, _default_shadow_scale.y, 1.0f);

        // The exact comparisons can succeed because MoveTowards lands exactly on the target once
        // it is within one step.
        if(_sprite[0].transform.localPosition.y == _target[0].y)
        {
            if(_sprite[2].transform.localPosition.y == _target[2].y)
            {
                if(_sprite[2].transform.localScale.x == _target_shadow_scale.x)
                {
                    _table_state = next_state;
                }
            }
        }
    }

    public Vector2 GetDiff(Transform parent)
    {
        // Both points are converted into the parent's local space before subtracting, so the
        // difference is in the parent's units.
        return (Vector2)parent.InverseTransformPoint(_sprite[0].transform.position) - (Vector2)parent.InverseTransformPoint(_prev_pos);
    }
}
