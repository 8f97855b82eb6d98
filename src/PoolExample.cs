/*
 * Takes ten PlayerBall_01 objects from the pool and puts each at the main camera's position.
 */
using UnityEngine;
using EvriDor.Pool;

public class PoolExample : MonoBehaviour
{
    GameObject obj;
    // Use this for initialization
    void Start()
    {
        for(int i = 0; i < 10; i++)
        {
            obj = WObjectPool.Instance.GetObj("PlayerBall_01");
            obj.transform.position = Camera.main.transform.position;
        }
    }
}
