using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The diary pages, read from Configs/GameDiary.
/// </summary>
public class DiaryListVO : ScriptableObject
{
	public List<DiaryVO> diaryList;
}
