/*
 * Seven-day sign-in panel built on welvabex GameSign and GameRank, keyed by Tools.mode_id. Start
 * finds controls by name and calls SetSignInfo, which resets the streak when needed and paints the
 * seven day slots. It then hides the panel if today needs no sign-in. The sign button calls
 * GameSign.sign with a callback. On success the callback marks the new day done, highlights the
 * next slot and starts SignTX. After two seconds SignTX credits that day's reward from
 * DataSetter.signInDiamondRewards as item 1001 and closes the panel.
 */
using UnityEngine;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Tools;
using UnityEngine.UI;
using System.Collections;
using welvabex;

public class SignInPanelCol : MonoBehaviour
{
    private Button btnSignInClose;
    private Button btnSginInDay;
    private Transform signInDays;
    private GameObject imgSignRedPot;
    private GameObject imgSignMask;
    //钻石统计
    private Text txtGPDiamondCount;
    private void Start()
    {
        btnSignInClose = GameObject.Find("btnSignInClose").GetComponent<Button>();
        btnSginInDay = GameObject.Find("btnSginInDay").GetComponent<Button>();
        signInDays = GameObject.Find("SignInDay").transform;
        imgSignRedPot = GameObject.Find("imgSignRedPot");
        txtGPDiamondCount = GameObject.Find("txtGPDiamondCount").GetComponent<Text>();
        imgSignMask = GameObject.Find("imgSignMask");
        btnSignInClose.onClick.AddListener(BtnSignInCloseClick);
        btnSginInDay.onClick.AddListener(BtnSginInClick);
        SetSignInfo();
        isActiveSignBtn();
        // The mask is found before it is hidden because GameObject.Find skips inactive objects,
        // and only SignTX shows it again.
        imgSignMask.SetActive(false);
    }
    /// <summary>
    /// 设置签到界面显示,间隔超过1天，签到数量重置为0
    /// </summary>
    private void SetSignInfo()
    {
        //获取间隔登录天数
        int loginAtKeepNum = GameSign.getLastAndCurrentIntervalSignDay(Tools.mode_id);
        // A gap of more than one day breaks the streak. An interval of 2, such as signing two days
        // ago, resets it, while 1 keeps it.
        if (loginAtKeepNum > 1)
        {
            GameSign.resetSignNum(Tools.mode_id);//重置签到状态
        }
        //获取签到的天数
        int signNum = GameSign.getSignNum(Tools.mode_id);
        // A finished week with today still unsigned starts a new cycle. The local signNum is
        // zeroed too so the slots below match.
        if (GameSign.isNeedSign(Tools.mode_id) == true && signNum == 7)//如果是当前日期没 签到，并且已签到数目是7天
        {
            GameSign.resetSignNum(Tools.mode_id);//重置签到状态
            signNum = 0;
        }
        // Expects SignInDay to have at least seven children, each with the reward text as child 0
        // and the done marker as child 1.
        for (int i = 0; i < 7; i++)
        {
            Transform child = signInDays.GetChild(i);
            Text txtDiamond = child.GetChild(0).GetComponent<Text>();
            txtDiamond.text = string.Empty + WSingleton<DataSetter>.Instance.signInDiamondRewards[i];
            // Slots below signNum show done, the slot at signNum shows today, and later ones show
            // future. For example, with signNum 3, slots 0 to 2 are done, 3 is today, and 4 to 6
            // are future.
            if (i < signNum)
            {
                child.GetComponent<Image>().sprite = Resources.Load("Icons/sign_done", typeof(Sprite)) as Sprite;
                child.GetChild(0).gameObject.SetActive(false);
                child.GetChild(1).gameObject.SetActive(true);
            }
            else if (i > signNum)
            {
                child.GetComponent<Image>().sprite = Resources.Load("Icons/sign_after", typeof(Sprite)) as Sprite;
                child.GetChild(0).gameObject.SetActive(true);
                child.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                child.GetComponent<Image>().sprite = Resources.Load("Icons/sign_today", typeof(Sprite)) as Sprite;
                child.GetChild(0).gameObject.SetActive(true);
                child.GetChild(1).gameObject.SetActive(false);
            }
        }
    }

    private void isActiveSignBtn()
    {
        // Both branches set the panel's active state, so calling this from Start hides the panel
        // at once on days that need no sign-in.
        if (GameSign.isNeedSign(Tools.mode_id) == false)
        {
            btnSginInDay.interactable = false;
            this.gameObject.SetActive(false);
        }
        else
        {
            btnSginInDay.interactable = true;
            this.gameObject.SetActive(true);
        }
    }
    private void BtnSignInCloseClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// 签到
    /// </summary>
    private void BtnSginInClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        GameSign.sign(Tools.mode_id, delegate (int retCode)
        {
            Debug.Log(retCode);
            // A code of 0 is handled as success and -1 shows a network-error toast, while any
            // other code does nothing.
            if (retCode == 0)
            {
                imgSignRedPot.SetActive(false);
                btnSginInDay.interactable = false;
                int signNum = GameSign.getSignNum(Tools.mode_id);//当前签到天数                    
                // After a successful sign-in, signNum includes today, so today's slot is signNum -
                // 1. For example, 3 marks slot 2 done and gives slot 3 today's icon. At 7 there is
                // no next slot to highlight.
                signInDays.GetChild(signNum - 1).GetComponent<Image>().sprite = Resources.Load("Icons/sign_done", typeof(Sprite)) as Sprite;
                signInDays.GetChild(signNum - 1).GetChild(0).gameObject.SetActive(false);
                signInDays.GetChild(signNum - 1).GetChild(1).gameObject.SetActive(true);
                if (signNum < 7)
                {
                    signInDays.GetChild(signNum).GetComponent<Image>().sprite = Resources.Load("Icons/sign_today", typeof(Sprite)) as Sprite;
                }
                StartCoroutine(SignTX(signNum));//启动签到动画
                print(GameSign.isNeedSign(Tools.mode_id));
            }
            else if (retCode == -1)
            {
                welvabex.LyGames.showToast("网络错误");
            }
        });
    }
    /// <summary>
    /// 签到获取钻石动画
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    private IEnumerator SignTX(int num)
    {
        GameObject signTX = Resources.Load("Particales/brick world_eff/qandao") as GameObject;
        imgSignMask.SetActive(true);
        // The effect is destroyed after 2.5 s, while the reward is credited at 2 s, so it is still
        // visible when the count updates.
        GameObject tx = Instantiate(signTX);
        //3D动画适配
        if (Screen.width == 1080 && Screen.height == 2160)
        {
            tx.transform.position = new Vector3(0.046f, 1.058f, 89.985f);
        }
        Destroy(tx, 2.5f);
        yield return new WaitForSeconds(2f);
        //更新当前钻石
        welvabex.GameRank.addSelfGoods(Tools.mode_id, 1001, WSingleton<DataSetter>.Instance.signInDiamondRewards[num - 1], 0);
        txtGPDiamondCount.text = welvabex.GameRank.getSelfGoods(Tools.mode_id, 1001, 0) + string.Empty;
        imgSignMask.SetActive(false);
        this.gameObject.SetActive(false);
        yield return null;
    }

}
