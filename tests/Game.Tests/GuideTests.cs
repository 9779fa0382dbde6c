using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// J21, the tutorials of the word levels, through the game as play/ starts it: each shown once and
/// remembered across restarts; the guided taps of level 2; the idle answer hand.
/// </summary>
public class GuideTests : IDisposable
{
	public void Dispose()
	{
		Player.Reset();
	}

	static string Dialogs()
	{
		string show = GameHarness.Show();
		int i = show.IndexOf("dialogs:");
		return show.Substring(i, show.IndexOf('\n', i) - i);
	}

	[Fact]
	public void BombGuideOnLevelFiveEndsWithTheBombTapAndIsNotShownAfterARestart()
	{
		LevelWonTests.StartAt(4, 5);
		LevelWonTests.OpenLevel();
		Assert.Equal("dialogs: GuideTutorialDialog(Clone)", Dialogs());
		Assert.Contains("Bomb can help you to remove the unuseful letters.", GameHarness.Show());

		GameHarness.Do("tap bombButton", "wait 1");
		Assert.Equal("dialogs: -", Dialogs());

		GameHarness.Restart();
		LevelWonTests.OpenLevel();
		Assert.Contains("\"Level 5\"", GameHarness.Show());
		Assert.Equal("dialogs: -", Dialogs());
	}

	[Fact]
	public void BlowUpSayingFollowsOnlyTheFirstWrongGuessOfLevelFour()
	{
		LevelWonTests.StartAt(3, 4);
		LevelWonTests.OpenLevel();
		LevelWonTests.TypeWord("RAT");
		GameHarness.Do("wait 5");
		Assert.Equal("dialogs: GuideSayingDialog(Clone)", Dialogs());
		Assert.Contains("Great! You find unuseful letter, blow-up!", GameHarness.Show());

		GameHarness.Do("tap myButton", "wait 1");
		Assert.Equal("dialogs: -", Dialogs());
		LevelWonTests.TypeWord("SET");
		GameHarness.Do("wait 5");
		Assert.Equal("dialogs: -", Dialogs());
	}

	[Fact]
	public void GuidedTapsOfLevelTwoTakeOnlyTheNextAnswerLetter()
	{
		LevelWonTests.StartAt(1, 2);
		LevelWonTests.OpenLevel();
		PreviewZone preview = UnityEngine.Object.FindObjectOfType<PreviewZone>();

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
		LevelWonTests.StartAt(5, 6);
		// Level 6 is GOAT; a board with a second O.
		GameData.LevelProgressInfo.Letters = "GOATOFMD";
		GameData.SaveProgress(GameData.LevelProgressInfo);
		LevelWonTests.OpenLevel();
		LevelWonTests.TypeWord("GO");
		GameHarness.Do("wait 11");

		WordAnswerGuide guide = UnityEngine.Object.FindObjectOfType<WordAnswerGuide>();
		Transform hand = guide.transform.Find("hand");
		Assert.True(hand.gameObject.activeSelf);
		LetterCell a = UnityEngine.Object.FindObjectOfType<OperateZone>().cells.Single(c => c.Info.Letter == 'A');
		Assert.Equal(a.transform.position + new Vector3(1, -1), hand.position);
	}
}
