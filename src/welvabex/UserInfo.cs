/*
 * Managed copy of the player's leaderboard profile, with its scores kept as strings.
 */
namespace welvabex
{
    /// <summary>
    /// 玩家用户信息。
    /// </summary>
    public class UserInfo
    {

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
        /// 用户周排行积分。
        /// </summary>
        public string score_week;

        /// <summary>
        /// 用户总排行积分。
        /// </summary>
        public string score_all;

        /// <summary>
        /// For building a profile to pass to GameRank.setDefaultUserInfo or submitUserInfo, which
        /// send only userName, sex and headImgUrl.
        /// </summary>
        public UserInfo() {}

        /// <summary>
        /// Copies every field out of the marshalled native struct, so the object stays valid after
        /// the native memory is freed.
        /// </summary>
        internal UserInfo(UserInfo_c userInfo_c) {
            userId = userInfo_c.userId;
            userName = userInfo_c.userName;
            sex = userInfo_c.sex;
            headImgUrl = userInfo_c.headImgUrl;
            score_week = userInfo_c.score_week;
            score_all = userInfo_c.score_all;
        }

    }

}
