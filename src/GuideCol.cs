/*
 * Runs a two-step tutorial. After Child2Drag reports a correct drop through static isPassYi,
 * Update swaps the finger hint and asks the player to bring child1 to the top. Clicking child1
 * moves it last among its siblings. Once its sibling index is above child2's, Pass marks first
 * play as done, saves, and loads the "BrickWorld1" scene two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;
using UnityEngine.SceneManagement;
using System.Collections;
public class GuideCol : MonoBehaviour
{
    public Transform imgPos;
    public Transform child1;
    public Transform child2;
    public Transform imgFinger;
    public Transform imgFinger2;
    private Button btnChild1;
    private Button btnChild2;
    public Text txtTips;
    public Text txtPassTips;
    private Vector3 v3Chu;
    private Vector3 offect;
    private bool first=false;
    private bool second=false;
    public static bool isPassYi = false;
    void Start ()
    {
        v3Chu = imgFinger.position;
        // This is the finger's offset from child2 at start. FixedUpdate aims the finger at imgPos
        // plus this offset, which is where it would sit if child2 were on imgPos.
        offect = v3Chu - child2.position;
        btnChild1 = child1.GetComponent<Button>();
        btnChild1.onClick.AddListener(BtnChild1Click);
    }
    private void BtnChild1Click()//第一次将书放在底部
    {
        btnChild1.transform.SetAsLastSibling();
    }

    private void FixedUpdate()
    {
        // Each fixed step covers 1.5% of the remaining distance. For example, 100 units away
        // becomes 98.5 after one step.
        imgFinger.position = Vector3.Lerp(imgFinger.position, imgPos.position+ offect, 0.015f);
    }
    void Update ()
    {
        if (isPassYi)
        {
            first = true;
            imgFinger.gameObject.SetActive(false);
            imgFinger2.gameObject.SetActive(true);
            txtTips.text = "请点击目标区域将其置于顶层以拼接成目标图形";
            // Clearing the static flag makes this switch run only once per drop.
            isPassYi = false;
        }
		if(first)
        {  //第一本书的索引  child1.GetSiblingIndex()
           //第二本书的索引  child2.GetSiblingIndex()
            int index1 = child1.transform.GetSiblingIndex();
            int index2 = child2.transform.GetSiblingIndex();
            // A higher sibling index draws later, so child1 is on top of child2.
            if(index1>index2)
            {
                StartCoroutine(Pass());
            }
        }
	}
    private IEnumerator Pass()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.brick, SoundManager.BrickMusic.passMusic.ToString());
        txtTips.text = string.Empty;
        imgFinger2.gameObject.SetActive(false);
        txtPassTips.text = "与目标图形一致,恭喜过关!";
        // Clearing first stops Update from starting further Pass coroutines during the two-second
        // wait.
        first = false;
        WSingleton<DataManager>.Instance.GameData.isFirstPlay = false;//设置为非第一次玩
        DataManager.SaveByJson();
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene("BrickWorld1");
    }
}
