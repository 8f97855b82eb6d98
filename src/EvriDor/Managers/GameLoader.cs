/*
 * Boots the first scene. When the signature check passes, it starts the SDK, logs the start event,
 * sets up the game controller, frame rate and leaderboard defaults, and keeps itself alive across
 * scene loads. Whether or not the check passes, SendGet asks the switch endpoint for this project
 * and stores the answer as HongBao_isOpen in PlayerPrefs. It then seeds the other HongBao_* keys
 * on first run and loads the BuildingBlock scene. A leaderboard refresh that fails reruns InitRank
 * after a minute.
 */
using Newtonsoft.Json;
using welvabex;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EvriDor.Managers
{
    public class GameLoader : MonoBehaviour, IMsgReceiver, IMsgSender
    {
        private GlobalManager globalManager;

        private string _url;
        private float delaty = 0.5f;
        /// <summary>
        /// Static so that other scenes can read it; it changes only when the response data is
        /// exactly "0" or "1".
        /// </summary>
        public static string hbData = "0";//测试网页的返回值
        private string projectID;        //游戏名

        /// <summary>
        /// The response shape; Newtonsoft fills code and data by field name.
        /// </summary>
        public struct ResultObj //返回值结构体
        {
            public string code;
            public string data;
        }

        void Start()
        {
            if (LyGames.checkSignature())
            {
                Debug.Log("Check Signature: Valid");
                Init();
            }
            else
            {
                LyGames.showToast("签名无效");
            }
            // Started in both branches, while _url is assigned only in Init, so the request URL
            // depends on Init having run.
            StartCoroutine("SendGet");

        }

        void Init()
        {
            SdkLoader.init();

            //获取游戏名
            projectID = LyGames.getPrjectId();
            //请求红包开关网址
            _url = "https://gameswitch.example/api/get_game_switch?game=" + projectID;
            LyAnalytics.eventNum("game_start");


            globalManager = WSingleton<GlobalManager>.Instance;
            // In Unity, targetFrameRate only takes effect with vSyncCount 0, and -1 selects the
            // platform's default rate.
            globalManager.gameCtrl.OnNormal(GameController.GamePlayMode.Universal);


            //解除垂直同步限制
            QualitySettings.vSyncCount = 0;
            //解除帧数限制
            Application.targetFrameRate = -1;

            InitRank();

            // Keeps this object, and the retry coroutines it runs, alive after LoadNextScence
            // replaces the scene.
            DontDestroyOnLoad(gameObject);
        }


        private void InitRank()
        {
            // These are only defaults handed to GameRank for the mode_id board; integer
            // Random.Range gives a name suffix from 1000 to 9998.
            UserInfo userInfo = new UserInfo()   //创建一个UserInfo的实例
            {
                userName = "游客" + Random.Range(1000, 9999),
                sex = 0,
                headImgUrl = 0 + string.Empty
            };
            GameRank.setDefaultUserInfo(Tools.Tools.mode_id, userInfo);
            //设置排行榜默认钻石数量（注册方块，绑定方块）
            GameRank.setDefaultGoodsNum(Tools.Tools.mode_id, 1001, 50);
            GameRank.setDefaultGoodsNum(Tools.Tools.mode_id, 1002, 0);
            //获取周排行榜信息
            GameRank.updateRankInfo(Tools.Tools.mode_id, "week", (retcode) => {
                Debug.Log("UpdateRankInfo retCode: " + retcode);
                if (retcode == 0)
                {

                }
                else
                {
                    // Waits 60 seconds, then reruns all of InitRank, which registers the defaults
                    // again and requests both boards. A failed request restarts the one pending
                    // retry, so the two boards' failures share it.
                    StopCoroutine("UpdateRankInfoDelay");
                    StartCoroutine("UpdateRankInfoDelay");
                }
            });


            GameRank.updateRankInfo("sdels", "week", (retcode) =>
            {
                Debug.Log("UpdateRankInfo retCode: " + retcode);
                if (retcode == 0)
                {

                }
                else
                {
                    StopCoroutine("UpdateRankInfoDelay");
                    StartCoroutine("UpdateRankInfoDelay");
                }
            });
        }

        private void LoadNextScence()
        {
            SceneManager.LoadScene("BuildingBlock");
        }

        IEnumerator UpdateRankInfoDelay()
        {
            yield return new WaitForSeconds(60f);
            InitRank();
        }

        IEnumerator SendGet()
        {
            WWW getData = new WWW(_url);
            yield return getData;

            if (getData.error != null)
            {
                Debug.Log(getData.error);
                PlayerPrefs.SetInt("HongBao_isOpen", 0);
            }
            else
            {
                // Only data is checked: "1" opens the switch, while "0", any other value, a body
                // that is no JSON or a request error closes it.
                ResultObj result = new ResultObj();
                try
                {
                    result = JsonConvert.DeserializeObject<ResultObj>(getData.text);
                }
                catch (JsonException e)
                {
                    Debug.Log(e.Message);
                }
                Debug.Log(result.data);
                if (result.data == "0")
                {
                    hbData = "0";//测试网页的返回值
                    PlayerPrefs.SetInt("HongBao_isOpen", 0);
                }
                else if (result.data == "1")
                {
                    hbData = "1";//测试网页的返回值
                    PlayerPrefs.SetInt("HongBao_isOpen", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("HongBao_isOpen", 0);
                }

            }

            //首次打开进来，初始化红包值
            if (!PlayerPrefs.HasKey("HongBao_currentMoney"))
            {
                // Seeded only when HongBao_currentMoney is absent, so saved values survive later
                // launches.
                PlayerPrefs.SetFloat("HongBao_currentMoney", 0f);
                PlayerPrefs.SetInt("HongBao_indexByGame", 0);
                PlayerPrefs.SetInt("HongBao_isGame", 0);
            }

            // The scene loads only after the request has finished, whether or not it failed.
            LoadNextScence();
            StopCoroutine("SendGet");
        }


        private void ReloadData()
        {
        }

    }
}
