/*
 * Decides on each show which revive options to offer, wires the buttons to them and starts a
 * ten-second realtime countdown. Each path ends by hiding the object: a diamond or rewarded-video
 * revive through StackGameController, or game over on close or timeout. Listeners are added on
 * enable and cleared on disable, so repeated shows never stack handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StackingUp.Managers;
using welvabex;
using UnityEngine.UI;
using EvriDor.Managers;
using EvriDor;
using EvriDor.Tools;

namespace StackingUp.Modules
{
    public class ReviveUI : MonoBehaviour
    {
        public Button btnClose;
        public Button btnVideoRevive;
        public Button btnDiamondRevive;
        public Text txtJiShi;

        /// <summary>
        /// The diamond button appears only when the stored amount for good 1001 is at least this
        /// value.
        /// </summary>
        int needReviveDiamond = 50;
        int time;
        static OpenAdResultCallback dt;

        void OnEnable()
        {
            if (GameRank.getSelfGoods(Tools.mode_id, 1001, 0) >= needReviveDiamond)
            {
                btnDiamondRevive.gameObject.SetActive(true);
                btnDiamondRevive.onClick.AddListener(BtnDiamondReviveClick);
            }
            else
                btnDiamondRevive.gameObject.SetActive(false);

            if (LyAds.isAdReady("level_fail_mfzs"))
            {
                btnVideoRevive.gameObject.SetActive(true);
                btnVideoRevive.onClick.AddListener(BtnVideoClick);
            }
            else
                btnVideoRevive.gameObject.SetActive(false);

            btnClose.onClick.AddListener(BtnNoReviveClick);

            StartCoroutine(JiShi());
        }

        /// <summary>
        /// Shows 10, then drops by one each real second, so it keeps running while timeScale is
        /// zero; on reaching 0, about ten seconds later, it ends the game through the same path as
        /// the close button.
        /// </summary>
        public IEnumerator JiShi()
        {
            time = 10;
            txtJiShi.text = time + "";

            while (time >= 0)
            {
                yield return new WaitForSecondsRealtime(1f);
                time -= 1;
                txtJiShi.text = time + "";

                if (time == 0)
                {
                    StopCoroutine("JiShi");
                    StopAllCoroutines();
                    BtnNoReviveClick();
                }
            }
        }

        void BtnDiamondReviveClick()
        {
            StackGameController.Instance.Revive();
            this.gameObject.SetActive(false);
        }

        void BtnVideoClick()
        {
            // Halts the countdown so a playing ad cannot time out into game over.
            StopAllCoroutines();
            OpenAdResultCallback openCallback = isSucces =>
            {
                if (isSucces)
                {
                    LyAnalytics.eventNum("ad_level_fail_mfzs");
                }
                else
                {
                    LyGames.showToast("暂无视频广告，请稍后再试");
                }
            };


            // Revives only if the ad reports a granted reward; otherwise the screen stays open.
            OnAdCloseCallback callback = isReward =>
            {
                if (isReward)
                {
                    StackGameController.Instance.VideoRevive();
                    this.gameObject.SetActive(false);
                }
            };

            LyAds.openAd("level_fail_mfzs", openCallback, callback);
        }

        void BtnNoReviveClick()
        {
            SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);
            StackGameController.Instance.GameOver();
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Pairs with OnEnable.
        /// </summary>
        void OnDisable()
        {
            btnVideoRevive.onClick.RemoveAllListeners();
            btnDiamondRevive.onClick.RemoveAllListeners();
            btnClose.onClick.RemoveAllListeners();
        }
    }
}
