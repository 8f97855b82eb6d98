/*
 * Runs a two-stage popup: the obtain page's open button requests a rewarded video ad, and the open
 * page shows the amount just granted and the saved balance. The balance is stored in PlayerPrefs
 * under HongBao_currentMoney and reloaded into currentMoney on every enable, so the ad-close
 * callback adds to the latest saved value. Amounts come from hongBaoList in order through the
 * saved index HongBao_indexByGame, then from fixed small amounts. HongBao_isOpenPage counts closes
 * without opening, so every second such close plays another ad, and a granted reward sets it back
 * to 0.
 */
using UnityEngine;
using welvabex;
using System.Collections.Generic;
using UnityEngine.UI;
using EvriDor.Managers;

public class PanelRedEnvelope : MonoBehaviour
{
    public GameObject tixianPanel;

    private GameObject obtainPage, openPage;
    private Transform lightImg;
    private Button openBtn, btnBefore,btnAfter, tixianBtn;
    private Text countTxt, currentTxt;
    private float currentMoney;
    /// <summary>
    /// Amounts handed out in order, one per rewarded open. The saved index HongBao_indexByGame
    /// picks the next one, so the sequence carries over between sessions. Once the index reaches
    /// Count, a fixed 0.05 is used instead.
    /// </summary>
    private List<float> hongBaoList = new List<float>() { 3.08f,1.00f, 0.65f, 0.43f, 0.55f, 0.31f, 0.08f, 0.36f, 0.23f, 0.46f, 0.48f, 0.18f, 0.20f, 0.27f, 0.15f, 0.17f, 0.18f, 0.09f, 0.10f, 0.11f, 0.08f, 0.32f, 0.06f, 0.08f, 0.11f, 0.05f, 0.09f, 0.31f, 0.08f, 0.36f, 0.23f, 0.32f, 0.33f, 0.16f, 0.20f, 0.26f, 0.14f, 0.16f, 0.17f, 0.09f, 0.10f, 0.11f, 0.08f, 0.22f, 0.06f, 0.08f, 0.11f, 0.05f, 0.09f, 0.25f, 0.08f, 0.26f, 0.23f, 0.18f, 0.05f, 0.28f, 0.08f, 0.13f, 0.05f, 0.16f, 0.03f, 0.15f, 0.08f, 0.18f, 0.03f, 0.17f, 0.05f, 0.07f, 0.12f, 0.06f, 0.11f, 0.03f, 0.08f, 0.15f, 0.02f, 0.07f, 0.12f, 0.07f, 0.15f, 0.05f, 0.13f, 0.06f, 0.08f, 0.12f, 0.08f, 0.07f, 0.15f, 0.07f, 0.15f, 0.05f, 0.09f, 0.06f, 0.12f, 0.06f, 0.07f, 0.03f, 0.12f, 0.02f, 0.06f, 0.10f, 0.05f, 0.08f, 0.10f, 0.08f, 0.03f, 0.06f, 0.15f, 0.05f, 0.03f, 0.08f, 0.05f, 0.03f, 0.06f, 0.05f, 0.02f, 0.03f, 0.02f, 0.05f, 0.03f, 0.05f, 0.02f, 0.05f, 0.03f };

    /// <summary>
    /// Each path lookup throws if the prefab hierarchy no longer matches, because GetComponent is
    /// called straight on Find's result.
    /// </summary>
    private void Awake()
    {
        openBtn = transform.Find("bg/obtainUI/openBtn").GetComponent<Button>();
        btnBefore = transform.Find("bg/obtainUI/closeBtn").GetComponent<Button>();
        btnAfter = transform.Find("bg/openUI/closeBtn").GetComponent<Button>();
        tixianBtn = transform.Find("bg/openUI/tixianBtn").GetComponent<Button>();
        openPage = transform.Find("bg/openUI").gameObject;
        obtainPage = transform.Find("bg/obtainUI").gameObject;
        countTxt = transform.Find("bg/openUI/count").GetComponent<Text>();
        currentTxt = transform.Find("bg/openUI/tip3/Text").GetComponent<Text>();
        openBtn.onClick.AddListener(_OpenRedEnvelope);
        btnBefore.onClick.AddListener(CloseBeforeOpenPage);
        // Puts the obtain page back as the visible page before hiding the popup, so it opens on
        // that page next time.
        btnAfter.onClick.AddListener(() => { openPage.SetActive(false); obtainPage.SetActive(true); gameObject.SetActive(false); });
        tixianBtn.onClick.AddListener(() => { tixianPanel.SetActive(true); });
    }
    /// <summary>
    /// Runs each time the popup is shown. It re-enables the close button that CloseBeforeOpenPage
    /// disabled, reloads the balance (0 when the key is absent) and forces the obtain page to be
    /// the visible one.
    /// </summary>
    private void OnEnable()
    {
        btnBefore.interactable = true;
        currentMoney = PlayerPrefs.GetFloat("HongBao_currentMoney");
        if (!obtainPage.activeSelf)
        {
            obtainPage.SetActive(true);
        }
        if (openPage.activeSelf)
        {
            openPage.SetActive(false);
        }
    }
    /// <summary> 开红包 </summary>
    private void _OpenRedEnvelope()
    {
        // Only reports that no ad is available; the reward itself is handled by the close
        // callback.
        OpenAdResultCallback callback = (bool isSucces) =>
        {
            if (!isSucces)
            {
                LyGames.showToast("暂无视频广告，请稍后再试");
            }
        };

        // Runs when the ad closes, and nothing is granted unless isReward is true.
        OnAdCloseCallback onAdClosCallback = (bool isReward) =>
        {
            if (isReward)
            {
                SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.rewardRedPacket.ToString(), false);
                obtainPage.SetActive(false);
                // Below 18 the list is used. For example, a balance of 17.50 with index 0 adds
                // 3.08 to make 20.58, and after that every open adds only 0.01.
                if (currentMoney < 18)
                {
                    if (PlayerPrefs.GetInt("HongBao_indexByGame") < hongBaoList.Count)
                    {
                        // The index is read three times but stays the same, because it is not
                        // written until the increment below.
                        currentMoney += hongBaoList[PlayerPrefs.GetInt("HongBao_indexByGame")];
                        countTxt.text = hongBaoList[PlayerPrefs.GetInt("HongBao_indexByGame")].ToString();
                        PlayerPrefs.SetFloat("HongBao_currentMoney", currentMoney);
                        // The index advances only after a grant, so an unrewarded ad does not use
                        // up a list entry.
                        PlayerPrefs.SetInt("HongBao_indexByGame", PlayerPrefs.GetInt("HongBao_indexByGame") + 1);
                    }
                    else
                    {
                        currentMoney += 0.05f;
                        countTxt.text = "0.05";
                        PlayerPrefs.SetFloat("HongBao_currentMoney", currentMoney);
                    }
                }
                else if (currentMoney >= 18)
                {
                    // Always reached when the first branch is skipped, since its condition is the
                    // exact complement.
                    currentMoney += 0.01f;
                    countTxt.text = "0.01";
                    PlayerPrefs.SetFloat("HongBao_currentMoney", currentMoney);
                }
                openPage.SetActive(true);
                currentTxt.text = PlayerPrefs.GetFloat("HongBao_currentMoney").ToString();
                // Resets the close counter only when it already exists, so the every-second-close
                // ad count starts over after a reward.
                if (PlayerPrefs.HasKey("HongBao_isOpenPage"))
                {
                    PlayerPrefs.SetInt("HongBao_isOpenPage", 0);
                }
            }
        }; 
        LyAds.openAd("hongbao", callback, onAdClosCallback);
    }
    /// <summary> 关闭开红包之前的界面 </summary>
    private void CloseBeforeOpenPage()
    {
        // Disabled at once so a second tap before the panel hides cannot count twice; OnEnable
        // turns it back on.
        btnBefore.interactable = false;
        if (PlayerPrefs.HasKey("HongBao_isOpenPage"))
        {
            PlayerPrefs.SetInt("HongBao_isOpenPage", PlayerPrefs.GetInt("HongBao_isOpenPage") + 1);
        }
        else
        {
            PlayerPrefs.SetInt("HongBao_isOpenPage", 1);
        }
        // For example, the first close sets 1 (no ad), the second sets 2 (ad) and the third sets 3
        // (no ad).
        if (PlayerPrefs.GetInt("HongBao_isOpenPage") % 2 == 0)
        {
            // Plays with no callbacks, and the panel hides whatever the ad's result is.
            LyAds.openAd("level_fail");
        }
        gameObject.SetActive(false);
    }
}
