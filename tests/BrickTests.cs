// The brick jigsaw scene (BrickGameCol with its levels panel and hint shop), the guide and the pinch.
using System;
using System.IO;
using EvriDor.Managers;
using EvriDor.Tools;
using HedgehogTeam.EasyTouch;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using welvabex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Builds the brick jigsaw scenes from plain objects and drives them through button clicks,
    /// drags and frames; progress is read back from GameData.json in Folder, and goods 1001 and
    /// 1002 in GameRank feed txtDiamondCount and txtHintCount.
    /// </summary>
    public class BrickTests : Stage
    {
        /// <summary>
        /// Set by Brick so tests can check which panel a click opened; mask turns active once a
        /// level is passed.
        /// </summary>
        private GameObject mask, pausePanel, levelsPanel, shop;

        /// <summary>An object under parent (a root when null) at a local position, with a tag and components.</summary>
        private static GameObject Node(string name, Transform parent, float x = 0, float y = 0, string tag = null, params Type[] components)
        {
            var go = new GameObject(name);
            if (tag != null) go.tag = tag;
            // With worldPositionStays false the position set next is relative to parent; a null
            // parent leaves the object at the root.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            foreach (Type type in components)
                go.AddComponent(type);
            return go;
        }

        /// <summary>The prefab of SoundManager's sources and one clip for each brick sound.</summary>
        private static void Sounds()
        {
            SoundAssets();
            foreach (string clip in Enum.GetNames(typeof(SoundManager.BrickMusic)))
                Resources.Add("Audios/" + clip, new AudioClip());
        }

        private void Save(Data data) => File.WriteAllText(Path.Combine(Folder, "GameData.json"), JsonMapper.ToJson(data));

        private Data Saved() => JsonMapper.ToObject<Data>(File.ReadAllText(Path.Combine(Folder, "GameData.json")));

        private static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

        private static void Click(string name) => GameObject.Find(name).GetComponent<Button>().onClick.Invoke();

        /// <summary>
        /// UnityEngine's Vector3 == compares within a small tolerance, so float rounding from moves
        /// does not fail the check; the message carries the actual position.
        /// </summary>
        private static void At(Vector3 expected, Transform t) => Assert.True(expected == t.position, t.name + " at " + t.position);

        /// <summary>
        /// The BrickWorld1 scene: the camera holding BrickGameCol, its panels and buttons, the texts, the board "grids"
        /// with the hint cells, "targerPos", and "pos" whose two slots stack both pieces. Level lv's prefab holds two
        /// shapes `piece` with a target cell each (a third cell when extraCell); the piece prefab holds one cube cell.
        /// </summary>
        private BrickGameCol Brick(int lv, string piece, int hints, bool extraCell, params string[] cells)
        {
            // Besides the sounds it sets 60 diamonds and the given hint count, adds three colour
            // sprites, leaves the panels inactive so only clicks open them, and wires the buttons
            // straight to the controller's handlers.
            Sounds();
            foreach (string colour in new[] { "red", "blue", "purple" })
                Resources.Add("Icons/BrickWorld1/" + colour, new Sprite());
            GameObject level = Prefab("Prefabs/Birck/Panert/level" + lv);
            // The two shapes sit at local x 0 and 200, each with one cell tagged targetGeZi.
            for (int i = 0; i < 2; i++)
                Node("cell", Node(piece, level.transform, i * 200).transform, 0, 0, "targetGeZi", typeof(Image));
            // GetChild(1) is the second shape, so the extra target cell goes inside it at local x
            // 100.
            if (extraCell)
                Node("cell", level.transform.GetChild(1), 100, 0, "targetGeZi", typeof(Image));
            // The piece prefab's single cell carries the cube tag that the colour check looks for.
            Node("cell", Prefab("Prefabs/Birck/Children/" + piece).transform, 0, 0, "cube", typeof(Image));
            GameRank.setSelfGoods(Tools.mode_id, 1001, 60);
            GameRank.setSelfGoods(Tools.mode_id, 1002, hints);

            foreach (string name in new[] { "txtLv", "txtHintCount", "txtDiamondCount" })
                Node(name, null, components: typeof(Text));
            Node("imgPass", null);
            mask = Node("imgPassMask", null);
            // targerPos and grids both sit at y 300, which is where a hinted piece is expected to
            // land.
            Node("targerPos", null, 0, 300);
            Transform pos = Node("pos", null, 0, -500).transform;
            // Both slots sit at pos's origin, which is why both clones start stacked at (0, -500).
            Node("slot", pos);
            Node("slot", pos);
            Transform grids = Node("grids", null, 0, 300).transform;
            // Board cells are spaced 200 apart from x 0, matching the shapes; a hint for the
            // second piece lands it at (200, 300).
            for (int i = 0; i < cells.Length; i++)
                Node(cells[i], grids, i * 200);

            GameObject cam = Node("Main Camera", null, tag: "MainCamera", components: typeof(Camera));
            BrickGameCol brick = cam.AddComponent<BrickGameCol>();
            brick.PassTX = Prefab("Prefabs/PassTX");
            brick.rawImgPass = Node("rawImgPass", null);
            brick.AllGuanPanel = levelsPanel = Node("AllGuanPanel", null);
            brick.PausePanel = pausePanel = Node("PausePanel", null);
            brick.HintGetPanel = shop = Node("HintGetPanel", null);
            foreach (GameObject panel in new[] { brick.rawImgPass, levelsPanel, pausePanel, shop })
                panel.SetActive(false);
            Node("btnHint", null, components: typeof(Button)).GetComponent<Button>().onClick.AddListener(brick.Hint);
            Node("btnPause", null, components: typeof(Button)).GetComponent<Button>().onClick.AddListener(brick.PausePanelBtn);
            Node("btnAllGuan", null, components: typeof(Button)).GetComponent<Button>().onClick.AddListener(brick.AllGuanBtn);
            return brick;
        }

        [Fact]
        public void StartLoadsTheSavedLevelAndAHintedMatchPassesIt()
        {
            // Saved lv 4: the label shows level 4, the counters show the 2 hints and 60 diamonds,
            // and the piece clones get suffixes _1 and _2.
            Save(new Data { lv = 4, maxPassLv = 4 });
            Brick(4, "group2.1", 2, false, "Image (149)", "Image (478)");
            Frames(1);

            Assert.Equal("第4关", Text("txtLv"));
            Assert.Equal("2", Text("txtHintCount"));
            Assert.Equal("60", Text("txtDiamondCount"));
            Transform first = GameObject.Find("group2.1(Clone)_1").transform;
            At(new Vector3(0, -500, 0), first);
            At(new Vector3(0, -500, 0), GameObject.Find("group2.1(Clone)_2").transform);
            // Colour follows level % 3 over red, blue, purple: 4 % 3 = 1 gives blue, just as level
            // 80 (80 % 3 = 2) gives purple below.
            Sprite blue = Resources.Load<Sprite>("Icons/BrickWorld1/blue");
            foreach (string tag in new[] { "cube", "targetGeZi" })
                Assert.All(GameObject.FindGameObjectsWithTag(tag), g => Assert.Same(blue, g.GetComponent<Image>().sprite));
            Assert.False(mask.activeSelf);

            // The stacked pieces count as one; the hint lays the first on its cell, and the grab then matches.
            Click("btnHint");
            // The hint moves the first clone onto the board's first cell at (0, 300), and the
            // count goes from 2 to 1.
            At(new Vector3(0, 300, 0), first);
            Assert.Equal("1", Text("txtHintCount"));
            Frames(1);
            Assert.True(mask.activeSelf);
            Data saved = Saved();
            // Passing moves both lv and maxPassLv from 4 to 5 in the saved file.
            Assert.Equal(5, saved.lv);
            Assert.Equal(5, saved.maxPassLv);
            Assert.False(saved.allLvPass);
            // 30 frames of 0.1 s make three seconds; by then the scene is reloaded for the next
            // level.
            Frames(30, 0.1f);
            Assert.Equal("BrickWorld1", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void HintPlacesEachNextPieceThenOpensTheShopAndAMismatchDoesNotPass()
        {
            // The extra cell gives three target cells for two pieces, so even with both pieces
            // placed nothing can match.
            Brick(1, "group1", 2, true, "Image (149)", "Image (348)");
            Frames(1);
            Transform first = GameObject.Find("group1(Clone)_1").transform;
            Transform second = GameObject.Find("group1(Clone)_2").transform;

            Click("btnHint");
            Frames(1);
            At(new Vector3(0, 300, 0), first);
            At(new Vector3(0, -500, 0), second);
            Assert.Equal("1", Text("txtHintCount"));

            // The second hint skips the placed piece and puts the second on the next cell at x
            // 200; with no hints left the counter shows "+" instead of 0.
            Click("btnHint");
            Frames(1);
            At(new Vector3(0, 300, 0), first);
            At(new Vector3(200, 300, 0), second);
            Assert.Equal("+", Text("txtHintCount"));
            Assert.Equal(0, GameRank.getSelfGoods(Tools.mode_id, 1002, -1));

            Assert.False(shop.activeSelf);
            // A hint with none left opens the shop instead of moving anything.
            Click("btnHint");
            Assert.True(shop.activeSelf);

            // Two pieces against three target cells: no grab matched.
            Frames(1);
            Assert.False(mask.activeSelf);
            // No pass, so the saved level stays at 1.
            Assert.Equal(1, Saved().lv);
        }

        [Fact]
        public void PassingTheLastLevelMarksAllPassedAndStartsOverAtOne()
        {
            // Level 80 is the last: passing it sets allLvPass, wraps lv to 1 and leaves maxPassLv
            // at 80.
            Save(new Data { lv = 80, maxPassLv = 80 });
            Brick(80, "group3.1", 1, false, "Image (136)");
            Frames(1);
            Sprite purple = Resources.Load<Sprite>("Icons/BrickWorld1/purple");
            // 80 % 3 = 2 selects purple.
            Assert.Same(purple, GameObject.FindGameObjectsWithTag("cube")[0].GetComponent<Image>().sprite);

            Click("btnHint");
            Frames(1);
            Data saved = Saved();
            Assert.True(saved.allLvPass);
            Assert.Equal(1, saved.lv);
            Assert.Equal(80, saved.maxPassLv);
        }

        [Fact]
        public void PauseStopsTimeAndTheLevelsButtonOpensThePanel()
        {
            Brick(1, "group1", 0, false, "Image (149)");
            Frames(1);
            // With zero hints the counter shows "+" from the first frame.
            Assert.Equal("+", Text("txtHintCount"));

            Click("btnPause");
            Assert.True(pausePanel.activeSelf);
            // Pausing sets timeScale to 0.
            Assert.Equal(0f, Time.timeScale);
            Click("btnAllGuan");
            Assert.True(levelsPanel.activeSelf);
        }

        /// <summary>The levels panel with its "GuanGrids", the item prefab and a one-cell prefab for each of the 80 levels.</summary>
        private static Transform Levels()
        {
            SoundAssets();
            foreach (string colour in new[] { "red", "blue", "purple" })
                Resources.Add("Icons/BrickWorld1/" + colour, new Sprite());
            // Each level item gets a Button and the four children the panel looks up; the 80
            // one-cell level prefabs give the panel one entry per level.
            GameObject item = Prefab("Prefabs/Birck/itemBox", typeof(Button));
            foreach (string name in new[] { "txt", "lvPos", "imgPass", "imgMask" })
                Node(name, item.transform, components: name == "txt" ? new[] { typeof(Text) } : new Type[0]);
            for (int i = 1; i <= 80; i++)
                Node("cell", Prefab("Prefabs/Birck/Panert/level" + i).transform, components: typeof(Image));
            GameObject panel = Node("AllGuanPanel", null, components: typeof(AllGuanPanelCol));
            // GuanGrids carries a RectTransform so its size can be read back after the panel lays
            // out the items.
            return Node("GuanGrids", panel.transform, components: typeof(RectTransform)).transform;
        }

        /// <summary>
        /// activeSelf ignores the parents, so only the part's own flag is checked.
        /// </summary>
        private static bool Shown(Transform item, string part) => item.Find(part).gameObject.activeSelf;

        [Fact]
        public void LevelsPanelShowsPassedCurrentAndLockedAndAClickLoadsThatLevel()
        {
            Save(new Data { lv = 5, maxPassLv = 5 });
            Transform grids = Levels();
            Frames(1);

            Assert.Equal(new Vector2(761, 6700), ((RectTransform)grids).sizeDelta);
            Assert.Equal(80, grids.childCount);
            // Children are zero-based: with maxPassLv 5, index 2 is level 3 (passed), index 4 is
            // level 5 (current) and index 5 is level 6 (locked).
            Transform passed = grids.GetChild(2), current = grids.GetChild(4), locked = grids.GetChild(5);
            Assert.True(Shown(passed, "imgPass"));
            Assert.False(Shown(passed, "imgMask"));
            Assert.False(Shown(current, "imgPass") || Shown(current, "imgMask"));
            Assert.Equal("5", current.gameObject.GetComponentInChildren<Text>().text);
            Assert.False(Shown(locked, "imgPass"));
            Assert.True(Shown(locked, "imgMask"));
            // A locked level's number is wrapped in a dark colour tag and its button has no
            // transition.
            Assert.Equal("<color=#222222FF>6</color>", locked.gameObject.GetComponentInChildren<Text>().text);
            Assert.Equal(Selectable.Transition.None, locked.GetComponent<Button>().transition);
            string[] colours = { "red", "blue", "purple" };
            // Children 2 to 4 hold levels 3 to 5, whose colours at index (i + 1) % 3 are red, blue
            // and purple.
            for (int i = 2; i <= 4; i++)
                Assert.Same(Resources.Load<Sprite>("Icons/BrickWorld1/" + colours[(i + 1) % 3]),
                    grids.GetChild(i).Find("lvPos").gameObject.GetComponentInChildren<Image>().sprite);

            // A locked item loads nothing, so after a frame the scene name is still empty.
            locked.GetComponent<Button>().onClick.Invoke();
            Frames(1);
            Assert.Equal("", SceneManager.GetActiveScene().name);
            // A passed item saves its level at once and asks for BrickWorld1 on the next frame.
            passed.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(3, Saved().lv);
            Frames(1);
            Assert.Equal("BrickWorld1", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AllPassedShowsTheLastLevelPassedAndItStaysPlayable()
        {
            // With allLvPass set, the last level counts as passed even though lv is 1, and
            // clicking it saves lv 80.
            Save(new Data { lv = 1, maxPassLv = 80, allLvPass = true });
            Transform grids = Levels();
            Frames(1);
            Transform last = grids.GetChild(79);

            Assert.True(Shown(last, "imgPass"));
            Assert.False(Shown(last, "imgMask"));
            last.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(80, Saved().lv);
        }

        /// <summary>The hint shop panel, opened in the brick scene beside its two counters.</summary>
        private static GameObject Shop(int diamonds)
        {
            SoundAssets();
            Resources.Add("Audios/btnMusic", new AudioClip());
            GameRank.setSelfGoods(Tools.mode_id, 1001, diamonds);
            GameRank.setSelfGoods(Tools.mode_id, 1002, 0);
            Node("txtDiamondCount", null, components: typeof(Text));
            Node("txtHintCount", null, components: typeof(Text));
            GameObject panel = Node("HintGetPanel", null);
            // The panel stays inactive while its component and children are added, so its Awake
            // and OnEnable run only at the SetActive(true) below, when the buttons and images
            // exist.
            panel.SetActive(false);
            panel.AddComponent<HintGetPanelCol>();
            foreach (string name in new[] { "btnHintClose", "btnUseDiamond", "btnVideo" })
                Node(name, panel.transform, components: typeof(Button));
            foreach (string name in new[] { "imgGetHintTrue", "imgGetHintFalse", "imglHintGetBg" })
                Node(name, panel.transform);
            panel.SetActive(true);
            Frames(1);
            return panel;
        }

        [Fact]
        public void FiftyDiamondsBuyTenHints()
        {
            GameObject panel = Shop(60);
            GameObject tip = panel.transform.Find("imgGetHintTrue").gameObject;
            Assert.False(tip.activeSelf);

            // Fifty diamonds buy ten hints: 60 - 50 = 10 diamonds left and 0 + 10 = 10 hints, both
            // shown in the texts.
            Click("btnUseDiamond");
            Assert.Equal(10, GameRank.getSelfGoods(Tools.mode_id, 1001, -1));
            Assert.Equal(10, GameRank.getSelfGoods(Tools.mode_id, 1002, -1));
            Assert.Equal("10", Text("txtDiamondCount"));
            Assert.Equal("10", Text("txtHintCount"));
            Assert.True(tip.activeSelf);
            // The true tip hides again within 11 frames of 0.1 s.
            Frames(11, 0.1f);
            Assert.False(tip.activeSelf);
        }

        [Fact]
        public void TooFewDiamondsShowTheFalseTipAndAVideoGivesFiveHints()
        {
            GameObject panel = Shop(40);
            // 40 is under the 50 price: the false tip shows and neither counter changes.
            Click("btnUseDiamond");
            Assert.True(panel.transform.Find("imgGetHintFalse").gameObject.activeSelf);
            Assert.False(panel.transform.Find("imgGetHintTrue").gameObject.activeSelf);
            Assert.Equal(40, GameRank.getSelfGoods(Tools.mode_id, 1001, -1));
            Assert.Equal(0, GameRank.getSelfGoods(Tools.mode_id, 1002, -1));

            // The video adds 5 hints and closes the panel.
            Click("btnVideo");
            Assert.Equal(5, GameRank.getSelfGoods(Tools.mode_id, 1002, -1));
            Assert.Equal("5", Text("txtHintCount"));
            Assert.False(panel.activeSelf);
        }

        /// <summary>The guide scene: the target "imgPos", two pieces (child2 draggable) and the fingers and tips.</summary>
        private static GuideCol Guide()
        {
            Sounds();
            Transform canvas = Node("Canvas", null).transform;
            var guide = canvas.gameObject.AddComponent<GuideCol>();
            // The target sits at (500, 800); child2 and the first finger both start at (800, 300).
            guide.imgPos = Node("imgPos", canvas, 500, 800).transform;
            guide.child1 = Node("child1", canvas, 200, 300, components: typeof(Button)).transform;
            guide.child2 = Node("child2", canvas, 800, 300, components: typeof(Child2Drag)).transform;
            guide.imgFinger = Node("imgFinger", canvas, 800, 300).transform;
            guide.imgFinger2 = Node("imgFinger2", canvas).transform;
            guide.imgFinger2.gameObject.SetActive(false);
            guide.txtTips = Node("txtTips", canvas, components: typeof(Text)).GetComponent<Text>();
            // A known starting tip lets tests tell whether the guide changed it.
            guide.txtTips.text = "drag";
            guide.txtPassTips = Node("txtPassTips", canvas, components: typeof(Text)).GetComponent<Text>();
            Frames(1);
            return guide;
        }

        private static void Drag(Transform piece, float x, float y)
        {
            var drag = piece.GetComponent<Child2Drag>();
            // Begin, one drag with the mouse at (x, y), then end: a drop at that point.
            drag.OnBeginDrag(new PointerEventData());
            Engine.MousePosition = new Vector3(x, y, 0);
            drag.OnDrag(new PointerEventData());
            drag.OnEndDrag(new PointerEventData());
        }

        [Fact]
        public void GuideDropNearThenToFrontPassesAndSavesFirstPlayDone()
        {
            GuideCol guide = Guide();
            // The drop is 30 and 40 off the target, 50 in all, and snaps child2 onto it; the
            // far-drop test shows 100 off is too far.
            Drag(guide.child2, 530, 760);
            At(new Vector3(500, 800, 0), guide.child2);
            Frames(1);
            Assert.Equal("请点击目标区域将其置于顶层以拼接成目标图形", guide.txtTips.text);
            Assert.False(guide.imgFinger.gameObject.activeSelf);
            Assert.True(guide.imgFinger2.gameObject.activeSelf);
            Assert.Equal("", guide.txtPassTips.text);

            // Clicking child1 after the snap passes the guide and saves isFirstPlay as false.
            Click("child1");
            Frames(1);
            Assert.Equal("与目标图形一致,恭喜过关!", guide.txtPassTips.text);
            Assert.False(guide.imgFinger2.gameObject.activeSelf);
            Assert.False(Saved().isFirstPlay);
            // 19 frames of 0.1 s are not enough for the scene load; two more are.
            Frames(19, 0.1f);
            Assert.Equal("", SceneManager.GetActiveScene().name);
            Frames(2, 0.1f);
            Assert.Equal("BrickWorld1", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void GuideFarDropReturnsThePieceAndToFrontAloneDoesNotPass()
        {
            GuideCol guide = Guide();
            // 100 off the target, so child2 goes back to its start at (800, 300).
            Drag(guide.child2, 600, 800);
            At(new Vector3(800, 300, 0), guide.child2);
            // Bringing child1 to the front alone leaves the tip, pass text and scene unchanged for
            // three seconds.
            Click("child1");
            Frames(30, 0.1f);
            Assert.Equal("drag", guide.txtTips.text);
            Assert.Equal("", guide.txtPassTips.text);
            Assert.Equal("", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PinchReleasesTheDragFlagAndMovesPosUnderGrids()
        {
            Transform grids = Node("grids", null, 0, 300).transform;
            Transform pos = Node("pos", null, 0, -500).transform;
            GestureCol gesture = Make<GestureCol>();
            Frames(1);
            // isDrag is static, so every GestureCol shares it; it is true after the first frame.
            Assert.True(GestureCol.isDrag);

            // Two fingers down; the plug-in's pinch-end event (wired in the scene) calls OnPonchAction.
            EasyTouch.current = new Gesture { type = EasyTouch.EvtType.On_TouchDown2Fingers };
            // The pinch clears isDrag and moves pos under grids while keeping its world position
            // (0, -500).
            gesture.OnPonchAction();
            Assert.False(GestureCol.isDrag);
            Assert.Same(grids, pos.parent);
            At(new Vector3(0, -500, 0), pos);
            // isDrag stays false while EasyTouch.current is set and is true again one frame after
            // it is cleared.
            Frames(1);
            Assert.False(GestureCol.isDrag);
            EasyTouch.current = null;
            Frames(1);
            Assert.True(GestureCol.isDrag);
        }
    }
}
