/*
 * Holds the state of one StackingUp round for the screens: score, combo count, move time, play
 * time, revives spent and whether the round is over. Start builds the mode's UI through
 * GlobalManager.InitializeUI and starts the first round; StackMainUI.ResetGame starts a fresh one.
 * A revive, paid with diamonds (good 1001) at the next price of
 * DataSetter.reviveDiamondPrize_StackingUp or granted by a rewarded video, resumes play. GameOver
 * ends the round: the best score is raised and saved, the game-over panel opens and the score goes
 * to the StackingUp board (Tools.mode_id).
 */
using UnityEngine;
using welvabex;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Tools;

namespace StackingUp.Managers
{
    public class StackGameController : WMonoSingleton<StackGameController>
    {
        private GlobalManager globalManager;
        private DataSetter dataSetter;

        /// <summary>
        /// Score gained during this round.
        /// </summary>
        private int currentScore;

        /// <summary>
        /// Perfect placements in a row.
        /// </summary>
        private int comboCount;

        /// <summary>
        /// Time a layer takes for one pass; starts at BaseMoveTime.
        /// </summary>
        private float currentMoveTime;

        /// <summary>
        /// Time.time when this round started.
        /// </summary>
        private float playStartTime;

        /// <summary>
        /// Length of the round, fixed when it ends.
        /// </summary>
        private float playDuration;

        /// <summary>
        /// Revives spent this round; the index of the next price in reviveDiamondPrize_StackingUp.
        /// </summary>
        private int reviveCount;

        private bool isGameOver;

        /// <summary>
        /// Base time of one pass of a layer, from DataSetter.baseMoveTime.
        /// </summary>
        public float BaseMoveTime { get; private set; }

        /// <summary>
        /// The highest score before the last round ended.
        /// </summary>
        public string LastHighestScore { get; private set; }

        void Start()
        {
            globalManager = GlobalManager.Instance;
            dataSetter = DataSetter.Instance;

            globalManager.InitializeUI();
            StartRound();
            globalManager.gameCtrl.OnPlayGame(GameController.GamePlayMode.StackingUp);
        }

        /// <summary>
        /// Start a fresh round.
        /// </summary>
        public void ResetGame()
        {
            StartRound();
            globalManager.gameCtrl.OnRestartGame();
        }

        private void StartRound()
        {
            BaseMoveTime = dataSetter.baseMoveTime;
            currentMoveTime = BaseMoveTime;
            currentScore = 0;
            comboCount = 0;
            reviveCount = 0;
            isGameOver = false;
            playStartTime = Time.time;
        }

        public float GetCurrentMoveTime()
        {
            return currentMoveTime;
        }

        public int GetComboCount()
        {
            return comboCount;
        }

        public int GetCurrentScore()
        {
            return currentScore;
        }

        /// <summary>
        /// Seconds played in this round, not counting time paused.
        /// </summary>
        public float GetPlayDuration()
        {
            return isGameOver ? playDuration : Time.time - playStartTime;
        }

        /// <summary>
        /// Revive with diamonds. Without a next price or enough diamonds the round ends.
        /// </summary>
        public void Revive()
        {
            int[] prices = dataSetter.reviveDiamondPrize_StackingUp;
            if (reviveCount < prices.Length && GameRank.useSelfGoods(Tools.mode_id, 1001, prices[reviveCount], 0))
            {
                ContinueRound();
            }
            else
            {
                LyGames.showToast("钻石不足");
                GameOver();
            }
        }

        /// <summary>
        /// Revive after a rewarded video.
        /// </summary>
        public void VideoRevive()
        {
            ContinueRound();
        }

        private void ContinueRound()
        {
            reviveCount++;
            globalManager.gameCtrl.OnPlayGame(GameController.GamePlayMode.StackingUp);
        }

        /// <summary>
        /// End the round.
        /// </summary>
        public void GameOver()
        {
            isGameOver = true;
            playDuration = Time.time - playStartTime;
            globalManager.gameCtrl.OnGameEnd();

            DataManager dataManager = globalManager.dataManager;
            LastHighestScore = dataManager.HighestScore_Stack.ToString();
            if (currentScore > dataManager.HighestScore_Stack)
            {
                dataManager.HighestScore_Stack = currentScore;
            }
            DataManager.SaveByJson();

            // The block mode leaves its own board in rankID; the game-over panel reads this one, as it
            // stood when the round ended (before this score is on it).
            DataManager.rankID = Tools.mode_id;
            globalManager.stackMainUI.gameOverUI.SetActive(true);
            GameRank.submitRankScore(DataManager.rankID, currentScore.ToString(), (retcode) =>
            {
                Debug.Log("StackingUp: Submit score retCode: " + retcode);
            });
        }
    }
}
