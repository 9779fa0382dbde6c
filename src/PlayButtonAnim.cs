/*
 * After an initial wait, plays a looping highlight on a play button: the button pops and wobbles
 * in scale, an optional star grows and shrinks while turning, and a shadow sweeps across while
 * flashing. Start caches the shadow's Image and starting x, then starts the coroutine, which
 * builds one sequence and loops it forever, so it runs only once.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayButtonAnim : MonoBehaviour
{
    [SerializeField]
    private GameObject playButton;
    [SerializeField]
    private GameObject flashShadow;
    [SerializeField]
    private GameObject flashStar;
    [SerializeField]
    private float intervalTime = 3f;

    private Image flashShadowImage;
    private float startFlashShadowX;

    // Use this for initialization
    void Start()
    {
        // flashShadow must be set; playButton and flashStar may be null and are then skipped.
        flashShadowImage = flashShadow.GetComponent<Image>();

        startFlashShadowX = flashShadow.transform.localPosition.x;

        StartCoroutine(PlayButtenAnim());
    }

    IEnumerator PlayButtenAnim()
    {
        // Only the first cycle waits here; later gaps come from AppendInterval.
        yield return new WaitForSeconds(intervalTime);

        Sequence seq = DOTween.Sequence();

        if (null != playButton)
        {
            var sequencePlayBtn = DOTween.Sequence();

            // Each overshoot is smaller and shorter than the last, 1.1, 0.97, 1.02 down to 1,
            // taking 0.3+0.2+0.135+0.09+0.06+0.04+0.027+0.018+0.012 = 0.882 s.
            sequencePlayBtn.Append(playButton.transform.DOScale(Vector3.one * 1.1f, 0.3f).SetEase(Ease.OutBack));
            sequencePlayBtn.Append(playButton.transform.DOScale(Vector3.one * 0.97f, 0.2f));
            sequencePlayBtn.Append(playButton.transform.DOScale(Vector3.one * 1.02f, 0.135f));
            sequencePlayBtn.Append(playButton.transform.DOScale(Vector3.one * 0.987f, 0.09f));
            sequencePlayBtn.Append(playButton.transform.DOScale(Vector3.one * 1.009f, 0.06f));
            sequencePlayBtn.Append(playButton.transform.DOScale(Vector3.one * 0.994f, 0.04f));
            sequencePlayBtn.Append(playButton.transform.DOScale(Vector3.one * 1.004f, 0.027f));
            sequencePlayBtn.Append(playButton.transform.DOScale(Vector3.one * 0.998f, 0.018f));
            sequencePlayBtn.Append(playButton.transform.DOScale(Vector3.one * 1f, 0.012f));

            seq.Append(sequencePlayBtn);
        }

        if (null != flashStar)
        {
            var sequenceFrameUp = DOTween.Sequence();
            // After a 0.1 s delay the star grows to full size while turning to 55 degrees, then
            // shrinks to zero in x and y while turning to 80; joined, it starts with the button
            // pop.
            sequenceFrameUp.Append(flashStar.transform.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.OutSine).SetDelay(0.1f));
            sequenceFrameUp.Join(flashStar.transform.DORotate(new Vector3(0, 0, 55), 0.2f));
            var sequenceFrameDown = DOTween.Sequence();
            sequenceFrameDown.Append(flashStar.transform.DOScale(new Vector3(0, 0, 1), 0.2f).SetEase(Ease.InSine));
            sequenceFrameDown.Join(flashStar.transform.DORotate(new Vector3(0, 0, 80), 0.2f));
            var sequenceFrame = DOTween.Sequence();
            sequenceFrame.Append(sequenceFrameUp);
            sequenceFrame.Append(sequenceFrameDown);

            seq.Join(sequenceFrame);
        }

        Sequence seqShadowAlpha = DOTween.Sequence();
        // The zero-length fade sets alpha to 0 each loop before it rises and falls again over 0.5
        // s.
        seqShadowAlpha.Append(flashShadowImage.DOFade(0f, 0));
        seqShadowAlpha.Append(flashShadowImage.DOFade(1f, 0.25f).SetEase(Ease.InExpo));
        seqShadowAlpha.Append(flashShadowImage.DOFade(0f, 0.25f).SetEase(Ease.OutExpo));

        Sequence seqShadow = DOTween.Sequence();
        // The shadow travels from its starting x to the mirrored value -startFlashShadowX in 0.5
        // s, flashing on the way.
        seqShadow.Append(flashShadow.transform.DOLocalMoveX(-startFlashShadowX, 0.5f));
        seqShadow.Join(seqShadowAlpha);

        // The sweep begins 0.2 s after the button pop.
        seq.Join(seqShadow.SetDelay(0.2f));

        // The pause follows the longest branch; SetLoops(-1) repeats the whole cycle without end.
        seq.AppendInterval(intervalTime);
        seq.SetLoops(-1);

    }
}
