using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start, the opening story, Home, the back key, quit, toasts and transitions, and the reports,
/// run through the game as play/ starts it; then the rules they rest on: DialogManager's stack and
/// toast, UserStrategy's first launch, DateTimeUtil and CacheUtil's error paths.
/// </summary>
public class StartAndNavigationTests : IDisposable
{
	public void Dispose()
	{
		Player.Reset();
		Reg.EventBus = new Core.Event.EventDispatcher(null);
	}

	/// <summary>
	/// Starts the game as play/ does on GameHarness.DataDir (a new empty one for a new user) and runs
	/// it for 3 s. A real launch is a new process: a new event bus (the old scene's listeners are gone),
	/// and UserStrategy counts the launch in its static constructor; in one test process that runs
	/// once, so later launches are counted as it does.
	/// </summary>
	static string LaunchGame(bool newUser)
	{
		StartProcess(newUser);
		Player.Start("Splash");
		return GameHarness.Do("wait 3");
	}

	static void StartProcess(bool newUser)
	{
		if (newUser)
		{
			GameHarness.DataDir = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(GameHarness.DataDir);
		}
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", GameHarness.DataDir);
		Player.Reset();
		Reg.EventBus = new Core.Event.EventDispatcher(null);
		int counted = PlayerPrefs.GetInt("us_launch_count", 0);
		RuntimeHelpers.RunClassConstructor(typeof(UserStrategy).TypeHandle);
		if (PlayerPrefs.GetInt("us_launch_count", 0) == counted)
		{
			UserStrategy.Launch();
		}
	}

	/// <summary>
	/// A later launch of a user standing on level current with maxPassed passed, guides done.
	/// </summary>
	static string LaunchAt(int current, int maxPassed)
	{
		GameHarness.DataDir = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(GameHarness.DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", GameHarness.DataDir);
		Player.Reset();
		PlayerPrefs.SetInt("us_launch_count", 1);
		PlayerPrefs.SetInt("is_all_guides_completed", 1);
		PlayerPrefs.SetInt("usr_cur_level", current);
		PlayerPrefs.SetInt("usr_max_passed_level", maxPassed);
		PlayerPrefs.Save();
		return LaunchGame(false);
	}

	static string Scene()
	{
		return SceneManager.GetActiveScene().name;
	}

	static string Dialogs()
	{
		return GameHarness.Show().Split('\n').First(l => l.StartsWith("dialogs:"));
	}

	[Fact]
	public void J1_TheLogoBouncesThenAFirstLaunchStaysOnTheStoryAndALaterOneOpensHome()
	{
		StartProcess(true);
		Player.Start("Splash");
		GameHarness.Do("wait 0.5");
		float early = GameObject.Find("logo").transform.localScale.x;
		GameHarness.Do("wait 1");
		Assert.Equal("Splash", Scene());
		Assert.InRange(early, 0.01f, 2f);
		Assert.InRange(GameObject.Find("logo").transform.localScale.x, 0.9f, 1f);
		Assert.IsType<AndroidAPI>(Reg.PlatformAPI);
		Assert.NotNull(GameObject.Find("SceneNavigator"));

		GameHarness.Do("wait 3");
		Assert.Equal("StoryBg", Scene());
		Assert.Equal(1, GameData.CurrentLevelOrder);

		LaunchGame(false);
		Assert.Equal("Home", Scene());
		GameHarness.Do("wait 2");
		Assert.Equal("Home", Scene());
	}

	[Fact]
	public void J2_TheStoryMovesOnOnlyOnTapsAfterTheTextAndEndsInTheLevelScene()
	{
		LaunchGame(true);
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
	public void J3_HomePlaysTheLevelsSceneOpensSettingsAndShowsTheDiaryAfterLevel11()
	{
		LaunchAt(1, 0);
		Assert.DoesNotContain("diarybutton", GameHarness.Show());
		GameHarness.Do("tap Settings", "wait 1");
		Assert.Equal("dialogs: SettingsDialog(Clone)", Dialogs());
		GameHarness.Do("back", "wait 1", "tap Play", "wait 2");
		Assert.Equal("FindGame", Scene());

		LaunchAt(12, 11);
		Assert.Contains("[diarybutton \"Diary\"]", GameHarness.Show());
		GameHarness.Do("tap Play", "wait 2");
		Assert.Equal("Main", Scene());
	}

	[Fact]
	public void J22_BackClosesTheTopDialogRestoringTheOneBelowElseGoesBack()
	{
		LaunchAt(3, 2);
		GameHarness.Do("back", "wait 1");
		Assert.Equal("dialogs: QuitGameDialog(Clone)", Dialogs());
		GameHarness.Do("back", "wait 1");
		Assert.Equal("dialogs: -", Dialogs());

		GameHarness.Do("tap Settings", "wait 1", "tap giftCodeButton", "wait 1");
		Assert.Equal("dialogs: GiftCodeDialog(Clone)", Dialogs());
		GameHarness.Do("back", "wait 1");
		Assert.Equal("dialogs: SettingsDialog(Clone)", Dialogs());
		GameHarness.Do("back", "wait 1");
		Assert.Equal("dialogs: -", Dialogs());
		Assert.Equal("Home", Scene());

		GameHarness.Do("tap Play", "wait 2", "back", "wait 2");
		Assert.Equal("Home", Scene());
	}

	[Fact]
	public void BackOnADialogThatIgnoresItKeepsItTrackedAndNeverOpensASecond()
	{
		LaunchAt(1, 0);
		GameHarness.Do("tap Play", "wait 2", "back", "wait 1");
		Assert.Equal("dialogs: -", Dialogs());
		GameHarness.Do("back", "wait 1");
		Assert.Equal("dialogs: PauseDialog(Clone)", Dialogs());
		GameHarness.Do("back", "wait 1", "back", "wait 1");
		Assert.Equal("dialogs: PauseDialog(Clone)", Dialogs());
		Assert.True(DialogManager.IsDialogShowing());
		GameHarness.Do("tap continueButton", "wait 1");
		Assert.Equal("dialogs: -", Dialogs());
		Assert.False(DialogManager.IsDialogShowing());
		Assert.Equal("FindGame", Scene());
	}

	[Fact]
	public void J23_QuitEndsTheProgramAndTheOtherButtonsOnlyClose()
	{
		LaunchAt(3, 2);
		GameHarness.Do("back", "wait 1", "tap playOnButton", "wait 1", "back", "wait 1", "tap closeButton", "wait 1");
		Assert.Equal("dialogs: -", Dialogs());
		Assert.False(Player.IsQuit);

		string quit = GameHarness.Do("back", "wait 1", "tap yesButton");
		Assert.True(Player.IsQuit);
		Assert.Contains("record status: level 3", quit);
	}

	[Fact]
	public void J26_OneToastAtATimeAndScenesChangeThroughTheBlindTransition()
	{
		LaunchAt(3, 2);
		GameHarness.Do("tap Play", "wait 0.2");
		Assert.NotNull(GameObject.Find("BlindTransition(Clone)"));
		Assert.Equal("Home", Scene());
		GameHarness.Do("wait 2");
		Assert.Equal("Main", Scene());
		Assert.Null(GameObject.Find("BlindTransition(Clone)"));

		GameHarness.Do("tap D", "tap R", "tap E", "wait 0.5");
		Assert.Equal("dialogs: Toast(Clone)", Dialogs());
		Assert.Contains("\"Not a legal word\"", GameHarness.Show());
		GameHarness.Do("wait 1", "tap E", "tap D", "tap R", "wait 0.5");
		Assert.Equal("dialogs: Toast(Clone)", Dialogs());
		GameHarness.Do("wait 2");
		Assert.Equal("dialogs: -", Dialogs());
	}

	[Fact]
	public void J27_LevelEndPauseAndQuitReachThePlatform()
	{
		LaunchAt(3, 2);
		string won = GameHarness.Do("tap Play", "wait 2", "tap R", "tap E", "tap D", "wait 6");
		Assert.Contains("real-time event: level_finish / L003_103 / 0@0@0", won);
		Assert.Contains("firebase event: level_finish {\"level_name\":\"L003_103\"", won);
		Assert.Contains("record status: level 4 answer CAT", GameHarness.Do("pause", "resume"));
		Assert.Contains("record status: level 4", GameHarness.Do("quit"));
	}

	[Fact]
	public void ToastOpenedFromAToastsDismissIsShownAndAnUpdateReplacesTheText()
	{
		LaunchAt(3, 2);
		bool secondDismissed = false;
		DialogManager.ShowToast("first", () => DialogManager.ShowToast("second", () => secondDismissed = true));
		DialogManager.ShowToast("first again");
		GameHarness.Do("wait 0.5");
		Assert.Equal("dialogs: Toast(Clone)", Dialogs());
		Assert.Contains("\"first again\"", GameHarness.Show());
		Assert.DoesNotContain("\"first\"", GameHarness.Show());

		DialogManager.ShowToast("first", () => DialogManager.ShowToast("second", () => secondDismissed = true));
		GameHarness.Do("wait 2");
		Assert.Contains("\"second\"", GameHarness.Show());
		GameHarness.Do("wait 2");
		Assert.True(secondDismissed);
		Assert.Equal("dialogs: -", Dialogs());
	}

	[Fact]
	public void BackOnADialogThatIsNotClosableIsConsumedAndKeepsItTracked()
	{
		LaunchAt(3, 2);
		GameHarness.Do("tap Play", "wait 2");
		LoadingDialog.StartLoading();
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
		LaunchGame(true);
		Assert.True(UserStrategy.IsFirstLaunch());
		long first = UserStrategy.GetFirstLaunchTime().Ticks;
		LaunchGame(false);
		Assert.False(UserStrategy.IsFirstLaunch());
		LaunchGame(false);
		Assert.False(UserStrategy.IsFirstLaunch());
		Assert.Equal(3, PlayerPrefs.GetInt("us_launch_count", 0));
		Assert.Equal(first, UserStrategy.GetFirstLaunchTime().Ticks);
	}

	[Fact]
	public void FormatTimeShowsDaysThenHoursThenMinutes()
	{
		Assert.Equal("3 days left", DateTimeUtil.FormatTime(3 * 86400 + 5));
		Assert.Equal("1 day left", DateTimeUtil.FormatTime(86400 + 3600));
		Assert.Equal("23:59:59", DateTimeUtil.FormatTime(86399));
		Assert.Equal("01:02:03", DateTimeUtil.FormatTime(3723));
		Assert.Equal("59:07", DateTimeUtil.FormatTime(3547.9));
		Assert.Equal("00:00", DateTimeUtil.FormatTime(0));
	}

	[Fact]
	public void SameDayNeedsTheSameYearAndDay()
	{
		Assert.True(DateTimeUtil.IsSameDay(new DateTime(2024, 3, 1, 0, 0, 0), new DateTime(2024, 3, 1, 23, 59, 59)));
		Assert.False(DateTimeUtil.IsSameDay(new DateTime(2024, 3, 1, 23, 59, 59), new DateTime(2024, 3, 2, 0, 0, 0)));
		Assert.False(DateTimeUtil.IsSameDay(new DateTime(2023, 3, 1), new DateTime(2024, 2, 29)));
	}

	[Fact]
	public void CacheGivesTheDefaultForAMissingOrBrokenFileAndSavesIntoANewFolder()
	{
		LaunchAt(3, 2);
		Assert.Null(CacheUtil.Load<LevelProgressInfo>("none.dat"));
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "broken.dat"), "not a saved object");
		Assert.Null(CacheUtil.Load<LevelProgressInfo>("broken.dat"));

		Assert.True(CacheUtil.Save(GameData.LevelProgressInfo, Path.Combine("sub", "p.dat")));
		Assert.Equal("RED", CacheUtil.Load<LevelProgressInfo>(Path.Combine("sub", "p.dat")).Answer);
	}
}
