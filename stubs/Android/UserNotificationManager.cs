// Stand-in for the game's Java notification class UserNotificationManager: the on/off switch is kept, the rest is printed.
using System.IO;
using UnityEngine;

namespace Android
{
	public static class UserNotificationManager
	{
		// The phone keeps the switch in its own storage: a file "notifications_off" in the data folder while off.
		private static string OffFile
		{
			get { return Path.Combine(Application.persistentDataPath, "notifications_off"); }
		}

		public static bool isNotificationOn()
		{
			return !File.Exists(OffFile);
		}

		public static void setIsNotificationOn(int isOn)
		{
			bool notificationOn = isOn != 0;
			if (notificationOn)
			{
				File.Delete(OffFile);
			}
			else
			{
				File.WriteAllText(OffFile, "off");
			}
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
