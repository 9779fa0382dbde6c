using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The find level (scene FindGame): taps on the two pictures, clues, hint, stories and the win.
public class FindLevelTests
{
	// Level 16 (picture 116) has its differences at (260,-140), (60,220) and (-200,-200), clues for
	// the first two, a begin and an end story.
	const string Picture = "Level_116(Clone)";

	static int Count(string text, string part)
	{
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	// A later launch on find level order (its begin story told, the end one as given), then Play;
	// returns what was printed on the way into the find scene.
	static string OpenLevel(int order, int coins, bool endShown = false)
	{
		GameHarness.StartAt(order, coins, false, -1, ("is_first_open_level_" + order + "_True", 1), ("is_first_open_level_" + order + "_False", endShown ? 1 : 0));
		return ToFindScene();
	}

	// From Home (Play) or, on a first launch, through the opening story.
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

	// Finds a difference and lets its clue pop up, then fly to the bottom bar (about 8 s).
	static string Find(int x, int y)
	{
		return GameHarness.Do("click " + Picture + " " + x + " " + y, "wait 9");
	}

	[Fact]
	public void FindLevel_NewUserFindsTheDifferencesAndWins()
	{
		GameHarness.Launch();
		GameHarness.Do("wait 5");
		ToFindScene();
		string show = GameHarness.Show();
		Assert.Contains("dialogs: PlotDialog", show);
		GameHarness.Do("tap skipButton", "wait 2", "tap myButton", "wait 1");
		Assert.Contains("(0/3)", GameHarness.Show());

		// A hint pays coins and shows the magnifier on the first difference not found yet.
		string hint = GameHarness.Do("tap hintButton", "wait 1");
		Assert.Contains("click_hint", hint);
		show = GameHarness.Show();
		Assert.Contains("(FindUI/hint_magnifier)", show);
		Assert.Equal(1, Count(show, "(FindUI/hint_magnifier)"));
		Assert.Contains("\"40\"", show);
		Assert.Equal(40, CurrencyManager.CurrencyAmount);
		HintMagnifier magnifier = Object.FindObjectOfType<HintMagnifier>();
		Assert.Equal(new Vector2(260, -140), ((RectTransform)magnifier.transform).anchoredPosition);

		// 81 units from the first difference: a wrong tap.
		string wrong = GameHarness.Do("click Level_101(Clone) 260 -59");
		Assert.Contains("[vibrate]", wrong);
		Assert.Contains("(FindUI/wrong_mark)", GameHarness.Show());
		Assert.Equal(1, Count(GameHarness.Show(), "(FindUI/wrong_mark)"));
		Assert.Equal(0, Count(GameHarness.Show(), "(FindUI/correct_mark)"));

		string first = GameHarness.Do("click Level_101(Clone) 260 -140", "wait 1");
		Assert.DoesNotContain("[vibrate]", first);
		show = GameHarness.Show();
		Assert.Equal(2, Count(show, "(FindUI/correct_mark)"));
		Assert.DoesNotContain("(FindUI/hint_magnifier)", show);
		Assert.Contains("A wet footprint", show);
		GameHarness.Do("wait 5");
		Assert.Contains("(1/3)", GameHarness.Show());

		GameHarness.Do("click Level_101(Clone) 60 220", "wait 6");
		// The lower picture, by the name show gives it: a difference found there is marked on both.
		Assert.Contains("<downContainer/Level_101(Clone): click 1000 x 700>", GameHarness.Show());
		GameHarness.Do("click downContainer/Level_101(Clone) -200 -200", "wait 1");
		Assert.Equal(2, Count(GameHarness.Show(), "(FindUI/correct_mark) at -200 -200"));
		GameHarness.Do("wait 5");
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
		OpenLevel(16, 100);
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
	public void Win_BlocksTaps_TellsTheEndStory_ThenClearsTheLevel()
	{
		OpenLevel(16, 100);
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
		OpenLevel(16, 100, true);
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
		string printed = OpenLevel(1, 100);
		Assert.Contains("level_enter / L001_101", printed);
		string show = GameHarness.Show();
		Assert.Contains("dialogs: -", show);
		Assert.DoesNotContain("diaryButton", show);
	}

	[Fact]
	public void Hint_WithTooFewCoins_OpensTheShop()
	{
		OpenLevel(16, 50);
		string hint = GameHarness.Do("tap hintButton", "wait 1");
		Assert.Contains("click_hint / lack", hint);
		string show = GameHarness.Show();
		Assert.Contains("dialogs: ShopDialog", show);
		Assert.DoesNotContain("(FindUI/hint_magnifier)", show);
		Assert.Equal(50, CurrencyManager.CurrencyAmount);
	}
}
