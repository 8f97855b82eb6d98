// Logo, game data, sound, colours, camera, game state and global values, through the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using EvriDor.Managers;
using LitJson;
using StackingUp.Modules;
using UnityEngine;
using UnityEngine.SceneManagement;
using welvabex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Exercises the logo scene, DataManager, SoundManager, MatColorManager, CameraController,
    /// GameController and GlobalManager directly, advancing time with Frames and reading results
    /// from GameData.json, PlayerPrefs and captured console output.
    /// </summary>
    public class FrameworkTests : Stage
    {
        private string Json { get { return Path.Combine(Folder, "GameData.json"); } }

        /// <summary>
        /// Console output goes to the returned writer until the next redirect, so tests can search
        /// the log.
        /// </summary>
        private static StringWriter Capture()
        {
            var log = new StringWriter();
            Console.SetOut(log);
            return log;
        }

        /// <summary>Frames until the condition holds (background SDK threads answer through the dispatch helper).</summary>
        private static void Until(Func<bool> done)
        {
            // At most 400 frames of 0.02 s with 5 ms sleeps; the final assert fails the test on
            // timeout instead of letting it go on.
            for (int i = 0; i < 400 && !done(); i++) { Engine.Frame(0.02f); Thread.Sleep(5); }
            Assert.True(done());
        }

        [Fact]
        public void LogoWaitsForTheFirstPassThenStopsAndAsksForMainScence()
        {
            var logo = Make<LogoScene>();
            logo.logoAni = logo.gameObject.AddComponent<Animator>();
            logo.ShowLogo();
            // 0.8 s is not enough and 1.2 s is: the scene request comes in between, and the
            // animator is stopped by then.
            Frames(8, 0.1f);
            Assert.Equal("", SceneManager.GetActiveScene().name);
            Frames(4, 0.1f);
            Assert.Equal("MainScence", SceneManager.GetActiveScene().name);
            Assert.Equal(0f, logo.logoAni.speed);
        }

        [Fact]
        public void DataManagersGameDataJsonWrittenPatchedAndReadBack()
        {
            // The file holds MaxLv 73, a null skin id and only two skins, which loading repairs.
            File.WriteAllText(Json, "{\"musicVolume\":0.5,\"lv\":7,\"MaxLv\":73,\"highestScore_Stack\":42,\"currentSkinID\":null," +
                "\"skinUnlockDict\":{\"Default\":true,\"Woven\":true}}");
            Data live = DataManager.Instance.GameData;
            Data saved = JsonMapper.ToObject<Data>(File.ReadAllText(Json));
            // The loaded data and the file rewritten on load agree: MaxLv 80, skin Default, Soccer
            // and Retro appended locked, and the saved lv, score and volume kept.
            foreach (Data d in new[] { live, saved })
            {
                Assert.Equal(80, d.MaxLv);
                Assert.Equal("Default", d.currentSkinID);
                Assert.Equal(new[] { "Default", "Woven", "Soccer", "Retro" }, d.skinUnlockDict.Keys);
                Assert.Equal(new[] { true, true, false, false }, d.skinUnlockDict.Values);
                Assert.Equal(7, d.lv);
                Assert.Equal(42, d.highestScore_Stack);
                Assert.Equal(0.5, d.musicVolume);
            }
            DataManager.Instance.HighestScore_Stack = 20; // a first round under the saved best
            Assert.Equal(42, live.highestScore_Stack);
        }

        [Fact]
        public void DataManagerFillsAnEmptySkinTableAndAMissingFile()
        {
            // An empty skin table is refilled with the four skins, Woven locked, while lv 3 is
            // kept.
            File.WriteAllText(Json, "{\"lv\":3,\"skinUnlockDict\":{}}");
            DataManager dm = DataManager.Instance;
            Assert.Equal(4, dm.GameData.skinUnlockDict.Count);
            Assert.False(dm.GameData.skinUnlockDict["Woven"]);
            Assert.Equal(3, dm.GameData.lv);

            File.Delete(Json);
            // With no file, OnSingletonInit writes a fresh one: MaxLv 80, lv 1, Default unlocked.
            dm.OnSingletonInit();
            Data saved = JsonMapper.ToObject<Data>(File.ReadAllText(Json));
            Assert.Equal(80, saved.MaxLv);
            Assert.Equal(1, saved.lv);
            Assert.True(saved.skinUnlockDict["Default"]);
        }

        [Fact]
        public void DataManagerLevelBestScoreProfileBoardAndAds()
        {
            // The SDK is initialised before DataManager is used, and the console is captured first
            // so the user-info log line can be awaited.
            SdkLoader.init();
            StringWriter log = Capture();
            DataManager dm = DataManager.Instance;
            Assert.Equal(1, dm.CurrentLevelID);
            dm.SetLevelID(5);
            // SetLevelID also records level 5 under HighestLevel in PlayerPrefs.
            Assert.Equal(5, PlayerPrefs.GetInt("HighestLevel"));

            dm.HighestScore_Stack = 30;
            // A lower score does not replace the best: 30 then 20 leaves 30.
            dm.HighestScore_Stack = 20;
            Assert.Equal(30, dm.HighestScore_Stack);
            Assert.Null(dm.WeekRankInfo);
            bool sent = false;
            // A score submitted to the rank service reaches DataManager as well: the best becomes
            // 77 and the week board's first entry holds "77".
            GameRank.submitRankScore(DataManager.rankID, "77", code => sent = code == 0);
            Until(() => sent);
            Assert.Equal(77, dm.HighestScore_Stack);
            Assert.Equal("77", dm.WeekRankInfo[0].score);

            UserInfo info = dm.UserInfo;
            info.userName = "Ann";
            // Assigning the changed info back submits it; the wait is for the success log line.
            dm.UserInfo = info;
            Until(() => log.ToString().Contains("submit USER INFO SUCCESS"));
            Assert.Equal("Ann", dm.UserInfo.userName);

            // No ad type can show here.
            foreach (DataManager.AdsType type in Enum.GetValues(typeof(DataManager.AdsType)))
                Assert.False(dm.IsAdsCanShow(type));
        }

        private static SoundManager Sounds()
        {
            SoundAssets();
            // Slice_1 to Slice_3 form a group of three under the name Slice.
            foreach (string clip in new[] { "Freeze", "Slice_1", "Slice_2", "Slice_3" })
                Resources.Add("Audios/" + clip, new AudioClip());
            return SoundManager.Instance;
        }

        private static AudioSource Source(SoundManager sm, string type)
        {
            // Each AudioSourceType has a child named after it carrying its AudioSource.
            return sm.transform.Find(type).GetComponent<AudioSource>();
        }

        [Fact]
        public void SoundPlaysLoopsSetsVolumesIntoGameDataAndStops()
        {
            SoundManager sm = Sounds();
            sm.PlaySfx(SoundManager.AudioSourceType.BgMusic, "Freeze", true);
            // A group name without an index plays the group's first clip.
            sm.PlaySfx(SoundManager.AudioSourceType.UI, "Slice");
            AudioSource music = Source(sm, "BgMusic"), ui = Source(sm, "UI");
            Assert.Equal("Freeze", music.clip.name);
            Assert.True(music.loop && music.isPlaying);
            Assert.Equal("Slice_1", ui.clip.name);

            // Volumes go both to the sources and to GameData's musicVolume and sfxVolume.
            sm.AdjustMusicVolume(0.25f);
            sm.AdjustSfxVolume(0.5f);
            Assert.Equal(0.25f, music.volume);
            Assert.Equal(0.5f, ui.volume);
            Assert.Equal(0.25, DataManager.Instance.GameData.musicVolume);
            Assert.Equal(0.5, DataManager.Instance.GameData.sfxVolume);

            // Stopping UI leaves the music playing; StopAllSfx stops it too.
            sm.StopSfx(SoundManager.AudioSourceType.UI);
            Assert.False(ui.isPlaying);
            Assert.True(music.isPlaying);
            sm.StopAllSfx();
            Assert.False(music.isPlaying);
        }

        [Fact]
        public void SoundClampsAnIndexPastTheGroupToItsLastClip()
        {
            SoundManager sm = Sounds();
            AudioSource slice = Source(sm, "StackingUp_Slice");
            Assert.Equal(3, sm.GetClipListLength("Slice"));
            // The index is zero-based: 1 gives Slice_2; 5 is past the three clips and plays the
            // last, Slice_3, at pitch 1.5.
            sm.PlaySfx(SoundManager.AudioSourceType.StackingUp_Slice, "Slice", 1);
            Assert.Equal("Slice_2", slice.clip.name);
            sm.PlaySfx(SoundManager.AudioSourceType.StackingUp_Slice, "Slice", 5, 1.5f);
            Assert.Equal("Slice_3", slice.clip.name);
            Assert.Equal(1.5f, slice.pitch);
        }

        /// <summary>
        /// Red, blue and green; halfway between red and blue is (0.5, 0, 0.5).
        /// </summary>
        private static readonly Color A = new Color(1, 0, 0), B = new Color(0, 0, 1), C = new Color(0, 1, 0);

        [Fact]
        public void ColoursStepThroughThePaletteAndSwitchTheBackgroundAtItsEnd()
        {
            var setter = Make<DataSetter>();
            // One palette A, B, A with a green top and blue bottom background.
            setter.colorDataList = new List<ColorData> { new ColorData(new[] { A, B, A }, 2) { bgTopColor = C, bgBottomColor = B } };
            MatColorManager colours = MatColorManager.Instance;
            colours.ResetGradientData();
            Assert.Equal(A, colours.StackColor);
            colours.SetBackgroundColor(false);
            Assert.Equal(C, colours.BgTopColor);
            Assert.Equal(B, colours.BgBottomColor);

            var steps = new List<Color>();
            var switched = new List<bool>();
            // Traced from A: the midpoint, B, the midpoint, then A with the background switch
            // reported, A twice more, then the midpoint again.
            for (int i = 0; i < 7; i++)
            {
                colours.ColorGradient(out bool bg);
                steps.Add(colours.StackColor);
                switched.Add(bg);
            }
            Color half = new Color(0.5f, 0, 0.5f);
            Assert.Equal(new[] { half, B, half, A, A, A, half }, steps);
            Assert.Equal(new[] { false, false, false, true, false, false, false }, switched);
        }

        [Fact]
        public void ColoursTestListBeginIndexDirectionAndRandomBackground()
        {
            var setter = Make<DataSetter>();
            // Test mode with begin index 1 uses the second test palette, A and B, and its blue
            // top.
            setter.isColorTesting = setter.setBeginColorData = true;
            setter.beginColorListIndex = 1;
            setter.testColorDataList = new List<ColorData> { new ColorData(new[] { C, C }, 1), new ColorData(new[] { A, B }, 1) { bgTopColor = B } };
            setter.backgroundColors = new[] { A, B, C };
            MatColorManager colours = MatColorManager.Instance;
            colours.ResetGradientData();
            colours.SetBackgroundColor(false);
            Assert.Equal(B, colours.BgTopColor);
            Color first = colours.StackColor;
            // The first colour is A or B, and the next step turns to the other one.
            Assert.Contains(first, new[] { A, B });
            colours.ColorGradient(out bool _);
            Assert.Equal(first == A ? B : A, colours.StackColor);

            // The random bottom is the colour two places after the top, wrapping: a top at index 0
            // (A) gives index 2 (C).
            colours.SetBackgroundColor(true);
            int top = Array.IndexOf(setter.backgroundColors, colours.BgTopColor);
            Assert.Equal(setter.backgroundColors[(top + 2) % 3], colours.BgBottomColor);
        }

        private static CameraController Cameras()
        {
            SoundAssets();
            var holder = new GameObject("CameraHolder");
            var cam = new GameObject("Main Camera").AddComponent<UnityEngine.Camera>();
            cam.transform.SetParent(holder.transform);
            // The camera sits at an offset and angle under the holder, and CameraController goes
            // on the holder, which is what moves.
            cam.transform.localPosition = new Vector3(8f, 9.5f, 8f);
            cam.transform.localRotation = Quaternion.Euler(new Vector3(42.5f, 225f, 0f));
            holder.AddComponent<CameraController>();
            return CameraController.Instance;
        }

        [Fact]
        public void CameraEasesToTheTargetsHeightThenStopsFollowing()
        {
            CameraController camera = Cameras();
            var target = new GameObject("Top");
            target.transform.position = new Vector3(3f, 10f, 0f);
            camera.FollowTarget(target.transform);
            // One 0.1 s frame moves the holder halfway up to the target's height, to y 5, while x
            // and z stay 0.
            Frames(1, 0.1f);
            Assert.Equal(new Vector3(0f, 5f, 0f), camera.transform.position);
            Assert.True(camera.GetFollowStackStatus());
            Frames(60, 0.1f);
            // After 60 more frames it reaches y 10 and following turns off.
            Assert.Equal(new Vector3(0f, 10f, 0f), camera.transform.position);
            Assert.False(camera.GetFollowStackStatus());
        }

        [Fact]
        public void CameraZoomsOutUntilTheCheckPointShowsAndResets()
        {
            CameraController camera = Cameras();
            UnityEngine.Camera cam = camera.transform.GetChild(0).GetComponent<UnityEngine.Camera>();
            Frames(1);
            camera.transform.position = new Vector3(0f, 20f, 0f);
            // Following itself, then zooming out, which turns following off.
            camera.FollowTarget(camera.transform);
            camera.ZoomOut();
            Assert.False(camera.GetFollowStackStatus());
            Frames(60, 0.05f);
            float y = camera.transform.position.y, size = cam.orthographicSize;
            // After 3 s the holder is between y 12 and 19, the view has grown past size 6, and the
            // point at y -4 is on screen above the bottom edge.
            Assert.InRange(y, 12f, 19f);
            Assert.True(size > 6f);
            Assert.True(cam.WorldToScreenPoint(new Vector3(0f, -4f, 0f)).y > 0f);
            Frames(5, 0.05f);
            // Zooming has stopped: five more frames keep the size.
            Assert.Equal(size, cam.orthographicSize);

            camera.ResetCamera();
            // Reset puts the holder at (0, 1.5, 0) with size 5.
            Assert.Equal(new Vector3(0f, 1.5f, 0f), camera.transform.position);
            Assert.Equal(5f, cam.orthographicSize);
        }

        [Fact]
        public void EscapeOnAndroidOpensTheExitDialogAndConfirmingQuits()
        {
            SoundAssets();
            GameController unused = GameController.Instance;
            // On the default platform Escape does nothing.
            Engine.PressKey(KeyCode.Escape);
            Frames(2);
            Assert.False(Engine.QuitRequested);
            Engine.Platform = RuntimePlatform.Android;
            Frames(1);
            // The platform change alone does not quit; the next Escape on Android asks to quit
            // within one frame.
            Assert.False(Engine.QuitRequested);
            Engine.PressKey(KeyCode.Escape);
            Frames(1);
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void GameStatePauseStopsTimeAndTheOtherStatesRestoreIt()
        {
            SoundAssets();
            GameController game = GameController.Instance;
            Assert.Equal(GameController.GameState.Normal, game.CurGameState);
            game.OnPauseGame();
            // Time.time stays put over three frames while paused.
            float time = Time.time;
            Frames(3);
            Assert.Equal(time, Time.time);
            Assert.Equal(GameController.GameState.Pause, game.CurGameState);
            game.OnResumeGame();
            Assert.Equal((1f, GameController.GameState.Playing), (Time.timeScale, game.CurGameState));
            game.OnGameEnd();
            Assert.Equal(GameController.GameState.End, game.CurGameState);
            // Pausing after the end and then restarting still brings back timeScale 1 and Playing.
            game.OnPauseGame();
            game.OnRestartGame();
            Assert.Equal((1f, GameController.GameState.Playing), (Time.timeScale, game.CurGameState));
            game.OnNormal(GameController.GamePlayMode.StackingUp);
            Assert.Equal(GameController.GameState.Normal, game.CurGameState);
        }

        [Fact]
        public void GlobalValuesKeepBestScoresInPlayerPrefsReadSwitchesAndBuildTheUI()
        {
            SoundAssets();
            // Seeded before GlobalManager starts: best 50, ini best 30, music off.
            PlayerPrefs.SetInt("playerHighestScore", 50);
            PlayerPrefs.SetInt("PlayerIniHighScr", 30);
            PlayerPrefs.SetInt("IsMusic", 0);
            GameObject ui = Prefab("Prefabs/UI/UI_StackingUp", typeof(StackMainUI));
            GlobalManager global = GlobalManager.Instance;
            Assert.Same(DataManager.Instance, global.dataManager);
            Assert.False(global.IsMusicPlay);
            // Sound is on, since only IsMusic was set.
            Assert.True(global.IsSoundPlay);

            // 40 under 50 keeps the best; 70 raises it and writes it to PlayerPrefs.
            global.PlayerScore = 40;
            Assert.Equal((40, 50), (global.PlayerScore, global.PlayerHighestScore));
            global.PlayerScore = 70;
            Assert.Equal(70, PlayerPrefs.GetInt("playerHighestScore"));
            // The same holds for ini scores: 20 keeps 30, and 35 replaces it.
            global.PlayerIniScore = 20;
            Assert.Equal(30, global.PlayerIniHighScr);
            global.PlayerIniScore = 35;
            Assert.Equal(35, PlayerPrefs.GetInt("PlayerIniHighScr"));

            global.InitializeUI();
            Assert.NotNull(global.stackMainUI);
            // InitializeUI builds its own StackMainUI instead of reusing the seeded prefab object.
            Assert.NotSame(ui, global.stackMainUI.gameObject);
        }
    }
}
