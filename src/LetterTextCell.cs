/*
 * Shows one letter as a text label over a clickable button background, coloured by the letter's
 * ColorState. SetLetter stores the info, drops any tip and fills the text, then UpdateBackground
 * decides whether the text and background show and which sprite set the button uses. ShowTip adds
 * a single tip child that lives until the next SetLetter or Dispose, and Dispose removes the
 * listeners and destroys the whole object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/**
 * 普通文本字母格子
 */
public class LetterTextCell : MonoBehaviour, ILetterCell {
    [SerializeField]
    protected RectTransform myTransform;
    [SerializeField]
    protected Button clickButton;
    [SerializeField]
    protected Image bgImage;
    [SerializeField]
    protected Text letterText;
    [SerializeField]
    protected ButtonStateSprites[] stateBgSprites;
    [SerializeField]
    protected LetterCellTip tipPrefab;

    /// <summary>
    /// The one tip made by ShowTip; null while no tip is shown.
    /// </summary>
    private LetterCellTip tip;

    public RectTransform MyTransform {
        get { return this.myTransform; }
    }

    public LetterInfo LetterInfo { get; protected set;}

    public int LetterIndex { get; set; }

    private void Awake() {
        // 防止外部误加listener
        this.clickButton.onClick.RemoveAllListeners();
    }

    public void SetSize(Vector2 size) {
        this.MyTransform.sizeDelta = size;
    }

    public void SetClickable(bool clickable) {
        this.clickButton.interactable = clickable;
    }

    public void RegisterListener(UnityAction action) {
        this.clickButton.onClick.AddListener(action);
    }

    public void UnregisterListener(UnityAction action) {
        this.clickButton.onClick.RemoveListener(action);
    }

    public void SetLetterColor(string htmlColor) {
        Color color;
        // A string that fails to parse is ignored and the current colour stays.
        bool parsed = ColorUtility.TryParseHtmlString(htmlColor, out color);
        if (parsed) {
            this.letterText.color = color;
        }
    }

    public void SetLetter(LetterInfo info) {
        this.LetterInfo = info;

        if (null != this.tip) {
            this.tip.Dispose();
            this.tip = null;
        }

        if (this.LetterInfo != null) {
            this.letterText.text = this.LetterInfo.Letter.ToString();
            // Hidden here so that only the states in UpdateBackground that show text turn it back
            // on; an unknown state leaves it hidden. With null info the old text stays in the
            // label but is hidden.
            this.letterText.gameObject.SetActive(false);
        }

        // After the text is set, so the colour state decides whether the letter shows.
        UpdateBackground();
    }

    private void UpdateBackground() {
        if (this.LetterInfo == null) {
            this.letterText.gameObject.SetActive(false);
            this.bgImage.gameObject.SetActive(true);
            ChangeButtonState(this.stateBgSprites[0]);
        } else {
            // NOTE: 可能播放消除动画时透明度为0
            UnityUtil.SetAlpha(this.bgImage, 1);
            switch (this.LetterInfo.State) {
            case ColorState.GRAY:
                this.letterText.gameObject.SetActive(true);
                this.bgImage.gameObject.SetActive(true);
                ChangeButtonState(this.stateBgSprites[0]);
                break;
            case ColorState.GREEN:
                this.letterText.gameObject.SetActive(true);
                this.bgImage.gameObject.SetActive(true);
                ChangeButtonState(this.stateBgSprites[1]);
                break;
            case ColorState.YELLOW:
                this.letterText.gameObject.SetActive(true);
                this.bgImage.gameObject.SetActive(true);
                ChangeButtonState(this.stateBgSprites[2]);
                break;
            // HINT shows the letter with no background and keeps whatever sprites were set before.
            case ColorState.HINT:
                this.letterText.gameObject.SetActive(true);
                this.bgImage.gameObject.SetActive(false);
                break;
            case ColorState.None:
                this.letterText.gameObject.SetActive(false);
                this.bgImage.gameObject.SetActive(true);
                ChangeButtonState(this.stateBgSprites[0]);
                break;
            default:
                break;
            }
        }
    }

    /// <summary>
    /// Puts the normal sprite on the image and the highlighted, pressed and disabled sprites in the
    /// button's sprite state.
    /// </summary>
    private void ChangeButtonState(ButtonStateSprites sprites) {
        this.bgImage.sprite = sprites.NormalSprite;
        SpriteState state = new SpriteState();
        state.highlightedSprite = sprites.HighlightedSprite;
        state.pressedSprite = sprites.PressedSprite;
        state.disabledSprite = sprites.DisabledSprite;
        this.clickButton.spriteState = state;
    }

    public void ShowTip() {
        // Only one tip is created; later calls do nothing until SetLetter or Dispose clears it.
        if (null == this.tip) {
            this.tip = Instantiate(this.tipPrefab);
            this.tip.MyTransform.SetParent(MyTransform, false);
            // Raises the tip above the cell centre by its own height plus half the cell height
            // minus 50; a 100-high tip on a 182-high cell gets 100 + 91 - 50 = 141.
            this.tip.MyTransform.anchoredPosition = new Vector2(0, tip.MyTransform.sizeDelta.y + MyTransform.sizeDelta.y * 0.5f - 50);
            this.tip.SetState(this.LetterInfo.State);
        }
    }

    public void Dispose() {
        // Listeners and the tip are released and the object hidden first, because Destroy only
        // takes effect at the end of the frame.
        this.clickButton.onClick.RemoveAllListeners();
        if (null != this.tip) {
            this.tip.Dispose();
            this.tip = null;
        }
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }
}
