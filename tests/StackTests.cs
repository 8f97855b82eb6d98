// J30 the StackingUp screens, J31 the pieces, J32 the looks.
using System.IO;
using System.Threading;
using EvriDor.Managers;
using EvriDor.Modules;
using EvriDor.Tools;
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
        private readonly Sprite[] avatars = { new Sprite(), new Sprite() };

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

        /// <summary>The StackingUp scene: DataSetter with the revive prices, the UI prefab with its panels, the button
        /// click clip, and the round's controller, started by one frame. Gives the live UI.</summary>
        private StackMainUI Scene(params int[] revivePrices)
        {
            SoundAssets();
            Resources.Add("Audios/btnMusic", new AudioClip());
            GameObject ui = Prefab("Prefabs/UI/UI_StackingUp", typeof(StackMainUI));
            var main = ui.GetComponent<StackMainUI>();
            main.pauseButton = Child<Button>(ui, "PauseButton");
            main.pauseUI = Child<PauseUI>(ui, "PauseUI", false).gameObject;
            main.pauseUI.GetComponent<PauseUI>().stackMainUI = main;
            main.skinUnlockUI = Child(ui, "SkinUnlock", false);
            main.skinUnlockText = Child<Text>(main.skinUnlockUI, "Name");
            var over = Child<GameOverUI>(ui, "GameOverUI", false);
            main.gameOverUI = over.gameObject;
            over.stackMainUI = main;
            over.score = Child<Text>(over.gameObject, "Score");
            over.highestScore = Child<Text>(over.gameObject, "Best");
            over.commentTip = Child(over.gameObject, "CommentTip", false);
            over.avatarSprites = avatars;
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
            Make<DataSetter>().reviveDiamondPrize_StackingUp = revivePrices;
            Make<StackGameController>();
            Frames(1);
            return GlobalManager.Instance.stackMainUI;
        }

        private static ReviveUI ReviveScreen()
        {
            var go = new GameObject("ReviveUI");
            go.SetActive(false);
            var revive = go.AddComponent<ReviveUI>();
            revive.btnClose = Child<Button>(go, "Close");
            revive.btnVideoRevive = Child<Button>(go, "Video");
            revive.btnDiamondRevive = Child<Button>(go, "Diamond");
            revive.txtJiShi = Child<Text>(go, "Time");
            return revive;
        }

        private static RankListItem Row(GameOverUI over, int i) => over.rankRowItems[i].GetComponent<RankListItem>();

        [Fact]
        public void RoundStartBuildsTheUiAndGameOverShowsScoreBestAndTheWeekBoard()
        {
            GameRank.setDefaultUserInfo(Tools.mode_id, new UserInfo { userName = "Ann", headImgUrl = "1" });
            GameRank.submitRankScore(Tools.mode_id, "7", code => { });
            while (GameRank.getSelfRankScore(Tools.mode_id, "week") != "7") Thread.Sleep(5);

            StackMainUI main = Scene(20);
            Assert.True(main.gameObject.activeInHierarchy);
            Assert.Equal(State.Playing, GameState);

            StackGameController.Instance.GameOver();
            var over = main.gameOverUI.GetComponent<GameOverUI>();
            Assert.Equal(State.End, GameState);
            Assert.True(over.gameObject.activeSelf);
            Assert.False(main.pauseButton.gameObject.activeSelf);
            Assert.Equal("0", over.score.text);
            Assert.Equal("历史最高分 7", over.highestScore.text);
            Assert.Equal("RankItem0 RankItem_Empty0 RankItem_Empty1",
                string.Join(" ", over.rankRowItems[0].name, over.rankRowItems[1].name, over.rankRowItems[2].name));
            Assert.Equal("1 Ann 7", Row(over, 0).numRank.text + " " + Row(over, 0).userName.text + " " + Row(over, 0).userScore.text);
            Assert.Same(avatars[1], Row(over, 0).avatar.sprite);
            Assert.False(Row(over, 1).userName.gameObject.activeSelf);
            Assert.False(over.commentTip.activeSelf); // a player with a best score is not new
        }

        [Fact]
        public void NewPlayerSeesTheOfflineRowAndTheCommentTipWhoseAcceptUnlocksRetro()
        {
            StackMainUI main = Scene(20);
            var over = main.gameOverUI.GetComponent<GameOverUI>();
            StackGameController.Instance.GameOver();
            Assert.Equal("1 谈崩专家康纳 0", Row(over, 0).numRank.text + " " + Row(over, 0).userName.text + " " + Row(over, 0).userScore.text);
            Assert.Same(avatars[0], Row(over, 0).avatar.sprite);
            Assert.Equal("RankItem_Empty0", over.rankRowItems[1].name);
            Assert.True(over.commentTip.activeSelf);

            // The panel's buttons call these (wired in the prefab).
            over.OnDenyRating();
            Assert.False(over.commentTip.activeSelf);
            Assert.False(DataManager.Instance.GameData.skinUnlockDict["Retro"]);
            over.OnRestartButton();
            Assert.False(over.gameObject.activeSelf);
            Assert.True(main.pauseButton.gameObject.activeSelf);
            Assert.Equal(State.Playing, GameState);

            StackGameController.Instance.GameOver();
            Assert.True(over.commentTip.activeSelf);
            over.OnAcceptRating();
            Assert.False(over.commentTip.activeSelf);
            Assert.True(main.skinUnlockUI.activeSelf);
            Assert.Equal("Retro", main.skinUnlockText.text);
            Assert.Contains("\"Retro\":true", File.ReadAllText(Path.Combine(Folder, "GameData.json")));

            over.OnRestartButton();
            StackGameController.Instance.GameOver();
            Assert.False(over.commentTip.activeSelf); // Retro already unlocked
            over.OnMainMenuButton();
            Frames(1);
            Assert.Equal(State.Normal, GameState);
            Assert.Equal("MainScence", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PauseButtonPausesAndThePanelContinuesRestartsOrLeaves()
        {
            StackMainUI main = Scene(20);
            var pause = main.pauseUI.GetComponent<PauseUI>();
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
            pause.OnRestart();
            Assert.Equal(State.Playing, GameState);
            Assert.False(pause.gameObject.activeSelf);
            Assert.True(main.pauseButton.gameObject.activeSelf);

            main.OnPauseButton();
            pause.OnMainMenu();
            Frames(1);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(State.Normal, GameState);
            Assert.Equal("MainScence", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void DiamondReviveIsOfferedFromFiftyAndPaysTheNextPriceElseTheRoundEnds()
        {
            StackMainUI main = Scene(20, 100);
            ReviveUI revive = ReviveScreen();
            GameRank.setSelfGoods(Tools.mode_id, 1001, 49);
            revive.gameObject.SetActive(true);
            Assert.False(revive.btnDiamondRevive.gameObject.activeSelf);
            Assert.True(revive.btnVideoRevive.gameObject.activeSelf);
            Assert.Equal("10", revive.txtJiShi.text);
            revive.gameObject.SetActive(false);

            GameRank.setSelfGoods(Tools.mode_id, 1001, 80);
            revive.gameObject.SetActive(true);
            revive.btnDiamondRevive.onClick.Invoke();
            Assert.Equal(60, GameRank.getSelfGoods(Tools.mode_id, 1001, 0));
            Assert.Equal(State.Playing, GameState);
            Assert.False(revive.gameObject.activeSelf);

            revive.gameObject.SetActive(true); // the second revive costs 100
            revive.btnDiamondRevive.onClick.Invoke();
            Assert.Equal(60, GameRank.getSelfGoods(Tools.mode_id, 1001, 0));
            Assert.Equal(State.End, GameState);
            Assert.True(main.gameOverUI.activeSelf);
            Assert.False(revive.gameObject.activeSelf);
        }

        [Fact]
        public void VideoRevivesWhileCloseOrTheTenSecondCountdownEndsTheRound()
        {
            StackMainUI main = Scene(20);
            ReviveUI revive = ReviveScreen();
            revive.gameObject.SetActive(true);
            revive.btnVideoRevive.onClick.Invoke();
            Assert.Equal(State.Playing, GameState);
            Assert.False(revive.gameObject.activeSelf);

            revive.gameObject.SetActive(true);
            revive.btnClose.onClick.Invoke();
            Assert.Equal(State.End, GameState);
            Assert.True(main.gameOverUI.activeSelf);
            Assert.False(revive.gameObject.activeSelf);

            main.gameOverUI.GetComponent<GameOverUI>().OnRestartButton();
            revive.gameObject.SetActive(true);
            GameController.Instance.OnPauseGame(); // the countdown runs in real time
            Frames(9, 1f);
            Assert.Equal("1", revive.txtJiShi.text);
            Assert.Equal(State.Pause, GameState);
            Frames(1, 1f);
            Assert.Equal(State.End, GameState);
            Assert.True(main.gameOverUI.activeSelf);
            Assert.False(revive.gameObject.activeSelf);
        }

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
            Assert.True(body.isKinematic);
            piece.Drop(-5f);
            Assert.False(body.isKinematic);
            Assert.Equal(new Vector3(0, -5, 0), body.velocity);
            body.isKinematic = true;
            piece.BlastAway(10f);
            Assert.False(body.isKinematic);
            piece.SetMatColor(new Color(1, 0, 0));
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
            Assert.NotEqual(new Vector3(2, 1, 2), piece.GetStackScale());
            Frames(2, 0.1f);
            Assert.Equal(new Vector3(2, 1, 2), piece.GetStackScale());
            Assert.Equal(new Vector3(1, 2, 0), piece.transform.position);

            piece.Move(new Vector3(1, 12, 0));
            Frames(5, 0.1f);
            Assert.InRange(piece.transform.position.y, 3f, 11f);
            Frames(30, 0.1f);
            Assert.Equal(new Vector3(1, 12, 0), piece.transform.position);

            piece.Move(new Vector3(1, 0, 0));
            Frames(2, 0.1f);
            piece.gameObject.SendMessage("OnDespawned");
            Vector3 held = piece.transform.position;
            Frames(5, 0.1f);
            Assert.Equal(held, piece.transform.position);
        }

        [Fact]
        public void TexturedPiecesClipTheirUvsToTheCutRect()
        {
            var cut = new Rect(1, 2, 2, 1); // x 1..3, z 2..3 of a piece made 4 wide
            var piece = Piece<TextureStackController>(new Vector3(4, 4, 4), 0, 24);
            piece.SetStackScale(new Vector3(2, 1, 1));
            piece.SetUV(cut);
            Vector2[] uv = piece.GetComponent<MeshFilter>().mesh.uv;
            Assert.Equal(new Vector2(0.25f, 0.75f), uv[0]);  // left side, from 1 - height / width
            Assert.Equal(new Vector2(0.75f, 1f), uv[3]);
            Assert.Equal(new Vector2(0.25f, 0.75f), uv[7]);  // right side, mirrored
            Assert.Equal(new Vector2(0.5f, 0.75f), uv[16]);  // front side, along z
            Assert.Equal(new Vector2(0.25f, 0.5f), uv[8]);   // bottom
            Assert.Equal(new Vector2(0.75f, 0.75f), uv[14]); // top, mirrored in x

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

            bg.ChangeColor(new Color(1, 0, 0), new Color(0, 0, 1), 2f);
            Frames(10, 0.1f);
            Near(new Color(0.5f, 0, 0), mat.GetColor("_FrontTopColor"));
            Near(new Color(0.5f, 0.5f, 1), mat.GetColor("_FrontBottomColor"));
            bg.ChangeColor(new Color(0, 1, 0), new Color(0, 0, 0)); // from where it is, over 8 s
            Frames(40, 0.1f);
            Near(new Color(0.25f, 0.5f, 0), mat.GetColor("_FrontTopColor"));
            Assert.True(bg.GetGradientUpdateStatus());
            Frames(41, 0.1f);
            Assert.Equal(new Color(0, 1, 0), mat.GetColor("_FrontTopColor"));
            Assert.False(bg.GetGradientUpdateStatus());
        }

        private static void Near(Color expected, Color actual)
        {
            Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 0.02f, actual.ToString());
        }

        [Fact]
        public void AmbientSetterAppliesFlatOrTrilightAndLeavesOtherModes()
        {
            var trilight = Make<BgColorSetter>();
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
            Assert.Equal(DepthTextureMode.Depth, camera.depthTextureMode);
        }
    }
}
