// The red-envelope rewards: PlayPanel's step countdown, PanelRedEnvelope and PanelTiXian, built as
// their prefabs hold the children they look up by path.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using welvabex;
using Xunit;

namespace Tests
{
    /// <summary>Objects along a path under a root (made when missing), as a prefab holds them.</summary>
    internal static class Tree
    {
        /// <summary>
        /// Walks the slash-separated path one name at a time. Transform.Find with a plain name
        /// looks only at direct children, so each missing level is created and parented before the
        /// next name is searched. Calling it twice with "bg/openUI/count" makes bg, openUI and
        /// count once, then returns that same count object, which is how the tests reach objects a
        /// panel found by path.
        /// </summary>
        internal static GameObject Node(GameObject root, string path)
        {
            Transform t = root.transform;
            foreach (string name in path.Split('/'))
            {
                Transform next = t.Find(name);
                if (next == null)
                {
                    next = new GameObject(name).transform;
                    next.SetParent(t);
                }
                t = next;
            }
            return t.gameObject;
        }

        /// <summary>
        /// Returns the T already on the node when there is one, so reading a path after the
        /// component under test has used it gives that same Text or Button, not a second copy.
        /// </summary>
        internal static T Node<T>(GameObject root, string path) where T : Component
        {
            GameObject go = Node(root, path);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// Runs the button's onClick listeners at once on the calling thread; a Button made here
        /// only has listeners if the component under test registered them.
        /// </summary>
        internal static void Click(GameObject root, string path) { Node<Button>(root, path).onClick.Invoke(); }

        /// <summary>The clips SoundManager loads from Audios/, one per BrickMusic name these jobs play.</summary>
        internal static void Clips()
        {
            // Registers an empty AudioClip under "Audios/" plus every BrickMusic name, so each of
            // those sounds a click requests has a clip to load.
            foreach (string name in System.Enum.GetNames(typeof(EvriDor.Managers.SoundManager.BrickMusic)))
                Resources.Add("Audios/" + name, new AudioClip());
        }

        /// <summary>
        /// The object starts inactive so children and fields can be set before any component added
        /// to it wakes; the caller activates it when the wiring is done.
        /// </summary>
        internal static GameObject Hidden(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }
    }

    public class RewardTests : Stage
    {
        /// <summary>
        /// dup, dup2 and close from the C library work on process file descriptors, so output
        /// written straight to descriptor 1 by native code can be sent to a file, which
        /// Console.SetOut cannot do.
        /// </summary>
        [DllImport("libc.so.6")] private static extern int dup(int fd);
        [DllImport("libc.so.6")] private static extern int dup2(int fd, int fd2);
        [DllImport("libc.so.6")] private static extern int close(int fd);

        /// <summary>What the native stand-in prints (toasts) while act runs.</summary>
        private string Native(Action act)
        {
            string file = Path.Combine(Folder, "native.txt");
            using (FileStream f = File.Create(file))
            {
                // The duplicate of descriptor 1 keeps the real stdout so it can be put back
                // afterwards.
                int saved = dup(1);
                // Points descriptor 1 at the file; on Linux the FileStream's handle value is its
                // descriptor.
                dup2((int)f.SafeFileHandle.DangerousGetHandle(), 1);
                // The finally restores stdout and closes the duplicate even when act throws, so
                // later output still reaches the terminal.
                try { act(); }
                finally { dup2(saved, 1); close(saved); }
            }
            // Read only after the using block has closed the stream, so everything written during
            // act is in the file.
            return File.ReadAllText(file);
        }

        /// <summary>
        /// Gives PlayPanel the children it reads: the count text under tip, the score text and the
        /// withdraw button. Both popup panels start hidden so a test sees exactly when one is
        /// shown.
        /// </summary>
        private static PlayPanel Play(out Text tip, out Button tixian)
        {
            PlayPanel play = Make<PlayPanel>();
            tip = Tree.Node<Text>(play.gameObject, "tip/countTxt");
            Tree.Node<Text>(play.gameObject, "txtScore2");
            tixian = Tree.Node<Button>(play.gameObject, "tixianBtn");
            play.HongBaoPanel = Tree.Hidden("PanelRedEnvelope");
            play.tiXianPanel = Tree.Hidden("PanelTiXian");
            // One frame passes before the tests parse the count text.
            Frames(1);
            return play;
        }

        [Fact]
        public void StepsCountDownToTheRedEnvelopeWhenSwitchedOnUnderTheCapWithAnAd()
        {
            // Switched on with a balance of 2, below the cap the next test finds between 19.4 and
            // 19.5.
            PlayerPrefs.SetInt("HongBao_isOpen", 1);
            PlayerPrefs.SetFloat("HongBao_currentMoney", 2f);
            PlayPanel play = Play(out Text tip, out Button tixian);
            // The first count is drawn from 3 to 6.
            int steps = int.Parse(tip.text);
            Assert.InRange(steps, 3, 6);
            Assert.True(tip.transform.parent.gameObject.activeSelf);
            Assert.True(tixian.gameObject.activeSelf);

            // Each call but the last lowers the shown count by one and keeps the envelope hidden;
            // with a first count of 4 the calls show 3, 2 and 1, and the fourth opens it.
            for (int left = steps - 1; left > 0; left--)
            {
                play.ShowHongBao();
                Assert.Equal(left.ToString(), tip.text);
                Assert.False(play.HongBaoPanel.activeSelf);
            }
            // The call that ends the count shows the envelope and starts a new count, drawn from 2
            // to 5.
            play.ShowHongBao();
            Assert.True(play.HongBaoPanel.activeSelf);
            Assert.InRange(int.Parse(tip.text), 2, 5);

            tixian.onClick.Invoke();
            Assert.True(play.tiXianPanel.activeSelf);
        }

        [Fact]
        public void NoRedEnvelopeWhileSwitchedOffOrAtTheCapAndTheTipsHideWhenOff()
        {
            PlayPanel play = Play(out Text tip, out Button tixian);
            // With nothing set the switch reads off, so the count tip and the withdraw button are
            // hidden.
            Assert.False(tip.transform.parent.gameObject.activeSelf);
            Assert.False(tixian.gameObject.activeSelf);
            // Seven calls exceed any first count, yet the envelope stays hidden and the count sits
            // at 0.
            for (int i = 0; i < 7; i++) play.ShowHongBao();
            Assert.Equal("0", tip.text);
            Assert.False(play.HongBaoPanel.activeSelf);

            PlayerPrefs.SetInt("HongBao_isOpen", 1);
            PlayerPrefs.SetFloat("HongBao_currentMoney", 19.5f);
            // At 19.5 the switched-on panel still refuses; at 19.4 the very next call opens, since
            // the count already stands at 0.
            play.ShowHongBao();
            Assert.False(play.HongBaoPanel.activeSelf);
            PlayerPrefs.SetFloat("HongBao_currentMoney", 19.4f);
            play.ShowHongBao();
            Assert.True(play.HongBaoPanel.activeSelf);
        }

        /// <summary>
        /// Builds the envelope page as PanelRedEnvelope looks it up: the obtain page with open and
        /// close buttons, the open page with close, withdraw, amount and tip texts. The component
        /// is added while the root is inactive and the root is activated last, so the component's
        /// start-up finds every child in place.
        /// </summary>
        private static GameObject Envelope()
        {
            SoundAssets();
            Tree.Clips();
            GameObject root = Tree.Hidden("PanelRedEnvelope");
            foreach (string b in new[] { "bg/obtainUI/openBtn", "bg/obtainUI/closeBtn", "bg/openUI/closeBtn", "bg/openUI/tixianBtn" })
                Tree.Node<Button>(root, b);
            Tree.Node<Text>(root, "bg/openUI/count");
            Tree.Node<Text>(root, "bg/openUI/tip3/Text");
            // The open page starts hidden; opening swaps it in for the obtain page.
            Tree.Node(root, "bg/openUI").SetActive(false);
            root.AddComponent<PanelRedEnvelope>().tixianPanel = Tree.Hidden("PanelTiXian");
            root.SetActive(true);
            return root;
        }

        /// <summary>Opens the envelope by video and closes the page again; the amount shown.</summary>
        private static string Open(GameObject root)
        {
            // Closing hides the root, so each open activates it again first.
            root.SetActive(true);
            Tree.Click(root, "bg/obtainUI/openBtn");
            string amount = Tree.Node<Text>(root, "bg/openUI/count").text;
            Tree.Click(root, "bg/openUI/closeBtn");
            return amount;
        }

        [Fact]
        public void VideoOpensTheEnvelopeWithTheNextListAmountAndSavesTheBalance()
        {
            GameObject root = Envelope();
            Tree.Click(root, "bg/obtainUI/openBtn");
            // From a fresh index the first list amount, 3.08, is shown and added to an empty
            // balance, and the index moves to 1; the tip text also reads 3.08.
            Assert.Equal("3.08", Tree.Node<Text>(root, "bg/openUI/count").text);
            Assert.Equal(3.08f, PlayerPrefs.GetFloat("HongBao_currentMoney"));
            Assert.Equal(1, PlayerPrefs.GetInt("HongBao_indexByGame"));
            Assert.Equal("3.08", Tree.Node<Text>(root, "bg/openUI/tip3/Text").text);
            Assert.True(Tree.Node(root, "bg/openUI").activeSelf);
            Assert.False(Tree.Node(root, "bg/obtainUI").activeSelf);
            Tree.Click(root, "bg/openUI/tixianBtn");
            Assert.True(root.GetComponent<PanelRedEnvelope>().tixianPanel.activeSelf);

            Tree.Click(root, "bg/openUI/closeBtn");
            Assert.False(root.activeSelf);
            // The second open pays the next list amount, 1, taking the balance to 4.08 and the
            // index to 2; the float sum is compared to 4 decimals.
            Assert.Equal("1", Open(root));
            Assert.Equal(4.08f, PlayerPrefs.GetFloat("HongBao_currentMoney"), 4);
            Assert.Equal(2, PlayerPrefs.GetInt("HongBao_indexByGame"));
        }

        [Fact]
        public void PastTheListEachOpenGivesFiveCentsAndFromEighteenOneCent()
        {
            GameObject root = Envelope();
            root.SetActive(false);
            // Index 123 lies past the list: the open pays a flat 0.05 and leaves the index where
            // it was.
            PlayerPrefs.SetInt("HongBao_indexByGame", 123);
            PlayerPrefs.SetFloat("HongBao_currentMoney", 5f);
            Assert.Equal("0.05", Open(root));
            Assert.Equal(5.05f, PlayerPrefs.GetFloat("HongBao_currentMoney"), 4);
            Assert.Equal(123, PlayerPrefs.GetInt("HongBao_indexByGame"));

            // From a balance of 18 an open pays 0.01 even at index 0, which stays unchanged.
            PlayerPrefs.SetInt("HongBao_indexByGame", 0);
            PlayerPrefs.SetFloat("HongBao_currentMoney", 18f);
            Assert.Equal("0.01", Open(root));
            Assert.Equal(18.01f, PlayerPrefs.GetFloat("HongBao_currentMoney"), 4);
            Assert.Equal(0, PlayerPrefs.GetInt("HongBao_indexByGame"));

            // At 17.5 the list amount 3.08 is paid again, so the limit is checked against the
            // balance before the amount is added: 17.5 + 3.08 = 20.58.
            PlayerPrefs.SetFloat("HongBao_currentMoney", 17.5f);
            Assert.Equal("3.08", Open(root));
            Assert.Equal(20.58f, PlayerPrefs.GetFloat("HongBao_currentMoney"), 4);
        }

        [Fact]
        public void EverySecondCloseWithoutOpeningPlaysAnAdAndAnOpenStartsTheCountAgain()
        {
            // s_nextCallbackId is a private static counter in LyAds; a rise in it is counted as an
            // ad request.
            FieldInfo openedAds = typeof(LyAds).GetField("s_nextCallbackId", BindingFlags.NonPublic | BindingFlags.Static);
            GameObject root = Envelope();
            Button close = Tree.Node<Button>(root, "bg/obtainUI/closeBtn");
            // Shows the page, clicks close without opening and reports whether an ad was
            // requested; the close button must be usable while the page shows and disabled once
            // clicked, and the page hides.
            bool CloseShowsAd()
            {
                root.SetActive(true);
                Assert.True(close.interactable);
                int before = (int)openedAds.GetValue(null);
                close.onClick.Invoke();
                Assert.False(close.interactable);
                Assert.False(root.activeSelf);
                return (int)openedAds.GetValue(null) > before;
            }

            // Closes alternate: only the second of three asks for an ad.
            Assert.Equal(new[] { false, true, false }, new[] { CloseShowsAd(), CloseShowsAd(), CloseShowsAd() });
            // An open clears HongBao_isOpenPage, so the next two closes again go without and then
            // with an ad.
            Open(root);
            Assert.Equal(0, PlayerPrefs.GetInt("HongBao_isOpenPage"));
            Assert.Equal(new[] { false, true }, new[] { CloseShowsAd(), CloseShowsAd() });
        }

        [Fact]
        public void WithdrawShowsTheBalanceAndFourAmountsAndToastsWhenTooLittle()
        {
            // A balance of 3.5 is below every withdraw amount.
            PlayerPrefs.SetFloat("HongBao_currentMoney", 3.5f);
            GameObject root = Tree.Hidden("PanelTiXian");
            foreach (string b in new[] { "bg/backBtn", "bg/tip2/jiluBtn", "bg/tixianBtn", "bg/tipUI/closeBtn" })
                Tree.Node<Button>(root, b);
            Text now = Tree.Node<Text>(root, "bg/tip2/nowCount"), nowTip = Tree.Node<Text>(root, "bg/tip2/nowCountTip");
            Tree.Node(root, "bg/tipUI").SetActive(false);
            // Each of the four money buttons has a mark child, shown while selected, and a count
            // label.
            for (int i = 1; i < 5; i++)
            {
                Tree.Node(root, "bg/btns/moneyBtn" + i + "/mark");
                Tree.Node<Button>(root, "bg/btns/moneyBtn" + i);
                Tree.Node<Text>(root, "bg/btns/moneyBtn" + i + "/count");
            }
            root.AddComponent<PanelTiXian>();
            root.SetActive(true);
            bool[] Marks() => Enumerable.Range(1, 4).Select(i => Tree.Node(root, "bg/btns/moneyBtn" + i + "/mark").activeSelf).ToArray();
            Text Label(int i) => Tree.Node<Text>(root, "bg/btns/moneyBtn" + i + "/count");

            // The balance is written with two decimals and a 元 suffix, the amounts as whole
            // numbers, and the first amount starts selected.
            Assert.Equal("3.50元", now.text);
            Assert.Equal("3.50元", nowTip.text);
            Assert.Equal(new[] { "20元", "30元", "50元", "80元" }, Enumerable.Range(1, 4).Select(i => Label(i).text));
            Assert.Equal(new[] { true, false, false, false }, Marks());

            // Picking the third moves the mark and paints its label white while the others take
            // the 0.34, 0.42, 0.67 colour.
            Tree.Click(root, "bg/btns/moneyBtn3");
            Assert.Equal(new[] { false, false, true, false }, Marks());
            Assert.True(Label(3).color == Color.white);
            Assert.True(Label(1).color == new Color(0.34f, 0.42f, 0.67f));
            // Asking for 50 with 3.5 writes the toast to the process output; with 60 no toast
            // appears, and picking 80 brings it back.
            Assert.Contains("[toast] 当前可提现金额不足", Native(() => Tree.Click(root, "bg/tixianBtn")));
            PlayerPrefs.SetFloat("HongBao_currentMoney", 60f);
            Assert.DoesNotContain("[toast]", Native(() => Tree.Click(root, "bg/tixianBtn")));
            Tree.Click(root, "bg/btns/moneyBtn4");
            Assert.Contains("[toast] 当前可提现金额不足", Native(() => Tree.Click(root, "bg/tixianBtn")));

            // The record button opens the tip page, its close button hides it, and the back button
            // hides the whole panel.
            Tree.Click(root, "bg/tip2/jiluBtn");
            Assert.True(Tree.Node(root, "bg/tipUI").activeSelf);
            Tree.Click(root, "bg/tipUI/closeBtn");
            Assert.False(Tree.Node(root, "bg/tipUI").activeSelf);
            Tree.Click(root, "bg/backBtn");
            Assert.False(root.activeSelf);

            // Reopened after 80 was picked: the first amount is shown and checked again.
            root.SetActive(true);
            // The first amount is 20, which a balance of 60 covers.
            Assert.Equal(new[] { true, false, false, false }, Marks());
            Assert.DoesNotContain("[toast]", Native(() => Tree.Click(root, "bg/tixianBtn")));
        }
    }
}
