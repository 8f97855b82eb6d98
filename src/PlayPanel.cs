/*
 * Drives the play-screen HUD: on start it reads the saved game data, shows the best score, opens a
 * banner ad, wires the withdraw button and rolls a random step countdown. Each call to ShowHongBao
 * counts one step down and, once the count runs out and the reward conditions hold, opens the
 * reward popup and rolls a new count. _CheckIsOpenHB decides from the saved flags which reward
 * controls are visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏界面
/// </summary>
public class PlayPanel : MonoBehaviour {

    public GameObject tiXianPanel;
    public GameObject HongBaoPanel;
    /// <summary>
    /// 游戏按钮
    /// </summary>
    public Button gameBtn;
    //提示文本
    private Text tipTxt;
    //分数文本
    private Text txtScore2;

    //提现按钮
    private Button tixianBtn;
    /// <summary>
    /// Steps left before the reward popup may open. It is set to 3–6 at start and 2–5 after each
    /// popup, and is never taken below 0.
    /// </summary>
    private int m_Remaining;

    //数据
    private Data data;

    // Use this for initialization
    void Start () {
        data = EvriDor.WSingleton<EvriDor.Managers.DataManager>.Instance.GameData;
        tipTxt = transform.Find("tip/countTxt").GetComponent<Text>();
        txtScore2 = transform.Find("txtScore2").GetComponent<Text>();
        tixianBtn = transform.Find("tixianBtn").GetComponent<Button>();
        //点击打开提现界面
        tixianBtn.onClick.AddListener(delegate
        {
            tiXianPanel.SetActive(true);
        });

        welvabex.LyAds.openAd("banner");
        
        // The int overload excludes the upper bound, so this gives 3, 4, 5 or 6.
        m_Remaining = UnityEngine.Random.Range(3, 7);

        tipTxt.text = m_Remaining.ToString();
        txtScore2.text = data.maxScore.ToString();

        _CheckIsOpenHB();
    }

    public void ShowHongBao()
    {

        if (m_Remaining > 0)
        {
            m_Remaining--;
            Debug.Log(m_Remaining);
            tipTxt.text = m_Remaining.ToString();
        }
        // This is checked after the decrement, so the call that moves the count from 1 to 0 can
        // open the popup at once. If any condition fails, the count stays at 0 and every later
        // call tries again.
        if (m_Remaining <= 0)
        {
            if (PlayerPrefs.GetFloat("HongBao_currentMoney") < 19.5f &&
                PlayerPrefs.GetInt("HongBao_isOpen") == 1 &&
                welvabex.LyAds.isAdReady("hongbao"))//获取到红包金额，并且当前是开启状态
            {
                HongBaoPanel.SetActive(true);
                // A new roll of 2–5 means the next popup needs fresh steps; for example, a roll of
                // 4 shows "4".
                m_Remaining = UnityEngine.Random.Range(2, 6);
            }
            
            tipTxt.text = m_Remaining.ToString();
        }
    }

    /// <summary>
    /// Runs once from Start after m_Remaining is set, so the tip shows the new countdown.
    /// </summary>
    void _CheckIsOpenHB()
    {
        if (tixianBtn != null)
        {
            // A flag of 0 hides both the withdraw button and the countdown tip, which is the
            // parent of the count text.
            if (PlayerPrefs.GetInt("HongBao_isOpen") == 0)
            {
                if (tixianBtn.gameObject.activeSelf)
                {
                    tixianBtn.gameObject.SetActive(false);
                }
                if(tipTxt.transform.parent.gameObject.activeSelf)
                    tipTxt.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                if (!tixianBtn.gameObject.activeSelf)
                {
                    tixianBtn.gameObject.SetActive(true);

                }
                // With the flag on, the tip shows only when a popup could actually open, using the
                // same money and ad checks as ShowHongBao.
                if (PlayerPrefs.GetFloat("HongBao_currentMoney") < 19.5f && welvabex.LyAds.isAdReady("hongbao"))
                {
                    tipTxt.transform.parent.gameObject.SetActive(true);
                    tipTxt.text = m_Remaining.ToString();
                }
                else
                {
                    tipTxt.transform.parent.gameObject.SetActive(false);
                }
            }
        }
    }
}
