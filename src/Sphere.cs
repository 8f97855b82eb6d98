/*
 * Holds a static isOK flag that starts false and has no per-object logic.
 */
using UnityEngine;

public class Sphere : MonoBehaviour {
	public static bool isOK =false;
	// Use this for initialization
	void Start () {
		
	}
}
