/*
 * Root script of the StackingUp UI prefab (Prefabs/UI/UI_StackingUp), which GlobalManager
 * instantiates when a round starts. It holds the pause button and the panels beneath it: the
 * pause button opens the pause panel and pauses the game, StackGameController opens the revive
 * panel after a missed layer and the game-over panel when the round ends, and ResetGame starts a
 * fresh round. The panels hide themselves when closed.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using StackingUp.Managers;

namespace StackingUp.Modules
{
    public class StackMainUI : MonoBehaviour
    {
        /// <summary>
        /// Pause button, shown during play.
        /// </summary>
        public Button pauseButton;

        /// <summary>
        /// Pause panel (PauseUI).
        /// </summary>
        public GameObject pauseUI;

        /// <summary>
        /// Game Over panel (GameOverUI).
        /// </summary>
        public GameObject gameOverUI;

        /// <summary>
        /// Revive panel (ReviveUI), opened while the game is paused after a missed layer.
        /// </summary>
        public GameObject reviveUI;

        /// <summary>
        /// Panel announcing a newly unlocked skin.
        /// </summary>
        public GameObject skinUnlockUI;

        /// <summary>
        /// Text of the unlocked skin's name.
        /// </summary>
        public Text skinUnlockText;

        /// <summary>
        /// If the pause button has been clicked and the pause panel is still open.
        /// </summary>
        private bool isPauseButtonClicked;

        /// <summary>
        /// Pause Button action.
        /// </summary>
        public void OnPauseButton()
        {
            if (isPauseButtonClicked) return;

            SetPauseButtonClicked(true);
            GameController.Instance.OnPauseGame();
            pauseUI.SetActive(true);
        }

        /// <summary>
        /// Show or hide the pause button.
        /// </summary>
        public void SetPauseButtonActive(bool isActive)
        {
            pauseButton.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Set whether the pause button counts as clicked; while it does, further clicks are ignored.
        /// </summary>
        public void SetPauseButtonClicked(bool isClicked)
        {
            isPauseButtonClicked = isClicked;
        }

        /// <summary>
        /// Start a fresh round.
        /// </summary>
        public void ResetGame()
        {
            SetPauseButtonActive(true);
            StackGameController.Instance.ResetGame();
        }

        /// <summary>
        /// Show the panel announcing the unlocked skin.
        /// </summary>
        public void DisplaySkinUnlockUI(string skinID)
        {
            skinUnlockText.text = skinID;
            skinUnlockUI.SetActive(true);
        }
    }
}
