/*
 * Stores one guessed word with its state and per-letter colors keyed by index; GetColorState
 * returns None for an index at or past the word length or with no entry.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserAnswerState
{
    public string Word;
    public WordState WordState;
    public Dictionary<int, ColorState> CharStateDict;
    public string uselessLetter;

    public UserAnswerState()
    {
        CharStateDict = new Dictionary<int, ColorState>();
    }

    public int NumOfLetters => string.IsNullOrEmpty(Word) ? 0 : Word.Length;

    public void PutCharState(int index, ColorState colorState)
    {
        // Dictionary.Add throws if the index already has a color.
        CharStateDict.Add(index, colorState);
    }

    public ColorState GetColorState(int index)
    {
        var colState = ColorState.None;
        if (index < NumOfLetters && CharStateDict.ContainsKey(index))
        {
            colState = CharStateDict[index];
        }

        return colState;
    }
}
