// The tests' common ground: each test runs in a process of its own (tests/run.sh), and its constructor points the
// stand-ins' settings at a fresh folder before the engine or the native library is first used.
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Tests
{
    public abstract class Stage
    {
        protected readonly string Folder;

        // .NET keeps its own copy of the environment on Unix: the native stand-in reads it through getenv.
        [DllImport("libc.so.6")]
        private static extern int setenv(string name, string value, int overwrite);

        protected Stage()
        {
            Folder = Path.Combine(Path.GetTempPath(), "stage-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Folder);
            Environment.SetEnvironmentVariable("WELVABEX_DATA_DIR", Folder);
            setenv("WELVABEX_DATA_DIR", Folder, 1);
        }

        /// <summary>Runs n frames of dt seconds.</summary>
        protected static void Frames(int n, float dt = 1f / 60f)
        {
            for (int i = 0; i < n; i++)
                Engine.Frame(dt);
        }

        /// <summary>A prefab in the Resources table at path, holding the given components.</summary>
        protected static GameObject Prefab(string path, params System.Type[] components)
        {
            var prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            Resources.Add(path, prefab);
            foreach (System.Type type in components)
                prefab.AddComponent(type);
            return prefab;
        }

        /// <summary>The asset SoundManager needs, which every manager start reaches.</summary>
        protected static void SoundAssets()
        {
            Prefab("Prefabs/AudioSource_Default", typeof(AudioSource));
        }

        /// <summary>A new active object holding a T.</summary>
        protected static T Make<T>(string name = null) where T : Component
        {
            return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        }
    }
}
