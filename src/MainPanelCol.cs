/*
 * Runs the main menu. Start caches scene objects with GameObject.Find, shows the diamond balance,
 * wires every button and opens on the game tab. Five tab handlers share one pattern: move imgJiao
 * to the tab's anchor, activate only that tab's page, show only the matching child of imgJiao, and
 * hide the current tab's button while showing the other four. Mode buttons log an analytics event
 * and load a scene. CheckSDKButtonStatus fetches promotion data and starts coroutines that
 * download icons into buttons, and it runs again after each promotion click. Two web views share
 * one close button, and isBtn1 records which one to hide.
 */
using welvabex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Tools;

public class MainPanelCol : MonoBehaviour
{
    private Transform gamePos;
    private Transform rankPos;
    private Transform skinPos;
    private Transform helpPos;
    private Transform setPos;
    private Transform imgJiao;

    //推广微游戏
    public Transform wu;
    //推广按钮
    public Button promoButton_1;
    public Button promoButton_2;
    public Button videoShareBtn;
    public Button btnVideo;

    private Button btnBrick;
    private Button btnStack;
    private Button btnBlock;
    private Button btnGame;
    private Button btnRank;
    private Button btnHelp;
    private Button btnSet;
    private Button btnSkin;
    private Button btnSignIn;
    private GameObject imgGame;
    private GameObject imgHelp;
    private GameObject imgSkin;
    private GameObject imgRank;
    private GameObject imgSet;

    private GameObject gamePage;
    private GameObject imgSignRedPot;

    private Text txtGPDiamondCount;
    public GameObject rankPage;
    public GameObject skinPage;
    public GameObject helpPage;
    public GameObject setPage;
    public GameObject SignInPanel;
    public GameObject feedBackPage;

    /// <summary>
    /// Filled by CheckSDKButtonStatus and read by the promotion click listeners, so each holds
    /// whatever the latest fetch returned, which may be null.
    /// </summary>
    private IPromoteAppData iPromoteAppData_1;
    private IPromoteAppData iPromoteAppData_2;

    private Button BtnProtocol, BtnPrivacy, BtnFeedBack,closeBtn;
    private UniWebView m_view1,m_view2;
    /// <summary>
    /// True after the user-protocol view was last opened and false after the privacy view;
    /// __CloseWeb uses it to choose which view to hide, so only the most recently opened view is
    /// hidden.
    /// </summary>
    private bool isBtn1;

    private void OnEnable()
    {
        
    }
    void Start()
    {
        // Runs before the promotion listeners are added, so both promotion data fields are already
        // fetched when a promo button can first be clicked.
        CheckSDKButtonStatus();
        welvabex.LyAnalytics.eventNum("game_main");
        welvabex.LyAds.closeAd("banner");
        WSingleton<SoundManager>.Instance.StopSfx(SoundManager.AudioSourceType.BgMusic);

        // GameObject.Find only returns active objects, so every object looked up here must be
        // active when Start runs, or the chained .transform and GetComponent calls throw.
        gamePos = GameObject.Find("gamePos").transform;
        rankPos = GameObject.Find("rankPos").transform;
        skinPos = GameObject.Find("skinPos").transform;
        helpPos = GameObject.Find("helpPos").transform;
        setPos = GameObject.Find("setPos").transform;
        imgJiao = GameObject.Find("imgJiao").transform;
        imgSignRedPot = GameObject.Find("imgSignRedPot");
        txtGPDiamondCount = GameObject.Find("txtGPDiamondCount").GetComponent<Text>();

        gamePage = GameObject.Find("gamePage");
        imgGame = GameObject.Find("imgGame");
        imgHelp = GameObject.Find("imgHelp");
        imgSkin = GameObject.Find("imgSkin");
        imgRank = GameObject.Find("imgRank");
        imgSet = GameObject.Find("imgSet");

        btnGame = GameObject.Find("btnGame").GetComponent<Button>();
        btnRank = GameObject.Find("btnRank").GetComponent<Button>();
        btnSkin = GameObject.Find("btnSkin").GetComponent<Button>();
        btnHelp = GameObject.Find("btnHelp").GetComponent<Button>();
        btnSet = GameObject.Find("btnSet").GetComponent<Button>();
        btnBrick = GameObject.Find("btnBrick").GetComponent<Button>();
        btnStack = GameObject.Find("btnStack").GetComponent<Button>();
        btnBlock = GameObject.Find("btnBlock").GetComponent<Button>();
        btnSignIn = GameObject.Find("btnSignIn").GetComponent<Button>();

        // Reads goods id 1001 for the current mode. VideoAddDiamonds adds to and re-reads the same
        // id, so both places must keep using the same id. Concatenating with an empty string turns
        // the number into label text.
        txtGPDiamondCount.text = "" + GameRank.getSelfGoods(Tools.mode_id, 1001, 0);
        btnGame.onClick.AddListener(BtnGameClick);
        btnRank.onClick.AddListener(BtnRankClick);
        btnSkin.onClick.AddListener(BtnSkinClick);
        btnHelp.onClick.AddListener(BtnHelpClick);
        btnSet.onClick.AddListener(BtnSetClick);
        btnBrick.onClick.AddListener(BtnBrickClick);
        btnStack.onClick.AddListener(BtnStackClick);
        btnBlock.onClick.AddListener(BtnBlockClick);
        btnSignIn.onClick.AddListener(BtnSignInClick);
        promoButton_1.onClick.AddListener(() =>
        {
            var eventParams = new System.Collections.Generic.Dictionary<string, string>();
            // The value open() returns decides whether "success" is "1" or "0". Afterwards
            // CheckSDKButtonStatus refetches both promotions and restarts the icon downloads.
            if (iPromoteAppData_1.open())
            {
                eventParams.Add("success", "1");
            }
            else
            {
                eventParams.Add("success", "0");
            }
            welvabex.LyAnalytics.eventNum("count_cpht", eventParams);
            CheckSDKButtonStatus();
        });

        // Same flow as the first promotion button, but driven by the second promotion's data.
        promoButton_2.onClick.AddListener(() =>
        {
            var eventParams = new System.Collections.Generic.Dictionary<string, string>();
            if (iPromoteAppData_2.open())
            {
                eventParams.Add("success", "1");
            }
            else 
            {
                eventParams.Add("success", "0");
            }
            welvabex.LyAnalytics.eventNum("count_cpht", eventParams);
            CheckSDKButtonStatus();
        });
        videoShareBtn.onClick.AddListener(() =>
        {
            var eventParams = new System.Collections.Generic.Dictionary<string, string>();
            // On failure, a toast is shown in addition to reporting "0" to analytics.
            if (LyGames.openWhShare())
            {
                eventParams.Add("success", "1");
            }
            else
            {
                eventParams.Add("success", "0");
                LyGames.showToast("此功能暂不支持");
            }
            LyAnalytics.eventNum("count_whfx", eventParams);
        });

        // The sign-in red dot reflects the current mode's sign-in state; within this class it is
        // set only here.
        if (GameSign.isNeedSign(Tools.mode_id))
        {
            imgSignRedPot.SetActive(true);
        }
        else
        {
            imgSignRedPot.SetActive(false);
        }

        // Ad readiness is checked only here in this class. The listener is attached only when the
        // ad is ready, so a button hidden at Start never gets a handler from this code.
        if (LyAds.isAdReady("home_mfzs"))
        {
            btnVideo.gameObject.SetActive(true);
            btnVideo.onClick.AddListener(BtnVideoClick);
        }
        else
        {
            btnVideo.gameObject.SetActive(false);
        }

        // Init Page: game main page
        btnGame.gameObject.SetActive(false);
        // Matches the button and marker-child state that BtnGameClick sets, but does not move
        // imgJiao or toggle pages. The scene's own layout has to supply those parts of the game
        // tab.
        ActiveOne("imgGame");

        // These paths are resolved from this object's transform, so gamePage and its children must
        // stay under this component's GameObject.
        BtnProtocol = transform.Find("gamePage/BtnProtocol").GetComponent<Button>();
        BtnPrivacy = transform.Find("gamePage/BtnPrivacy").GetComponent<Button>();
        BtnFeedBack = transform.Find("gamePage/BtnFeedBack").GetComponent<Button>();
        closeBtn = transform.Find("gamePage/closeBtn/Button").GetComponent<Button>();
        // GetChild(0) takes each button's first child as its web view, so changing the child order
        // breaks these lookups.
        m_view1 = transform.Find("gamePage/BtnProtocol").GetChild(0).GetComponent<UniWebView>();
        m_view2 = transform.Find("gamePage/BtnPrivacy").GetChild(0).GetComponent<UniWebView>();
        BtnProtocol.onClick.AddListener(__OpenUserProtocol);
        BtnPrivacy.onClick.AddListener(__OpenPrivacyPolicy);
        BtnFeedBack.onClick.AddListener(()=> { feedBackPage.SetActive(true); });
        closeBtn.onClick.AddListener(__CloseWeb);

        // The close button's parent is the bar that View_OnLoadComplete reveals; it starts hidden
        // so it only appears once a page has loaded.
        if (closeBtn.transform.parent.gameObject.activeSelf)
            closeBtn.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Walks only the direct children of imgJiao and activates the one whose name equals name,
    /// deactivating the rest. For example, ActiveOne("imgRank") leaves only the child named imgRank
    /// visible. If no child matches, every child ends up hidden.
    /// </summary>
    void ActiveOne(string name)
    {
        foreach (Transform item in imgJiao)
        {
            if (item.gameObject.name == name)
                item.gameObject.SetActive(true);
            else
                item.gameObject.SetActive(false);
        }
    }

    void BtnVideoClick()
    {
        // The open callback only reports whether the ad could be shown. Diamonds come from the
        // close callback, and only when it reports a reward.
        welvabex.OpenAdResultCallback openAdResultCallback = (isSucces) =>
        {
            if (isSucces)
                LyAnalytics.eventNum("ad_home_mfzs");
            else
                LyGames.showToast("暂无视频广告，请稍后再试");
        };

        welvabex.OnAdCloseCallback onAdCloseCallback = (isReward) =>
        {
            if (isReward)
            {
                VideoAddDiamonds();
            }
        };

        welvabex.LyAds.openAd("home_mfzs", openAdResultCallback, onAdCloseCallback);
    }


    void VideoAddDiamonds()
    {
        // Adds 20 to goods 1001 and then re-reads the stored value for the label. For example, a
        // balance of 35 is shown as 55 afterwards.
        GameRank.addSelfGoods(Tools.mode_id, 1001, 20, 0);
        txtGPDiamondCount.text = "" + GameRank.getSelfGoods(Tools.mode_id, 1001, 0);
        LyGames.showToast("恭喜获得20钻石");
    }

    void BtnBrickClick()
    {
        welvabex.LyAnalytics.eventNum("count_block_mode");
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        // The first-play flag sends the player to the guide scene instead of the first brick
        // level; this class only reads the flag.
        if (WSingleton<DataManager>.Instance.GameData.isFirstPlay)
        {
            SceneManager.LoadScene("GuideScence");
        }
        else
        {
            SceneManager.LoadScene("BrickWorld1");
        }
    }

    void BtnStackClick()
    {
        welvabex.LyAnalytics.eventNum("count_stack_mode");
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        SceneManager.LoadScene("StackingUp");
    }

    void BtnBlockClick()
    {
        welvabex.LyAnalytics.eventNum("count_els_mode");
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        SceneManager.LoadScene("BuildingBlock");
    }

    void BtnGameClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        // Every tab handler follows the same steps: sound, move the marker, show one page out of
        // five, pick the matching marker child, then hide only its own tab button.
        imgJiao.position = gamePos.position;
        gamePage.SetActive(true);
        rankPage.SetActive(false);
        skinPage.SetActive(false);
        helpPage.SetActive(false);
        setPage.SetActive(false);
        ActiveOne("imgGame");

        // Hiding the active tab's button and showing the other four keeps exactly four tab buttons
        // clickable.
        btnGame.gameObject.SetActive(false);
        btnRank.gameObject.SetActive(true);
        btnSkin.gameObject.SetActive(true);
        btnHelp.gameObject.SetActive(true);
        btnSet.gameObject.SetActive(true);
    }
    void BtnRankClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgJiao.position = rankPos.position;
        gamePage.SetActive(false);
        rankPage.SetActive(true);
        skinPage.SetActive(false);
        helpPage.SetActive(false);
        setPage.SetActive(false);
        ActiveOne("imgRank");

        btnGame.gameObject.SetActive(true);
        btnRank.gameObject.SetActive(false);
        btnSkin.gameObject.SetActive(true);
        btnHelp.gameObject.SetActive(true);
        btnSet.gameObject.SetActive(true);
    }

    void BtnSkinClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgJiao.position = skinPos.position;
        gamePage.SetActive(false);
        rankPage.SetActive(false);
        skinPage.SetActive(true);
        helpPage.SetActive(false);
        setPage.SetActive(false);

        ActiveOne("imgSkin");

        btnGame.gameObject.SetActive(true);
        btnRank.gameObject.SetActive(true);
        btnSkin.gameObject.SetActive(false);
        btnHelp.gameObject.SetActive(true);
        btnSet.gameObject.SetActive(true);
    }
    void BtnHelpClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgJiao.position = helpPos.position;
        gamePage.SetActive(false);
        rankPage.SetActive(false);
        skinPage.SetActive(false);
        helpPage.SetActive(true);
        setPage.SetActive(false);
        ActiveOne("imgHelp");

        btnGame.gameObject.SetActive(true);
        btnRank.gameObject.SetActive(true);
        btnSkin.gameObject.SetActive(true);
        btnHelp.gameObject.SetActive(false);
        btnSet.gameObject.SetActive(true);
    }
    void BtnSetClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgJiao.position = setPos.position;
        gamePage.SetActive(false);
        rankPage.SetActive(false);
        skinPage.SetActive(false);
        helpPage.SetActive(false);
        setPage.SetActive(true);
        ActiveOne("imgSet");

        btnGame.gameObject.SetActive(true);
        btnRank.gameObject.SetActive(true);
        btnSkin.gameObject.SetActive(true);
        btnHelp.gameObject.SetActive(true);
        btnSet.gameObject.SetActive(false);
    }

    void BtnSignInClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        SignInPanel.SetActive(true);
    }

    /// <summary>
    /// A null promotion hides its button; otherwise a coroutine loads that promotion's icon into
    /// it. An empty or null share-icon path hides the share button. Because this also runs after
    /// each promotion click, new coroutines may start while earlier downloads are still running,
    /// and the last one to finish sets the sprite.
    /// </summary>
    void CheckSDKButtonStatus()
    {
        iPromoteAppData_1 = LyGames.fetchPromoteAppData("1");
        iPromoteAppData_2 = LyGames.fetchPromoteAppData("2");
        string iconpath = LyGames.getWhShareIconPath();
        Debug.Log("PromoIcon Path: ");
        if (!string.IsNullOrEmpty(iconpath))
        {
            StartCoroutine(CheckSDKButtonCoroutine(videoShareBtn, iconpath));
        }
        else
        {
            Debug.Log("Can't get WhShareIconPath. Won't enable corresponding button.");
            videoShareBtn.gameObject.SetActive(false);
        }


        if (iPromoteAppData_1 != null)
        {
            string url = iPromoteAppData_1.getIconPath();
            StartCoroutine(CheckSDKButtonCoroutine(promoButton_1, url));
        }
        else
        {
            Debug.Log("Can't get PromoIconPath. Won't enable corresponding button.");
            promoButton_1.gameObject.SetActive(false);
        }

        if (iPromoteAppData_2 != null)
        {
            string url = iPromoteAppData_2.getIconPath();
            StartCoroutine(CheckSDKButtonCoroutine(promoButton_2, url));
        }
        else
        {
            Debug.Log("Can't get PromoIconPath. Won't enable corresponding button.");
            promoButton_2.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Activates the button first, so it is visible while its icon downloads. It then polls the WWW
    /// request once per frame until it finishes, builds a sprite from the downloaded texture, and
    /// disposes the request.
    /// </summary>
    private System.Collections.IEnumerator CheckSDKButtonCoroutine(Button button, string url)
    {
        //将某个组件可用
        if (!button.gameObject.activeInHierarchy)
        {
            button.gameObject.SetActive(true);
            Debug.Log(button.name + " enabled.");
        }

        WWW targetFile = new WWW(url);
        yield return new WaitUntil(() => targetFile.isDone);
        var iconTexture = targetFile.texture;
        // The rect spans the whole texture from its origin, and the (0.5, 0.5) pivot centres the
        // sprite. SetNativeSize then resizes the Image to match the icon's dimensions.
        var iconSprite = Sprite.Create(iconTexture, new Rect(0, 0, iconTexture.width, iconTexture.height), new Vector2(0.5f, 0.5f));
        var iconImage = button.GetComponent<Image>();
        iconImage.sprite = iconSprite;
        iconImage.SetNativeSize();
        targetFile.Dispose();
    }

    #region open webView
    void __OpenUserProtocol()
    {
        // isBtn1 is set before loading so __CloseWeb knows which view to hide. Removing the
        // handler before adding it keeps repeated clicks from stacking duplicate load callbacks.
        isBtn1 = true;
        if (m_view1 != null)
        {
            m_view1.CleanCache();
        }
        m_view1.OnLoadComplete -= View_OnLoadComplete;
        m_view1.OnLoadComplete += View_OnLoadComplete;
        m_view1.Load("http://www.gamestudio.example/agree/user_agreement.html");
    }

    void __OpenPrivacyPolicy()
    {
        // Mirrors __OpenUserProtocol for the privacy view and sets isBtn1 to false.
        isBtn1 = false;
        if (m_view2 != null)
        {
            m_view2.CleanCache();
        }
        m_view2.OnLoadComplete -= View_OnLoadComplete;
        m_view2.OnLoadComplete += View_OnLoadComplete;
        m_view2.Load("https://oss.gamestudio.example/privacy/yszc.html");
    }

    /// <summary>
    /// Hides the view that isBtn1 selects and removes its load handler, so a later load of that
    /// view does not reopen the bar until it is opened again. The shared close bar is hidden
    /// afterwards.
    /// </summary>
    void __CloseWeb()
    {
        if (isBtn1)
        {
            m_view1.Hide();
            m_view1.OnLoadComplete -= View_OnLoadComplete;
        }
        else
        {
            m_view2.Hide();
            m_view2.OnLoadComplete -= View_OnLoadComplete;
        }
        
        closeBtn.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Both web views share this handler. On success it shows the view that raised the event and
    /// reveals the close bar; on failure it only logs the error, so the bar stays hidden.
    /// </summary>
    void View_OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            webView.Show();
            closeBtn.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            Debug.LogError("Something wrong in webview loading: " + errorMessage);
        }
    }
    #endregion
}
