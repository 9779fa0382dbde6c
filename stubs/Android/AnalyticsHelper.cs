// Stand-in for the game's Java analytics class AnalyticsHelper: events are printed, one line each.
namespace Android
{
	public static class AnalyticsHelper
	{
		public static void sendEvents(string category, string action, string label)
		{
			PhoneSide.Print(string.Format("event: {0} / {1} / {2}", category, action, label));
		}

		public static void sendRealTimeEvents(string category, string action, string label)
		{
			PhoneSide.Print(string.Format("real-time event: {0} / {1} / {2}", category, action, label));
		}

		/// <summary>
		/// No A/B test runs here: every user is in group "A", the game's own default.
		/// </summary>
		public static string getTestUserGroup(string testId)
		{
			return "A";
		}
	}
}
