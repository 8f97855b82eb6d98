/*
 * Panel for getting hints. The player can spend 50 of item 1001, shown as the diamond count, for
 * 10 of item 1002, shown as the hint count, or watch a rewarded video for 5 hints. Counts are read
 * and changed through welvabex.GameRank under Tools.mode_id, and both labels are refreshed from it
 * after each change. Start finds every control by name, hides the dialog background and both
 * result images, and wires the video button only if an ad is ready at that moment. ActiveTips
 * shows a result image for one second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Tools;

public class HintGetPanelCol : MonoBehaviour
{
    //提示获取界面控件
    private Button btnHintClose;
    private Button btnUseDiamond;
    private Button btnVideo;
    private Text txtDiamondCount;
    private Text txtHintCount;
    private GameObject imgGetHintTrue;
    private GameObject imgGetHintFalse;
    private GameObject imglHintGetBg;
    //游戏操作
    private int consumeNum = 50;
    private static welvabex.OpenAdResultCallback bz;
    void Start()
    {
        btnHintClose = GameObject.Find("btnHintClose").GetComponent<Button>();
        btnUseDiamond = GameObject.Find("btnUseDiamond").GetComponent<Button>();
        btnVideo = GameObject.Find("btnVideo").GetComponent<Button>();
        imgGetHintTrue = GameObject.Find("imgGetHintTrue");
        imgGetHintFalse = GameObject.Find("imgGetHintFalse");
        imglHintGetBg = GameObject.Find("imglHintGetBg");
        txtDiamondCount = GameObject.Find("txtDiamondCount").GetComponent<Text>();
        txtHintCount = GameObject.Find("txtHintCount").GetComponent<Text>();
        btnHintClose.onClick.AddListener(BtnHintCloseClick);
        btnUseDiamond.onClick.AddListener(BtnUseDiamondClick);
        // GameObject.Find skips inactive objects, so all lookups above must run before these are
        // hidden.
        imglHintGetBg.SetActive(false);
        imgGetHintTrue.SetActive(false);
        imgGetHintFalse.SetActive(false);
        //激励视频
        if (welvabex.LyAds.isAdReady("level_fail_mfzs") == true)
        {
            btnVideo.gameObject.SetActive(true);
            btnVideo.onClick.AddListener(BtnVideoClick);
        }
        else
        {
            btnVideo.gameObject.SetActive(false);
        }
    }
    private void BtnVideoClick()
    {       
        //激励视频
        welvabex.OpenAdResultCallback videoStart = delegate (bool isSucces)
        {
            if (isSucces == true)
            {
                welvabex.LyAnalytics.eventNum("ad_level_fail_mfzs");
            }
            else
            {
                welvabex.LyGames.showToast("暂无视频广告，请稍后再试");
            }
        };
        //激励回调
        welvabex.OnAdCloseCallback videoEnd = delegate (bool isReward)
        {
            // Hints are granted only when the close callback reports a reward. The whole panel is
            // hidden, not just the dialog background.
            if (isReward == true)
            {
                this.gameObject.SetActive(false);
                welvabex.GameRank.addSelfGoods(Tools.mode_id, 1002, 5, 0);//默认赠送5个提示
                welvabex.LyGames.showToast("恭喜获得5个提示");              
                txtHintCount.text = welvabex.GameRank.getSelfGoods(Tools.mode_id, 1002, 0) + string.Empty;
            }
        };
        welvabex.LyAds.openAd("level_fail_mfzs", videoStart, videoEnd);
    }
    private void BtnHintCloseClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        // Hides only the dialog background, and the panel object stays active.
        imglHintGetBg.SetActive(false);
    }
    /// <summary>
    /// 用钻石购买提示
    /// </summary>
    private void BtnUseDiamondClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imglHintGetBg.SetActive(false);
        // The balance is checked first, and the spend call must also return true before hints are
        // added. For example, a balance of 60 becomes 10 and hints rise by 10. If the spend fails,
        // nothing is shown.
        if (welvabex.GameRank.getSelfGoods(Tools.mode_id, 1001, 0) >= consumeNum)
        {
            if (welvabex.GameRank.useSelfGoods(Tools.mode_id, 1001, consumeNum, 0))
            {
                welvabex.GameRank.addSelfGoods(Tools.mode_id, 1002, 10, 0);
                txtDiamondCount.text = welvabex.GameRank.getSelfGoods(Tools.mode_id, 1001, 0) + string.Empty;
                txtHintCount.text = welvabex.GameRank.getSelfGoods(Tools.mode_id, 1002, 0) + string.Empty;
                StartCoroutine(ActiveTips(imgGetHintTrue));
            }
        }
        else
        {
            StartCoroutine(ActiveTips(imgGetHintFalse));
        }
    }
    /// <summary>
    /// Shows the given result image, then hides it after one second.
    /// </summary>
    private IEnumerator ActiveTips(GameObject obj)
    {
        obj.SetActive(true);
        yield return new WaitForSeconds(1);
        obj.SetActive(false);
        yield return null;
    }
}
