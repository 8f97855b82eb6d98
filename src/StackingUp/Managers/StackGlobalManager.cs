/*
 * Singleton whose initialization hook runs the base setup, then caches the StackGameController and
 * CameraController singleton instances in private fields.
 */
using UnityEngine;
using EvriDor;
using EvriDor.Managers;

namespace StackingUp.Managers
{
    [System.Obsolete("Use GlobalManager")]
    public class StackGlobalManager : WSingleton<StackGlobalManager>
    {
        private StackGameController gameController;
        private CameraController camController;

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            gameController = WMonoSingleton<StackGameController>.Instance;
            camController = WMonoSingleton<CameraController>.Instance;
        }
    }
}
