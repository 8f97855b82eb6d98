/*
 * Shows the saved balance and four fixed amounts the player can pick from. The picked amount is
 * held in money, and ChooseMoney highlights the matching button. The withdraw button compares the
 * saved balance with money and shows a toast when the balance is lower. Each enable rereads the
 * balance and picks and highlights the first amount.
 */
using welvabex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelTiXian : MonoBehaviour
{
    private Button backBtn, jiluBtn,tixianBtn,closeBtn;
    private Text nowCount, nowCountTip;
    private Transform jiluTip;
    private List<Button> moneyBtns = new List<Button>();
    private List<Text> moneyTxts = new List<Text>();
    /// <summary>
    /// Selected amount that TiXianTip compares with the balance. It is 20 on each enable and is set
    /// by each amount button's listener.
    /// </summary>
    private int money;
    /// <summary>
    /// Labels for the four buttons in order. Index i must match the money value set for
    /// moneyBtns[i] in Awake.
    /// </summary>
    private List<string> moneys = new List<string>() { "20元", "30元", "50元","80元" };
    private Color txtColor;
    private void Awake()
    {
        money = 20;
        backBtn = transform.Find("bg/backBtn").GetComponent<Button>();
        jiluBtn = transform.Find("bg/tip2/jiluBtn").GetComponent<Button>();
        tixianBtn = transform.Find("bg/tixianBtn").GetComponent<Button>();
        closeBtn = transform.Find("bg/tipUI/closeBtn").GetComponent<Button>();
        nowCount = transform.Find("bg/tip2/nowCount").GetComponent<Text>();
        nowCountTip = transform.Find("bg/tip2/nowCountTip").GetComponent<Text>();
        jiluTip = transform.Find("bg/tipUI").GetComponent<Transform>();
        // The buttons are named moneyBtn1 to moneyBtn4, so i runs from 1 to 4 while the list
        // indices run from 0 to 3.
        for (int i = 1; i < 5; i++)
        {
            Debug.Log("bg/btns/moneyBtn" + i);
            Button btn = transform.Find("bg/btns/moneyBtn"+i).GetComponent<Button>();
            moneyBtns.Add(btn);
            Text txt = transform.Find("bg/btns/moneyBtn" + i +"/count").GetComponent<Text>();
            moneyTxts.Add(txt);
        }

        backBtn.onClick.AddListener(() => { gameObject.SetActive(false); });
        jiluBtn.onClick.AddListener(() => { jiluTip.gameObject.SetActive(true); });
        closeBtn.onClick.AddListener(() => { jiluTip.gameObject.SetActive(false); });
        tixianBtn.onClick.AddListener(TiXianTip);
        moneyBtns[0].onClick.AddListener(() => { money = 20; ChooseMoney(0); });
        moneyBtns[1].onClick.AddListener(() => { money = 30; ChooseMoney(1); });
        moneyBtns[2].onClick.AddListener(() => { money = 50;ChooseMoney(2); });
        moneyBtns[3].onClick.AddListener(() => { money = 80; ChooseMoney(3); });
    }
    private void OnEnable()
    {
        // "{0:F}" shows two decimals, so a balance of 3.5 appears as 3.50.
        nowCount.text = string.Format("{0:F}", PlayerPrefs.GetFloat("HongBao_currentMoney")) + "元";
        nowCountTip.text = string.Format("{0:F}", PlayerPrefs.GetFloat("HongBao_currentMoney")) + "元";
        // moneys needs at least as many entries as moneyTxts, which is four here.
        for (int i = 0; i < moneyTxts.Count; i++)
        {
           moneyTxts[i].text = moneys[i];
        }
        money = 20;
        ChooseMoney(0);
    }

    /// <summary> 选择的提现金额 </summary>
    private void ChooseMoney(int index)
    {
        // Exactly one button is highlighted: its label turns white and its first child is shown.
        // The others get the blue-grey colour and have that child hidden, so child 0 of each
        // button must be its selection marker.
        for (int i = 0; i < moneyBtns.Count; i++)
        {
            if (i == index)
            {
                moneyTxts[i].color = Color.white;
                moneyBtns[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                moneyTxts[i].color = new Color(0.34f, 0.42f, 0.67f);
                moneyBtns[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    private void TiXianTip()
    {
        // Reads the saved balance rather than a cached copy. For example, a balance of 12.40
        // against money 20 shows the toast.
        if (PlayerPrefs.GetFloat("HongBao_currentMoney") < money)
        {
            LyGames.showToast("当前可提现金额不足");
        }
    }

}
