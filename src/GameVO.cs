using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chapters and the level count, read from Configs/Chapters.
/// </summary>
public class GameVO : ScriptableObject
{
	public List<ChapterVO> Chapters;
	public int NumberOfLevels;
}
