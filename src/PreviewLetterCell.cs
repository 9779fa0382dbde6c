/*
 * Preview cell for the operating area that wraps a LetterImageCell together with a background
 * image and a cursor. Size, clicks, colour and index are passed on to the inner cell. SetLetter
 * lets the inner cell draw the letter, then uses the info to decide whether the background and a
 * dimmed cursor show as a placeholder.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/**
 * 操作区展示的字母图片格子 - 预览格子
 */
public class PreviewLetterCell : MonoBehaviour, ILetterCell {
    [SerializeField]
    protected RectTransform myTransform;
    [SerializeField]
    protected LetterImageCell letterCell;
    [SerializeField]
    protected Image bgImage;
    public Cursor Cursor;

    public RectTransform MyTransform {
        get { return this.myTransform; }
    }

    public LetterInfo LetterInfo {
        get { return this.letterCell.LetterInfo; }
    }

    public int LetterIndex {
        get { return this.letterCell.LetterIndex; }
        set { this.letterCell.LetterIndex = value; }
    }

    public void SetSize(Vector2 size) {
        this.MyTransform.sizeDelta = size;
        this.letterCell.SetSize(size);
        var cursorTrans = this.Cursor.GetComponent<RectTransform>();
        // Scales the cursor's current y by the new height over 247; a y of 50 at height 182
        // becomes about 36.8.
        cursorTrans.anchoredPosition = new Vector2(cursorTrans.anchoredPosition.x, cursorTrans.anchoredPosition.y * size.y / 247f);
    }

    public void SetClickable(bool clickable) {
        this.letterCell.SetClickable(clickable);
    }

    public void SetLetterColor(string htmlColor) {
        this.letterCell.SetLetterColor(htmlColor);
    }

    public void SetLetter(LetterInfo info) {
        this.letterCell.SetLetter(info);
        // An empty cell shows the background and the cursor at 0.4 alpha, with no letter. HINT
        // keeps that placeholder look but shows the letter in white at 0x66 alpha. Any other state
        // hides the background, draws the letter in opaque white and leaves the cursor alpha
        // unchanged.
        if (null == info) {
            this.bgImage.enabled = true;
            this.Cursor.SetAlpha(0.4f);
            this.letterCell.gameObject.SetActive(false);
        } else {
            switch (this.LetterInfo.State) {
                case ColorState.HINT:
                    this.bgImage.enabled = true;
                    this.Cursor.SetAlpha(0.4f);
                    this.SetLetterColor("#FFFFFF66");
                    this.letterCell.gameObject.SetActive(true);
                    break;
                default:
                    this.bgImage.enabled = false;
                    this.SetLetterColor("#FFFFFF");
                    this.letterCell.gameObject.SetActive(true);
                    break;
            }
        }
    }

    public void RegisterListener(UnityAction action) {
        this.letterCell.RegisterListener(action);
    }

    public void UnregisterListener(UnityAction action) {
        this.letterCell.UnregisterListener(action);
    }

    /// <summary>
    /// Preview cells never show a tip.
    /// </summary>
    public void ShowTip() {
    }

    public void Dispose() {
        this.letterCell.Dispose();
        this.letterCell = null;
        if (null != this.Cursor) {
            this.Cursor.Dispose();
            this.Cursor = null;
        }

        Destroy(this.gameObject);
    }
}
