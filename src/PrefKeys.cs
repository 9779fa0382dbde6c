/// <summary>
/// Key strings under which user currency, level progress, tool counts, guide flags, feedback
/// inputs, audio and haptic options and launch data are stored. Data is found by the value, not the
/// member name, so USER_CURRENCY_AMOUNT is usr_coins and LAUNCH_COUNT is us_launch_count; changing
/// any value leaves data saved under the old text unreachable. Every value is distinct.
/// PREF_KEY_IS_DONE_DYNAMIC_ANSWER_LEVEL_ and PREF_KEY_DYNAMIC_ANSWER_LEVEL_ end in an underscore
/// and read as prefixes rather than whole keys.
/// </summary>
public static class PrefKeys
{
	public const string USER_CURRENCY_AMOUNT = "usr_coins";

	public const string USER_CURRENT_LEVEL = "usr_cur_level";

	public const string USER_MAX_PASSED_LEVEL = "usr_max_passed_level";

	public const string USER_FREE_BOMB_COUNT = "user_free_bomb_count";

	public const string USER_FREE_HINT_COUNT = "user_free_hint_count";

	public const string USE_HINT_AND_BOMD_COUNT = "use_hint_and_bomb_count";

	public const string LAST_SHOW_INTERSTIAL_TIME = "last_show_interstial_time";

	public const string IS_GUIDE_RATEUS = "is_guide_rateus";

	public const string IS_FREE_COIN_REMIND_SHOW = "is_free_coin_remind_show";

	public const string IS_FIRST_OPEN_LEVEL = "is_first_open_level";

	public const string IS_SHOWN_WIFE = "is_shown_wife";

	public const string PREF_KEY_GUIDED_DIARY = "guided_diary";

	public const string PREF_KEY_USED_HINT = "used_hint";

	public const string PREF_KEY_DONE_BOMB_GUIDE = "done_bomb_guide";

	public const string PREF_KEY_DONE_BOMB_CLICK_GUIDE = "done_bomb_click_guide";

	public const string IS_ALL_GUIDES_COMPLETED = "is_all_guides_completed";

	public const string IS_SHOWN_FIND_GUIDE = "is_shown_find_guide";

	public const string PREF_KEY_IS_DONE_DYNAMIC_ANSWER_LEVEL_ = "is_dynamic_answer_level_";

	public const string PREF_KEY_DYNAMIC_ANSWER_LEVEL_ = "dynamic_answer_level_";

	public const string FEEDBACK_INPUT_NAME = "feedback_user_name";

	public const string FEEDBACK_INPUT_EMAIL = "feedback_user_email";

	public const string OPTIONS_BG_MUSIC_ON = "options_bg_music_on";

	public const string OPTIONS_BUTTON_SOUND_ON = "options_button_sound_on";

	public const string OPTIONS_HAPTIC_ON = "options_haptic_on";

	public const string LAUNCH_COUNT = "us_launch_count";

	public const string FIRST_LAUNCH_TIME = "us_first_launch_time";

	public const string LUCKY_SPINNED = "us_lucky_spinned";
}
