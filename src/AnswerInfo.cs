/*
 * Holds an ordered list of LetterInfo entries forming an answer: Add appends, BackSpace and Clear
 * remove, and Answer joins the characters into one upper-case string.
 */
using System.Collections.Generic;
using System.Text;

public class AnswerInfo
{
    public AnswerInfo(params LetterInfo[] letters)
    {
        Letters = new List<LetterInfo>(letters);
    }

    public List<LetterInfo> Letters { get; protected set; }

    public int Count
    {
        get { return Letters == null ? 0 : Letters.Count; }
    }

    public string Answer
    {
        get
        {
            if (Letters == null)
            {
                return null;
            }

            var sb = new StringBuilder();
            Letters.ForEach(x =>
            {
                sb.Append(x.Letter);
            });

            return sb.ToString().ToUpper();
        }
    }

    /// <summary>
    /// Indices at or past Count yield null instead of throwing.
    /// </summary>
    public LetterInfo this[int index]
    {
        get { return index >= Count ? null : Letters[index]; }
    }

    public void Add(params LetterInfo[] letters)
    {
        Letters.AddRange(letters);
    }

    public void Clear()
    {
        Letters.Clear();
    }

    /// <summary>
    /// Trims from the end until leftLetterNum remain; with five letters BackSpace(2) keeps the
    /// first two.
    /// </summary>
    public void BackSpace(int leftLetterNum)
    {
        while (Letters.Count > leftLetterNum)
        {
            Letters.RemoveAt(Letters.Count - 1);
        }
    }
}
