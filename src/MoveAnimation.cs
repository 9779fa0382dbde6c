/*
 * Slides a RectTransform in from one side to its laid-out anchored position and back out again.
 * Awake records the home coordinate on the axis for the direction and moves the element length
 * units off it, so it starts offstage. Show plays an overshoot-and-settle entry, Dismiss slides
 * out, and each kills whatever sequence is running before building its own. Left and Bottom sit
 * below the home coordinate, Right and Top above it.
 */
using DG.Tweening;
using UnityEngine;

public class MoveAnimation : MonoBehaviour
{
    public enum Direction
    {
        Left,
        Right,
        Bottom,
        Top
    }

    [SerializeField]
    private RectTransform myTransform;

    /// <summary>
    /// length is the offstage offset, distance the overshoot past home, and delayTime the full
    /// duration of both Show and Dismiss.
    /// </summary>
    public float length = 190;
    public float distance = 30;
    public float delayTime = 0.4f;
    public Direction direction = Direction.Left;

    /// <summary>
    /// Holds x for Left and Right and y for Bottom and Top, so direction must not change after
    /// Awake or Show and Dismiss would use the wrong axis.
    /// </summary>
    private float originValue;

    private Sequence sequence;

    private void Awake()
    {
        if(null == myTransform)
        {
            myTransform = GetComponent<RectTransform>();
        }

        switch (direction)
        {
            case Direction.Left:
                originValue = myTransform.anchoredPosition.x;
                myTransform.anchoredPosition = new Vector2(originValue - length,myTransform.anchoredPosition.y);
                break;
            case Direction.Right:
                originValue = myTransform.anchoredPosition.x;
                myTransform.anchoredPosition = new Vector2(originValue + length,myTransform.anchoredPosition.y);
                break;
            case Direction.Bottom:
                originValue = myTransform.anchoredPosition.y;
                myTransform.anchoredPosition = new Vector2(myTransform.anchoredPosition.x,originValue - length);
                break;
            case Direction.Top:
                originValue = myTransform.anchoredPosition.y;
                myTransform.anchoredPosition = new Vector2(myTransform.anchoredPosition.x,originValue + length);
                break;
        }
    }

    private void OnDestroy()
    {
        sequence.Kill();
        sequence = null;
    }

    public void Show()
    {
        // Killing first stops a running Dismiss, and its callback, from competing with the new
        // moves.
        sequence.Kill();
        sequence = null;
        sequence = DOTween.Sequence();

        switch (direction)
        {
            case Direction.Left:
                // This zero-length step snaps to the offstage spot, so Show plays the same from
                // wherever the element is.
                sequence.Append(myTransform.DOAnchorPosX(originValue - length,0f));
                // With the defaults: snap to home-190, move to home+30 in 0.2 s, back to home-10
                // in 0.1 s, settle at home in 0.1 s, 0.4 s in all, equal to delayTime.
                sequence.Append(myTransform.DOAnchorPosX(originValue + distance,delayTime/4f*2f).SetEase(Ease.OutQuart));
                sequence.Append(myTransform.DOAnchorPosX(originValue - distance/3f,delayTime/4f).SetEase(Ease.InOutCubic));
                sequence.Append(myTransform.DOAnchorPosX(originValue,delayTime/4f).SetEase(Ease.InQuad));
                break;
            case Direction.Right:
                sequence.Append(myTransform.DOAnchorPosX(originValue + length,0f));
                // Right mirrors Left, so the overshoot goes past home on the negative side.
                sequence.Append(myTransform.DOAnchorPosX(originValue - distance,delayTime/4f*2f).SetEase(Ease.OutQuart));
                sequence.Append(myTransform.DOAnchorPosX(originValue + distance/3f,delayTime/4f).SetEase(Ease.InOutCubic));
                sequence.Append(myTransform.DOAnchorPosX(originValue,delayTime/4f).SetEase(Ease.InQuad));
                break;
            case Direction.Bottom:
                sequence.Append(myTransform.DOAnchorPosY(originValue - length,0f));
                sequence.Append(myTransform.DOAnchorPosY(originValue + distance,delayTime/4f*2f).SetEase(Ease.OutQuart));
                sequence.Append(myTransform.DOAnchorPosY(originValue - distance/3f,delayTime/4f).SetEase(Ease.InOutCubic));
                sequence.Append(myTransform.DOAnchorPosY(originValue,delayTime/4f).SetEase(Ease.InQuad));
                break;
            case Direction.Top:
                sequence.Append(myTransform.DOAnchorPosY(originValue + length,0f));
                sequence.Append(myTransform.DOAnchorPosY(originValue - distance,delayTime/4f*2f).SetEase(Ease.OutQuart));
                sequence.Append(myTransform.DOAnchorPosY(originValue + distance/3f,delayTime/4f).SetEase(Ease.InOutCubic));
                sequence.Append(myTransform.DOAnchorPosY(originValue,delayTime/4f).SetEase(Ease.InQuad));
                break;
        }
    }

    public void Dismiss(TweenCallback callback = null)
    {
        sequence.Kill();
        sequence = null;

        sequence = DOTween.Sequence();

        switch (direction)
        {
            case Direction.Left:
                // Dismiss returns to the same offstage spot Awake set, taking the full delayTime
                // with DOTween's default ease.
                sequence.Append(myTransform.DOAnchorPosX(originValue - length,delayTime));
                break;
            case Direction.Right:
                sequence.Append(myTransform.DOAnchorPosX(originValue + length,delayTime));
                break;
            case Direction.Bottom:
                sequence.Append(myTransform.DOAnchorPosY(originValue - length,delayTime));
                break;
            case Direction.Top:
                sequence.Append(myTransform.DOAnchorPosY(originValue + length,delayTime));
                break;
        }

        if(null != callback)
        {
            // The callback runs only on completion; a later Show or Dismiss kills the sequence
            // first, and then it does not run.
            sequence.OnComplete(callback);
        }


    }

}
