/*
 * Sets up the start page as two horizontal pages at normalized positions 0 and 1.
 */
using System.Collections.Generic;
using UnityEngine;
using EvriDor.Managers;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StartPageScrollView : ScrollViewManager
{

    public override void SetPageInfo()
    {//初始化
        pageListHori = new List<float>() { 0, 1 };
        pageListVert = null;

        isHor = true;
    }
}
