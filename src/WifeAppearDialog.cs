/*
 * Plays a one-off story scene: the line is typed out, the wife image fades in, and then the
 * continue image shows and the close button starts to work. Closing fades the canvas to 0.2 alpha
 * over 0.8 s before CloseImmediate. WillClose kills both sequences and drops the button listener,
 * so no queued step runs on a closed dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WifeAppearDialog : DialogBase<DialogContext>
{
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private TextUpdateAnimation text;
    [SerializeField]
    private Image wife;
    [SerializeField]
    private Image continueImg;
    private Sequence playTweener;
    private Sequence wifeFadeTweener;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.WifeAppearDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        // Both images start transparent so the fades in Show reveal them.
        continueImg.SetAlpha(0);
        wife.SetAlpha(0);
        Show();
    }

    private void Show()
    {
        playTweener = DOTween.Sequence();
        // After typing ends there is a 0.3 s pause, a 1 s fade of the wife, then the continue
        // fade. The listener is added only then, so clicks before the full reveal do nothing.
        playTweener.AppendCallback(() =>
        {
            text.StartEffect("Finally, my lazy, lying, cheating, oblivious husband go to prison for my murder.",
            () =>
            {
                wifeFadeTweener = DOTween.Sequence();
                wifeFadeTweener.AppendInterval(0.3f);
                wifeFadeTweener.Append(wife.DOFade(1, 1));
                wifeFadeTweener.OnComplete(() =>
                {
                    continueImg.DOFade(1, 0.3f);
                    closeButton.onClick.AddListener(OnCloseClicked);
                });

            });

            });

    }

    /// <summary>
    /// Left empty, so the dialog appears with no open tween.
    /// </summary>
    protected override void DoOpenAction()
    {
    }

    protected override void DoCloseAction()
    {
        playTweener = DOTween.Sequence();
        playTweener.Append(canvasGroup.DOFade(0.2f, 0.8f));

        playTweener.OnComplete(() =>
        {
            CloseImmediate();
        });
    }

    protected override void WillClose()
    {
        closeButton.onClick.RemoveAllListeners();
        if(playTweener != null)
        {
            playTweener.Kill();
            playTweener = null;
        }
        if(wifeFadeTweener != null)
        {
            wifeFadeTweener.Kill();
            wifeFadeTweener = null;
        }
        base.WillClose();
    }

    private void OnCloseClicked()
    {
        Close();
    }
}
