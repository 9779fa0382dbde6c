using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level and chapter lists, the diary and the story scenes run through the game as play/ starts
/// it; then the rules they rest on: the level list's locking, the diary's page in progress, a story's
/// last tap and the wife's appearance.
/// </summary>
public class ListsDiaryStoryTests
{
	/// <summary>
	/// From Home into the current level's scene (Play), unless already there.
	/// </summary>
	static void To(string scene)
	{
		if (!GameHarness.Show().StartsWith("scene: " + scene))
		{
			GameHarness.Do("tap Play", "wait 3");
		}
		Assert.StartsWith("scene: " + scene, GameHarness.Show());
	}

	static string OpenLevelList()
	{
		To("Main");
		GameHarness.Do("tap pauseButton", "wait 1", "tap levelListButton", "wait 1");
		return GameHarness.Show();
	}

	[Fact]
	public void TheListsOpenAReachableLevelAndNotALockedOne()
	{
		GameHarness.StartAt(25);
		string list = OpenLevelList();
		Assert.Equal("dialogs: LevelListDialog(Clone)", GameHarness.Dialogs());
		for (int order = 21; order <= 25; order++)
		{
			Assert.Contains("[LevelListItem(Clone) \"" + order + "\"]", list);
		}
		Assert.Equal(5, list.Split('\n').Count(l => l.Contains("[LevelListItem(Clone)] (off)")));
		Assert.Contains("no active button", GameHarness.Do("tap 26"));

		GameHarness.Do("tap closeButton", "wait 2");
		string chapters = GameHarness.Show();
		Assert.Equal("dialogs: ChapterListDialog(Clone)", GameHarness.Dialogs());
		Assert.Contains("\"The Cook\"", chapters);
		Assert.Contains("[ChapterListItem(Clone) \"4.\"]\n      \"???\"", chapters);
		GameHarness.Do("tap 4.", "wait 1");
		Assert.Equal("dialogs: ChapterListDialog(Clone)", GameHarness.Dialogs());

		GameHarness.Do("tap 1.", "wait 1");
		Assert.Contains("[LevelListItem(Clone) \"10\"]", GameHarness.Show());
		GameHarness.Do("tap 7", "wait 3");
		Assert.Contains("scene: Main", GameHarness.Show());
		Assert.Contains("\"Level 7\"", GameHarness.Show());
		Assert.Equal(7, GameData.CurrentLevelOrder);

		// On the first level of the last chapter the list stays at its top.
		GameHarness.StartAt(211);
		OpenLevelList();
		Assert.Equal(0f, GameObject.Find("LevelListDialog(Clone)").GetComponentInChildren<UnityEngine.UI.ScrollRect>().content.localPosition.y);
	}

	[Fact]
	public void TheLevelListLocksEveryLevelPastTheNextOneAndALockedItemOpensNothing()
	{
		GameHarness.StartAt(25);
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
		Assert.Equal("dialogs: LevelListDialog(Clone)", GameHarness.Dialogs());
		Assert.Equal(25, GameData.CurrentLevelOrder);

		// A passed find level opens the find scene.
		GameHarness.StartAt(31);
		OpenLevelList();
		GameHarness.Do("tap closeButton", "wait 2", "tap 3.", "wait 1");
		var find = GameObject.Find("LevelListDialog(Clone)").GetComponentsInChildren<LevelListItem>().First(i => i.LevelOrder == 26);
		Assert.True(find.transform.Find("findImage").gameObject.activeSelf);
		GameHarness.Do("tap 26", "wait 3");
		Assert.Contains("scene: FindGame", GameHarness.Show());
		Assert.Equal(26, GameData.CurrentLevelOrder);
	}

	[Fact]
	public void TheDiaryShowsAPagePerFinishedDiaryTurnedByArrowsAndSwipes()
	{
		GameHarness.StartAt(25);
		To("Home");
		GameHarness.Do("tap Diary", "wait 2");
		string diary = GameHarness.Show();
		Assert.Equal("dialogs: CollectDialog(Clone)", GameHarness.Dialogs());
		Assert.Contains("\"May 3\"\n    \"Dear diary, he is late again.\"\n    (FindClues/diary_1)", diary);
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
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
	}

	[Fact]
	public void TheDiaryPageInProgressIsThisChaptersAtAChapterEndAndOnTheLastLevel()
	{
		// On level 30 the diary in progress is chapter 3's, not chapter 4's "Tom lost his gold ring."
		GameHarness.StartAt(30);
		To("Home");
		GameHarness.Do("tap Diary", "wait 2");
		Assert.Contains("\"The co_k hi_ a k_ife.\"\n  \"1\"", GameHarness.Show());

		// On the last level the page in progress is the last diary's.
		GameHarness.StartAt(220);
		To("Home");
		string printed = GameHarness.Do("tap Diary", "wait 2");
		Assert.DoesNotContain("[exception]", printed);
		Assert.Contains("\"Now the t_uth _s out.\"\n  \"1\"\n  [nextButton]", GameHarness.Show());
	}

	[Fact]
	public void AStoryIsToldSpeakerBySpeakerThenThePoliceCarDrivesOff()
	{
		GameHarness.StartAt(16);
		To("FindGame");
		string plot = GameHarness.Show();
		Assert.Contains("dialogs: PlotDialog(Clone)", plot);
		Assert.Contains("\"Detective\"\n  [skipButton]\n  [nextButton]\n  \"Chapter 2. Look closely.\"", plot);

		GameHarness.Do("tap nextButton", "wait 1");
		plot = GameHarness.Show();
		Assert.Contains("\"Husband\"", plot);
		Assert.Contains("\"I will help you.\"", plot);

		GameHarness.Do("tap nextButton", "wait 3");
		Assert.Equal("dialogs: PoliceCarDialog(Clone)", GameHarness.Dialogs());
		Assert.Contains("\"Off to look for clues.\"", GameHarness.Show());
		GameHarness.Do("wait 3");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
		Assert.True(GameData.IsShownPlot(16, true));
	}

	[Fact]
	public void AStoryEndsWithoutTypingItsLastSentenceAgain()
	{
		GameHarness.StartAt(16);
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
		// Rated already: level 201 would ask for a rating first.
		GameHarness.StartAt(201, 100, true, -1, ("is_guide_rateus", 0));
		To("Main");
		Assert.Equal("dialogs: WifeAppearDialog(Clone)", GameHarness.Dialogs());
		// Before her line is out the button does nothing.
		GameHarness.Do("tap closeButton", "wait 7");
		Assert.Contains("\"Finally, my lazy, lying, cheating, oblivious husband go to prison for my murder.\"", GameHarness.Show());
		GameHarness.Do("tap closeButton", "wait 0.3");
		Assert.Equal("dialogs: WifeAppearDialog(Clone)", GameHarness.Dialogs());
		GameHarness.Do("wait 1");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());

		GameHarness.Do("quit");
		GameHarness.Restart();
		To("Main");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
	}
}
