/*
 * Drives the home scene. Initialize wires the play, settings and diary buttons, shows the diary
 * only from 11 passed levels, and starts or stops background music to match the option. Play
 * chooses the find scene or the other game scene from the current level's mode. The back key asks
 * to quit, and Dispose kills the play-button tween before removing listeners.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomeController : SceneBaseController<SceneContext>
{
    [SerializeField]
    private Button playButton;
    [SerializeField]
    private Text playButtonText;
    [SerializeField]
    private Button settingButton;
    [SerializeField]
    private Button diarybutton;
    /// <summary>
    /// The outer looping sequence built by ShowPlayButtonAnim; Dispose kills it and clears the
    /// field.
    /// </summary>
    Sequence playBtnTweener;

    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);

        RegisterEvents();

        if (GameData.MaxPassedLevel >= 11)
        {
            diarybutton.gameObject.SetActive(true);
        }
        else
        {
            diarybutton.gameObject.SetActive(false);
        }

        if (GameOptions.Instance.IsBgMusicOn)
        {
            SoundHelper.StartBackground();
        }
        else
        {
            SoundHelper.StopBackground();
        }
    }

    public override void Dispose()
    {
        playBtnTweener.Kill();
        playBtnTweener = null;

        UnRegisterEvents();
        base.Dispose();
    }

    private void RegisterEvents()
    {
        playButton.onClick.AddListener(OnPlayClicked);
        settingButton.onClick.AddListener(OnSettingsClicked);
        diarybutton.onClick.AddListener(OnDiaryClicked);
    }

    private void UnRegisterEvents()
    {
        playButton.onClick.RemoveAllListeners();
        settingButton.onClick.RemoveAllListeners();
        diarybutton.onClick.RemoveAllListeners();
    }

    private void OnPlayClicked()
    {
        SoundHelper.Button();
        // The button is disabled before navigating so a second tap cannot start another
        // transition.
        playButton.interactable = false;

        LevelVO lvVo = GameData.GetLevelInfoByOrder(GameData.CurrentLevelOrder);
        // The current level's mode picks the scene: find-mode levels go to the find scene, all
        // others to the game scene.
        if (lvVo.isFindeMode())
        {
            SceneNavigator.GoFindGame(TransitionType.Blind);
        }
        else
        {
            SceneNavigator.GoGame(TransitionType.Blind);
        }
        Reg.PlatformAPI.ReportEvent("home_page", "click_play", string.Empty);
        UserBehaviorUtil.TrackUserBehavior("home", "click_play");
    }

    private void OnSettingsClicked()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.SettingsDialog, new DialogContext("home"));
        Reg.PlatformAPI.ReportEvent("home_page", "click_setting", string.Empty);
        UserBehaviorUtil.TrackUserBehavior("home", "click_setting");
    }

    private void OnDiaryClicked()
    {
        DialogManager.ShowDialog(DialogType.CollectDialog);
        Reg.PlatformAPI.ReportEvent("home_page", "click_collect", string.Empty);
        UserBehaviorUtil.TrackUserBehavior("home", "click_collect");
    }

    protected override void GoBack()
    {
        // The back key opens a quit confirmation rather than leaving directly.
        DialogManager.ShowDialog(DialogType.QuitGameDialog, new DialogContext("home"));
        UserBehaviorUtil.TrackUserBehavior("home", "back_key");
    }
    
    void PlayAnim()
    {
        ShowPlayButtonAnim();
    }

    void ShowPlayButtonAnim()
    {
        // Inner loop: the text fades to 0.3 alpha and scales to 0.999 over 2 s, then returns to
        // full alpha and scale 1 over 1.98 s, repeating indefinitely.
        var seq = DOTween.Sequence();
        seq.Append(playButtonText.DOFade(0.3f, 2f));
        seq.Join(playButtonText.rectTransform.DOScale(0.999f, 2f));
        seq.Append(playButtonText.DOFade(1f, 1.98f));
        seq.Join(playButtonText.rectTransform.DOScale(1f, 1.98f));
        seq.SetLoops(-1);

        // The outer sequence waits 1 s, then plays the inner loop, and is itself set to loop
        // indefinitely.
        playBtnTweener = DOTween.Sequence();
        playBtnTweener.AppendInterval(1f);
        playBtnTweener.Append(seq);
        playBtnTweener.SetLoops(-1);
    }

    private void OnApplicationQuit()
    {
        UserBehaviour.Instance.RecordCurrentStatus();
    }

    private void OnApplicationPause(bool pause)
    {
        // Status is recorded on pause and on quit, but not on resume.
        if (pause)
        {
            UserBehaviour.Instance.RecordCurrentStatus();
        }
    }

}
