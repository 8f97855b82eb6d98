/*
 * Hands its own object back to the shared object pool three seconds after it starts.
 */
using System.Collections;
using UnityEngine;
using EvriDor.Pool;

public class PoolClearBall : MonoBehaviour
{
    
    // Use this for initialization
    void Start()
    {
        StartCoroutine(ClearCube());
    }

    IEnumerator ClearCube()
    {
        yield return new WaitForSeconds(3f);
        WObjectPool.Instance.RecycleObj(this.gameObject);
    }
}
