using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The legal words of one length in upper case, read from Configs/words_{Length}.
/// </summary>
public class WordListVO : ScriptableObject
{
	public int Length;
	public List<string> Words;
}
