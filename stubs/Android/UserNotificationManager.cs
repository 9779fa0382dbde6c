// Stand-in for the game's Java notification class UserNotificationManager: the on/off switch is kept, the rest is printed.
namespace Android
{
	public static class UserNotificationManager
	{
		private static bool notificationOn = true;

		public static bool isNotificationOn()
		{
			return notificationOn;
		}

		public static void setIsNotificationOn(int isOn)
		{
			notificationOn = isOn != 0;
			PhoneSide.Print("notifications " + (notificationOn ? "on" : "off"));
		}

		/// <summary>
		/// The app is opened by the launcher, never by a notification.
		/// </summary>
		public static bool shouldOpenWordPage()
		{
			return false;
		}

		public static void recordFirstOperationFromNtf()
		{
			PhoneSide.Print("record first operation from notification");
		}

		public static void recordCurrentStatus(int wrong, int illegal, int hint, int balance, int levelOrder, string answer, string letters, int nextUnLockToolLevel, string nextUnLockToolName, int bombs)
		{
			PhoneSide.Print(string.Format("record status: level {0} answer {1} letters {2} wrong {3} illegal {4} hints {5} coins {6} bombs {7} next tool {8} at {9}",
				levelOrder, answer, letters, wrong, illegal, hint, balance, bombs, nextUnLockToolName, nextUnLockToolLevel));
		}
	}
}
