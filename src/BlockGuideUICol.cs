/*
 * The first-play tutorial of BuildingBlock. BaseRotate raises isSecond once the player has turned
 * the base, and isThree once the player has then tapped to drop the group.
 */
using UnityEngine;

public class BlockGuideUICol : MonoBehaviour
{
    //引导第二步：已旋转基座
    public static bool isSecond;
    //引导第三步：已点击下落
    public static bool isThree;
}
