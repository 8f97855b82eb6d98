/*
 * An empty behaviour with no fields or logic of its own.
 */
using UnityEngine;

public class ChildCollider : MonoBehaviour {

}
