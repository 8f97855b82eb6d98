/*
 * Builds a level-select grid when the panel starts. It reads the saved game data from the
 * DataManager singleton, sizes the "GuanGrids" container, then instantiates one bubble per level
 * up to MaxLv, each with its level prefab, a colour sprite and a pass/lock state taken from
 * maxPassLv. Clicking a playable bubble stores that level, saves with DataManager.SaveByJson and
 * loads the BrickWorld1 scene.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;
using UnityEngine.SceneManagement;

public class AllGuanPanelCol : MonoBehaviour {

    Transform GuanGrids;
    Data data;

    float height;

    void Start () {
        data = WSingleton<DataManager>.Instance.GameData;
        GuanGrids = GameObject.Find("GuanGrids").transform;
        LoadItem ();
    }

    void LoadItem()
    {
        //動態生成章勇gridsLayout高度，滾動條留5格,長度250
        if (data.MaxLv/3>4){
            if(data.MaxLv%3 == 0){
                height = 950 + ((data.MaxLv/3-4)*250);
            }
            else{
                height = 950 + ((data.MaxLv/3-4+1)*250);
            }
            GuanGrids.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2 (761, height);
        }

        string path = "Prefabs/Birck/itemBox";
        //載入關數泡泡prefab
        Object itemBox = Resources.Load(path,typeof(GameObject));


        for(int i = 1; i <= data.MaxLv; i++)
        {
            //實例化關泡泡prefab
            GameObject item = Instantiate(itemBox,GuanGrids) as GameObject;
            Text lvText = item.GetComponentInChildren<Text>();
            // The click handlers parse this text back into data.lv, so playable bubbles must keep
            // plain digits here.
            lvText.text = i+string.Empty;


            //取得關卡數字prefab
            Transform lvSpace = item.transform.Find("lvPos").transform;
            string pathLevel = "Prefabs/Birck/Panert/level"+i;
            
            //讀取關卡prefab
            Object levelPre = Resources.Load(pathLevel,typeof(GameObject));
            //實例化關卡prefab
            GameObject lv = Instantiate(levelPre,lvSpace) as GameObject;

            Image[] image = lv.GetComponentsInChildren<Image>();

            // Colours cycle by level number: level 1 is blue, level 2 purple, level 3 red, and
            // then the cycle repeats.
            switch (i%3)
            {
                case 0:
                //就加載紅色的圖片
                    foreach (Image img in image){
                        img.sprite = Resources.Load("Icons/BrickWorld1/red",typeof(Sprite)) as Sprite;
                    }
                    break;
                case 1:
                    foreach (Image img in image){
                        img.sprite = Resources.Load("Icons/BrickWorld1/blue",typeof(Sprite)) as Sprite;
                    }
                //就加載藍色的圖片
                    break;
                case 2:
                    foreach (Image img in image){
                        img.sprite = Resources.Load("Icons/BrickWorld1/purple",typeof(Sprite)) as Sprite;
                    }
                    break;
            }


            //取得imagePass，imgMask
            GameObject imgPass = item.transform.Find("imgPass").gameObject;
            GameObject imgMask = item.transform.Find("imgMask").gameObject;

            // Levels below maxPassLv count as passed, so they show the pass mark and can be
            // replayed.
            if(i<data.maxPassLv){
                    imgPass.SetActive(true);
                    imgMask.SetActive(false);

                //監聽此關卡
                Button imgBtn = item.GetComponent<Button>();
                imgBtn.onClick.AddListener(()=>{
                    data.lv = int.Parse(lvText.text);
                    DataManager.SaveByJson();
                    SceneManager.LoadScene("BrickWorld1");
                });
            }

            else{
                    imgPass.SetActive(false); 
                    // The last level shows a pass mark only once allLvPass is set, because no
                    // level lies above it.
                    if (i==data.MaxLv&&data.allLvPass)
                    {
                        imgPass.SetActive(true);
                    }
                //把當前遊戲關卡設定為同等於玩家最大過關數
                if(i==data.maxPassLv){ 
                    // The frontier level is unmasked and clickable but shows no pass mark.
                    imgMask.SetActive(false);
                    //監聽此關卡
                    Button imgBtn = item.GetComponent<Button>();
                    imgBtn.onClick.AddListener(()=>{
                        data.lv = int.Parse(lvText.text);
                        DataManager.SaveByJson();
                        SceneManager.LoadScene("BrickWorld1");
                    });
                }
                else{
                    
                    // Locked levels get grey rich-text markup instead of a listener, and with no
                    // button transition they give no press feedback.
                    lvText.text = "<color=#222222FF>"+i+"</color>";
                    //禁用此關卡
                    Button imgBtn = item.GetComponent<Button>();
                    imgBtn.transition = Selectable.Transition.None;
                    imgMask.SetActive(true); 
                }
            }

        }


    }

    public void CloseBtn()
    {
        
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI,SoundManager.BrickMusic.btnMusic.ToString(),false);
        // Start runs only once, so reactivating the panel shows the grid already built instead of
        // rebuilding it.
        this.gameObject.SetActive(false);
    }

	
}
