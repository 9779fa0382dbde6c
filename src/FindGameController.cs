/*
 * Runs one find-the-differences level: Initialize loads the level into a session for the game
 * area, sets up the bottom bar, and subscribes to button clicks and event-bus events, and Dispose
 * removes them. Matches, wrong taps, hint clicks and the win arrive as event-bus events and update
 * counters, the bottom bar and clue animations. A win blocks input and waits so the last clue
 * animation can finish. It then opens the end story if it was not yet shown, or the level-clear
 * dialog. GoShowStoryInEnd carries that choice to the end-story completion event. Going to the
 * next level either loads the other game scene or re-enters the level in place in this scene.
 */
using Core.Event;
using DG.Tweening;
using TinyFrameworks.Timer;
using UnityEngine;
using UnityEngine.UI;

public class FindGameController : SceneBaseController<SceneContext>
{
    /// <summary>
    /// Minimum seconds between the last clue pickup and the level-clear flow. OnWin adds whatever
    /// remains of this window to its 2.2 s base delay: a win 1.0 s after a pickup waits 2.2 + 1.8 =
    /// 4.0 s.
    /// </summary>
    private const float TIME_DELAY_AFTER_COLLECT_CLUE = 2.8f;
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private FindGameArea gameArea;

    [SerializeField]
    private FindBottomBar bottomBar;
    [SerializeField]
    private Button pauseButton;
    [SerializeField]
    private Button diaryButton;
    [SerializeField]
    private Button addcoinsButton;

    FindGameSession _findGameSession;
    int wrongCount;
    int matchCount;
    int watchHintAdCount;
    /// <summary>
    /// Set when a hint starts and cleared only by the FloatHint completion callback; while set,
    /// OnHintClick returns before charging currency.
    /// </summary>
    bool isHintOnGoing;
    /// <summary>
    /// Set when a hint is shown so that the next match resets the picture zoom, then cleared by
    /// that match.
    /// </summary>
    bool zoomOutOnCorrect;
    LevelVO _findLevelVo;
    int findLevelId;
    /// <summary>
    /// Realtime of the last clue pickup, read by OnWin to stretch its delay.
    /// </summary>
    float collectClueTime;

    int currentLevelOrder;
    string currentLevelName;
    bool isShowStoryInEnd;
    bool isFirstPassed; //是否第一次通过当前关卡
    /// <summary>
    /// True only after OnWin opened the end story, so that OnEndStoryComplete shows the level clear
    /// in that case alone.
    /// </summary>
    bool GoShowStoryInEnd;
    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);

        // EnterLevel must run before SetupBottomBar, because the bar's differences count is read
        // from the session that EnterLevel creates.
        EnterLevel();
        SetupBottomBar();
        RegEvents();
    }

    public override void Dispose()
    {
        bottomBar.Dispose();
        RemoveEvents();
        base.Dispose();
    }

    private void RegEvents()
    {
        pauseButton.onClick.AddListener(OnPauseClick);
        diaryButton.onClick.AddListener(OnDiaryClick);
        addcoinsButton.onClick.AddListener(OnAddcoinsClick);

        // Each listener added here is removed in RemoveEvents under the same name and handler; the
        // strings must match those published on the bus.
        Reg.EventBus.AddEventListener("game_over", OnWin);
        Reg.EventBus.AddEventListener("OnAnswerMatched", OnMatchedEvent);
        Reg.EventBus.AddEventListener("OnWrongEvent", OnWrongEvent);
        Reg.EventBus.AddEventListener("OnMatchedPositionEvent", OnMatchedPositionEvent);
        Reg.EventBus.AddEventListener("click_hint", OnHintClick);
        Reg.EventBus.AddEventListener("next_level_click", OnGotoNextLevel);

        Reg.EventBus.AddEventListener("on_end_story_complete", OnEndStoryComplete);
        Reg.EventBus.AddEventListener("on_begin_story_complete", OnBeginStoryComplete);
        
    }

    private void RemoveEvents()
    {
        // RemoveAllListeners clears every listener on these buttons, not only the ones RegEvents
        // added.
        pauseButton.onClick.RemoveAllListeners();
        diaryButton.onClick.RemoveAllListeners();
        addcoinsButton.onClick.RemoveAllListeners();

        Reg.EventBus.RemoveEventListener("game_over", OnWin);
        Reg.EventBus.RemoveEventListener("OnAnswerMatched", OnMatchedEvent);
        Reg.EventBus.RemoveEventListener("OnWrongEvent", OnWrongEvent);
        Reg.EventBus.RemoveEventListener("OnMatchedPositionEvent", OnMatchedPositionEvent);
        Reg.EventBus.RemoveEventListener("click_hint", OnHintClick);
        Reg.EventBus.RemoveEventListener("next_level_click", OnGotoNextLevel);

        Reg.EventBus.RemoveEventListener("on_end_story_complete", OnEndStoryComplete);
        Reg.EventBus.RemoveEventListener("on_begin_story_complete", OnBeginStoryComplete);
    }

    private void EnterLevel()
    {
        // The level id is resolved from the current order, and the session is handed to the game
        // area before any match event can arrive.
        findLevelId = GameData.GetLevelInfoByOrder(GameData.CurrentLevelOrder).Id;

        _findLevelVo = GameData.GetFindLevelVoById(findLevelId);
        _findGameSession = GameData.CreateSession(_findLevelVo);
        gameArea.SetGameSession(_findGameSession);

        currentLevelOrder = GameData.CurrentLevelOrder;
        currentLevelName = GameData.GetLevelName(currentLevelOrder);
        // True when this level lies beyond the highest passed one: with MaxPassedLevel 4, order 5
        // gives 5 <= 5, so true, while replaying order 3 gives false.
        isFirstPassed = GameData.MaxPassedLevel + 1 <= currentLevelOrder; //当前进度low <= to开始的关卡；说明是第一次玩
        // A story id of 0 means the level has no story at that point.
        bool isShowStoryInBegin = _findLevelVo.BeginStoryId != 0;
        isShowStoryInEnd = _findLevelVo.EndStoryId != 0;
        GoShowStoryInEnd = false;
        if (isShowStoryInBegin)
        {
            if (!GameData.IsShownPlot(currentLevelOrder, true))
            {
                TryShowPlotDialog(true);
            }
            // The begin story is marked shown whether or not the dialog opened on this entry.
            GameData.RecordPlotShown(currentLevelOrder, true);
        }

        // The diary only appears once at least 11 levels are passed, the same threshold
        // HomeController uses.
        if (GameData.MaxPassedLevel >= 11)
        {
            diaryButton.gameObject.SetActive(true);
        }
        else
        {
            diaryButton.gameObject.SetActive(false);
        }

        TryShowRateUs();
        Reg.PlatformAPI.ReportRealTimeEvent("level_enter", currentLevelName, string.Empty);
        UserBehaviorUtil.TrackUserBehavior("find", "level_enter", currentLevelName);
    }

    private void TryShowRateUs()
    {
        // Shows only when the user strategy allows it for this order and the "is_guide_rateus"
        // pref is still true, which is the default when unset.
        if (!UserStrategy.IsShowRateUs(currentLevelOrder) || !CPlayerPrefs.GetBool("is_guide_rateus", true))
        {
            return;
        }
        // The dialog opens 1 s later through a timer owned by this controller.
        Timer.Schedule(1f, () =>
        {
            var ctx = new RateUsDialogContext("is_guide_rateus", null);
            DialogManager.ShowDialog(DialogType.RateUsDialog, ctx);
        }, this);
    }

    protected override void GoBack()
    {
        OnPauseClick();
    }

    private void OnGotoNextLevel(AppEvent evt)
    {
        // The order is read from GameData again rather than from currentLevelOrder, so whatever
        // GameData holds now decides which level comes next.
        LevelVO lvVo = GameData.GetLevelInfoByOrder(GameData.CurrentLevelOrder);
        if (!lvVo.isFindeMode())
        {
            SceneNavigator.GoGame(TransitionType.Blind);
        }
        else
        {
            // A find-mode level re-enters in place, keeping this controller and its event
            // subscriptions.
            TransitionBase.DoTransition(TransitionType.Blind, () =>
            {
                EnterLevel();
                // Resetting matchCount restarts the level-1 guide step numbering, and the bar gets
                // the new session's answer count.
                matchCount = 0;
                bottomBar.SetDifferencesCount(_findGameSession.Answers.Length);
            });
        }
    }

    private void OnMatchedEvent(AppEvent evt)
    {
        if (zoomOutOnCorrect)
        {
            zoomOutOnCorrect = false;
            gameArea.ResetPictureZoom();
        }

        matchCount++;
        // On level order 1, each match advances the guide one step: the first match makes
        // matchCount 1 and shows step 2.
        if(currentLevelOrder == 1)
        {
            gameArea.ShowGuide(matchCount + 1);
        }
    }

    protected void OnMatchedPositionEvent(AppEvent evt)
    {
        var matchedPosition = evt.GetValue<AnswerPosition>();
        if (matchedPosition == null)
        {
            return;
        }
        Sprite clueSprite = null;
        // Only the first clue whose Order equals the matched answer's order is used; the loop
        // breaks after it.
        foreach (var clue in _findLevelVo.Clues)
        {
            if (clue.Order == matchedPosition.Order)
            {
                clueSprite = clue.GetSprite();
                collectClueTime = Time.realtimeSinceStartup;
                // After 0.3 s the clue flies into the canvas. When that animation completes, the
                // bottom bar marks the item and fireworks run from the answer to that item.
                Timer.Schedule(0.3f, () =>
                {
                    ClueCollection.Collect(canvas.transform,
                        findLevelId, 
                        clueSprite,
                        clue, () => {
                              var bottomItem = bottomBar.Bingo(clueSprite);
                              ClueFireworksAnim.Show(matchedPosition.AnswerTransform.position, 
                                  bottomItem.transform.position);
                           });
                }, this);
               
                break;
            }
        }
  
        // With no matching clue, the bar is updated at once with a null sprite and collectClueTime
        // is left unchanged, so OnWin does not wait for it.
        if(clueSprite == null)
        {
            var bottomItem = bottomBar.Bingo(clueSprite);
           ClueFireworksAnim.Show(matchedPosition.AnswerTransform.position, bottomItem.transform.position);
        }
    }

    private void OnWrongEvent(AppEvent evt)
    {
        Vibrate();
        wrongCount++;
    }

    void Vibrate()
    {
        // Vibration happens only when the haptic option is on.
        if (GameOptions.Instance.IsHapticOn)
        {
            Handheld.Vibrate();
        }
    }

    private void SetupBottomBar()
    {
        bottomBar.Init();
        bottomBar.SetDifferencesCount(_findGameSession.Answers.Length);
    }

    #region UI EVENT HANDLERS

    public void OnPauseClick()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.PauseDialog);
        Reg.PlatformAPI.ReportEvent("find_page", "click_pause", string.Empty);
    }

    public void OnDiaryClick()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.CollectDialog);
        Reg.PlatformAPI.ReportEvent("find_page", "click_collect", string.Empty);
        UserBehaviorUtil.TrackUserBehavior("find", "click_collect");
    }

    public void OnAddcoinsClick()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.ShopDialog);
        Reg.PlatformAPI.ReportEvent("find_page", "click_shop", string.Empty);
        UserBehaviorUtil.TrackUserBehavior("find", "click_shop");
    }

    public void OnHintClick(AppEvent evt)
    {
        SoundHelper.Button();
        // The hint button animation stops on every click, even one that is then ignored or lacks
        // currency.
        bottomBar.HintButton.StopAnim();

        if (isHintOnGoing)
        {
            return;
        }

        // A hint costs 60 currency and is still bought at exactly 60. Below that, the shop opens
        // with context "find" and nothing is charged.
        if (CurrencyManager.CurrencyAmount >= 60)
        {
            CurrencyManager.Sub(60, true);
            ShowHint();
            Reg.PlatformAPI.ReportEvent("find_page", "click_hint", GameData.CurrentLevelOrder.ToString());
            UserBehaviorUtil.TrackUserBehavior("find", "free_hint", true);
        }
        else
        {
            DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("find"));
            Reg.PlatformAPI.ReportEvent("find_page", "click_hint", "lack");
        }
    }

    void ShowHint()
    {
        isHintOnGoing = true;
        // The previous hint is hidden before a new one is requested.
        gameArea.HideHint();
        var answerPosition = gameArea.ShowHint();

        if (answerPosition != null)
        {
            zoomOutOnCorrect = true;
            // The float animation runs from the hint button to the answer, and its callback
            // releases the isHintOnGoing guard.
            FloatHint.Show(canvas, bottomBar.HintButton.transform.position, answerPosition, () =>
            {
                isHintOnGoing = false; //hint animation is played complete
            });
        }
    }

    private bool TryShowPlotDialog(bool onBegin = false)
    {
        // One method serves both stories: onBegin chooses the begin or end story id and also sets
        // both entry flags.
        var data = new PlotDialogContext
        {
            StoryId = onBegin ? _findLevelVo.BeginStoryId : _findLevelVo.EndStoryId,
            IsEnter = onBegin,
            isGotoFind = onBegin,
        };
        DialogManager.ShowDialog(DialogType.PlotDialog, data);
        return true;
    }
    private void OnBeginStoryComplete(AppEvent evt)
    {
        // The first-time guide starts at step 1 only on level 1 with nothing passed and
        // "is_shown_find_guide" unset, which matches OnMatchedEvent's matchCount + 1 numbering.
        if (GameData.CurrentLevelOrder == 1 && GameData.MaxPassedLevel == 0 && !CPlayerPrefs.GetBool("is_shown_find_guide", false))
        {
            gameArea.ShowGuide(1);
            GuideManager.TriggerGuide();
        }
    }

    private void OnEndStoryComplete(AppEvent evt)
    {
        // The event is ignored unless OnWin opened the end story.
        if (!GoShowStoryInEnd) return;
        ShowLevelClear();
    }
    #region  逻辑处理
    public void OnWin(AppEvent evt)
    {
        // Clicks are blocked and the hint hidden for the whole delay, so no input reaches the area
        // while the win flow is pending.
        gameArea.BlockClick(true);
        gameArea.HideHint();

        float delay_Time = 2.2f;
        float deltaTime = Time.realtimeSinceStartup - collectClueTime;
        if (deltaTime < TIME_DELAY_AFTER_COLLECT_CLUE)
        {
            delay_Time += (TIME_DELAY_AFTER_COLLECT_CLUE - deltaTime);
        }

        Timer.Schedule(delay_Time, () =>
        {
            if (isShowStoryInEnd)
            {
                // An already seen end story is skipped and the level clear shows directly.
                if (!GameData.IsShownPlot(currentLevelOrder, false))
                {
                    GoShowStoryInEnd = true;
                    TryShowPlotDialog(false);
                    GameData.RecordPlotShown(currentLevelOrder, false);
                }
                else
                {
                    ShowLevelClear();
                }
            }
            else
            {
                ShowLevelClear();
            }
        }, this);
       
    }

    private void ShowLevelClear()
    {
        string levelName = GameData.GetLevelName(GameData.CurrentLevelOrder);
        // True only when this is the next unpassed level, such as MaxPassedLevel 4 and order 5. It
        // is read before GameData.Win, so it reflects progress before this win.
        bool isLevelInAdvance = GameData.MaxPassedLevel + 1 == GameData.CurrentLevelOrder;
        var levelClearContext = new LevelClearDialogContext(GameData.CurrentLevelOrder,
            levelName, GameData.IsLastLevel(GameData.CurrentLevelOrder), isLevelInAdvance);
        DialogManager.ShowDialog(DialogType.LevelClearDialog, levelClearContext);
        //usr behaviar
        UserBehaviour.Instance.RecordLevelFinish(currentLevelOrder);

        // Win runs after the dialog context is built, so the context holds the pre-win values.
        GameData.Win(GameData.CurrentLevelOrder);
        return;
    }


    private void OnApplicationQuit()
    {
        UserBehaviour.Instance.RecordCurrentStatus();
    }

    private void OnApplicationPause(bool pause)
    {
        // Status is recorded when the app pauses, not when it resumes.
        if (pause)
        {
            UserBehaviour.Instance.RecordCurrentStatus();
        }
    }
    #endregion
    #endregion

}
