/*
 * In-game pause menu with buttons to open the level list, go home, resume, and toggle button
 * sounds and background music. Initialize syncs both toggle switches with GameOptions before
 * wiring the click handlers, and WillClose removes every handler. Each toggle flips the stored
 * option and the switch visual together; the music toggle also stops or starts the background
 * track.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PauseDialog : DialogBase<DialogContext>
{
    [SerializeField]
    private Button levelListButton;
    [SerializeField]
    private Button homeButton;
    [SerializeField]
    private Button continueButton;
    [SerializeField]
    private Button audioButton;
    [SerializeField]
    private Button musicButton;
    [SerializeField]
    private Button closeButton;

    private Switch musicBtnSwitch;
    private Switch audioBtnSwitch;


    public override DialogType DialogType
    {
        get
        {
            return DialogType.PauseDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
      
        InitialButtonSwitch();
        InitialButton();
    }

    private void InitialButtonSwitch()
    {
        musicBtnSwitch = musicButton.GetComponent<Switch>();
        audioBtnSwitch = audioButton.GetComponent<Switch>();

        // Switch visuals start from the stored options, so they match what the player last chose.
        musicBtnSwitch.Reset(GameOptions.Instance.IsBgMusicOn);
        audioBtnSwitch.Reset(GameOptions.Instance.IsBtnSoundOn);
    }

    private void InitialButton()
    {
        levelListButton.onClick.AddListener(OnLevelListClick);
        homeButton.onClick.AddListener(OnHomeClick);
        continueButton.onClick.AddListener(OnContinueClick);
        audioButton.onClick.AddListener(OnAudioClick);
        musicButton.onClick.AddListener(OnMusicClick);
        closeButton.onClick.AddListener(OnCloseClick);
    }

    protected override void WillClose()
    {
        RemoveAllButtonHandlers();
        base.WillClose();
    }

    private void RemoveAllButtonHandlers()
    {
        levelListButton.onClick.RemoveAllListeners();
        homeButton.onClick.RemoveAllListeners();
        continueButton.onClick.RemoveAllListeners();
        audioButton.onClick.RemoveAllListeners();
        musicButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    private void OnLevelListClick()
    {
        SoundHelper.Button();

        LevelListDialogContext context = null;
        // The chapter comes from the current level; IsFinalLevel is true once the current order
        // reaches the level count, e.g. order 200 of 200.
        var curChapter = GameData.GetChapterByLevelOrder(GameData.CurrentLevelOrder);
        context = new LevelListDialogContext(GameData.CurrentLevelOrder >= GameData.GetLevelsCount(), curChapter);

        SceneNavigator.ShowTransation(null);
        DialogManager.ShowDialog(DialogType.LevelListDialog, context, DialogShowOption.STACK);

        // Closed without the close animation after the level list is requested.
        CloseImmediate();
    }

    private void OnHomeClick()
    {
        SoundHelper.Button();
        // Closed without animation before leaving for the home scene.
        CloseImmediate();
        SceneNavigator.GoHome(TransitionType.Blind);
    }

    private void OnContinueClick()
    {
        SoundHelper.Button();
        Close();
    }

    private void OnMusicClick()
    {
        // Each branch keeps the switch, the stored option and the playing music in step.
        if (GameOptions.Instance.IsBgMusicOn)
        {
            musicBtnSwitch.Reset(false);
            GameOptions.Instance.IsBgMusicOn = false;
            SoundHelper.StopBackground();
        }
        else
        {
            musicBtnSwitch.Reset(true);
            GameOptions.Instance.IsBgMusicOn = true;
            SoundHelper.StartBackground();
        }
        SoundHelper.Button();
    }

    private void OnAudioClick()
    {
        if (GameOptions.Instance.IsBtnSoundOn)
        {
            audioBtnSwitch.Reset(false);
            GameOptions.Instance.IsBtnSoundOn = false;
        }
        else
        {
            audioBtnSwitch.Reset(true);
            GameOptions.Instance.IsBtnSoundOn = true;
        }
        SoundHelper.Button();
    }

    /// <summary>
    /// Left empty, so the escape key does not close the pause menu.
    /// </summary>
    public override void OnEscapeClose()
    {

    }

    private void OnCloseClick()
    {
        Close();
        SoundHelper.Button();
    }


}
