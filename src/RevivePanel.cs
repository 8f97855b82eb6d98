/*
 * Runs a ten-second revive offer each time the panel is shown. OnEnable resets the timer and the
 * fill image, rebinds the buttons, shows the revive button only if the rewarded ad is ready, and
 * starts two coroutines. JiShi counts the seconds down and gives up at zero, while
 * ImageCalculation drains the image over the same span; both hold while the revive ad plays.
 * Reviving opens the ad and, if the reward is earned, sets BuildingBlockGameCol.isRevive and hides
 * the panel. Giving up plays a click sound, hides the panel and sets gameJieSuan.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;

/// <summary>
/// 复活界面
/// </summary>
public class RevivePanel : MonoBehaviour {

    public Text tipTxt;

    public Image img;

    public Button reviveBtn;

    public Button restartBtn;

    private int time = 0;
    private bool isStop;
    private bool isWatching;

    void OnEnable()
    {
        isStop = false;
        isWatching = false;
        time = 10;
        img.fillAmount = 1;
        // OnEnable runs on every show, so removing the listener before adding it keeps exactly one
        // listener per button.
        reviveBtn.onClick.RemoveListener(ReviveGame);
        restartBtn.onClick.RemoveListener(GiveUpRevive);
        reviveBtn.onClick.AddListener(ReviveGame);
        restartBtn.onClick.AddListener(GiveUpRevive);
        if (welvabex.LyAds.isAdReady("level_fail_mfzs"))
        {
            reviveBtn.gameObject.SetActive(true);
        }
        else
        {
            reviveBtn.gameObject.SetActive(false);
        }
        // Both coroutines are started by name so they can be stopped by the same names later.
        StartCoroutine("JiShi");
        StartCoroutine("ImageCalculation");
    }

	void OnDestroy()
	{
        // isStop is set once JiShi has already stopped both coroutines itself.
        if (!isStop)
        {
            StopCoroutine("JiShi");
            StopCoroutine("ImageCalculation");
        }
    }

    static welvabex.OpenAdResultCallback di;

    /// <summary>
    /// 看视频复活
    /// </summary>
    void ReviveGame()
    {
        welvabex.OpenAdResultCallback openCallback = (bool isSucces) => {
           
            if (isSucces)
            {
                welvabex.LyAnalytics.eventNum("ad_level_fail_mfzs");
            }
            else
            {
                isWatching = false;
                welvabex.LyGames.showToast("暂无视频广告，请稍后再试");
            }
        };

        welvabex.OnAdCloseCallback action = (bool isReward) => {
            isWatching = false;
            if (isReward)
            {
                BuildingBlockGameCol.isRevive = true;
                // Deactivating the object also halts its running coroutines, so the countdown does
                // not reach GiveUpRevive afterwards.
                gameObject.SetActive(false);
            }
        };

        // openCallback receives whether the ad opened, and action receives whether the reward was earned
        // when the ad closed; the countdown holds until then.
        isWatching = true;
        welvabex.LyAds.openAd("level_fail_mfzs", openCallback, action);
    }

    /// <summary>
    /// 放弃复活
    /// </summary>
    void GiveUpRevive()
    {
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        gameObject.SetActive(false);
        BuildingBlockGameCol.gameJieSuan = true;
    }

    IEnumerator JiShi()
    {
        tipTxt.text = time+"";
        while (time >= 0)
        {
            // This is a real-time wait, so the countdown keeps running even when Time.timeScale is
            // 0.
            yield return new WaitForSecondsRealtime(1);
            if (isWatching) continue;
            time--;
            tipTxt.text = time+"";
            // Starting from 10, this fires after ten waits: 10, 9, … down to 0.
            if (time==0)
            {
                GiveUpRevive();
                isStop = true;
                StopCoroutine("JiShi");
                StopCoroutine("ImageCalculation");
            }
        }
    }

    IEnumerator ImageCalculation()
    {
        img.fillAmount = 1f;
        while (img.fillAmount>0)
        {
            yield return new WaitForSecondsRealtime(0.1f);
            // Removing 0.01 every 0.1 s empties the image in about 100 steps, roughly 10 s, which
            // matches the countdown.
            if (!isWatching) img.fillAmount -= 0.01f;
        }
    }


}
