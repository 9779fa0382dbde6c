/*
 * Copies one chapter's config into read-only fields and derives its last level order from the
 * start order and the number of level ids.
 */
using System.Collections.Generic;

public class ChapterInfo
{
    public readonly int Index;
    public readonly List<int> Levels;
    public readonly int StartLevelOrder;
    public readonly int EndLevelOrder;
    public readonly string ChapterName;
    public readonly string ConverPage;

    public ChapterInfo(ChapterVO chapterVo)
    {
        Index = chapterVo.Index;
        ChapterName = chapterVo.ChapterName;
        ConverPage = chapterVo.ConverPage;
        StartLevelOrder = chapterVo.StartLevelOrder;
        // Level orders are inclusive: a chapter starting at 11 with 10 level ids ends at 20.
        EndLevelOrder = StartLevelOrder + chapterVo.Levels.Count - 1;

        Levels = new List<int>();
        foreach (var id in chapterVo.Levels)
        {
            Levels.Add(id);
        }
    }

    public string Name
    {
        // Name is ChapterName after three leading spaces.
        get { return string.Format("   {0}", ChapterName); }
    }

    public int LevelCount
    {
        get { return Levels.Count; }
    }

    public int StartLevelId
    {
        get { return Levels[0]; }
    }
}
