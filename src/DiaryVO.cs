using System;

/// <summary>
/// One diary page for the levels BeginLevel..FinishLevel (inclusive); Clue names a sprite under
/// FindClues/.
/// </summary>
[Serializable]
public class DiaryVO
{
	public int BeginLevel;
	public int FinishLevel;
	public string Date;
	public string Sentence;
	public string Clue;

	public bool isGotClue()
	{
		return !string.IsNullOrEmpty(Clue);
	}
}
