/*
 * Lets a UI element follow the pointer while dragged. If it is released within 80 units of the
 * object named "imgPos", it snaps onto it and sets GuideCol.isPassYi, which moves GuideCol's
 * tutorial on. Otherwise it returns to the position stored in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using EvriDor;
using EvriDor.Managers;

public class Child2Drag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private Transform imgPos;
    private Vector3 v3Chu;

    #region 添加拖拽事件
    public void OnBeginDrag(PointerEventData eventData)
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.brick, SoundManager.BrickMusic.dragMusic.ToString());
    }
    public void OnDrag(PointerEventData eventData)
    {
        transform.position = Input.mousePosition;
        // Moving it last among its siblings makes it draw above them while dragged.
        transform.SetAsLastSibling();
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.brick, SoundManager.BrickMusic.dropMusic.ToString());
        // The element's start position comes from Start, so a missed drop always returns it to
        // where the scene placed it.
        if (Vector3.Distance(transform.position,imgPos.position)<80)
        {
            transform.position = imgPos.position;
            GuideCol.isPassYi = true;
        }
        else
        {
            transform.position = v3Chu;
        }
    }
    #endregion

    void Start()
    {
        imgPos = GameObject.Find("imgPos").transform;
        v3Chu = transform.position;
    }
}
