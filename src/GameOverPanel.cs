/*
 * Game-over panel for the block-building mode. Each time it is enabled, it shows the static score
 * from the game controller, raises and saves the stored best score when it is beaten, and shows
 * the best. The restart button plays a click, reloads the building scene and hides the panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;

public class GameOverPanel : MonoBehaviour
{
    private Text scoreTxt, highestTxt;
    private Button reStartBtn;

    private Data data;

    private void Awake()
    {
        scoreTxt = transform.Find("scoreTxt").GetComponent<Text>();
        highestTxt = transform.Find("highestTxt").GetComponent<Text>();
        reStartBtn = transform.Find("reStartBtn").GetComponent<Button>();
        reStartBtn.onClick.AddListener(delegate ()
        {
            SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
            SceneManager.LoadScene("BuildingBlock");
            gameObject.SetActive(false);
        });
    }

    private void OnEnable()
    {
        data = DataManager.Instance.GameData;
        scoreTxt.text = BuildingBlockGameCol.score + string.Empty;

        //写入数据
        if (BuildingBlockGameCol.score > data.maxScore)
        {
            data.maxScore = BuildingBlockGameCol.score;
            DataManager.SaveByJson();
        }

        //显示文本数据
        highestTxt.text = data.maxScore.ToString();
    }
}
