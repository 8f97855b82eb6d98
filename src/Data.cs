using System.Collections.Generic;

/// <summary>
/// 玩家数据
/// </summary>
[System.Serializable]
public class Data
{
    /// <summary>
    /// 音乐音量
    /// </summary>
    public double musicVolume;
    /// <summary>
    /// 音效音量
    /// </summary>
    public double sfxVolume;
    /// <summary>
    /// 用户是不是第一次玩滑块缺口
    /// </summary>
    public bool isFirstBlock;
    /// <summary>
    /// 滑块打砖块的最高分数
    /// </summary>
    public int maxScore;
    /// <summary>
    /// 是否第一次玩
    /// </summary>
    public bool isFirstPlay;
    /// <summary>
    /// 当前关卡
    /// </summary>
    public int lv;
    /// <summary>
    /// 闯过的最高关卡
    /// </summary>
    public int maxPassLv;
    /// <summary>
    /// 总关卡;
    /// </summary>
    public int MaxLv;
    /// <summary>
    /// 是否通关
    /// </summary>
    public bool allLvPass;
    /// <summary>
    /// 滑块叠叠乐玩法最高得分
    /// </summary>

    public int highestScore_Stack;
    /// <summary>
    /// 整数引导是否通关
    /// </summary>
    public bool isGuidePass;
    /// <summary>
    /// 当前皮肤
    /// </summary>
    public string currentSkinID;
    public Dictionary<string, bool> skinUnlockDict;

    public Data()
    {
        this.musicVolume = 1;
        this.sfxVolume = 1;
        this.isFirstBlock = true;
        this.isFirstPlay = true;
        this.lv = 1;
        this.maxPassLv = 1;
        this.MaxLv = 73;
        this.currentSkinID = "Default";//根据皮肤图的ID来进行存储
        this.skinUnlockDict = new Dictionary<string, bool>
        {
            {"Default",true},
            {"Woven",false},
            {"Soccer", false },
            {"Retro", false },
        };
    }

}
