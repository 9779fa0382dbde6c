/*
 * Drives the word-level tutorials through the running game. Each test starts a save at some level
 * with the tutorials pending, then taps and types through GameHarness and LevelWonTests' helpers.
 * It then reads the printed screen, the dialog line or live components. A Restart on the same data
 * folder checks that a tutorial, once done, is not shown again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorials of the word levels, through the game as play/ starts it: each shown once and
/// remembered across restarts; the guided taps of level 2; the idle answer hand.
/// </summary>
public class GuideTests
{
	[Fact]
	public void BombGuideOnLevelFiveEndsWithTheBombTapAndIsNotShownAfterARestart()
	{
		// guidesDone false saves is_all_guides_completed as 0, so this level's tutorial is still
		// due.
		GameHarness.StartAt(5, guidesDone: false);
		LevelWonTests.OpenLevel();
		Assert.Equal("dialogs: GuideTutorialDialog(Clone)", GameHarness.Dialogs());
		Assert.Contains("Bomb can help you to remove the unuseful letters.", GameHarness.Show());
		Assert.Contains("(Guide/hand)", GameHarness.Show());

		GameHarness.Do("tap bombButton", "wait 1");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());

		// Restart keeps the data folder: the tutorial stays gone only if its completion was saved
		// there.
		GameHarness.Restart();
		LevelWonTests.OpenLevel();
		Assert.Contains("\"Level 5\"", GameHarness.Show());
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
	}

	[Fact]
	public void BlowUpSayingFollowsOnlyTheFirstWrongGuessOfLevelFour()
	{
		GameHarness.StartAt(4, guidesDone: false);
		LevelWonTests.OpenLevel();
		LevelWonTests.TypeWord("RAT");
		GameHarness.Do("wait 5");
		Assert.Equal("dialogs: GuideSayingDialog(Clone)", GameHarness.Dialogs());
		Assert.Contains("Great! You find unuseful letter, blow-up!", GameHarness.Show());

		// The saying is closed first; SET, a second wrong guess, must then bring no saying.
		GameHarness.Do("tap myButton", "wait 1");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
		LevelWonTests.TypeWord("SET");
		GameHarness.Do("wait 5");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
	}

	[Fact]
	public void GuidedTapsOfLevelTwoTakeOnlyTheNextAnswerLetter()
	{
		GameHarness.StartAt(2, guidesDone: false);
		LevelWonTests.OpenLevel();
		PreviewZone preview = UnityEngine.Object.FindObjectOfType<PreviewZone>();

		Assert.Contains("(Guide/hand)", GameHarness.Show());
		// U is not the next letter of SUN, so the guided tap places nothing; S then U fill the
		// preview, and N wins the level.
		LevelWonTests.TypeWord("U");
		Assert.All(preview.items, item => Assert.Null(item.Info));
		LevelWonTests.TypeWord("SU");
		Assert.Equal("SU", string.Concat(preview.items.Where(i => i.Info != null).Select(i => i.Info.Letter)));
		LevelWonTests.TypeWord("N");
		GameHarness.Do("wait 2");
		Assert.Equal(2, GameData.MaxPassedLevel);
	}

	[Fact]
	public void IdleHandPointsAtTheNextAnswerTileWhenALetterRepeatsOnTheBoard()
	{
		GameHarness.StartAt(6, guidesDone: false);
		// Level 6 is GOAT; a board with a second O.
		GameData.LevelProgressInfo.Letters = "GOATOFMD";
		// Saved before OpenLevel so that the level scene reads the changed board.
		GameData.SaveProgress(GameData.LevelProgressInfo);
		LevelWonTests.OpenLevel();
		LevelWonTests.TypeWord("GO");
		// Eleven idle seconds after G and O let the answer hand show; it must point at A, the next
		// answer letter, not at the spare O.
		GameHarness.Do("wait 11");

		WordAnswerGuide guide = UnityEngine.Object.FindObjectOfType<WordAnswerGuide>();
		Transform hand = guide.transform.Find("hand");
		Assert.True(hand.gameObject.activeSelf);
		LetterCell a = UnityEngine.Object.FindObjectOfType<OperateZone>().cells.Single(c => c.Info.Letter == 'A');
		Assert.Equal(a.transform.position + new Vector3(1, -1), hand.position);
	}

	[Fact]
	public void DiaryGuideOnLevelThirteenFollowsTheDiaryButtonShownOncePassedLevelElevenInOneRun()
	{
		GameHarness.StartAt(11, guidesDone: false);
		LevelWonTests.OpenLevel();
		Assert.DoesNotContain("collectButton", GameHarness.Show());
		foreach (string word in new[] { "RACE", "DISH" })
		{
			LevelWonTests.TypeWord(word);
			// Each word clears its level; the waits cover the win sequence and the load after
			// Next.
			GameHarness.Do("wait 10", "tap NEXT", "wait 4");
		}
		Assert.Contains("\"Level 13\"", GameHarness.Show());
		Assert.Equal("dialogs: GuideTutorialDialog(Clone)", GameHarness.Dialogs());
		GameHarness.Do("tap collectButton", "wait 1");
		Assert.Equal("dialogs: CollectDialog(Clone)", GameHarness.Dialogs());
	}
}
