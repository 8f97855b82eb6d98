/*
 * Names the leaderboard of the BuildingBlock mode. It is the "sdels" board that GameLoader.InitRank
 * refreshes; BuildingBlockGameCol submits its round scores there.
 */
namespace EvriDor.Modules
{
    public class RankUI
    {
        //积木模式排行榜ID
        public static string blockRankId = "sdels";
    }
}
