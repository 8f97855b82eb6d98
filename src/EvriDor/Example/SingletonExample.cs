/*
 * Shows a plain singleton: on start it logs through the DebugMgr instance reached via
 * WSingleton<DebugMgr>.Instance.
 */
using UnityEngine;
namespace EvriDor.Example
{

    public class SingletonExample : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            WSingleton<DebugMgr>.Instance.ToLog();
        }

        private class DebugMgr : WSingleton<DebugMgr>
        {
            /// <summary>
            /// Private, so code outside DebugMgr cannot create it with new.
            /// </summary>
            private DebugMgr() { }

            public void ToLog()
            {
                Debug.Log("singleton");
            }
        }
    }
}
