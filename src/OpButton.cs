/*
 * Empty Unity behaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class OpButton : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
