/*
 * Lays out one box per letter of the level in up to three centred rows under centerPoint, and
 * animates the boxes in and during shuffles. Initialize must run first to create the lists, and
 * SetInfo then rebuilds everything through UpdateLetters. Slot positions are computed in reading
 * order into letterAnchoredPositions. lettersIndex maps box i, which always holds letter i, to the
 * slot it sits in, so Shuffle only has to permute lettersIndex and tween each box to its new slot.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

/// <summary>
/// 玩法区
/// </summary>
public class OperatingZone : MonoBehaviour {
    public LetterBox letterBoxPrefab;
    // 中心锚点
    public RectTransform centerPoint;

    // 英文框图
    [HideInInspector]
    public List<LetterBox> letterBoxes;
    // 英文框的锚点坐标
    [HideInInspector]
    public List<Vector3> letterAnchoredPositions;
    // 英文框的位置
    [HideInInspector]
    public List<Vector3> letterPositions;
    //  字母序列
    [HideInInspector]
    public List<int> lettersIndex;

    // 单个字母的尺寸
    private Vector2Int letterSize = new Vector2Int(174, 182);
    // 字母之间的间距, 单位像素
    private int letterSpace = 20;

    /// <summary>
    /// Set by SetInfo; UpdateLetters and Shuffle read it, so SetInfo has to come before them.
    /// </summary>
    protected LevelProgressInfo progressInfo;

    private int numLetters;
    /// <summary>
    /// Holds the latest sequence started by ShowBoxes or Shuffle.
    /// </summary>
    private Sequence tweener;

    public virtual void Initialize() {
        this.letterBoxes = new List<LetterBox>();
        this.letterAnchoredPositions = new List<Vector3>();
    }

    public virtual void Dispose() {
        this.letterBoxes.ForEach(x => {
            x.Dispose();
            Destroy(x.gameObject);
        });
    }

    public void SetInfo(LevelProgressInfo info, bool animated = true) {
        this.progressInfo = info;
        // Emptying the index list makes UpdateLetters build a fresh order for the new level, even
        // when the letter count is the same.
        if(this.lettersIndex != null) {
          this.lettersIndex.Clear();
        }
        this.UpdateLetters();

        if (animated) {
            this.ShowBoxes();
        }
    }

    protected virtual void UpdateLetters() {
        this.numLetters = this.progressInfo.NumLetters;
        this.letterAnchoredPositions.Clear();
        this.letterPositions.Clear();
        // The current order is kept when its length already matches. Otherwise slots start in
        // order 0..n-1 and are shuffled unless the level asks to keep the letter order.
        if (this.lettersIndex == null || this.lettersIndex.Count != this.numLetters) {
            this.lettersIndex = Enumerable.Range(0, this.numLetters).ToList();
            if (!this.progressInfo.KeepLetterOrder) {
                this.lettersIndex.Shuffle();
            }
        }

        this.letterBoxes.ForEach(x => {
            x.Dispose();
            Destroy(x.gameObject);
        });
        this.letterBoxes.Clear();

        // For 7 letters: 2 rows, 4 boxes in the first and 3 in the last. The first slot is at x =
        // -378 + 87 = -291 and y = 192 - 91 = 101.
        int numRow = CalcRowCount(this.numLetters);
        int numLetterPerRowOfFirst = CalLetterNumInFirstRow(this.numLetters);
        int numLetterPerRowOfLast = CalLetterNumInLastRow(this.numLetters);
        float x0 = CalcStartX(numLetterPerRowOfFirst);
        float y0 = CalcStartY(numRow);
        Vector3 first = new Vector3(x0, y0);
        this.letterAnchoredPositions.Add(first);

        for (int i = 1; i < this.numLetters; i++) {
            // Rows break after every first-row count of slots, so middle rows hold that many too.
            // With 7 letters, slot 4 starts the last row at x = -194 and y = 101 - 202 = -101.
            if(IsLetterAtRowStart(numLetterPerRowOfFirst, i)){
                x0 = CalcStartX(IsLetterInLastRow(numRow, numLetterPerRowOfFirst, i) ? numLetterPerRowOfLast : numLetterPerRowOfFirst);
                y0 -= this.letterSize.y + this.letterSpace;
            }else{
                x0 += this.letterSize.x + this.letterSpace;
            }
            Vector3 pos = new Vector3(x0, y0);
            this.letterAnchoredPositions.Add(pos);
        }

        // While the clues-area guide should be shown, every box is made unclickable.
        var isNeedLock = UserStrategy.ShouldShowCluesAreaGuide(this.progressInfo.LevelOrder, null);
        for (int i = 0; i < this.numLetters; i++) {
            int index = this.lettersIndex[i];

            LetterBox letterBox = Instantiate(this.letterBoxPrefab);
            letterBox.Initialize();
            if (isNeedLock) {
                letterBox.SetClickable(false);
            }
            letterBox.SetSize(this.letterSize);
            // Box i always carries letter i; only its position depends on lettersIndex.
            letterBox.SetLetter(LetterInfo.Create(this.progressInfo.Letters[i], i, ColorState.None));

            letterBox.myRectTransform.SetParent(centerPoint, false);
            letterBox.myRectTransform.anchoredPosition = this.letterAnchoredPositions[index];

            // World positions are recorded in box order, not slot order, right after each box is
            // placed.
            this.letterPositions.Add(letterBox.transform.position);
            this.letterBoxes.Add(letterBox);
        }
    }

    // 布局时的非渐显动画
    private void ShowBoxes() {
        tweener = DOTween.Sequence();
        foreach (LetterBox letterBox in this.letterBoxes) {
            letterBox.CanvasGroup.alpha = 0;
            // Vector3.forward is zero in x and y, so each box grows from nothing as it fades in.
            // Joining every box sequence makes all boxes animate at once.
            letterBox.myRectTransform.localScale = Vector3.forward;
            Sequence boxSequence = DOTween.Sequence();
            // 使用整体渐显而不是单个渐显
            boxSequence.Append(letterBox.myRectTransform.DOScale(1, 0.5f));
            boxSequence.Join(letterBox.CanvasGroup.DOFade(1, 0.4f));
            tweener.Join(boxSequence);
        }
    }

    /// <summary>
    /// 随机排列每个字母
    /// </summary>
    public void Shuffle() {
        // The order changes only when the strategy allows it, but the tweens below still run and
        // then leave each box at its current slot.
        if (UserStrategy.ShouldShuffle(this.progressInfo.LevelOrder)) {
            this.lettersIndex.Shuffle();
        }

        tweener = DOTween.Sequence();
        for (int i = 0; i < this.numLetters; i++) {
            int k = this.lettersIndex[i];
            LetterBox letterBox = this.letterBoxes[i];
            Sequence boxSequence = DOTween.Sequence();
            boxSequence.Append(DoAnchoredPath(letterBox.myRectTransform, letterBox.myRectTransform.anchoredPosition, this.letterAnchoredPositions[k], 0.6f));
            // 绕Z旋转两圈, 增加一些动感
            boxSequence.Join(letterBox.transform.DOBlendableLocalRotateBy(new Vector3(0f, 0f, 720), 0.2f, RotateMode.LocalAxisAdd));
            tweener.Join(boxSequence);
        }
        // Runs on unscaled time, so it still plays while Time.timeScale is 0.
        tweener.SetUpdate(true);
    }

    /// <summary>
    /// 直接操作anchoredPosition<see cref="DOTween.To(DG.Tweening.Core.DOGetter{float},DG.Tweening.Core.DOSetter{float},float,float)"/>
    /// 另一种实现方法<see cref="ShortcutExtensions.DOPath(Transform,Vector3[],float,PathType,PathMode,int,Color)"/>
    /// </summary>
    private Tweener DoAnchoredPath(RectTransform rectTrans, Vector2 start, Vector2 target, float duration) {
        // Tweens a private 0-to-1 factor and lerps between the fixed start and target, giving a
        // straight move that overwrites anchoredPosition on every step.
        float delta = 0;
        return DOTween.To(() => delta, x => {
            delta = x;
            rectTrans.anchoredPosition = Vector3.Lerp(start, target, delta);
        }, 1, duration);
    }

    private int CalcRowCount(int letterCount) {
        // Up to 5 letters fit in one row, up to 10 in two, and any more in three.
        return letterCount <= 5 ? 1 : letterCount <= 10 ? 2 : 3;
    }

    /// <summary>
    /// The first-row count also sets the size of the middle rows; counts above 15 fall back to 5.
    /// </summary>
    private int CalLetterNumInFirstRow(int letterCount) {
        if (letterCount <= 5) {
            return letterCount;
        }
        switch (letterCount) {
            case 6:
            case 7:
            case 8:
                return 4;
            case 9:
            case 10:
                return 5;
            case 11:
            case 12:
                return 4;
            case 13:
            case 14:
            case 15:
                return 5;
        }
        return 5;
    }

    /// <summary>
    /// Must agree with CalcRowCount and the first-row count; for 13 letters the rows are 5 + 5 + 3.
    /// </summary>
    private int CalLetterNumInLastRow(int letterCount) {
        if (letterCount <= 5) {
            return letterCount;
        }

        switch (letterCount) {
            case 6:
                return 2;
            case 7:
                return 3;
            case 8:
                return 4;
            case 9:
                return 4;
            case 10:
                return 5;
            case 11:
                return 3;
            case 12:
                return 4;
            case 13:
                return 3;
            case 14:
                return 4;
            case 15:
                return 5;
        }
        return 5;
    }

    private bool IsLetterInLastRow(int rowCount, int letterCountPerRow, int letterIndex) {
        // True for slots at or after the start of the last row; with 3 rows of 4, that is index 8
        // onward.
        return (rowCount - 1) * letterCountPerRow <= letterIndex;
    }

    private bool IsLetterAtRowStart(int letterCountPerRow, int letterIndex) {
        return letterIndex % letterCountPerRow == 0;
    }

    private float CalcStartX(int letterCountPerRow) {
        int width = letterCountPerRow * this.letterSize.x + (letterCountPerRow - 1) * this.letterSpace;
        // Integer arithmetic gives the centre x of a row's first box; 4 boxes span 756 px, so -378
        // + 87 = -291.
        return - width / 2 + this.letterSize.x / 2;
    }

    private float CalcStartY(int rowCount) {
        int height = rowCount * this.letterSize.y + (rowCount - 1) * this.letterSpace;
        // Centre y of the top row; 2 rows span 384 px, so 192 - 91 = 101.
        return height / 2 - this.letterSize.y / 2;
    }

    public void SetUselessLetters(string uselessLetters) {
        foreach (var item in this.letterBoxes) {
            // Matches by substring, so every box whose letter appears anywhere in the string turns
            // GRAY and is redrawn.
            if (uselessLetters.Contains(item.LetterInfo.Letter.ToString())) {
                item.LetterInfo.State = ColorState.GRAY;
                item.UpdateUI();
            }
        }
    }

    //################################### gui event ###############################
    public void LetterBoxCloseClicked() {
        // Forwards the click to every box.
        foreach (var item in this.letterBoxes) {
            item.CloseButtonClicked();
        }
    }

    public void LetterBoxOpenClicked() {
        foreach (var item in this.letterBoxes) {
            item.OpenButtonClicked();
        }
    }
}
