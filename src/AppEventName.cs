/// <summary>
/// String names for app-wide events, each a compile-time constant whose text is copied into every
/// referencing assembly, so changing a value also means rebuilding those callers. Most values are
/// lower snake_case, while OnWrongEvent, OnMatchedPositionEvent and OnAnswerMatched use their
/// member names as their text. The ad group gives each of free coins, level clear, chapter clear,
/// shop ad and lucky spin four states: loaded, rewarded, closed and clicked. Payment has succeed,
/// failed and retry. The rest cover level flow, letter and tool clicks, story, guide, dialog,
/// rating and gift-code events.
/// </summary>
public static class AppEventName
{
	public const string CurrencyAmountChanged = "currency_amount_changed";

	public const string MaxPassedLevelChanged = "max_passed_level_changed";

	public const string EnterLevel = "enter_level";

	public const string GameWillFinish = "game_will_finish";

	public const string GameOver = "game_over";

	public const string GameRetry = "game_retry";

	public const string ClickLetter = "click_letter";

	public const string LetterBackspace = "letter_backspace";

	public const string ClickBomb = "click_bomb";

	public const string ClickShuffle = "click_shuffle";

	public const string ClickHint = "click_hint";

	public const string NextLevelClick = "next_level_click";

	public const string GetReward = "get_reward";

	public const string OnEndStoryComplete = "on_end_story_complete";

	public const string OnBeginStoryComplete = "on_begin_story_complete";

	public const string OnWrongEvent = "OnWrongEvent";

	public const string OnMatchedPositionEvent = "OnMatchedPositionEvent";

	public const string OnAnswerMatched = "OnAnswerMatched";

	public const string MoveNextGuideLetter = "move_next_guide_letter";

	public const string TriggerBlowUp = "trigger_blowup";

	public const string AllGuidesCompleted = "all_guides_completed";

	public const string ClickDiaryEntry = "click_diary_entry";

	public const string DialogOpened = "dilaog_opened";

	public const string DialogAllClosed = "dilaog_all_closed";

	public const string WhichHowToPlayAnimToPlay = "which_how_to_play_anim_to_play";

	public const string UpdateRateStar = "update_rate_star";

	public const string WhereOrNotFirstClick = "where_or_not_first_click";

	public const string GIFT_CODE_COMPLETED = "gift_code_completed";

	public const string FreeCoinsLoaded = "freecoins_loaded";

	public const string FreeCoinsRewarded = "freecoins_rewarded";

	public const string FreeCoinsClosed = "freecoins_closed";

	public const string FreeCoinsClicked = "freecoins_clicked";

	public const string LevelClearLoaded = "levelclear_loaded";

	public const string LevelClearRewarded = "levelclear_rewarded";

	public const string LevelClearClosed = "levelclear_closed";

	public const string LevelClearClicked = "levelclear_clicked";

	public const string ChapterClearLoaded = "chapterclear_loaded";

	public const string ChapterClearRewarded = "chapterclear_rewarded";

	public const string ChapterClearClosed = "chapterclear_closed";

	public const string ChapterClearClicked = "chapterclear_clicked";

	public const string ShopAdLoaded = "shopads_loaded";

	public const string ShopAdRewarded = "shopads_rewarded";

	public const string ShopAdClosed = "fshopads_closed";

	public const string ShopAdClicked = "shopads_clicked";

	public const string LuckySpinLoaded = "luckyspin_loaded";

	public const string LuckySpinRewarded = "luckyspin_rewarded";

	public const string LuckySpinClosed = "luckyspin_closed";

	public const string LuckySpinClicked = "luckyspin_clicked";

	public const string PaymentSucceed = "payment_succeed";

	public const string PaymentFailed = "payment_failed";

	public const string PaymentRetry = "payment_retry";
}
