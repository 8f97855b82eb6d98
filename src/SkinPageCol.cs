/*
 * Builds the skin selection grid at start. For each entry in the DataSetter skin list it spawns an
 * item under the grid, gives the item its skin ID and index, and sets its icon. Each item also
 * gets a mask that stays visible while the skin is locked. The item whose ID matches the current
 * skin is clicked so that it starts selected. A placeholder item is appended after all skins, and
 * the lock tip is hidden last.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;

/// <summary>
/// 皮肤界面的行为脚本
/// </summary>
public class SkinPageCol : MonoBehaviour
{
    private GlobalManager globalManager;
    private DataSetter dataSetter;

    /// <summary>
    /// 用于颜色数据包裹皮肤的网格
    /// </summary>
    private Transform skinGrids;
    private GameObject imgChoose, imgLockTips;
    private GameObject skinItem;
    private GameObject skinWait;

    // Start is called before the first frame update
    private void Start()
    {
        globalManager = GlobalManager.Instance;
        dataSetter = DataSetter.Instance;

        imgLockTips = GameObject.Find("imgLockTips");
        skinGrids = GameObject.Find("skinGrids").transform;
        imgChoose = GameObject.Find("imgChoose");

        //预载入皮肤元素预制体
        skinItem = Resources.Load("Prefabs/Birck/skinItem", typeof(GameObject)) as GameObject;
        // Items are created in list order, so the index passed to MaskId matches both the position
        // in skinDataList and the position in the grid.
        for (int i = 0; i < dataSetter.skinDataList.Count; i++)
        {
            GameObject go = Instantiate(skinItem, skinGrids);

            SkinItemBtnClick skinItemBtnClick = go.GetComponent<SkinItemBtnClick>();
            skinItemBtnClick.SetRepresentedSkin(dataSetter.skinDataList[i].skinID);
            skinItemBtnClick.MaskId(i);

            // 设置皮肤本体图标
            go.GetComponent<Image>().sprite = Resources.Load("Icons/skin_" + dataSetter.skinDataList[i].skinID, typeof(Sprite)) as Sprite;

            // 设置皮肤遮罩图标
            GameObject btnMask = go.transform.Find("btnMask").gameObject;
            btnMask.GetComponent<Image>().sprite = Resources.Load("Icons/skin_" + dataSetter.skinDataList[i].skinID + "Unlock", typeof(Sprite)) as Sprite;
            // The mask is shown while the stored unlock flag for this skin ID is false, so only
            // locked skins stay covered.
            btnMask.SetActive(!globalManager.dataManager.GameData.skinUnlockDict[dataSetter.skinDataList[i].skinID]);

            // Selecting through the item's own click handler reuses its selection logic instead of
            // placing the marker here.
            if (globalManager.dataManager.GameData.currentSkinID == dataSetter.skinDataList[i].skinID)
            {
                skinItemBtnClick.BtnSkinItemClick();
            }
        }

        //预留一个“即将揭晓”元素，便于扩充皮肤
        skinWait = Resources.Load("Prefabs/Birck/skinWait", typeof(GameObject)) as GameObject;
        // Created after the loop, so the placeholder always sits last in the grid.
        Instantiate(skinWait, skinGrids);
        //底下的是解锁条件元素提示，初始化隐藏即可
        imgLockTips.SetActive(false);
    }
}
