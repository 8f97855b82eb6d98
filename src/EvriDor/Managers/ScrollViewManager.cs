/*
 * Snaps a ScrollRect to the nearest page after a drag and shows an arrow hint. Subclasses fill in
 * the normalized page positions in SetPageInfo, which Start calls before MoveContentPosAtStart.
 * Once OnEndDrag picks a target, Update eases the scroll position toward it every frame until the
 * next drag begins. Before the first drag ends, nothing is eased.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EvriDor.Managers
{
public class ScrollViewManager : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    protected List<float> pageListHori = new List<float>();
    protected List<float> pageListVert = new List<float>();
    protected ScrollRect rect;
    protected float targethorizontal;
    protected float targetvertical;
    /// <summary>
    /// Lerp speed: each frame closes deltaTime times this value of the remaining gap, about 6.7%
    /// per frame at 60 fps.
    /// </summary>
    float smooting = 4;
    protected bool isHor = true;
    bool isDrag = true;
    private GameObject toLeft;
    private GameObject toRight;

    bool isFirstEnter = true;
    void Start()
    {
        SetPageInfo();
        isDrag = true;
        rect = transform.GetComponent<ScrollRect>();
        // GameObject.Find only finds active objects, so both arrows must exist and be active when
        // Start runs.
        toLeft = GameObject.Find("toLeft");
        toRight = GameObject.Find("toRight");

        MoveContentPosAtStart();

    }
    public virtual void MoveContentPosAtStart()
    {

    }
    public virtual void MoveContentPosWithLeftBtn()
    {

    }
    public virtual void MoveContentPosWithRigthBtn()
    {

    }
    void Update()
    {
        //没有拖拽的时候才执行
        if (!isDrag)
        {
            if (isHor)
            {
                rect.horizontalNormalizedPosition = Mathf.Lerp(rect.horizontalNormalizedPosition, targethorizontal, Time.deltaTime * smooting);
            }
            else
            {
                rect.verticalNormalizedPosition = Mathf.Lerp(rect.verticalNormalizedPosition, targetvertical, Time.deltaTime * smooting);
            }
        }

    }
    public virtual void SetPageInfo() {

    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
        toLeft.SetActive(false);
        toRight.SetActive(false);
    }
    /// <summary>
    /// Picks the page whose normalized position is closest to the release point; ties keep the
    /// lower index because the comparison is strict. With pages at 0 and 1, releasing at 0.62 gives
    /// distances of 0.62 and 0.38, so page 1 is chosen. The first page shows only the right arrow,
    /// and any other page shows only the left arrow.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        isDrag = false;
        //目标页索引
        int targetIndex = 0;
        if (isHor)
        {//水平滑动
         //获取当前水平值
            float currentHorizontal = rect.horizontalNormalizedPosition;
            //默认值
            float val = Mathf.Abs(pageListHori[0] - currentHorizontal);
            for (int i = 1; i < pageListHori.Count; i++)
            {
                //比对后得到的值
                float nowVal = Mathf.Abs(pageListHori[i] - currentHorizontal);
                if (nowVal < val)
                {
                    targetIndex = i;
                    val = nowVal;
                }

            }
            targethorizontal = pageListHori[targetIndex];

        }
        else
        {//垂直滑动
         //获取当前垂直值
            float currentVertical = rect.verticalNormalizedPosition;
            //默认值
            float val = Mathf.Abs(pageListVert[0] - currentVertical);
            for (int i = 0; i < pageListVert.Count; i++)
            {
                //比对后得到的值
                float nowVal = Mathf.Abs(pageListVert[i] - currentVertical);
                if (nowVal < val)
                {
                    targetIndex = i;
                    val = nowVal;
                }

            }
            targetvertical = pageListVert[targetIndex];
        }

        if (targetIndex == 0)
        {
            toRight.SetActive(true);
        }
        else
        {
            toLeft.SetActive(true);
        }
    }
    //获取当前位置页面的索引
    public int GetCurrPosIndex()
    {
        // Matches the stored target exactly, which works because the target is always a value
        // copied from the page list. If nothing matches, it returns 0.
        if (isHor)
        {
            for (int i = 0; i < pageListHori.Count; i++)
            {
                if (pageListHori[i] == targethorizontal)
                {
                    return i;
                }
            }
        }
        else
        {
            for (int i = 0; i < pageListVert.Count; i++)
            {
                if (pageListVert[i] == targetvertical)
                {
                    return i;
                }
            }
        }
        return 0;
    }
}
}
