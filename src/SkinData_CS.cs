/*
 * Serializable skin settings: a background that is either a gradient or fixed top and bottom
 * colours, a list of ColorData entries, and the rule and threshold for unlocking the skin.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class SkinData
{
    public string skinID;

    public bool clipUV;

    public bool isBgGradient;

    public Color fixedBgTopColor;

    public Color fixedBgBottomColor;

    public List<ColorData> colorDataList;

    public SkinUnlockType skinUnlockType;

    public string unlockConditionText;

    public int unlockConditionValue;

    public enum SkinUnlockType
    {
        /// <summary>
        /// HighestScore is 0 and HighestScoreOrCommentUnlock is implicitly 1.
        /// </summary>
        HighestScore = 0,
        HighestScoreOrCommentUnlock
    }
}	

[Serializable]
public class ColorData
{
    [Tooltip("层块材质色度数组")]
    public UnityEngine.Color[] colorArray;

    [Tooltip("背景图顶部颜色")]
    public Color bgTopColor;

    [Tooltip("背景图底部颜色")]
    public Color bgBottomColor;

    [Tooltip("两个色度之间渐变的段落数量")]
    public int gradientSegments;

    /// <summary>
    /// Sets only the colours and segment count; bgTopColor and bgBottomColor keep the default
    /// Color, with all components zero.
    /// </summary>
    public ColorData(UnityEngine.Color[] colorArray, int gradientSegments)
    {
        this.colorArray = colorArray;
        this.gradientSegments = gradientSegments;
    }
}
