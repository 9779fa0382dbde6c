/*
 * After a word is answered, shows the chapter's diary text with the letters of every chapter
 * answer masked. It reveals masked copies in proportion to the answers already found, then flies
 * the copies earned by this answer onto it, one letter per second. Initialize builds one
 * FlyWordItem per answer letter. ShowWritings then runs JudgeShowWord, LoadingWriting,
 * OpenShowWord and WordFlyAnim in that order, each reading lists the earlier ones fill.
 * DoOpenAction waits for the flights, then either closes by itself or, when this answer finishes
 * the chapter, loops the next text and waits for a click; both paths lead to LevelClearDialog.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class WordAnimDialogContext : DialogContext
{
    public WordAnimDialogContext(string writings, string answer, string from = null) : base(from)
    {
        Writings = writings;
        Answer = answer;
    }
    public string Writings { get; private set; }
    public string Answer { get; private set; }
}
public class WordAnimDialog : DialogBase<WordAnimDialogContext>
{
    [SerializeField]
    private WordPrefab wordPrefab;
    [SerializeField]
    private ScrollRect myScroll;
    [SerializeField]
    private FlyWordItem flyWordItem;
    [SerializeField]
    private RectTransform wordParent;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private ParticleSystem frameParticle;
    [SerializeField]
    private Text dateTime;
    [SerializeField]
    private Text nextText;
    private string answer;
    /// <summary>
    /// allAnswerList holds the letters of every answer in the chapter, currentAnswerList those
    /// found before this answer, and wordList the diary text one character per entry.
    /// </summary>
    private List<char> allAnswerList,wordList,currentAnswerList;
    private List<WordPrefab> wordPrefabList;
    private List<WordPrefab> flyEndWords;
    private List<FlyWordItem> flyWordItemList;
    /// <summary>
    /// Maps an upper-case letter to how many of its copies in the text are shown unmasked.
    /// </summary>
    private Dictionary<char, int> revealCountByLetter;
    /// <summary>
    /// Column and row of the next letter cell; isNewLine delays the column reset to the next
    /// character.
    /// </summary>
    private int horizontalIndex = 0;
    private int verticalIndex = 0;
    private float wordPrefabX,wordPrefabY;
    private bool isNewLine = false;
    private int currentChapter;
    /// <summary>
    /// Counts the scheduled flights that move at least one letter; it sets their spacing and the
    /// open wait.
    /// </summary>
    private int flightCount;
    private Sequence frameTweener;
    private int clearedLevelOrder, maxPassedBeforeWin;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.WordAnimDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        Init();
        // Read while GameView shows the dialog, before GameData.Win moves on to the next level.
        clearedLevelOrder = GameData.CurrentLevelOrder;
        maxPassedBeforeWin = GameData.MaxPassedLevel;
        dateTime.text = GameData.GetDiaryDateTimeByLevel(GameData.CurrentLevelOrder);
        nextText.SetAlpha(0);
        // One item per answer character, in order, so flyWordItemList[i] is the target for
        // answer[i] in WordFlyAnim.
        for (int i=0; i < answer.Length; i++)
        {
            FlyWordItem item =  Instantiate(flyWordItem, myScroll.content);
            item.word = answer[i];
            item.Init();
            flyWordItemList.Add(item);
        }

        ShowWritings(dialogContext.Writings, currentChapter);
    }

    protected override void DoOpenAction()
    {
        canvasGroup.alpha = 0;
        viewRectTransform.localScale =Vector3.forward;
        // Flights start 0.4 s in and come 1 s apart. With 3 flights the last starts at 2.4 s, and
        // the wait ends 4.1 s after the 0.4 s pop-in.
        var time = flightCount + 1.1f;
        tweener = DOTween.Sequence();
        tweener.Append(canvasGroup.DOFade(1, 0.15f));
        tweener.Join(viewRectTransform.DOScale(originViewScaleValue, 0.4f).SetEase(Ease.OutBack));
        tweener.AppendInterval(time);
        // If the chapter's answer letters outnumber those found so far plus this answer, the
        // chapter is not done and the dialog moves on by itself. Otherwise the frame effect plays
        // and only a click closes it. For example, 20 chapter letters, 14 found and an answer of 6
        // are equal, so the chapter is complete.
        if (allAnswerList.Count != currentAnswerList.Count + answer.Length)
        {
               tweener.AppendCallback(() =>
               {
                   OnCloseButtonClicked();
               });
        }
        else
        {
            tweener.AppendCallback(() =>
            {
                FrameAnim();
                var scale = viewRectTransform.localScale;
                // The particle takes the view's scale so it matches the popped-in frame.
                frameParticle.GetComponent<RectTransform>().localScale = scale;
                frameParticle.Play();
            });

            tweener.AppendCallback(() =>
            {
                closeButton.onClick.AddListener(OnCloseButtonClicked);
            });
        }
    }

    protected override void DoCloseAction()
    {
        frameParticle.Stop();
        base.DoCloseAction();
    }

    private void FrameAnim()
    {
        frameTweener = DOTween.Sequence();
        frameTweener.Append(nextText.DOFade(1, 1f));
        frameTweener.AppendInterval(0.25f);
        frameTweener.Append(nextText.DOFade(0.1f, 1f));
        // A loop count of -1 repeats forever, until WillClose kills it.
        frameTweener.SetLoops(-1);
    }

    protected override void WillClose()
    {
        frameTweener.Kill();
        frameTweener = null;
        tweener.Kill();
        tweener = null;
        // Every fly item and text cell made in Initialize is disposed here.
        foreach(var item in flyWordItemList)
        {
            item.Dispose();
        } 
        foreach (var item in wordPrefabList)
        {
            item.Dispose();
        }

        closeButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    private void OnCloseButtonClicked()
    {
        int currentLevelOrder = clearedLevelOrder;
        string name = GameData.GetLevelName(currentLevelOrder);
        // True only when the cleared level is one past the highest level passed before the win,
        // for example max 11 and cleared 12.
        bool isFirstPass = (maxPassedBeforeWin + 1) == currentLevelOrder;

        LevelClearDialogContext context = new LevelClearDialogContext(currentLevelOrder, name, GameData.IsLastLevel(
            currentLevelOrder), isFirstPass, null);

        // The level clear dialog is stacked before this one closes.
        DialogManager.ShowDialog(DialogType.LevelClearDialog, context, DialogShowOption.STACK);
        Close();
    }

    public override void OnEscapeClose()
    {
        OnCloseButtonClicked();
    }

    private void Init()
    {
        answer = dialogContext.Answer;
        allAnswerList = new List<char>();
        wordList = new List<char>();
        currentAnswerList = new List<char>();
        wordPrefabList = new List<WordPrefab>();
        flyEndWords = new List<WordPrefab>();
        flyWordItemList = new List<FlyWordItem>();
        revealCountByLetter = new Dictionary<char, int>();
        RectTransform wordPrefabTransform = wordPrefab.GetComponent<RectTransform>();
        wordPrefabX = wordPrefabTransform.sizeDelta.x;
        wordPrefabY = wordPrefabTransform.sizeDelta.y;
        
    }

    private void ShowWritings(string writings, int chapter)
    {
        foreach (char letter in writings)
        {
            wordList.Add(letter);
        }

        allAnswerList = GameData.GetChapterAllAnswerWord(GameData.CurrentLevelOrder);
        currentAnswerList = GameData.GetChapterCurrentAnswerWord(GameData.CurrentLevelOrder);

        JudgeShowWord();
        LoadingWriting();
        OpenShowWord();
        WordFlyAnim();
    }

    private void JudgeShowWord()
    {
        // For each found letter, the copies to reveal are found count times count in text divided
        // by count in all answers, with integer division. A letter found 2 times, in the text 6
        // times and in all answers 4 times gives 2*6/4 = 3.
        for (int currentAnswerCount = 0; currentAnswerCount < currentAnswerList.Count; currentAnswerCount++)
        {
            int countInAllAnswers = 0;
            int countInCurrentAnswers = 0;
            int countInWritings = 0;
            // A letter seen earlier keeps all three counts at zero, so the check below skips it
            // and the dictionary never gets a duplicate key.
            if (!revealCountByLetter.ContainsKey(char.ToUpper(currentAnswerList[currentAnswerCount])))
            {
                for (int allAnswerCount = 0; allAnswerCount < allAnswerList.Count; allAnswerCount++)
                {
                    if (char.ToUpper(allAnswerList[allAnswerCount]) == char.ToUpper(currentAnswerList[currentAnswerCount]))
                    {
                        countInAllAnswers++;
                    }
                }
                for (int currentAnsIndex = 0; currentAnsIndex < currentAnswerList.Count; currentAnsIndex++)
                {
                    if (char.ToUpper(currentAnswerList[currentAnswerCount]) == char.ToUpper(currentAnswerList[currentAnsIndex]))
                    {
                        countInCurrentAnswers++;
                    }

                }
                for (int wordsCount = 0; wordsCount < wordList.Count; wordsCount++)
                {
                    if (char.ToUpper(currentAnswerList[currentAnswerCount]) == char.ToUpper(wordList[wordsCount]))
                    {
                        countInWritings++;
                    }

                }
            }
            // This count is also zero when the letter is absent from allAnswerList, which avoids
            // dividing by zero.
            if (countInAllAnswers != 0)
            {
                revealCountByLetter.Add(char.ToUpper(currentAnswerList[currentAnswerCount]), countInCurrentAnswers * countInWritings / countInAllAnswers);

            }


        }
    }
    private void OpenShowWord()
    {
        foreach (var letterCount in revealCountByLetter)
        {
            int value = 0;

            // Walks the cells in text order, so the first copies of each letter are the ones
            // uncovered, up to the count from JudgeShowWord.
            for (int i = 0; i < wordPrefabList.Count; i++)
            {
                if (letterCount.Key == char.ToUpper(wordPrefabList[i].word))
                {
                    if (value < letterCount.Value)
                    {
                        if(char.ToUpper(wordPrefabList[i].word) == letterCount.Key)
                        {
                            wordPrefabList[i].SetWordText();
                            // Clearing isOpenMaskText keeps WordFlyAnim from choosing this cell.
                            wordPrefabList[i].isOpenMaskText = false;
                            value += 1;
                        }
                    }
                }
            }

        }
    }
    private void LoadingWriting()
    {
        for (int index = 0; index < wordList.Count; index++)
        {
            int wordCount = 0;
            // The column goes back to 0 one character after a break, so the character that caused
            // the break sits on the new row at its old column.
            if (isNewLine)
            {
                horizontalIndex = 0;
                isNewLine = false;
            }

            // At a space, wordCount becomes the length of the next word plus its closing space, or
            // the rest of the text; other characters leave it at 0.
            if (wordList[index] == (' '))
            {
                for (int j = index + 1; j < wordList.Count; j++)
                {
                    
                    wordCount+=1;
                    if (wordList[j] == (' '))
                    {
                        break;
                    }
                   
                }
            }

            // A word that would pass column 18, or a '/' marker, starts a new row, and the '/' is
            // shown as a space.
            if (wordCount + horizontalIndex > 18 || wordList[index] == '/')
            {
                verticalIndex ++;
                
                
                isNewLine = true;
                if (wordList[index]=='/')
                {
                    wordList[index] = ' ';
                }
            }
            WordPrefab tempWordPrefab = Instantiate(wordPrefab, wordParent);

            tempWordPrefab.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

            // With a top-left pivot, x = width × column + 41 and y = −(height + 25) × row − 189.
            // With 40×50 cells, column 3 on row 2 sits at (161, −339).
            tempWordPrefab.GetComponent<RectTransform>().anchoredPosition = new Vector3(wordPrefabX * horizontalIndex + 41, (wordPrefabY + 25) * verticalIndex *-1- 189);

            tempWordPrefab.word = wordList[index];

            tempWordPrefab.SetWordText();
            // Letters that belong to any chapter answer are covered after their text is set.
            if (allAnswerList.Contains(char.ToUpper(tempWordPrefab.word)))
            {
                
                tempWordPrefab.SetMaskText();
            }
            wordPrefabList.Add(tempWordPrefab);

            horizontalIndex++;
        }
    }

    private void WordFlyAnim()
    {
        List<int> flyList = new List<int>();
        List<WordPrefab> flying = new List<WordPrefab>();
        // For each answer letter, the body runs once per matching entry in allAnswerList, but the
        // flyList check below schedules only on the first. A letter absent from allAnswerList
        // never flies.
        for (int answerCount = 0; answerCount < answer.Length; answerCount++)
        {
            for (int allAnswerCount = 0; allAnswerCount < allAnswerList.Count; allAnswerCount++)
            {
                if (char.ToUpper(allAnswerList[allAnswerCount]) == char.ToUpper(answer[answerCount]))
                {
                    List<WordPrefab> wordPrefabs = new List<WordPrefab>();
                    for (int wordsPrefabCount = 0; wordsPrefabCount < wordPrefabList.Count; wordsPrefabCount++)
                    {
                        // Candidates are still-masked cells of this letter that an earlier flight
                        // has not claimed.
                        if (char.ToUpper(answer[answerCount]) == char.ToUpper(wordPrefabList[wordsPrefabCount].word) && wordPrefabList[wordsPrefabCount].isOpenMaskText && !flying.Contains(wordPrefabList[wordsPrefabCount]))
                        {
                            wordPrefabs.Add(wordPrefabList[wordsPrefabCount]);
                        }
                    }

                    int countInAllAnswers = 0;

                    for (int i = 0; i < allAnswerList.Count; i++)
                    {
                        if (char.ToUpper(answer[answerCount]) == char.ToUpper(allAnswerList[i]))
                        {
                            countInAllAnswers++;
                        }
                    }

                    int countInCurrentAnswers = 0;
                    for (int i = 0; i < currentAnswerList.Count; i++)
                    {
                        if (char.ToUpper(answer[answerCount]) == char.ToUpper(currentAnswerList[i]))
                        {
                            countInCurrentAnswers++;
                        }
                    }
                    // Earlier copies of this letter in the answer count as found, so each copy
                    // takes its own share of the copies the earlier ones left masked.
                    for (int i = 0; i < answerCount; i++)
                    {
                        if (char.ToUpper(answer[answerCount]) == char.ToUpper(answer[i]))
                        {
                            countInCurrentAnswers++;
                        }
                    }

                    int flyNum = 0;
                    // Remaining copies are the copies in all answers minus the found ones, and the
                    // masked cells are split over them. For example, 6 masked cells and 4 − 1 = 3
                    // remaining give 2 cells to fly. A zero remainder flies nothing.
                    if (countInAllAnswers - countInCurrentAnswers != 0)
                    {
                        flyNum = wordPrefabs.Count / (countInAllAnswers - countInCurrentAnswers);
                    }
                    List<WordPrefab> flyWordEnd = new List<WordPrefab>();
                    for (int flyCount = 0; flyCount < flyNum; flyCount++)
                    {
                        flyWordEnd.Add(wordPrefabs[flyCount]);
                    }




                    int index = answerCount;
                    // Each answer letter is scheduled once, a repeated one once for each copy.
                    if (!flyList.Contains(index))
                    {
                        flyList.Add(index);
                        // Claimed cells join flying so a later copy of the same letter takes
                        // different ones.
                        flying.AddRange(flyWordEnd);
                        // The delay uses flightCount before it is raised, so the first flight
                        // starts at 0.4 s and each later one 1 s after the one before.
                        Timer.Schedule(1f*flightCount + 0.4f, () =>
                        {
                            flyWordItemList[index].DoOpenAction(flyWordEnd);
                        }, this);
                        // flightCount advances only when letters actually fly, so empty flights add no
                        // delay to the open sequence.
                        if (flyWordEnd.Count != 0)
                        {
                            flightCount++;
                        }

                       

                    }
                   
                }

            }

        }
    }

}
