// The BuildingBlock round (BuildingBlockGameCol with CubeCol, CubeTipsCol, BaseRotate, ExpBigCol,
// BlockGuideUICol) on the scene objects it looks up, its revive panel and its game-over panel. Landings are
// delivered as the physics engine would: OnCollisionEnter with the landed cube or floor below.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using EvriDor.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using welvabex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Scene must run first, because it sets the fields below and Landed, Swipe, Below and Land all
    /// read them. Land then sends landings by hand instead of through physics.
    /// </summary>
    public class BlockTests : Stage
    {
        private GameObject floor, baseGo, cubePrefab;
        private BuildingBlockGameCol game;
        private Camera cam;

        /// <summary>
        /// The parent is attached before the position is set, so x, y, z always end up as world
        /// coordinates whatever the parent's transform is.
        /// </summary>
        private static GameObject At(string name, float x, float y, float z, GameObject parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform);
            go.transform.position = new Vector3(x, y, z);
            return go;
        }

        /// <summary>
        /// Maps 0..8 onto the 3×3 grid around the origin, one row of z at a time: i = 0 gives (-1,
        /// -1), i = 5 gives (1, 0) and i = 8 gives (1, 1).
        /// </summary>
        private static IEnumerable<(int x, int z)> Columns() { return Enumerable.Range(0, 9).Select(i => (i % 3 - 1, i / 3 - 1)); }

        /// <summary>
        /// Rounding lets a cube be matched to its column even when its x or z has drifted slightly
        /// from a whole number.
        /// </summary>
        private static (int x, int z) Col(GameObject g) { return (Mathf.RoundToInt(g.transform.position.x), Mathf.RoundToInt(g.transform.position.z)); }

        /// <summary>
        /// Falling cubes carry this tag. A landing retags them CubeFlood, as the first test
        /// asserts.
        /// </summary>
        private static GameObject[] Flying() { return GameObject.FindGameObjectsWithTag("CubeFly"); }

        /// <summary>The BuildingBlock scene: a 3×3 base with its floor, spheres 1-9 with a drop point above
        /// each, a ray above each column, the camera, HUD and panels.</summary>
        private void Scene(bool firstPlay, params int[] revivePrizes)
        {
            // Sound assets and clips go in before any component that might play audio on Awake or
            // Start.
            SoundAssets();
            Tree.Clips();
            cubePrefab = Prefab("Prefabs/BuildingBlock/CubeFly", typeof(Renderer), typeof(Rigidbody), typeof(Collider), typeof(CubeCol));
            cubePrefab.tag = "CubeFly";
            Prefab("Prefabs/BuildingBlock/blockFirstPlay", typeof(BlockGuideUICol));
            Prefab("Particales/kubic/exp_little");
            Prefab("Particales/kubic/exp_big");
            // Each entry is one revive offer. The single 50 used by most tests allows exactly one
            // revive before the game-over panel.
            Make<DataSetter>().reviveDiamondPrize_BuildingBlock = revivePrizes;
            // When true, the round starts with the tutorial group and its guide instead of a
            // random group.
            DataManager.Instance.GameData.isFirstBlock = firstPlay;
            PlayPanel play = Make<PlayPanel>();
            Tree.Node<Text>(play.gameObject, "tip/countTxt");
            Tree.Node<Text>(play.gameObject, "txtScore2");
            Tree.Node<Button>(play.gameObject, "tixianBtn");

            // The floor carries the same CubeFlood tag as landed cubes. Below tells it apart by
            // identity, not by tag.
            baseGo = At("base", 0, 0, 0, new GameObject("parent"));
            baseGo.AddComponent<BaseRotate>();
            floor = At("floor", 0, 0, 0, baseGo);
            floor.transform.localScale = new Vector3(3, 1, 3);
            floor.tag = "CubeFlood";
            floor.AddComponent<Collider>();
            game = At("game", 0, 0, 0, baseGo).AddComponent<BuildingBlockGameCol>();
            // The big explosion starts hidden. The layer-clear test expects it to appear at y 0.5
            // and hide again later.
            GameObject big = At("exp_big", 0, 0, 0, baseGo);
            big.SetActive(false);
            big.AddComponent<ExpBigCol>();

            GameObject spheres = At("spheres", 0, 1, 0);
            At("spheresPos", 0, 1, 0);
            foreach (var (x, z) in Columns())
            {
                // Sphere number from column: (-1, -1) gives 0·3 − 1 + 2 = 1 and (1, 1) gives 2·3 +
                // 1 + 2 = 9. Each sphere at y 1 gets a drop point pos1..pos9 ten units above it.
                int n = (z + 1) * 3 + x + 2;
                At("pos" + n, x, 11, z, At(n.ToString(), x, 1, z, spheres));
                // One tagged ray per column at y 19, each with a hidden warn child.
                GameObject ray = At("ray" + n, x, 19, z);
                ray.tag = "rayObj";
                At("warn", x, 19, z, ray).SetActive(false);
            }
            // The starting size 9 and height 66 are the baselines for the camera-follow asserts in
            // the first test.
            cam = At("Main Camera", 0, 66, -10).AddComponent<Camera>();
            cam.orthographicSize = 9;
            Make<Text>("txtScore1");
            var bg = Make<StackingUp.Modules.BgGradientCtrl>("imgBg");
            bg.bgImage = Make<Image>();
            GameObject tips = Make<CubeTipsCol>("tips").gameObject;
            for (int i = 0; i < 4; i++) At("tip" + i, 0, 0, 0, tips);

            game.imgBg = bg.gameObject;
            game.myMaterial = new[] { new Material() };
            game.BgColorStart = new[] { Color.white };
            game.BgColorEnd = new[] { Color.clear };
            game.GameOverPanel = Tree.Hidden("GameOverPanel");
            game.UseDiamondPanel = Tree.Hidden("UseDiamondPanel");
            game.imgMask = Tree.Hidden("imgMask");
            game.playPanel = play;
            // The aim starts over column (-1, -1), at the same height as sphere 1's drop point.
            game.pos = At("aim", -1, 11, -1);
        }

        /// <summary>A cube that landed earlier, as a landing leaves it.</summary>
        private GameObject Landed((int x, int z) c, int y, int id)
        {
            // This repeats what a real landing leaves behind: a kinematic child of the base,
            // tagged CubeFlood, with childXiaLuo cleared.
            var cube = (GameObject)Object.Instantiate(cubePrefab, baseGo.transform);
            cube.tag = "CubeFlood";
            cube.transform.position = new Vector3(c.x, y, c.z);
            cube.GetComponent<CubeCol>().childXiaLuo = false;
            // The ids passed in here (100, 101, 102, 200) are far from the round's own group
            // numbers, which start low (the second group is 2).
            cube.GetComponent<CubeCol>().ID = id;
            cube.GetComponent<Rigidbody>().isKinematic = true;
            return cube;
        }

        private void Swipe(float dx)
        {
            // A press and release at the same height. A horizontal move of 0 or 15 pixels counts
            // as a tap, and ±100 counts as a turn.
            var rotate = baseGo.GetComponent<BaseRotate>();
            Engine.MousePosition = new Vector3(500, 800, 0);
            rotate.PutButtonDown();
            Engine.MousePosition = new Vector3(500 + dx, 800, 0);
            rotate.PutButtonUp();
        }

        /// <summary>The top landed cube (or the floor) under g's column.</summary>
        private GameObject Below(GameObject g)
        {
            // Returns the highest CubeFlood object in g's column that is at least half a unit
            // below it, or the floor if there is none. A cube at y 2.05 over a landed cube at 1
            // gets that cube, and one over an empty column gets the floor.
            return GameObject.FindGameObjectsWithTag("CubeFlood").Where(f => f != floor && Col(f) == Col(g) && f.transform.position.y < g.transform.position.y - 0.5f)
                .OrderBy(f => f.transform.position.y).LastOrDefault() ?? floor;
        }

        /// <summary>Taps to drop the group (unless told not to) and, when it touches, sends each touching cube its collision.</summary>
        private void Land(GameObject[] group, bool tap = true)
        {
            // The tap speeds the fall. Pass tap: false to let the group fall at its own speed.
            if (tap) Swipe(0);
            // A cube touches once it is within 1.1 of the top under it: y ≤ 1.1 over the floor, or
            // y ≤ 2.1 over a cube at 1.
            bool Touches(GameObject g) => g.transform.position.y <= Below(g).transform.position.y + 1.1f;
            // At most 400 steps of 1/120 s (about 3.3 s of game time), stopping as soon as any one
            // cube touches.
            for (int i = 0; i < 400 && !group.Any(Touches); i++)
                Engine.Frame(1f / 120f);
            // Only the cubes that touch get a collision, as physics would report contacts one body
            // at a time. ToArray fixes the set before the handlers retag anything.
            foreach (GameObject g in group.Where(Touches).ToArray())
                g.SendMessage("OnCollisionEnter", new Collision(Below(g)));
        }

        [Fact]
        public void RoundDropsGroupsOnFreeSpheresScoresEachLandedCubeOnceAndFollowsTheStack()
        {
            Scene(false, 50);
            // One frame lets the round spawn its first group.
            Frames(1);
            GameObject[] group = Flying();
            Assert.InRange(group.Length, 3, 4);
            Assert.Same(game, BuildingBlockGameCol.Instance);
            // No two cubes of a group share a column.
            Assert.Equal(group.Length, group.Select(Col).Distinct().Count());
            Frames(30);
            Assert.All(group, g => Assert.InRange(g.transform.position.y, 8f, 9f)); // falls on its own at 5 a second

            Land(group, tap: false);
            Assert.All(group, g =>
            {
                Assert.Equal("CubeFlood", g.tag);
                Assert.Equal(1f, g.transform.position.y);
                Assert.Same(baseGo.transform, g.transform.parent);
                Assert.True(g.GetComponent<Rigidbody>().isKinematic);
            });
            // Each landed cube scores exactly one point.
            Assert.Equal(group.Length, (int)BuildingBlockGameCol.score);

            Frames(60);
            GameObject[] next = Flying();
            Assert.InRange(next.Length, 1, 4);
            // The second group's cubes all carry ID 2.
            Assert.All(next, g => Assert.Equal(2, g.GetComponent<CubeCol>().ID));
            var taken = group.Select(Col).ToList();
            // emptySphere holds only spheres that are neither under a landed cube nor under the
            // new group. For example, 4 landed and 3 new leave 9 − 4 − 3 = 2.
            Assert.Equal(9 - taken.Count - next.Length, BuildingBlockGameCol.emptySphere.Count);
            Assert.DoesNotContain(BuildingBlockGameCol.emptySphere, s => taken.Contains(Col(s)));
            Assert.Equal(group.Length.ToString(), GameObject.Find("txtScore1").GetComponent<Text>().text);
            // After one layer the camera has widened slightly and moved up from 9 and 66.
            Assert.InRange(cam.orthographicSize, 9.05f, 9.1f);
            Assert.InRange(cam.transform.position.y, 66.07f, 66.15f);
        }

        [Fact]
        public void FirstPlayDropsTheTutorialGroupPausesAndTeachesALeftTurnThenATap()
        {
            Scene(true, 50);
            Frames(1);
            GameObject[] tutorial = Flying();
            // The tutorial group is a fixed L in the corner columns, and only its first cube is
            // flagged isFirst.
            Assert.Equal(new[] { (-1, -1), (0, -1), (-1, 0) }, tutorial.Select(Col));
            Assert.Equal(new[] { true, false, false }, tutorial.Select(g => g.GetComponent<CubeCol>().isFirst));

            // About one second in, the round pauses: speed drops to 0, the mask shows and the
            // guide prefab is placed under the game object.
            Frames(62);
            Assert.All(tutorial, g => Assert.InRange(g.transform.position.y, 5.5f, 6.5f)); // fell for its first second
            Assert.Equal(0f, CubeCol.speed);
            Assert.True(game.imgMask.activeSelf);
            Assert.NotNull(game.transform.Find("blockFirstPlay(Clone)"));
            // During the first guide step a tap and a rightward swipe are ignored: no speed and no
            // turn. Only the left swipe below turns the base to 90° and moves the guide to its
            // second step.
            Swipe(0);
            Swipe(100);
            Frames(10);
            Assert.Equal(0f, CubeCol.speed);
            Assert.Equal(0f, baseGo.transform.rotation.eulerAngles.y, 2);
            Swipe(-100);
            Frames(10);
            Assert.Equal(90f, baseGo.transform.rotation.eulerAngles.y, 2);
            Assert.True(BlockGuideUICol.isSecond);

            // The tap here is the guide's second step. Landing ends the tutorial and removes the
            // mask and the guide.
            Land(tutorial);
            Assert.False(game.imgMask.activeSelf);
            Assert.Null(game.transform.Find("blockFirstPlay(Clone)"));
            Assert.False(BlockGuideUICol.isSecond || BlockGuideUICol.isThree);
            Frames(1);
            // The score text lags the landing. It still reads 0 one frame later and shows 3 only
            // after further frames.
            Assert.Equal("0", GameObject.Find("txtScore1").GetComponent<Text>().text);
            Frames(60);
            Assert.Equal("3", GameObject.Find("txtScore1").GetComponent<Text>().text);
            Assert.NotEmpty(Flying());
            // The cleared first-play flag is written to the saved game data.
            Assert.Contains("\"isFirstBlock\":false", File.ReadAllText(Path.Combine(Folder, "GameData.json")));
        }

        [Fact]
        public void SwipesTurnTheBaseAQuarterEachWayAndATapSpeedsTheFall()
        {
            Scene(false, 50);
            Frames(1);
            (int, int) Facing()
            {
                // The base's forward axis is rotated and rounded to a grid direction.
                Vector3 f = baseGo.transform.rotation * new Vector3(0, 0, 1);
                return (Mathf.RoundToInt(f.x), Mathf.RoundToInt(f.z));
            }
            Swipe(100);
            Assert.True(BaseRotate.isRotate);
            Frames(10);
            // A rightward swipe of 100 turns the forward axis from (0, 1) to (-1, 0). The rotate
            // flag stays set until the turn completes.
            Assert.Equal((-1, 0), Facing());
            Assert.False(BaseRotate.isRotate);
            Swipe(-100);
            Frames(10);
            Assert.Equal((0, 1), Facing());
            Assert.Equal(5f, CubeCol.speed);
            // A 15-pixel move is still a tap, so the fall speed rises from 5 to 30.
            Swipe(15);
            Assert.Equal(30f, CubeCol.speed);
        }

        [Fact]
        public void AFullLayerIsClearedAndScoredWhileThePartialOneAboveFallsBackWithoutPoints()
        {
            Scene(false, 50);
            Frames(1);
            GameObject[] group = Flying();
            // The free columns are filled at layer 1, so the group's landing completes all nine
            // cells of that layer.
            var free = Columns().Except(group.Select(Col)).ToList();
            foreach (var c in free) Landed(c, 1, 100);
            // Above the layer sit two cubes at y 2 and a third stacked at y 3 over free[0].
            GameObject[] upper = { Landed(free[0], 2, 101), Landed(free[1], 2, 101), Landed(free[0], 3, 102) };
            Frames(1);

            Land(group);
            // Landing scores only the group at first. Seven frames later the cleared layer adds 9.
            Assert.Equal(group.Length, (int)BuildingBlockGameCol.score);
            Frames(7);
            Assert.Equal(group.Length + 9, (int)BuildingBlockGameCol.score);
            // What remains is the floor plus the three upper cubes, now falling under physics.
            Assert.Equal(4, GameObject.FindGameObjectsWithTag("CubeFlood").Length);
            Assert.All(upper, u => Assert.True(u.GetComponent<CubeCol>().childXiaLuo && !u.GetComponent<Rigidbody>().isKinematic));
            GameObject big = baseGo.transform.Find("exp_big").gameObject;
            Assert.True(big.activeSelf);
            Assert.Equal(0.5f, big.transform.position.y, 3);

            // The falling cubes are stepped until the lowest one is back at floor level, and their
            // landings are then sent by hand.
            while (upper[0].transform.position.y > 1.1f)
                Engine.Frame(1f / 120f);
            upper[0].SendMessage("OnCollisionEnter", new Collision(floor));
            upper[2].SendMessage("OnCollisionEnter", new Collision(upper[0]));
            // Each upper cube ends one level lower, at heights 1, 1 and 2, and the fall back
            // scores nothing.
            Assert.Equal(new[] { 1f, 1f, 2f }, upper.Select(u => u.transform.position.y));
            Assert.Equal(group.Length + 9, (int)BuildingBlockGameCol.score);
            Frames(60);
            Assert.False(big.activeSelf);
        }

        [Fact]
        public void TooHighOffersTheReviveWhileOneIsLeftThenEndsTheRoundAndSubmitsTheScore()
        {
            Scene(false, 50);
            // The revive panel is built first so it can replace the hidden UseDiamondPanel before
            // the round starts.
            RevivePanel revive = Panel();
            game.UseDiamondPanel = revive.gameObject;
            Frames(1);
            GameObject[] group = Flying();
            var tall = Columns().Except(group.Select(Col)).First();
            // The 13-cube tower sits in a column the group does not cover, so the group's landing
            // alone triggers the too-high check.
            for (int y = 1; y <= 13; y++) Landed(tall, y, 100);
            Frames(1);
            Land(group);
            Frames(60);
            // The one revive is offered, no new group spawns and taps are disabled.
            Assert.True(revive.gameObject.activeSelf);
            Assert.False(game.GameOverPanel.activeSelf);
            Assert.Empty(Flying());
            Assert.False(BaseRotate.isClick);

            int before = BuildingBlockGameCol.score;
            revive.reviveBtn.onClick.Invoke();
            Frames(60);
            // Reviving takes the tower from 13 down to 7 and adds 6 to the score, and input is
            // turned back on.
            Assert.Equal(before + 6, (int)BuildingBlockGameCol.score);
            Assert.Equal(7f, GameObject.FindGameObjectsWithTag("CubeFlood").Max(f => f.transform.position.y));
            Assert.True(BaseRotate.isClick);
            group = Flying();
            Assert.NotEmpty(group);

            // The tower is rebuilt to 13 in a column the new group misses, filling only heights
            // not already taken.
            tall = Columns().Except(group.Select(Col)).First();
            for (int y = 1; y <= 13; y++)
                if (!GameObject.FindGameObjectsWithTag("CubeFlood").Any(f => Col(f) == tall && f.transform.position.y == y)) Landed(tall, y, 200);
            Frames(1);
            Land(group);
            Frames(60);
            // With no revive left, the game-over panel shows and the score is submitted to the
            // weekly rank.
            Assert.True(game.GameOverPanel.activeSelf);
            Assert.False(BaseRotate.isClick);
            Assert.Equal(BuildingBlockGameCol.score + "", GameRank.getSelfRankScore("sdels", "week"));
        }

        private static RevivePanel Panel()
        {
            SoundAssets();
            Tree.Clips();
            GameObject go = Tree.Hidden("RevivePanel");
            RevivePanel panel = go.AddComponent<RevivePanel>();
            panel.tipTxt = Tree.Node<Text>(go, "tip");
            panel.img = Tree.Node<Image>(go, "img");
            panel.reviveBtn = Tree.Node<Button>(go, "reviveBtn");
            panel.restartBtn = Tree.Node<Button>(go, "restartBtn");
            // The button starts hidden, which shows that opening the panel turns it back on.
            panel.reviveBtn.gameObject.SetActive(false);
            return panel;
        }

        [Fact]
        public void RevivePanelCountsTenSecondsDownDrainsTheImageAndGivesUpAtZero()
        {
            RevivePanel panel = Panel();
            // A partly drained image shows that opening the panel resets it to full.
            panel.img.fillAmount = 0.2f;
            panel.gameObject.SetActive(true);
            Assert.Equal("10", panel.tipTxt.text);
            Assert.Equal(1f, panel.img.fillAmount);
            Assert.True(panel.reviveBtn.gameObject.activeSelf);

            // 320 frames of 1/64 s is 5 s, leaving "5" on the countdown and the image about half
            // full.
            Frames(320, 1f / 64);
            Assert.Equal("5", panel.tipTxt.text);
            Assert.InRange(panel.img.fillAmount, 0.5f, 0.6f);
            Assert.False(BuildingBlockGameCol.gameJieSuan);
            // Five more seconds reach zero, which ends the round and closes the panel.
            Frames(320, 1f / 64);
            Assert.Equal("0", panel.tipTxt.text);
            Assert.True(BuildingBlockGameCol.gameJieSuan);
            Assert.False(panel.gameObject.activeSelf);
        }

        [Fact]
        public void RevivePanelVideoRevivesAndGivingUpEndsTheRound()
        {
            RevivePanel panel = Panel();
            panel.gameObject.SetActive(true);
            panel.reviveBtn.onClick.Invoke();
            Assert.True(BuildingBlockGameCol.isRevive);
            Assert.False(panel.gameObject.activeSelf);
            // 11 s pass, longer than the 10 s countdown, without ending the round because the
            // panel is closed.
            Frames(110, 0.1f);
            Assert.False(BuildingBlockGameCol.gameJieSuan);

            panel.gameObject.SetActive(true);
            Assert.Equal("10", panel.tipTxt.text);
            panel.restartBtn.onClick.Invoke();
            Assert.True(BuildingBlockGameCol.gameJieSuan);
            Assert.False(panel.gameObject.activeSelf);

            // A video that plays on past the countdown: its answer waits while the SDK's dispatch helper is away.
            SdkLoader.init();
            Object.DestroyImmediate(GameObject.Find("MainThreadDispatchHelper"));
            BuildingBlockGameCol.isRevive = BuildingBlockGameCol.gameJieSuan = false;
            panel.gameObject.SetActive(true);
            // The click runs on a worker thread and finishes before any frame, so its reward has
            // to wait for the main thread.
            var worker = new Thread(() => panel.reviveBtn.onClick.Invoke());
            worker.Start();
            worker.Join();
            // 12 s pass and the round still does not end while the reward waits.
            Frames(120, 0.1f);
            Assert.False(BuildingBlockGameCol.gameJieSuan);
            LyThread.init(); // the video closes with the reward
            Frames(2);
            Assert.True(BuildingBlockGameCol.isRevive);
            Assert.False(BuildingBlockGameCol.gameJieSuan || panel.gameObject.activeSelf);
        }

        [Fact]
        public void GameOverShowsTheScoreRaisesAndSavesTheBestAndRestartReloads()
        {
            SoundAssets();
            Tree.Clips();
            // The saved best of 5 is below the score of 12 set next, so the best score is raised.
            DataManager.Instance.GameData.maxScore = 5;
            GameObject go = Tree.Hidden("GameOverPanel");
            Text score = Tree.Node<Text>(go, "scoreTxt"), best = Tree.Node<Text>(go, "highestTxt");
            Tree.Node<Button>(go, "reStartBtn");
            go.AddComponent<GameOverPanel>();
            BuildingBlockGameCol.score = 12;
            go.SetActive(true);
            Assert.Equal(("12", "12"), (score.text, best.text));
            Assert.Contains("\"maxScore\":12", File.ReadAllText(Path.Combine(Folder, "GameData.json")));

            go.SetActive(false);
            BuildingBlockGameCol.score = 7;
            go.SetActive(true);
            // A lower score of 7 is shown, but the best stays at 12.
            Assert.Equal(("7", "12"), (score.text, best.text));
            Assert.Equal(12, DataManager.Instance.GameData.maxScore);

            // Restart hides the panel, and the BuildingBlock scene is active after the next frame.
            Tree.Click(go, "reStartBtn");
            Assert.False(go.activeSelf);
            Frames(1);
            Assert.Equal("BuildingBlock", SceneManager.GetActiveScene().name);
        }
    }
}
