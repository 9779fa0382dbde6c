/*
 * Plays word levels to their end through the running game and checks what follows a clear: diary
 * or saying dialogs, the level-clear dialog and its coins, Next into the next level, and
 * interstitials. The last two tests call UserStrategy's rules directly. OpenLevel and TypeWord are
 * shared with the other test classes, which type answers the same way.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The level won (diary letters, chapter-end saying, level-clear dialog, coins, Next) and the
/// interstitial between levels, run through the game as play/ starts it; then UserStrategy's level
/// gates and interstitial rule.
/// </summary>
public class LevelWonTests
{
	/// <summary>
	/// Home's Play into the current level; returns what was printed.
	/// </summary>
	internal static string OpenLevel()
	{
		// The 4-second wait lets the level scene load before anything taps it.
		return GameHarness.Do("tap Play", "wait 4");
	}

	/// <summary>
	/// Taps each letter tile by its label, waiting 0.3 seconds between letters, and joins what the
	/// taps printed so that callers can search it, e.g. for [exception] or haptic lines.
	/// </summary>
	internal static string TypeWord(string word)
	{
		string s = "";
		foreach (char c in word)
		{
			s += GameHarness.Do("tap " + c, "wait 0.3");
		}
		return s;
	}

	[Fact]
	public void FirstClearShowsTheDiaryThenTheLevelClearOfThatLevelPaysAndNextOpensTheNextLevel()
	{
		GameHarness.StartAt(3, guidesDone: false);
		OpenLevel();
		// Read after the level opens, so only what the clear pays is counted: 4 coins here.
		int coins = CurrencyManager.CurrencyAmount;
		TypeWord("RED");
		GameHarness.Do("wait 2");
		Assert.Equal("dialogs: WordAnimDialog(Clone)", GameHarness.Dialogs());

		GameHarness.Do("wait 5");
		LevelClearDialog clear = UnityEngine.Object.FindObjectOfType<LevelClearDialog>();
		Assert.NotNull(clear);
		Assert.Contains("\"+4\"", GameHarness.Show());
		// The dialog is about the level just cleared, not the one GameData.Win moved on to.
		Assert.Contains("\n  \"3\"", GameHarness.Show());
		Assert.Equal(coins + 4, CurrencyManager.CurrencyAmount);

		// Next is checked by the event line it prints and by the label of level 4.
		string next = GameHarness.Do("tap NEXT", "wait 3");
		Assert.Contains("level_enter / L004_104", next);
		Assert.Contains("\"Level 4\"", GameHarness.Show());
		Assert.Equal("dialogs: -", GameHarness.Dialogs());

		// A letter twice in the answer: HILL's second L uncovers the l of "late".
		GameHarness.StartAt(5);
		OpenLevel();
		TypeWord("HILL");
		// Right after the last letter the l is not uncovered yet; it appears during the following
		// 4 seconds.
		Assert.DoesNotContain("\n  \"l\"", GameHarness.Show());
		GameHarness.Do("wait 4");
		Assert.Contains("\n  \"l\"", GameHarness.Show());
	}

	[Fact]
	public void ReplayedChapterEndTellsTheWifeSayingThenTheLevelClear()
	{
		// With 12 levels passed, level 10 is a replay, and its chapter end shows the wife's
		// saying.
		GameHarness.StartAt(10, 100, false, 12);
		OpenLevel();
		TypeWord("MOUSE");
		GameHarness.Do("wait 5");
		Assert.Equal("dialogs: WifeSayingDialog(Clone)", GameHarness.Dialogs());
		Assert.Contains("Dear diary, he is late again.", GameHarness.Show());

		// The level-clear dialog waits for the blinds to close.
		GameHarness.Do("tap nextButton");
		Assert.DoesNotContain("LevelClearDialog", GameHarness.Dialogs());
		GameHarness.Do("wait 1");
		Assert.Equal("dialogs: LevelClearDialog(Clone)", GameHarness.Dialogs());
		Assert.Contains("\n  \"10\"", GameHarness.Show());
		Assert.Contains("[nextLevelButton \"NEXT\"]", GameHarness.Show());
	}

	[Fact]
	public void WatchedChapterClearAdPaysItsBonusOnTopOfTheFirstPassReward()
	{
		// maxPassed defaults to level − 1, 9 here, so clearing level 10 is a first clear of a
		// chapter end.
		GameHarness.StartAt(10, guidesDone: false);
		OpenLevel();
		int coins = CurrencyManager.CurrencyAmount;
		TypeWord("MOUSE");
		// The whole chapter's letters are found: the diary waits for its close button.
		GameHarness.Do("wait 10", "tap closeButton", "wait 4");
		Assert.Equal(coins + 16, CurrencyManager.CurrencyAmount);

		// The watched ad pays 32, twice the 16 of the clear: coins + 16 + 32.
		string ad = GameHarness.Do("tap watchVideoBtn", "wait 5");
		Assert.Contains("ad 3 playing", ad);
		Assert.Equal(coins + 16 + 32, CurrencyManager.CurrencyAmount);
	}

	[Fact]
	public void LevelClearInTheLastChapterOpensWithoutAnError()
	{
		// Level 212 lies in the last chapter; is_shown_wife is saved as 1 before the restart.
		GameHarness.StartAt(212, 100, false, -1, ("is_shown_wife", 1));
		OpenLevel();
		// Both the typing and the wait are collected, so an exception printed at either time fails
		// the test.
		string s = TypeWord("RUSH") + GameHarness.Do("wait 5");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<LevelClearDialog>());
		Assert.DoesNotContain("[exception]", s);
	}

	[Fact]
	public void NextShowsTheDueInterstitialThenTheFindLevel()
	{
		GameHarness.StartAt(15, guidesDone: false);
		OpenLevel();
		TypeWord("HORSE");
		GameHarness.Do("wait 10");
		string next = GameHarness.Do("tap NEXT", "wait 4");
		Assert.Contains("ad 2 playing", next);
		Assert.Contains("scene: FindGame", GameHarness.Show());
		// After the ad, the time of the showing is saved as a positive timestamp.
		Assert.True(PlayerPrefs.GetInt("last_show_interstial_time") > 0);
	}

	[Fact]
	public void AnAdFreeUserGetsNoInterstitial()
	{
		GameHarness.StartAt(15, guidesDone: false);
		// With remove-ads unlocked, Next goes straight to the find level.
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
		// Level 18 with 20 passed; the times below are Unix seconds counted back from now.
		GameHarness.StartAt(18, 100, false, 20);
		int now = TimeUtil.GetCurentUnixTimeStamp();
		// 30 seconds since the last showing is inside the interval: no showing yet, but the ad may
		// be loaded.
		PlayerPrefs.SetInt("last_show_interstial_time", now - 30);
		Assert.False(UserStrategy.ShouldShowInterstialAd(18));
		Assert.True(UserStrategy.ShouldLoadInterstialAd(18));

		// 300 seconds is past the interval, so only the level decides: 18 and 31 show, while 9, 17
		// and 101 do not.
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
		GameHarness.StartAt(2, guidesDone: false);
		// Each gate opens at one level: the bomb from 5, the hint from 9, the free hint from 10.
		Assert.False(UserStrategy.ShouldShowBombBtn(4));
		Assert.True(UserStrategy.ShouldShowBombBtn(5));
		Assert.False(UserStrategy.ShouldShowHintBtn(8));
		Assert.True(UserStrategy.ShouldShowHintBtn(9));
		Assert.False(UserStrategy.ShouldShowFreeHintBtn(9));
		Assert.True(UserStrategy.ShouldShowFreeHintBtn(10));

		// The level-clear ad covers levels 10 to 17, the band just below the one where
		// interstitials start at 18.
		Assert.False(UserStrategy.ShouldShowLevelClearAd(9));
		Assert.True(UserStrategy.ShouldShowLevelClearAd(10));
		Assert.True(UserStrategy.ShouldShowLevelClearAd(17));
		Assert.False(UserStrategy.ShouldShowLevelClearAd(18));

		Assert.True(UserStrategy.IsFirstLevelGuide(2));
		Assert.True(UserStrategy.IsBombGuideLevel(4));
		// 10 and 220 are chapter ends; 11 and 215 are not.
		Assert.True(UserStrategy.IsChapterEnd(10));
		Assert.False(UserStrategy.IsChapterEnd(11));
		Assert.False(UserStrategy.IsChapterEnd(215));
		Assert.True(UserStrategy.IsChapterEnd(220));
	}
}
