// Part of the Unity engine stand-in, with no Unity counterpart: the host's entry. Unity runs the
// frames and reads the devices itself; here the host calls Frame and sets the input state.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>What Application.platform answers.</summary>
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;

        /// <summary>What Input.mousePosition answers (pixels, bottom-left origin).</summary>
        public static Vector3 MousePosition;

        /// <summary>True once the code called Application.Quit().</summary>
        public static bool QuitRequested { get; internal set; }

        internal static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysQueued = new HashSet<KeyCode>();

        /// <summary>The key goes down (and up again) in the next frame: Input.GetKeyDown is true then.</summary>
        public static void PressKey(KeyCode key) { keysQueued.Add(key); }

        internal static readonly HashSet<int> mouseButtonsPressed = new HashSet<int>();
        private static readonly HashSet<int> mouseButtonsQueued = new HashSet<int>();

        /// <summary>The mouse button goes down (and up again) in the next frame: Input.GetMouseButtonDown is true then.</summary>
        public static void PressMouseButton(int button) { mouseButtonsQueued.Add(button); }

        /// <summary>
        /// Runs one frame of deltaTime seconds (real time): pending Starts, FixedUpdate (none while
        /// Time.timeScale is 0), Update, due coroutines and Invokes, LateUpdate, OnPostRender, then
        /// the destroys due and a requested scene load.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            keysPressed.Clear();
            keysPressed.UnionWith(keysQueued);
            keysQueued.Clear();
            mouseButtonsPressed.Clear();
            mouseButtonsPressed.UnionWith(mouseButtonsQueued);
            mouseButtonsQueued.Clear();

            World.RunStarts();
            if (Time.timeScale > 0f) World.RunMessage("FixedUpdate");
            World.RunMessage("Update");
            Coroutines.Resume();
            Coroutines.RunInvokes();
            World.RunMessage("LateUpdate");
            World.RunPostRender();
            World.EndOfFrame();
        }
    }
}
