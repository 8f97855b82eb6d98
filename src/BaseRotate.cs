/*
 * Turns the base in 90-degree steps around the Y axis when a press and release on screen form a
 * horizontal swipe, and treats a short release as a tap that sets CubeCol.speed. PutButtonDown
 * stores the press position. PutButtonUp compares it with the release position and, on a swipe,
 * puts the target angles in v3 and starts RotateSelf. Update eases the rotation toward v3 every
 * frame, and RotateSelf snaps to it shortly after. While GameData.isFirstBlock is set, a guided
 * mode applies instead: it accepts one left swipe and then a tap, and reports each step through
 * BlockGuideUICol's static flags.
 */
using UnityEngine;
using EvriDor;
using EvriDor.Managers;
using UnityEngine.SceneManagement;
using System.Collections;
public class BaseRotate : MonoBehaviour
{
    public PlayPanel mainPanel;

    //是否能旋转
    public static bool isOpenHB;
    /// <summary>
    /// True from the start of a swipe rotation until RotateSelf finishes.
    /// </summary>
    public static bool isRotate;
    public static bool isClick;
    public static bool isFirst;
    public static bool isLuo = true;
    public static bool isFirstClick = true;
    /// <summary>
    /// Set after the guided left swipe, so later left swipes in guided mode do nothing.
    /// </summary>
    private bool isScond;

    //记录按下的屏幕位置
    private Vector3 v3Start;
    //记录抬起的屏幕位置
    private Vector3 v3End;
    //记录当前基座的旋转量
    private Vector3 v3;
    void Start ()
    {
        // PutButtonDown, PutButtonUp and the normal-mode branch of Update all check isClick.
        isClick = true;
    }
    /// <summary>
    /// 按下
    /// </summary>
    public void PutButtonDown()
    {
        if(isClick==true)
        {           
            v3Start = Input.mousePosition;
        }
    }
    /// <summary>
    /// 公有设置按钮抬起
    /// </summary>
    public void PutButtonUp()
    {
        if(isClick==true)
        {
            if(WSingleton<DataManager>.Instance.GameData.isFirstBlock==false)
            {
                //鼠标抬起的位置
                v3End = Input.mousePosition;
                //与起点比较，判断是否旋转方块基座            
                if (v3End.x > v3Start.x + 20f)
                {
                    // A release more than 20 pixels right of the press is a right swipe. For
                    // example, a press at x 100 and a release at x 125 turns the target -90
                    // degrees about Y.
                    v3 = transform.rotation.eulerAngles + new Vector3(0, -90, 0);
                    isRotate = true;
                    StartCoroutine(RotateSelf());                    
                }
                else if (v3End.x < v3Start.x - 20f)
                {
                    v3 = transform.rotation.eulerAngles + new Vector3(0, 90, 0);
                    isRotate = true;
                    StartCoroutine(RotateSelf());     
                }
                else if(isLuo==true)
                {
                    // A release within 20 pixels either way counts as a tap, and it sets the speed
                    // only while isLuo is true.
                    CubeCol.speed = 30;
                }
            }
            else
            {
                // Guided input is handled only once isFirst is set, and a right swipe is ignored
                // here.
                if(isFirst==true)
                {
                    //鼠标抬起的位置
                    v3End = Input.mousePosition;
                    //与起点比较，判断是否旋转方块基座            
                    if(v3End.x > v3Start.x + 20f)
                    {
                        
                    }
                    else if (v3End.x < v3Start.x - 20f)
                    {
                        // Only the first guided left swipe rotates and tells BlockGuideUICol to
                        // show its second step.
                        if(isScond==false)
                        {
                            v3 = transform.rotation.eulerAngles + new Vector3(0, 90, 0);
                            isRotate = true;
                            StartCoroutine(RotateSelf());
                            BlockGuideUICol.isSecond = true;
                            isScond = true;
                        }
                    }
                    else
                    {
                        // A tap only counts after the guided swipe has set
                        // BlockGuideUICol.isSecond. It then marks step three.
                        if(BlockGuideUICol.isSecond==true)
                        {
                            CubeCol.speed = 30;
                            BlockGuideUICol.isThree = true;
                        }
                    }
                }
            }
        }
    }
    void Update ()
    {
        if (WSingleton<DataManager>.Instance.GameData.isFirstBlock == false)
        {
            if (isClick == true)
            {
                // Quaternion.Lerp clamps its factor to 1. At 60 fps the factor is 0.5, so each
                // frame covers half of the remaining angle.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(v3), Time.deltaTime * 30);//基座旋转
            }
        }
        else
        {
            if(isFirst==true)
            {
                // Guided mode eases a little faster and depends on isFirst instead of isClick.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(v3), Time.deltaTime * 35);//基座旋转
            }
        }
    }
    private IEnumerator RotateSelf()
    {
        // Hides the CubeTipsCol tips during the turn. After 0.06 s it sets the exact target so no
        // small leftover angle remains, then clears isRotate.
        CubeTipsCol.isActive = false;
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.block, SoundManager.BrickMusic.rotate.ToString());
        yield return new WaitForSeconds(0.06f);
        transform.rotation = Quaternion.Euler(v3);
        isRotate = false;
        CubeTipsCol.isActive = true;
    }

    private void ShowHongBao()
    {
        mainPanel.ShowHongBao();
    }

    private void SetBtnTrue()
    {
        isFirstClick = true;
    }
}
