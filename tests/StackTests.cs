// The StackingUp screens, the pieces, the looks.
using System.Collections.Generic;
using System.IO;
using System.Threading;
using EvriDor.Managers;
using EvriDor.Modules;
using EvriDor.Tools;
using PathologicalGames;
using StackingUp.Managers;
using StackingUp.Modules;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using welvabex;
using Xunit;
using State = EvriDor.Managers.GameController.GameState;

namespace Tests
{
    public class StackTests : Stage
    {
        /// <summary>
        /// Two avatar sprites; the rank rows pick one by index, 0 for the offline row and 1 for a
        /// headImgUrl of "1".
        /// </summary>
        private readonly Sprite[] avatars = { new Sprite(), new Sprite() };

        /// <summary>
        /// Makes a named child under parent, active or not; panels are made inactive so the tests
        /// can see when the game shows them.
        /// </summary>
        private static GameObject Child(GameObject parent, string name, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            go.SetActive(active);
            return go;
        }

        private static T Child<T>(GameObject parent, string name, bool active = true) where T : Component
        {
            return Child(parent, name, active).AddComponent<T>();
        }

        private static State GameState => GameController.Instance.CurGameState;

        /// <summary>
        /// The only skin colours: Red is the background top and Blue the bottom.
        /// </summary>
        private static readonly Color Red = new Color(1, 0, 0), Blue = new Color(0, 0, 1);

        /// <summary>The StackingUp scene: DataSetter with the revive prices and three skins, the UI prefab with its
        /// panels, the clips, the camera holder, the background, the two spawn pools, the Default skin's piece (4×1×4)
        /// and the match effect, and the round's controller, started by one frame of no time with the SDK's
        /// dispatcher running (GameLoader.Init, behind the signature check). Gives the live UI.</summary>
        private StackMainUI Scene(params int[] revivePrices)
        {
            SoundAssets();
            // Clips for the sounds a round plays, registered by name; tests read a source's clip
            // name to see which one played.
            foreach (string clip in new[] { "btnMusic", "BeginGame", "Restart", "BrickScrape", "BrickSlice", "PerfectFreeze_1", "PerfectFreeze_2" })
                Resources.Add("Audios/" + clip, new AudioClip());
            GameObject ui = Prefab("Prefabs/UI/UI_StackingUp", typeof(StackMainUI));
            var main = ui.GetComponent<StackMainUI>();
            main.pauseButton = Child<Button>(ui, "PauseButton");
            main.pauseUI = Child<PauseUI>(ui, "PauseUI", false).gameObject;
            main.pauseUI.GetComponent<PauseUI>().stackMainUI = main;
            main.skinUnlockUI = Child(ui, "SkinUnlock", false);
            main.skinUnlockText = Child<Text>(main.skinUnlockUI, "Name");
            var revive = Child<ReviveUI>(ui, "ReviveUI", false);
            main.reviveUI = revive.gameObject;
            revive.btnClose = Child<Button>(revive.gameObject, "Close");
            revive.btnVideoRevive = Child<Button>(revive.gameObject, "Video");
            revive.btnDiamondRevive = Child<Button>(revive.gameObject, "Diamond");
            revive.txtJiShi = Child<Text>(revive.gameObject, "Time");
            var over = Child<GameOverUI>(ui, "GameOverUI", false);
            main.gameOverUI = over.gameObject;
            over.stackMainUI = main;
            over.score = Child<Text>(over.gameObject, "Score");
            over.highestScore = Child<Text>(over.gameObject, "Best");
            over.commentTip = Child(over.gameObject, "CommentTip", false);
            over.avatarSprites = avatars;
            // Three rank rows, each with number, avatar frame and avatar, name and score; the game
            // renames the rows when it fills the board.
            over.rankRowItems = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                var row = Child<RankListItem>(over.gameObject, "Row");
                row.numRank = Child<Text>(row.gameObject, "Num");
                row.avatarFrame = Child<Image>(row.gameObject, "Frame");
                row.avatar = Child<Image>(row.avatarFrame.gameObject, "Avatar");
                row.userName = Child<Text>(row.gameObject, "Name");
                row.userScore = Child<Text>(row.gameObject, "Score");
                over.rankRowItems[i] = row.gameObject;
            }

            var setter = Make<DataSetter>();
            // One revive price per revive in a round, in order; with no prices a miss ends the
            // round at once.
            setter.reviveDiamondPrize_StackingUp = revivePrices;
            var colours = new List<ColorData> { new ColorData(new[] { Red, Blue }, 2) { bgTopColor = Red, bgBottomColor = Blue } };
            // Default has a gradient background; Woven unlocks at a best score of 3, Retro at 50
            // or by accepting the comment prompt.
            setter.skinDataList = new List<SkinData>
            {
                new SkinData { skinID = "Default", isBgGradient = true, colorDataList = colours },
                new SkinData { skinID = "Woven", colorDataList = colours, unlockConditionValue = 3 },
                new SkinData { skinID = "Retro", colorDataList = colours, unlockConditionValue = 50, skinUnlockType = SkinData.SkinUnlockType.HighestScoreOrCommentUnlock },
            };
            GameObject holder = new GameObject("CameraHolder");
            holder.AddComponent<CameraController>();
            Child<Camera>(holder, "Main Camera");
            var bg = Make<BgGradientCtrl>("Background");
            bg.bgImage = bg.gameObject.AddComponent<Image>();
            bg.bgImage.material = new Material();
            Make<SpawnPool>("Stacks");
            Make<SpawnPool>("Particles");
            // The Default piece is 4 by 1 by 4, so each layer is 4 wide.
            Prefab("Prefabs/Stacks/Default", typeof(Rigidbody), typeof(MeshRenderer), typeof(StackController)).transform.localScale = new Vector3(4, 1, 4);
            GameObject effect = Prefab("Particales/MatchParticle", typeof(ParticleSystem), typeof(MatchParticleCtrl));
            effect.GetComponent<MatchParticleCtrl>().particle = effect.GetComponent<ParticleSystem>();

            // The SDK starts before the controller so its dispatcher exists, and the zero-length
            // frame starts the round without moving the first layer.
            SdkLoader.init();
            Make<StackGameController>();
            Frames(1, 0f);
            return GlobalManager.Instance.stackMainUI;
        }

        private static StackGameController Round => StackGameController.Instance;

        /// <summary>A tap after the moving layer has moved for the given seconds (each layer starts on the far side
        /// and crosses the 4 wide top layer in one move time, so half of it is a perfect placement).</summary>
        private static void Tap(float seconds)
        {
            // Judging by the taps below, with the 1.6 s move time asserted before combo eight a
            // layer covers 8 units, from -4 to 4, at 5 units a second: 0.78 s leaves it 0.1 short
            // of the middle, 0.9 s puts it 0.5 past, and a full move time puts it on the far side
            // with no overlap.
            Engine.PressMouseButton(0);
            Frames(1, seconds);
        }

        /// <summary>
        /// Half the current move time puts the layer over the middle.
        /// </summary>
        private static void Perfect() { Tap(Round.GetCurrentMoveTime() / 2); }

        /// <summary>Runs frames until the game-over panel opens, which it does once the score's submit has answered.</summary>
        private static GameOverUI Over(StackMainUI main)
        {
            // Up to 400 rounds of a 5 ms sleep and one frame, then fails if the panel is still
            // closed.
            for (int i = 0; i < 400 && !main.gameOverUI.activeSelf; i++)
            {
                Thread.Sleep(5);
                Frames(1);
            }
            Assert.True(main.gameOverUI.activeSelf);
            return main.gameOverUI.GetComponent<GameOverUI>();
        }

        /// <summary>The active pieces of a pool, oldest first.</summary>
        private static List<Transform> Pieces(string pool)
        {
            var list = new List<Transform>();
            // Only active children count, since despawned pieces stay under the pool inactive.
            foreach (Transform t in PoolManager.Pools[pool].transform)
                if (t.gameObject.activeSelf) list.Add(t);
            return list;
        }

        /// <summary>
        /// Each audio source type is a child of the sound manager named after the type.
        /// </summary>
        private static AudioSource Source(SoundManager.AudioSourceType type) =>
            SoundManager.Instance.transform.Find(type.ToString()).GetComponent<AudioSource>();

        private static RankListItem Row(GameOverUI over, int i) => over.rankRowItems[i].GetComponent<RankListItem>();

        [Fact]
        public void RoundStartsOnTheBaseLayerAndAPerfectTapSnapsRaisesTheComboAndPlaysTheFreezeSound()
        {
            // One revive price, 20.
            StackMainUI main = Scene(20);
            Assert.True(main.gameObject.activeInHierarchy);
            Assert.Equal(State.Playing, GameState);
            Assert.True(Source(SoundManager.AudioSourceType.UI).isPlaying);
            Assert.Equal("BeginGame", Source(SoundManager.AudioSourceType.UI).clip.name);
            Material bg = Object.FindObjectOfType<BgGradientCtrl>().bgImage.material;
            Assert.Equal(Red, bg.GetColor("_FrontTopColor"));
            List<Transform> pieces = Pieces("Stacks");
            // Two pieces: the base at the origin and the first moving layer.
            Assert.Equal(2, pieces.Count);
            Assert.Equal(Vector3.zero, pieces[0].position);
            Assert.Equal(new Vector3(-4, 1, 0), pieces[1].position); // the first layer starts on the far side, along x

            // At 5 units a second 0.78 s carries the layer from x -4 to -0.1; the placement snaps
            // it to 0, scores 1, starts the combo at 1, plays the first freeze clip and spawns one
            // match effect.
            Tap(0.78f); // 0.1 short of the middle: within matchPosErrorRange
            Assert.Equal(1, Round.GetCurrentScore());
            Assert.Equal(1, Round.GetComboCount());
            Assert.Equal(new Vector3(0, 1, 0), pieces[1].position);
            AudioSource freeze = Source(SoundManager.AudioSourceType.StackingUp_Freeze);
            Assert.Equal("PerfectFreeze_1", freeze.clip.name);
            Assert.Single(Pieces("Particles"));
            Assert.Equal(new Vector3(0, 2, -4), Pieces("Stacks")[2].position); // the next one along z

            Perfect();
            Perfect(); // the index rises with the combo, up to the last clip
            // Three perfects give combo 3 and the second freeze clip.
            Assert.Equal(3, Round.GetComboCount());
            Assert.Equal("PerfectFreeze_2", freeze.clip.name);
            Frames(120);
            // After 120 frames the camera has followed up to y 3.
            Assert.Equal(3f, CameraController.Instance.transform.position.y, 2);
        }

        [Fact]
        public void APartialOverlapIsCutAndTheOverhangDrops()
        {
            StackMainUI main = Scene(20);
            Perfect();
            Tap(0.9f); // 0.5 past the top layer, along z
            // The layer moving along z from -4 stops at 0.5, spanning -1.5 to 2.5 over the top
            // layer's -2 to 2: the kept part is 3.5 long centred at 0.25, the overhang 0.5 long
            // centred at 2.25. A cut resets the combo to 0 and the move time to its base, and
            // plays the slice sound.
            Assert.Equal(0, Round.GetComboCount());
            Assert.Equal(2, Round.GetCurrentScore());
            Assert.Equal(Round.BaseMoveTime, Round.GetCurrentMoveTime());
            Assert.True(Source(SoundManager.AudioSourceType.StackingUp_Slice).isPlaying);
            Frames(30);
            List<Transform> pieces = Pieces("Stacks");
            Near(new Vector3(4, 1, 3.5f), pieces[2].localScale);
            Near(new Vector3(0, 2, 0.25f), pieces[2].position);
            Transform overhang = pieces[3];
            Near(new Vector3(4, 1, 0.5f), overhang.localScale);
            Near(new Vector3(0, 2, 2.25f), overhang.position);
            // The overhang is handed to physics so it falls.
            Assert.False(overhang.GetComponent<Rigidbody>().isKinematic);
            Near(new Vector3(4, 1, 3.5f), pieces[4].localScale); // the next layer, along x
        }

        [Fact]
        public void AMissOpensTheRevivePanelWhileAPriceIsLeftThenEndsTheRoundWithTheScoreShown()
        {
            StackMainUI main = Scene(20);
            Perfect();
            Tap(Round.GetCurrentMoveTime()); // the far side: no overlap
            // The miss pauses the round for the revive offer and lets the missed layer fall.
            Assert.True(main.reviveUI.activeSelf);
            Assert.Equal(State.Pause, GameState);
            Assert.Equal(0f, Time.timeScale);
            Assert.False(Pieces("Stacks")[2].GetComponent<Rigidbody>().isKinematic);

            // The video spends the single revive; the later miss has no price left, so the round
            // ends showing 2.
            main.reviveUI.GetComponent<ReviveUI>().btnVideoRevive.onClick.Invoke();
            Assert.Equal(State.Playing, GameState);
            Perfect(); // a new layer over the last placed one
            Assert.Equal(2, Round.GetCurrentScore());
            Tap(Round.GetCurrentMoveTime());
            Assert.False(main.reviveUI.activeSelf);
            Assert.Equal(State.End, GameState);
            Assert.Equal("2", Over(main).score.text);
        }

        [Fact]
        public void OnAClipUvSkinAPerfectLayerShowsThePartOfTheTextureItCovers()
        {
            Scene(20);
            // Turns on UV clipping for Default, swaps in a textured piece with 24 UVs and resets
            // the round so the new prefab is used.
            DataSetter.Instance.skinDataList[0].clipUV = true;
            GameObject textured = Prefab("Prefabs/Stacks/Default", typeof(Rigidbody), typeof(MeshRenderer), typeof(MeshFilter));
            textured.GetComponent<MeshFilter>().mesh = new Mesh { uv = new Vector2[24] };
            textured.AddComponent<TextureStackController>();
            textured.transform.localScale = new Vector3(4, 1, 4);
            Round.ResetGame();
            Perfect(); // along x, from the far side onto the whole base
            Vector2[] uv = Pieces("Stacks")[1].GetComponent<MeshFilter>().mesh.uv;
            // The layer covers the whole 4-wide base, so u runs from 0 to 1 and the side v is 1 -
            // 1/4 = 0.75.
            Assert.Equal(new Vector2(0f, 0.75f), uv[0]);
            Assert.Equal(new Vector2(1f, 0.75f), uv[1]);
        }

        [Fact]
        public void PerfectPlacementsFromMaxComboForResizeGrowTheLayerUpToTheBaseSize()
        {
            Scene(20);
            // Growth starts once the combo reaches 2.
            DataSetter.Instance.maxComboForResize = 2;
            Tap(1f); // 1 off along x: cut to 3
            Perfect(); // combo 1, along z: no growth
            Perfect(); // combo 2, along x: one step, a tenth of the base
            Perfect(); // combo 3, along z: already the base size
            Frames(30);
            List<Transform> pieces = Pieces("Stacks"); // base, cut layer, overhang, then the three
            // 3 after the cut, then 3 + 0.1 × 4 = 3.4 at the growing step, kept by the last layer.
            Near(new Vector3(3, 1, 4), pieces[3].localScale);
            Near(new Vector3(3.4f, 1, 4), pieces[4].localScale);
            Near(new Vector3(3.4f, 1, 4), pieces[5].localScale);
        }

        [Fact]
        public void FromAComboOfEightTheMoveTimeShrinksByTheAdjustRatio()
        {
            Scene(20);
            // Seven perfects leave the move time at 1.6; each further one multiplies it by 0.9:
            // 1.44, then 1.296.
            for (int i = 0; i < 7; i++) Perfect();
            Assert.Equal(1.6f, Round.GetCurrentMoveTime());
            Perfect();
            Assert.Equal(1.44f, Round.GetCurrentMoveTime(), 4);
            Perfect();
            Assert.Equal(1.296f, Round.GetCurrentMoveTime(), 4);
        }

        [Fact]
        public void GameOverUnlocksTheSkinsTheBestReachesAndShowsTheNewBestOfAPlayerOnTheBoard()
        {
            // A week score of 2 is put on the board first, polling until it reads back.
            GameRank.setDefaultUserInfo(Tools.mode_id, new UserInfo { userName = "Ann", headImgUrl = "1" });
            GameRank.submitRankScore(Tools.mode_id, "2", code => { });
            while (GameRank.getSelfRankScore(Tools.mode_id, "week") != "2") Thread.Sleep(5);

            // No revive prices, so the miss after three perfects ends the round.
            StackMainUI main = Scene();
            for (int i = 0; i < 3; i++) Perfect();
            Tap(Round.GetCurrentMoveTime()); // a miss with no revive price: the round ends
            GameOverUI over = Over(main);
            Assert.Equal(State.End, GameState);
            Assert.False(main.pauseButton.gameObject.activeSelf);
            Assert.Equal("3", over.score.text);
            // The best of 3 beats the earlier 2 on the board's single row; the other two rows are
            // the empty kind.
            Assert.Equal("历史最高分 3", over.highestScore.text);
            Assert.Equal("RankItem0 RankItem_Empty0 RankItem_Empty1",
                string.Join(" ", over.rankRowItems[0].name, over.rankRowItems[1].name, over.rankRowItems[2].name));
            Assert.Equal("1 Ann 3", Row(over, 0).numRank.text + " " + Row(over, 0).userName.text + " " + Row(over, 0).userScore.text);
            // headImgUrl "1" picks the second avatar.
            Assert.Same(avatars[1], Row(over, 0).avatar.sprite);
            Assert.False(Row(over, 1).userName.gameObject.activeSelf);
            Assert.False(over.commentTip.activeSelf); // a player with a best score is not new
            // The best of 3 reaches Woven's 3 but not Retro's 50; the unlocks are written to
            // GameData.json.
            Assert.True(main.skinUnlockUI.activeSelf);
            Assert.Equal("Woven", main.skinUnlockText.text);
            Assert.Contains("\"Woven\":true,\"Soccer\":false,\"Retro\":false", File.ReadAllText(Path.Combine(Folder, "GameData.json")));
        }

        [Fact]
        public void NewPlayerSeesTheCommentTipWhoseAcceptUnlocksRetroAndAnUnreachableBoardTheOfflineRow()
        {
            StackMainUI main = Scene(20);
            var over = main.gameOverUI.GetComponent<GameOverUI>();
            main.gameOverUI.SetActive(true); // as it shows with no week board (no score on it yet)
            // With no board the first row is the offline one: rank 1, a fixed name, score 0 and
            // the first avatar; the tip shows for a player without a best.
            Assert.Equal("1 谈崩专家康纳 0", Row(over, 0).numRank.text + " " + Row(over, 0).userName.text + " " + Row(over, 0).userScore.text);
            Assert.Same(avatars[0], Row(over, 0).avatar.sprite);
            Assert.Equal("RankItem_Empty0", over.rankRowItems[1].name);
            Assert.True(over.commentTip.activeSelf);

            // The panel's buttons call these (wired in the prefab).
            over.OnDenyRating();
            Assert.False(over.commentTip.activeSelf);
            // Declining hides the tip and leaves Retro locked.
            Assert.False(DataManager.Instance.GameData.skinUnlockDict["Retro"]);
            // Restart hides the panel, shows the pause button, plays the Restart clip and rebuilds
            // the tower.
            over.OnRestartButton();
            Assert.False(over.gameObject.activeSelf);
            Assert.True(main.pauseButton.gameObject.activeSelf);
            Assert.Equal(State.Playing, GameState);
            Assert.Equal("Restart", Source(SoundManager.AudioSourceType.UI).clip.name);
            Assert.Equal(2, Pieces("Stacks").Count); // the tower cleared down to the base layer and a new layer

            // The round ends at 0, so the player still has no best and the tip shows; accepting
            // unlocks Retro and saves it.
            StackGameController.Instance.GameOver();
            Over(main);
            Assert.True(over.commentTip.activeSelf);
            over.OnAcceptRating();
            Assert.False(over.commentTip.activeSelf);
            Assert.True(main.skinUnlockUI.activeSelf);
            Assert.Equal("Retro", main.skinUnlockText.text);
            Assert.Contains("\"Retro\":true", File.ReadAllText(Path.Combine(Folder, "GameData.json")));

            over.OnRestartButton();
            StackGameController.Instance.GameOver();
            Over(main);
            Assert.False(over.commentTip.activeSelf); // Retro already unlocked
            over.OnMainMenuButton();
            // The scene change takes effect after one frame.
            Frames(1);
            Assert.Equal(State.Normal, GameState);
            Assert.Equal("MainScence", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PauseButtonPausesAndThePanelContinuesRestartsOrLeaves()
        {
            StackMainUI main = Scene(20);
            var pause = main.pauseUI.GetComponent<PauseUI>();
            // Pausing stops scaled time and shows the panel.
            main.OnPauseButton();
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(State.Pause, GameState);
            Assert.True(pause.gameObject.activeSelf);
            Frames(1);

            pause.OnContinue();
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(State.Playing, GameState);
            Assert.False(pause.gameObject.activeSelf);

            main.OnPauseButton();
            Assert.Equal(State.Pause, GameState);
            // Restarting from the pause panel resumes play and hides the panel.
            pause.OnRestart();
            Assert.Equal(State.Playing, GameState);
            Assert.False(pause.gameObject.activeSelf);
            Assert.True(main.pauseButton.gameObject.activeSelf);

            main.OnPauseButton();
            pause.OnMainMenu();
            // Leaving for the menu puts timeScale back to 1 before the scene changes.
            Frames(1);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(State.Normal, GameState);
            Assert.Equal("MainScence", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void DiamondReviveIsOfferedFromFiftyAndPaysTheNextPriceElseTheRoundEnds()
        {
            StackMainUI main = Scene(20, 100);
            ReviveUI revive = main.reviveUI.GetComponent<ReviveUI>();
            // 49 diamonds is one short of the 50 the diamond button needs; the countdown starts at
            // 10.
            GameRank.setSelfGoods(Tools.mode_id, 1001, 49);
            revive.gameObject.SetActive(true);
            Assert.False(revive.btnDiamondRevive.gameObject.activeSelf);
            Assert.True(revive.btnVideoRevive.gameObject.activeSelf);
            Assert.Equal("10", revive.txtJiShi.text);
            revive.gameObject.SetActive(false);

            GameRank.setSelfGoods(Tools.mode_id, 1001, 80);
            revive.gameObject.SetActive(true);
            // The first revive costs 20: 80 - 20 = 60.
            revive.btnDiamondRevive.onClick.Invoke();
            Assert.Equal(60, GameRank.getSelfGoods(Tools.mode_id, 1001, 0));
            Assert.Equal(State.Playing, GameState);
            Assert.False(revive.gameObject.activeSelf);

            revive.gameObject.SetActive(true); // the second revive costs 100
            // The second costs 100, more than 60: the diamonds stay and the round ends.
            revive.btnDiamondRevive.onClick.Invoke();
            Assert.Equal(60, GameRank.getSelfGoods(Tools.mode_id, 1001, 0));
            Assert.Equal(State.End, GameState);
            Assert.False(revive.gameObject.activeSelf);
            Over(main);
        }

        [Fact]
        public void VideoRevivesWhileCloseOrTheTenSecondCountdownEndsTheRound()
        {
            StackMainUI main = Scene(20);
            ReviveUI revive = main.reviveUI.GetComponent<ReviveUI>();
            revive.gameObject.SetActive(true);
            revive.btnVideoRevive.onClick.Invoke();
            Assert.Equal(State.Playing, GameState);
            Assert.False(revive.gameObject.activeSelf);

            revive.gameObject.SetActive(true);
            // Closing the offer ends the round.
            revive.btnClose.onClick.Invoke();
            Assert.Equal(State.End, GameState);
            Assert.False(revive.gameObject.activeSelf);
            Over(main).OnRestartButton();

            revive.gameObject.SetActive(true);
            GameController.Instance.OnPauseGame(); // the countdown runs in real time
            // Nine 1 s frames bring the countdown to 1 while paused; the tenth ends the round.
            Frames(9, 1f);
            Assert.Equal("1", revive.txtJiShi.text);
            Assert.Equal(State.Pause, GameState);
            Frames(1, 1f);
            Assert.Equal(State.End, GameState);
            Assert.False(revive.gameObject.activeSelf);
            Over(main);
        }

        /// <summary>
        /// Builds an inactive piece with the given scale, a non-kinematic body, a mesh with uvs UV
        /// slots and parts children each with a material and a 4-UV mesh; T is added before
        /// activation so it finds them.
        /// </summary>
        private static T Piece<T>(Vector3 scale, int parts, int uvs) where T : StackController
        {
            var go = new GameObject("Piece");
            go.SetActive(false);
            go.transform.localScale = scale;
            go.AddComponent<Rigidbody>().isKinematic = false;
            go.AddComponent<MeshRenderer>();
            go.AddComponent<MeshFilter>().mesh = new Mesh { uv = new Vector2[uvs] };
            for (int i = 0; i < parts; i++)
            {
                GameObject part = Child(go, "Part" + i);
                part.AddComponent<MeshRenderer>().material = new Material();
                part.AddComponent<MeshFilter>().mesh = new Mesh { uv = new Vector2[4] };
            }
            T piece = go.AddComponent<T>();
            go.SetActive(true);
            return piece;
        }

        [Fact]
        public void PieceIsHeldWhenSpawnedDropsBlastsAndTakesItsColour()
        {
            var piece = Piece<StackController>(new Vector3(1, 1, 1), 0, 0);
            var body = piece.GetComponent<Rigidbody>();
            piece.gameObject.SendMessage("OnSpawned"); // from its pool
            // Spawning holds the body kinematic.
            Assert.True(body.isKinematic);
            // Drop hands the body to physics with the given downward speed; BlastAway likewise
            // ends kinematic.
            piece.Drop(-5f);
            Assert.False(body.isKinematic);
            Assert.Equal(new Vector3(0, -5, 0), body.velocity);
            body.isKinematic = true;
            piece.BlastAway(10f);
            Assert.False(body.isKinematic);
            piece.SetMatColor(new Color(1, 0, 0));
            // A multi-mesh piece colours every child part.
            Assert.Equal(new Color(1, 0, 0), piece.GetComponent<MeshRenderer>().material.color);

            var multi = Piece<MultiMeshStackController>(new Vector3(1, 1, 1), 2, 0);
            multi.SetMatColor(new Color(0, 0, 1));
            foreach (Transform part in multi.transform)
                Assert.Equal(new Color(0, 0, 1), part.GetComponent<MeshRenderer>().material.color);
        }

        [Fact]
        public void ResizeAndMoveReachTheirTargetOverTimeAndStopWhenDespawned()
        {
            var piece = Piece<StackController>(new Vector3(1, 1, 1), 0, 0);
            Frames(1);
            piece.Resize(new Vector3(1, 2, 0), new Vector3(2, 1, 2));
            piece.Resize(new Vector3(9, 9, 9), new Vector3(9, 9, 9)); // ignored while resizing
            Frames(2, 0.1f);
            // Resizing eases: short of the target after 0.2 s, there by 0.4 s, and the position
            // goes to the one passed with it.
            Assert.NotEqual(new Vector3(2, 1, 2), piece.GetStackScale());
            Frames(2, 0.1f);
            Assert.Equal(new Vector3(2, 1, 2), piece.GetStackScale());
            Assert.Equal(new Vector3(1, 2, 0), piece.transform.position);

            piece.Move(new Vector3(1, 12, 0));
            Frames(5, 0.1f);
            // Moving is gradual: partway at 0.5 s, exact by 3.5 s.
            Assert.InRange(piece.transform.position.y, 3f, 11f);
            Frames(30, 0.1f);
            Assert.Equal(new Vector3(1, 12, 0), piece.transform.position);

            piece.Move(new Vector3(1, 0, 0));
            piece.Resize(new Vector3(1, 0, 0), new Vector3(3, 1, 3));
            Frames(2, 0.1f);
            // Despawning stops the running move and resize, so the position stays put.
            piece.gameObject.SendMessage("OnDespawned");
            Vector3 held = piece.transform.position;
            Frames(5, 0.1f);
            Assert.Equal(held, piece.transform.position);

            piece.gameObject.SendMessage("OnSpawned"); // reused by its pool
            // A new resize is taken after the respawn, so the one cut off earlier no longer blocks
            // it.
            piece.Resize(new Vector3(0, 1, 0), new Vector3(1, 1, 1));
            Frames(4, 0.1f);
            Assert.Equal(new Vector3(1, 1, 1), piece.GetStackScale());
        }

        [Fact]
        public void TexturedPiecesClipTheirUvsToTheCutRect()
        {
            var cut = new Rect(1, 2, 2, 1); // x 1..3, z 2..3 of a piece made 4 wide
            var piece = Piece<TextureStackController>(new Vector3(4, 4, 4), 0, 24);
            piece.SetStackScale(new Vector3(2, 1, 1));
            piece.SetUV(cut);
            Vector2[] uv = piece.GetComponent<MeshFilter>().mesh.uv;
            // The cut's edges over the 4 width give 1/4 and 3/4 for x and 2/4 and 3/4 for z; the
            // sides run v from 1 - 1/4 = 0.75 up to 1.
            Assert.Equal(new Vector2(0.25f, 0.75f), uv[0]);  // left side, from 1 - height / width
            Assert.Equal(new Vector2(0.75f, 1f), uv[3]);
            Assert.Equal(new Vector2(0.25f, 0.75f), uv[7]);  // right side, mirrored
            Assert.Equal(new Vector2(0.5f, 0.75f), uv[16]);  // front side, along z
            Assert.Equal(new Vector2(0.25f, 0.5f), uv[8]);   // bottom
            Assert.Equal(new Vector2(0.75f, 0.75f), uv[14]); // top, mirrored in x

            // Six child meshes of four UVs each; child 0 is the left face and child 5 the top.
            var multi = Piece<MultiMeshTextureStackController>(new Vector3(4, 4, 4), 6, 0);
            multi.SetStackScale(new Vector3(2, 1, 1));
            multi.SetUV(cut);
            Vector2[] left = multi.transform.GetChild(0).GetComponent<MeshFilter>().mesh.uv;
            Vector2[] top = multi.transform.GetChild(5).GetComponent<MeshFilter>().mesh.uv;
            Assert.Equal(new[] { new Vector2(0.75f, 0.75f), new Vector2(0.25f, 1f), new Vector2(0.75f, 1f), new Vector2(0.25f, 0.75f) }, left);
            Assert.Equal(new[] { new Vector2(0.75f, 0.5f), new Vector2(0.25f, 0.75f), new Vector2(0.75f, 0.75f), new Vector2(0.25f, 0.5f) }, top);
        }

        [Fact]
        public void BackgroundGradientEasesFromTheCurrentColoursToTheNewOnes()
        {
            var bg = Make<BgGradientCtrl>();
            var mat = new Material();
            bg.bgImage = bg.gameObject.AddComponent<Image>();
            bg.bgImage.material = mat;
            bg.SetColor(new Color(0, 0, 0), new Color(1, 1, 1));
            Assert.Equal(new Color(1, 1, 1), mat.GetColor("_FrontBottomColor"));

            // Linear: after 1 s of a 2 s change each channel is halfway, black to red giving 0.5
            // red and white to blue giving 0.5, 0.5, 1.
            bg.ChangeColor(new Color(1, 0, 0), new Color(0, 0, 1), 2f);
            Frames(10, 0.1f);
            Near(new Color(0.5f, 0, 0), mat.GetColor("_FrontTopColor"));
            Near(new Color(0.5f, 0.5f, 1), mat.GetColor("_FrontBottomColor"));
            bg.ChangeColor(new Color(0, 1, 0), new Color(0, 0, 0)); // from where it is, over 8 s
            Frames(40, 0.1f);
            // Halfway through 8 s from (0.5, 0, 0) to green gives (0.25, 0.5, 0) and it is still
            // updating; after 8.1 s the target is exact and updating stops.
            Near(new Color(0.25f, 0.5f, 0), mat.GetColor("_FrontTopColor"));
            Assert.True(bg.GetGradientUpdateStatus());
            Frames(41, 0.1f);
            Assert.Equal(new Color(0, 1, 0), mat.GetColor("_FrontTopColor"));
            Assert.False(bg.GetGradientUpdateStatus());
        }

        private static void Near(Vector3 expected, Vector3 actual)
        {
            // Distance under 0.001; the actual value is the failure message.
            Assert.True(Vector3.Distance(expected, actual) < 1e-3f, actual.ToString());
        }

        private static void Near(Color expected, Color actual)
        {
            // The summed absolute RGB difference must stay under 0.02; alpha is ignored.
            Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 0.02f, actual.ToString());
        }

        [Fact]
        public void AmbientSetterAppliesFlatOrTrilightAndLeavesOtherModes()
        {
            var trilight = Make<BgColorSetter>();
            // Mode 2 gives Trilight with a 181 grey equator; the default mode gives Flat; mode 3
            // changes neither mode nor intensity, which stay Flat and 0.4.
            trilight.ambientMode = 2;
            trilight.ambientIntensity = 0.7f;
            Frames(1);
            Assert.Equal(AmbientMode.Trilight, RenderSettings.ambientMode);
            Assert.Equal(0.7f, RenderSettings.ambientIntensity);
            Assert.Equal(new Color(181 / 255f, 181 / 255f, 181 / 255f), RenderSettings.ambientEquatorColor);

            Make<BgColorSetter>().ambientIntensity = 0.4f;
            Frames(1);
            Assert.Equal(AmbientMode.Flat, RenderSettings.ambientMode);
            Assert.Equal(0.4f, RenderSettings.ambientIntensity);

            Make<BgColorSetter>().ambientMode = 3;
            Frames(1);
            Assert.Equal(AmbientMode.Flat, RenderSettings.ambientMode);
            Assert.Equal(0.4f, RenderSettings.ambientIntensity);
        }

        [Fact]
        public void CameraGetsADepthTextureAtStart()
        {
            var camera = Make<Camera>();
            camera.gameObject.AddComponent<EnableCameraDepthInForward>();
            Frames(1);
            // Start sets depthTextureMode to Depth.
            Assert.Equal(DepthTextureMode.Depth, camera.depthTextureMode);
        }
    }
}
