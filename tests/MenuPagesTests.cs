// Skins, help, start page, rank row: the menu's pages (common ground in MenuTests.cs).
using System.IO;
using System.Linq;
using EvriDor.Managers;
using EvriDor.Modules;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds a menu page from named objects through Obj, adds the page's component only
    /// after the objects it is checked against exist, and runs Frames before asserting on what the
    /// component changed.
    /// </summary>
    public class MenuPagesTests : MenuStage
    {
        [Fact]
        public void SkinPageBuildsLockedItemsSelectsTheCurrentAndClicksSelectOrShowTheUnlockTip()
        {
            Booted();
            // Soccer is made current and marked unlocked. The mask check below still expects
            // Default unmasked, and only Woven and Retro masked.
            DataManager.Instance.GameData.currentSkinID = "Soccer";
            DataManager.Instance.GameData.skinUnlockDict["Soccer"] = true;
            string[] ids = { "Default", "Woven", "Soccer", "Retro" };
            // The page gets four skins in this order, and each lock text is "play " plus the id.
            // Clicking the Woven mask must therefore show "play Woven".
            Obj("DataSetter", null, typeof(DataSetter)).GetComponent<DataSetter>().skinDataList =
                ids.Select(id => new SkinData { skinID = id, unlockConditionText = "play " + id }).ToList();
            // Icon puts each sprite into Resources under the given path, so Assert.Same can prove
            // the page used exactly these instances. The lock pictures use the same path with
            // Unlock appended.
            Sprite[] icons = ids.Select(id => Icon("Icons/skin_" + id)).ToArray();
            Sprite[] locks = ids.Select(id => Icon("Icons/skin_" + id + "Unlock")).ToArray();
            GameObject item = Prefab("Prefabs/Birck/skinItem", typeof(Image), typeof(Button));
            Obj("btnMask", item, typeof(Button), typeof(Image));
            // imgChoosePos sits 10 units above its item, so the marker check tells the item's
            // position apart from the marker slot's.
            Obj("imgChoosePos", item).transform.localPosition = new Vector3(0, 10, 0);
            item.AddComponent<SkinItemBtnClick>();
            // The grid ends up with a fifth child that has no SkinItemBtnClick; this second prefab
            // is the only other one registered.
            Prefab("Prefabs/Birck/skinWait");
            Obj("skinGrids", Obj("ScrollView"));
            Obj("imgChoose");
            GameObject tips = Obj("imgLockTips");
            Obj("txtSkinLock", tips, typeof(Text));
            Obj("imgSkinLock", tips, typeof(Image));
            Obj("btnLockClose", tips, typeof(Button));
            Obj("skinPage", null, typeof(SkinPageCol));
            Frames(1);

            Transform grid = made["skinGrids"].transform;
            Transform choose = made["imgChoose"].transform;
            // Four skin items plus that trailing non-clickable child.
            Assert.Equal(5, grid.childCount);
            Assert.Null(grid.GetChild(4).GetComponent<SkinItemBtnClick>());
            Assert.Equal(icons, Enumerable.Range(0, 4).Select(i => grid.GetChild(i).GetComponent<Image>().sprite));
            // Each mask's active state follows lock status item by item: off, on, off, on for
            // Default, Woven, Soccer, Retro.
            Assert.Equal(new[] { false, true, false, true }, Enumerable.Range(0, 4).Select(i => grid.GetChild(i).Find("btnMask").gameObject.activeSelf));
            // The marker is reparented under the current skin's item (index 2, Soccer) and moved
            // onto that item's imgChoosePos.
            Assert.Same(grid.GetChild(2), choose.parent);
            Assert.Equal(grid.GetChild(2).Find("imgChoosePos").position, choose.position);
            Assert.False(tips.activeSelf);

            // Clicking an unlocked item moves the marker. Reading currentSkinID back from
            // GameData.json under Folder shows the choice was written to disk, not only changed in
            // memory.
            grid.GetChild(0).GetComponent<Button>().onClick.Invoke();
            Assert.Same(grid.GetChild(0), choose.parent);
            Assert.Equal("Default", JsonMapper.ToObject<Data>(File.ReadAllText(Path.Combine(Folder, "GameData.json"))).currentSkinID);

            // Clicking a locked item's mask opens the tip with that skin's condition text and lock
            // sprite; btnLockClose hides it again.
            grid.GetChild(1).Find("btnMask").GetComponent<Button>().onClick.Invoke();
            Assert.True(tips.activeSelf);
            Assert.Equal("play Woven", made["txtSkinLock"].GetComponent<Text>().text);
            Assert.Same(locks[1], made["imgSkinLock"].GetComponent<Image>().sprite);
            Btn("btnLockClose").onClick.Invoke();
            Assert.False(tips.activeSelf);
        }

        [Fact]
        public void HelpPageTabsSwapTextPictureAndMarker()
        {
            Booted();
            // The page starts active. The assertion after Frames(1) expects HelpPageCol to hide it
            // on start and leave only txtBrickHelp visible.
            GameObject page = Obj("helpPage");
            foreach (string mode in new[] { "Stack", "Brick", "Block" })
            {
                Obj("btn" + mode + "Help", page, typeof(Button));
                Obj("txt" + mode + "Help", page);
            }
            // The three marker slots sit at x = -100, 0 and 100, so the imgChooseBg position
            // identifies exactly one tab.
            Obj("StackBtnPos", page).transform.position = new Vector3(-100, 0, 0);
            Obj("BrickBtnPos", page).transform.position = new Vector3(0, 0, 0);
            Obj("BlockBtnPos", page).transform.position = new Vector3(100, 0, 0);
            Obj("imgChooseBg", page);
            HelpPageCol help = page.AddComponent<HelpPageCol>();
            help.txtStackHelp = made["txtStackHelp"];
            help.txtBrickHelp = made["txtBrickHelp"];
            help.txtBlockHelp = made["txtBlockHelp"];
            help.imgGameObj = Obj("imgGame", null, typeof(Image));
            Frames(1);
            Assert.False(page.activeSelf);
            // Shown joins the names of the visible texts in a fixed order. One visible text yields
            // one mode name; two would read like "StackBrick", which fails the equality.
            string Shown() => string.Concat(new[] { "Stack", "Brick", "Block" }.Where(m => made["txt" + m + "Help"].activeSelf));
            Assert.Equal("Brick", Shown());

            // The page is shown again before clicking, because start hid it.
            page.SetActive(true);
            // As written, the stack tab shows the object named txtBrickHelp and the brick tab txtStackHelp.
            foreach (var (mode, n, text) in new[] { ("Stack", 1, "Brick"), ("Brick", 2, "Stack"), ("Block", 3, "Block") })
            {
                // Tab pictures are registered as Icons/list_game1 to list_game3, and the check
                // reads overrideSprite, not sprite.
                Sprite picture = Icon("Icons/list_game" + n);
                Btn("btn" + mode + "Help").onClick.Invoke();
                Assert.Equal(made[mode + "BtnPos"].transform.position, made["imgChooseBg"].transform.position);
                Assert.Same(picture, made["imgGame"].GetComponent<Image>().overrideSprite);
                Assert.Equal(text, Shown());
            }
        }

        [Fact]
        public void StartPageSnapsToTheNearestPageAfterADragAndShowsTheOtherWaysArrow()
        {
            // No Booted here: the scroll view needs only its ScrollRect and the two arrow objects
            // found by name.
            GameObject go = Obj("StartPage", null, typeof(ScrollRect));
            var view = go.AddComponent<StartPageScrollView>();
            Obj("toLeft");
            Obj("toRight");
            ScrollRect rect = go.GetComponent<ScrollRect>();
            // With no drag, 30 frames must leave 0.3 untouched, so snapping starts only after a
            // drag ends.
            rect.horizontalNormalizedPosition = 0.3f;
            Frames(30);
            Assert.Equal(0.3f, rect.horizontalNormalizedPosition);

            // Each release position is paired with the page it must snap to. 0.62 is 0.38 from
            // page 1 and 0.62 from page 0, so it goes to 1; 0.45 goes to 0.
            foreach (var (release, page) in new[] { (0.62f, 1), (0.45f, 0) })
            {
                ((IBeginDragHandler)view).OnBeginDrag(new PointerEventData());
                // Both arrows are hidden while the drag is under way.
                Assert.False(made["toLeft"].activeSelf || made["toRight"].activeSelf);
                rect.horizontalNormalizedPosition = release;
                ((IEndDragHandler)view).OnEndDrag(new PointerEventData());
                // On page 1 only toLeft shows; on page 0 only toRight.
                Assert.Equal((page == 1, page == 0), (made["toLeft"].activeSelf, made["toRight"].activeSelf));
                Frames(1);
                // One frame must move part of the way, not jump. For 0.62 to 1 the remaining
                // distance must lie between 0.01 and 0.37.
                Assert.InRange(System.Math.Abs(rect.horizontalNormalizedPosition - page), 0.01f, System.Math.Abs(release - page) - 0.01f);
                Frames(150);
                // By 150 frames the position matches the page to three decimals, and
                // GetCurrPosIndex reports the same page.
                Assert.Equal(page, rect.horizontalNormalizedPosition, 3);
                Assert.Equal(page, view.GetCurrPosIndex());
            }
        }

        [Fact]
        public void RankRowSettersShowTheirPartsAndDisableAllInfoHidesAllButTheBox()
        {
            GameObject go = Obj("RankItem");
            RankListItem row = go.AddComponent<RankListItem>();
            row.boxImage = Obj("box", go, typeof(Image)).GetComponent<Image>();
            row.crownRank = Obj("crown", go, typeof(Image)).GetComponent<Image>();
            row.numRank = Obj("num", go, typeof(Text)).GetComponent<Text>();
            row.avatarFrame = Obj("frame", go, typeof(Image)).GetComponent<Image>();
            // The avatar is a child of the frame, so the parts list checks the frame and leaves
            // out the avatar. The box is left out because it must stay shown.
            row.avatar = Obj("avatar", made["frame"], typeof(Image)).GetComponent<Image>();
            row.userName = Obj("name", go, typeof(Text)).GetComponent<Text>();
            row.userScore = Obj("score", go, typeof(Text)).GetComponent<Text>();
            string[] parts = { "crown", "num", "frame", "name", "score" };

            row.DisableAllInfo();
            Assert.True(made["box"].activeSelf);
            Assert.DoesNotContain(parts, p => made[p].activeSelf);

            Sprite face = new Sprite(), crown = new Sprite();
            // After these calls, everything but the crown shows. SetCrownRank assigns the sprite
            // but leaves the crown hidden until EnableCrownRank(true).
            row.SetNumRank("4");
            row.EnableNumRank(true);
            row.SetUserAvatar(face);
            row.SetUserName("Ann");
            row.SetScore("120");
            row.SetCrownRank(crown);
            Assert.Equal(("4", "Ann", "120"), (row.numRank.text, row.userName.text, row.userScore.text));
            Assert.Same(face, row.avatar.sprite);
            Assert.Same(crown, row.crownRank.sprite);
            Assert.Equal(new[] { "num", "frame", "name", "score" }, parts.Where(p => made[p].activeSelf));
            row.EnableCrownRank(true);
            Assert.True(made["crown"].activeSelf);

            // With crownRank cleared, DisableAllInfo must still hide every other part. The check
            // skips crown, whose object the row no longer references.
            row.crownRank = null;
            row.DisableAllInfo();
            Assert.DoesNotContain(parts.Skip(1), p => made[p].activeSelf);
        }
    }
}
