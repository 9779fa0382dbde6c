/*
 * Drives the in-level heads-up display. It wires the HUD buttons to dialogs, analytics reports and
 * event-bus messages, and keeps the free-item labels, the collect button and the free-coins button
 * in step with game state. Init registers the click and event-bus listeners, and Dispose removes
 * them, so the two bracket the HUD's life. SetData must run before StartAnimation,
 * TryShowFreeButton or the free-coins event handlers, because those read the level order from the
 * stored progress info. The free-coins flow spans a click, a "rewarded" event and a "closed"
 * event, which share the isFreeCoinRewarded flag.
 */
using Core.Event;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameHUD : MonoBehaviour
{
    [SerializeField] private Button pauseButton;
    [SerializeField] private Button collectButton;
    [SerializeField] private Text levelText;
    [SerializeField] private Button addCoinsButton;
    [SerializeField] private Button shuffleButton;
    [SerializeField] private Button bombButton;
    [SerializeField] private Button hintButton;
    [SerializeField] private Button howToPlayButton;
    [SerializeField] private Button feedbackButton;
    [SerializeField] private FreeCoinsButton freeCoinsButton;
    [SerializeField] private Text bombCostCoinsText;
    [SerializeField] private Text bombFree;
    [SerializeField] private Text hintCoinsText;
    [SerializeField] private Text hintFree;
    /// <summary>
    /// Set by SetData. Until then it is null, and any method that reads its level order throws.
    /// </summary>
    private LevelProgressInfo currentProgressInfo;
    /// <summary>
    /// Only the rewarded event sets this to true. It is cleared by SetData, by a free-coins click,
    /// and when the close event consumes it.
    /// </summary>
    private bool isFreeCoinRewarded = false;
    /// <summary>
    /// Holds the level-title fade. Dispose kills it so it stops driving levelText after teardown.
    /// </summary>
    private Sequence sequence;
    [SerializeField] private HintWarnAnimation hintWarnAnimation;
    
    public void Init()
    {
        // The collect entry appears once the highest passed level reaches 11: a value of 10 hides
        // it and 11 shows it. OnMaxPassedLevelChanged applies the same rule when that value
        // changes later.
        if (GameData.MaxPassedLevel >= 11)
        {
            collectButton.gameObject.SetActive(true);
        }
        else
        {
            collectButton.gameObject.SetActive(false);
        }

        pauseButton.onClick.AddListener(OnPauseClicked);
        addCoinsButton.onClick.AddListener(OnAddCoinsClicked);
        feedbackButton.onClick.AddListener(OnFeedbackClicked);
        shuffleButton.onClick.AddListener(OnShuffleClicked);
        bombButton.onClick.AddListener(OnBombClicked);
        hintButton.onClick.AddListener(OnHintClicked);
        freeCoinsButton.MyButton.onClick.AddListener(OnFreeCoinsClicked);
        collectButton.onClick.AddListener(OnCollectClicked);
        howToPlayButton.onClick.AddListener(OnHowToPlayClicked);
        hintWarnAnimation.SetActive(true, true);
        // Each event-bus handler added here is removed by Dispose with the same method reference.
        Reg.EventBus.AddEventListener("freecoins_loaded", OnFreeCoinsLoaded);
        Reg.EventBus.AddEventListener("freecoins_rewarded", OnFreeCoinsRewarded);
        Reg.EventBus.AddEventListener("freecoins_closed", OnFreeCoinsClosed);
        Reg.EventBus.AddEventListener ("get_reward", OnGetReward);
        Reg.EventBus.AddEventListener("max_passed_level_changed", OnMaxPassedLevelChanged);
    }

    public void Dispose()
    {
        if (sequence != null)
        {
            sequence.Kill(false);
            sequence = null;
        }
        // RemoveAllListeners clears every runtime listener on these buttons, not just the ones
        // Init added.
        pauseButton.onClick.RemoveAllListeners();
        addCoinsButton.onClick.RemoveAllListeners();
        feedbackButton.onClick.RemoveAllListeners();
        shuffleButton.onClick.RemoveAllListeners();
        bombButton.onClick.RemoveAllListeners();
        hintButton.onClick.RemoveAllListeners();
        freeCoinsButton.MyButton.onClick.RemoveAllListeners();
        collectButton.onClick.RemoveAllListeners();
        howToPlayButton.onClick.RemoveAllListeners();

        Reg.EventBus.RemoveEventListener("freecoins_loaded", OnFreeCoinsLoaded);
        Reg.EventBus.RemoveEventListener("freecoins_rewarded", OnFreeCoinsRewarded);
        Reg.EventBus.RemoveEventListener("freecoins_closed", OnFreeCoinsClosed);
        Reg.EventBus.RemoveEventListener ("get_reward", OnGetReward);
        Reg.EventBus.RemoveEventListener("max_passed_level_changed", OnMaxPassedLevelChanged);
    }

    public void SetData(LevelProgressInfo info)
    {
        currentProgressInfo = info;
        // A new level starts with no pending free-coins reward, so a close event arriving
        // afterwards opens no claim dialog unless a new reward is recorded first.
        isFreeCoinRewarded = false;
        hintButton.interactable = true;
        // ShowLevelText replaces this label at the end of the method with a value read from
        // GameData.CurrentLevelOrder.
        levelText.text = $"Level: {currentProgressInfo.LevelOrder}";

        hintCoinsText.text = $"{ConfigManager.GetHintCoinCount()}";
        bombCostCoinsText.text = $"{ConfigManager.GetBombCostCount()}";


        // These three visibility choices also decide which buttons StartAnimation will move, since
        // DoAnimWith skips inactive objects.
        freeCoinsButton.gameObject.SetActive(UserStrategy.ShouldShowFreeHintBtn(currentProgressInfo.LevelOrder));//当前关卡是否显示free coins按钮
        bombButton.gameObject.SetActive(UserStrategy.ShouldShowBombBtn(currentProgressInfo.LevelOrder));//当前关卡是否显示炸弹的按钮
        hintButton.gameObject.SetActive(UserStrategy.ShouldShowHintBtn(currentProgressInfo.LevelOrder));//当前关卡是否显示地点的按钮

        // The cost labels are filled above. These calls decide whether each button shows its cost
        // or its free count.
        UpdateFreeBombUsed();
        UpdateFreeHintUsed();
        ShowLevelText();
    }

    private void ShowLevelText()
    {
        levelText.text = $"Level {GameData.CurrentLevelOrder}";
        // The timeline is a fade to alpha 0.9 over 1.0 s, a 0.3 s hold, then a fade to 0 over 0.6
        // s, for 1.9 s in total. A fade still running from the level before is stopped first.
        sequence.Kill();
        sequence = DOTween.Sequence();
        sequence.Append(levelText.DOFade(0.9f, 0.9f + 0.1f));
        sequence.AppendInterval(0.3f);
        sequence.Append(levelText.DOFade(0, 0.6f));
    }

    /// <summary>
    /// Slides the four item buttons in or out and then restarts the hint shake timer. On entry it
    /// also re-checks whether the free-coins button should be interactable.
    /// </summary>
    public void StartAnimation(bool isEnter)
    {
        DoAnimWith(shuffleButton.gameObject,isEnter);
        DoAnimWith(bombButton.gameObject,isEnter);
        DoAnimWith(hintButton.gameObject,isEnter);
        DoAnimWith(freeCoinsButton.gameObject,isEnter);
        ResetHintShakeAnim();
        
        //如果是开启窗口的话则需要判断是否需要开启免费提示按钮
        if (isEnter)
        {
            TryShowFreeButton();
        }
    }

    private void DoAnimWith(GameObject go, bool isEnter)
    {
        // activeSelf reads only this object's own flag, so a button hidden by SetData is left
        // untouched.
        if (!go.activeSelf)
        {
            return;
        }

        MoveAnimation animation = go.GetComponent<MoveAnimation>();
        if (null == animation)
        {
            return;
        }

        if (isEnter)
        {
            animation.Show();
        }
        else
        {
            // Dismiss is given no completion callback, so nothing runs after the exit animation.
            animation.Dismiss(null);
        }
    }

    private void OnPauseClicked()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.PauseDialog, new DialogContext("main"), DialogShowOption.STACK);
    }

    private void OnShuffleClicked()
    {
        SoundHelper.Shuffle();
        Reg.EventBus.DispatchEvent("click_shuffle");
    }

    private void OnBombClicked()
    {
        Reg.EventBus.DispatchEvent("click_bomb");
    }

    private void OnHintClicked()
    {
        // The hint button's world position travels with the event for listeners that need the
        // button's location.
        Reg.EventBus.DispatchEvent("click_hint", hintButton.transform.position);
    }

    private void OnHowToPlayClicked()
    {
        DialogManager.ShowDialog(DialogType.HowToPlayDialog, new DialogContext("game"), DialogShowOption.STACK);
        Reg.PlatformAPI.ReportEvent("main_page", "click_how_to_play", string.Empty);
    }
    private void OnFeedbackClicked()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.PreferDialog, new PreferDialogContext(currentProgressInfo.LevelOrder,"main"), DialogShowOption.STACK);
        Reg.PlatformAPI.ReportEvent("game_page","feedback", GameData.CurrentLevelOrder.ToString());
        UserBehaviorUtil.TrackUserBehavior("main", "feedback", true);
        FirebaseAnalyticsUtil.recordUserBehavior("Play_feedback");
    }

    private void OnAddCoinsClicked()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("game"), DialogShowOption.STACK);
        Reg.PlatformAPI.ReportEvent("main_page", "click_shop", string.Empty);
    }

    private void OnFreeCoinsClicked()
    {
        SoundHelper.Button();
        // The remind preference defaults to true when unset, so until it is stored as false a
        // click opens the explanation dialog rather than the ad.
        if (CPlayerPrefs.GetBool("is_free_coin_remind_show", true))
        {
            DialogManager.ShowDialog(DialogType.FreeCoinsDialog, new DialogContext("game"), DialogShowOption.STACK);
            isFreeCoinRewarded = false;
        }
        else
        {
            if (AppHintRewardAd.FreeHint.IsLoadedWhenShow())
            {
                // The counter is adjusted before the video is requested, and the reward flag is
                // cleared so only a new rewarded event can set it.
                MonoSingleton<FreeCoinRewardUtil>.Instance.AdjustCounterOnWatching();
                isFreeCoinRewarded = false;
                VideoController.Instance.TryLookVideo("free_coins");
                Reg.PlatformAPI.ReportEvent("main_page", "click_free_Hint", "success");
            }
            else
            {
                Reg.PlatformAPI.ShowToast("Ads Not Ready!");
                Reg.PlatformAPI.ReportEvent("main_page", "click_free_Hint", "ads_not_ready");
            }
        }

        // This line runs on every branch, including the toast case. The button stays disabled
        // until TryShowFreeButton or the loaded event turns it back on.
        freeCoinsButton.SetInteractable(false);
    }

    private void OnCollectClicked()
    {
        DialogManager.ShowDialog(DialogType.CollectDialog, null, DialogShowOption.STACK);
        Reg.EventBus.DispatchEvent("click_diary_entry");
        Reg.PlatformAPI.ReportEvent("main_page", "click_collect", string.Empty);
    }

    public void UpdateFreeBombUsed()
    {
        // For example, a free count of 3 shows "FREE(3)" and hides the coin cost. A count of 0 or
        // below hides the free label and shows the cost.
        int count = CurrencyManager.GetFreeBombCount();
        if (count > 0)
        {
            bombFree.gameObject.SetActive(true);
            bombFree.text = string.Format("FREE({0})", count);
            bombCostCoinsText.gameObject.SetActive(false);
        }
        else
        {
            bombFree.gameObject.SetActive(false);
            bombCostCoinsText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Applies the same switch as UpdateFreeBombUsed, but to the hint button's labels.
    /// </summary>
    public void UpdateFreeHintUsed()
    {
        int count = CurrencyManager.GetFreeHintCount();
        if (count > 0)
        {
            hintFree.gameObject.SetActive(true);
            hintFree.text = string.Format("FREE({0})", count);
            hintCoinsText.gameObject.SetActive(false);
        }
        else
        {
            hintFree.gameObject.SetActive(false);
            hintCoinsText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The level check is the same one SetData uses for visibility, so this method can only make
    /// the button interactable on levels where it is shown.
    /// </summary>
    public void TryShowFreeButton()
    {
        //是否是免费提示1、广告必须已经加载2、当前关卡大于一定数量的关卡
        if (AppHintRewardAd.FreeHint.IsLoadedWhenShow() &&UserStrategy.ShouldShowFreeHintBtn(currentProgressInfo.LevelOrder))
        {
            freeCoinsButton.SetInteractable(true);
            Reg.PlatformAPI.ReportEvent("game_page","free_hint", "show");
        }
        else 
        {
            freeCoinsButton.SetInteractable(false);
        }
    }

    public void ResetHintShakeAnim()
    {
        hintWarnAnimation.ResetCurrentTime();
    }

    /// <summary>
    /// Both getters return world-space positions.
    /// </summary>
    public Vector3 GetHintButtonPosition()
    {
        return hintButton.transform.position;
    }

    public Vector3 GetBombButtonPosition()
    {
        return bombButton.transform.position;
    }

    /// <summary>
    /// A reward may change the free bomb or hint counts, so both labels are refreshed.
    /// </summary>
    private void OnGetReward(AppEvent evt)
    {
        UpdateFreeBombUsed();
        UpdateFreeHintUsed();
    }

    private void OnMaxPassedLevelChanged(AppEvent evt)
    {
        collectButton.gameObject.SetActive(GameData.MaxPassedLevel >= 11);
    }

    /// <summary>
    /// Unlike TryShowFreeButton, the level gate here is UserStrategy.ShouldLoadFreeHint rather than
    /// the visibility check. The ad must still report itself as loaded.
    /// </summary>
    private void OnFreeCoinsLoaded(AppEvent evt)
    {
        //收到广告的加载事件后执行免费提示的判断
        if (AppHintRewardAd.FreeHint.IsLoadedWhenShow() && UserStrategy.ShouldLoadFreeHint(currentProgressInfo.LevelOrder))
        {
            freeCoinsButton.SetInteractable(true);
            Reg.PlatformAPI.ReportEvent("game_page","free_hint", "show");
        }
        else
        {
            freeCoinsButton.SetInteractable(false);
        }
        Reg.PlatformAPI.PrintLog("OnFreeHintLoaded");       
    }

    private void OnFreeCoinsRewarded(AppEvent evt)
    {
        // This handler only records that the reward was earned. The claim dialog waits for the
        // close event.
        isFreeCoinRewarded = true;
    }

    private void OnFreeCoinsClosed(AppEvent evt)
    {
        // The claim dialog opens only when a rewarded event came before this close event, and
        // closing without a reward does nothing. The flag is cleared before the dialog opens, so a
        // further close event will not reopen it.
        if (isFreeCoinRewarded)
        {
            isFreeCoinRewarded = false;
            DialogManager.ShowDialog(DialogType.FreeCoinsClamDialog, new DialogContext("game"), DialogShowOption.STACK);
            isFreeCoinRewarded = false;
        }
    }
}
