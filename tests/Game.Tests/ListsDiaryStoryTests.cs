using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level and chapter lists, the diary and the story scenes run through the game as play/ starts
/// it; then the rules they rest on: the level list's locking, the diary's page in progress, a story's
/// last tap, the wife's appearance and saying, and GameData's diary queries.
/// </summary>
public class ListsDiaryStoryTests
{
	/// <summary>
	/// A launch on a new data folder, guides done, maxPassed levels passed, standing on current.
	/// </summary>
	static void StartAt(int maxPassed, int current)
	{
		GameHarness.Launch();
		PlayerPrefs.SetInt("us_launch_count", 1);
		PlayerPrefs.SetInt("is_all_guides_completed", 1);
		PlayerPrefs.SetInt("is_shown_find_guide", 1);
		PlayerPrefs.SetInt("is_guide_rateus", 0);
		PlayerPrefs.SetInt("usr_max_passed_level", maxPassed);
		PlayerPrefs.SetInt("usr_cur_level", current);
		PlayerPrefs.Save();
		GameHarness.Restart();
	}

	/// <summary>
	/// On to Home (back from a level) or to the current level (Play), through the opening story
	/// when this process counts the launch as a first one.
	/// </summary>
	static void To(string scene)
	{
		for (int i = 0; i < 10 && !GameHarness.Show().StartsWith("scene: " + scene); i++)
		{
			string show = GameHarness.Show();
			GameHarness.Do(show.StartsWith("scene: StoryBg") ? "tap nextButton" : show.StartsWith("scene: Home") ? "tap Play" : "back", "wait 3");
		}
		Assert.StartsWith("scene: " + scene, GameHarness.Show());
	}

	static string Dialogs()
	{
		return GameHarness.Show().Split('\n').First(l => l.StartsWith("dialogs:"));
	}

	static string OpenLevelList()
	{
		To("Main");
		GameHarness.Do("tap pauseButton", "wait 1", "tap levelListButton", "wait 1");
		return GameHarness.Show();
	}

	[Fact]
	public void J10_TheListsOpenAReachableLevelAndNotALockedOne()
	{
		StartAt(24, 25);
		string list = OpenLevelList();
		Assert.Equal("dialogs: LevelListDialog(Clone)", Dialogs());
		for (int order = 21; order <= 25; order++)
		{
			Assert.Contains("[LevelListItem(Clone) \"" + order + "\"]", list);
		}
		Assert.Equal(5, list.Split('\n').Count(l => l.Contains("[LevelListItem(Clone)] (off)")));
		Assert.Contains("no active button", GameHarness.Do("tap 26"));

		GameHarness.Do("tap closeButton", "wait 2");
		string chapters = GameHarness.Show();
		Assert.Equal("dialogs: ChapterListDialog(Clone)", Dialogs());
		Assert.Contains("\"The Cook\"", chapters);
		Assert.Contains("[ChapterListItem(Clone) \"4.\"]\n    \"???\"", chapters);
		GameHarness.Do("tap 4.", "wait 1");
		Assert.Equal("dialogs: ChapterListDialog(Clone)", Dialogs());

		GameHarness.Do("tap 1.", "wait 1");
		Assert.Contains("[LevelListItem(Clone) \"10\"]", GameHarness.Show());
		GameHarness.Do("tap 7", "wait 3");
		Assert.Contains("scene: Main", GameHarness.Show());
		Assert.Contains("\"Level 7\"", GameHarness.Show());
		Assert.Equal(7, GameData.CurrentLevelOrder);
	}

	[Fact]
	public void TheLevelListLocksEveryLevelPastTheNextOneAndALockedItemOpensNothing()
	{
		StartAt(24, 25);
		OpenLevelList();
		var items = GameObject.Find("LevelListDialog(Clone)").GetComponentsInChildren<LevelListItem>();
		Assert.Equal(Enumerable.Range(21, 10), items.Select(i => i.LevelOrder));
		foreach (var item in items)
		{
			bool reachable = item.LevelOrder <= 25;
			Assert.Equal(reachable, item.IsUnlocked);
			Assert.Equal(reachable, item.MyButton.interactable);
			// Passed levels get the tick; the next one is open but not passed.
			Assert.Equal(item.LevelOrder < 25, item.transform.Find("passImage").gameObject.activeSelf);
			// Level 26 is a find level, but a locked one shows no find mark.
			Assert.False(item.transform.Find("findImage").gameObject.activeSelf);
		}

		// A locked item has no click handler: pressing it anyway opens nothing.
		items.First(i => i.LevelOrder == 27).MyButton.onClick.Invoke();
		GameHarness.Do("wait 3");
		Assert.Equal("dialogs: LevelListDialog(Clone)", Dialogs());
		Assert.Equal(25, GameData.CurrentLevelOrder);

		// A passed find level opens the find scene.
		StartAt(30, 31);
		OpenLevelList();
		GameHarness.Do("tap closeButton", "wait 2", "tap 3.", "wait 1");
		var find = GameObject.Find("LevelListDialog(Clone)").GetComponentsInChildren<LevelListItem>().First(i => i.LevelOrder == 26);
		Assert.True(find.transform.Find("findImage").gameObject.activeSelf);
		GameHarness.Do("tap 26", "wait 3");
		Assert.Contains("scene: FindGame", GameHarness.Show());
		Assert.Equal(26, GameData.CurrentLevelOrder);
	}

	[Fact]
	public void J11_TheDiaryShowsAPagePerFinishedDiaryTurnedByArrowsAndSwipes()
	{
		StartAt(24, 25);
		To("Home");
		GameHarness.Do("tap Diary", "wait 2");
		string diary = GameHarness.Show();
		Assert.Equal("dialogs: CollectDialog(Clone)", Dialogs());
		Assert.Contains("\"May 3\"\n  \"Dear diary, he is late again.\"\n  (FindClues/diary_1)", diary);
		Assert.Contains("\"I saw a red car at night.\"", diary);
		// The diary in progress (chapter 3, "The cook hid a knife."), masked by the letters found.
		Assert.Contains("\"_he ___k hi_ _ k_ife.\"\n  \"1\"\n  [nextButton]\n  [closeBtn]", diary);

		// A swipe left turns a page and shows both arrows; the next arrow reaches the last page.
		GameHarness.Do("drag CollectPanel -300 0", "wait 1");
		Assert.Contains("\"2\"\n  [lastButton]\n  [nextButton]", GameHarness.Show());
		GameHarness.Do("tap nextButton", "wait 1");
		Assert.Contains("\"3\"\n  [lastButton]\n  [closeBtn]", GameHarness.Show());
		// A short swipe turns nothing; a swipe right goes back.
		GameHarness.Do("drag CollectPanel 5 0", "wait 1");
		Assert.Contains("\"3\"\n  [lastButton]\n  [closeBtn]", GameHarness.Show());
		GameHarness.Do("drag CollectPanel 300 0", "wait 1", "drag CollectPanel 300 0", "wait 1");
		Assert.Contains("\"1\"\n  [nextButton]\n  [closeBtn]", GameHarness.Show());

		GameHarness.Do("tap closeBtn", "wait 2");
		Assert.Equal("dialogs: -", Dialogs());
	}

	[Fact]
	public void TheDiaryPageInProgressIsThisChaptersAtAChapterEndAndOnTheLastLevel()
	{
		// On level 30 the diary in progress is chapter 3's, not chapter 4's "Tom lost his gold ring."
		StartAt(29, 30);
		To("Home");
		GameHarness.Do("tap Diary", "wait 2");
		Assert.Contains("\"The co_k hi_ a k_ife.\"\n  \"1\"", GameHarness.Show());

		// On the last level the page in progress is the last diary's.
		StartAt(219, 220);
		To("Home");
		string printed = GameHarness.Do("tap Diary", "wait 2");
		Assert.DoesNotContain("[exception]", printed);
		Assert.Contains("\"Now the t_uth _s out.\"\n  \"1\"\n  [nextButton]", GameHarness.Show());
	}

	[Fact]
	public void J12_AStoryIsToldSpeakerBySpeakerThenThePoliceCarDrivesOff()
	{
		StartAt(15, 16);
		To("FindGame");
		string plot = GameHarness.Show();
		Assert.Contains("dialogs: PlotDialog(Clone)", plot);
		Assert.Contains("\"Detective\"\n  [skipButton]\n  [nextButton]\n  \"Chapter 2. Look closely.\"", plot);

		GameHarness.Do("tap nextButton", "wait 1");
		plot = GameHarness.Show();
		Assert.Contains("\"Husband\"", plot);
		Assert.Contains("\"I will help you.\"", plot);

		GameHarness.Do("tap nextButton", "wait 3");
		Assert.Equal("dialogs: PoliceCarDialog(Clone)", Dialogs());
		Assert.Contains("\"Off to look for clues.\"", GameHarness.Show());
		GameHarness.Do("wait 3");
		Assert.Equal("dialogs: -", Dialogs());
		Assert.True(GameData.IsShownPlot(16, true));
	}

	[Fact]
	public void AStoryEndsWithoutTypingItsLastSentenceAgain()
	{
		StartAt(15, 16);
		To("FindGame");
		// Next to the husband's turn, and at once the end: the closing story stays blank.
		GameHarness.Do("tap nextButton", "wait 0.05", "tap nextButton", "wait 0.2");
		string closing = GameHarness.Show();
		Assert.Contains("PlotDialog(Clone) (dialog)", closing);
		Assert.DoesNotContain("\"I", closing.Substring(closing.IndexOf("PlotDialog(Clone) (dialog)")));
	}

	[Fact]
	public void TheWifeAppearsOnceOnLevel201AndClosesOnlyAfterHerLine()
	{
		StartAt(200, 201);
		To("Main");
		Assert.Equal("dialogs: WifeAppearDialog(Clone)", Dialogs());
		// Before her line is out the button does nothing.
		GameHarness.Do("tap closeButton", "wait 7");
		Assert.Contains("\"Finally, my lazy, lying, cheating, oblivious husband go to prison for my murder.\"", GameHarness.Show());
		GameHarness.Do("tap closeButton", "wait 0.3");
		Assert.Equal("dialogs: WifeAppearDialog(Clone)", Dialogs());
		GameHarness.Do("wait 1");
		Assert.Equal("dialogs: -", Dialogs());

		GameHarness.Do("quit");
		GameHarness.Restart();
		To("Main");
		Assert.Equal("dialogs: -", Dialogs());
	}

	[Fact]
	public void AChapterEndSaysItsDiaryAndShowsTheLevelClearOnceTheBlindsHaveClosed()
	{
		// Level 20 again (not a first clear): the wife says chapter 2's diary.
		StartAt(29, 20);
		To("Main");
		GameHarness.Do("tap C", "tap L", "tap O", "tap U", "tap D", "wait 5");
		Assert.Equal("dialogs: WifeSayingDialog(Clone)", Dialogs());
		Assert.Contains("\"I saw a red car at night.\"", GameHarness.Show());

		GameHarness.Do("tap nextButton");
		Assert.DoesNotContain("LevelClearDialog", Dialogs());
		GameHarness.Do("wait 1");
		Assert.Equal("dialogs: LevelClearDialog(Clone)", Dialogs());
		Assert.Contains("[nextLevelButton \"NEXT\"]", GameHarness.Show());
	}

	[Fact]
	public void ADiaryIsFinishedPastItsLastLevelAndAFindLevelShowsTheDiaryBeforeIt()
	{
		StartAt(19, 20);
		Assert.Equal(new[] { "May 3" }, GameData.GetAllFinishDiary().Select(d => d.Date));
		Assert.Equal("May 7", GameData.GetDiaryDateTimeByLevel(20));
		// The chapter's letters leave out its find level (16); the found ones are those of the levels
		// before the current one.
		Assert.Equal("RACEDISHNIGHTWOODHORSEEATNURSECOATCLOUD", new string(GameData.GetChapterAllAnswerWord(20).ToArray()));
		Assert.Equal("RACEDISHNIGHTWOODHORSEEATNURSECOAT", new string(GameData.GetChapterCurrentAnswerWord(20).ToArray()));

		StartAt(15, 16);
		Assert.Equal(GameData.GetShowWord(15), GameData.GetShowWord(16));

		StartAt(220, 220);
		Assert.Equal(21, GameData.GetAllFinishDiary().Count);
	}
}
