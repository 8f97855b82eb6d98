/*
 * Drives a help panel with three tab buttons. Start looks up the child buttons and marker
 * transforms by name, wires each button's click handler, and hides two of the three text objects.
 * It then deactivates the panel's own GameObject, so the panel stays hidden until other code
 * activates it. Each click plays the UI button sound, moves the highlight background onto that
 * tab's marker position, swaps the preview image's override sprite from Resources, and leaves
 * exactly one of the three text objects active.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;

public class HelpPageCol : MonoBehaviour
{
    private Button btnStackHelp;
    private Button btnBrickHelp;
    private Button btnBlockHelp;
    private Transform StackBtnPos;
    private Transform BrickBtnPos;
    private Transform BlockBtnPos;
    private Transform imgChooseBg;
    public GameObject txtStackHelp;
    public GameObject txtBrickHelp;
    public GameObject txtBlockHelp;

    public GameObject imgGameObj;
    private Image imgGame;
    // Use this for initialization
    void Start()
    {
        // transform.Find with a plain name searches direct children only, so renaming or
        // re-parenting these objects makes Find return null and the chained GetComponent call
        // throw.
        btnStackHelp = transform.Find("btnStackHelp").GetComponent<Button>();
        btnBrickHelp = transform.Find("btnBrickHelp").GetComponent<Button>();
        btnBlockHelp = transform.Find("btnBlockHelp").GetComponent<Button>();
        StackBtnPos = transform.Find("StackBtnPos");
        BrickBtnPos = transform.Find("BrickBtnPos");
        BlockBtnPos = transform.Find("BlockBtnPos");
        imgChooseBg = transform.Find("imgChooseBg");

        // imgGameObj must be assigned in the Inspector; the click handlers write to this Image's
        // overrideSprite.
        imgGame = imgGameObj.GetComponent<Image>();
        btnStackHelp.onClick.AddListener(BtnStackHelpClick);
        btnBrickHelp.onClick.AddListener(BtnBrickHelpClick);
        btnBlockHelp.onClick.AddListener(BtnBlockHelpClick);

        txtStackHelp.SetActive(false);
        txtBlockHelp.SetActive(false);

        // The panel deactivates itself only after its listeners are wired, so the handlers are
        // still in place when the panel is shown later.
        gameObject.SetActive(false);

    }
    void BtnStackHelpClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgChooseBg.position = StackBtnPos.position;
        // Resources.Load returns null when no sprite exists at the path, and a null overrideSprite
        // makes the Image fall back to its base sprite.
        imgGame.overrideSprite = Resources.Load("Icons/list_game1", typeof(Sprite)) as Sprite;
        txtStackHelp.SetActive(false);
        txtBrickHelp.SetActive(true);
        txtBlockHelp.SetActive(false);
    }
    void BtnBrickHelpClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgChooseBg.position = BrickBtnPos.position;
        imgGame.overrideSprite = Resources.Load("Icons/list_game2", typeof(Sprite)) as Sprite; 
        txtStackHelp.SetActive(true);
        txtBrickHelp.SetActive(false);
        txtBlockHelp.SetActive(false);
    }
    void BtnBlockHelpClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgChooseBg.position = BlockBtnPos.position;
        imgGame.overrideSprite = Resources.Load("Icons/list_game3", typeof(Sprite)) as Sprite;
        txtStackHelp.SetActive(false);
        txtBrickHelp.SetActive(false);
        txtBlockHelp.SetActive(true);
    }
}
