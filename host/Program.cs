// The start: does Unity's part for the boot scene, which holds one object with GameLoader. It points the
// stand-ins' settings at a folder of its run (the first argument, else ./run-data), runs frames until GameLoader
// asks for its next scene or 30 seconds have passed, and prints the scene asked for.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using EvriDor.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;

string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "run-data");
Directory.CreateDirectory(folder);
Environment.SetEnvironmentVariable("UNITY_DATA_PATH", folder);
setenv("WELVABEX_DATA_DIR", folder, 1); // the native library reads the process environment

string bootScene = SceneManager.GetActiveScene().name;
new GameObject("GameLoader").AddComponent<GameLoader>();
var clock = Stopwatch.StartNew();
while (SceneManager.GetActiveScene().name == bootScene && clock.Elapsed.TotalSeconds < 30)
{
    Engine.Frame(1f / 60f);
    System.Threading.Thread.Sleep(5);
}
Console.WriteLine("scene asked for: " + SceneManager.GetActiveScene().name);

[DllImport("libc")]
static extern int setenv(string name, string value, int overwrite);
