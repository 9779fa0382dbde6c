// Stand-in for the game's Java analytics class FirebaseAnalyticsHelper: events are printed, one line each.
namespace Android
{
	public static class FirebaseAnalyticsHelper
	{
		public static void sendEvent(string eventName, string paramsJson)
		{
			PhoneSide.Print(string.Format("firebase event: {0} {1}", eventName, paramsJson));
		}
	}
}
