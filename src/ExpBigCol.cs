/*
 * Hides its object 0.8 s after each enable, so it can be shown again.
 */
using UnityEngine;

public class ExpBigCol : MonoBehaviour {
	void OnEnable()
	{
		Invoke("NoActive", 0.8f);
	}
	void NoActive()
	{
		gameObject.SetActive(false);
	}
	// Use this for initialization
	void Start () {
		
	}
}
