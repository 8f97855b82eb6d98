using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EvriDor.Managers;
using EvriDor;
using EvriDor.Modules;
using StackingUp.Managers;
using welvabex;

namespace StackingUp.Modules
{
    /// <summary>
    /// UI of the Game Over panel.
    /// </summary>
    public class GameOverUI : MonoBehaviour
    {
        /// <summary>
        /// Text of the score gained during this round.
        /// </summary>
        public Text score;

        /// <summary>
        /// Text of the player's historical highest score.
        /// </summary>
        public Text highestScore;

        /// <summary>
        /// Button of turning down back to the main menu.
        /// </summary>
        public Button mainMenuButton;

        /// <summary>
        /// Button of restarting the game.
        /// </summary>
        public Button restartButton;

        /// <summary>
        /// Main UI of StackingUp
        /// </summary>
        public StackMainUI stackMainUI;

        //---------------------------

        /// <summary>
        /// Game objects of the ranking list items.
        /// </summary>
        public GameObject[] rankRowItems;

        /// <summary>
        /// The head sprite resources of fake users.
        /// </summary>
        public Sprite[] avatarSprites;

        //--------------------------

        /// <summary>
        /// Commenting guide object.
        /// </summary>
        public GameObject commentTip;

        /// <summary>
        /// Button of denying for commenting.
        /// </summary>
        public Button denyButton;

        /// <summary>
        /// Button of agreeing with commenting.
        /// </summary>
        public Button acceptButton;

        /// <summary>
        /// Global Game Manager.
        /// </summary>
        private GlobalManager globalManager;

        /// <summary>
        /// The controller of StackingUp.
        /// </summary>
        private StackGameController stackGameCtrl;

        /// <summary>
        /// If the player has clicked on either accept/refuse.
        /// </summary>
        private bool isCommentTipClosed;

        #region OnEnable & OnDisable

        void OnEnable()
        {
            if (stackGameCtrl == null)
            {
                stackGameCtrl = WMonoSingleton<StackGameController>.Instance;
            }

            if (globalManager == null)
            {
                globalManager = WSingleton<GlobalManager>.Instance;
            }

            SetScores();

            

            InitializeRankRow();

            stackMainUI.SetPauseButtonActive(false);

            StartCoroutine(CheckCommentTipStatus());
        }

        void OnDisable()
        {
            StopAllCoroutines();
        }
        #endregion

        /// <summary>
        /// Set the scores.
        /// </summary>
        private void SetScores()
        {
            score.text = stackGameCtrl.GetCurrentScore().ToString();
            highestScore.text = string.Format("历史最高分 {0}", globalManager.dataManager.HighestScore_Stack);
        }

        /// <summary>
        /// Initialize the ranking list.
        /// </summary>
        private void InitializeRankRow()
        {
            List<RankItem> weekRankInfos = globalManager.dataManager.WeekRankInfo;

            // Shows only offline user information If cannot reach BackEnd.
            if (weekRankInfos == null)
            {
                CreateOfflineUserRankItem();

                FillEmptyRankList(1);

                Debug.LogWarning("No week rank infos from BackEnd! Won't show actual rank info.");
                return;
            }

            // If succesfully connect to BackEnd.
            for (int i = 0; i < weekRankInfos.Count; i++)
            {
                // Only shows 3 items.
                if (i > 2) break;

                rankRowItems[i].name = "RankItem" + i;

                RankListItem rankListItem = rankRowItems[i].GetComponent<RankListItem>();

                int rankId = weekRankInfos[i].rankId;
                rankListItem.SetNumRank(rankId.ToString());
                rankListItem.EnableNumRank(true);

                int avatarIndex = 0;
                try
                {
                    avatarIndex = int.Parse(weekRankInfos[i].headImgUrl);
                }
                catch
                {
                    
                }
                rankListItem.SetUserAvatar(avatarSprites[avatarIndex]);

                rankListItem.SetUserName(weekRankInfos[i].userName);

                rankListItem.SetScore(weekRankInfos[i].score);
            }

            // Ensure that the list contains 3 items at least
            if (weekRankInfos.Count < rankRowItems.Length)
            {
                FillEmptyRankList(weekRankInfos.Count);
            }
        }

        /// <summary>
        /// Creates an offline user item if the BackEnd search is failed.
        /// </summary>
        private void CreateOfflineUserRankItem()
        {
            RankListItem rankListItem = rankRowItems[0].GetComponent<RankListItem>();
            rankListItem.SetNumRank("1");
            rankListItem.SetUserAvatar(avatarSprites[0]);
            rankListItem.SetUserName("谈崩专家康纳");
            rankListItem.SetScore(globalManager.dataManager.HighestScore_Stack.ToString());
        }

        /// <summary>
        /// Fill the empty items in the BackEnd rank list.
        /// </summary>
        /// <param name="startItemIndex"></param>
        private void FillEmptyRankList(int startItemIndex)
        {
            for (int i = startItemIndex; i < rankRowItems.Length; i++)
            {
                rankRowItems[i].name = "RankItem_Empty" + (i - startItemIndex);
                RankListItem rankListItem = rankRowItems[i].GetComponent<RankListItem>();
                rankListItem.DisableAllInfo();
            }
        }

        /// <summary>
        /// Check if commenting tip should show.
        /// </summary>
        private IEnumerator CheckCommentTipStatus()
        {
            isCommentTipClosed = false;

            // Only awarding new players.
            if (string.IsNullOrEmpty(stackGameCtrl.LastHighestScore) || stackGameCtrl.LastHighestScore == "0")
            {
                if (LyGames.isComment())
                {
                    // Only awarding new players unless they have already unlocked the common skin.
                    if (!globalManager.dataManager.GameData.skinUnlockDict["Retro"])
                    {
                        commentTip.SetActive(true);
                        Debug.Log("Comment Tip enabled.");

                        yield return new WaitUntil(() => isCommentTipClosed);

                        Debug.Log("Comment Tip disabled.");
                    }
                    else
                    {
                        Debug.Log("User has unlocked CommentSkin but the score was not recorded.");
                    }
                }
                else
                {
                    Debug.Log("CommentTip Access disabled. LyGames.isComment() = false");
                }
            }
            else
            {
                Debug.Log("Condition not matched. User is old.");
            }
        }

        /// <summary>
        /// Main Menu Button.
        /// Go back to the scene of the cat.
        /// </summary>
        public void OnMainMenuButton()
        {
            globalManager.gameCtrl.OnNormal(GameController.GamePlayMode.StackingUp);

            SceneManager.LoadScene("MainScence");
        }

        /// <summary>
        /// Retry Button.
        /// </summary>
        public void OnRestartButton()
        {
            stackMainUI.ResetGame();
            gameObject.SetActive(false);
        }

        // ------------------------------------------

        /// <summary>
        /// Player refused to comment. (Denial button)
        /// </summary>
        public void OnDenyRating()
        {
            commentTip.SetActive(false);
            isCommentTipClosed = true;
        }

        /// <summary>
        /// Player accepted to comment. (Accept button)
        /// </summary>
        public void OnAcceptRating()
        {
            LyGames.openComment(() =>
            {
                Debug.Log("Market for rating jumped.");

                globalManager.dataManager.GameData.skinUnlockDict["Retro"] = true;
                DataManager.SaveByJson();
                stackMainUI.DisplaySkinUnlockUI("Retro");
            });

            commentTip.SetActive(false);
            isCommentTipClosed = true;
        }
    }
}
