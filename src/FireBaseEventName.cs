/// <summary>
/// Four event-name strings of the kind ReportEventByFireBase takes as eventName; two are
/// capitalized.
/// </summary>
public static class FireBaseEventName
{
	public const string EVENT_LEVEL_FINISH = "level_finish";

	public const string EVENT_USER_BEHAVIOR = "user_behavior";

	public const string EVENT_PLAY_FEEDBACK = "Play_feedback";

	public const string EVENT_SETTING_GIFT_CODE = "Setting_giftcode";
}
