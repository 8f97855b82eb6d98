/*
 * Holds inspector-tuned data that other scripts read through the singleton instance: color
 * palettes, the skin list, the level ID, diamond rewards and revive costs, and stacking difficulty
 * values. Its Start also runs one-off debug actions chosen by inspector toggles. These clear skin
 * unlock PlayerPrefs keys or edit the guide flag and the stacking high score, and the game data is
 * saved as JSON after each change.
 */
using System.Collections.Generic;
using UnityEngine;
using EvriDor;
using EvriDor.Managers;

/// <summary>
/// 用以设置各种数值，只是单纯的MonoBehaviour即可
/// </summary>
public class DataSetter : WSingleton<DataSetter>
{
    #region 材质颜色渐变所用到的参数

    [Header("材质颜色渐变参数")]

    [Tooltip("背景图颜色渐变中可调用的色度")]
    public Color[] backgroundColors;

    #endregion 材质颜色渐变所用到的参数

    #region 材质颜色(渐变)数据

    // StackingUp材质颜色(渐变)数据
    [Tooltip("默认颜色数据列表")]
    public List<ColorData> colorDataList;

    #endregion 材质颜色(渐变)数据

    #region StackingUp颜色数据调试专用

    // 变更颜色生成方式后，设置一开局所生成的彩色墙块序号
    public bool setBeginColorData = false;

    public int beginColorListIndex = 0;

    public bool isColorTesting = false;

    public List<ColorData> testColorDataList;

    #endregion StackingUp颜色数据调试专用

    #region 关卡数据

    public string levelID = "1";

    #endregion 关卡数据

    #region 皮肤数据

    [Tooltip("StackingUp皮肤数据列表")]
    public List<SkinData> skinDataList;

    #endregion 皮肤数据

    #region 货币类数据

    [Header("货币类参数")]

    [Tooltip("签到各天的钻石奖励数")]
    public int[] signInDiamondRewards;

    [Tooltip("叠塔模式_各次复活所需的钻石数")]
    public int[] reviveDiamondPrize_StackingUp;

    [Tooltip("积木模式_各次复活所需的钻石数")]
    public int[] reviveDiamondPrize_BuildingBlock;

    #endregion 货币类数据

    #region StackingUp难度参数

    [Header("StackingUp参数")]

    [Tooltip("层块完成一次单向移动的基础时长")]
    public float baseMoveTime = 1.6f;

    /// <summary>
    /// For example, one application to the default base time gives 1.6 × 0.9 = 1.44 seconds.
    /// </summary>
    [Tooltip("Combo >= 8 时，当前移动时间的调整比例")]
    public float currentMoveTimeAdjustRatio = 0.9f;

    [Tooltip("完美重合所允许的最大位置误差")]
    public float matchPosErrorRange = 0.2f;

    [Tooltip("延长层块所需的Combo数")]
    public int maxComboForResize = 8;

    #endregion StackingUp难度参数

    #region /// Debug ///

    [Header("PlayerPrefs")]

    public bool deleteSkinUnlockData = false;

    [Header("GameData Json")]
    public bool deleteGuideRecord = false;

    public bool deleteHighestScore = false;

    public bool setHighestScore = false;

    public int highestScore;

    [Header("StackingUp自动游玩脚本")]
    public bool isAutoControl = false;

    #endregion /// Debug ///

    private DataManager dataManager;

    // Start is called before the first frame update
    private void Start()
    {
        dataManager = DataManager.Instance;

        //删除解锁数据时执行一次
        if (deleteSkinUnlockData)
        {
            // The loop starts at 1, so the name at index 0 keeps its keys; every other name loses
            // both its show key and its has-shown key.
            for (int i = 1; i < SkinDataDeprecated.skinName.Length; i++)
            {
                string s = SkinDataDeprecated.skinName[i];
                PlayerPrefs.DeleteKey("SkinUnlockShow_" + s);
                PlayerPrefs.DeleteKey("SkinUnlockHasShown_" + s);
            }
        }

        if (deleteGuideRecord)
        {
            dataManager.GameData.isGuidePass = false;
            DataManager.SaveByJson();
        }

        // When both the delete toggle and the set toggle are ticked, the set step runs last, so
        // the stored score ends up as highestScore after two saves.
        if (deleteHighestScore)
        {
            dataManager.GameData.highestScore_Stack = 0;
            DataManager.SaveByJson();
        }

        if (setHighestScore)
        {
            dataManager.GameData.highestScore_Stack = highestScore;
            DataManager.SaveByJson();
        }
    }

    public string GetLevelID()
    {
        return levelID;
    }
}
