// Main menu, daily sign-in, settings: the menu scene's screens, run as Unity runs them, with the
// managers the boot scene leaves behind.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using EvriDor.Managers;
using EvriDor.Tools;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using welvabex;
using Xunit;

namespace Tests
{
    /// <summary>The menu tests' common ground: scene objects by name, icons, and the boot's leftovers.</summary>
    public abstract class MenuStage : Stage
    {
        /// <summary>
        /// The mode key passed to every GameRank and GameSign call in these tests.
        /// </summary>
        protected static readonly string Mode = Tools.mode_id;
        /// <summary>
        /// Name to object. xUnit makes a new instance per test, so this starts empty each time.
        /// Building a page again, for example after NewScene, overwrites entries that share a name.
        /// </summary>
        protected readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

        /// <summary>A new active object under parent (a root when null) holding the components.</summary>
        protected GameObject Obj(string name, GameObject parent = null, params Type[] components)
        {
            var go = new GameObject(name);
            // With no parent the object stays a scene root.
            if (parent != null) go.transform.SetParent(parent.transform);
            foreach (Type type in components) go.AddComponent(type);
            // Records the object under its name, replacing any earlier object with the same name,
            // and returns it.
            return made[name] = go;
        }

        protected Button Btn(string name) { return made[name].GetComponent<Button>(); }

        /// <summary>
        /// Registers a fresh sprite under the path and returns that same instance, so tests can use
        /// Assert.Same against whatever the code loads from there.
        /// </summary>
        protected static Sprite Icon(string path)
        {
            var sprite = new Sprite();
            Resources.Add(path, sprite);
            return sprite;
        }

        /// <summary>What the boot scene leaves: the SDK's dispatch helper and the managers, with the UI click sound.</summary>
        protected static void Booted()
        {
            // The order is SDK init, then the sound assets, then the click clip. The assertion
            // confirms the global manager exposes its data manager afterwards.
            SdkLoader.init();
            SoundAssets();
            Resources.Add("Audios/btnMusic", new AudioClip());
            Assert.NotNull(GlobalManager.Instance.dataManager);
        }

        /// <summary>Runs frames (letting SDK worker threads post back) until done holds.</summary>
        protected static void Until(Func<bool> done)
        {
            // Runs up to 400 frames of 1/60 s, sleeping 5 ms after each, which is at least two
            // seconds of wall time in all. The sleep gives worker threads time to post their
            // results. The final assert fails the test if done never held.
            for (int i = 0; i < 400 && !done(); i++)
            {
                Engine.Frame(1f / 60f);
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        protected static void NewScene(string name)
        {
            // One frame after loading, so the scene switch has happened before the next page is
            // built in it.
            SceneManager.LoadScene(name);
            Frames(1);
        }
    }

    public class MenuTests : MenuStage
    {
        /// <summary>
        /// The tab order sets each tab's names and marker slot. "Set" at index 4 gives setPage and
        /// setPos at (400, -50, 0).
        /// </summary>
        private static readonly string[] Tabs = { "Game", "Rank", "Skin", "Help", "Set" };

        // ---- main menu ----

        private MainPanelCol Menu()
        {
            // Builds the main panel's whole tree by name and attaches MainPanelCol last. Some
            // fields are wired directly; the rest are left for the component to find by name.
            GameObject root = Obj("MainPanel");
            GameObject gamePage = Obj("gamePage", root);
            foreach (string web in new[] { "BtnProtocol", "BtnPrivacy" })
                Obj(web + "View", Obj(web, gamePage, typeof(Button)), typeof(UniWebView));
            Obj("BtnFeedBack", gamePage, typeof(Button));
            // The close control is a closeBtn holder with a child named Button; the web view test
            // clicks that child.
            Obj("Button", Obj("closeBtn", gamePage), typeof(Button));
            GameObject jiao = Obj("imgJiao", root);
            for (int i = 0; i < Tabs.Length; i++)
            {
                string page = Tabs[i].ToLower();
                // Index 0 is skipped because gamePage already exists and must stay active; the
                // other pages start hidden.
                if (i > 0) Obj(page + "Page", root).SetActive(false);
                Obj(page + "Pos", root).transform.position = new Vector3(100 * i, -50, 0);
                Obj("btn" + Tabs[i], root, typeof(Button));
                Obj("img" + Tabs[i], jiao);
            }
            foreach (string name in new[] { "btnBrick", "btnStack", "btnBlock", "btnSignIn", "promo1", "promo2", "share", "btnVideo" })
                Obj(name, gamePage, typeof(Button));
            Obj("imgSignRedPot", root);
            Obj("txtGPDiamondCount", root, typeof(Text));
            Obj("SignInPanel", root).SetActive(false);
            Obj("feedBackPage", root).SetActive(false);
            MainPanelCol menu = root.AddComponent<MainPanelCol>();
            menu.promoButton_1 = Btn("promo1");
            menu.promoButton_2 = Btn("promo2");
            menu.videoShareBtn = Btn("share");
            menu.btnVideo = Btn("btnVideo");
            menu.rankPage = made["rankPage"];
            menu.skinPage = made["skinPage"];
            menu.helpPage = made["helpPage"];
            menu.setPage = made["setPage"];
            menu.SignInPanel = made["SignInPanel"];
            menu.feedBackPage = made["feedBackPage"];
            // Frames(1) lets the component start before the caller asserts on the result.
            Frames(1);
            return menu;
        }

        [Fact]
        public void MainMenuStartShowsDiamondsRedDotAndOnlyAvailableButtonsAndHomeVideoGives20()
        {
            Booted();
            // The diamond count, goods id 1001, is set before building so the start text must read
            // "35".
            GameRank.setSelfGoods(Mode, 1001, 35);
            Menu();

            Assert.Equal("35", made["txtGPDiamondCount"].GetComponent<Text>().text);
            // Nobody has signed today yet, so the red dot shows.
            Assert.True(made["imgSignRedPot"].activeSelf);
            Assert.False(made["promo1"].activeSelf || made["promo2"].activeSelf || made["share"].activeSelf);
            Assert.True(made["btnVideo"].activeSelf);
            // On start the game tab is current: its button is hidden and imgGame is the only
            // marker shown.
            Assert.False(made["btnGame"].activeSelf);
            Assert.Equal(new[] { "imgGame" }, Tabs.Select(t => "img" + t).Where(n => made[n].activeSelf));
            Assert.False(made["closeBtn"].activeSelf);

            // The home video adds 20, taking 35 to 55 in both the stored goods and the label.
            Btn("btnVideo").onClick.Invoke();
            Assert.Equal(55, GameRank.getSelfGoods(Mode, 1001, 0));
            Assert.Equal("55", made["txtGPDiamondCount"].GetComponent<Text>().text);
            Btn("btnSignIn").onClick.Invoke();
            Btn("BtnFeedBack").onClick.Invoke();
            Assert.True(made["SignInPanel"].activeSelf && made["feedBackPage"].activeSelf);

            // Signed today: the next visit shows no red dot.
            bool signed = false;
            // Signs through GameSign directly; code 0 counts as success. Until waits for the
            // callback, then the scene is reloaded and the panel rebuilt, overwriting the old
            // entries in made.
            GameSign.sign(Mode, code => signed = code == 0);
            Until(() => signed);
            NewScene("MainScence");
            Menu();
            Assert.False(made["imgSignRedPot"].activeSelf);
        }

        [Fact]
        public void MainMenuTabsShowTheirPageMarkerAndOtherTabButtons()
        {
            Booted();
            Menu();
            // Game is visited last, so switching back to the first tab from another one is checked
            // too.
            foreach (string tab in new[] { "Rank", "Skin", "Help", "Set", "Game" })
            {
                Btn("btn" + tab).onClick.Invoke();
                foreach (string t in Tabs)
                {
                    // For the clicked tab, the page and marker image show and the button hides;
                    // every other tab shows the reverse.
                    Assert.Equal(t == tab, made[t.ToLower() + "Page"].activeSelf);
                    Assert.Equal(t == tab, made["img" + t].activeSelf);
                    Assert.Equal(t != tab, made["btn" + t].activeSelf);
                }
                Assert.Equal(made[tab.ToLower() + "Pos"].transform.position, made["imgJiao"].transform.position);
            }
        }

        [Fact]
        public void ModeButtonsAskForGuideOnFirstPlayElseTheirScenes()
        {
            Booted();
            // btnBrick appears twice. While isFirstPlay holds, it leads to GuideScence; the flag
            // is cleared after each round, so every later click reaches its own scene.
            foreach (var (button, scene) in new[] { ("btnBrick", "GuideScence"), ("btnBrick", "BrickWorld1"), ("btnStack", "StackingUp"), ("btnBlock", "BuildingBlock") })
            {
                // Rebuilt each round because the previous click switched scenes.
                Menu();
                Btn(button).onClick.Invoke();
                Frames(1);
                Assert.Equal(scene, SceneManager.GetActiveScene().name);
                DataManager.Instance.GameData.isFirstPlay = false;
            }
        }

        [Fact]
        public void ProtocolAndPrivacyOpenInTheirWebViewAndCloseHidesThem()
        {
            Booted();
            Menu();
            foreach (var (button, url) in new[] { ("BtnProtocol", "http://www.gamestudio.example/agree/user_agreement.html"), ("BtnPrivacy", "https://oss.gamestudio.example/privacy/yszc.html") })
            {
                // Each button loads its own address into its own view, and shows both the view and
                // closeBtn.
                UniWebView view = made[button + "View"].GetComponent<UniWebView>();
                Btn(button).onClick.Invoke();
                Assert.Equal(url, view.url);
                Assert.True(view.isVisible && made["closeBtn"].activeSelf);
                // Clicking the close child hides the view and closeBtn together.
                Btn("Button").onClick.Invoke();
                Assert.False(view.isVisible || made["closeBtn"].activeSelf);
            }
        }

        // ---- daily sign-in ----

        private static readonly int[] Rewards = { 5, 10, 15, 20, 25, 30, 50 };
        /// <summary>
        /// Registered by SignPanel; Days compares day sprites against these.
        /// </summary>
        private Sprite done, today, later;

        /// <summary>The native store as the SDK keeps it: last sign-in daysAgo days before today, count num.</summary>
        private void SignedBefore(int daysAgo, int num)
        {
            // Writes the SDK's store file with the last sign-in date (yyyyMMdd) and the count as
            // tab-separated lines. SignedBefore(1, 2) means two days signed, the last one
            // yesterday. Tests call it before Booted.
            string date = DateTime.Now.AddDays(-daysAgo).ToString("yyyyMMdd");
            File.WriteAllText(Path.Combine(Folder, "welvabex_store.txt"), $"sign.{Mode}.last\t{date}\nsign.{Mode}.num\t{num}\n");
        }

        private GameObject SignPanel()
        {
            // Supplies the seven rewards that the day texts must read back.
            Obj("DataSetter", null, typeof(DataSetter)).GetComponent<DataSetter>().signInDiamondRewards = Rewards;
            done = Icon("Icons/sign_done");
            today = Icon("Icons/sign_today");
            later = Icon("Icons/sign_after");
            Prefab("Particales/brick world_eff/qandao");
            GameObject panel = Obj("SignInPanel");
            Obj("btnSignInClose", panel, typeof(Button));
            Obj("btnSginInDay", panel, typeof(Button));
            GameObject days = Obj("SignInDay", panel);
            for (int i = 0; i < 7; i++)
            {
                GameObject day = Obj("day" + i, days, typeof(Image));
                Obj("txt" + i, day, typeof(Text));
                // Each day has an Image, a text and a mark that starts hidden.
                Obj("mark" + i, day).SetActive(false);
            }
            // These roots are outside the panel and are reached by name.
            Obj("imgSignRedPot");
            Obj("txtGPDiamondCount", null, typeof(Text));
            Obj("imgSignMask");
            panel.AddComponent<SignInPanelCol>();
            Frames(1);
            return panel;
        }

        /// <summary>Each day as D(one), T(oday), L(ater) or - (untouched); ? when its text and mark disagree.</summary>
        private string Days()
        {
            return string.Concat(Enumerable.Range(0, 7).Select(i =>
            {
                GameObject day = made["day" + i];
                Sprite s = day.GetComponent<Image>().sprite;
                char c = s == null ? '-' : s == done ? 'D' : s == today ? 'T' : s == later ? 'L' : '?';
                bool mark = made["mark" + i].activeSelf;
                // A day keeps its letter only if the mark shows exactly for D and the text shows
                // exactly when the mark is hidden. A done day with the mark on and the text off
                // gives D; a mismatch gives ?.
                return mark == (c == 'D') && made["txt" + i].activeSelf != mark ? c : '?';
            }));
        }

        private void Sign()
        {
            // The wait ends once the sign button stops being interactable.
            Btn("btnSginInDay").onClick.Invoke();
            Until(() => !Btn("btnSginInDay").interactable);
        }

        [Fact]
        public void SignInShowsTheStreakAndSigningAddsTheDaysRewardAfterTheEffect()
        {
            // Count 2 with the last sign-in yesterday: days 0 and 1 done, day 2 today, the rest
            // later, giving DDTLLLL.
            SignedBefore(1, 2);
            Booted();
            GameRank.setSelfGoods(Mode, 1001, 40);
            GameObject panel = SignPanel();
            Assert.Equal("DDTLLLL", Days());
            Assert.Equal("5,10,15,20,25,30,50", string.Join(",", Enumerable.Range(0, 7).Select(i => made["txt" + i].GetComponent<Text>().text)));
            Assert.True(panel.activeSelf && Btn("btnSginInDay").interactable && !made["imgSignMask"].activeSelf);

            // Signing raises the count to 3 and moves "today" to day 3.
            Sign();
            Assert.Equal(3, GameSign.getSignNum(Mode));
            Assert.Equal("DDDTLLL", Days());
            Assert.False(made["imgSignRedPot"].activeSelf);
            Assert.True(made["imgSignMask"].activeSelf);
            // Diamonds stay at 40 while the mask shows. After 130 frames the third day's reward,
            // 15, has been added: 40 + 15 = 55. The mask and panel are then hidden.
            Assert.Equal(40, GameRank.getSelfGoods(Mode, 1001, 0));
            Frames(130);
            Assert.Equal(55, GameRank.getSelfGoods(Mode, 1001, 0));
            Assert.Equal("55", made["txtGPDiamondCount"].GetComponent<Text>().text);
            Assert.False(made["imgSignMask"].activeSelf || panel.activeSelf);

            // Reloaded on the same day: the panel stays hidden and the sign button is not
            // interactable.
            NewScene("MainScence");
            panel = SignPanel();
            Assert.False(panel.activeSelf || Btn("btnSginInDay").interactable);
        }

        [Fact]
        public void SignInCountStartsOverAfterAGap()
        {
            // The last sign-in was three days ago, so the streak is broken: the count reads 0 and
            // day 0 is today.
            SignedBefore(3, 3);
            Booted();
            SignPanel();
            Assert.Equal(0, GameSign.getSignNum(Mode));
            Assert.Equal("TLLLLLL", Days());
        }

        [Fact]
        public void SignInCountStartsOverAfterSevenDaysAndTheFirstRewardFollows()
        {
            // A full count of 7 also resets to 0. Signing from 0 diamonds then gives count 1 and
            // Rewards[0], 5.
            SignedBefore(1, 7);
            Booted();
            GameRank.setSelfGoods(Mode, 1001, 0);
            SignPanel();
            Assert.Equal(0, GameSign.getSignNum(Mode));
            Assert.Equal("TLLLLLL", Days());
            Sign();
            Assert.Equal(1, GameSign.getSignNum(Mode));
            Frames(130);
            Assert.Equal(Rewards[0], GameRank.getSelfGoods(Mode, 1001, 0));
        }

        // ---- settings ----

        private Sprite male, female;

        /// <summary>
        /// Seeds the profile (headImgUrl is the sex as text, "1" for 1) and volumes 0.25 and 0.5,
        /// then builds the page. GameData.json is deleted after start, so its presence later shows
        /// that confirm wrote it.
        /// </summary>
        private void SetPage(string name, int sex)
        {
            Booted();
            GameRank.setDefaultUserInfo(Mode, new UserInfo { userName = name, sex = sex, headImgUrl = sex + "" });
            DataManager.Instance.GameData.musicVolume = 0.25;
            DataManager.Instance.GameData.sfxVolume = 0.5;
            male = Icon("Icons/set_male");
            female = Icon("Icons/set_female");
            GameObject page = Obj("setPage");
            Obj("inputName", page, typeof(InputField));
            Obj("btnMan", page, typeof(Button)).transform.position = new Vector3(-100, 0, 0);
            Obj("btnWoman", page, typeof(Button)).transform.position = new Vector3(100, 0, 0);
            Obj("btnSure", page, typeof(Button));
            Obj("sldMusic", page, typeof(Slider));
            Obj("sldSoundEffect", page, typeof(Slider));
            Obj("imgHeadIcon", page, typeof(Image));
            Obj("imgSexChoose", page);
            page.AddComponent<SetPageCol>();
            Frames(1);
            File.Delete(Path.Combine(Folder, "GameData.json"));
        }

        [Fact]
        public void SettingsShowTheProfileAndSlidersAndConfirmSavesDataAndProfile()
        {
            SetPage("Ann", 1);
            InputField input = made["inputName"].GetComponent<InputField>();
            Transform marker = made["imgSexChoose"].transform;
            Assert.Equal("Ann", input.text);
            // Sex 1 puts the marker on btnWoman with the female icon; sex 0 means btnMan in these
            // tests.
            Assert.Equal(made["btnWoman"].transform.position, marker.position);
            Assert.Same(female, made["imgHeadIcon"].GetComponent<Image>().overrideSprite);
            Assert.Equal(0.25f, made["sldMusic"].GetComponent<Slider>().value);
            Assert.Equal(0.5f, made["sldSoundEffect"].GetComponent<Slider>().value);

            made["sldMusic"].GetComponent<Slider>().value = 0.75f;
            made["sldSoundEffect"].GetComponent<Slider>().value = 0.125f;
            // One frame applies the slider values to the SoundManager's BgMusic and UI sources.
            Frames(1);
            Transform sources = SoundManager.Instance.transform;
            Assert.Equal(0.75f, sources.Find("BgMusic").GetComponent<AudioSource>().volume);
            Assert.Equal(0.125f, sources.Find("UI").GetComponent<AudioSource>().volume);

            Btn("btnMan").onClick.Invoke();
            Assert.Equal(made["btnMan"].transform.position, marker.position);
            Assert.Same(male, made["imgHeadIcon"].GetComponent<Image>().overrideSprite);
            input.text = "Bob";
            // Confirm writes the volumes to GameData.json at once; the profile update arrives
            // later, so Until waits for the new name before checking sex 0 and headImgUrl "0".
            Btn("btnSure").onClick.Invoke();
            Data saved = JsonMapper.ToObject<Data>(File.ReadAllText(Path.Combine(Folder, "GameData.json")));
            Assert.Equal((0.75, 0.125), (saved.musicVolume, saved.sfxVolume));
            Until(() => GameRank.getSelfInfo(Mode).userName == "Bob");
            Assert.Equal(0, GameRank.getSelfInfo(Mode).sex);
            Assert.Equal("0", GameRank.getSelfInfo(Mode).headImgUrl);
        }

        [Fact]
        public void SettingsConfirmRefusesAnEmptyName()
        {
            SetPage("Ann", 0);
            made["inputName"].GetComponent<InputField>().text = "";
            Btn("btnWoman").onClick.Invoke();
            Btn("btnSure").onClick.Invoke();
            // Ten frames with sleeps give any background work time to land. Afterwards, no file
            // and an unchanged profile show that confirm was refused.
            for (int i = 0; i < 10; i++) { Frames(1); Thread.Sleep(10); }
            Assert.False(File.Exists(Path.Combine(Folder, "GameData.json")));
            Assert.Equal(("Ann", 0), (GameRank.getSelfInfo(Mode).userName, GameRank.getSelfInfo(Mode).sex));
        }
    }
}
