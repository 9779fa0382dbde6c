/*
 * Holds serializable progress for one word level: its answer, letter pool, revealed hint letters
 * and guessed words. Generate builds a fresh record from level data. It uppercases the answer and
 * uses the given letters or pads the answer with supply letters up to LettersNum. It keeps hint
 * letters only up to each letter's count in the answer. The query methods compare guessed words
 * with the answer by exact string equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class LevelProgressInfo
{
    public int LevelOrder;
    public string Answer;
    public string Letters;
    public bool KeepLetterOrder { get; private set; }
    public List<LetterInfo> Hints;
    public List<UserAnswerState> UserAnswerStates;
    public int UseBombCount;

    /// <summary>
    /// These counts give 0 for a null or empty source instead of throwing.
    /// </summary>
    public int LetterCount => string.IsNullOrEmpty(Letters) ? 0 : Letters.Length;
    public int NumberOfHints => CollectionHelper.IsNullOrEmpty(Hints) ? 0 : Hints.Count;
    public int LengthOfAnswer => string.IsNullOrEmpty(Answer) ? 0 : Answer.Length;

    /// <summary>
    /// Adds only letters whose Index is not already in Hints. A duplicate index inside the
    /// arguments is skipped too, since each add is seen by the next check. Returns true if at least
    /// one letter was added.
    /// </summary>
    public bool AppendHints(params LetterInfo[] letters)
    {
        bool appended = false;
        if (letters.Length > 0)
        {
            foreach (var letter in letters)
            {
                if (!Hints.Exists(x => x.Index == letter.Index))
                {
                    Hints.Add(letter);
                    appended = true;
                }
            }
        }
        return appended;
    }

    public int NumberOfUserAnswers => UserAnswerStates.Count > 0 ? UserAnswerStates.Count : 0;

    public UserAnswerState GetUserAnswer(int index)
    {
        // An index at or past the count yields null.
        return index < UserAnswerStates.Count ? UserAnswerStates[index] : null;
    }

    public void AddUserAnswer(UserAnswerState answerState)
    {
        UserAnswerStates.Add(answerState);
    }

    public bool IncludeCorrectAnswer()
    {
        if (CollectionHelper.IsNullOrEmpty(UserAnswerStates))
        {
            return false;
        }
        // Equals is case-sensitive, and Generate uppercases Answer, so a guess must be uppercase
        // to count.
        return UserAnswerStates.Exists(x => Answer.Equals(x.Word));
    }

    public bool Contains(string word)
    {
        if (CollectionHelper.IsNullOrEmpty(UserAnswerStates))
        {
            return false;
        }
        return UserAnswerStates.Exists(x => word.Equals(x.Word));
    }

    public bool LettersContainAnswer()
    {
       // The answer must appear as one contiguous run in Letters; a pool built by Generate starts
       // with the answer, so that case is true.
       return Letters.Contains(Answer);

    }

    public static LevelProgressInfo Generate(int levelOrder)
    {
        LevelVO levelVo = GameData.GetLevelInfoByOrder(levelOrder);

        string answer = levelVo.Answer.ToUpper();
        LevelProgressInfo info = new LevelProgressInfo(){
            LevelOrder = levelOrder,
            Answer = answer,
            Letters = levelVo.GiveLetters,
            KeepLetterOrder = levelVo.KeepLetters,
            UserAnswerStates = new List<UserAnswerState>()
        };

        if (string.IsNullOrEmpty(info.Letters))
        {
            // get special set of letters
            string letters = answer;
            int numOfRestLetters = levelVo.LettersNum - letters.Length;
            for (int i = 0; i < numOfRestLetters; i++)
            {
                letters += GameData.GetSupplyLetter(letters);
            }
            info.Letters = letters;
        }

        info.Hints = new List<LetterInfo>();
        if (!string.IsNullOrEmpty(levelVo.Hints))
        {
            // Each key is a letter and its value the indexes passed to LetterInfo.Create; letters
            // absent from the answer are skipped.
            var hintSet = StringUtil.CountMap(levelVo.Hints);
            foreach (var hintInfo in hintSet)
            {
                var letter = hintInfo.Key;
                if (!answer.Contains(letter))
                {
                    continue;
                }

                // Hints are capped at the letter's count in the answer. For "APPLE", if P lists
                // three indexes, only the first two become hints.
                var letterCountInAnswer = answer.Count(x => x == letter);
                foreach (var index in hintInfo.Value)
                {
                    if (letterCountInAnswer > 0)
                    {
                        info.Hints.Add(LetterInfo.Create(letter, index, ColorState.HINT));
                        letterCountInAnswer--;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        return info;
    }
}
