// Stand-in for the game's Java ad class UnityAdBridge: ads load and play over a little simulated time and answer to the "AndroidAdBridge" object.
using System.Collections.Generic;

namespace Android
{
	public static class UnityAdBridge
	{
		/// <summary>
		/// The interstitial's view id; every other id is a rewarded video.
		/// </summary>
		private const int Interstitial = 2;
		private const float LoadSeconds = 1f;
		private const float PlaySeconds = 3f;
		private const string Receiver = "AndroidAdBridge";

		private static readonly HashSet<int> loading = new HashSet<int>();
		private static readonly HashSet<int> loaded = new HashSet<int>();

		static UnityAdBridge()
		{
			PhoneSide.OnReset(() =>
			{
				loading.Clear();
				loaded.Clear();
			});
		}

		public static void logMsg(string msg)
		{
			PhoneSide.Print("log: " + msg);
		}

		public static void loadAd(int viewId)
		{
			if (loaded.Contains(viewId) || loading.Contains(viewId))
			{
				return;
			}
			loading.Add(viewId);
			PhoneSide.After(LoadSeconds, () =>
			{
				if (loading.Remove(viewId))
				{
					loaded.Add(viewId);
					PhoneSide.Send(Receiver, "OnAdLoaded", viewId.ToString());
				}
			});
		}

		public static void showAd(int viewId)
		{
			string id = viewId.ToString();
			if (!loaded.Remove(viewId))
			{
				PhoneSide.Print("ad " + id + " not loaded");
				PhoneSide.Send(Receiver, "OnAdFailure", id);
				return;
			}
			PhoneSide.Print("ad " + id + " playing");
			PhoneSide.Send(Receiver, "OnVideoShown", id);
			PhoneSide.After(PlaySeconds, () =>
			{
				PhoneSide.Print("ad " + id + " finished");
				if (viewId != Interstitial)
				{
					PhoneSide.Send(Receiver, "OnAdRewarded", id);
				}
				PhoneSide.Send(Receiver, "OnAdClosed", id);
				PhoneSide.Send(Receiver, "OnVideoClosed", id);
			});
		}

		public static bool isAdLoaded(int viewId)
		{
			return loaded.Contains(viewId);
		}

		/// <summary>
		/// Asked just before showing: answers whether the ad is loaded, and starts loading one when it
		/// is not, so a later try can show.
		/// </summary>
		public static bool isAdLoadedWhenShow(int viewId)
		{
			if (loaded.Contains(viewId))
			{
				return true;
			}
			loadAd(viewId);
			return false;
		}

		/// <summary>
		/// After a video closes the next one is loaded.
		/// </summary>
		public static bool isLoadAdOnVideoClose(int viewId)
		{
			return true;
		}
	}
}
