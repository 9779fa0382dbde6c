/*
 * Static rules for a player's progress: launch and spin counts kept in CPlayerPrefs, which levels
 * show ads, guides and buttons, reward amounts taken from server triggers with local fallbacks,
 * and the changing answer of level 4. The static constructor counts one launch and loads the spin
 * count the first time the class is used. Server triggers from ConfigManager replace local
 * defaults where present. Interstitial ads combine a time gap since the last showing with level
 * tiers.
 */
using UnityEngine;

public class UserStrategy
{
	private static int launchCount;
	private static int spinnedCount;

	public static string TestUserGroup = "A";
	
	static UserStrategy()
	{
		// Runs once per process on first access, so each app run counts as one launch unless
		// Launch is called again.
		Launch();
		spinnedCount = CPlayerPrefs.GetInt("us_lucky_spinned", 0);
				
	}

	public static bool IsFirstLaunch()
	{
		// launchCount is at least 1 after the static constructor, so this is true only on the
		// first recorded launch.
		return launchCount <= 1;
	}

	public static bool IsFirstLuckySpin()
	{
		return spinnedCount == 0;
	}

	public static int CalculateAnimCoinsFinishPage(int coins)
	{
		// Clamps to 5..20: 3 coins animate as 5, and 30 as 20.
		return Mathf.Max(Mathf.Min(coins, 20), 5);
	}

	public static int CalculateAnimDiamond(int diamond)
	{
		// Clamps to 3..8: 1 diamond animates as 3, and 12 as 8.
		return Mathf.Min(Mathf.Max(diamond, 3), 8);
	}

	public static void MarkSpinned()
	{
		spinnedCount++;
		CPlayerPrefs.SetInt("us_lucky_spinned", spinnedCount);
		CPlayerPrefs.Save();
	}

	public static void Launch()
	{
		launchCount = CPlayerPrefs.GetInt("us_launch_count", 0) + 1;
		// Only the first launch stores its time, as DateTime ticks that GetFirstLaunchTime reads
		// back.
		if (launchCount == 1)
		{
			CPlayerPrefs.SetString("us_first_launch_time", System.DateTime.Now.Ticks.ToString());
		}
		CPlayerPrefs.SetInt("us_launch_count", launchCount);
		CPlayerPrefs.Save();
	}

	public static System.DateTime GetFirstLaunchTime()
	{
		string value = CPlayerPrefs.GetString("us_first_launch_time");

		if (string.IsNullOrEmpty(value))
		{
			// With no stored time, the current time stands in as the first launch.
			return System.DateTime.Now;
		}
		else
		{
			long timeInTicks = System.Convert.ToInt64(value);
			return new System.DateTime(timeInTicks);
		}
	}


	public static bool ShouldShowLevelClearAd(int levelOrder)
	{
		if (IsControlByServer())
		{
			// With a levelReward trigger, the level must exceed 10 and its last digit must appear
			// in the server array.
			return levelOrder > 10 && ShouldShowLevelRewardAdByServer(levelOrder);
		}
		else
		{
			if (levelOrder < 10)
			{
				return false;
			}
			else
			{
				// Local rule: level 12 shows an ad (remainder 2), 13 does not, and 20 does
				// (remainder 0).
				int remainder = levelOrder % 10;
				return remainder == 2 || remainder == 4 || remainder == 7 || remainder == 9 || remainder == 0;
			}
		}
	}
	
	
	// 关卡打乱
	public static bool ShouldShuffle(int levelOrder)
	{
		return true;
	}
	

	
	public static int GetLevelClearRewardCount()
	{
		int watchAdBonus = 25;
		if(ConfigManager.GetTrigger("levelReward") != null)
		{
			SimpleJSON.JSONNode jsonObj = ConfigManager.GetTrigger("levelReward");
			watchAdBonus = (jsonObj != null) ? jsonObj["watch_ad_bonus"].AsInt : 25;
		}
		
		return watchAdBonus;
		
	}
	
	public static bool IsChapterEnd(int levelOrder)
	{
		ChapterInfo chapterInfo = GameData.GetChapterByLevelOrder(levelOrder);
		ChapterInfo lastChapter = GameData.GetLastChapter();
		
		// In the last chapter every tenth level, such as 40, counts as an end. In other chapters
		// only the chapter's EndLevelOrder does.
		if(chapterInfo.Index == lastChapter.Index)
		{
			return levelOrder % 10 == 0;
		}
		else
		{
			return chapterInfo.EndLevelOrder == levelOrder;
		}
	}
	
	public static int GetChapterClearRewardCount()
	{
		int watchAdBonus = 16;
		if(ConfigManager.GetTrigger("chapter") != null)
		{
			SimpleJSON.JSONNode jsonObj = ConfigManager.GetTrigger("chapter");
			watchAdBonus = (jsonObj != null) ? jsonObj["clear_reward"].AsInt : 16;
		}
		
		return watchAdBonus;
		
	}
	
	public static int GetChapterRewardMultiple()
	{
		// Gives 2 when there is no levelReward trigger, and otherwise the trigger's
		// chapter_multiple value.
		int multiple = 2;
		if(ConfigManager.GetTrigger("levelReward") != null)
		{
			SimpleJSON.JSONNode jsonObj = ConfigManager.GetTrigger("levelReward");
			multiple = (jsonObj != null) ? jsonObj["chapter_multiple"].AsInt : 3;
		}
		
		return multiple;
		
	}
	
	private static bool IsControlByServer()
	{
		// The mere presence of the levelReward trigger decides which level-clear ad rule applies.
		return ConfigManager.GetTrigger("levelReward") != null;
	}
	
	private static bool ShouldShowLevelRewardAdByServer(int levelOrder)
	{
		bool result = false;
		try
        {
            // The trigger is cast to an array; if the cast or a read fails, the empty catch leaves
            // result false.
            SimpleJSON.JSONArray levelRewardAds = (SimpleJSON.JSONArray)ConfigManager.GetTrigger("levelReward");

            if (levelRewardAds != null)
            {
                foreach (SimpleJSON.JSONNode item in levelRewardAds)
                {
                    if(levelOrder % 10 == item.AsInt)
					{
						result = true;
						break;
					}
                }
            }
        }
        catch(System.Exception)
        {
        }
		
		return result;
	}
	
	public static bool ShouldShowInterstialAd(int levelOrder) 
	{
		// When the interval check is enabled, too short a gap since the last interstitial blocks
		// it before the level tiers are checked.
		if(ConfigManager.GetInterstialIntervalEnable() == 1)
        {
			if(!IsOverInterstialInterval())
			{
				return false;
			}
        }
		
		System.Collections.Generic.List<AdMultipleInfo> result = GetInterstialTimesMultiple();
		
		return ShouldShowInterstialAdByLevel(levelOrder, result);
	}
	
	public static bool ShouldLoadInterstialAd(int level) 
	{
		// Applies only the level tiers, without the time gap.
		System.Collections.Generic.List<AdMultipleInfo> result = GetInterstialTimesMultiple();
		return ShouldShowInterstialAdByLevel(level, result);
	}
	
	
	private static System.Collections.Generic.List<AdMultipleInfo> GetInterstialTimesMultiple()
	{
		SimpleJSON.JSONNode jsonObj = ConfigManager.GetTrigger("interstial");
        if (jsonObj != null)
        {
			System.Collections.Generic.List<AdMultipleInfo> result = new System.Collections.Generic.List<AdMultipleInfo>();
			SimpleJSON.JSONArray array = jsonObj["multiple"].AsArray;
			for(int i = 0; i < array.Count; i++)
			{
				SimpleJSON.JSONNode node = array[i];
				if(node != null)
				{
					result.Add(new AdMultipleInfo(){Level = node["level"].AsInt, Times = node["times"].AsInt});
				}
			}
			
			return result;
        }
        else
        {
			// Fallback tiers used when no interstitial trigger is configured.
			System.Collections.Generic.List<AdMultipleInfo> result = new System.Collections.Generic.List<AdMultipleInfo>();
			result.Add(new AdMultipleInfo(){Level = 10, Times = 50});
			result.Add(new AdMultipleInfo(){Level = 30, Times = 3});
			result.Add(new AdMultipleInfo(){Level = 100, Times = 1});
			return result;
        }
		
	}
	
	private static bool ShouldShowInterstialAdByLevel(int levelOrder, System.Collections.Generic.List<AdMultipleInfo> result) 
	{
		if(result == null || result.Count == 0)
		{
			return false;
		}
		
		// Sorting ascending makes the first tier whose Level is not below levelOrder apply. With
		// the fallback tiers, levels up to 10 need a multiple of 50, so none show; level 15 falls
		// in the 30 tier and shows, since 15 % 3 == 0; and levels 31 to 100 show every time.
		result.Sort(delegate(AdMultipleInfo x, AdMultipleInfo y)
        {
            return x.Level.CompareTo(y.Level);
        });
		
		foreach(AdMultipleInfo info in result)
		{
			if(levelOrder <= info.Level)
			{
				return levelOrder % info.Times == 0;
			}
		}
		
		// Levels above the highest tier never show.
		return false;
	}

	// 炸一炸 - level 5
	public static bool ShouldShowBombBtn(int levelOrder)
	{
		return levelOrder > 5 - 1;
	}

	// 提示 - level 9
	public static bool ShouldShowHintBtn(int levelOrder)
	{
		return levelOrder > 9 - 1;
	}

	// 提示广告 - level 10
	public static bool ShouldShowFreeHintBtn(int levelOrder) 
	{
		return levelOrder > 10 - 1;
	}

	public static bool IsShowRateUs(int levelOrder)
	{
		// Shown only at these four levels, and only until RecordRated sets the flag to false.
		return (levelOrder == 22 || levelOrder == 51 || levelOrder == 101 || levelOrder == 201) && CPlayerPrefs.GetBool("is_guide_rateus", true);
	}

	public static void RecordRated()
	{
		CPlayerPrefs.SetBool("is_guide_rateus", false);
		CPlayerPrefs.Save();
	}

	// 提示、炸彈廣告
	public static bool ShouldLoadFreeHint(int levelOrder)
	{
		return levelOrder > 3;
	}

	public static void RecordUseHintOrBomb()
	{
		// Increments the stored count of hint and bomb uses by one.
		int useCount = CPlayerPrefs.GetInt("use_hint_and_bomb_count", 0);
		CPlayerPrefs.SetInt("use_hint_and_bomb_count", useCount + 1);
	}

	public static string GetTestUserGroup()
	{
		return Reg.PlatformAPI.GetTestUserGroup("134");
	}

	public static bool IsFirstLevelGuide(int level)
	{
		return level == 2;
	}

	public static bool IsBombGuideLevel(int level)
	{
		return level == 4;
	}

	public static bool IsDnyamicAnswer(int level)
	{
		return level == 4;
	}

	public static void DoneDnaymicAnswer(int level)
	{
		CPlayerPrefs.SetBool("is_dynamic_answer_level_" + level, true);
		CPlayerPrefs.Save();
	}

	public static string GetDnaymicAnswer(int level, string current)
	{
		// Before DoneDnaymicAnswer marks level 4, each call picks from current ("CAT" gives "EAT",
		// "DOG" gives "CAT") and stores the pick, overwriting any earlier one. After marking, the
		// stored pick is returned. Other levels return current unchanged.
		string answer = current;
		if (!CPlayerPrefs.GetBool("is_dynamic_answer_level_" + level, false))
		{
			switch (level)
			{
				case 4:
					answer = current.Contains("C") ? "EAT" : "CAT";
					CPlayerPrefs.SetString("dynamic_answer_level_" + level, answer);
					CPlayerPrefs.Save();
					break;
			}
		}
		else
		{
			switch (level)
			{
				case 4:
					answer = CPlayerPrefs.GetString("dynamic_answer_level_" + level);
					break;
			}
		}

		return answer;
	}

	public static void DoneBombGuide()
	{
		CPlayerPrefs.SetBool("done_bomb_guide", true);
		CPlayerPrefs.Save();
	}

	public static void DoneColorClickGuide()
	{
	}
	
	public static bool IsOverInterstialInterval()
	{
		int lastShowTime = CPlayerPrefs.GetInt("last_show_interstial_time", 0);
		// Compares the difference between Unix timestamps with the configured interval. With
		// nothing recorded, the stored 0 makes the gap equal to the whole current timestamp.
		return TimeUtil.GetCurentUnixTimeStamp() - lastShowTime > ConfigManager.GetInterstialInterval();
	}
	
	public static void RecordInterstialShowTime()
	{
		CPlayerPrefs.SetInt("last_show_interstial_time", TimeUtil.GetCurentUnixTimeStamp());
		PlayerPrefs.Save();
	}
	
	
}
