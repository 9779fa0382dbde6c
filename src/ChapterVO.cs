using System;
using System.Collections.Generic;

/// <summary>
/// One chapter: its first level order and the ids of its levels in play order.
/// </summary>
[Serializable]
public class ChapterVO
{
	public int Index;
	public string ChapterName;
	public string ConverPage;
	public int StartLevelOrder;
	public List<int> Levels;
}
