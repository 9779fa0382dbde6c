using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The find level (scene FindGame): taps on the two pictures, clues, hint, stories and the win.
public class FindLevelTests
{
	// Level 16 (picture 116) has its differences at (260,-140), (60,220) and (-200,-200), clues for
	// the first two, a begin and an end story.
	const string Picture = "Level_116(Clone)";

	// The game's event bus outlives Player.Reset in this process: listeners of earlier tests' scenes
	// (destroyed without Dispose) would still answer. A fresh process starts with an empty bus.
	public FindLevelTests()
	{
		Reg.EventBus = new Core.Event.EventDispatcher(null);
	}

	static int Count(string text, string part)
	{
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	// A later launch on find level 16 with 15 levels passed, then Play.
	static void OpenLevel16(int coins, bool beginShown, bool endShown = false)
	{
		OpenLevel(16, 15, coins, beginShown, endShown);
	}

	// Returns what was printed on the way into the find scene.
	static string OpenLevel(int order, int maxPassed, int coins, bool beginShown, bool endShown)
	{
		GameHarness.Launch();
		PlayerPrefs.SetInt("usr_max_passed_level", maxPassed);
		PlayerPrefs.SetInt("usr_cur_level", order);
		PlayerPrefs.SetInt("is_first_open_level_" + order + "_True", beginShown ? 1 : 0);
		PlayerPrefs.SetInt("is_first_open_level_" + order + "_False", endShown ? 1 : 0);
		PlayerPrefs.Save();
		GameHarness.Restart();
		SetCoins(coins);
		return ToFindScene();
	}

	// From Home (Play) or, when this process counts the launch as a first one, through the opening
	// story.
	static string ToFindScene()
	{
		string printed = "";
		for (int i = 0; i < 8 && !GameHarness.Show().Contains("scene: FindGame"); i++)
		{
			printed += GameHarness.Do(GameHarness.Show().Contains("scene: Home") ? "tap Play" : "tap nextButton", "wait 5");
		}
		Assert.Contains("scene: FindGame", GameHarness.Show());
		return printed;
	}

	// The wallet is read once per process (CurrencyManager's static constructor), so earlier tests'
	// coins stay: set it through the game's own Add.
	static void SetCoins(int coins)
	{
		CurrencyManager.Add(coins - CurrencyManager.CurrencyAmount);
	}

	// Finds a difference and lets its clue pop up, then fly to the bottom bar (about 8 s).
	static string Find(int x, int y)
	{
		return GameHarness.Do("click " + Picture + " " + x + " " + y, "wait 9");
	}

	[Fact]
	public void FindLevel_NewUserFindsTheDifferencesAndWins()
	{
		GameHarness.Launch();
		SetCoins(100);
		GameHarness.Do("wait 5");
		ToFindScene();
		string show = GameHarness.Show();
		Assert.Contains("dialogs: PlotDialog", show);
		GameHarness.Do("tap skipButton", "wait 2", "tap myButton", "wait 1");
		Assert.Contains("(0/3)", GameHarness.Show());

		string hint = GameHarness.Do("tap hintButton", "wait 1");
		Assert.Contains("click_hint", hint);
		show = GameHarness.Show();
		Assert.Contains("(FindUI/hint_magnifier)", show);
		Assert.Contains("\"40\"", show);

		string wrong = GameHarness.Do("click Level_101(Clone) 0 0");
		Assert.Contains("[vibrate]", wrong);
		Assert.Contains("(FindUI/wrong_mark)", GameHarness.Show());

		string first = GameHarness.Do("click Level_101(Clone) 260 -140", "wait 1");
		Assert.DoesNotContain("[vibrate]", first);
		show = GameHarness.Show();
		Assert.Equal(2, Count(show, "(FindUI/correct_mark)"));
		Assert.DoesNotContain("(FindUI/hint_magnifier)", show);
		Assert.Contains("A wet footprint", show);
		GameHarness.Do("wait 5");
		Assert.Contains("(1/3)", GameHarness.Show());

		GameHarness.Do("click Level_101(Clone) 60 220", "wait 6", "click Level_101(Clone) -200 -200", "wait 6");
		show = GameHarness.Show();
		Assert.Contains("(3/3)", show);
		Assert.Contains("(FindClues/footprint)", show);
		Assert.Contains("(FindClues/watch)", show);
		Assert.Contains("dialogs: PlotDialog", show);

		GameHarness.Do("tap skipButton", "wait 3");
		Assert.Contains("dialogs: LevelClearDialog", GameHarness.Show());
		GameHarness.Do("tap NEXT", "wait 3");
		show = GameHarness.Show();
		Assert.Contains("scene: Main", show);
		Assert.Contains("Level 2", show);
	}

	[Fact]
	public void Tap_InsideTheRadius_MatchesOnBothPictures_AndOnlyOnce()
	{
		OpenLevel16(100, true);
		// 79 units from the first difference: a match, not a wrong tap.
		string tap = Find(260, -61);
		Assert.DoesNotContain("[vibrate]", tap);
		string show = GameHarness.Show();
		Assert.Equal(2, Count(show, "(FindUI/correct_mark)"));
		Assert.Equal(0, Count(show, "(FindUI/wrong_mark)"));
		Assert.Contains("(1/3)", show);
		Assert.Contains("(FindClues/lipstick)", show);

		// The same difference again: no mark, no event, the bar stays.
		tap = GameHarness.Do("click " + Picture + " 260 -140", "wait 6");
		Assert.DoesNotContain("[vibrate]", tap);
		show = GameHarness.Show();
		Assert.Equal(2, Count(show, "(FindUI/correct_mark)"));
		Assert.Equal(0, Count(show, "(FindUI/wrong_mark)"));
		Assert.Contains("(1/3)", show);
	}

	[Fact]
	public void Tap_OutsideTheRadius_IsAWrongMark()
	{
		OpenLevel16(100, true);
		// 81 units from the first difference.
		string tap = GameHarness.Do("click " + Picture + " 260 -59", "wait 6");
		Assert.Contains("[vibrate]", tap);
		string show = GameHarness.Show();
		Assert.Equal(1, Count(show, "(FindUI/wrong_mark)"));
		Assert.Equal(0, Count(show, "(FindUI/correct_mark)"));
		Assert.Contains("(0/3)", show);
	}

	[Fact]
	public void Win_BlocksTaps_TellsTheEndStory_ThenClearsTheLevel()
	{
		OpenLevel16(100, true);
		Find(260, -140);
		Find(60, 220);
		GameHarness.Do("click " + Picture + " -200 -200");
		string after = GameHarness.Do("click " + Picture + " 100 100");
		Assert.DoesNotContain("[vibrate]", after);
		Assert.Equal(0, Count(GameHarness.Show(), "(FindUI/wrong_mark)"));

		GameHarness.Do("wait 6");
		string show = GameHarness.Show();
		Assert.Contains("(3/3)", show);
		Assert.Contains("dialogs: PlotDialog", show);
		Assert.DoesNotContain("LevelClearDialog", show);
		Assert.Equal(16, GameData.CurrentLevelOrder);

		GameHarness.Do("tap skipButton", "wait 3");
		Assert.Contains("dialogs: LevelClearDialog", GameHarness.Show());
		Assert.Equal(17, GameData.CurrentLevelOrder);
		Assert.Equal(16, GameData.MaxPassedLevel);
	}

	[Fact]
	public void Win_WithTheEndStoryAlreadyTold_ClearsTheLevelAtOnce()
	{
		OpenLevel16(100, true, true);
		Find(260, -140);
		Find(60, 220);
		Find(-200, -200);
		string show = GameHarness.Show();
		Assert.Contains("dialogs: LevelClearDialog", show);
		Assert.DoesNotContain("PlotDialog", show);
	}

	[Fact]
	public void Revisit_WithTheBeginStoryTold_StillHidesTheLockedDiaryAndReportsTheEntry()
	{
		string printed = OpenLevel(1, 0, 100, true, false);
		Assert.Contains("level_enter / L001_101", printed);
		string show = GameHarness.Show();
		Assert.Contains("dialogs: -", show);
		Assert.DoesNotContain("diaryButton", show);
	}

	[Fact]
	public void Hint_PaysCoinsAndShowsTheMagnifierUntilTheDifferenceIsFound()
	{
		OpenLevel16(100, true);
		GameHarness.Do("tap hintButton", "wait 1");
		string show = GameHarness.Show();
		Assert.Equal(1, Count(show, "(FindUI/hint_magnifier)"));
		Assert.Contains("\"40\"", show);
		Assert.Equal(40, CurrencyManager.CurrencyAmount);

		// The magnifier stands on the first difference not found yet, on one of the pictures.
		HintMagnifier magnifier = Object.FindObjectOfType<HintMagnifier>();
		Assert.Equal(new Vector2(260, -140), ((RectTransform)magnifier.transform).anchoredPosition);

		Find(260, -140);
		Assert.Equal(0, Count(GameHarness.Show(), "(FindUI/hint_magnifier)"));
	}

	[Fact]
	public void Hint_WithTooFewCoins_OpensTheShop()
	{
		OpenLevel16(50, true);
		string hint = GameHarness.Do("tap hintButton", "wait 1");
		Assert.Contains("click_hint / lack", hint);
		string show = GameHarness.Show();
		Assert.Contains("dialogs: ShopDialog", show);
		Assert.DoesNotContain("(FindUI/hint_magnifier)", show);
		Assert.Equal(50, CurrencyManager.CurrencyAmount);
	}
}
