/*
 * Each test gets its own temporary folder through GAME_DATA_DIR, with the player reset and
 * GameData initialised on it. Dispose restores the old variable and deletes the folder. StartAt
 * stores a passed level and a current level and runs Init again, as a restart part way through the
 * game would. The variable is process-wide, and the assembly turns off test parallelization, so
 * tests never share a folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// GameData's rules on the data in src/Resources: levels by order, chapter bounds, moving on after a
/// win, locked levels, the diary's masked sentence, supply letters, and the saved level progress.
/// </summary>
public class GameDataTests : IDisposable
{
	const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

	readonly string dataDir;
	/// <summary>
	/// Field initialisers run before the constructor body changes the variable, so Dispose can
	/// restore it.
	/// </summary>
	readonly string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");

	public GameDataTests()
	{
		// The "N" format gives 32 hex digits with no hyphens, so each test gets a folder name of
		// its own.
		dataDir = Path.Combine(Path.GetTempPath(), "gamedata-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		// Set before Player.Reset and GameData.Init, so both run with the new folder in place.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Player.Reset();
		GameData.Init();
	}

	public void Dispose()
	{
		Player.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
		Directory.Delete(dataDir, true);
	}

	/// <summary>
	/// A restart with maxPassed levels passed, standing on level current.
	/// </summary>
	static void StartAt(int maxPassed, int current)
	{
		CPlayerPrefs.SetInt("usr_max_passed_level", maxPassed);
		CPlayerPrefs.SetInt("usr_cur_level", current);
		// Saved before Init is called again, so the new values are stored when Init runs.
		CPlayerPrefs.Save();
		GameData.Init();
	}

	[Fact]
	public void ALevelIsFoundByItsOrderThroughItsChapter()
	{
		// In this data, order 1 gives id 101, order 11 gives 111 and order 220 gives 320; orders 0
		// and 221 have no level.
		Assert.Equal(101, GameData.GetLevelInfoByOrder(1).Id);
		Assert.True(GameData.GetLevelInfoByOrder(1).isFindeMode());
		Assert.Equal("SUN", GameData.GetLevelInfoByOrder(2).Answer);
		Assert.Equal("CAT", GameData.GetLevelInfoByOrder(4).Answer);
		Assert.Equal(111, GameData.GetLevelInfoByOrder(11).Id);
		Assert.True(GameData.GetLevelInfoByOrder(16).isFindeMode());
		Assert.Equal(320, GameData.GetLevelInfoByOrder(220).Id);
		Assert.Null(GameData.GetLevelInfoByOrder(0));
		Assert.Null(GameData.GetLevelInfoByOrder(221));
		// Built from L, the order in three digits, an underscore and the id, which is 000 for
		// order 221 because that order has no level.
		Assert.Equal("L004_104", GameData.GetLevelName(4));
		Assert.Equal("L221_000", GameData.GetLevelName(221));
	}

	[Fact]
	public void ChaptersAreTenLevelsEachAndFollowOneAnother()
	{
		Assert.Equal(22, GameData.ChapterInfos.Count);
		Assert.Equal(220, GameData.GetLevelsCount());
		int start = 1;
		foreach (var chapter in GameData.ChapterInfos)
		{
			Assert.Equal(start, chapter.StartLevelOrder);
			Assert.Equal(start + 9, chapter.EndLevelOrder);
			Assert.Same(chapter, GameData.GetChapterByLevelOrder(start));
			Assert.Same(chapter, GameData.GetChapterByLevelOrder(start + 9));
			start += 10;
		}
		Assert.Equal(2, GameData.GetChapterByLevelOrder(11).Index);
		Assert.Null(GameData.GetChapterByLevelOrder(221));
		Assert.Equal(22, GameData.GetLastChapter().Index);

		// The chapter-clear levels are each chapter's tenth level, such as 10 and 200; 15 falls
		// mid-chapter, and 0 is no level.
		Assert.True(GameData.IsChapterClearLevel(10));
		Assert.True(GameData.IsChapterClearLevel(200));
		Assert.False(GameData.IsChapterClearLevel(15));
		Assert.False(GameData.IsChapterClearLevel(0));
		Assert.True(GameData.IsLastLevel(220));
		Assert.False(GameData.IsLastLevel(219));
	}

	[Fact]
	public void TheHusbandIsArrestedAfterChapterTwentyAndThePlotEndsInTheLastChapter()
	{
		// 200 ends chapter 20 and 201 starts chapter 21, and only 201 is the arrest level; the
		// plot end holds from 211, the first level of chapter 22.
		Assert.False(GameData.IsHusbandArrested(200));
		Assert.True(GameData.IsHusbandArrested(201));
		Assert.True(GameData.IsHusbandArrestedLevel(201));
		Assert.False(GameData.IsHusbandArrestedLevel(202));
		Assert.False(GameData.IsAllPlotEnd(210));
		Assert.True(GameData.IsAllPlotEnd(211));
	}

	[Fact]
	public void AFirstStartStandsOnLevelOne()
	{
		Assert.Equal(0, GameData.MaxPassedLevel);
		Assert.Equal(1, GameData.CurrentLevelOrder);
		Assert.Equal(1, GameData.LevelProgressInfo.LevelOrder);
	}

	[Fact]
	public void WinMovesToTheNextLevelAndSavesIt()
	{
		GameData.Win(1);

		Assert.Equal(1, GameData.MaxPassedLevel);
		Assert.Equal(2, GameData.CurrentLevelOrder);
		Assert.Equal(1, CPlayerPrefs.GetInt("usr_max_passed_level"));
		Assert.Equal(2, CPlayerPrefs.GetInt("usr_cur_level"));
		Assert.Equal(3, GameData.WordListVO.Length);
		Assert.Equal(2, GameData.LevelProgressInfo.LevelOrder);
		Assert.Equal("SUN", GameData.LevelProgressInfo.Answer);

		GameData.Init();
		Assert.Equal(2, GameData.CurrentLevelOrder);
		Assert.Equal(1, GameData.MaxPassedLevel);
	}

	[Fact]
	public void WinOnAnOldLevelKeepsTheHighestPassed()
	{
		StartAt(10, 3);

		GameData.Win(3);

		Assert.Equal(10, GameData.MaxPassedLevel);
		Assert.Equal(4, GameData.CurrentLevelOrder);
	}

	[Fact]
	public void WinOnTheLastLevelStaysThere()
	{
		// There is no level 221, so the win keeps the player on 220 and only raises the passed
		// count to it.
		StartAt(219, 220);

		GameData.Win(220);

		Assert.Equal(220, GameData.MaxPassedLevel);
		Assert.Equal(220, GameData.CurrentLevelOrder);
		Assert.Equal(220, GameData.LevelProgressInfo.LevelOrder);
	}

	[Fact]
	public void AStoredLevelPastTheEndIsCappedAtTheLastLevel()
	{
		// A stored current level of 300 lies past the 220 levels and is cut back to 220.
		StartAt(220, 300);

		Assert.Equal(220, GameData.CurrentLevelOrder);
	}

	[Fact]
	public void TryGotoLevelRefusesALockedLevel()
	{
		Assert.False(GameData.TryGotoLevel(2));
		Assert.Equal(1, GameData.CurrentLevelOrder);

		StartAt(5, 6);
		// With 5 passed, levels up to 6, one past the highest passed, are open, and 7 is not.
		Assert.False(GameData.TryGotoLevel(7));
		Assert.True(GameData.TryGotoLevel(3));
		Assert.Equal(3, GameData.CurrentLevelOrder);
		Assert.Equal(3, CPlayerPrefs.GetInt("usr_cur_level"));
		Assert.Equal("RED", GameData.LevelProgressInfo.Answer);
		Assert.True(GameData.TryGotoLevel(6));

		StartAt(220, 220);
		Assert.False(GameData.TryGotoLevel(221));
		Assert.True(GameData.TryGotoLevel(1));
	}

	[Fact]
	public void TheDiarySentenceIsHiddenUntilTheChapterIsSolved()
	{
		// Chapter 2 (levels 11 to 20): "I saw a red car at night."
		StartAt(10, 11);
		// Spaces and the full stop always show, and more letters appear as more of the chapter is
		// passed, until two are still hidden at level 20.
		Assert.Equal("_ ___ _ ___ ___ __ _____.", GameData.GetShowWord(12));

		StartAt(14, 15);
		Assert.Equal("I _aw _ ___ ___ __ _ig__.", GameData.GetShowWord(16));

		StartAt(19, 20);
		Assert.Equal("I saw a re_ _ar at night.", GameData.GetShowWord(20));
	}

	[Fact]
	public void EveryLevelBelongsToOneDiaryMadeOfItsChapterLetters()
	{
		for (int order = 1; order <= GameData.GetLevelsCount(); order++)
		{
			var diary = GameData.GetCurrentDiaryVo(order);
			Assert.NotNull(diary);
			var letters = GameData.GetChapterAllAnswerWord(order);
			// Every letter of the sentence, upper-cased, must be among the answer letters of that
			// level's chapter.
			Assert.All(diary.Sentence.ToUpper().Where(char.IsLetter), c => Assert.Contains(c, letters));
		}
		Assert.Equal(22, GameData.GetDiaryListCount());
		StartAt(20, 21);
		// With 20 passed and standing on 21, chapters 1 and 2 are past their last level, so two
		// diaries are finished.
		Assert.Equal(2, GameData.GetAllFinishDiary().Count);
	}

	[Fact]
	public void ADiaryIsFinishedPastItsLastLevelAndAFindLevelShowsTheDiaryBeforeIt()
	{
		StartAt(19, 20);
		// With 19 passed, the current level 20 is still in chapter 2, so only chapter 1's diary is
		// finished.
		Assert.Equal(new[] { "May 3" }, GameData.GetAllFinishDiary().Select(d => d.Date));
		Assert.Equal("May 7", GameData.GetDiaryDateTimeByLevel(20));
		// The chapter's letters leave out its find level (16); the found ones are those of the levels
		// before the current one.
		Assert.Equal("RACEDISHNIGHTWOODHORSEEATNURSECOATCLOUD", new string(GameData.GetChapterAllAnswerWord(20).ToArray()));
		// The two strings differ only by CLOUD, the answer of the current level 20; the nine words
		// come from levels 11 to 20, leaving out find level 16.
		Assert.Equal("RACEDISHNIGHTWOODHORSEEATNURSECOAT", new string(GameData.GetChapterCurrentAnswerWord(20).ToArray()));

		StartAt(15, 16);
		Assert.Equal(GameData.GetShowWord(15), GameData.GetShowWord(16));

		StartAt(220, 220);
		// All 220 are passed, but standing on 220 is not past the last chapter, so 21 of the 22
		// diaries count.
		Assert.Equal(21, GameData.GetAllFinishDiary().Count);
	}

	[Fact]
	public void ASupplyLetterIsNeverAnExcludedOne()
	{
		// Excluding A to Y leaves only Z; excluding all 26 gives an empty string.
		Assert.Equal("Z", GameData.GetSupplyLetter(Letters.Substring(0, 25)));
		Assert.Equal(string.Empty, GameData.GetSupplyLetter(Letters));
		for (int i = 0; i < 500; i++)
		{
			string letter = GameData.GetSupplyLetter("ETAOIN");
			Assert.Equal(1, letter.Length);
			Assert.DoesNotContain(letter, "ETAOIN");
		}
	}

	[Fact]
	public void SupplyLettersFollowTheirWeights()
	{
		int e = 0, z = 0;
		for (int i = 0; i < 3000; i++)
		{
			string letter = GameData.GetSupplyLetter(string.Empty);
			if (letter == "E")
			{
				e++;
			}
			else if (letter == "Z")
			{
				z++;
			}
		}
		// E weighs 12.7 of about 101 (about 380 in 3000), Z 0.07 (about 2).
		Assert.InRange(e, 250, 520);
		// The bounds are wide, so a fair random run stays inside them.
		Assert.InRange(z, 0, 30);
	}

	[Fact]
	public void GenerateUsesTheGivenLettersInTheirOrder()
	{
		var info = LevelProgressInfo.Generate(2);

		Assert.Equal(2, info.LevelOrder);
		Assert.Equal("SUN", info.Answer);
		// Level 2's pool is its answer followed by given letters, kept in that order; level 4's
		// letters are given as well but not kept in order.
		Assert.Equal("SUNBOT", info.Letters);
		Assert.True(info.KeepLetterOrder);
		Assert.Empty(info.Hints);
		Assert.Empty(info.UserAnswerStates);
		Assert.Equal("CATERS", LevelProgressInfo.Generate(4).Letters);
		Assert.False(LevelProgressInfo.Generate(4).KeepLetterOrder);
	}

	[Fact]
	public void GenerateFillsThePoolWithOtherLettersAndReadsTheHints()
	{
		var info = LevelProgressInfo.Generate(3);

		Assert.Equal("RED", info.Answer);
		// RED fills three of the six places, and the other three are distinct letters outside the
		// answer, as Distinct over all six shows.
		Assert.Equal(6, info.Letters.Length);
		Assert.StartsWith("RED", info.Letters);
		Assert.Equal(6, info.Letters.Distinct().Count());
		Assert.Equal(info.Letters.ToUpper(), info.Letters);
		var hint = Assert.Single(info.Hints);
		Assert.Equal('R', hint.Letter);
		Assert.Equal(0, hint.Index);
		Assert.Equal(ColorState.HINT, hint.State);
	}

	[Fact]
	public void GenerateForAFindLevelHasNoLetters()
	{
		// Level 1 is a find level, so it has no answer and no letter pool.
		var info = LevelProgressInfo.Generate(1);

		Assert.Equal(string.Empty, info.Answer);
		Assert.Equal(string.Empty, info.Letters);
	}

	[Fact]
	public void ProgressIsSavedAndComesBackAfterARestart()
	{
		StartAt(4, 5);
		var info = GameData.LevelProgressInfo;
		Assert.Equal("HILL", info.Answer);
		string letters = info.Letters;
		// HALL against HILL: position 1, the A, is marked gray, and A is the useless letter.
		var guess = new UserAnswerState { Word = "HALL", WordState = WordState.WRONG_ANSWER, uselessLetter = "A" };
		guess.PutCharState(1, ColorState.GRAY);
		info.AddUserAnswer(guess);
		info.AppendHints(LetterInfo.Create('H', 0, ColorState.HINT));
		info.UseBombCount = 1;
		GameData.SaveProgress(info);

		// A reset and a fresh Init, so the progress must come back from what SaveProgress stored,
		// as a new object.
		Player.Reset();
		GameData.Init();

		var loaded = GameData.LevelProgressInfo;
		Assert.NotSame(info, loaded);
		Assert.Equal(5, loaded.LevelOrder);
		Assert.Equal("HILL", loaded.Answer);
		Assert.Equal(letters, loaded.Letters);
		Assert.Equal(1, loaded.UseBombCount);
		var hint = Assert.Single(loaded.Hints);
		Assert.Equal('H', hint.Letter);
		var saved = Assert.Single(loaded.UserAnswerStates);
		Assert.Equal("HALL", saved.Word);
		Assert.Equal(WordState.WRONG_ANSWER, saved.WordState);
		Assert.Equal("A", saved.uselessLetter);
		Assert.Equal(ColorState.GRAY, saved.GetColorState(1));
	}

	[Fact]
	public void SavedProgressIsKeptForItsLevelAndMadeAgainForAnother()
	{
		StartAt(1, 2);
		GameData.LevelProgressInfo.UseBombCount = 3;
		GameData.SaveProgress(GameData.LevelProgressInfo);

		Player.Reset();
		GameData.Init();
		Assert.Equal("SUNBOT", GameData.LevelProgressInfo.Letters);
		Assert.True(GameData.LevelProgressInfo.KeepLetterOrder);
		Assert.Equal(3, GameData.LevelProgressInfo.UseBombCount);

		// Moving to level 3 makes new progress for that level, with no bombs used.
		StartAt(2, 3);

		Assert.Equal("RED", GameData.LevelProgressInfo.Answer);
		Assert.Equal(0, GameData.LevelProgressInfo.UseBombCount);
	}

	[Fact]
	public void GuidesStartFromTheirSavedStep()
	{
		// With the completed flag stored as false, no group is forced to its end.
		CPlayerPrefs.SetBool("is_all_guides_completed", false);
		CPlayerPrefs.SetString("guide_diary", "{\"GroupKey\":\"diary\",\"StepId\":1}");
		CPlayerPrefs.SetString("guide_bomb", "{\"GroupKey\":\"bomb\",\"StepId\":2}");

		GuideManager.Init();

		Assert.False(GuideManager.IsAllGuidesCompleted);
		foreach (var key in new[] { "blow_up", "diary", "find", "bomb", "hint" })
		{
			Assert.Equal(2, GuideManager.GetGroup(key).EndStepId);
		}
		Assert.Equal(0, GuideManager.GetGuideRecord("find").StepId);
		Assert.Equal(1, GuideManager.GetGuideRecord("diary").StepId);
		Assert.Equal(2, GuideManager.GetGuideRecord("bomb").StepId);
		// In diary, the step after 1 is 2, which is its end step.
		Assert.Equal(2, GuideManager.GetGroup("diary").GetNextStep(1).Id);
		Assert.True(GuideManager.GetGroup("diary").GetNextStep(1).IsEnd);
	}
}
