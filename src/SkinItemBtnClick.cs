/*
 * Each skin entry in the list carries this behaviour. Awake finds the shared lock-dialog controls
 * by name and the entry's own btnMask child, and OnEnable fills the lazy references and attaches
 * the click handler. Clicking an entry moves the single shared "imgChoose" marker onto it, stores
 * representedSkinID as GameData.currentSkinID and saves. Clicking the mask opens the lock dialog
 * filled from DataSetter.skinDataList[id]. SetRepresentedSkin and MaskId supply those two values,
 * and until they are called the ID is null and id is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;
using UnityEngine.SceneManagement;

public class SkinItemBtnClick : MonoBehaviour
{
    private GlobalManager globalManager;

    private DataSetter dataSetter;
    private Transform imgChoose;        //绿色选中UI父物体
    private Transform imgChoosePos;     //绿色选中UI的坐标点
    private Transform scrollView;       
    private Button skinItemBtn;         //自己
    private Button btnMask;             //遮罩按钮button
    private GameObject btnMaskObj;      //遮罩按钮obj 
    private string representedSkinID;   //皮肤的ID，给皮肤赋值ID后，用来使玩家选中当前皮肤

    private int id;                     //用于获得所选中皮肤的ID

    //皮肤解锁提示界面控件
    private GameObject imgLockTips;
    private Text txtSkinLock;
    private Image imgSkinLock;
    private Button btnLockClose;
    private void Awake()
    {
        dataSetter = WSingleton<DataSetter>.Instance;
        txtSkinLock = GameObject.Find("txtSkinLock").GetComponent<Text>();
        imgSkinLock = GameObject.Find("imgSkinLock").GetComponent<Image>();
        // This is found by GameObject.Find in Awake, so the lock dialog must be active when
        // entries wake. Afterwards it is only shown and hidden.
        imgLockTips = GameObject.Find("imgLockTips");
        btnLockClose = GameObject.Find("btnLockClose").GetComponent<Button>();
        btnMaskObj = transform.Find("btnMask").gameObject;
        btnMask = btnMaskObj.GetComponent<Button>();//每个皮肤效果的黑色按钮
        btnMask.onClick.AddListener(BtnMaskClick);//遮罩按钮黑色事件
        btnLockClose.onClick.AddListener(CloseBtnClick);
        skinItemBtn = GetComponent<Button>();
        imgChoosePos = transform.Find("imgChoosePos");
    }
    private void OnEnable()
    {
        // Lookups run only while a reference is null, so enabling the entry again does not search
        // the scene again.
        if (globalManager == null)
        {
            globalManager = WSingleton<GlobalManager>.Instance;
        }
        if (imgChoose == null)
        {
            imgChoose = GameObject.Find("imgChoose").transform;
        }
        if (scrollView == null)
        {
            scrollView = GameObject.Find("ScrollView").transform;
        }
        // Removing the handler before adding it stops repeated OnEnable calls from stacking
        // duplicates, so one click saves once.
        skinItemBtn.onClick.RemoveListener(BtnSkinItemClick);
        skinItemBtn.onClick.AddListener(BtnSkinItemClick);
    }
    /// <summary>
    /// 选中皮肤,谁点击了谁就是当前皮肤
    /// </summary>
    public void BtnSkinItemClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgChoose.SetParent(scrollView);//当皮肤被选中的时候，绿色选中的图片里card的父级变成scrollview
        imgChoose.position = imgChoosePos.position;//绿色图片坐标点==点击皮肤的绿色图片的坐标
        // SetParent keeps the world position just set by default, so the marker stays on
        // imgChoosePos and then moves with the entry.
        imgChoose.SetParent(transform);//把绿色的图片的父级设置为点击的皮肤预设体
        globalManager.dataManager.GameData.currentSkinID = representedSkinID;//当前选中的皮肤ID
        // Each selection is written to disk immediately.
        DataManager.SaveByJson();
    }
    /// <summary>
    /// 设置该皮肤的ID
    /// </summary>
    /// <param name="skinID"></param>
    public void SetRepresentedSkin(string skinID)
    {
        representedSkinID = skinID;
    }
    /// <summary>
    /// 给按钮单独设为不同的功能
    /// </summary>
    public void MaskId(int ID)
    {
        // This is the index into dataSetter.skinDataList used by BtnMaskClick.
        id = ID;
    }
    /// <summary>
    /// 点击黑色遮罩按钮显示界面
    /// </summary>
    private void BtnMaskClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgLockTips.SetActive(true);
        txtSkinLock.text = dataSetter.skinDataList[id].unlockConditionText;
        // The sprite path is built from the skin ID. For example, "Woven" loads
        // "Icons/skin_WovenUnlock", and the result is null if no sprite exists there.
        imgSkinLock.sprite = Resources.Load("Icons/skin_" + dataSetter.skinDataList[id].skinID + "Unlock", typeof(Sprite)) as Sprite;
    }
    public void CloseBtnClick()
    {
        if (!imgLockTips.activeSelf) return;//每个皮肤都监听关闭按钮，只由第一个处理
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgLockTips.SetActive(false);
    }
}
