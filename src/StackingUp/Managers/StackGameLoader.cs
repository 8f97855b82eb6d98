/*
 * On Start, fetches the StackGlobalManager singleton instance and keeps it in a private field.
 */
using UnityEngine;

namespace StackingUp.Managers
{
    [System.Obsolete("Use GameLoader")]
    public class StackGameLoader : MonoBehaviour
    {
        private StackGlobalManager globalManager;

        private void Start()
        {
            Initialize();
        }

        private void Initialize()
        {
            globalManager = EvriDor.WSingleton<StackGlobalManager>.Instance;
        }
    }
}
