using System.Linq;
using System.Reflection;
using Core.Event;
using UnityEngine;
using Xunit;

// The word level, hint, bomb and shuffle, then the rules they rest on.
public class WordLevelTests
{
	// A later launch standing on a word level with the levels before it passed, the level's letters
	// set to letters (null keeps the generated ones), the coins and free tools given, then the level
	// opened from Home.
	static string OpenLevel(int level, string letters, int coins, int freeBombs = 0, int freeHints = 0)
	{
		GameHarness.StartAt(level, coins, false, -1, ("done_bomb_guide", 1), ("user_free_bomb_count", freeBombs), ("user_free_hint_count", freeHints));
		if (letters != null)
		{
			LevelProgressInfo info = LevelProgressInfo.Generate(level);
			info.Letters = letters;
			GameData.SaveProgress(info);
			GameHarness.Restart();
		}
		return Play();
	}

	static string Play()
	{
		return GameHarness.Do("tap Play", "wait 3", "show");
	}

	static string Type(string word)
	{
		return GameHarness.Do(word.Select(c => "tap " + c).ToArray());
	}

	static OperateZone Tiles
	{
		get { return Object.FindObjectOfType<OperateZone>(); }
	}

	static string GrayTiles()
	{
		return new string(Tiles.cells.Where(c => c.Info.State == ColorState.GRAY).Select(c => c.Info.UpperLetter).OrderBy(c => c).ToArray());
	}

	static string TileOrder()
	{
		return string.Concat(Tiles.cells.OrderByDescending(c => Mathf.Round(c.MyTransform.anchoredPosition.y)).ThenBy(c => Mathf.Round(c.MyTransform.anchoredPosition.x)).Select(c => c.Info.UpperLetter));
	}

	static int Count(string text, string part)
	{
		return text.Split(part).Length - 1;
	}

	[Fact]
	public void WordLevel_TilesTypingBackspaceGradingAndProgressKept()
	{
		string screen = OpenLevel(3, "REDHAN", 100);
		Assert.Contains("\"Level 3\"", screen);
		foreach (string tile in new[] { "[R]", "[E]", "[D]", "[H]", "[A]", "[N]" })
		{
			Assert.Contains(tile, screen);
		}
		// The level's hint R shows in the first slot.
		Assert.Contains("[Slot1] (off)\n    (Alphabet/R)", screen);

		// A tap fills the next slot; tapping the filled slot takes it back.
		screen = GameHarness.Do("tap E", "wait 0.5", "show");
		Assert.Contains("[Slot1]\n    (Alphabet/E)", screen);
		Assert.DoesNotContain("[E]", screen);
		screen = GameHarness.Do("tap Slot1", "wait 0.5", "show");
		Assert.Contains("[Slot1] (off)\n    (Alphabet/R)", screen);
		Assert.Contains("[E]", screen);
		// An empty slot takes no tap.
		Assert.Contains("Slot2 is not interactable", GameHarness.Do("tap Slot2"));

		// Not a word: the toast and one illegal sound.
		screen = Type("RDE") + GameHarness.Do("wait 0.3", "show");
		Assert.Contains("Not a legal word", screen);
		Assert.Equal(1, Count(screen, "[sound] illegal"));
		GameHarness.Do("wait 1");

		// A wrong word: H gray, E green, N gray; H and N turn into useless gray tiles.
		screen = Type("HEN") + GameHarness.Do("wait 0.3", "show");
		Assert.Contains("[Slot1] (off)\n    (Slots/gray)\n    (Alphabet/H)", screen);
		Assert.Contains("[Slot2] (off)\n    (Slots/green)\n    (Alphabet/E)", screen);
		Assert.Contains("[Slot3] (off)\n    (Slots/gray)\n    (Alphabet/N)", screen);
		GameHarness.Do("wait 2");
		Assert.Equal("HN", GrayTiles());
		Assert.Contains("[H]\n  (Tiles/gray)", GameHarness.Show());

		// After a restart the level comes back with its wrong word and without the useless letters.
		GameHarness.Restart();
		screen = Play();
		Assert.Contains("[R]", screen);
		Assert.DoesNotContain("[H]", screen);
		Assert.DoesNotContain("[N]", screen);
		Assert.True(GameData.LevelProgressInfo.Contains("HEN"));

		// The right word wins the level.
		screen = Type("RED") + GameHarness.Do("wait 3");
		Assert.Contains("[sound] correct_word", screen);
		Assert.Contains("level_finish / L003_103", screen);
		Assert.Equal(3, GameData.MaxPassedLevel);
	}

	[Fact]
	public void Hint_RevealsNextLetterForCoinsThenOpensShop()
	{
		string screen = OpenLevel(10, "MOUSEKNTIF", 100);
		Assert.Contains("[hintButton \"60\"]", screen);
		screen = GameHarness.Do("tap hintButton", "wait 2", "show");
		Assert.Contains("[Slot1] (off)\n    (Alphabet/M)", screen);
		Assert.Equal(40, CurrencyManager.CurrencyAmount);
		Assert.Contains("\"40\"", screen);

		screen = GameHarness.Do("tap hintButton", "wait 1", "show");
		Assert.Contains("ShopDialog(Clone) (dialog)", screen);
		Assert.DoesNotContain("(Alphabet/O)", screen);
		Assert.Equal(40, CurrencyManager.CurrencyAmount);
	}

	[Fact]
	public void Bomb_GraysUselessLettersAllButTwoThenOne()
	{
		string screen = OpenLevel(10, "MOUSEKNTIF", 100, freeBombs: 1);
		Assert.Contains("[bombButton \"FREE(1)\"]", screen);
		screen = GameHarness.Do("tap bombButton", "wait 1", "show");
		Assert.Equal("KNT", GrayTiles());
		Assert.Contains("[bombButton \"60\"]", screen);
		Assert.Equal(100, CurrencyManager.CurrencyAmount);

		GameHarness.Do("tap bombButton", "wait 1");
		Assert.Equal("IKNT", GrayTiles());
		Assert.Equal(40, CurrencyManager.CurrencyAmount);

		screen = GameHarness.Do("tap bombButton", "wait 1", "show");
		Assert.Contains("ShopDialog(Clone) (dialog)", screen);
		Assert.Equal("IKNT", GrayTiles());
	}

	[Fact]
	public void Shuffle_MovesTheTiles()
	{
		OpenLevel(10, "MOUSEKNTIF", 100);
		string before = TileOrder();
		string screen = GameHarness.Do("tap shuffleButton", "wait 1", "show");
		string after = TileOrder();
		Assert.NotEqual(before, after);
		Assert.Equal(before.OrderBy(c => c), after.OrderBy(c => c));
		// The screen lists the tiles in their new places.
		string listed = string.Concat(screen.Split('\n').Where(l => l.Length == 5 && l.StartsWith("  [") && l.EndsWith("]")).Select(l => l[3]));
		Assert.Equal(after, listed);
	}

	static UserAnswerState Grade(GameView view, string guess, string answer)
	{
		MethodInfo m = typeof(GameView).GetMethod("CheckUserAnswer", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string), typeof(string) }, null);
		return (UserAnswerState)m.Invoke(view, new object[] { guess, answer });
	}

	static string Colors(UserAnswerState s)
	{
		return string.Concat(Enumerable.Range(0, s.Word.Length).Select(i => s.GetColorState(i) switch
		{
			ColorState.GREEN => 'G',
			ColorState.YELLOW => 'Y',
			ColorState.GRAY => 'X',
			_ => '.'
		}));
	}

	[Fact]
	public void Grading_GreenYellowGrayRepeatedAndUselessLetters()
	{
		OpenLevel(6, null, 100);
		GameView view = Object.FindObjectOfType<GameView>();

		UserAnswerState s = Grade(view, "BOTH", "GOAT");
		Assert.Equal(WordState.WRONG_ANSWER, s.WordState);
		Assert.Equal("XGYX", Colors(s));
		Assert.Equal("BH", s.uselessLetter);

		// A repeated letter the answer has once: the right place is green, the other gray, and
		// neither is useless.
		s = Grade(view, "GOOD", "GOAT");
		Assert.Equal("GGXX", Colors(s));
		Assert.Equal("D", s.uselessLetter);
		s = Grade(view, "TENT", "GOAT");
		Assert.Equal("XXXG", Colors(s));
		Assert.Equal("EN", s.uselessLetter);
		// A repeated letter the answer lacks is useless once for each copy.
		s = Grade(view, "BELL", "GOAT");
		Assert.Equal("XXXX", Colors(s));
		Assert.Equal("BELL", s.uselessLetter);

		Assert.Equal(WordState.CORRECT_ANSWER, Grade(view, "GOAT", "GOAT").WordState);
		s = Grade(view, "GOTA", "GOAT");
		Assert.Equal(WordState.ILLEGAL_WORD, s.WordState);
		Assert.Empty(s.CharStateDict);
	}

	[Fact]
	public void DynamicAnswerLevel4_FirstGuessDecidesCatOrEat()
	{
		OpenLevel(4, null, 100);
		// A first guess with C makes the answer EAT, so even CAT is wrong.
		string screen = Type("CAT") + GameHarness.Do("wait 0.3", "show");
		Assert.Contains("[Slot1] (off)\n    (Slots/gray)\n    (Alphabet/C)", screen);
		Assert.Contains("[Slot2] (off)\n    (Slots/green)\n    (Alphabet/A)", screen);
		Assert.Equal("EAT", PlayerPrefs.GetString("dynamic_answer_level_4"));
		GameHarness.Do("wait 2");
		screen = Type("EAT") + GameHarness.Do("wait 3");
		Assert.Contains("[sound] correct_word", screen);
		Assert.Equal(4, GameData.MaxPassedLevel);

		// Without C the answer becomes CAT, and then stays CAT.
		OpenLevel(4, null, 100);
		GameView view = Object.FindObjectOfType<GameView>();
		Assert.Equal(WordState.WRONG_ANSWER, Grade(view, "TEA", "CAT").WordState);
		Assert.Equal("CAT", PlayerPrefs.GetString("dynamic_answer_level_4"));
		UserAnswerState s = Grade(view, "ACT", "CAT");
		Assert.Equal(WordState.WRONG_ANSWER, s.WordState);
		Assert.Equal("YYG", Colors(s));
		Assert.Equal(WordState.CORRECT_ANSWER, Grade(view, "CAT", "CAT").WordState);
	}

	[Fact]
	public void HintPayment_FreeHintBeforeCoinsAndNothingWhenAllShown()
	{
		// A free hint pays even when the coins are short of the price.
		string screen = OpenLevel(12, "DISHABCE", 30, freeHints: 1);
		Assert.Contains("[hintButton \"FREE(1)\"]", screen);
		screen = GameHarness.Do("tap hintButton", "wait 2", "show");
		Assert.DoesNotContain("ShopDialog", screen);
		Assert.Contains("[Slot2] (off)\n    (Alphabet/I)", screen);
		Assert.Equal(0, CurrencyManager.GetFreeHintCount());
		Assert.Equal(30, CurrencyManager.CurrencyAmount);
		Assert.Contains("[hintButton \"60\"]", screen);

		// Coins pay the rest; once every letter is shown a tap takes nothing.
		CurrencyManager.Add(200);
		screen = GameHarness.Do("tap hintButton", "wait 2", "tap hintButton", "wait 2", "show");
		Assert.Contains("(Alphabet/H)", screen);
		Assert.Equal(110, CurrencyManager.CurrencyAmount);
		Assert.Equal(4, GameData.LevelProgressInfo.NumberOfHints);
		screen = GameHarness.Do("tap hintButton", "wait 2", "show");
		Assert.DoesNotContain("ShopDialog", screen);
		Assert.Equal(110, CurrencyManager.CurrencyAmount);
	}

	[Fact]
	public void BombPayment_NoUselessLetterFallsBackToHintPaidByFreeBombOrHintPrice()
	{
		// Every letter is in the answer, so the bomb shows a hint; a free bomb pays it.
		string screen = OpenLevel(10, "MOUSEMOUSE", 100, freeBombs: 1);
		screen = GameHarness.Do("tap bombButton", "wait 2", "show");
		Assert.Contains("[Slot1] (off)\n    (Alphabet/M)", screen);
		Assert.Equal(0, CurrencyManager.GetFreeBombCount());
		Assert.Equal(1, GameData.LevelProgressInfo.UseBombCount);
		Assert.Equal(100, CurrencyManager.CurrencyAmount);

		// Without a free bomb it costs the hint price.
		screen = GameHarness.Do("tap bombButton", "wait 2", "show");
		Assert.Contains("[Slot2] (off)\n    (Alphabet/O)", screen);
		Assert.Equal(40, CurrencyManager.CurrencyAmount);
		screen = GameHarness.Do("tap bombButton", "wait 1", "show");
		Assert.Contains("ShopDialog(Clone) (dialog)", screen);
		Assert.Equal(2, GameData.LevelProgressInfo.NumberOfHints);

		// A free hint pays before coins, and the hint button stops offering it.
		OpenLevel(10, "MOUSEMOUSE", 100, freeHints: 1);
		screen = GameHarness.Do("tap bombButton", "wait 2", "show");
		Assert.Contains("[Slot1] (off)\n    (Alphabet/M)", screen);
		Assert.Equal(0, CurrencyManager.GetFreeHintCount());
		Assert.Equal(100, CurrencyManager.CurrencyAmount);
		Assert.Contains("[hintButton \"60\"]", screen);
	}

	[Fact]
	public void CurrencyManager_SavesCoinsAndFreeToolsAndTellsTheBus()
	{
		GameHarness.Launch();
		int told = -1;
		EventListener listener = e => told = e.GetValue<int>();
		Reg.EventBus.AddEventListener("currency_amount_changed", listener);
		try
		{
			CurrencyManager.Add(250 - CurrencyManager.CurrencyAmount);
			CurrencyManager.Sub(60);
			Assert.Equal(190, CurrencyManager.CurrencyAmount);
			Assert.Equal(190, told);
			told = -1;
			CurrencyManager.Add(0);
			Assert.Equal(-1, told);
		}
		finally
		{
			Reg.EventBus.RemoveEventListener("currency_amount_changed", listener);
		}

		// Five free bombs and no free hints until told otherwise.
		Assert.Equal(5, CurrencyManager.GetFreeBombCount());
		Assert.Equal(0, CurrencyManager.GetFreeHintCount());
		CurrencyManager.SubFreeBomb();
		CurrencyManager.AddFreeHint(2);
		Assert.Equal(4, CurrencyManager.GetFreeBombCount());
		Assert.Equal(2, CurrencyManager.GetFreeHintCount());

		// The coins are on disk for the next launch.
		GameHarness.Restart();
		Assert.Equal(190, CurrencyManager.CurrencyAmount);
	}
}
