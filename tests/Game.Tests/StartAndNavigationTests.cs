/*
 * These tests drive the game through GameHarness and check what each step leaves behind: the
 * active scene, the open dialogs, the text on screen and the returned log lines. Each test begins
 * with Launch, StartAt or Restart, then sends taps, back presses and waits through Do, and asserts
 * on the state in between. The last tests call DialogManager, UserStrategy, DateTimeUtil and
 * CacheUtil directly for cases the screen cannot reach.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start, the opening story, Home, the back key, quit, toasts and transitions, and the reports,
/// run through the game as play/ starts it; then the rules they rest on: DialogManager's stack and
/// toast, UserStrategy's first launch, DateTimeUtil and CacheUtil's error paths.
/// </summary>
public class StartAndNavigationTests
{
	/// <summary>
	/// Every scene assertion in this class compares against this name.
	/// </summary>
	static string Scene()
	{
		return SceneManager.GetActiveScene().name;
	}

	[Fact]
	public void TheLogoBouncesThenAFirstLaunchStaysOnTheStoryAndALaterOneOpensHome()
	{
		GameHarness.Launch(0.5);
		float early = GameObject.Find("logo").transform.localScale.x;
		GameHarness.Do("wait 1");
		Assert.Equal("Splash", Scene());
		// The first sample is only checked to be a visible, bounded scale; the later check expects
		// it to settle between 0.9 and 1 after one more second.
		Assert.InRange(early, 0.01f, 2f);
		Assert.InRange(GameObject.Find("logo").transform.localScale.x, 0.9f, 1f);
		Assert.IsType<AndroidAPI>(Reg.PlatformAPI);
		Assert.NotNull(GameObject.Find("SceneNavigator"));

		GameHarness.Do("wait 3");
		Assert.Equal("StoryBg", Scene());
		Assert.Equal(1, GameData.CurrentLevelOrder);

		// After a restart the story is skipped and Home opens at once; the two-second wait checks
		// that it does not move on by itself.
		GameHarness.Restart();
		Assert.Equal("Home", Scene());
		GameHarness.Do("wait 2");
		Assert.Equal("Home", Scene());
	}

	[Fact]
	public void TheStoryMovesOnOnlyOnTapsAfterTheTextAndEndsInTheLevelScene()
	{
		GameHarness.Launch();
		// Each tap advances one page, and the wait lets that page's text appear; each check also
		// confirms the previous page's line is gone.
		GameHarness.Do("tap nextButton", "wait 1");
		string one = GameHarness.Show();
		Assert.Contains("\"When will you divorce?\"", one);
		Assert.DoesNotContain("Where is Ivy", one);

		GameHarness.Do("tap nextButton", "wait 4");
		string two = GameHarness.Show();
		Assert.Contains("\" Where is Ivy, my wife? \"", two);
		Assert.DoesNotContain("divorce", two);

		GameHarness.Do("tap nextButton", "wait 6");
		string three = GameHarness.Show();
		Assert.Contains("\"My wife disappeared, I need your help.\"", three);
		Assert.Contains("\"We will be there soon.\"", three);
		Assert.DoesNotContain("Where is Ivy", three);

		GameHarness.Do("tap nextButton", "wait 3");
		Assert.Equal("FindGame", Scene());
	}

	[Fact]
	public void HomePlaysTheLevelsSceneOpensSettingsAndShowsTheDiaryAfterLevel11()
	{
		GameHarness.StartAt(1);
		// With level 1 current, Home has no diary button and Play leads to FindGame; with level 12
		// the diary appears and Play leads to Main.
		Assert.DoesNotContain("diarybutton", GameHarness.Show());
		GameHarness.Do("tap Settings", "wait 1");
		Assert.Equal("dialogs: SettingsDialog(Clone)", GameHarness.Dialogs());
		GameHarness.Do("back", "wait 1", "tap Play", "wait 2");
		Assert.Equal("FindGame", Scene());

		GameHarness.StartAt(12);
		Assert.Contains("[diarybutton \"Diary\"]", GameHarness.Show());
		GameHarness.Do("tap Play", "wait 2");
		Assert.Equal("Main", Scene());
	}

	[Fact]
	public void BackClosesTheTopDialogRestoringTheOneBelowElseGoesBack()
	{
		GameHarness.StartAt(3);
		// On Home with nothing open, back opens the quit dialog, and a second back closes it.
		GameHarness.Do("back", "wait 1");
		Assert.Equal("dialogs: QuitGameDialog(Clone)", GameHarness.Dialogs());
		GameHarness.Do("back", "wait 1");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());

		GameHarness.Do("tap Settings", "wait 1", "tap giftCodeButton", "wait 1");
		Assert.Equal("dialogs: GiftCodeDialog(Clone)", GameHarness.Dialogs());
		// Back closes only the top dialog, so the settings dialog below the gift code dialog shows
		// again.
		GameHarness.Do("back", "wait 1");
		Assert.Equal("dialogs: SettingsDialog(Clone)", GameHarness.Dialogs());
		GameHarness.Do("back", "wait 1");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
		Assert.Equal("Home", Scene());

		// Back in Main with no dialog open returns to Home.
		GameHarness.Do("tap Play", "wait 2", "back", "wait 2");
		Assert.Equal("Home", Scene());
	}

	[Fact]
	public void BackOnADialogThatIgnoresItKeepsItTrackedAndNeverOpensASecond()
	{
		GameHarness.StartAt(1);
		GameHarness.Do("tap Play", "wait 2", "back", "wait 1");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
		GameHarness.Do("back", "wait 1");
		Assert.Equal("dialogs: PauseDialog(Clone)", GameHarness.Dialogs());
		// Two more back presses leave the single pause dialog in place; only its continue button
		// closes it.
		GameHarness.Do("back", "wait 1", "back", "wait 1");
		Assert.Equal("dialogs: PauseDialog(Clone)", GameHarness.Dialogs());
		Assert.True(DialogManager.IsDialogShowing());
		GameHarness.Do("tap continueButton", "wait 1");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
		Assert.False(DialogManager.IsDialogShowing());
		Assert.Equal("FindGame", Scene());
	}

	[Fact]
	public void QuitEndsTheProgramAndTheOtherButtonsOnlyClose()
	{
		GameHarness.StartAt(3);
		// Play-on and close each dismiss the quit dialog without setting Player.IsQuit.
		GameHarness.Do("back", "wait 1", "tap playOnButton", "wait 1", "back", "wait 1", "tap closeButton", "wait 1");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
		Assert.False(Player.IsQuit);

		// The log text from Do must show that the current level was recorded as the game quit.
		string quit = GameHarness.Do("back", "wait 1", "tap yesButton");
		Assert.True(Player.IsQuit);
		Assert.Contains("record status: level 3", quit);
	}

	[Fact]
	public void OneToastAtATimeAndScenesChangeThroughTheBlindTransition()
	{
		GameHarness.StartAt(3);
		GameHarness.Do("tap Play", "wait 0.2");
		// 0.2 seconds after Play the transition object exists while the scene is still Home; two
		// seconds later it is gone and Main is active.
		Assert.NotNull(GameObject.Find("BlindTransition(Clone)"));
		Assert.Equal("Home", Scene());
		GameHarness.Do("wait 2");
		Assert.Equal("Main", Scene());
		Assert.Null(GameObject.Find("BlindTransition(Clone)"));

		GameHarness.Do("tap D", "tap R", "tap E", "wait 0.5");
		Assert.Equal("dialogs: Toast(Clone)", GameHarness.Dialogs());
		Assert.Contains("\"Not a legal word\"", GameHarness.Show());
		// The second illegal word arrives while the first toast is still up, yet only one toast is
		// tracked, and it is gone two seconds later.
		GameHarness.Do("wait 1", "tap E", "tap D", "tap R", "wait 0.5");
		Assert.Equal("dialogs: Toast(Clone)", GameHarness.Dialogs());
		GameHarness.Do("wait 2");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
	}

	[Fact]
	public void LevelEndPauseAndQuitReachThePlatform()
	{
		GameHarness.StartAt(3);
		string won = GameHarness.Do("tap Play", "wait 2", "tap R", "tap E", "tap D", "wait 6");
		Assert.Contains("real-time event: level_finish / L003_103 / 0@0@0", won);
		Assert.Contains("firebase event: level_finish {\"level_name\":\"L003_103\"", won);
		// After the level 3 win, pause and resume report level 4 together with its answer.
		Assert.Contains("record status: level 4 answer CAT", GameHarness.Do("pause", "resume"));
		Assert.Contains("record status: level 4", GameHarness.Do("quit"));
	}

	[Fact]
	public void ToastOpenedFromAToastsDismissIsShownAndAnUpdateReplacesTheText()
	{
		GameHarness.StartAt(3);
		bool secondDismissed = false;
		DialogManager.ShowToast("first", () => DialogManager.ShowToast("second", () => secondDismissed = true));
		// A second ShowToast while one is up replaces the text instead of adding a toast.
		DialogManager.ShowToast("first again");
		GameHarness.Do("wait 0.5");
		Assert.Equal("dialogs: Toast(Clone)", GameHarness.Dialogs());
		Assert.Contains("\"first again\"", GameHarness.Show());
		Assert.DoesNotContain("\"first\"", GameHarness.Show());

		// A toast opened from another toast's dismiss callback is shown, and its own callback
		// fires when it closes.
		DialogManager.ShowToast("first", () => DialogManager.ShowToast("second", () => secondDismissed = true));
		GameHarness.Do("wait 2");
		Assert.Contains("\"second\"", GameHarness.Show());
		GameHarness.Do("wait 2");
		Assert.True(secondDismissed);
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
	}

	[Fact]
	public void BackOnADialogThatIsNotClosableIsConsumedAndKeepsItTracked()
	{
		GameHarness.StartAt(3);
		GameHarness.Do("tap Play", "wait 2");
		LoadingDialog.StartLoading();
		// The loading dialog takes the back press: the scene stays Main and the dialog stays
		// tracked until EndLoading.
		GameHarness.Do("wait 0.5", "back", "wait 1");
		Assert.Equal("Main", Scene());
		Assert.True(DialogManager.IsDialogShowing(DialogType.LoadingDialog));
		LoadingDialog.EndLoading();
		GameHarness.Do("wait 1");
		Assert.False(DialogManager.IsDialogShowing());
		GameHarness.Do("back", "wait 2");
		Assert.Equal("Home", Scene());
	}

	[Fact]
	public void OnlyTheFirstLaunchIsFirstAndItsTimeIsKept()
	{
		GameHarness.Launch();
		Assert.True(UserStrategy.IsFirstLaunch());
		long first = UserStrategy.GetFirstLaunchTime().Ticks;
		GameHarness.Restart();
		Assert.False(UserStrategy.IsFirstLaunch());
		GameHarness.Restart();
		Assert.False(UserStrategy.IsFirstLaunch());
		// One launch and two restarts give a count of 3, while the first launch time stays
		// unchanged.
		Assert.Equal(3, PlayerPrefs.GetInt("us_launch_count", 0));
		Assert.Equal(first, UserStrategy.GetFirstLaunchTime().Ticks);
	}

	[Fact]
	public void FormatTimeShowsDaysThenHoursThenMinutes()
	{
		// 259205 seconds is at least one day, so only whole days show; 90000 gives "1 day left",
		// and its extra hour is dropped.
		Assert.Equal("3 days left", DateTimeUtil.FormatTime(3 * 86400 + 5));
		Assert.Equal("1 day left", DateTimeUtil.FormatTime(86400 + 3600));
		// Under a day the format is hours, minutes and seconds: 3723 is 1 h 2 min 3 s.
		Assert.Equal("23:59:59", DateTimeUtil.FormatTime(86399));
		Assert.Equal("01:02:03", DateTimeUtil.FormatTime(3723));
		// Under an hour the hours field is dropped: 3547.9 is 59 min 7.9 s, and the fraction is
		// cut, so the result is 59:07.
		Assert.Equal("59:07", DateTimeUtil.FormatTime(3547.9));
		Assert.Equal("00:00", DateTimeUtil.FormatTime(0));
	}

	[Fact]
	public void SameDayNeedsTheSameYearAndDay()
	{
		Assert.True(DateTimeUtil.IsSameDay(new DateTime(2024, 3, 1, 0, 0, 0), new DateTime(2024, 3, 1, 23, 59, 59)));
		Assert.False(DateTimeUtil.IsSameDay(new DateTime(2024, 3, 1, 23, 59, 59), new DateTime(2024, 3, 2, 0, 0, 0)));
		// Both dates are day 60 of their own year, so only the year keeps them apart.
		Assert.False(DateTimeUtil.IsSameDay(new DateTime(2023, 3, 1), new DateTime(2024, 2, 29)));
	}

	[Fact]
	public void CacheGivesTheDefaultForAMissingOrBrokenFileAndSavesIntoANewFolder()
	{
		GameHarness.StartAt(3);
		// A missing file and a file that cannot be read back both give null instead of an
		// exception.
		Assert.Null(CacheUtil.Load<LevelProgressInfo>("none.dat"));
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "broken.dat"), "not a saved object");
		Assert.Null(CacheUtil.Load<LevelProgressInfo>("broken.dat"));

		// Save must create the sub folder itself, and the level 3 progress must come back with its
		// answer RED.
		Assert.True(CacheUtil.Save(GameData.LevelProgressInfo, Path.Combine("sub", "p.dat")));
		Assert.Equal("RED", CacheUtil.Load<LevelProgressInfo>(Path.Combine("sub", "p.dat")).Answer);
	}
}
