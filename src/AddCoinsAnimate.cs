/*
 * Shows a pop-up that spawns coin sprites near a container, grows each one in, holds it, then
 * flies it to the currency bar's coin position, where it plays a particle burst and is destroyed.
 * The static AddCoins helpers stack the dialog with a context, and Initialize reads that context.
 * DoOpenAction then builds one master DOTween sequence that credits the coins at 0.8 s, runs the
 * caller's callback at 1 s, fades the count text and finally closes the dialog. Any amount not yet
 * credited when the dialog closes early is credited in WillClose.
 */
using Core.Event;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AddCoinsAnimate : DialogBase<AddCoinsAnimateContext>
{
    public override DialogType DialogType { get { return DialogType.AddCoinsAnimate; } }

    [SerializeField] protected Image bg;
    [SerializeField] protected Image coinImage;
    [SerializeField] protected Text countText;
    [SerializeField] protected RectTransform animContainer;

    private TweenCallback callback;

    /// <summary>
    /// Coins still owed to the player. It is set to zero as soon as they are credited, so the timed
    /// callback and WillClose never both add them.
    /// </summary>
    private int willAddAmount;

    private Sequence addTweener;

    /// <summary>
    /// Stacks the dialog with the count text and the background both hidden.
    /// </summary>
    public static void AddCoins(int coins, TweenCallback callback = null, string sortingLayerName = null, string from = null)
    {
        DialogManager.ShowDialog(DialogType.AddCoinsAnimate, new AddCoinsAnimateContext(coins, false, false, callback, sortingLayerName, from), DialogShowOption.STACK);
    }

    public static void AddCoins(int coins, bool showText, bool showBg, TweenCallback callback = null, string sortingLayerName = null, string from = null)
    {
        DialogManager.ShowDialog(DialogType.AddCoinsAnimate, new AddCoinsAnimateContext(coins, showText, showBg, callback, sortingLayerName, from), DialogShowOption.STACK);
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // Only a non-empty layer name overrides the Canvas sorting layer; otherwise the prefab's
        // own setting stays.
        if (!string.IsNullOrEmpty(dialogContext.SortingLayerName))
        {
            sortingLayerName = dialogContext.SortingLayerName;
            var canvas = GetComponent<Canvas>();
            canvas.sortingLayerName = sortingLayerName;
        }

        willAddAmount = dialogContext.Coins;

        callback = dialogContext.Callback;
        bg.gameObject.SetActive(dialogContext.IsShowBg);
        countText.gameObject.SetActive(dialogContext.IsShowText);
        // From() makes the text fade in from transparent to its current alpha over 0.25 s.
        countText.DOFade(0f, 0.25f).From();
        countText.text = string.Format("+{0}", willAddAmount);

        // Going to the next level closes the dialog at once, and WillClose then credits any coins
        // still pending.
        Reg.EventBus.AddEventListener("next_level_click", OnGotoNextLevel, 0);
    }


    private void OnGotoNextLevel(AppEvent evt)
    {
        CloseImmediate();
    }

    protected override void DoOpenAction()
    {
        PlayAddingAnim();
    }

    private void PlayAddingAnim()
    {
        // Without the coin prefab or the container, the animation is skipped and the dialog closes
        // straight away.
        if (null == coinImage || null == animContainer)
        {
            CloseImmediate();
            return;
        }

        var fromPosition = CurrencyCanvas.GetCoinPosition();
        addTweener = DOTween.Sequence();
        addTweener.AppendInterval(0.01f);
        var totalAmount = UserStrategy.CalculateAnimDiamond(willAddAmount);
        var interval = 0.07f;
        var animDuration = 0.05f;
        for (var i = 1; i < totalAmount + 1; i++)
        {
            
            var diamondAnimObj = Instantiate(coinImage);
            diamondAnimObj.transform.SetParent(animContainer);
            diamondAnimObj.transform.localScale = Vector3.zero;
            diamondAnimObj.transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(-30f, 30f));
            diamondAnimObj.transform.position += (Vector3)Random.insideUnitCircle * 0.5f;
            diamondAnimObj.SetAlpha(0);
            diamondAnimObj.gameObject.SetActive(true);

            var t = DOTween.Sequence();

            t.Append(diamondAnimObj.transform.DOScale(Vector3.one, animDuration + 0.05f).SetEase(Ease.OutBack));
            t.Join(diamondAnimObj.DOFade(1f, animDuration));
            // The hold time shrinks as the index grows. With totalAmount 3, coin 1 waits
            // 0.15+0.14+0.1 = 0.39 s and coin 3 waits 0.15+0-0.1 = 0.05 s.
            t.AppendInterval(animDuration * totalAmount + interval * (totalAmount - i)
                + (totalAmount - 1 - i) * 0.1f);
            t.Append(diamondAnimObj.transform.DOMove(fromPosition, 0.4f).SetEase(Ease.InBounce));
            t.Join(diamondAnimObj.transform.DOScale(coinImage.rectTransform.localScale, 0.4f));
            // A zero-length rotate snaps the random tilt back to upright at the end.
            t.Append(diamondAnimObj.transform.DORotate(Vector3.zero, 0f));

            t.OnComplete(() =>
            {
                // The sprite may already be destroyed, which Unity's overloaded null check
                // reports.
                if (null != diamondAnimObj)
                {
                    diamondAnimObj.GetComponent<CoinBlowup>().PlayParticle();
                    Destroy(diamondAnimObj.gameObject, 1f);
                }
            });
            
            addTweener.Join(t.SetDelay(i * interval));
        }
        
        if (null != callback)
        {
            addTweener.InsertCallback(1f, callback);
        }

        // With totalAmount 3, the text fades out at 3*0.07+0.4 = 0.61 s.
        addTweener.InsertCallback(totalAmount * interval + 0.4f, () =>
        {
            countText.DOFade(0, 0.25f);
        });

        // 中间加钱
        addTweener.InsertCallback(0.8f, () =>
        {
            if (willAddAmount > 0)
            {
                CurrencyManager.Add(willAddAmount, true);
                willAddAmount = 0;
                SoundHelper.Collect();
            }
        });

       addTweener.AppendInterval(0.3f);

        addTweener.OnComplete(() =>
        {
            CloseImmediate();
        });
        // Runs on unscaled time, so the animation still plays while Time.timeScale is zero.
        addTweener.SetUpdate(true);
    }

    protected override void WillClose()
    {
        if (null != addTweener)
        {
            // Killing the sequence drops its pending callbacks, including the 0.8 s credit; the
            // check below covers that case.
            addTweener.Kill();
            addTweener = null;
        }

        Reg.EventBus.RemoveEventListener("next_level_click", OnGotoNextLevel);

        callback = null;

        if(willAddAmount > 0)
        {
            CurrencyManager.Add(willAddAmount, true);
            willAddAmount = 0;
        }

        base.WillClose();
    }

}
