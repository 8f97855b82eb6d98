// The welvabex SDK's managed side over the native stand-in; UniWebViewMessage.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using welvabex;
using Xunit;

namespace Tests
{
    public class SdkTests : Stage
    {
        /// <summary>
        /// The key every GameRank and GameSign call here uses; another key keeps separate data, as
        /// the goods check with "other" shows.
        /// </summary>
        private const string Board = "board";

        /// <summary>Runs action on a worker thread and waits for it.</summary>
        private static void OnWorker(Action action)
        {
            // Join blocks until the action returns, so whatever it posted is queued but has not
            // yet run when the test goes on.
            var worker = new Thread(() => action());
            worker.Start();
            worker.Join();
        }

        /// <summary>Runs frames until done() holds (at most 100).</summary>
        private static void FramesUntil(Func<bool> done)
        {
            // Each round runs one 1/60 s engine frame and sleeps 2 ms for background answers;
            // after 100 rounds it stops anyway, leaving the asserts to fail rather than hang.
            for (int i = 0; i < 100 && !done(); i++)
            {
                Engine.Frame(1f / 60f);
                Thread.Sleep(2);
            }
        }

        [Fact]
        public void SdkLoaderInitBringsWorkerPostsAndNativeAnswersToTheMainThreadThroughTheDispatchHelper()
        {
            SdkLoader.init();
            int main = Environment.CurrentManagedThreadId;
            int postedOn = 0, sharedOn = 0;
            ShareResponse share = null;

            // The failing post goes first: the later post must still run, so one throwing callback
            // may not stop the queue.
            OnWorker(() => LyThread.post(() => throw new InvalidOperationException("a failing post")));
            OnWorker(() => LyThread.post(() => postedOn = Environment.CurrentManagedThreadId));
            // The native side answers a worker's share on the app thread it learnt in init.
            OnWorker(() => LyShare.quickShare(r => { share = r; sharedOn = Environment.CurrentManagedThreadId; }));
            // No frame has run yet, so neither the post nor the share answer has been delivered.
            Assert.Equal(0, postedOn);
            Assert.Null(share);
            Assert.NotNull(GameObject.Find("MainThreadDispatchHelper"));
            FramesUntil(() => postedOn != 0 && share != null);

            // Both callbacks ran on the test's own thread, not on the workers.
            Assert.Equal(main, postedOn);
            Assert.Equal(main, sharedOn);
            Assert.Equal(ShareResult.FAILED, share.shareResult);
            Assert.Equal("share is not supported", share.reason);
        }

        [Fact]
        public void GoodsTakeDefaultsOnlyWhenAbsentAndUseRefusesTooFew()
        {
            GameRank.setDefaultGoodsNum(Board, 1001, 50);
            // The second default for 1001 is ignored because 1001 already holds 50.
            GameRank.setDefaultGoodsNum(Board, 1001, 7);
            Assert.Equal(50, GameRank.getSelfGoods(Board, 1001, -1));
            // A default given to the getter is stored on first read: 1002 takes 4 and keeps it
            // when later asked with 9.
            Assert.Equal(4, GameRank.getSelfGoods(Board, 1002, 4));
            Assert.Equal(4, GameRank.getSelfGoods(Board, 1002, 9));

            // Adding -2 takes 50 to 48; for the absent 1003 the last argument, 10, acts as its
            // default, so adding 5 gives 15.
            GameRank.addSelfGoods(Board, 1001, -2);
            GameRank.addSelfGoods(Board, 1003, 5, 10);
            Assert.Equal(48, GameRank.getSelfGoods(Board, 1001));
            Assert.Equal(15, GameRank.getSelfGoods(Board, 1003));

            // Using all 48 succeeds and leaves 0; asking for 4 of 3 fails and changes nothing.
            Assert.True(GameRank.useSelfGoods(Board, 1001, 48));
            Assert.Equal(0, GameRank.getSelfGoods(Board, 1001));
            GameRank.setSelfGoods(Board, 1001, 3);
            Assert.False(GameRank.useSelfGoods(Board, 1001, 4));
            Assert.Equal(3, GameRank.getSelfGoods(Board, 1001));
            Assert.Equal(0, GameRank.getSelfGoods("other", 1001));
        }

        [Fact]
        public void UserInfoDefaultsYieldToSubmitsAndTheBoardHoldsTheSubmittedScore()
        {
            LyThread.init();
            GameRank.setDefaultUserInfo(Board, new UserInfo { userName = "游客1234", sex = 0, headImgUrl = "0" });
            // The second default is ignored; before any submit score_all is empty, there is no
            // week board and the rank is 0.
            GameRank.setDefaultUserInfo(Board, new UserInfo { userName = "other", sex = 1, headImgUrl = "1" });
            UserInfo self = GameRank.getSelfInfo(Board);
            Assert.Equal("游客1234", self.userName);
            Assert.Equal("0", self.headImgUrl);
            Assert.Equal("", self.score_all);
            Assert.Null(GameRank.getRankInfo(Board, "week"));
            Assert.Equal(0, GameRank.getSelfRankId(Board, "week"));

            int userCode = -1, scoreCode = -1, updateCode = -1;
            GameRank.submitUserInfo(Board, new UserInfo { userName = "玩家", sex = 2, headImgUrl = "3" }, c => userCode = c);
            GameRank.submitRankScore(Board, "120", c => scoreCode = c);
            FramesUntil(() => userCode == 0 && scoreCode == 0);
            // The lower score 80 still answers 0, making scoreCode 10, but the best of 120 stays.
            GameRank.submitRankScore(Board, "80", c => scoreCode = 10 + c);
            FramesUntil(() => scoreCode == 10);
            // The week board reads back only after updateRankInfo has answered.
            GameRank.updateRankInfo(Board, "week", c => updateCode = c);
            FramesUntil(() => updateCode == 0);

            self = GameRank.getSelfInfo(Board);
            Assert.Equal(("玩家", 2, "3", "120", "120"), (self.userName, self.sex, self.headImgUrl, self.score_all, self.score_week));
            var board = GameRank.getRankInfo(Board, "week");
            Assert.Single(board);
            Assert.Equal((1, "玩家", "120"), (board[0].rankId, board[0].userName, board[0].score));
            // A null period gives the same rank, 1.
            Assert.Equal(1, GameRank.getSelfRankId(Board, null));
            Assert.Equal("120", GameRank.getSelfRankScore(Board, "all"));
        }

        [Fact]
        public void SignCountsOncePerDayResetsAndCountsIntervalsAcrossMonthEnds()
        {
            LyThread.init();
            int today = GameSign.getCurrentDate();
            // The date is the local day as a yyyyMMdd number.
            Assert.Equal(int.Parse(DateTime.Now.ToString("yyyyMMdd")), today);
            Assert.True(GameSign.isNeedSign(Board));
            Assert.Equal(0, GameSign.getSignNum(Board));

            var codes = new System.Collections.Generic.List<int>();
            // The first sign answers 0, a second on the same day answers 1, and the count stays at
            // 1.
            GameSign.sign(Board, codes.Add);
            FramesUntil(() => codes.Count == 1);
            GameSign.sign(Board, codes.Add);
            FramesUntil(() => codes.Count == 2);
            Assert.Equal(new[] { 0, 1 }, codes);
            Assert.Equal(today, GameSign.getLastSignDate(Board));
            Assert.Equal(1, GameSign.getSignNum(Board));
            Assert.False(GameSign.isNeedSign(Board));
            Assert.Equal(0, GameSign.getLastAndCurrentIntervalSignDay(Board));
            // Resetting clears the count but keeps the last sign date.
            GameSign.resetSignNum(Board);
            Assert.Equal(0, GameSign.getSignNum(Board));
            Assert.Equal(today, GameSign.getLastSignDate(Board));

            // Counts calendar days across month and year ends: 2024-02-28 to 2024-03-01 passes 29
            // February, giving 2, and 10 March back to 8 February 2017 is -30, 20 days of February
            // plus 10.
            Assert.Equal(1, GameSign.getIntervalDay(20170331, 20170401));
            Assert.Equal(2, GameSign.getIntervalDay(20240228, 20240301));
            Assert.Equal(1, GameSign.getIntervalDay(20161231, 20170101));
            Assert.Equal(-30, GameSign.getIntervalDay(20170310, 20170208));
        }

        [Fact]
        public void EntryptIntComputesLikeAnIntAndVerifyTellsATamperedValue()
        {
            EntryptInt a = 7;
            EntryptInt b = new EntryptInt(2);
            Assert.Equal(7, a.v);
            // With 7 and 2: 9, 5, 14, integer division 3, then 10, 3 and 1.
            Assert.Equal(new[] { 9, 5, 14, 3, 10, 3, 1 }, new int[] { a + b, a - b, a * b, a / b, a + 3, 10 - a, 7 / a });
            // Multiplying by a float truncates toward zero: 3.5 gives 3 and -3.5 gives -3.
            Assert.Equal(3, a * 0.5f);
            Assert.Equal(-3, new EntryptInt(-7) * 0.5f);
            Assert.True(a > b && a >= 7 && b < 3 && b <= b);
            Assert.Equal(new EntryptInt(7), a);
            // Dividing by zero throws as int division does.
            Assert.Throws<DivideByZeroException>(() => a / 0);
            a++;
            Assert.Equal("8", a.ToString());
            a.v = -5;
            Assert.Equal(-5, (int)a);
            Assert.True(a.verify());

            object boxed = a;
            // Flipping one bit of the private stored field through the boxed value must make
            // verify fail.
            FieldInfo stored = typeof(EntryptInt).GetField("mEncryptInt", BindingFlags.Instance | BindingFlags.NonPublic);
            stored.SetValue(boxed, (int)stored.GetValue(boxed) ^ 1);
            Assert.False(((EntryptInt)boxed).verify());
        }

        [Fact]
        public void PreferencesKeepTypedValuesAndTellAStoredDefaultFromAMissingKey()
        {
            Assert.Equal(5, GamePreferences.getInt("n", 5));
            Assert.Equal("无", GamePreferences.getString("s", "无"));
            GamePreferences.setInt("n", 0, false);
            GamePreferences.setFloat("f", 2.5f, false);
            GamePreferences.setString("s", "名字\t2", false);
            GamePreferences.flush();
            // A stored 0 is told apart from absence: hasKey is true and getInt returns 0, not the
            // default 5.
            Assert.True(GamePreferences.hasKey("n"));
            Assert.Equal(0, GamePreferences.getInt("n", 5));
            Assert.Equal(2.5f, GamePreferences.getFloat("f"));
            // A string with a tab and non-ASCII characters comes back unchanged; reading it as an
            // int gives the default 9.
            Assert.Equal("名字\t2", GamePreferences.getString("s"));
            Assert.Equal(9, GamePreferences.getInt("s", 9));

            // Deleting the key brings the default back.
            GamePreferences.deleteKey("n");
            Assert.False(GamePreferences.hasKey("n"));
            Assert.Equal(5, GamePreferences.getInt("n", 5));
        }

        [Fact]
        public void WebViewMessageParsesSchemePathAndUnescapedArguments()
        {
            // The scheme comes before "://", the path before "?" with its trailing slash dropped,
            // and arguments split on & and = are percent-decoded with + read as a space; "flag",
            // having no =, is not counted, leaving 3.
            var message = new UniWebViewMessage("uniwebview://game/open/?id=12&name=a%20b%26c&note=x+y&flag");
            Assert.Equal("uniwebview", message.scheme);
            Assert.Equal("game/open", message.path);
            Assert.Equal(3, message.args.Count);
            Assert.Equal("12", message.args["id"]);
            Assert.Equal("a b&c", message.args["name"]);
            Assert.Equal("x y", message.args["note"]);
        }

        [Fact]
        public void WebViewMessageOfABadUrlLogsAnErrorAndParsesNothing()
        {
            var log = new StringWriter();
            // The error message is read from the captured console output.
            Console.SetOut(log);
            var message = new UniWebViewMessage("not a url?a=1");
            Assert.Contains("Bad url scheme. Can not be parsed to UniWebViewMessage: not a url?a=1", log.ToString());
            // After the error, scheme and args stay null while rawMessage keeps the input.
            Assert.Null(message.scheme);
            Assert.Null(message.args);
            Assert.Equal("not a url?a=1", message.rawMessage);
        }
    }
}
