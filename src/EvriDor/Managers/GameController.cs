/*
 * Holds the game's current state and switches it for pause, resume, play, idle, restart and end,
 * setting Time.timeScale to 0 for pause and to 1 for every other transition. CameraController
 * reads this state to allow zoom-out only in Normal. Restart also opens a banner ad whose kind
 * depends on GlobalManager's classical flag and counts a successful display. Exiting goes through
 * the platform's confirm dialog and quits only when the player confirms.
 */
using UnityEngine;
using EvriDor;
using welvabex;

namespace EvriDor.Managers
{
    /// <summary>
    /// GameController.cs
    /// Description:该类为游戏的主逻辑控制器
    /// </summary>
    public class GameController : WSingleton<GameController>
    {

        #region 公共枚举
        /// <summary>
        /// 游戏类型
        /// </summary>
        public enum GamePlayMode
        {
            Universal,      //普通模式
            StackingUp      //堆积木模式
        }

        /// <summary>
        /// 游戏状态
        /// </summary>
        public enum GameState
        {
            /// <summary>
            /// First member, so the state is Normal until a transition method runs.
            /// </summary>
            Normal,           //游戏顺利进行时
            Playing,        //游戏进行中
            Pause,          //游戏暂停
            End,            //游戏结束
            Exit            //游戏退出
        }

        /// <summary>
        /// 游戏结束的类型
        /// </summary>
        public enum EndGameType
        {
            Normal,     //正常结束
            Win,        //游戏赢了
            Fail        //游戏失败
        }
        #endregion

        #region Sys variables
        private GlobalManager glbMgr;
        private GameState curGameState;
        #endregion

        #region Getter & Setter
        public GameState CurGameState
        {
            get{return curGameState;}
        }
        #endregion

        private void Update()
        {
            // The Android back button arrives as Escape.
            if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
            {
                OnGameExit();
            }
        }

        #region 单例化游戏控制器
        private GameController(){ }

        /// <summary>
        /// Caches GlobalManager, which OnRestartGame needs to choose the ad.
        /// </summary>
        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            glbMgr = GlobalManager.Instance;
        }
        #endregion

        #region 游戏的暂停 && 重新开始 && 继续 && 游戏结束 && 退出
        /// <summary>
        /// 游戏暂停
        /// </summary>
        public void OnPauseGame()
        {
            // Stops scaled time, so deltaTime-driven movement such as the camera rig's halts.
            Time.timeScale = 0f;
            curGameState = GameState.Pause;
        }

        /// <summary>
        /// 游戏继续
        /// </summary>
        public void OnResumeGame()
        {
            Time.timeScale = 1f;
            curGameState = GameState.Playing;
        }


        /// <summary>
        /// 游戏开始
        /// </summary>
        /// <param name="mode"></param>
        public void OnPlayGame(GamePlayMode mode)
        {
            //恢复Time.timeSacele
            Time.timeScale = 1f;
            curGameState = GameState.Playing;
        }

        /// <summary>
        /// 游戏重玩
        /// </summary>
        public void OnRestartGame()
        {
            // Classical mode shows the banner ad, the other mode the long banner; each callback
            // counts a display only on success.
            if (glbMgr.IsClassical)
            {
                LyAds.openAd("banner", (bool isSuccess) =>
                {
                    if (isSuccess)
                    {
                        LyAnalytics.eventNum("count_banner");
                    }
                }, null);
            }
            else
            {
                LyAds.openAd("long_banner", (bool isSuccess) =>
                {
                    if (isSuccess)
                    {
                        LyAnalytics.eventNum("count_long_banner");
                    }
                }, null);
            }
            // Restores time and state whatever the ad result.
            Time.timeScale = 1f;
            curGameState = GameState.Playing;
        }

        /// <summary>
        /// 待机
        /// </summary>
        public void OnNormal(GamePlayMode mode)
        {
            //恢复Time.timeSacele
            Time.timeScale = 1f;
            // Normal is the idle state in which the camera's zoom-out may run.
            curGameState = GameState.Normal;
        }

        /// <summary>
        /// 游戏结束
        /// </summary>
        public void OnGameEnd()
        {
            Time.timeScale = 1f;
            curGameState = GameState.End;
        }

        /// <summary>
        /// 退出游戏
        /// </summary>
        public void OnGameExit()
        {
            // The callback gets whether the player confirmed; declining leaves the game running.
            LyGames.openExitGame((bool isConfirmExit) =>
            {
                if (isConfirmExit)
                {
                    Application.Quit();
                }
            });
        }
        #endregion

    }

}
