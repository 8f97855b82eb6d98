using UnityEngine;

public class MonoSingletonExample : MonoBehaviour
{
    // Use this for initialization
    void Start () {
    }

}
