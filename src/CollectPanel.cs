/*
 * Shows finished diary entries as horizontal pages and moves between them by button or drag. Init
 * reads the diaries, sizes one page, creates the page items and then sizes the content, counter
 * and progress bar from them. The current page is kept in index, 0 for the first page and negative
 * beyond it; each move clamps it, slides the content with a DOTween tween, updates CollectNum and
 * toggles the edge buttons. The private string methods mask a diary sentence down to the answer
 * letters earned so far.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CollectPanel : MonoBehaviour, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private Image viewport;
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private CollectItem collectPaperPre;
    [SerializeField]
    private CollectNum _collectNum;
    [SerializeField]
    private Scrollbar progress;

    [Header("DIV Area")]

    [SerializeField]
    private float moveTime = 0.5f;
    [SerializeField]
    private float normalWidth = 1080;
    [SerializeField]
    private float normalHeight = 2160;

    private Vector2 singlePaperSize;
    private Dictionary<int, Image> papers;
    private float touchMoveX;
    /// <summary>
    /// The page number shown is -index + 1, so the last page sits at -(papers.Count - 1).
    /// </summary>
    private int index;
    private List<DiaryVO> diaryVos;
    private int diaryCount;
    [SerializeField]
    private Button lastBtn;
    [SerializeField]
    private Button nextBtn;


    // Use this for initialization
    void Start()
     {
        Init();
    }

    /// <summary>
    /// The page size must exist before InitPapers passes it to each item, and papers must be filled
    /// before the content width and the counter read its count.
    /// </summary>
    private void Init()
    {
        ReadData();

        UpdateSinglePaperSize();
        UpdateViewPort();

        InitPapers();
        UpdateContent();
        _collectNum.Init(papers.Count, 1);

        SetProgress(diaryVos.Count);

        // On open the first page is shown, so the previous button hides; with a single page the
        // next button hides too.
        if (index == 0)
        {
            lastBtn.gameObject.SetActive(false);
        }

        if (index == -papers.Count + 1)
        {
            nextBtn.gameObject.SetActive(false);
        }
    }

    private void ReadData()
    {
        diaryVos = GameData.GetAllFinishDiary() == null ? new List<DiaryVO>() : GameData.GetAllFinishDiary();
        // A zero diary count becomes -1, so InitPapers creates no items.
        diaryCount = GameData.GetDiaryListCount() == 0 ? -1 : GameData.GetDiaryListCount();
    }

    /// <summary>
    /// One item per configured diary: finished ones get date, sentence, clue sprite and clue state.
    /// The item right after the last finished diary, if that diary's clue was gotten, shows the
    /// current level's masked sentence; the i != 0 test keeps diaryVos[i - 1] in range. Other items
    /// are destroyed, so papers keys run from 0 without gaps.
    /// </summary>
    private void InitPapers()
    {
        papers = new Dictionary<int, Image>();
        for (int i = 0; i < diaryCount; i++)
        {
            CollectItem paper = Instantiate(collectPaperPre, content);

            if (i < diaryVos.Count)
            {
                paper.SetData(singlePaperSize, diaryVos[i].Date, diaryVos[i].Sentence, Resources.Load<Sprite>("FindClues/" + (diaryVos[i].Clue)), diaryVos[i].isGotClue());
                papers.Add(i, paper.BgImage);
            }
            else if (i != 0 && i == diaryVos.Count && diaryVos[i - 1].isGotClue())
            {
                Debug.Log(GameData.CurrentLevelOrder + 1);
                //VO找不到，專用key值接收會出問題，故用現在的levelOrder作實際資料帶入
                string message = GameData.GetShowWord(GameData.CurrentLevelOrder);
                paper.SetData(singlePaperSize, string.Empty, message, null, false);
                papers.Add(i, paper.BgImage);
            }
            else
            {
                Destroy(paper.gameObject);
            }
        }
    }

    private void UpdateSinglePaperSize()
    {
        float width = 1460;
        // Page aspect is normalWidth : (normalHeight - 500) at a height of 1460; with the defaults
        // the width is 1460 * 1080 / 1660, about 950.
        singlePaperSize = new Vector2(width * normalWidth / (normalHeight - 500), width);
    }

    private void UpdateViewPort()
    {
        viewport.rectTransform.sizeDelta = new Vector2(singlePaperSize.x, 0);
    }

    private void UpdateContent()
    {
        content.sizeDelta = new Vector2(papers.Count * singlePaperSize.x, 0);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Sums the frame-by-frame horizontal mouse delta into the net drag.
        touchMoveX += Input.GetAxis("Mouse X");
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Net drags of 0.7 or less do nothing; a positive (rightward) drag goes back a page and a
        // negative one goes forward.
        if (Mathf.Abs(touchMoveX) > 0.7f)
        {
            if (touchMoveX > 0)
            {
                index += 1;
                index = index > 0 ? 0 : index;
            }
            else
            {
                index -= 1;
                index = index < -papers.Count + 1 ? -papers.Count + 1 : index;
            }
            // Target x is index * w - w / 2: with w about 950, index -2 gives about -2375 and the
            // counter shows 3.
            content.DOLocalMoveX(index * singlePaperSize.x - singlePaperSize.x / 2, moveTime);
            _collectNum.ShowPaperNum(-index + 1);
            lastBtn.gameObject.SetActive(index != 0);
            nextBtn.gameObject.SetActive(index != -papers.Count + 1);
        }
        // Cleared on each drag end, even one too short to turn the page.
        touchMoveX = 0;
    }


    /// <summary>
    /// Back one page, clamped at 0; the next button is shown unconditionally and the previous one
    /// only away from the first page.
    /// </summary>
    public void LastPaper()
    {
        index += 1;
        index = index > 0 ? 0 : index;

        nextBtn.gameObject.SetActive(true);

        if (index == 0)
        {
            lastBtn.gameObject.SetActive(false);
        }
        else
        {
            lastBtn.gameObject.SetActive(true);
        }
        content.DOLocalMoveX(index * singlePaperSize.x - singlePaperSize.x / 2, moveTime);
        _collectNum.ShowPaperNum(-index + 1);
    }

    /// <summary>
    /// Forward one page, clamped at the last; the previous button is shown and the next one hidden
    /// on the last page.
    /// </summary>
    public void NextPaper()
    {
        index -= 1;
        index = index < -papers.Count + 1 ? -papers.Count + 1 : index;

        lastBtn.gameObject.SetActive(true);

        if (index == -papers.Count + 1)
        {
            nextBtn.gameObject.SetActive(false);
        }
        else
        {
            nextBtn.gameObject.SetActive(true);
        }
        content.DOLocalMoveX(index * singlePaperSize.x - singlePaperSize.x / 2, moveTime);
        _collectNum.ShowPaperNum(-index + 1);
    }


    private void SetProgress(int collectCount)
    {
        // With 3 of 12 diaries finished the bar size is 0.25.
        float filledRatio = (float)collectCount / diaryCount;
        progress.size = filledRatio;
    }


    /// <summary>
    /// Collects the diary sentence for levelId, all answer letters of its chapter and those already
    /// earned, and masks the sentence with ParseShowValue.
    /// </summary>
    private string GetShowValue(int levelId)
    {
        //1.答案Vo
        string diarySentence = GameData.GetCurrentDiaryVo(levelId).Sentence;
        //2.所有可應該亮出的字母:allAnswers
        List<char> allAnswers = GameData.GetChapterAllAnswerWord(levelId);
        Debug.Log(CharListToString(allAnswers));
        //3.已經亮出的字母:getAnswers
        List<char> getAnswers = GameData.GetChapterCurrentAnswerWord(levelId);
        Debug.Log(CharListToString(getAnswers));

        string sentence = ParseShowValue(diarySentence, allAnswers, getAnswers);
        Debug.Log(sentence);
        return sentence;
    }

    private string ParseShowValue(string targetStr, List<char> allAnswers, List<char> getAnswers)
    {
        List<char> targetChars = new List<char>();

        // The sentence is tallied in upper case so 'a' and 'A' share one key; the original string
        // is what gets masked.
        string upperTargetStr = targetStr.ToUpper();

        for (int i = 0; i < upperTargetStr.Length; i++)
        {
            targetChars.Add(upperTargetStr[i]);
        }
        Debug.Log(targetStr);
        //文案字母
        Dictionary<char, int> targetCharsDic = CharListToDic(targetChars);
        //所有亮出的字元
        Dictionary<char, int> allAnsDic = CharListToDic(allAnswers);
        //獲得的字母
        Dictionary<char, int> getAnsDic = CharListToDic(getAnswers);

        Debug.Log("targetCharsDic");
        DebugDic(targetCharsDic);
        Debug.Log("allAnsDic");
        DebugDic(allAnsDic);
        Debug.Log("getAnsDic");
        DebugDic(getAnsDic);


        // HaveChars sets how many of each sentence letter may show, ShowChars keeps that for
        // answer letters and the full count for others, and DicToString spends it from left to
        // right.
        Dictionary<char, int> haveCharsDic = HaveChars(targetCharsDic, allAnsDic, getAnsDic);
        Dictionary<char, int> showChars = ShowChars(targetCharsDic, haveCharsDic, allAnsDic);

        string outputStr = DicToString(showChars, targetStr);

        return outputStr;
    }


    /// <summary>
    /// Counts occurrences: ['A', 'B', 'A'] becomes {A: 2, B: 1}.
    /// </summary>
    private Dictionary<char, int> CharListToDic(List<char> chars)
    {
        //關欄位 轉成N個字
        Dictionary<char, int> newDic = new Dictionary<char, int>();
        for (int i = 0; i < chars.Count; i++)
        {
            if (newDic.ContainsKey(chars[i]))
            {
                newDic[chars[i]]++;
            }
            else
            {
                newDic.Add(chars[i], 1);
            }
        }

        return newDic;
    }


    /// <summary>
    /// Letters no answer contains show in full, answer letters not yet earned show none, and earned
    /// ones get a share from GetHaveLengthWithChars.
    /// </summary>
    private Dictionary<char, int> HaveChars(Dictionary<char, int> targetCharsDic, Dictionary<char, int> allAnsDic, Dictionary<char, int> getAnsDic)
    {
        Dictionary<char, int> haveCharDic = new Dictionary<char, int>();

        foreach (var c in targetCharsDic.Keys)
        {
            //有在日記中，但未亮出的字母
            if (!allAnsDic.ContainsKey(c))
            {
                haveCharDic.Add(c, targetCharsDic[c]);
               
            }
            //有在日記、亮出的字母、但未顯示的字母
            else if (getAnsDic.ContainsKey(c))
            {
                int newHaveLength = GetHaveLengthWithChars(targetCharsDic[c], getAnsDic[c], allAnsDic[c]);
                haveCharDic.Add(c, newHaveLength);
            }
            else
            {
                haveCharDic.Add(c, 0);
            }

        }

        return haveCharDic;
    }

    //顯示日記中現在亮出的字母
    private Dictionary<char, int> ShowChars(Dictionary<char, int> targetCharsDic, Dictionary<char, int> haveCharsDic, Dictionary<char, int> allAnsDic)
    {
        Dictionary<char, int> showCharsDic = new Dictionary<char, int>();

        foreach (var s in targetCharsDic.Keys)
        {
            //在需要元素裡面
            if (allAnsDic.ContainsKey(s))
            {
                showCharsDic.Add(s, haveCharsDic[s]);
            }
            else
            {
                showCharsDic.Add(s, targetCharsDic[s]);
            }
        }

        return showCharsDic;
    }

    /// <summary>
    /// Non-letters are copied; each letter shows while its count is above 0 and spends one,
    /// otherwise it becomes '_'. charDic is changed in place: with {A: 1, B: 1}, "Abba" gives
    /// "Ab__".
    /// </summary>
    private string DicToString(Dictionary<char, int> charDic,string str)
    {
        Debug.Log(str);
        string outStr = string.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] < 'a' || str[i] > 'z')
            {
                if (str[i] < 'A' || str[i] > 'Z')
                {
                    outStr += str[i];
                    continue;
                }
            }
            // Lookup takes the upper-case form, matching the upper-cased keys built in
            // ParseShowValue.
            if (charDic.ContainsKey(char.ToUpper(str[i])))
            {
                if (charDic[char.ToUpper(str[i])] > 0)
                {
                    outStr += str[i];
                    charDic[char.ToUpper(str[i])]--;
                }
                else
                {
                    outStr += "_";
                }
            }
            else
            {
                outStr += "_";
            }
        }

        return outStr;
    }


    /// <summary>
    /// Splits strLength over allAnsLength answer copies and sums the shares of the getAnsLength
    /// earned ones, recomputing after each so rounding carries over; the last copy takes what is
    /// left. For 5 occurrences with 2 of 3 earned: 5 / 3 = 1, then 4 / 2 = 2, total 3.
    /// </summary>
    private int GetHaveLengthWithChars(int strLength, int getAnsLength, int allAnsLength, int getLength = 0)
    {
        if (getAnsLength > 0)
        {
            if (allAnsLength == 1)
            {
                getLength += strLength;
                return getLength;
            }
            else
            {
                int evenShare = strLength / allAnsLength;
                getLength += evenShare;
                return GetHaveLengthWithChars(strLength - evenShare, getAnsLength - 1, allAnsLength - 1, getLength);
            }
        }
        else
        {
            return getLength;
        }
    }

    private string CharListToString(List<char> charList)
    {
        if (charList == null)
        {
            return string.Empty;
        }

        string outputStr = string.Empty;

        for(int i = 0; i < charList.Count; i++)
        {
            outputStr += charList[i];
        }

        return outputStr;
    }

    private void DebugDic(Dictionary<char, int> dic)
    {
        foreach(var key in dic.Keys)
        {
            Debug.Log(key + ":" + dic[key]);
        }
    }

}
