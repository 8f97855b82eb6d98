/*
 * Reparents "pos" under "grids" when the pinch-release callback fires, and exposes through static
 * isDrag whether a two-finger touch is in progress.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class GestureCol : MonoBehaviour
{
    private Transform grids;
    private Transform pos;
    public static bool isDrag=true;
    void Start()
    {
        grids = GameObject.Find("grids").transform;
        pos = GameObject.Find("pos").transform;
    }

    #region 两指捏合松手
    public void OnPonchAction()
    {
        isDrag = false;
        pos.SetParent(grids);
    }
    #endregion

    void Update()
    {
        // 获得当前输入动作
        Gesture gesture = EasyTouch.current;
        // Every frame without a two-finger touch-down sets isDrag back to true, so the false from
        // OnPonchAction is short-lived.
        if (gesture == null||gesture.type != EasyTouch.EvtType.On_TouchDown2Fingers)
        {
            isDrag = true;
        }
    }
}
