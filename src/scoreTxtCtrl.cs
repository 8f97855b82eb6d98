/*
 * Score pop-up that grows and rises, then is destroyed 0.5 s after Start.
 */
using UnityEngine;

public class scoreTxtCtrl : MonoBehaviour {
    public float speed = 650;
    private float scaleSpeed = 3;
    private float total = 0;
    // Use this for initialization
    void Start ()
    {
        DestroyObject(this.gameObject, 0.5f);
    }
	
	// Update is called once per frame
	void Update () {
        total += Time.deltaTime;
        // Scale is 3 × elapsed time, reaching 1.5 at removal; z scale stays 0.
        transform.localScale = new Vector3(scaleSpeed * total, scaleSpeed * total,0);
        // At 650 units per second along local up, it rises about 325 units in its lifetime.
        transform.Translate(Vector3.up * Time.deltaTime * speed);
	}
}
