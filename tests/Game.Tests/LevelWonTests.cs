using System;
using UnityEngine;
using Xunit;

/// <summary>
/// J8 (level won: diary letters, chapter-end saying, level-clear dialog, coins, Next) and J25 (the
/// interstitial between levels), run through the game as play/ starts it; then UserStrategy's level
/// gates and interstitial rule.
/// </summary>
public class LevelWonTests : IDisposable
{
	public void Dispose()
	{
		Player.Reset();
	}

	/// <summary>
	/// A later launch standing on level current with maxPassed levels passed.
	/// </summary>
	internal static void StartAt(int maxPassed, int current, string intKey = null, int intValue = 0)
	{
		GameHarness.Launch();
		PlayerPrefs.SetInt("usr_max_passed_level", maxPassed);
		PlayerPrefs.SetInt("usr_cur_level", current);
		PlayerPrefs.SetInt("is_all_guides_completed", 0);
		if (intKey != null)
		{
			PlayerPrefs.SetInt(intKey, intValue);
		}
		PlayerPrefs.Save();
		GameHarness.Restart();
	}

	/// <summary>
	/// Home's Play, or, when this process counts the launch as a first one, the opening story whose
	/// third tap opens the level; returns what was printed.
	/// </summary>
	internal static string OpenLevel()
	{
		string s = "";
		for (int i = 0; i < 10; i++)
		{
			string show = GameHarness.Show();
			if (show.Contains("scene: Home"))
			{
				s += GameHarness.Do("tap Play");
			}
			else if (show.Contains("scene: StoryBg"))
			{
				s += GameHarness.Do("tap nextButton");
			}
			else if (show.Contains("scene: Main") || show.Contains("scene: FindGame"))
			{
				break;
			}
			s += GameHarness.Do("wait 4");
		}
		return s;
	}

	internal static string TypeWord(string word)
	{
		string s = "";
		foreach (char c in word)
		{
			s += GameHarness.Do("tap " + c, "wait 0.3");
		}
		return s;
	}

	static string Dialogs()
	{
		string show = GameHarness.Show();
		int i = show.IndexOf("dialogs:");
		return show.Substring(i, show.IndexOf('\n', i) - i);
	}

	[Fact]
	public void FirstClearShowsTheDiaryThenTheLevelClearOfThatLevelPaysAndNextOpensTheNextLevel()
	{
		StartAt(2, 3);
		OpenLevel();
		int coins = CurrencyManager.CurrencyAmount;
		TypeWord("RED");
		GameHarness.Do("wait 2");
		Assert.Equal("dialogs: WordAnimDialog(Clone)", Dialogs());

		GameHarness.Do("wait 5");
		LevelClearDialog clear = UnityEngine.Object.FindObjectOfType<LevelClearDialog>();
		Assert.NotNull(clear);
		Assert.Contains("\"+4\"", GameHarness.Show());
		// The dialog is about the level just cleared, not the one GameData.Win moved on to.
		Assert.Contains("\n  \"3\"", GameHarness.Show());
		Assert.Equal(coins + 4, CurrencyManager.CurrencyAmount);

		string next = GameHarness.Do("tap NEXT", "wait 3");
		Assert.Contains("level_enter / L004_104", next);
		Assert.Contains("\"Level 4\"", GameHarness.Show());
		Assert.Equal("dialogs: -", Dialogs());
	}

	[Fact]
	public void ReplayedChapterEndTellsTheWifeSayingThenTheLevelClear()
	{
		StartAt(12, 10);
		OpenLevel();
		TypeWord("MOUSE");
		GameHarness.Do("wait 5");
		Assert.Equal("dialogs: WifeSayingDialog(Clone)", Dialogs());
		Assert.Contains("Dear diary, he is late again.", GameHarness.Show());

		GameHarness.Do("tap nextButton", "wait 2");
		Assert.Equal("dialogs: LevelClearDialog(Clone)", Dialogs());
		Assert.Contains("\n  \"10\"", GameHarness.Show());
	}

	[Fact]
	public void WatchedChapterClearAdPaysItsBonusOnTopOfTheFirstPassReward()
	{
		StartAt(9, 10);
		OpenLevel();
		int coins = CurrencyManager.CurrencyAmount;
		TypeWord("MOUSE");
		// The whole chapter's letters are found: the diary waits for its close button.
		GameHarness.Do("wait 10", "tap closeButton", "wait 4");
		Assert.Equal(coins + 16, CurrencyManager.CurrencyAmount);

		string ad = GameHarness.Do("tap watchVideoBtn", "wait 5");
		Assert.Contains("ad 3 playing", ad);
		Assert.Equal(coins + 16 + 32, CurrencyManager.CurrencyAmount);
	}

	[Fact]
	public void LevelClearInTheLastChapterOpensWithoutAnError()
	{
		StartAt(211, 212, "is_shown_wife", 1);
		OpenLevel();
		string s = TypeWord("RUSH") + GameHarness.Do("wait 5");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<LevelClearDialog>());
		Assert.DoesNotContain("[exception]", s);
	}

	[Fact]
	public void NextShowsTheDueInterstitialThenTheFindLevel()
	{
		StartAt(14, 15);
		OpenLevel();
		TypeWord("HORSE");
		GameHarness.Do("wait 10");
		string next = GameHarness.Do("tap NEXT", "wait 4");
		Assert.Contains("ad 2 playing", next);
		Assert.Contains("scene: FindGame", GameHarness.Show());
		Assert.True(PlayerPrefs.GetInt("last_show_interstial_time") > 0);
	}

	[Fact]
	public void AnAdFreeUserGetsNoInterstitial()
	{
		StartAt(14, 15);
		Android.UnityPlayerActivity.RemoveAdsUnlocked = true;
		OpenLevel();
		TypeWord("HORSE");
		GameHarness.Do("wait 10");
		string next = GameHarness.Do("tap NEXT", "wait 4");
		Assert.DoesNotContain("ad 2", next);
		Assert.Contains("scene: FindGame", GameHarness.Show());
	}

	[Fact]
	public void InterstitialRuleFollowsTheIntervalAndTheLevelBands()
	{
		StartAt(20, 18);
		int now = TimeUtil.GetCurentUnixTimeStamp();
		PlayerPrefs.SetInt("last_show_interstial_time", now - 30);
		Assert.False(UserStrategy.ShouldShowInterstialAd(18));
		Assert.True(UserStrategy.ShouldLoadInterstialAd(18));

		PlayerPrefs.SetInt("last_show_interstial_time", now - 300);
		Assert.True(UserStrategy.ShouldShowInterstialAd(18));
		Assert.False(UserStrategy.ShouldShowInterstialAd(17));
		Assert.False(UserStrategy.ShouldShowInterstialAd(9));
		Assert.True(UserStrategy.ShouldShowInterstialAd(31));
		Assert.False(UserStrategy.ShouldShowInterstialAd(101));

		// A shown interstitial starts the interval again.
		CPlayerPrefs.RecordInterstialShowTime();
		Assert.False(UserStrategy.ShouldShowInterstialAd(18));
	}

	[Fact]
	public void LevelGatesOfButtonsAdsGuidesAndChapterEnds()
	{
		StartAt(1, 2);
		Assert.False(UserStrategy.ShouldShowBombBtn(4));
		Assert.True(UserStrategy.ShouldShowBombBtn(5));
		Assert.False(UserStrategy.ShouldShowHintBtn(8));
		Assert.True(UserStrategy.ShouldShowHintBtn(9));
		Assert.False(UserStrategy.ShouldShowFreeHintBtn(9));
		Assert.True(UserStrategy.ShouldShowFreeHintBtn(10));

		Assert.False(UserStrategy.ShouldShowLevelClearAd(9));
		Assert.True(UserStrategy.ShouldShowLevelClearAd(10));
		Assert.True(UserStrategy.ShouldShowLevelClearAd(17));
		Assert.False(UserStrategy.ShouldShowLevelClearAd(18));

		Assert.True(UserStrategy.IsFirstLevelGuide(2));
		Assert.True(UserStrategy.IsBombGuideLevel(4));
		Assert.True(UserStrategy.IsChapterEnd(10));
		Assert.False(UserStrategy.IsChapterEnd(11));
		Assert.False(UserStrategy.IsChapterEnd(215));
		Assert.True(UserStrategy.IsChapterEnd(220));
	}
}
