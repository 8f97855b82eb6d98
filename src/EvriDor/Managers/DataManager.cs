/*
 * Keeps the game's shared data as a singleton. On init it loads progress from GameData.json in
 * persistent storage, fills in skin entries that older saves lack, and writes the file back. Level
 * progress is kept in PlayerPrefs under HighestLevel. Best score and player profile come from
 * GameRank when a profile exists, and from the JSON data otherwise. Ad decisions read start and
 * interval levels from LyAds on every access and expand them into lists of levels. IsAdsCanShow
 * then checks the current level against the list for the requested ad type.
 */
using LitJson;
using welvabex;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using EvriDor.Tools;

namespace EvriDor.Managers
{
    public class DataManager : WSingleton<DataManager>, IMsgReceiver
    {
        /// <summary>
        /// Set only in OnSingletonInit, and SaveByJson() writes to it, so that overload relies on
        /// init having run.
        /// </summary>
        private static string defaultJsonPath;
        /// <summary>
        /// Serves only as a template of default values; CheckGameData replaces it with a new Data
        /// before comparing.
        /// </summary>
        private static Data defaultGameData;

        /// <summary>
        /// 各广告出现所需关卡初始数据
        /// </summary>
        #region 广告等级数据
        private UserInfo userInfo;
        /// <summary>
        /// These only hold the last value fetched by the matching properties, which query LyAds
        /// again on every read and never read these fields back.
        /// </summary>
        private int adsFailStartLevel, adsFailInterLevel;
        private int adsWinStartLevel, adsWinInterLevel;
        private int adsPauseStartLevel, adsPauseInterLevel;
        /// <summary>
        /// Filled by the *AdsShowArr getters and never cleared in this class, so each read appends
        /// the computed levels again.
        /// </summary>
        private List<int> failAdsShowArr = new List<int>();
        private List<int> winAdsShowArr = new List<int>();
        private List<int> pauseAdsShowArr = new List<int>();
        #endregion
        /// <summary>
        /// Running best used only by the setter's comparison; it starts at 0 and is not loaded from
        /// GameData, so the first positive score set in a session is always copied into GameData.
        /// </summary>
        private int highestScore_Stack;

        /// <summary>
        /// Holds the last board fetched by WeekRankInfo or built by GenerateFakeRankInfo.
        /// </summary>
        private List<RankItem> rankUserInfos;

        //排行榜ID
        public static string rankID = Tools.Tools.mode_id;

        public string CurrentBgFiles { get; set; }

        public int CurrentComboBlockCount { get; set; }

        public int CurrentBlockCount { get; set; }

        public int CurrentIniBlockCount { get; set; }

        public int CurrentIniComboCount { get; set; }

        public int CurrentFloorAmount { get; set; }

        public UserInfo UserInfo
        {
            get
            {
                // Every read asks GameRank for the self info under mode_id and overwrites the
                // field, so a value assigned through the setter is seen again only once GameRank
                // returns it.
                userInfo = GameRank.getSelfInfo(Tools.Tools.mode_id);
                return userInfo;

            }
            set
            {
                userInfo = value;
                // Submits the whole profile; return code 0 logs it together with the count of
                // goods 1001, and any other code only shows the network-error toast.
                GameRank.submitUserInfo(Tools.Tools.mode_id, userInfo,
                    (retcode) => {
                        if (retcode == 0)
                        {
                            Debug.Log("submit USER INFO SUCCESS\n" +
                                "UserInfo: User_id: " + userInfo.userId +
                                " User_name: " + userInfo.userName +
                                " Sex: " + userInfo.sex +
                                " Head_id: " + userInfo.headImgUrl +
                                " Score: " + userInfo.score_all +
                                " Score_week: " + userInfo.score_week +
                                " Diamonds: " + GameRank.getSelfGoods(Tools.Tools.mode_id, 1001, 0));
                        }
                        else
                        {
                            LyGames.showToast("网络错误，请检查网络");
                        }
                    });



            }
        }

        public Data GameData { get; set; }

        //皮肤ID
        public string CurrentSkinID { get; set; }

        #region 广告展示逻辑

        /// <summary>
        /// The value names match the ad position keys passed to getAdPositionParamInt below.
        /// </summary>
        public enum AdsType
        {
            level_fail,
            level_win,
            pause,
        }

        /// <summary>
        /// 失败界面广告开始关卡数
        /// </summary>
        public int AdsFailStartLevel
        {
            get
            {
                // Queried on each access with 1 as the fallback argument; the interval getters
                // pass 0 instead.
                adsFailStartLevel = LyAds.getAdPositionParamInt("level_fail", "startLevel", 1);
                Debug.Log("========AdsFailStartLevel========" + adsFailStartLevel);
                return adsFailStartLevel;
            }
        }

        /// <summary>
        /// 失败界面广告间隔关卡数
        /// </summary>
        public int AdsFailInterLevel
        {
            get
            {
                adsFailInterLevel = LyAds.getAdPositionParamInt("level_fail", "intervalLevel", 0);
                return adsFailInterLevel;
            }
        }

        /// <summary>
        /// 成功界面广告开始关卡数
        /// </summary>
        public int AdsWinStartLevel
        {
            get
            {
                adsWinStartLevel = LyAds.getAdPositionParamInt("level_win", "startLevel", 1);

                return adsWinStartLevel;
            }
        }

        /// <summary>
        /// 成功界面广告间隔关卡数
        /// </summary>
        public int AdsWinInterLevel
        {
            get
            {
                adsWinInterLevel = LyAds.getAdPositionParamInt("level_win", "intervalLevel", 0);
                return adsWinInterLevel;
            }

        }

        /// <summary>
        /// pause界面广告开始关卡数
        /// </summary>
        public int AdsPauseStartLevel
        {
            get
            {
                adsPauseStartLevel = LyAds.getAdPositionParamInt("pause", "startLevel", 1);

                return adsPauseStartLevel;
            }
        }

        /// <summary>
        /// pause界面广告间隔关卡数
        /// </summary>
        public int AdsPauseInterLevel
        {
            get
            {
                adsPauseInterLevel = LyAds.getAdPositionParamInt("pause", "intervalLevel", 0);
                return adsPauseInterLevel;
            }
        }

        public List<int> FailAdsShowArr
        {
            get
            {
                // Steps from the start level by the interval while below GetLevelAmount(): start
                // 3, interval 2 and 10 levels give 3, 5, 7, 9. With GetLevelAmount() returning 0,
                // no start level of 0 or more adds anything.
                for (int i = AdsFailStartLevel; i < GetLevelAmount(); i += AdsFailInterLevel)
                {
                    failAdsShowArr.Add(i);
                }
                return failAdsShowArr;
            }
        }

        public List<int> WinAdsShowArr
        {
            get
            {
                for (int i = AdsWinStartLevel; i < GetLevelAmount(); i += AdsWinInterLevel)
                {
                    winAdsShowArr.Add(i);
                }
                return winAdsShowArr;
            }
        }

        public List<int> PauseAdsShowArr
        {
            get
            {
                for (int i = AdsPauseStartLevel; i < GetLevelAmount(); i += AdsPauseInterLevel)
                {
                    pauseAdsShowArr.Add(i);
                }
                return pauseAdsShowArr;
            }
        }

        /// <summary>
        /// Picks the start level, interval and level list for the ad type and hands them to
        /// IsAdsShow; a value outside the enum leaves the result false.
        /// </summary>
        public bool IsAdsCanShow(AdsType adsType)
        {
            bool isShow = false;
            switch (adsType)
            {
                case AdsType.level_fail:
                    isShow = IsAdsShow(AdsFailStartLevel, AdsFailInterLevel, FailAdsShowArr);
                    break;
                case AdsType.level_win:
                    isShow = IsAdsShow(AdsWinStartLevel, AdsWinInterLevel, WinAdsShowArr);
                    break;
                case AdsType.pause:
                    isShow = IsAdsShow(AdsPauseStartLevel, AdsPauseInterLevel, PauseAdsShowArr);
                    break;
                default:
                    break;
            }
            return isShow;
        }

        /// <summary>
        /// Returns true only when the current level has reached startLevel and appears in arr. The
        /// spacing is already built into arr, so interLevel is not read here. With arr 3, 5, 7, 9,
        /// level 5 gives true and level 6 false.
        /// </summary>
        private bool IsAdsShow(int startLevel, int interLevel, List<int> arr)
        {

            if (CurrentLevelID >= startLevel)
            {
                for (int i = 0; i < arr.Count; i++)
                {
                    if (arr[i] == CurrentLevelID)
                    {
                        return true;
                    }
                }
            }
            return false;

        }

        #endregion

        /// <summary>
        ///当前关卡等级
        /// </summary>
        public int CurrentLevelID
        {
            get
            {
                // With no saved level the player starts at 1; only the setter below writes this
                // key.
                if (!PlayerPrefs.HasKey("HighestLevel"))
                {
                    return 1;
                }
                else
                {
                    return PlayerPrefs.GetInt("HighestLevel");
                }
            }
            set
            {
                PlayerPrefs.SetInt("HighestLevel", value);
            }
        }


        /// <summary>
        /// 最大得分
        /// </summary>
        public int HighestScore_Stack
        {
            get
            {
                // Each read of UserInfo here calls GameRank.getSelfInfo again. int.Parse throws if
                // score_all holds anything but an integer string.
                if (UserInfo == null || string.IsNullOrEmpty(UserInfo.score_all))   //非排行榜模式下从GameData.json获取记录score
                    return GameData.highestScore_Stack;
                return int.Parse(UserInfo.score_all);
            }
            set
            {
                // Only raises the saved score: a value not above GameData's changes neither the
                // field nor GameData. The new value stays in memory until SaveByJson runs.
                if (value > GameData.highestScore_Stack)
                {
                    highestScore_Stack = value;
                    GameData.highestScore_Stack = highestScore_Stack;
                }
            }
        }

        /// <summary>
        /// 周排行榜数据列表
        /// </summary>
        public List<RankItem> WeekRankInfo
        {
            get
            {
                // Fetches the week board for rankID on every read and replaces rankUserInfos; a
                // null result is returned to the caller as is.
                rankUserInfos = GameRank.getRankInfo(rankID, "week");
                if (rankUserInfos != null)
                    Debug.Log("Acquired RankInfo's length: " + rankUserInfos.Count);
                return rankUserInfos;
            }
        }

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            //初始化数据
            defaultGameData = new Data();
            // The path must be set before loading, because CheckGameData ends with SaveByJson,
            // which writes to this same static path.
            defaultJsonPath = Application.persistentDataPath + "/GameData.json";
            Debug.Log("GameData.json path: " + defaultJsonPath);
            GameData = LoadByJson(defaultJsonPath);

            // Runs right after loading, so an older or missing save is patched and written back on
            // every init.
            CheckGameData();
        }


        /// <summary>
        /// Builds 100 random entries whose rank ids are drawn independently from 1 to 100, so they
        /// can repeat and come in no order. Integer Random.Range excludes its upper bound, so user
        /// ids run from 1000 to 9998.
        /// </summary>
        private void GenerateFakeRankInfo()
        {
            List<RankItem> rankInfos = new List<RankItem>();
            for (int i = 0; i < 100; i++)
            {
                RankItem rankItem = new RankItem();
                rankItem.rankId = Random.Range(1, 101);
                rankItem.userId = Random.Range(1000, 9999).ToString();
                rankItem.userName = "游客" + rankItem.userId;
                rankItem.headImgUrl = Random.Range(0, 2).ToString();
                rankItem.score = Random.Range(100, 1000).ToString();
                rankInfos.Add(rankItem);
            }
            rankUserInfos = rankInfos;
        }




        /// <summary>
        /// Writes through CurrentLevelID to PlayerPrefs; PlayerPrefs.Save is not called here.
        /// </summary>
        public void SetLevelID(int levelID)
        {
            CurrentLevelID = levelID;
        }

        #region 关卡数据

        /// <summary>
        /// Always returns 0, so every ad level list stays empty and IsAdsCanShow returns false.
        /// </summary>
        public int GetLevelAmount()
        {
            return 0;
        }

        #endregion


        #region JSON数据管理
        /// <summary>
        /// Serializes the singleton's GameData with LitJson and replaces the whole file at
        /// defaultJsonPath; StreamWriter creates the file if it is absent.
        /// </summary>
        public static void SaveByJson()
        {
            string jsonSaveData = JsonMapper.ToJson(Instance.GameData);

            StreamWriter sw = new StreamWriter(defaultJsonPath);
            sw.Write(jsonSaveData);
            sw.Close();
        }

        /// <summary>
        /// Overwrites the given path with the given Data and leaves Instance.GameData untouched.
        /// </summary>
        public static void SaveByJson(Data jsonData, string path)
        {
            string jsonSaveData = JsonMapper.ToJson(jsonData);

            StreamWriter sw = new StreamWriter(path);
            sw.Write(jsonSaveData);
            sw.Close();
        }

        /// <summary>
        /// A missing file yields a new Data with its defaults, which CheckGameData then fills in
        /// and saves.
        /// </summary>
        private Data LoadByJson(string path)
        {
            if (System.IO.File.Exists(path))
            {
                StreamReader sr = new StreamReader(path);
                string jsonLoadData = sr.ReadToEnd();
                sr.Close();

                return JsonMapper.ToObject<Data>(jsonLoadData);
            }
            else
            {
                return new Data();
            }
        }

        private void CheckGameData()
        {
            defaultGameData = new Data();

            //含有旧字段
            if (GameData.currentSkinID == null)
            {
                GameData.currentSkinID = defaultGameData.currentSkinID;
                Debug.Log("Old GameData.json detected. Initialing currentSkinID");
            }
            //空皮肤数据
            if (GameData.skinUnlockDict.Keys.Count == 0)
            {
                GameData.skinUnlockDict = defaultGameData.skinUnlockDict;
                Debug.Log("Old GameData.json detected. Initialing skinUnlockDict");
            }//不含新皮肤数据
            else if (GameData.skinUnlockDict.Keys.Count < defaultGameData.skinUnlockDict.Keys.Count)
            {
                string[] skinStrArr = new string[defaultGameData.skinUnlockDict.Count];
                defaultGameData.skinUnlockDict.Keys.CopyTo(skinStrArr, 0);
                for (int i = 0; i < defaultGameData.skinUnlockDict.Count; i++)
                {
                    if (!GameData.skinUnlockDict.ContainsKey(skinStrArr[i]))
                        GameData.skinUnlockDict.Add(skinStrArr[i], false);
                }
            }
            // MaxLv is forced to 80 on every init, and the save below rewrites GameData.json on
            // every launch.
            GameData.MaxLv = 80;
            SaveByJson();
        }
        #endregion
    }
}
