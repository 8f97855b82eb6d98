/*
 * The first-play tutorial of BuildingBlock, the script of the guide prefab blockFirstPlay, which
 * BuildingBlockGameCol.FirstPlay places under itself. BaseRotate raises isSecond once the player has
 * turned the base, and isThree once the player has then tapped to drop the group; the guide then
 * hides the controller's mask, clears both flags for a later first play and removes itself.
 */
using UnityEngine;

public class BlockGuideUICol : MonoBehaviour
{
    //引导第二步：已旋转基座
    public static bool isSecond;
    //引导第三步：已点击下落
    public static bool isThree;

    void Update()
    {
        if (isThree)
        {
            transform.parent.GetComponent<BuildingBlockGameCol>().imgMask.SetActive(false);
            isSecond = false;
            isThree = false;
            Destroy(gameObject);
        }
    }
}
