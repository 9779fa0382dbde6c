/*
 * While active, plays an attention animation every ten seconds: a decaying shake, a hop and a
 * light flash all at once. SetActive turns the timer on or off and by default restarts it,
 * ResetCurrentTime restarts it without changing activity, and DoHintAnim can be called directly,
 * killing any animation still running first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HintWarnAnimation : MonoBehaviour
{
    [SerializeField]
    private Image lightImage;

    private const float waitTime = 10;

    private float currentTime = 0;
    private bool isActive = false;

    private Sequence tweener;

    public void DoHintAnim()
    {
        tweener.Kill();
        tweener = null;
        tweener = DOTween.Sequence();

        var shakeSquence = DOTween.Sequence();

        // The swing shrinks 30, -24, 18, -12, then 0 degrees, 0.2 s each, 1 s in all.
        shakeSquence.Append(transform.DOLocalRotate(new Vector3(0,0,30),0.2f));
        shakeSquence.Append(transform.DOLocalRotate(new Vector3(0,0,-24),0.2f));
        shakeSquence.Append(transform.DOLocalRotate(new Vector3(0,0,18),0.2f));
        shakeSquence.Append(transform.DOLocalRotate(new Vector3(0,0,-12),0.2f));
        shakeSquence.Append(transform.DOLocalRotate(new Vector3(0,0,0),0.2f));

        tweener.Append(shakeSquence);

        var jumpSquence = DOTween.Sequence();

        // The y read when the sequence is built is the return height for the second step.
        jumpSquence.Append(transform.DOLocalMoveY(transform.localPosition.y + waitTime,0.5f));
        jumpSquence.Append(transform.DOLocalMoveY(transform.localPosition.y,0.5f));

        tweener.Join(jumpSquence);

        var lightSequence = DOTween.Sequence();

        // The light fades to 0.5, 0.2 and then 0 over 0.9 s.
        lightSequence.Append(lightImage.DOFade(0.5f,0.3f));
        lightSequence.Append(lightImage.DOFade(0.2f,0.3f));
        lightSequence.Append(lightImage.DOFade(0f,0.3f));

        tweener.Join(lightSequence);
    }

    private void OnDestroy()
    {
        tweener.Kill();
        tweener = null;
    }

    public void SetActive(bool value,bool resetTime = true)
    {
        isActive = value;

        if(resetTime)
        {
            currentTime = 0;
        }
    }

    private void Update()
    {
        if(isActive)
        {
            if(currentTime < waitTime)
            {
                // Time.deltaTime is scaled, so the timer stops while timeScale is zero.
                currentTime += Time.deltaTime;
            }
            else
            {
                // Resetting here means the next animation comes another full ten seconds later.
                currentTime = 0;

                DoHintAnim();
            }

        }
    }

    public void ResetCurrentTime()
    {
        currentTime = 0;
    }
}
