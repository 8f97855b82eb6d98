using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EvriDor;
using EvriDor.Managers;

namespace StackingUp.Modules
{
    /// <summary>
    /// UI of pause panel.
    /// </summary>
    public class PauseUI : MonoBehaviour
    {
        /// <summary>
        /// Continue Button.
        /// Continues the game.
        /// </summary>
        public Button continueButton;

        /// <summary>
        /// Restart Button.
        /// Resets the game and starts from fresh.
        /// </summary>
        public Button restartButton;

        /// <summary>
        /// Main Menu Button.
        /// Goback to the scene of the cat.
        /// </summary>
        public Button mainMenuButton;

        /// <summary>
        /// Main UI of StackingUp.
        /// </summary>
        public StackMainUI stackMainUI;

        /// <summary>
        /// PlayGround game contrller.
        /// </summary>
        private GameController gameCtrl;
        
        void Start()
        {
            gameCtrl = WSingleton<GameController>.Instance;
        }

        /// <summary>
        /// Continue Button action.
        /// </summary>
        public void OnContinue()
        {
            gameCtrl.OnPlayGame(GameController.GamePlayMode.StackingUp);
            stackMainUI.SetPauseButtonClicked(false);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Restart button action.
        /// </summary>
        public void OnRestart()
        {
            stackMainUI.SetPauseButtonClicked(false);
            stackMainUI.ResetGame();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Main Menu button action.
        /// </summary>
        public void OnMainMenu()
        {
            gameCtrl.OnNormal(GameController.GamePlayMode.StackingUp);
            SceneManager.LoadScene("MainScence");
        }
    }
}
