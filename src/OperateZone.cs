/*
 * Lays out a level's clickable letter cells in centred rows, keeps them in a shuffled order, and
 * animates both their appearance and their reshuffling. Init must run before SetData, which
 * destroys the old cells, builds new ones from the progress info and can fade them in. The single
 * shared Sequence in tweener is killed before each new animation and when the object is destroyed.
 * lettersIndex gives each cell its letter index and, after a second shuffle, the slot it sits in,
 * so Shuffle moves cells by reshuffling it. The other On methods show or hide cells by letter
 * index.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class OperateZone : MonoBehaviour
{
    public List<LetterCell> cells = new List<LetterCell>();
    private List<Vector2> letterAnchoredPositions = new List<Vector2>();
    [SerializeField]
    private RectTransform container;
    [SerializeField]
    private LetterCell cellPrefab;

    private LevelProgressInfo currentProgressInfo;

    private List<int> lettersIndex;
    private int numLetters;
    private Vector2 PreferredCellSize;
    Sequence tweener;

    public void Init()
    {
        // The layout scales cells from this prefab size, which stays zero until Init runs.
        PreferredCellSize = cellPrefab.MyTransform.sizeDelta;
    }

    public void Dispose()
    {
        cells.ForEach(x => x.Dispose());
        cells.Clear();
        letterAnchoredPositions.Clear();
        currentProgressInfo = null;
    }

    void OnDestroy()
    {
        tweener.Kill();
        tweener = null;
    }

    public void SetData(LevelProgressInfo progressInfo, bool animated = true)
    {
        tweener.Kill();
        tweener = null;

        cells.ForEach(x => {
            x.Dispose();
            Destroy(x.gameObject);
        });
        cells.Clear();

        currentProgressInfo = progressInfo;
        letterAnchoredPositions.Clear();

        UpdateLetters();

        if (animated)
            ShowBoxes();
    }

    private void UpdateLetters()
    {
        numLetters = currentProgressInfo.LetterCount;

        // The order is kept between calls unless the letter count changes or the level keeps its
        // letter order, so a replayed level keeps the same order.
        if (null == lettersIndex || lettersIndex.Count != numLetters || currentProgressInfo.KeepLetterOrder)
        {
            lettersIndex = Enumerable.Range(0, numLetters).ToList();
            if (!currentProgressInfo.KeepLetterOrder)
            {
                lettersIndex.Shuffle();
            }
        }

        List<int> layouts = Layout(numLetters);
        int numColumns = layouts.Max(), numRows = layouts.Count;
        int padding = 15;
        // Example: with a 600 by 400 container, 5 columns and 3 rows, cells get up to 108 wide and
        // about 123 tall. A 120 by 120 prefab then scales by min(0.9, 1.03) = 0.9, giving 108 by
        // 108 cells.
        float cellWidth = (container.rect.width - (numColumns - 1) * padding) / numColumns;
        float cellHeight = (container.rect.height - (numRows - 1) * padding) / numRows;
        float scale = Mathf.Min(cellWidth / PreferredCellSize.x, cellHeight / PreferredCellSize.y);
        Vector2 realCellSize = new Vector2(PreferredCellSize.x * scale, PreferredCellSize.y * scale);
        realCellSize.x = Mathf.Min(realCellSize.x, PreferredCellSize.x);
        realCellSize.y = Mathf.Min(realCellSize.y, PreferredCellSize.y);
        // oy puts the middle of the rows at y 0. In the example, rows of 108 plus 15 padding sit
        // at y 123, 0 and -123.
        float oy = (numRows - 1) * (realCellSize.y + padding) * 0.5f;

        for (int row = 0; row < numRows; row++)
        {
            int numColumnOfRow = layouts[row];
            // Each row is centred on x 0 on its own, so a shorter last row stays centred. Five
            // cells of 108 span x -246 to 246 in steps of 123.
            float ox = (numColumnOfRow - 1) * (realCellSize.x + padding) * -0.5f;
            float y = oy - row * (realCellSize.y + padding);

            for (int column = 0; column < numColumnOfRow; ++column)
            {
                letterAnchoredPositions.Add(new Vector2(ox, y));
                ox += realCellSize.x + padding;
            }
        }

        for (int i = 0, n = currentProgressInfo.LetterCount; i < n; i++)
        {
            // The letter index comes from the order before the second shuffle and identifies the
            // cell in the On methods; it does not give the cell's position.
            int index = lettersIndex[i];
            LetterCell cell = Instantiate(cellPrefab, container, false);
            cell.Init();
            cell.SetSize(realCellSize);
            cell.SetData(LetterInfo.Create(currentProgressInfo.Letters[i], index, ColorState.None));
            cell.MyTransform.anchoredPosition = letterAnchoredPositions[i];
            cell.AddListener(() => OnCellClicked(cell));
            cells.Add(cell);
        }

        // The second shuffle picks slots: cell i moves to slot lettersIndex[i], replacing the
        // position set above.
        lettersIndex.Shuffle();
        for (int i = 0; i < numLetters; ++i)
        {
            int index = lettersIndex[i];
            var cell = cells[i];
            cell.Clickable = true;
            cell.MyTransform.anchoredPosition = letterAnchoredPositions[index];
        }
    }

    private void ShowBoxes()
    {
        tweener = DOTween.Sequence();
        foreach (LetterCell cell in cells)
        {
            cell.CanvasGroup.alpha = 0;
            // Scale Vector3.forward sets x and y to zero, so each cell grows from a point while it
            // fades in.
            cell.MyTransform.localScale = Vector3.forward;
            Sequence cellSequence = DOTween.Sequence();
            cellSequence.SetDelay(0.25f);
            cellSequence.Append(cell.MyTransform.DOScale(1f, 0.6f).SetEase(Ease.OutBack));
            cellSequence.Join(cell.CanvasGroup.DOFade(1, 0.5f));
            // Joining starts every cell's grow and fade together rather than one after another.
            tweener.Join(cellSequence);
        }
    }

    public void SetUselessLetters(string uselessLetters, bool isClickBomb = true)
    {
        foreach (var letterCell in cells)
        {
            char c = letterCell.Info.UpperLetter;
            if (!uselessLetters.Contains(c))
                continue;
            letterCell.Info.State = ColorState.GRAY;
            letterCell.UpdateAppearance();
            // Removes every copy of that character from Letters, so a letter shared by several
            // gray cells is removed on the first match.
            currentProgressInfo.Letters = currentProgressInfo.Letters.Replace(c.ToString(), string.Empty);
        }
    }

    public void OnInputAnswerCleared()
    {
        foreach (var cell in cells)
        {
            cell.Display();
        }
    }

    public void OnCellBackClicked(List<LetterInfo> inputAnswers)
    {
        foreach (var cell in cells)
        {
            var info = inputAnswers.Find(x => x.Index.Equals(cell.Info.Index));
            if (null == info)
            {
                cell.Display();
            }
        }
    }

    public void OnLetterDisplayCompleted(LetterInfo info)
    {
        var letterCell = cells.Find(x => x.Info.Index == info.Index);
        if (null != letterCell)
        {
            letterCell.Hide();
        }
    }

    public void SetCellsEnableState(bool value)
    {
        foreach (var cell in cells)
        {
            cell.SetEnableState(value);
        }
    }

    public void Shuffle()
    {
        // When the strategy declines, lettersIndex stays unchanged and each cell animates to the
        // slot it already holds.
        if (UserStrategy.ShouldShuffle(currentProgressInfo.LevelOrder))
        {
            lettersIndex.Shuffle();
        }

        if (tweener != null)
        {
            // Completing first sends the cells to the end of any running move, so each new path
            // starts from a settled position.
            tweener.Complete();
            tweener.Kill();
            tweener = null;
        }

        tweener = DOTween.Sequence();
        for (int i = 0; i < numLetters; ++i)
        {
            int index = lettersIndex[i];
            var cell = cells[i];
            Sequence cellSequence = DOTween.Sequence();
            // Each cell travels for 0.6 s to its slot while spinning 720 degrees within the first
            // 0.2 s.
            cellSequence.Append(DoAnchoredPath(cell.MyTransform, cell.MyTransform.anchoredPosition, letterAnchoredPositions[index], 0.6f));
            cellSequence.Join(cell.MyTransform.DOBlendableLocalRotateBy(new Vector3(0, 0, 720), 0.2f, RotateMode.LocalAxisAdd));
            tweener.Join(cellSequence);
        }
        tweener.SetUpdate(true);
    }

    private Tweener DoAnchoredPath(RectTransform rectTrans, Vector2 start, Vector2 target, float duration)
    {
        float t = 0f;
        // Tweens a local t from 0 to 1 and interpolates the anchored position, so the cell moves
        // along a straight line.
        return DOTween.To(() => t, x => { t = x; rectTrans.anchoredPosition = Vector3.Lerp(start, target, t); }, 1f, duration);
    }

    private void OnCellClicked(LetterCell cell)
    {
        if(cell.Clickable)
        {
            Reg.EventBus.DispatchEvent<LetterCell>("click_letter", cell);
            if(UserStrategy.IsFirstLevelGuide(GameData.CurrentLevelOrder))
                Reg.EventBus.DispatchEvent("move_next_guide_letter");
        }
    }

    private List<int> Layout(int letterCount)
    {
        List<int> layouts = new List<int>();
        // Up to 4 letters use one row. From 5 to 11 the letters split into two rows with the
        // larger one on top, so 7 gives 4 and 3. Any other count uses three rows of ceil(n / 3),
        // with the last row taking the rest, so 14 gives 5, 5 and 4.
        switch(letterCount)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                layouts.Add(letterCount);
                break;
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                int numTop = Mathf.CeilToInt(letterCount * 0.5f);
                layouts.Add(numTop);
                layouts.Add(letterCount - numTop);
                break;
            default:
                int numPerRow = Mathf.CeilToInt(letterCount / 3f);
                layouts.Add(numPerRow);
                layouts.Add(numPerRow);
                layouts.Add(letterCount - numPerRow * 2);
                break;
        }
        return layouts;
    }
}
