/*
 * A stacked dialog that awards diamonds with an animation. The AddDiamonds overloads open it with
 * a context. Initialize copies the amount, the callback and an optional sorting layer, and takes
 * the flight target from the coin display or from the given position. On open, a cloned diamond
 * pops in and flies to the target while a praise image fades in and out. The amount is credited
 * once: at the start of the sequence, or in WillClose if that comes first, and willAddDiamonds is
 * zeroed so neither path adds it twice.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WrongWordAddDiaAnim : DialogBase<WrongWordAddDiaAnimContext>
{
    [SerializeField]
    protected Image diamondImage;
    [SerializeField]
    protected Text diamondText;
    [SerializeField]
    protected RectTransform diamondAnimContainer;
    [SerializeField]
    protected Image greatImage;
    [SerializeField]
    protected bool isUseCoinCanvasPosition = true;
    [SerializeField]
    protected Vector3 targetPosition;
    TweenCallback callback;
    Sequence addDiamondsTweener;
    int willAddDiamonds = 0;

    public override DialogType DialogType { get { return DialogType.WrongWordAddDiamondsDialog; } }

    public static void AddDiamonds(int diamonds, TweenCallback callback = null, string sortingLayerName = null, string from = null)
    {
        DialogManager.ShowDialog(DialogType.WrongWordAddDiamondsDialog, new WrongWordAddDiaAnimContext(diamonds, callback, sortingLayerName, from), DialogShowOption.STACK);
    }

    public static void AddDiamonds(int diamonds, Vector3 targetPosition, TweenCallback callback = null, string sortingLayerName = null, string from = null)
    {
        DialogManager.ShowDialog(DialogType.WrongWordAddDiamondsDialog, new WrongWordAddDiaAnimContext(diamonds, targetPosition, callback, sortingLayerName, from), DialogShowOption.STACK);
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        // A null or empty layer name keeps the canvas's own sorting layer.
        if (!string.IsNullOrEmpty(dialogContext.SortingLayerName))
        {
            sortingLayerName = dialogContext.SortingLayerName;
            var canvas = GetComponent<Canvas>();
            canvas.sortingLayerName = sortingLayerName;
        }
        willAddDiamonds = dialogContext.Diamonds;
        callback = dialogContext.Callback;
        isUseCoinCanvasPosition = dialogContext.IsUseCoinCanvasPosition;
        if (isUseCoinCanvasPosition)
        {
            targetPosition = CurrencyCanvas.GetCoinPosition();
        }
        else
        {
            targetPosition = dialogContext.TargetPosition;
        }
        diamondText.gameObject.SetActive(false);
        // The label is filled but left hidden, so 30 becomes "+30".
        diamondText.text = string.Format("+{0}", willAddDiamonds);
    }

    protected override void DoOpenAction()
    {
        PlayGreatJobAnim();
        PlayAddDiamondsAnim();
    }

    void PlayAddDiamondsAnim()
    {
        // Without the image or its container there is nothing to animate, so the dialog closes at
        // once.
        if (null == diamondImage || null == diamondAnimContainer)
        {
            CloseImmediate();
            return;
        }
        addDiamondsTweener = DOTween.Sequence();
        addDiamondsTweener.AppendInterval(.01f);
        float delay = .07f;
        float animTime = .5f;
        Image diamondAnimObj = Instantiate(diamondImage);
        diamondAnimObj.transform.SetParent(diamondAnimContainer.transform);
        // The clone starts 280 units above the container origin at zero scale and alpha. It is
        // tilted up to 30 degrees either way and nudged up to 10 units in a random direction.
        diamondAnimObj.transform.localPosition = new Vector3(0, 280, 0);
        diamondAnimObj.transform.localScale = Vector3.zero;
        diamondAnimObj.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-30f, 30f));
        diamondAnimObj.transform.localPosition += (Vector3)(UnityEngine.Random.insideUnitCircle * 10f);
        diamondAnimObj.SetAlpha(0);
        diamondAnimObj.gameObject.SetActive(true);

        // The praise image fades and scales in over 0.5 s, holds for 0.5 s, then fades and shrinks
        // to 0.2 over 0.5 s. It runs on its own, outside the dialog's sequence.
        Sequence greatJobTweener = DOTween.Sequence();
        //show
        greatJobTweener.Append(greatImage.DOFade(1, .5f));
        greatJobTweener.Join(greatImage.transform.DOScale(1, .5f)
            .SetEase(Ease.OutBack));
        //wait
        greatJobTweener.AppendInterval(.5f);
        //hide
        greatJobTweener.Append(greatImage.DOFade(0, .5f));
        greatJobTweener.Join(greatImage.transform.DOScale(Vector3.one * .2f, .5f)
            .SetEase(Ease.InBack));
        greatJobTweener.OnComplete(() =>
        {
            greatJobTweener.Kill(false);
            greatJobTweener = null;
        });

        // The diamond grows to scale 2 and fades in over 0.5 s. It then flies to the target over
        // 0.6 s, shrinking back to 1 during the first 0.5 s of the flight, and the clone is
        // destroyed at the end.
        Sequence addDiamondSequence = DOTween.Sequence();
        addDiamondSequence.Join(diamondAnimObj.transform.DOScale(2, animTime));
        addDiamondSequence.Join(diamondAnimObj.DOFade(1, animTime));
        addDiamondSequence.Append(
            diamondAnimObj.transform.DOMove(targetPosition, .6f)
            .SetEase(Ease.InOutQuad)
        );
        addDiamondSequence.Join(diamondAnimObj.transform.DOScale(Vector3.one, .5f));
        addDiamondSequence.OnComplete(delegate
        {
            if (null != diamondAnimObj)
            {
                Destroy(diamondAnimObj.gameObject);
            }
        });
        addDiamondsTweener.Join(addDiamondSequence.SetDelay(delay));
        if (callback != null)
        {
            // The optional callback sits at 1 s on the outer timeline, separate from the flight's
            // end.
            addDiamondsTweener.InsertCallback(1f, callback);
        }
        addDiamondsTweener.InsertCallback(0f, delegate
        {
            if (willAddDiamonds > 0)
            {
                CurrencyManager.Add(willAddDiamonds, true);
                willAddDiamonds = 0;
                SoundHelper.Collect();
            }
        });

        // A 0.3 s tail follows the nested parts before the dialog closes itself.
        addDiamondsTweener.AppendInterval(0.3f);
        addDiamondsTweener.OnComplete(() =>
        {
            print("oncomplete");
            CloseImmediate();
        });
        // True makes the sequence run on unscaled time, so it still plays when Time.timeScale is
        // 0.
        addDiamondsTweener.SetUpdate(true);
    }

    void PlayGreatJobAnim()
    {
    }

    protected override void WillClose()
    {
        addDiamondsTweener.Kill(false);
        addDiamondsTweener = null;
        callback = null;
        // Closing before the start callback has run still credits the pending diamonds. After it
        // has run the count is zero, so nothing is added again.
        if (willAddDiamonds > 0)
        {
            CurrencyManager.Add(willAddDiamonds, true);
            willAddDiamonds = 0;
        }
        base.WillClose();
    }
}
