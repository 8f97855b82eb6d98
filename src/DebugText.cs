/*
 * Debug helper for tuning. When testStackingUp is on, it rewrites an on-screen text every frame
 * with live values from the stacking game controller and the camera controller. Its public methods
 * submit a fake rank score and a fake goods count through the platform rank service. Others paint
 * a random palette entry's background colors onto a test image material and play a test sound at
 * an adjustable pitch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Tools;

/// <summary>
/// 调试控件的代码在这，全是些用算法进行的显示
/// </summary>
public class DebugText : MonoBehaviour, IMsgReceiver
{
    /// <summary>
    /// 数据测试图片引用
    /// </summary>
    public Image debugImage;

    public Text debugText;

    #region 声效音调调试

    public AudioSource testSource;
    /// <summary>
    /// Used as a power of 2 in PlayTestSfx, so each whole step is one octave: 1 doubles the pitch,
    /// -1 halves it and 0 keeps it at 1.
    /// </summary>
    public float pitchPower = 1.0f;

    #endregion

    //StackingUp游戏控制器
    private StackingUp.Managers.StackGameController stackGameCtrl;

    private CameraController camCtrl;

    #region GooglePlay填充数据调试引用

    public Text txtGPDiamondCount;

    //假数据的最高分
    public int fakeHighScore = 100;

    #endregion 填充数据调试引用

    //颜色表
    private List<ColorData> colorDataList;

    //Stack
    public bool testStackingUp = false;

    #region 方法

    // Use this for initialization
    private void Start()
    {
        // The controllers are fetched only in test mode, and Update reads them under the same
        // flag, so they are never touched otherwise.
        if (testStackingUp)
        {
            stackGameCtrl = StackingUp.Managers.StackGameController.Instance;
            camCtrl = CameraController.Instance;
        }
        // 取出颜色表
        colorDataList = WSingleton<DataSetter>.Instance.colorDataList;
    }

    // Update is called once per frame
    private void Update()
    {
        if (testStackingUp)
        {
            // The first line assigns and the rest append, so the text is rebuilt from scratch each
            // frame instead of growing.
            debugText.text = "BaseMoveTime = " + stackGameCtrl.BaseMoveTime;
            debugText.text += "\nCurrentMoveTime = " + stackGameCtrl.GetCurrentMoveTime();
            debugText.text += "\nisFollowStack = " + camCtrl.GetFollowStackStatus();
            debugText.text += "\nComboCount = " + stackGameCtrl.GetComboCount();
            debugText.text += "\nCurrentScore = " + stackGameCtrl.GetCurrentScore();
            debugText.text += "\nThis playTime = " + stackGameCtrl.GetPlayDuration();
        }
    }

    /// <summary>
    /// 提交一个0ranks tournament的假信息
    /// </summary>
    public void SubmitFakeInfiniteHighScore()
    {
        Debug.Log("UserInfo_userName: " + WSingleton<DataManager>.Instance.UserInfo.userName);

        // The score is sent as a string, and the return code is logged whether the submit succeeds
        // or fails.
        welvabex.GameRank.submitRankScore(Tools.mode_id, fakeHighScore.ToString(), (retcode =>
        {
            Debug.Log("RetCode: " + retcode);
            if (retcode == 0)
            {
                Debug.Log("update RankScore success");
            }
            else
            {
                return;
            }
        }));
    }

    /// <summary>
    /// 提交一个“钻石的假数据”
    /// </summary>
    public void SubmitFakeDiamondNum(int diamondNum)
    {
        // The balance is read back right after the add and logged. Outside stacking test mode it
        // is also written to the diamond text, which then must be assigned.
        welvabex.GameRank.addSelfGoods(Tools.mode_id, 1001, diamondNum, 0);

        Debug.Log("submit FAKE diamondNum SUCCESS");

        Debug.Log("UserInfo's Diamond: " + welvabex.GameRank.getSelfGoods(Tools.mode_id, 1001, 0));

        if (!testStackingUp)
        {
            txtGPDiamondCount.text = string.Empty + welvabex.GameRank.getSelfGoods(Tools.mode_id, 1001, 0);
        }
    }

    /// <summary>
    /// 随机设置背景颜色，便于观察颜色搭配
    /// </summary>
    public void SetBgColor()
    {
        // 随机获取颜色表里的一个ColorData
        ColorData colorData = colorDataList[Random.Range(0, colorDataList.Count)];
        // 把该ColorData的背景色数据设置给材质
        debugImage.material.SetColor("_FrontTopColor", colorData.bgTopColor);
        // Both colors come from the same randomly picked entry; integer Random.Range excludes its
        // upper bound, so any index from 0 to Count - 1 can be chosen.
        debugImage.material.SetColor("_FrontBottomColor", colorData.bgBottomColor);
    }

    /// <summary>
    /// 音调表现
    /// </summary>
    public void PlayTestSfx()
    {
        testSource.pitch = Mathf.Pow(2, pitchPower);
        testSource.Play();
    }
}

#endregion 方法
