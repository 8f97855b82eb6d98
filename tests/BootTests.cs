// The boot scene's GameLoader, as the host example runs it, and behind the signature check.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using EvriDor.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using welvabex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Checks GameLoader two ways: as a separate process whose printed output and saved PlayerPrefs
    /// are inspected, and in this process by calling its non-public Init while a local HTTP
    /// listener answers the switch request.
    /// </summary>
    public class BootTests : Stage
    {
        private string RunHost()
        {
            // The host gets the Host.dll beside the test binaries and Folder as arguments; shell
            // execute must be off for standard output to be redirected.
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" \"{Folder}\"")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            using (Process host = Process.Start(start))
            {
                // Reading all output before WaitForExit keeps the host from stalling on a full
                // output pipe while the test waits for it to exit.
                string output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                return output;
            }
        }

        /// <summary>PlayerPrefs as the file in Folder holds it now (the stand-in reloads on a change of folder).</summary>
        private void ReloadPrefs()
        {
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Folder, "elsewhere"));
            // The result is ignored: the read only makes PlayerPrefs notice the first folder
            // change, so the read after switching back loads the file the host wrote.
            PlayerPrefs.HasKey("x");
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Folder);
        }

        [Fact]
        public void RefusedStartShowsToastSeedsRewardsOnceAndAsksForBuildingBlock()
        {
            string first = RunHost();
            Assert.Contains("[toast] 签名无效", first);
            Assert.Contains("scene asked for: BuildingBlock", first);
            ReloadPrefs();
            Assert.Equal(0, PlayerPrefs.GetInt("HongBao_isOpen"));
            // GetFloat also yields 0 for an absent key, so HasKey is what proves the first start
            // wrote this value.
            Assert.True(PlayerPrefs.HasKey("HongBao_currentMoney"));
            Assert.Equal(0f, PlayerPrefs.GetFloat("HongBao_currentMoney"));
            Assert.Equal(0, PlayerPrefs.GetInt("HongBao_indexByGame"));
            Assert.Equal(0, PlayerPrefs.GetInt("HongBao_isGame"));

            // Non-zero values are planted before a second start; both survive it, so a later start
            // does not reset them to zero.
            PlayerPrefs.SetFloat("HongBao_currentMoney", 2.5f);
            PlayerPrefs.SetInt("HongBao_indexByGame", 3);
            Assert.Contains("scene asked for: BuildingBlock", RunHost());
            ReloadPrefs();
            Assert.Equal(2.5f, PlayerPrefs.GetFloat("HongBao_currentMoney"));
            Assert.Equal(3, PlayerPrefs.GetInt("HongBao_indexByGame"));
        }

        [Fact]
        public void InitBehindTheCheckSetsUpProfileGoodsBoardsAndReadsTheSwitch()
        {
            var listener = new HttpListener();
            int port = 0;
            // Ports are tried upward from 18000 until Start succeeds; after a failure a fresh
            // listener replaces the old one so it does not keep the prefix that failed.
            for (int p = 18000; port == 0; p++)
            {
                try { listener.Prefixes.Add($"http://127.0.0.1:{p}/"); listener.Start(); port = p; }
                catch (HttpListenerException) { listener = new HttpListener(); }
            }
            string asked = null;
            // The thread answers exactly two requests in order and keeps the last path in asked;
            // as a background thread it cannot keep the test process alive if the second request
            // never comes.
            new Thread(() =>
            {
                // The switch's answer, then a page that is no JSON (a proxy's error page, say).
                foreach (string answer in new[] { "{\"code\":\"0\",\"data\":\"1\"}", "<html>502</html>" })
                {
                    HttpListenerContext context = listener.GetContext();
                    asked = context.Request.Url.PathAndQuery;
                    byte[] body = Encoding.UTF8.GetBytes(answer);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            Environment.SetEnvironmentVariable("WWW_HOST_MAP", $"gameswitch.example=http://127.0.0.1:{port}");
            var log = new StringWriter();
            Console.SetOut(log);

            SoundAssets();
            GameLoader loader = Make<GameLoader>();
            // Init is what the signature check runs when it passes.
            typeof(GameLoader).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(loader, null);
            string boot = SceneManager.GetActiveScene().name;
            // Runs up to 600 frames of 1/60 s, sleeping 5 ms each so the listener thread can
            // answer, and stops as soon as the active scene differs from boot; boot is captured,
            // so reassigning it later changes what the second wait compares against.
            void UntilTheSceneIsAskedFor()
            {
                for (int i = 0; i < 600 && SceneManager.GetActiveScene().name == boot; i++)
                {
                    Engine.Frame(1f / 60f);
                    Thread.Sleep(5);
                }
            }
            UntilTheSceneIsAskedFor();

            Assert.Equal("BuildingBlock", SceneManager.GetActiveScene().name);
            // With UnityEngine's object equality this also fails if the loader was destroyed
            // during the scene change.
            Assert.True(loader != null);
            Assert.Equal("/api/get_game_switch?game=" + LyGames.getPrjectId(), asked);
            Assert.Equal(1, PlayerPrefs.GetInt("HongBao_isOpen"));
            Assert.Equal(GameController.GameState.Normal, GlobalManager.Instance.gameCtrl.CurGameState);
            Assert.Matches("^游客[0-9]{4}$", GameRank.getSelfInfo(EvriDor.Tools.Tools.mode_id).userName);
            Assert.Equal(50, GameRank.getSelfGoods(EvriDor.Tools.Tools.mode_id, 1001, -1));
            Assert.Equal(0, GameRank.getSelfGoods(EvriDor.Tools.Tools.mode_id, 1002, -1));
            // Splitting on the message and subtracting one counts its occurrences: exactly two
            // successful rank updates.
            Assert.Equal(2, log.ToString().Split("UpdateRankInfo retCode: 0").Length - 1);

            boot = "Boot";
            // Back in the Boot scene, restarting SendGet by name gets the listener's second,
            // non-JSON answer; the scene is still asked for, and HongBao_isOpen drops from the 1
            // set above to 0.
            SceneManager.LoadScene(boot);
            Engine.Frame(1f / 60f);
            loader.StartCoroutine("SendGet");
            UntilTheSceneIsAskedFor();
            Assert.Equal("BuildingBlock", SceneManager.GetActiveScene().name);
            Assert.Equal(0, PlayerPrefs.GetInt("HongBao_isOpen"));
        }
    }
}
