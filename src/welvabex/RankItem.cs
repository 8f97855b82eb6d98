/*
 * One leaderboard row copied out of native memory, holding its rank position and a string score.
 */
namespace welvabex
{
    public class RankItem
    {

        /// <summary>
        /// 排行榜名次
        /// </summary>
        public int rankId;

        /// <summary>
        /// 用户ID。
        /// </summary>
        public string userId;

        /// <summary>
        /// 用户昵称。
        /// </summary>
        public string userName;

        /// <summary>
        /// 用户性别。0-未知，1-男性，2-女性。
        /// <summary>
        public int sex;

        /// <summary>
        /// 头像Url。
        /// </summary>
        public string headImgUrl;

        /// <summary>
        /// 用户排行积分。
        /// </summary>
        public string score;

        public RankItem() {}

        /// <summary>
        /// GameRank.getRankInfo calls this for each array element before releasing that array, so
        /// every field must be copied here.
        /// </summary>
        internal RankItem(RankItem_c rankItem_c) {
            rankId = rankItem_c.rankId;
            userId = rankItem_c.userId;
            userName = rankItem_c.userName;
            sex = rankItem_c.sex;
            headImgUrl = rankItem_c.headImgUrl;
            score = rankItem_c.score;
        }

    }

}
