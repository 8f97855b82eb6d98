/*
 * Drives the settings page: Start looks up the scene objects by name, wires the three buttons,
 * seeds both volume sliders from the saved game data and fills the nickname and avatar from the
 * stored user info. The gender buttons only move the selection marker and swap the head icon.
 * Nothing is stored until the confirm button passes the word filter and the empty check; it then
 * saves the game data as JSON and submits the edited user info. The marker's position is the
 * shared state that SaveToSdk reads back to decide the gender, and Update feeds the slider values
 * into the sound manager every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using EvriDor.Tools;

/// <summary>
/// 设置界面的行为脚本
/// </summary>
public class SetPageCol : MonoBehaviour
{
    private InputField inputName;
    private Button btnMan, btnWoman, btnSure;
    /// <summary>
    /// Static, so every instance of this script shares these two slider references, and they point
    /// at whichever page ran Start last.
    /// </summary>
    private static Slider sldMusic, sldSoundEffect;
    private Image imgHeadIcon;
    private Transform imgSexChoose;

    // Start is called before the first frame update
    void Start()
    {
        // GameObject.Find only finds active objects, so every named object must be active when
        // Start runs, or the following GetComponent call throws on a null reference.
        inputName = GameObject.Find("inputName").GetComponent<InputField>();
        btnMan = GameObject.Find("btnMan").GetComponent<Button>();
        btnWoman = GameObject.Find("btnWoman").GetComponent<Button>();
        btnSure = GameObject.Find("btnSure").GetComponent<Button>();
        sldMusic = GameObject.Find("sldMusic").GetComponent<Slider>();
        sldSoundEffect = GameObject.Find("sldSoundEffect").GetComponent<Slider>();
        imgHeadIcon = GameObject.Find("imgHeadIcon").GetComponent<Image>();
        imgSexChoose = GameObject.Find("imgSexChoose").transform;

        btnMan.onClick.AddListener(BtnManClick);
        btnWoman.onClick.AddListener(BtnWomanClick);
        btnSure.onClick.AddListener(BtnSureClick);

        // 初始化Slider的value
        sldMusic.value = (float)DataManager.Instance.GameData.musicVolume;
        sldSoundEffect.value = (float)DataManager.Instance.GameData.sfxVolume;

        LoadDataBySdk();
    }

    /// <summary>
    /// 从平台SDK读取玩家数据
    /// </summary>
    private void LoadDataBySdk()
    {
        inputName.text = DataManager.Instance.UserInfo.userName;

        // Any value other than 0 takes the female branch, so both 1 and 2 show the female icon and
        // put the marker on the female button.
        if (DataManager.Instance.UserInfo.sex == 0)
        {
            imgSexChoose.position = btnMan.transform.position;
            imgHeadIcon.overrideSprite = Resources.Load("Icons/set_male", typeof(Sprite)) as Sprite;
        }
        else
        {
            imgSexChoose.position = btnWoman.transform.position;
            imgHeadIcon.overrideSprite = Resources.Load("Icons/set_female", typeof(Sprite)) as Sprite;
        }
    }

    private void BtnManClick()
    {
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());

        imgSexChoose.position = btnMan.transform.position;
        imgHeadIcon.overrideSprite = Resources.Load("Icons/set_male", typeof(Sprite)) as Sprite;
    }

    private void BtnWomanClick()
    {
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());

        imgSexChoose.position = btnWoman.transform.position;
        imgHeadIcon.overrideSprite = Resources.Load("Icons/set_female", typeof(Sprite)) as Sprite;
    }

    private void BtnSureClick()
    {
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());

        // The filter runs before the emptiness check; either failure shows a toast and returns
        // before anything is saved or submitted.
        bool isContainsBadWord = welvabex.LyGames.isBadWord(inputName.text);
        if (isContainsBadWord)
        {
            welvabex.LyGames.showToast("昵称包含非法字符");
            return;
        }

        if (string.IsNullOrEmpty(inputName.text))
        {
            welvabex.LyGames.showToast("昵称不能为空");
            return;
        }

        // The local JSON save comes first and does not wait for the platform submit, so local data
        // is written even if the submit later returns a non-zero code.
        DataManager.SaveByJson();
        SaveToSdk();
    }

    /// <summary>
    /// Polls the sliders every frame instead of using change listeners, so a drag is heard at once.
    /// </summary>
    private void Update()
    {
        SoundManager.Instance.AdjustMusicVolume(sldMusic.value);
        SoundManager.Instance.AdjustSfxVolume(sldSoundEffect.value);
    }

    /// <summary>
    ///储存数据到平台SDK
    /// </summary>
    private void SaveToSdk()
    {
        welvabex.UserInfo userInfo = DataManager.Instance.UserInfo;
        userInfo.userName = inputName.text;
        // Gender comes from where the marker sits: it counts as male only when its position
        // exactly equals the male button's position, and any other position is saved as female.
        if (imgSexChoose.position == btnMan.transform.position)
        {
            userInfo.sex = 0; // 0:男，1：女
            // The head image field gets the same digit as the sex value as a string, for example
            // "0" for male and "1" for female.
            userInfo.headImgUrl = 0 + string.Empty;
        }
        else
        {
            userInfo.sex = 1;
            userInfo.headImgUrl = 1 + string.Empty;
        }

        DataManager.Instance.UserInfo = userInfo;

        // A return code of 0 logs and shows a success toast; any other code ends the callback
        // without feedback.
        welvabex.GameRank.submitUserInfo(Tools.mode_id, userInfo, (retcode) =>
        {
            if (retcode == 0)
            {
                Debug.Log("submit USER INFO SUCCESS");
                welvabex.LyGames.showToast("更新成功");
            }
            else
            {
                return;
            }
        });
    }
}
