/*
 * Static store of the game's configuration and the player's place in it. Init loads level, diary,
 * chapter and story assets from Resources, builds the ChapterInfo list, and restores the current
 * and highest passed level orders from CPlayerPrefs and the level progress from a cache file; the
 * other members rely on it having run. Level orders reach level ids through the chapter whose
 * range holds them, and diaries cover ranges of orders. Win, GotoNext and TryGotoLevel move the
 * current level and bring the word list and saved progress in line.
 */
using UnityEngine;
using static Reg;
using SimpleJSON;
using System.Collections.Generic;

public static class GameData
{
    private static GameVO GameVO;
    private static GameLevelVOList LevelVoList;
    private static DiaryListVO DiaryListVO;

    private static List<SupplyLetter> SupplyLetters;

    public static WordListVO WordListVO { get; private set; }
    public static List<ChapterInfo> ChapterInfos { get; private set; }

    public static StoryVOList storyVoList { get; private set; }
    public static int CurrentLevelOrder { get; private set; }
    public static int MaxPassedLevel { get; private set; }

    public static LevelProgressInfo LevelProgressInfo { get; set; }


    public static void Init()
    {
        LevelVoList = Resources.Load<GameLevelVOList>("Configs/Levels");
        DiaryListVO = Resources.Load<DiaryListVO>("Configs/GameDiary");
        GameVO = Resources.Load<GameVO>("Configs/Chapters");

        storyVoList = Resources.Load<StoryVOList>("Story/GameStories");

        // Chapters must be built before the level lookups below, which find levels through
        // ChapterInfos.
        ChapterInfos = new List<ChapterInfo>();
        var chapterVos = GameVO.Chapters;
        if (chapterVos != null)
        {
            foreach (var info in chapterVos)
            {
                var chapter = new ChapterInfo(info);
                ChapterInfos.Add(chapter);
            }
        }

        MaxPassedLevel = CPlayerPrefs.GetInt("usr_max_passed_level", 0);
        // The default passed for the current level is MaxPassedLevel + 1, so 1 when none is
        // passed; whatever is read is capped at the last level.
        CurrentLevelOrder = CPlayerPrefs.GetInt("usr_cur_level", MaxPassedLevel + 1);
        if (CurrentLevelOrder > GameVO.NumberOfLevels)
        {
            CurrentLevelOrder = GameVO.NumberOfLevels;
        }

        // The list is created before LoadSupplyLetters, which clears and fills it; progress is
        // loaded before TryUpdateProgress so a matching saved progress is kept.
        SupplyLetters = new List<SupplyLetter>();
        TryUpdateWordDictionary();
        LoadSupplyLetters();

        LoadProgress();
        TryUpdateProgress();
    }

    /// <summary>
    /// Find-mode levels need no word list; otherwise the list for the answer's length, e.g.
    /// Configs/words_5, is loaded and kept until the length changes.
    /// </summary>
    public static void TryUpdateWordDictionary()
    {
        var levelVo = GetLevelInfoByOrder(CurrentLevelOrder);
        if (levelVo == null || levelVo.isFindeMode())
        {
            return;
        }

        var numberOfLetters = levelVo.Answer.Length;
        if (WordListVO == null || WordListVO.Length != numberOfLetters)
        {
            WordListVO = (WordListVO)Resources.Load(string.Format("Configs/words_{0}", numberOfLetters), typeof(WordListVO));
        }
    }

    /// <summary>
    /// The highest passed level only rises, is saved and announced through EventBus; the player
    /// then moves on whichever level was won.
    /// </summary>
    public static void Win(int level)
    {
        if (level > MaxPassedLevel)
        {
            MaxPassedLevel = level;
            CPlayerPrefs.SetInt("usr_max_passed_level", MaxPassedLevel);
            EventBus.DispatchEvent("max_passed_level_changed", MaxPassedLevel);
        }

        GotoNext();
    }

    /// <summary>
    /// On the last level the current order stays put, but the progress check still runs.
    /// </summary>
    private static void GotoNext()
    {
        var nextLevelOrder = CurrentLevelOrder + 1;
        if (nextLevelOrder <= GameVO.NumberOfLevels)
        {
            CurrentLevelOrder = nextLevelOrder;
            CPlayerPrefs.SetInt("usr_cur_level", nextLevelOrder);
            CPlayerPrefs.Save();
            TryUpdateWordDictionary();
        }

        TryUpdateProgress();
    }

    public static void SaveProgress(LevelProgressInfo info)
    {
        CacheUtil.Save(info, "lvlpgr.dat");
    }

    public static void LoadProgress()
    {
        LevelProgressInfo = CacheUtil.Load<LevelProgressInfo>("lvlpgr.dat");
    }

    /// <summary>
    /// Progress is regenerated and saved when none is loaded, its answer does not match the current
    /// level, or its letters are empty.
    /// </summary>
    private static void TryUpdateProgress()
    {
        var defaultAnswer = GetLevelInfoByOrder(CurrentLevelOrder);
        if (defaultAnswer == null)
        {
            return;
        }

        if (LevelProgressInfo == null || !defaultAnswer.Match(LevelProgressInfo.Answer) || string.IsNullOrEmpty(LevelProgressInfo.Letters))
        {
            LevelProgressInfo = global::LevelProgressInfo.Generate(CurrentLevelOrder);
            SaveProgress(LevelProgressInfo);
        }
    }

    /// <summary>
    /// Maps an order to an id by its offset in the chapter: a chapter starting at 11 reads
    /// Levels[2] for order 13. Orders outside every chapter give null.
    /// </summary>
    public static LevelVO GetLevelInfoByOrder(int levelOrder)
    {
        var chapter = GetChapterByLevelOrder(levelOrder);
        if (chapter != null)
        {
            var id = chapter.Levels[levelOrder - chapter.StartLevelOrder];
            return GetLevelInfoById(id);
        }

        return null;
    }

    public static LevelVO GetLevelInfoById(int levelId)
    {
        return LevelVoList.Levels.Find(x => x.Id == levelId);
    }

    /// <summary>
    /// First chapter whose inclusive order range holds levelOrder, or null.
    /// </summary>
    public static ChapterInfo GetChapterByLevelOrder(int levelOrder)
    {
        return ChapterInfos.Find(x => x.EndLevelOrder >= levelOrder && x.StartLevelOrder <= levelOrder);
    }

    public static ChapterInfo GetLastChapter()
    {
        return ChapterInfos[ChapterInfos.Count - 1];
    }

    private static void LoadSupplyLetters()
    {
        SupplyLetters.Clear();

        var textAsset = Resources.Load<TextAsset>("Configs/letters_appear");
        var jsonNode = JSON.Parse(textAsset.text);

        foreach (var node in jsonNode["data"].AsArray)
        {
            var info = SupplyLetter.ParseInfo(node);
            if (info != null)
            {
                SupplyLetters.Add(info);
            }
        }
    }

    /// <summary>
    /// Weighted pick among letters whose upper-case form is not in except: with A at 1 and B at 3,
    /// a k of 2.5 from [0, 4) passes A, leaves 1.5 and picks B. With every letter excluded it
    /// returns an empty string.
    /// </summary>
    public static string GetSupplyLetter(string except)
    {
        var totalChance = 0f;
        var allowedLetters = new List<SupplyLetter>();
        foreach (var l in SupplyLetters)
        {
            if (except.Contains(l.Letter.ToUpper()))
            {
                continue;
            }

            totalChance += l.Chance;
            allowedLetters.Add(l);
        }

        var result = string.Empty;
        var k = Random.Range(0f, totalChance);
        foreach (var l in allowedLetters)
        {
            if (k < l.Chance)
            {
                result = l.Letter.ToUpper();
                break;
            }
            else
            {
                k -= l.Chance;
            }
        }

        return result;
    }

    public static int GetLevelsCount()
    {
        return GameVO.NumberOfLevels;
    }

    /// <summary>
    /// Allowed up to one past the highest passed level, capped at the level count: with 4 passed,
    /// orders up to 5.
    /// </summary>
    public static bool TryGotoLevel(int levelOrder)
    {
        var availableLevel = Mathf.Min(GameVO.NumberOfLevels, MaxPassedLevel + 1);
        if (levelOrder > availableLevel)
        {
            return false;
        }

        CurrentLevelOrder = levelOrder;
        CPlayerPrefs.SetInt("usr_cur_level", CurrentLevelOrder);

        TryUpdateProgress();

        return true;
    }

    public static string GetLevelName(int levelOrder)
    {
        var level = GetLevelInfoByOrder(levelOrder);
        // Orders and ids are zero-padded to three digits: order 7 with id 42 gives L007_042, and a
        // missing level uses id 0.
        return string.Format("L{0:D3}_{1:D3}", levelOrder, level == null ? 0 : level.Id);
    }

    public static bool IsChapterClearLevel(int levelOrder)
    {
        // True for 10, 20, 30 and so on; false below 10.
        return levelOrder >= 10 && levelOrder % 10 == 0;
    }

    public static bool IsLastLevel(int levelOrder)
    {
        return levelOrder >= GameVO.NumberOfLevels;
    }

    public static void RecordPlotShown(int levelOrder, bool isEnter)
    {
        // The key joins the order and the bool's text, e.g. is_first_open_level_5_True, so entry
        // and exit are tracked apart; IsShownPlot reads the same key.
        CPlayerPrefs.SetBool("is_first_open_level_" + levelOrder + "_" + isEnter, true);
    }

    /// <summary>
    /// Collects the answer letters, in order and with repeats, of every non-find level in the
    /// chapter of level; from the last chapter's start on it reads 10 levels instead of the
    /// chapter's count.
    /// </summary>
    public static List<char> GetChapterAllAnswerWord(int level)
    {
        List<char> output = new List<char>();

        var chapter = GetChapterByLevelOrder(level);

        //In the final chapter record 10, otherwise record the levelCount
        var clearCount = level >= GetLastChapter().StartLevelOrder ? 10 : chapter.LevelCount;
        for (int i = 0; i < clearCount; i++)
        {
            if (!GetLevelInfoByOrder(chapter.StartLevelOrder + i).isFindeMode())
            {
                var newAnswer = GetLevelInfoByOrder(chapter.StartLevelOrder + i).Answer;
                foreach (var c in newAnswer)
                {
                    output.Add(c);
                }
            }
        }
        return output;
    }

    //當前關卡除了正在挑戰的關卡外，已完成的關卡
    public static List<char> GetChapterCurrentAnswerWord(int level)
    {
        List<char> GameAnswerWords = new List<char>();

        var chapter = GetChapterByLevelOrder(level);

        // Uses CurrentLevelOrder, not level, for how far to read: chapter start 11 and current 14
        // give levels 11 to 13; a current order at or before the start gives none.
        var clearCount = CurrentLevelOrder - chapter.StartLevelOrder;
        for (int i = 0; i < clearCount; i++)
        {
            var newAnswer = GetLevelInfoByOrder(chapter.StartLevelOrder + i).Answer;
            foreach (var c in newAnswer)
            {
                GameAnswerWords.Add(c);
            }
        }
        return GameAnswerWords;
    }

    public static bool IsShownPlot(int levelOrder, bool isEnter)
    {
        return CPlayerPrefs.GetBool("is_first_open_level_" + levelOrder + "_" + isEnter, false);
    }

    /// <summary>
    /// True for orders past the last level of the chapter whose Index is 20; IsHusbandArrestedLevel
    /// below is true only for the order just after it.
    /// </summary>
    public static bool IsHusbandArrested(int order)
    {
        var chapter = ChapterInfos.Find(x => x.Index == 20);
        return order > chapter.EndLevelOrder;
    }

    public static bool IsHusbandArrestedLevel(int order)
    {
        var chapter = ChapterInfos.Find(x => x.Index == 20);

        var endLevel = chapter.EndLevelOrder;
        return order == endLevel + 1;
    }

    public static bool IsAllPlotEnd(int order)
    {
        var chapter = GetLastChapter();
        return order >= chapter.StartLevelOrder;
    }

    /// <summary>
    /// Masks the diary sentence's answer letters with '_' apart from those earned. A find-mode
    /// level uses the previous level's diary; letter totals come from the chapter of
    /// CurrentLevelOrder.
    /// </summary>
    public static string GetShowWord(int level)
    {

        if (GetLevelInfoByOrder(level).isFindeMode())
        {
            level = level - 1;
        }
        string message = GetCurrentDiaryVo(level).Sentence;

        List<char> targetChars = new List<char>();
        foreach (char c in message)
        {
            targetChars.Add(c);
        }

        Dictionary<char, int> finalShowDic = new Dictionary<char, int>();
        List<char> allWords = GetChapterAllAnswerWord(CurrentLevelOrder);
        List<char> gotWord = GetChapterCurrentAnswerWord(CurrentLevelOrder);

        // Shown count per distinct earned letter is earned * in-sentence / total, rounded down: 1
        // * 2 / 2 = 1. A repeated letter skips the counting, keeps allLength at 0 and is not added
        // again, so Add never sees a duplicate key.
        for (int j = 0; j < gotWord.Count; j++)
        {
            int allLength = 0;
            int gotLength = 0;
            int finalShowLength = 0;
            if (!finalShowDic.ContainsKey(char.ToUpper(gotWord[j])))
            {
                for (int i = 0; i < allWords.Count; i++)
                {
                    if (char.ToUpper(allWords[i]) == char.ToUpper(gotWord[j]))
                    {
                        allLength += 1;
                    }
                }

                for (int i = 0; i < gotWord.Count; i++)
                {
                    if (char.ToUpper(gotWord[j]) == char.ToUpper(gotWord[i]))
                    {
                        gotLength += 1;
                    }
                }

                for (int i = 0; i < targetChars.Count; i++)
                {
                    if (char.ToUpper(gotWord[j]) == char.ToUpper(targetChars[i]))
                    {
                        finalShowLength += 1;
                    }
                }
            }
            if (allLength != 0)
            {
                finalShowDic.Add(char.ToUpper(gotWord[j]), gotLength * finalShowLength / allLength); //key 字母轉大寫  value  乘法除法
            }
        }

        Dictionary<int, char> revealedChars = new Dictionary<int, char>();

        List<char> messageList = new List<char>();
        foreach (char c in targetChars)
        {
            messageList.Add(c);
        }

        // With nothing earned, every sentence character found in allWords is masked.
        if (finalShowDic.Count == 0)
        {
            for (int i = 0; i < targetChars.Count; i++)
            {
                if (allWords.Contains(char.ToUpper(targetChars[i])))
                {
                    messageList[i] = '_';
                }
            }
        }

        // Each pass masks every answer character except the first Value matches of its key, which
        // are recorded; later passes can mask those, so the loop below restores them. For "Anna"
        // with only A in allWords and a budget of 1, the result is "Ann_".
        foreach (var keyValuePair in finalShowDic)
        {
            int showNum = 0;
            for (int i = 0; i < targetChars.Count; i++)
            {
                if (allWords.Contains(char.ToUpper(targetChars[i])))
                {
                    if (keyValuePair.Key == char.ToUpper(targetChars[i]))
                    {
                        if (showNum < keyValuePair.Value)
                        {
                            revealedChars.Add(i, targetChars[i]);
                            showNum++;
                        }
                        else
                        {
                            messageList[i] = '_';
                        }
                    }
                    else
                    {
                        messageList[i] = '_';
                    }
                }
            }
        }

        for (int i = 0; i < targetChars.Count; i++)
        {
            foreach (var revealed in revealedChars)
            {
                if (i == revealed.Key)
                {
                    messageList[i] = revealed.Value;
                }
            }
        }

        string output = string.Empty;
        foreach (var c in messageList)
        {
            output += c.ToString();
        }
        return output;
    }

    public static DiaryVO GetCurrentDiaryVo(int level)
    {
        // First diary whose inclusive BeginLevel to FinishLevel range holds level, or null.
        return DiaryListVO.diaryList.Find(x => x.FinishLevel >= level && x.BeginLevel <= level);
    }

    public static int GetDiaryListCount()
    {
        if (DiaryListVO != null && DiaryListVO.diaryList != null)
        {
            return DiaryListVO.diaryList.Count;
        }
        return 1000;
    }

    public static List<DiaryVO> GetAllFinishDiary()
    {
        // Diaries whose FinishLevel is below CurrentLevelOrder.
        return DiaryListVO.diaryList.FindAll(x => x.FinishLevel < CurrentLevelOrder);
    }

    public static string GetDiaryDateTimeByLevel(int level)
    {
        var diaryVO = GetCurrentDiaryVo(level);
        return diaryVO.Date;
    }

    // find game

    public static LevelVO GetFindLevelVoById(int findlevelId)
    {
        var levelVo = LevelVoList.Levels.Find(x => x.Id == findlevelId);
        // The level's prefab is loaded before the level is returned.
        levelVo.LoadPrefab();
        return levelVo;
    }

    public static FindGameSession CreateSession(LevelVO findLevelvo)
    {
        return new FindGameSession(findLevelvo);
    }

    // Story
    public static StoryVO GetStoryVoByLevelOrder(int order, bool isBegin = true)
    {
        var level = GetLevelInfoByOrder(order);
        return GetStoryVoByStoryId(isBegin ? level.BeginStoryId : level.EndStoryId);
    }

    public static StoryVO GetStoryVoByStoryId(int id)
    {
        return storyVoList.Stories.Find(x => x.Id == id);
    }
}
