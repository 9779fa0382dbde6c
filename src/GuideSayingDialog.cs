/*
 * Plays a guide's speech as a series of messages. Opening fades the backdrop to 0.7 alpha and
 * slides the speech panel in from the right, then types the first message. The tap listener is
 * added only after typing finishes, so taps during typing do nothing. Each tap types the next
 * message; after the last one, a quit animation fades the whole dialog, closes it at once and then
 * runs the context callback. The normal close path also animates out and runs the callback
 * afterwards.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideSayingItem
{
    public readonly string Message;
    public readonly bool IsWordlude;

    public GuideSayingItem(string msg, bool isWord = false)
    {
        Message = msg;
        IsWordlude = isWord;
    }
}

/// <summary>
/// Items must hold at least one entry, because ShowMessage reads Items[0] when the open animation
/// ends. Callback may be null.
/// </summary>
public class GuideSayingDialogContext : DialogContext
{
    private float sayingRectX;
    public GuideSayingDialogContext(string message, Action callback = null,
        bool isWord = false) : base(null)
    {
        Callback = callback;
        // The single-message form wraps its text in a one-element array, so the dialog handles
        // both forms the same way.
        this.Items = new[] { new GuideSayingItem(message, isWord) };
    }

    public GuideSayingDialogContext(GuideSayingItem[] items, Action callback = null):base(null)
    {
        this.Callback = callback;
        this.Items = items;
    }

    public GuideSayingItem[] Items { get; private set; }

    public Action Callback { get; private set; }


}

public class GuideSayingDialog : DialogBase<GuideSayingDialogContext>
{
    [SerializeField]
    private Button myButton;
    [SerializeField]
    private Image bgCanvas;
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private Image arrowTip;
    [SerializeField]
    private RectTransform saying;

    private int currentIndex = 0;
    private bool finishing = false;

    private float originPositionX;
    private float sayingRectX;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.GuideSayingDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        // Playback restarts at the first item, and the finish guard is cleared on each Initialize.
        this.currentIndex = 0;
        this.finishing = false;
        UnityUtil.SetAlpha(this.bgCanvas, 0f);
        // Start position: a screen width of 1080 gives sayingRectX 1020, so the panel starts at
        // local x 1020 + 540 = 1560. Both close animations return it to that same x.
        this.sayingRectX = Reg.ScreenSize.x - 60f;
        this.saying.transform.localPosition = new Vector3(this.sayingRectX + Reg.ScreenSize.x/2f, saying.transform.localPosition.y, 0f);
    }

    protected override void WillClose()
    {
        myButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    public override bool ShouldCloseOnEscape()
    {
        return true;
    }

    protected override void DoOpenAction()
    {
        tweener = DOTween.Sequence();
        tweener.Append(this.bgCanvas.DOFade(0.7f, 0.1f));
        // The panel moves to anchored x 0 at the same time as the backdrop fades in. ShowMessage
        // waits until both tweens are done.
        tweener.Join(this.saying.DOAnchorPosX(0f, 0.3f, false));
        tweener.OnComplete(() =>
        {
            this.ShowMessage();
        });
    }

    protected override void DoCloseAction()
    {
        tweener = DOTween.Sequence();
        tweener.Append(this.bgCanvas.DOFade(0f, 0.5f));
        tweener.Join(this.saying.transform.DOLocalMoveX(sayingRectX + Reg.ScreenSize.x / 2f, 0.7f, false).SetEase(Ease.OutBack));
        tweener.OnComplete(() =>
        {
            // The callback is read before the base close runs and is invoked only after it.
            var cb = dialogContext.Callback;
            base.DoCloseAction();
            if (cb != null)
            {
                cb();
            }
        });
    }

    private void ShowMessage()
    {
        messageText.text = "";
        this.tweener = DOTween.Sequence();
        // Each message types out over 1.5 seconds whatever its length, and rich-text tags are
        // handled.
        this.tweener.Append(this.messageText.DOText(dialogContext.Items[currentIndex].Message, 1.5f, true));
        this.tweener.AppendCallback(() =>
        {
            this.myButton.onClick.AddListener(this.OnDialogClick);
        });
    }

    private void OnDialogClick()
    {
        currentIndex++;
        // Removing the listener before typing the next message keeps taps from skipping ahead;
        // ShowMessage adds it back when typing ends.
        this.myButton.onClick.RemoveAllListeners();
        if (currentIndex < dialogContext.Items.Length)
        {
            tweener.Kill();
            tweener = null;
            this.ShowMessage();
        }
        else if (!this.finishing)
        {
            tweener.Kill();
            tweener = null;
            this.finishing = true;
            myButton.onClick.RemoveAllListeners();
            this.PlayQuitAnim();
        }


    }

    private void PlayQuitAnim()
    {
        tweener = DOTween.Sequence();
        // This fades the whole dialog's canvasGroup, not just the backdrop used by the normal
        // close path.
        tweener.Append(this.canvasGroup.DOFade(0f, 0.5f));
        tweener.Join(this.saying.transform.DOLocalMoveX(sayingRectX + Reg.ScreenSize.x / 2f, 0.7f, false));
        tweener.OnComplete(() =>
        {
            // The callback is captured before CloseImmediate and invoked afterwards, so it runs
            // once the dialog is already closed.
            var cb = dialogContext.Callback;
            this.CloseImmediate();
            if (cb != null)
            {
                cb();
            }
        });
    }

}
