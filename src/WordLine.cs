/*
 * Holds one row of letter cells for a word in the operating area. The calls must run in order:
 * SetParent so the parent width is known, Initialize to size the cells from it, SetAnswer to
 * create the cells, and Layout to place them. FillAnswer later writes a result into cells that
 * already exist, and clicking a filled cell shows its tip and reports the tap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 操作区每行的英文格子
/// </summary>
public class WordLine : MonoBehaviour {
    public RectTransform MyTransform;
    // 英文格子的组列父容器
    protected RectTransform parentTransform;
    // 字母格
    protected GameObject letterCellPrefab;
    // 横格单行的每个英文格
    public List<LetterImageCell> letterCells = new List<LetterImageCell>();
    // 当前的单词长度
    public int NumOfCells { get; protected set; }
    // 面板尺寸
    public Vector2 CellSize { get; protected set; }
    // 间距
    public float Gap { get; protected set; }

    [SerializeField]
    protected float gapCoef = 0.05f;
    private float deltaY = 8f;

    public bool HasFilled { get; protected set; }

    public void Initialize(GameObject prefab, int cells) {
        this.letterCellPrefab = prefab;
        this.NumOfCells = cells;
        this.Gap = 10;
        // Subtracts n - 1 spacings of deltaY + Gap, plus one more deltaY, from the parent width.
        // For 1000 px and 5 cells that is (1000 - 72 - 8) / 5 = 184, so each cell is 184 x 192.
        float size = (this.parentTransform.rect.width - (this.NumOfCells - 1) * (this.deltaY + this.Gap) - this.deltaY) /
                     this.NumOfCells;
        this.CellSize = new Vector2(size, size + 8);
    }

    public void Dispose() {
        this.letterCells.ForEach(x => x.Dispose());
        this.letterCells.Clear();
        this.letterCellPrefab = null;
        this.HasFilled = false;
    }

    public void SetParent(RectTransform parent) {
        this.parentTransform = parent;
        this.MyTransform.SetParent(this.parentTransform, false);
    }

    public void SetAnswer(UserAnswerState answerState) {
        for (int i = 0; i < this.NumOfCells; i++) {
            LetterImageCell cell = Instantiate(this.letterCellPrefab).GetComponent<LetterImageCell>();
            cell.MyTransform.SetParent(this.MyTransform, false);
            cell.SetSize(this.CellSize);
            cell.SetClickable(true);
            if (null != answerState) {
                ColorState color = answerState.GetColorState(i);
                cell.SetLetterColor("#FFFFFF");
                cell.SetLetter(LetterInfo.Create(answerState.Word[i], i, color));
            } else {
                cell.SetLetter(null);
            }

            // cell is declared inside the loop, so each closure gets its own cell.
            cell.RegisterListener(() => this.OnCellClicked(cell));
            this.letterCells.Add(cell);
        }
        this.HasFilled = null != answerState;
    }

    public void FillAnswer(UserAnswerState answerState) {
        // Needs SetAnswer to have created the cells first, and a word at least NumOfCells long.
        for (var i = 0; i < this.NumOfCells; i++) {
            var color = answerState.GetColorState(i);
            this.letterCells[i].SetLetterColor("#FFFFFF");
            this.letterCells[i].SetLetter(LetterInfo.Create(answerState.Word[i], i, color));
        }
        this.HasFilled = true;
    }

    public void Layout() {
        // Centre x of the first cell, which centres the row. With 184-wide cells, 5 cells and Gap
        // 10 it is (184 - 920 - 40) / 2 = -388.
        float firstCellPosX = (this.CellSize.x - this.CellSize.x * this.NumOfCells - this.Gap * (this.NumOfCells - 1)) * 0.5f;
        for (int i = 0; i < this.NumOfCells; i++) {
            LetterImageCell cell = this.letterCells[i];
            cell.MyTransform.anchoredPosition = new Vector2(firstCellPosX + i * (this.CellSize.x + this.Gap), this.CellSize.y * 0.5f);
        }
    }

    private void OnCellClicked(ILetterCell cell) {
        // Clicks on empty cells are ignored.
        if (null == cell || null == cell.LetterInfo) {
            return;
        }

        cell.ShowTip();
        Reg.EventDispatcher.DispatchEvent(AppEventType.MoveNextGuide, 2);
        UserBehaviorUtil.TrackUserBehavior("game", "tap_clue", true);
    }
}
