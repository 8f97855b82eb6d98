/*
 * Central singleton that links the other managers, holds session values such as score, starting
 * score and time, and persists the two record scores in PlayerPrefs. OnSingletonInit must run
 * before InitializeUI, since that method builds the StackingUp UI through the cached resources
 * manager. Score setters feed record setters: setting a score also offers it as a new record,
 * which only rises. Music and sound flags prefer stored PlayerPrefs values over the field whenever
 * their keys exist.
 */
using UnityEngine;
using StackingUp.Modules;
using EvriDor;

namespace EvriDor.Managers
{
    /// <summary>
    /// GlobalManager.cs
    /// Description:该类为游戏全局控制器
    /// </summary>
    public class GlobalManager : WSingleton<GlobalManager>
    {
        #region Managers
        /// <summary>
        /// Filled by OnSingletonInit; null before it runs.
        /// </summary>
        public ResourcesManager resManager;
        public DataManager dataManager;
        public GameController gameCtrl;
        public SoundManager soundManager;
        #endregion

        #region GameModulesUI
        public StackMainUI stackMainUI;
        GameObject ui_StackingUp;
        #endregion

        #region 系统关键数据
        int playerScore;
        int playerIniScore;
        int playerIniHighScr;
        int playerHighestScore;
        float playerBeyondNum;
        float playerIniTime;
        /// <summary>
        /// Defaults apply until changed; music and sound may be overridden by stored settings on
        /// read.
        /// </summary>
        bool isCameraFollowing = true;
        bool isPlayerInvincible;
        bool isMusicPlay = true;
        bool isSoundPlay = true;
        bool isClassical = true;
        #endregion

        #region Getter & Setter
        /// <summary>
        /// 获取、设置玩家分数
        /// </summary>
        public int PlayerScore
        {
            get { return playerScore; }
            set
            {
                playerScore = value;
                // Offers every score as a record; a lower score leaves the record unchanged.
                PlayerHighestScore = value;
            }
        }

        /// <summary>
        /// 摄像机是否跟随
        /// </summary>
        public bool IsCameraFollowing
        {
            get { return isCameraFollowing; }
            set { isCameraFollowing = value; }
        }

        /// <summary>
        /// 玩家是否处于无敌状态
        /// </summary>
        public bool IsPlayerInvincible
        {
            get {return isPlayerInvincible;}
            set { isPlayerInvincible = value; }
        }

        /// <summary>
        /// 设置获取游戏玩家的最高记录
        /// </summary>
        public int PlayerHighestScore
        {
            get { return playerHighestScore;}
            set
            {
                // Keeps the maximum: with record 50, value 30 leaves 50 and value 70 makes 70.
                if (value > playerHighestScore)
                {
                    playerHighestScore = value;
                }
                // Writes on every set, including when the record did not change.
                PlayerPrefs.SetInt("playerHighestScore", playerHighestScore);
            }
        }

        /// <summary>
        /// 记录当前玩家超越了百分之多少的玩家
        /// </summary>
        public float PlayerBeyondNum
        {
            get{return playerBeyondNum;}
            set { playerBeyondNum = value; }
        }

        /// <summary>
        /// 获取、设置游戏音乐播放开关
        /// </summary>
        public bool IsMusicPlay
        {
            get
            {
                // A stored 1 means on and any other stored number off; the setter only changes the
                // field, so while the key exists this stored value wins on the next read.
                if (PlayerPrefs.HasKey("IsMusic"))
                {
                    isMusicPlay = PlayerPrefs.GetInt("IsMusic") == 1 ? true : false;
                }
                return isMusicPlay;
            }
            set
            {
                isMusicPlay = value;
            }
        }

        /// <summary>
        /// 获取 设置游戏音效播放开关
        /// </summary>
        public bool IsSoundPlay
        {
            get
            {
                // Same rule as IsMusicPlay, using the IsSound key.
                if (PlayerPrefs.HasKey("IsSound"))
                {
                    isSoundPlay = PlayerPrefs.GetInt("IsSound") == 1 ? true : false;
                }
                return isSoundPlay;
            }
            set
            {
                isSoundPlay = value;
            }
        }

        /// <summary>
        /// 获取设置游戏模式
        /// </summary>
        public bool IsClassical
        {
            get
            {
                return isClassical;
            }
            set
            {
                isClassical = value;
            }
        }

        /// <summary>
        /// 获取、设置游戏开局状态记录分数
        /// </summary>
        public int PlayerIniScore
        {
            get { return playerIniScore; }
            set
            {
                playerIniScore = value;
                // Offers the starting score as the starting-score record.
                PlayerIniHighScr = value;
            }
        }

        /// <summary>
        /// 获取、设置游戏开局状态最大记录分数
        /// </summary>
        public int PlayerIniHighScr
        {
            get { return playerIniHighScr; }
            set
            {
                // Unlike PlayerHighestScore, this writes to PlayerPrefs only when the record
                // rises.
                if (value > playerIniHighScr)
                {
                    playerIniHighScr = value;
                    PlayerPrefs.SetInt("PlayerIniHighScr", PlayerIniHighScr);
                }
            }
        }

        /// <summary>
        /// 获取、设置游戏开局状态记录时间
        /// </summary>
        public float PlayerIniTime
        {
            get { return playerIniTime; }
            set { playerIniTime = value; }
        }
        #endregion

        #region 初始化
        /// <summary>
        /// 重写构造函数
        /// </summary>
        private GlobalManager()
        {
            
        }

        /// <summary>
        /// Caches the other manager singletons and reloads saved records; without saved keys both
        /// records start at 0.
        /// </summary>
        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            dataManager = DataManager.Instance;
            resManager = ResourcesManager.Instance;
            gameCtrl = GameController.Instance;
            soundManager = SoundManager.Instance;

            if (PlayerPrefs.HasKey("playerHighestScore"))
            {
                playerHighestScore = PlayerPrefs.GetInt("playerHighestScore");
            }
            if (PlayerPrefs.HasKey("PlayerIniHighScr"))
            {
                playerIniHighScr = PlayerPrefs.GetInt("PlayerIniHighScr");
            }
        }

        /// <summary>
        /// 初始化UI界面
        /// </summary>
        public void InitializeUI()
        {
            // Clones the object CreateUI returns for UI_StackingUp and keeps its StackMainUI
            // component.
            ui_StackingUp = GameObject.Instantiate(resManager.CreateUI("UI_StackingUp", GameController.GamePlayMode.StackingUp));
            stackMainUI = ui_StackingUp.GetComponent<StackMainUI>();
        }
        #endregion

    }


}
