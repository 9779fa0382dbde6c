/*
 * Serializable record of one letter: its character, an index and a ColorState; Create fills all
 * three, and UpperLetter gives the upper-case character.
 */
using System;

[Serializable]
public class LetterInfo
{
    public char Letter;
    public int Index;
    public ColorState State;

    public static LetterInfo Create(char letter, int index, ColorState state = ColorState.None)
    {
        return new LetterInfo()
        {
            Letter = letter,
            Index = index,
            State = state
        };
    }

    public char UpperLetter
    {
        get { return char.ToUpper(Letter); }
    }
}
