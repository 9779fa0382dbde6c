/// <summary>
/// Maps in-game events to standard Facebook app event name strings, so that hint use, level wins at
/// 15, 25 and 50, free hints, double rewards, level rewards, and ad clicks and impressions are each
/// recorded under a predefined event name.
/// </summary>
public class FbAppEventConstants
{
	public const string EVENT_USE_HINT = "fb_mobile_search";
	public const string EVENT_USE_HINT_CONSUME = "fb_mobile_content_view";
	public const string EVENT_LEVEL_WIN = "fb_mobile_complete_registration";
	public const string EVENT_LEVEL_WIN_15 = "fb_mobile_add_payment_info";
	public const string EVENT_LEVEL_WIN_25 = "fb_mobile_rate";
	public const string EVENT_LEVEL_WIN_50 = "fb_mobile_level_achieved";
	public const string EVENT_FREE_HINT = "fb_mobile_achievement_unlocked";
	public const string EVENT_DOUBLE_REWARD = "fb_mobile_add_to_wishlist";
	public const string EVENT_LEVEL_REWARD = "fb_mobile_tutorial_completion";
	public const string EVENT_AD_CLICKED = "fb_mobile_add_to_cart";
	public const string EVENT_AD_IMPRESSION = "fb_mobile_initiated_checkout";
}
