/*
 * Flies a hint marker on a curved path from one point to another, fading it in, spinning it and
 * pulsing its scale, then destroys its own GameObject. The curve passes 1.5 units above the
 * midpoint and is smoothed by PathGenerator with a count of 20.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HintAnim:MonoBehaviour
{
    public RectTransform MyTransform;

    [SerializeField]
    private RectTransform containerTransform;
    [SerializeField]
    private CanvasGroup canvasGroup;

    private Sequence tweener;

    private void OnDestroy()
    {
        tweener.Kill();
        tweener = null;
    }

    public void StartWith(Vector3 fromPosition,Vector3 toPosition,TweenCallback callback = null)
    {
        Vector3 middle = (fromPosition + toPosition)*0.5f;

        var smoothPoints = PathGenerator.GetSmoothPoints(new Vector3[]{fromPosition,middle + Vector3.up*1.5f,toPosition}, 20);

        canvasGroup.alpha = 0f;
        containerTransform.position = fromPosition;

        tweener = DOTween.Sequence();

        tweener.Append(containerTransform.DOPath(smoothPoints.ToArray(),0.5f));

        // The fade starts 0.1 s in, so it ends at 0.5 s together with the path.
        tweener.Join(canvasGroup.DOFade(0.8f,0.4f).SetDelay(0.1f));

        if(null != callback)
        {
            // The callback fires when the path ends, before the scale pulse.
            tweener.AppendCallback(callback);
        }

        tweener.Append(containerTransform.DOScale(new Vector3(1.25f,1.25f,1f), 0.15f));

        var spinSequence = DOTween.Sequence();

        spinSequence.Append(containerTransform.DOBlendableLocalRotateBy(Vector3.forward * 135f,0.2f));
        spinSequence.Append(containerTransform.DOBlendableLocalRotateBy(Vector3.forward * 135f,0.2f));
        spinSequence.Append(containerTransform.DOBlendableLocalRotateBy(Vector3.forward * 90f,0.15f));

        // Inserted at time 0, the spin turns 135+135+90 = 360 degrees over 0.55 s, overlapping the
        // 0.5 s path and the start of the scale-up.
        tweener.Insert(0f, spinSequence);

        tweener.Append(containerTransform.DOScale(Vector3.one, 0.1f));
        tweener.Join(canvasGroup.DOFade(0.6f,0.1f));

        tweener.OnComplete(()=>{Destroy(gameObject);});
    }



}
