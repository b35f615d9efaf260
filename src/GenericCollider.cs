/*
 * Relays this object's trigger enter and exit events to the GenericTarget set by Init, which must
 * be called first.
 */
using UnityEngine;

public class GenericCollider : MonoBehaviour {
    public GenericTarget _gt;
    public void Init(GenericTarget g) { _gt = g; } 

    void OnTriggerEnter2D(Collider2D other) {
        _gt.OnGenericTriggerEnter2D(other);
    }

    void OnTriggerExit2D(Collider2D other) {
        _gt.OnGenericTriggerExit2D(other);
    }
}
