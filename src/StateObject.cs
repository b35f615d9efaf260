/*
 * Keeps two two-way links between StateObjects, a geton link and a playful link, stored on both
 * partners so each can reach the other. Setting a link first clears the old one from both ends.
 * IsPlaymate accepts either partner.
 */
using UnityEngine;

public class StateObject : ExObject
{
    public GameObject _collider;

    public bool _geton_start;
    public StateObject _geton_obj;
    public StateObject _playful_obj;

    protected void InitGetonObj()
    {
        // Clears both ends, so the old partner no longer points back here.
        if(_geton_obj != null){
            _geton_obj._geton_obj    = null;
            _geton_obj._geton_start = false;
            _geton_obj              = null;
            _geton_start            = false;
        }
    }
    protected void InitPlayfulObj()
    {
        if(_playful_obj != null){
            _playful_obj._playful_obj = null;
            _playful_obj              = null;
        }
    }
    protected void SetGetonObj(StateObject other)
    {
        InitGetonObj();
        _geton_obj        = other;
        other._geton_obj  = this;
        // Only the caller's flag is set, marking which side started the pairing.
        _geton_start      = true;
    }
    protected void SetPlayfulObj(StateObject other)
    {
        InitPlayfulObj();
        _playful_obj        = other;
        other._playful_obj  = this;
    }
    public virtual Vector3 LocalPosition()
    {
        return this.transform.localPosition;
    }
    public bool IsPlaymate(StateObject obj)
    {
        // A null argument also matches while either link is unset.
        if (obj == _geton_obj || obj == _playful_obj)
        {
            return true;
        }
        return false;
    }
}
