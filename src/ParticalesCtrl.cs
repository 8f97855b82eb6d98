/*
 * Destroys its object on the first frame its particle system is no longer alive.
 */
using UnityEngine;

public class ParticalesCtrl : MonoBehaviour {

    // Update is called once per frame
    void Update () {
        if (!GetComponent<ParticleSystem>().IsAlive())
        {
            Destroy(gameObject);
        }
	}
}
