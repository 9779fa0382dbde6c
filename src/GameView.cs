/*
 * Runs the play screen for one word-guessing level, joining the preview zone (the letters typed so
 * far), the operate zone (the letter cells the player taps), the HUD and the guides through
 * string-named events on Reg.EventBus. Init registers the listeners and Dispose removes them, and
 * EnterLevel loads the current level from GameData and resets all the views. When the typed
 * letters fill the answer length, CheckAnswer rates the word as correct, wrong or illegal. Wrong
 * words get per-letter colours, and their letters that are absent from the answer are passed on as
 * useless letters. Bomb and hint spend free items or currency and write progress back through
 * GameData.SaveProgress.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using Core.Event;
using UnityEngine;
using System.Text;

/// <summary>
/// Init must run before EnterLevel, because inputAnswer is only created there. Dispose undoes Init
/// and clears the level state.
/// </summary>
public class GameView : MonoBehaviour
{
    [SerializeField]
    private OperateZone operateZone;
    [SerializeField]
    private PreviewZone previewZone;
    [SerializeField]
    protected GameHUD gameHud;
    [SerializeField]
    protected FirstLevelGuide FirstLevelGuide;

    [SerializeField]
    protected WordAnswerGuide answerGuide;

    /// <summary>
    /// Level data for currentLevelOrder; EnterLevel reloads it on every entry.
    /// </summary>
    private LevelVO currentLevelVo;
    private string currentLevelName;
    private int currentLevelOrder;
    /// <summary>
    /// Copied from currentLevelVo.LengthOfAnswer by UpdateAnswerLength. It caps typed input and the
    /// number of hints allowed.
    /// </summary>
    private int currentAnswerLength;

    /// <summary>
    /// Shared progress record for the level. The answer, hint and bomb handlers all mutate it and
    /// then save it through GameData.SaveProgress.
    /// </summary>
    private LevelProgressInfo currentProgressInfo;

    /// <summary>
    /// Letters typed so far, in order. It is cleared after each wrong, illegal or hint outcome and
    /// on each level entry.
    /// </summary>
    private AnswerInfo inputAnswer;
    /// <summary>
    /// Set while a completed word is being judged and animated, so that a second scheduled
    /// CheckAnswer returns at once. Each outcome's animation callback clears it.
    /// </summary>
    private bool _isHandlingInput;

    /// <summary>
    /// Creates the empty answer before the zones start, so input events that arrive later always
    /// find a non-null inputAnswer.
    /// </summary>
    public void Init()
    {
        inputAnswer = new AnswerInfo(new LetterInfo[0]);

        previewZone.Init();
        operateZone.Init();
        gameHud.Init();

        FirstLevelGuide.Initialize();
        RegEvents();

        // Background music follows the saved option each time the view starts.
        if (GameOptions.Instance.IsBgMusicOn)
        {
            SoundHelper.StartBackground();
        }
        else
        {
            SoundHelper.StopBackground();
        }
    }

    /// <summary>
    /// Calls answerGuide.Dispose and clears the input and level references, so EnterLevel must run
    /// again before any input is handled.
    /// </summary>
    public void Dispose()
    {
        previewZone.Dispose();
        operateZone.Dispose();
        gameHud.Dispose();
        FirstLevelGuide.Dispose();

        answerGuide.Dispose();

        RemoveEvents();

        inputAnswer.Clear();
        currentLevelVo = null;
        currentProgressInfo = null;
    }

    #region Events

    /// <summary>
    /// Every listener added here is removed in RemoveEvents under the same name and handler. A new
    /// event needs an entry in both methods, or the handler stays subscribed after Dispose.
    /// </summary>
    private void RegEvents()
    {
        Reg.EventBus.AddEventListener("click_letter", OnLetterClicked);
        Reg.EventBus.AddEventListener("letter_backspace", OnLetterBackspace);
        Reg.EventBus.AddEventListener("game_will_finish", OnGameWillFinish);
        Reg.EventBus.AddEventListener("game_over", OnGameOver);
        Reg.EventBus.AddEventListener("game_retry", OnGameRetry);
        Reg.EventBus.AddEventListener("click_bomb", OnBomb);
        Reg.EventBus.AddEventListener("click_shuffle", OnShuffle);
        Reg.EventBus.AddEventListener("click_hint", OnHint);
        Reg.EventBus.AddEventListener("next_level_click", OnGotoNextLevel);
        Reg.EventBus.AddEventListener("dilaog_opened", OnDialogOpened);
        Reg.EventBus.AddEventListener("dilaog_all_closed", OnDialogAllClosed);
    }

    /// <summary>
    /// Mirrors RegEvents one for one.
    /// </summary>
    private void RemoveEvents()
    {
        Reg.EventBus.RemoveEventListener("click_letter", OnLetterClicked);
        Reg.EventBus.RemoveEventListener("letter_backspace", OnLetterBackspace);
        Reg.EventBus.RemoveEventListener("game_will_finish", OnGameWillFinish);
        Reg.EventBus.RemoveEventListener("game_over", OnGameOver);
        Reg.EventBus.RemoveEventListener("game_retry", OnGameRetry);
        Reg.EventBus.RemoveEventListener("click_bomb", OnBomb);
        Reg.EventBus.RemoveEventListener("click_shuffle", OnShuffle);
        Reg.EventBus.RemoveEventListener("click_hint", OnHint);
        Reg.EventBus.RemoveEventListener("next_level_click", OnGotoNextLevel);
        Reg.EventBus.RemoveEventListener("dilaog_opened", OnDialogOpened);
        Reg.EventBus.RemoveEventListener("dilaog_all_closed", OnDialogAllClosed);
    }
    #endregion

    public void EnterLevel()
    {
        GameData.TryUpdateWordDictionary(); // 每次进入游戏判断游戏缓存中的单词表是否需要更新

        // Resets the input before the new level's data is read, so no letters carry over from a
        // previous level or a retry.
        inputAnswer.Clear();
        currentAnswerLength = 0;

        // 获取当前关卡的进度信息
        currentLevelOrder = GameData.CurrentLevelOrder;
        currentLevelVo = GameData.GetLevelInfoByOrder(currentLevelOrder);
        currentLevelName = GameData.GetLevelName(currentLevelOrder);
        currentProgressInfo = GameData.LevelProgressInfo;

        // Must run before the views get their data, because OnLetterClicked and UseHint compare
        // against currentAnswerLength.
        UpdateAnswerLength();

        // 显示UI
        gameHud.SetData(currentProgressInfo);
        operateZone.SetData(currentProgressInfo, true);
        previewZone.SetData(currentProgressInfo);

        // On the level-one guide the preview backspace is turned off and the guide is given the
        // progress info. On any other level backspace is turned back on, because the same view is
        // reused across levels.
        bool isGuideInOPZone = UserStrategy.IsFirstLevelGuide(currentLevelOrder);
        if (isGuideInOPZone)
        {
            previewZone.SetEnableBackSpace(false);
            FirstLevelGuide.SetInfo(currentProgressInfo);
        }
        else
        {
            previewZone.SetEnableBackSpace(true);
        }

        //WordAnswerGuide
        answerGuide.Reset();
        // The answer guide is reset first, so it holds only the new level's data.
        answerGuide.SetData(currentLevelVo);

        // 开始播放动画
        gameHud.StartAnimation(false);
        // The HUD animation is stopped and then restarted 0.2 seconds later, which gives each
        // level entry a fresh start of the animation.
        Timer.Schedule(0.2f, () =>
        {
            gameHud.StartAnimation(true);
        }, this);

        // Dialogs, ad loading and guides are triggered after the views are filled, so they appear
        // over a level that is already set up.
        TryShowWifeAppear();

        LoadAd();

        TryShowRateUs();
        TryShowLevelOneGuide(isGuideInOPZone);

        // Level entry is reported both to the platform and to the behaviour tracker, under the
        // level name and not the order.
        Reg.PlatformAPI.ReportRealTimeEvent("level_enter", currentLevelName, string.Empty);
        UserBehaviorUtil.TrackUserBehavior("main", "level_enter", currentLevelName);
    }

    /// <summary>
    /// The operation-zone guide starts 0.5 seconds later, on the cells the operate zone exposes.
    /// </summary>
    private void TryShowLevelOneGuide(bool isGuideInOperationZone)
    {
        if (isGuideInOperationZone)
        { //操作区引导
            Timer.Schedule(0.5f, () =>
            {
                FirstLevelGuide.StartGuide(operateZone.cells, isGuideInOperationZone);
            }, this);
        }

        // 触发特定的引导
        if (currentLevelOrder == 1
            || currentLevelOrder == 5
            || currentLevelOrder == 9
            || currentLevelOrder == 13)
        {
            // Runs only for level orders 1, 5, 9 and 13, whether or not the operation-zone guide
            // is active.
            GuideManager.TriggerGuide();
        }
    }

    //第一次显示老婆的评论
    private void TryShowWifeAppear()
    {
        // Shown at most once per install. The "is_shown_wife" flag is set right after the first
        // display, on a level that GameData marks as husband-arrested.
        if (GameData.IsHusbandArrestedLevel(currentLevelOrder) && !CPlayerPrefs.GetBool("is_shown_wife", false))
        {
            DialogManager.ShowDialog(DialogType.WifeAppearDialog);
            CPlayerPrefs.SetBool("is_shown_wife", true);
        }
    }

    /// <summary>
    /// 加载广告
    /// </summary>
    private void LoadAd()
    {
        // The free-hint reward ad is loaded only when none is loaded yet and the strategy shows
        // the free hint button for this level. The other ads are requested on each entry that
        // their strategy allows.
        if (!AppHintRewardAd.FreeHint.IsLoaded() && UserStrategy.ShouldShowFreeHintBtn(currentLevelOrder))
        {
            AppHintRewardAd.FreeHint.LoadAd();
        }

        if (UserStrategy.ShouldShowLevelClearAd(currentLevelOrder))
        {
            AppHintRewardAd.LevelClear.LoadAd();
        }

        if (UserStrategy.IsChapterEnd(currentLevelOrder))
        {
            AppHintRewardAd.ChapterClear.LoadAd();
        }

        if (UserStrategy.ShouldLoadInterstialAd(currentLevelOrder))
        {
            AppInterstialAd.LoadAd(AdViewIDConstants.Interstitial);
        }
    }

    /// <summary>
    /// Requires currentLevelVo to be set already.
    /// </summary>
    private void UpdateAnswerLength()
    {
        currentAnswerLength = currentLevelVo.LengthOfAnswer;
    }

    #region --------- 事件处理 ---------
    
    /// <summary>
    /// Ignores clicks once the typed count reaches the answer length, so extra taps can never
    /// overfill inputAnswer.
    /// </summary>
    private void OnLetterClicked(AppEvent evt)
    {
        // Example: with an answer length of 5 and 5 letters typed, a sixth click returns here.
        if (inputAnswer.Count >= currentAnswerLength)
        {
            // 长度已达到，不予处理
            return;
        }

        LetterCell letterCell = evt.GetValue<LetterCell>();
        LetterInfo letterInfo = letterCell.Info;
        inputAnswer.Add(letterInfo);    // 添加到输入答案

        previewZone.Append(letterInfo);
        // The operate zone is told about the letter 0.1 seconds after the preview append, through
        // a DOTween sequence, so the preview display can run first.
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.1f);
        seq.AppendCallback(() =>
        {
            operateZone.OnLetterDisplayCompleted(letterInfo);
        });

        // When the last letter is typed, the cells are disabled until the outcome's callback
        // re-enables them. The check itself is delayed 0.1 seconds.
        if (inputAnswer.Count == currentAnswerLength)
        {
            operateZone.SetCellsEnableState(false);

            // 延迟一下再检查
            Timer.Schedule(0.1f, CheckAnswer, this);
        }
    }

    /// <summary>
    /// The event carries the index of the preview slot. Indexes at or past the typed count are
    /// ignored.
    /// </summary>
    private void OnLetterBackspace(AppEvent evt)
    {
        int index = evt.GetValue<int>();
        // After removing the letter, the operate zone receives the whole remaining letter list
        // rather than the index.
        if (index < inputAnswer.Count)
        {
            inputAnswer.BackSpace(index);
            previewZone.OnBackspace(index);
            operateZone.OnCellBackClicked(inputAnswer.Letters);

            Reg.PlatformAPI.ReportEvent("main_page", "undo", currentLevelOrder.ToString());
            UserBehaviorUtil.TrackUserBehavior("main", "back_space", true);
        }
    }

    /// <summary>
    /// Re-entry guard: a second check scheduled while one is still being handled does nothing.
    /// </summary>
    private void CheckAnswer()
    {
        // Check answer in 0.1 second later, avoid the animation lag.
        if (_isHandlingInput)
        {
            return;
        }

        _isHandlingInput = true;

        // Compares the typed word with the level's fixed answer. For dynamic-answer levels the
        // overload swaps in another answer.
        UserAnswerState answerState = CheckUserAnswer(inputAnswer, currentLevelVo.Answer);

        switch (answerState.WordState)
        {
            case WordState.CORRECT_ANSWER:
                HandleCorrectAnswerWord(answerState);
                break;
            case WordState.WRONG_ANSWER:
                HandleWrongAnswerWord(answerState);
                break;
            case WordState.ILLEGAL_WORD:
                HandleIllegalWord();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Records and saves the correct word before any animation, so the progress is stored even if
    /// the animation is interrupted.
    /// </summary>
    private void HandleCorrectAnswerWord(UserAnswerState answerState)
    {
        SoundHelper.CorrectWord();
        currentProgressInfo.AddUserAnswer(answerState);
        GameData.SaveProgress(currentProgressInfo);
        FirstLevelGuide.Clear();

        // game_will_finish is sent and open dialogs are closed before the correct animation
        // starts.
        Reg.EventBus.DispatchEvent("game_will_finish");
        DialogManager.TryToCloseDialog();
        DialogManager.Clear();

        // After the correct animation, game_over is sent with true, which reaches OnGameOver
        // through the listener registered in RegEvents. The input guard is cleared last.
        previewZone.PlayCorrectAnim(() =>
        {
            gameHud.StartAnimation(false);

            answerGuide.Dispose();

            Reg.EventBus.DispatchEvent("game_over", true);
            _isHandlingInput = false;
        });
    }

    /// <summary>
    /// A wrong word is added to the progress states only once. Repeating a word that is already
    /// recorded grants no new reward.
    /// </summary>
    private void HandleWrongAnswerWord(UserAnswerState answerState)
    {
        // The loop breaks on the first state with the same Word and leaves needAdd false. If no
        // state matches, the last comparison leaves it true.
        bool needAdd = false;
        foreach (UserAnswerState item in currentProgressInfo.UserAnswerStates)
        {
            if (item.Word != answerState.Word)
            {
                needAdd = true;
            }
            else
            {
                needAdd = false;
                break;
            }
        }

        // An empty list never enters the loop, so needAdd is forced true here.
        if (currentProgressInfo.UserAnswerStates.Count == 0)
        {
            needAdd = true;
        }

        if (needAdd)
        {
            currentProgressInfo.AddUserAnswer(answerState);
            // Only levels above order 12 award one diamond for a newly recorded wrong word.
            if (currentLevelOrder > 12)
            {
                WrongWordAddDiaAnim.AddDiamonds(1, CurrencyCanvas.GetCoinPosition());
            }
        }

        // Progress is saved even when nothing new was added, and inputAnswer is cleared before the
        // wrong animation starts.
        GameData.SaveProgress(currentProgressInfo);
        inputAnswer.Clear();
        // The animation callback is the only place in this path that clears the input guard and
        // re-enables the cells.
        previewZone.PlayWrongAnim(() =>
        {
            _isHandlingInput = false;
            operateZone.SetCellsEnableState(true);
            SoundHelper.DialogAppear();
            operateZone.OnInputAnswerCleared();

            // The bomb guide is sent at most until the "done_bomb_guide" preference is set, and
            // only on levels the strategy marks as bomb-guide levels.
            if (UserStrategy.IsBombGuideLevel(currentLevelOrder)
                && !CPlayerPrefs.GetBool("done_bomb_guide", false))
            {
                Reg.EventBus.DispatchEvent("trigger_blowup");
            }
        });

        UserBehaviour.Instance.RecordWrongLevel(currentLevelOrder);
        gameHud.ResetHintShakeAnim();
    }

    /// <summary>
    /// An illegal word is not recorded in progress. The input is cleared and the player is told
    /// through a toast and haptics.
    /// </summary>
    private void HandleIllegalWord()
    {
        SoundHelper.Illegal();
        inputAnswer.Clear();
        // Re-enables the cells and clears the input guard after the illegal animation, in the same
        // way as the wrong-word path.
        previewZone.PlayIllegalAnim(() =>
        {
            operateZone.SetCellsEnableState(true);
            _isHandlingInput = false;
            operateZone.OnInputAnswerCleared();
            gameHud.ResetHintShakeAnim();
        });
        if (GameOptions.Instance.IsHapticOn)
        {
            Reg.PlatformAPI.PerformHapticFeedback();
        }

        DialogManager.ShowToast("Not a legal word");
        UserBehaviour.Instance.RecordIllegalLevel(currentLevelOrder);
    }

    /// <summary>
    /// Joins the typed letters into a string through AnswerInfo.Answer and rates that string.
    /// </summary>
    private UserAnswerState CheckUserAnswer(AnswerInfo userAnswer, string correctAnswer)
    {
        return CheckUserAnswer(userAnswer.Answer, correctAnswer);
    }

    /// <summary>
    /// A word missing from GameData.WordListVO.Words is ILLEGAL_WORD whatever the answer is. Only
    /// words in the list are compared with the answer.
    /// </summary>
    private UserAnswerState CheckUserAnswer(string userAnswer, string correctAnswer)
    {
        UserAnswerState userAnswerState = new UserAnswerState { Word = userAnswer };
        WordListVO wordListVO = GameData.WordListVO;
        
        if (wordListVO.Words.Contains(userAnswer))
        {
            // For dynamic-answer levels, the correct answer is taken from UserStrategy using the
            // typed word, and the level is then marked done. This happens only for words in the
            // list.
            if (UserStrategy.IsDnyamicAnswer(currentLevelOrder))
            { // (planA)案件 单词不固定
                correctAnswer = UserStrategy.GetDnaymicAnswer(currentLevelOrder, userAnswer);
                UserStrategy.DoneDnaymicAnswer(currentLevelOrder);
            }

            // string.Equals here is an ordinal, case-sensitive comparison.
            if (userAnswer.Equals(correctAnswer))
            {
                userAnswerState.WordState = WordState.CORRECT_ANSWER;
                return userAnswerState;
            }
            else
            {
                userAnswerState.WordState = WordState.WRONG_ANSWER;
                CheckUserAnswerChar(userAnswer, correctAnswer, userAnswerState);
                return userAnswerState;
            }
        }
        else
        {
            userAnswerState.WordState = WordState.ILLEGAL_WORD;
            return userAnswerState;
        }
    }

    /// <summary>
    /// Gives each position of a wrong word a colour, GREEN for a right place, YELLOW for a letter
    /// present elsewhere and GRAY for an absent letter, and collects the absent letters in
    /// result.uselessLetter. Letters that repeat in the typed word are handled first, so that
    /// YELLOW marks are capped by how many of that letter remain unmatched in the answer.
    /// </summary>
    private void CheckUserAnswerChar(string userAnswer, string correctAnswer, UserAnswerState result)
    {
        // Lists each letter that appears more than once in the typed word, once per letter.
        IEnumerable<char> query = from x in userAnswer
                                    group x by x into c
                                    where c.Count() > 1
                                    select c.Key;

        List<char> repeatedLetters = query.ToList();
        List<char> checkedLetter = new List<char>();
        foreach (char letter in repeatedLetters)
        {
            //这里检测的时候没有考虑到userAnswer ：APPLE    correctAnswer ：GUAVA   得到结果P为灰色
            //结果指针在使用的字母中，仍旧需要判断是否用完了所有可用trialCount(由correctAnswer中的字母数量决定)
            int trialCount = userAnswer.Count(c => c == letter);
            //对正确答案中的字母进行计数统计
            int correctLetterCount = correctAnswer.Count(c => c == letter);
            //对比当正确答案中本单词的次数高于用户输入的次数，跳过检查直接变灰
            if (trialCount < correctLetterCount)
            {
                continue;
            }

            // Gives the positions of this letter in the typed word.
            List<int> letterPositions = Enumerable.Range(0, userAnswer.Count()).Where(k => userAnswer[k] == letter).ToList();

            // Gives the positions of this letter in the answer, scanning the indexes of the typed
            // word, so both words are indexed by the same positions.
            List<int> correctLetterPositions = Enumerable.Range(0, userAnswer.Count()).Where(k => correctAnswer[k] == letter).ToList();

            // A.Except(A.Except(B)) is the set intersection of A and B. The result is the
            // positions where both words have this letter.
            List<int> exactCorrectPositions = correctLetterPositions.Except(correctLetterPositions.Except(letterPositions)).ToList();
            foreach (int item in exactCorrectPositions)
            {
                result.PutCharState(item, ColorState.GREEN);
            }

            // 判断是否 匹配到相应的黄块 与 灰块
            int usedGreenCount = correctLetterPositions.Count() - exactCorrectPositions.Count();

            // 当字母存在，而没有指定位置的时候，黄色
            foreach (var item in letterPositions.Except(correctLetterPositions))
            {
                // usedGreenCount holds the answer positions of this letter that no exact match
                // covered. Example: typed ALLOW, answer HELLO. The L positions are {1,2} and
                // {2,3}, so 2 is GREEN, one answer L is left over, and L at position 1 becomes
                // YELLOW. Any further L would be GRAY.
                if (usedGreenCount > 0)
                {
                    result.PutCharState(item, ColorState.YELLOW);
                    usedGreenCount--;
                }
                else
                {
                    result.PutCharState(item, ColorState.GRAY);
                }
            }

            // Only letters that reach here are skipped by the per-position loop. Letters skipped
            // by the earlier continue are coloured there like single letters.
            checkedLetter.Add(letter);
        }

        // 每次计算前需要重置字段
        result.uselessLetter = string.Empty;

        // Letters already coloured in the first pass are only checked for absence from the answer
        // here. Each of their occurrences is then appended to uselessLetter.
        for (int i = 0; i < userAnswer.Length; i++)
        {
            // 计算字母状态
            if (checkedLetter.Contains(userAnswer[i]))
            {
                // A repeated letter that the answer lacks was made GRAY in the first pass, so only
                // its useless-letter entry is added here.
                if (!correctAnswer.Contains(userAnswer[i]))
                {
                    result.uselessLetter += userAnswer[i];
                }
            }
            else if (userAnswer[i] == correctAnswer[i])
            {
                // A non-repeated letter is GREEN in its right place, otherwise YELLOW if the
                // answer contains it anywhere.
                result.PutCharState(i, ColorState.GREEN);
            }
            else if (correctAnswer.Contains(userAnswer[i].ToString()))
            {
                result.PutCharState(i, ColorState.YELLOW);
            }
            else
            {
                // A letter missing from the answer is both GRAY and useless.
                result.PutCharState(i, ColorState.GRAY);
                result.uselessLetter += userAnswer[i];
            }
        }

        Debug.Log("userAnswer: " + userAnswer + "-" + "correctAnswer: " + correctAnswer);

        // 创建UselessLetter
        if (!string.IsNullOrEmpty(result.uselessLetter))
        {
            // Useless letters go to the operate zone 0.6 seconds later with false as the second
            // argument, which differs from the bomb's true. Progress is saved again at that point.
            Timer.Schedule(0.6f, () =>
            {
                operateZone.SetUselessLetters(result.uselessLetter, false);
                GameData.SaveProgress(currentProgressInfo);
            }, this);
        }
    }

    /// <summary>
    /// Shown only when the strategy allows it for this level and the "is_guide_rateus" preference
    /// is still true, its default. The dialog receives that key.
    /// </summary>
    private void TryShowRateUs()
    {
        // Any one of the two conditions suppresses the dialog.
        if (!UserStrategy.IsShowRateUs(currentLevelOrder) || !CPlayerPrefs.GetBool("is_guide_rateus", true))
        {
            return;
        }

        Timer.Schedule(1.0f, () =>
        {
            RateUsDialogContext context = new RateUsDialogContext("is_guide_rateus");
            DialogManager.ShowDialog(DialogType.RateUsDialog, context);
        }, this);
    }

    private void CheckShowLucky()
    {

    }

    private void OnGameWillFinish(AppEvent evt)
    {
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    private void OnGameOver(AppEvent evt)
    {
        // True when this level is the one right after the highest level passed. Example: with
        // MaxPassedLevel 7 and level 8 cleared, it is true. It is read before GameData.Win runs at
        // the end of the method.
        bool isCleardMaxPassedLv = GameData.MaxPassedLevel + 1 == currentLevelOrder;

        // The level-clear context is built up front because two of the three branches end in a
        // level-clear or wife-saying dialog that needs it.
        LevelClearDialogContext levelContext = new LevelClearDialogContext(currentLevelOrder, currentLevelName, GameData.IsLastLevel(currentLevelOrder), isCleardMaxPassedLv);

        var isHusbandArrested = GameData.IsHusbandArrested(currentLevelOrder);
        var isFindMode = GameData.GetLevelInfoByOrder(currentLevelOrder).isFindeMode();

        // On a first clear of a normal level, neither husband-arrested nor find mode, the diary
        // sentence and the answer are shown in the word animation dialog instead of the
        // level-clear dialog.
        if (isCleardMaxPassedLv && !isHusbandArrested && !isFindMode)
        {
            SoundHelper.DialogAppear();

            DiaryVO diary = GameData.GetCurrentDiaryVo(currentLevelOrder);
            // The answer here is read through GameData.CurrentLevelOrder, not through the cached
            // currentLevelOrder.
            WordAnimDialogContext wordContext = new WordAnimDialogContext(diary.Sentence, GameData.GetLevelInfoByOrder(GameData.CurrentLevelOrder).Answer);

            DialogManager.ShowDialog(DialogType.WordAnimDialog, wordContext);
        }
        else if (!GameData.IsAllPlotEnd(currentLevelOrder) && UserStrategy.IsChapterEnd(currentLevelOrder))
        {
            // At a chapter end, before all plot is over, a diary entry gives a non-random
            // wife-saying dialog. If there is no diary, this falls back to ShowLevelClear.
            DiaryVO diary = GameData.GetCurrentDiaryVo(currentLevelOrder);
            if (diary != null)
            {
                WifeSayingDialogContext context = new WifeSayingDialogContext();
                context.levelClearContext = levelContext;
                context.isRandom = false;

                //avoid wifesaying show before last window hide
                SceneNavigator.ShowTransation(() => DialogManager.ShowDialog(DialogType.WifeSayingDialog, context));
            }
            else
            {
                ShowLevelClear(levelContext);
            }
        }
        else
        {
            ShowLevelClear(levelContext);
        }

        // Both records run after whichever dialog was chosen.
        UserBehaviour.Instance.RecordLevelFinish(currentLevelOrder);

        GameData.Win(currentLevelOrder);
    }

    /// <summary>
    /// A chapter end gives a random wife-saying dialog behind a transition, and any other level
    /// gives the plain level-clear dialog.
    /// </summary>
    private void ShowLevelClear(LevelClearDialogContext levelContext)
    {
        if (UserStrategy.IsChapterEnd(currentLevelOrder))
        {
            WifeSayingDialogContext context = new WifeSayingDialogContext();
            context.levelClearContext = levelContext;
            context.isRandom = true;

            //avoid wifesaying show before last window hide
            SceneNavigator.ShowTransation(() => DialogManager.ShowDialog(DialogType.WifeSayingDialog, context));
        }
        else
        {
            DialogManager.ShowDialog(DialogType.LevelClearDialog, levelContext);
        }
    }

    /// <summary>
    /// 去下一关
    /// </summary>
    private void OnGotoNextLevel(AppEvent evt)
    {
        // Reads the level that GameData now reports as current, so the next level is whatever
        // GameData.CurrentLevelOrder holds at the time of the click.
        LevelVO levelVo = GameData.GetLevelInfoByOrder(GameData.CurrentLevelOrder);

        // Find-mode levels leave for another scene. Other levels reuse this view by calling
        // EnterLevel behind a blind transition.
        if (levelVo.isFindeMode())
        {
            SceneNavigator.GoFindGame(TransitionType.Blind);
        }
        else
        {
            TransitionBase.DoTransition(TransitionType.Blind, () =>
            {
                EnterLevel();
            });
        }
    }

    private void OnGameRetry(AppEvent evt)
    {
    }

    /// <summary>
    /// Only the operate zone is reordered, and the typed input is not changed.
    /// </summary>
    private void OnShuffle(AppEvent evt)
    {
        operateZone.Shuffle();

        Reg.PlatformAPI.ReportEvent("main_page", "click_shuffle", GameData.CurrentLevelOrder.ToString());
        UserBehaviorUtil.TrackUserBehavior("main", "shuffle", true);
    }

    /// <summary>
    /// Removes letters that the answer lacks from the operate zone. If there are none, it falls
    /// back to a bomb-flavoured hint.
    /// </summary>
    private void OnBomb(AppEvent evt)
    {
        string uselessLetter = GetAllUselessLetters();
        if (string.IsNullOrEmpty(uselessLetter))
        {
            // Use Hint instead
            UseHint(true);
            gameHud.UpdateFreeHintUsed();
            return;
        }

        SoundHelper.Button();
        int letterLength;
        // The first bomb in a level removes all but two useless letters, or one letter when two or
        // fewer exist. Later bombs remove one. Example: 5 useless letters, so the first bomb
        // removes 3.
        switch (currentProgressInfo.UseBombCount)
        {
            case 0:
                if (uselessLetter.Length > 2)
                {
                    letterLength = uselessLetter.Length - 2;
                }
                else
                {
                    letterLength = 1;
                }

                break;
            default:
                letterLength = 1;
                break;
        }

        // Takes letters from the start of the useless list, in the order that GetAllUselessLetters
        // built it.
        string lettersToRemove = uselessLetter.Substring(0, letterLength);

        // A free bomb is used before currency. Without either, the shop dialog opens and nothing
        // is removed.
        bool hasFreeBomb = CurrencyManager.GetFreeBombCount() > 0;
        if (hasFreeBomb)
        {
            operateZone.SetUselessLetters(lettersToRemove, true);
            CurrencyManager.SubFreeBomb();
            gameHud.UpdateFreeBombUsed();
            currentProgressInfo.UseBombCount++;
            GameData.SaveProgress(currentProgressInfo);
            UserBehaviour.Instance.RecordUseBomb(currentLevelOrder);

            Reg.PlatformAPI.ReportEvent("main_page", "bomb", "free");
        }
        else
        {
            // The bomb price comes from config and is checked against the current currency amount.
            int costNum = ConfigManager.GetBombCostCount();

            if (CurrencyManager.CurrencyAmount >= costNum) //现金够时
            {
                operateZone.SetUselessLetters(lettersToRemove, true);
                CurrencyManager.Sub(costNum, true);
                currentProgressInfo.UseBombCount++;
                GameData.SaveProgress(currentProgressInfo);
                UserStrategy.RecordUseHintOrBomb();

                Reg.PlatformAPI.ReportEvent("main_page", "click_bomb", GameData.CurrentLevelOrder.ToString());
                UserBehaviorUtil.TrackUserBehavior("main", "use_bomb", true);
            }
            else
            {
                DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"));

                Reg.PlatformAPI.ReportEvent("main_page", "click_bomb", "lack");
            }
        }
    }

    private void OnHint(AppEvent evt)
    {
        UseHint(false);
        gameHud.UpdateFreeHintUsed();
    }

    /// <summary>
    /// Reveals one answer letter, paid by a free bomb when isBomb is set, otherwise by a free hint
    /// or currency. If none is available, the shop opens.
    /// </summary>
    private void UseHint(bool isBomb)
    {
        // Once the hint count reaches the answer length, nothing is spent and nothing is shown.
        if (currentProgressInfo.NumberOfHints >= currentAnswerLength)
        {
            // 如果所有格子都已经提示了，那么已经不能使用提示了
            return;
        }

        SoundHelper.Button();
        bool hasFreeBomb = false;

        // Free bombs count only on the bomb path. A plain hint never uses them.
        if (isBomb)
        {
            hasFreeBomb = CurrencyManager.GetFreeBombCount() > 0;
        }

        // Free hints make the price check below pass whatever the currency amount.
        bool hasFreeHint = CurrencyManager.GetFreeHintCount() > 0;

        // DisplayHint is called without a cost, so it takes the free-bomb branch there.
        if (hasFreeBomb)
        {
            DisplayHint(isBomb);
            gameHud.UpdateFreeBombUsed();

            Reg.PlatformAPI.ReportEvent("main_page", "click_hint", "free");
            UserBehaviorUtil.TrackUserBehavior("main", "use_hint", true);
            Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_search");
        }
        else if (CurrencyManager.CurrencyAmount >= 60 || hasFreeHint)
        {
            // Inside this branch the config price is checked again. If it fails, the shop opens as
            // in the outer else.
            int costNum = ConfigManager.GetHintCoinCount();
            if (hasFreeHint || CurrencyManager.CurrencyAmount >= costNum)
            {
                DisplayHint(isBomb, costNum);
                UserStrategy.RecordUseHintOrBomb();
                Reg.PlatformAPI.ReportEvent("main_page", "click_hint", GameData.CurrentLevelOrder.ToString());
                UserBehaviorUtil.TrackUserBehavior("main", "use_hint", true);
                Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_search");
            }
            else
            {
                DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"));
                Reg.PlatformAPI.ReportEvent("main_page", "click_hint", "lack");
            }
        }
        else
        {
            DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"));
            Reg.PlatformAPI.ReportEvent("main_page", "click_hint", "lack");
        }
    }

    /// <summary>
    /// Finds the first answer index that currentProgressInfo.AppendHints accepts and reveals that
    /// letter. Only then is a free bomb, a free hint or cost taken, and the progress saved.
    /// </summary>
    private void DisplayHint(bool isBomb, int cost = 0)
    {
        string answer = currentProgressInfo.Answer;
        LetterInfo findLetter = new LetterInfo();
        bool somethingFound = false;
        // One LetterInfo is filled in again for each index, and the loop stops at the first index
        // that AppendHints returns true for.
        for (int i = 0; i < currentAnswerLength; i++)
        {
            findLetter.Letter = answer[i];
            findLetter.Index = i;
            findLetter.State = ColorState.HINT;
            if (currentProgressInfo.AppendHints(findLetter))
            {
                somethingFound = true;
                break;
            }
        }
        if (somethingFound)
        {
            // A bomb with no cost spends a free bomb and raises UseBombCount. Otherwise a free
            // hint is spent if one exists, and currency only when none does.
            if (isBomb && cost <= 0)
            {
                CurrencyManager.SubFreeBomb();
                currentProgressInfo.UseBombCount += 1;
            }
            else
            {
                if (CurrencyManager.GetFreeHintCount() > 0)
                {
                    CurrencyManager.AddFreeHint(-1);
                }
                else
                {
                    CurrencyManager.Sub(cost, true);
                }
            }

            GameData.SaveProgress(currentProgressInfo);
            // The reveal animation starts at the bomb or hint button, whichever paid.
            // AfterHintDisplay runs when it ends.
            previewZone.RevealHint(findLetter, isBomb ? gameHud.GetBombButtonPosition() : gameHud.GetHintButtonPosition(), AfterHintDisplay);

            UserBehaviour.Instance.RecordUseHint(currentLevelOrder);

            // 使用提示，TipDialog不再弹出
            CPlayerPrefs.SetBool("used_hint", true);
        }
        else
        {
            Reg.PlatformAPI.ShowToast("No More Hints.");
        }
    }

    /// <summary>
    /// Clears typed letters after a hint, so the revealed letter is not mixed with partial input.
    /// </summary>
    private void AfterHintDisplay()
    {
        inputAnswer.Clear();
        previewZone.ResetNow();
        previewZone.UpdateCursor();
        operateZone.OnInputAnswerCleared();
    }
    #endregion --------- 事件处理 ---------

    private void OnDialogOpened(AppEvent evt)
    {

    }

    private void OnDialogAllClosed(AppEvent evt)
    {

    }

    /// <summary>
    /// 获取操作区内所有无用字母
    /// </summary>
    private string GetAllUselessLetters()
    {
        // Scans every letter of the level and keeps those missing from the answer, duplicates
        // included. Example: letters ABXQY with answer BAY give "XQ".
        string answer = currentProgressInfo.Answer;
        StringBuilder sb = new StringBuilder();
        // The count is cached once from LetterCount before the loop.
        for (int i = 0, count = currentProgressInfo.LetterCount; i < count; i++)
        {
            char letter = currentProgressInfo.Letters[i];
            if (!answer.Contains(letter.ToString()))
            {
                sb.Append(letter);
            }
        }
        return sb.ToString();
    }
}
