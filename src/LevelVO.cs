using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level of Configs/Levels: a word level (Answer, its letters and hints) or a find level
/// (FindMode, its clues and the picture prefab that LoadPrefab reads from FindLevels/Level_{Id}).
/// </summary>
[Serializable]
public class LevelVO
{
	public int Id;
	public string Answer;
	public bool FindMode;
	/// <summary>
	/// Letters laid over the answer's positions, e.g. "C__" gives a hint C at index 0.
	/// </summary>
	public string Hints;
	public string GiveLetters;
	public bool KeepLetters;
	public int LettersNum;
	public int BeginStoryId;
	public int EndStoryId;
	public List<Clue> Clues;

	public PictureArea PicturePrefab { get; private set; }

	public int LengthOfAnswer
	{
		get { return string.IsNullOrEmpty(Answer) ? 0 : Answer.Length; }
	}

	public bool isFindeMode()
	{
		return FindMode;
	}

	/// <summary>
	/// Saved answers are upper-cased, so the comparison ignores case.
	/// </summary>
	public bool Match(string savedAnswer)
	{
		return string.Equals(Answer ?? string.Empty, savedAnswer ?? string.Empty, StringComparison.OrdinalIgnoreCase);
	}

	public void LoadPrefab()
	{
		PicturePrefab = Resources.Load<PictureArea>(string.Format("FindLevels/Level_{0}", Id));
	}
}
