/*
 * Wraps the native leaderboard and goods service behind static calls keyed by a board id, mode_id.
 * Network operations run a blocking native call on a new background thread and then pass the
 * return code to the caller's callback through LyThread.post. Reads such as getRankInfo and
 * getSelfInfo copy native structures into managed objects and release the native memory right
 * after. Goods counts are read and changed directly by native calls, with no caching here.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections.Generic;
using welvabex;
using System.Text;

namespace welvabex {

    /// <summary>
    /// 游戏排行。
    /// </summary>
    public class GameRank {

        /// <summary>
        /// 提交排行数据回调监听器。
        /// </summary>
        /// <param name="retcode">返回码。0-成功，其余失败。</param>
        public delegate void SubmitRankScoreCallback(int retcode);

        /// <summary>
        /// 更新排行榜回调监听器。
        /// </summary>
        /// <param name="retcode">返回码。0-成功，其余失败。</param>
        public delegate void UpdateRankInfoCallback(int retcode);

        // ------ 公开型函数 ------

        /// <summary>
        /// 更新排行榜显示。本函数会发起异步请求，更新全服排行榜的用户排行信息，完成后会调用getRankInfo。
        /// </summary>
        /// <param name="mode_id">排行榜id</param>
        /// <param name="rank_mode">排行榜模式。传null默认为"all"模式。</param>
        /// <param name="UpdateRankInfoCallback">回调。</param>
        public static void updateRankInfo(string mode_id, string rank_mode, UpdateRankInfoCallback callback) {
            // The local update runs synchronously on the calling thread, before the background
            // request starts.
            GameRank_c.Welvabex_GameRank_updateRankInfoLocal(mode_id, rank_mode);

            // Every call starts its own thread with no queuing or cancellation, so repeated calls
            // run their requests concurrently.
            new Thread(() => {
                int retcode = GameRank_c.Welvabex_GameRank_updateRankInfoNetSync(mode_id, rank_mode);

                // The callback is not run on the worker thread but handed to LyThread.post; a null
                // callback throws only when that posted action runs.
                LyThread.post(() => {
                    callback(retcode);
                });
            }).Start();
        }

        /// <summary>
        /// 提交排行数据到排行榜。本函数会发起异步请求，提交玩家排行信息到全球排行榜。
        /// </summary>
        /// <param name="mode_id">排行榜id</param>
        /// <param name="score">提交的排行积分。</param>
        /// <param name="callback">回调。</param>
        public static void submitRankScore(string mode_id, string score, SubmitRankScoreCallback callback) {
            // Same background-thread and LyThread.post pattern as updateRankInfo, but with no
            // local update first.
            new Thread(() => {
                int retcode = GameRank_c.Welvabex_GameRank_submitRankScoreSync(mode_id, score);

                LyThread.post(() => {
                    callback(retcode);
                });
            }).Start();
        }

        /// <summary>
        /// 更新玩家用户信息回调监听器。
        /// </summary>
        /// <param name="retcode">返回码。0-成功，其余失败。</param>
        public delegate void SubmitUserInfoCallback(int retcode);

        /// <summary>
        /// 得到指定排行榜的服务器数据。会拿到全球排行榜的用户排行积分数据，清空New标记，然后调用onRankSucceed事件。
        /// 在onRankSucceed后，可以使用本函数。
        /// </summary>
        /// <param name="mode_id">排行榜id</param>
        /// <param name="rank_mode">排行榜模式。传null默认为"all"模式。</param>
        /// <returns>获得的排行信息列表。</returns>
        public static List<RankItem> getRankInfo(string mode_id, string rank_mode) {
            List<RankItem> retList = null;

            // Any exception is swallowed and retList is returned as it stood: null if the failure
            // came before the list was created.
            try {
                IntPtr ptr = IntPtr.Zero;
                int size = 0;
                // Through the ref arguments the native side returns a pointer to a contiguous
                // array of RankItem_c and its element count.
                GameRank_c.Welvabex_GameRank_getRankInfo(mode_id, rank_mode, ref ptr, ref size);

                // When size is 0 the method returns null rather than an empty list, and
                // cleanupRankInfo is not called.
                if (size > 0 ) {
                    retList = new List<RankItem>();
                    for (int i = 0; i < size; i++) {
                        // Element i starts i marshalled struct sizes past ptr; with size 3 the
                        // items sit at offsets of 0, 1 and 2 struct sizes.
                        IntPtr pItem = LyUtils.IntPtrOffset(ptr, i * Marshal.SizeOf(typeof (RankItem_c)));
                        RankItem_c rankItem_c = (RankItem_c)Marshal.PtrToStructure(pItem, typeof(RankItem_c));
                        RankItem rankItem = new RankItem(rankItem_c);
                        retList.Add(rankItem);
                    }
                    // Runs only after every element has been copied into a managed RankItem,
                    // because the memory PtrToStructure read from is released here.
                    GameRank_c.Welvabex_GameRank_cleanupRankInfo(ref ptr);
                }
            } catch {}

            return retList;
        }

        /// <summary>
        /// 取得玩家自己的排名。
        /// </summary>
        /// <param name="mode_id">排行榜id</param>
        /// <param name="rank_mode">排行榜模式。传null默认为"all"模式。</param>
        /// <returns>玩家自己的排名。小于1为未知。</returns>
        public static int getSelfRankId(string mode_id, string rank_mode) {
            return GameRank_c.Welvabex_GameRank_getSelfRankId(mode_id, rank_mode);
        }

        /// <summary>
        /// 取得玩家自己的积分。
        /// </summary>
        /// <param name="mode_id">排行榜id</param>
        /// <param name="rank_mode">排行榜模式。传null默认为"all"模式。</param>
        /// <returns>玩家自己的积分，空数组表示未知。</returns>
        public static string getSelfRankScore(string mode_id, string rank_mode) {
            // A 32-character buffer is allocated and that capacity is passed along, so the native
            // side is limited to that many characters.
            StringBuilder sb = new StringBuilder(32);
            GameRank_c.Welvabex_GameRank_getSelfRankScore(mode_id, rank_mode, sb, 32);
            return sb.ToString();
        }

        /// <summary>
        /// 设置默认用户信息。此默认用户信息仅在本地生效，不会和服务器交互。本函数一般只调用一次。
        /// </summary>
        /// <param name="mode_id">排行榜id</param>
        /// <param name="userInfo">用户信息。</param>
        public static void setDefaultUserInfo(string mode_id, UserInfo userInfo) {
            // The native string map is created, filled with the three profile fields and freed
            // after the native call; sex is sent as text, so 2 becomes "2".
            IntPtr map = CMap_c.welvabex_cmap_init_str_str();
            CMap_c.welvabex_cmap_setValue_str_str(map, "user_name", userInfo.userName);
            CMap_c.welvabex_cmap_setValue_str_str(map, "user_sex", userInfo.sex.ToString());
            CMap_c.welvabex_cmap_setValue_str_str(map, "user_image", userInfo.headImgUrl);
            GameRank_c.Welvabex_GameRank_setDefaultUserInfo(mode_id, map);
            CMap_c.welvabex_cmap_cleanup(map);
        }

        /// <summary>
        /// 取得玩家自己的用户信息。
        /// </summary>
        /// <param name="mode_id">排行榜id</param>
        /// <returns>玩家自己的用户。</returns>
        public static UserInfo getSelfInfo(string mode_id) {
            UserInfo retUserInfo = null;
            IntPtr userInfo_c_ptr = IntPtr.Zero;
            GameRank_c.Welvabex_GameRank_getSelfInfo(mode_id, ref userInfo_c_ptr);
            // The native struct is copied into a managed UserInfo before cleanupUserInfo releases
            // it; the order matters because the copy reads that memory.
            UserInfo_c userInfo_c = (UserInfo_c)Marshal.PtrToStructure(userInfo_c_ptr, typeof(UserInfo_c));
            retUserInfo = new UserInfo(userInfo_c);
            GameRank_c.Welvabex_GameRank_cleanupUserInfo(ref userInfo_c_ptr);
            return retUserInfo;
        }

        /// <summary>
        /// 提交玩家用户信息到排行榜。本函数会发起异步请求，提交玩家信息到全球排行榜。
        /// </summary>
        /// <param name="mode_id">排行榜id</param>
        /// <param name="userInfo">用户信息。</param>
        /// <param name="callback">回调。</param>
        public static void submitUserInfo(string mode_id, UserInfo userInfo, SubmitUserInfoCallback callback) {
            new Thread(() => {
                // userInfo's fields are read when the thread runs, not when submitUserInfo is
                // called, so a change made right after the call may be sent.
                IntPtr map = CMap_c.welvabex_cmap_init_str_str();
                CMap_c.welvabex_cmap_setValue_str_str(map, "user_name", userInfo.userName);
                CMap_c.welvabex_cmap_setValue_str_str(map, "user_sex", userInfo.sex.ToString());
                CMap_c.welvabex_cmap_setValue_str_str(map, "user_image", userInfo.headImgUrl);

                int retcode = GameRank_c.Welvabex_GameRank_submitUserInfoSync(mode_id, map);
                CMap_c.welvabex_cmap_cleanup(map);

                LyThread.post(() => {
                    callback(retcode);
                });
            }).Start();
        }

        /// <summary>
        /// 设置默认物品数量。仅在没有在本地保存数据（玩家未体验过本游戏）时生效。
        /// </summary>
        /// <param name="mode_id">排行榜id</param>
        /// <param name="goodsId">物品ID。</param>
        /// <param name="goodsNum">物品数量。</param>
        public static void setDefaultGoodsNum(string mode_id, int goodsId, int goodsNum) {
            GameRank_c.Welvabex_GameRank_setDefaultGoodsNum(mode_id, goodsId, goodsNum);
        }

        /// <summary>
        /// 取得玩家自己指定物品的数量。
        /// </summary>
        /// <param name="goodsId">物品id</param>
        /// <param name="defNum">指定物品的默认数目。如果数据中无此物品，保存默认数目。</param>
        /// <returns>物品数量。</returns>
        public static int getSelfGoods(string mode_id, int goodsId, int defNum=0) {
            return GameRank_c.Welvabex_GameRank_getSelfGoods(mode_id, goodsId, defNum);
        }

        /// <summary>
        /// 设置玩家自己指定物品的数量。
        /// </summary>
        /// <param name="goodsId">物品id</param>
        /// <param name="goodsNum">物品数量</param>
        public static void setSelfGoods(string mode_id, int goodsId, int goodsNum) {
            GameRank_c.Welvabex_GameRank_setSelfGoods(mode_id, goodsId, goodsNum);
        }

        /// <summary>
        /// 增加玩家自己指定物品的数量。
        /// </summary>
        /// <param name="goodsId">物品ID。</param>
        /// <param name="goodsNum">增加的物品数量。负数表示减少物品数量。</param>
        /// <param name="defNum">指定物品的默认数目。如果数据中无此物品，保存默认数目。</param>
        public static void addSelfGoods(string mode_id, int goodsId, int goodsNum, int defNum=0) {
            // goodsNum is added as given, so -2 lowers a count of 5 to 3; defNum is the starting
            // count when the item has no entry yet.
            GameRank_c.Welvabex_GameRank_addSelfGoods(mode_id, goodsId, goodsNum, defNum);
        }

        /// <summary>
        /// 使用玩家自己指定物品，并拿到使用后物品的数量。
        /// </summary>
        /// <param name="goodsId">物品ID。</param>
        /// <param name="goodsNum">使用的物品数量。</param>
        /// <param name="defNum">指定物品的默认数目。如果数据中无此物品，保存默认数目。</param>
        /// <returns>如果剩余物品大于0，返回true，生成弹窗提示失败（如复活浪费临时道具）。</param>
        public static bool useSelfGoods(string mode_id, int goodsId, int goodsNum, int defNum=0) {
            // Returns the native result directly; the count after use is not returned here and
            // must be read with getSelfGoods.
            return GameRank_c.Welvabex_GameRank_useSelfGoods(mode_id, goodsId, goodsNum, defNum);
        }

    }

}
