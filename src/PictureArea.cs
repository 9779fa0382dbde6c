/*
 * Lets the player pan, pinch-zoom and tap a picture to find answer spots. Each frame, Update reads
 * the touches: two touches zoom between scale 1 and 2 around the fingers, one touch drags, and
 * every move is clamped by LimitToBoundary. A tap is converted to a point relative to the image
 * center and matched against the answers from SetAnswers, which must be called before any tap. A
 * correct match dispatches OnAnswerMatched, whose handler places a mark, and game_over is
 * dispatched once every answer is matched.
 */
using System.Linq;
using Core.Event;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PictureArea : MonoBehaviour, IPointerClickHandler
{
    public RawImage rawImage;

    public Image correctMarkPrefab;

    public Image wrongMarkPrefab;

    public DiffItem[] diffItems;

    private PictureAnswer[] answers;
    private Camera imageCamera;
    /// <summary>
    /// This is the scale change per pixel of change in finger distance: spreading the fingers 200
    /// pixels further apart adds 0.2.
    /// </summary>
    private float zoomSpeed = 0.001f;
    private float scale = 1f;
    private bool isPinching;
    private bool isDragging;
    /// <summary>
    /// blocksClick is set by a pinch, or by a drag of more than 10 units, and cancels a tap only
    /// while isDragging. isClickBlocked is set from outside through BlockClick and cancels every
    /// tap.
    /// </summary>
    private bool blocksClick;
    private bool isClickBlocked;
    private Vector2 dragStartPos;
    private HintMagnifier hintMagnifier;
    private bool isSelfClicked;

    void Awake()
    {
        imageCamera = Camera.main;
    }

    private void Start()
    {
        Reg.EventBus.AddEventListener("OnAnswerMatched", OnAnswerMatched, 0);
    }

    private void OnDestroy()
    {
        Reg.EventBus.RemoveEventListener("OnAnswerMatched", OnAnswerMatched);
    }

    void Update()
    {
        // While two fingers stay down, OnPinchStart is retried every frame until it accepts the
        // touches, and OnPinch runs in the same frame that it succeeds.
        if (Input.touchCount == 2)
        {
            isDragging = false;
            if (!isPinching)
            {
                OnPinchStart();
            }
            if (isPinching)
            {
                OnPinch();
            }
        }
        else if (Input.touchCount == 1)
        {
            // The first frame of a one-finger touch only records the start point; later frames
            // move the image.
            isPinching = false;
            if (!isDragging)
            {
                OnDragStart();
            }
            else
            {
                OnDrag();
            }
        }
        else
        {
            isPinching = false;
            isDragging = false;
        }
    }

    public void BlockClick(bool isBlock)
    {
        isClickBlocked = isBlock;
    }

    private void OnPinchStart()
    {
        var touch1 = Input.GetTouch(0);
        var touch2 = Input.GetTouch(1);
        var startPos1 = touch1.position;
        var startPos2 = touch2.position;

        if (!IsScreenPointInsideImage(startPos1) || !IsScreenPointInsideImage(startPos2))
        {
            return;
        }
        
        var startCenter = (startPos1 + startPos2) / 2;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, startCenter, imageCamera, out var localCenter);
        // The local point is measured from the pivot; adding pivot times size measures it from the
        // bottom-left corner, and dividing by size normalizes it. For example, a 1000x800 rect
        // with pivot (0.5,0.5) and local point (100,-200) gives a corner offset of (600,200) and a
        // new pivot of (0.6,0.25).
        var rectCenter = new Vector2(rawImage.rectTransform.pivot.x * rawImage.rectTransform.rect.size.x, rawImage.rectTransform.pivot.y * rawImage.rectTransform.rect.size.y);
        var center = rectCenter + localCenter;
        var newPivot = new Vector2(center.x / rawImage.rectTransform.rect.width, center.y / rawImage.rectTransform.rect.height);

        // Moving the pivot to the fingers makes zooming happen around them; the pinch is accepted
        // only when the pivot's y lies strictly between 0 and 1.
        if (newPivot.y > 0 && newPivot.y < 1)
        {
            isPinching = true;
            blocksClick = true;
            HandleImagePivotChange(newPivot);
        }
    }

    private void OnPinch()
    {
        var touch1 = Input.GetTouch(0);
        var touch2 = Input.GetTouch(1);

        var lastPos1 = touch1.position - touch1.deltaPosition;
        var lastPos2 = touch2.position - touch2.deltaPosition;
        var lastDist = (lastPos1 - lastPos2).magnitude;
        var thisDist = (touch1.position - touch2.position).magnitude;
        
        // Delta is positive when the fingers move closer, so the scale falls; the result is then
        // clamped to the range 1 to 2.
        var delta = (lastDist - thisDist);
        scale = scale - delta * zoomSpeed;
        scale = Mathf.Min(2f, Mathf.Max(1f, scale));
        var center = (touch1.deltaPosition + touch2.deltaPosition) / 2;
        var localCenter = center;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, center, imageCamera, out localCenter);

        HandleImageScaleChange(scale);
        HandleImageAnchorChange(rawImage.rectTransform.anchoredPosition + center);
    }

    private void OnDragStart()
    {
        var touch = Input.GetTouch(0);
        var touchPos = touch.position;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, touchPos, imageCamera, out dragStartPos);
        isDragging = true;
        blocksClick = false;
    }

    private void OnDrag()
    {
        var touch = Input.GetTouch(0);
        var pos = touch.position;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, pos, imageCamera, out var localPos);

        // The offset is measured from the point recorded at drag start and added to the position
        // every frame, then clamped; once it exceeds 10 units, the drag cancels the tap.
        var diff = localPos - dragStartPos;
        if (diff.magnitude > 10f)
        {
            blocksClick = true;
        }

        rawImage.rectTransform.anchoredPosition += diff;
        LimitToBoundary();
    }

    private bool IsScreenPointInsideImage(Vector2 screenPoint)
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, screenPoint, imageCamera, out var localPoint);
        var size = rawImage.rectTransform.rect.size;
        var rectCenter = new Vector2(rawImage.rectTransform.pivot.x * size.x, rawImage.rectTransform.pivot.y * size.y);
        var center = rectCenter + localPoint;
        return (center.x > 0 && center.x < size.x) && (center.y > 0 && center.y < size.y);
    }

    /// <summary>
    /// Keeps the scaled image covering the rect's unscaled area. It treats anchoredPosition as the
    /// offset of the rect's center and snaps back any edge that would leave a gap. With width 1000,
    /// pivot 0.5 and scale 2, x is held between -500 and 500; at scale 1 it is held at 0.
    /// </summary>
    private void LimitToBoundary()
    {
        var oldPivot = rawImage.rectTransform.pivot;
        var imageSize = rawImage.rectTransform.rect.size;
        var scale = rawImage.rectTransform.localScale.x;
        var scaledImageSize = imageSize * scale;
        var pivotOffset = new Vector2(oldPivot.x * scaledImageSize.x, oldPivot.y * scaledImageSize.y);
        var oldPos = rawImage.rectTransform.anchoredPosition;

        var imageLeft = oldPos + imageSize / 2 - pivotOffset;
        if (imageLeft.x > 0)
        {
            oldPos.x = pivotOffset.x - imageSize.x / 2;
        }
        else if (imageLeft.x + scaledImageSize.x < imageSize.x)
        {
            oldPos.x = pivotOffset.x - imageSize.x / 2 + imageSize.x - scaledImageSize.x;
        }

        if (imageLeft.y > 0)
        {
            oldPos.y = pivotOffset.y - imageSize.y / 2;
        }
        else if (imageLeft.y + scaledImageSize.y < imageSize.y)
        {
            oldPos.y = pivotOffset.y - imageSize.y / 2 + imageSize.y - scaledImageSize.y;
        }

        rawImage.rectTransform.anchoredPosition = oldPos;
    }

    /// <summary>
    /// Changes the pivot without moving the image on screen, by shifting localPosition by the pivot
    /// change times size times scale. The x scale is used for both axes because scale is always set
    /// uniformly.
    /// </summary>
    private static void SetPivot(RectTransform rectTransform, Vector2 pivot)
    {
        if (rectTransform == null) return;

        var size = rectTransform.rect.size;
        var deltaPivot = rectTransform.pivot - pivot;
        var deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y) * rectTransform.localScale.x;
        rectTransform.pivot = pivot;
        rectTransform.localPosition -= deltaPosition;
    }

    private void OnAnswerMatched(AppEvent evt)
    {
        // The event value is a 1-based answer index, matching the i + 1 that MatchAnswer sends.
        var answerIndex = evt.GetValue<int>();
        HideHintMagnifier();
        var pos = answers[answerIndex - 1].Position;

        var correctMark = Instantiate<Image>(correctMarkPrefab, rawImage.transform);
        correctMark.rectTransform.anchoredPosition = pos;
        // Only the area whose tap made the match sends OnMatchedPositionEvent with the mark's
        // transform. A match raised anywhere else just places the mark here.
        if (isSelfClicked)
        {
            isSelfClicked = false;
            Reg.EventBus.DispatchEvent("OnMatchedPositionEvent", new AnswerPosition(correctMark.transform, answerIndex));
        }
    }

    private void HandleImagePivotChange(Vector2 pivot)
    {
        SetPivot(rawImage.rectTransform, pivot);
    }

    private void HandleImageScaleChange(float scale)
    {
        rawImage.rectTransform.localScale = scale * Vector3.one;
    }

    private void HandleImageAnchorChange(Vector2 anchorPos)
    {
        rawImage.rectTransform.anchoredPosition = anchorPos;
        LimitToBoundary();
    }

    public void SetAnswers(int levelId, PictureAnswer[] answers, int random, bool isDown = false)
    {
        this.answers = answers;
        for (int i = 0; i < diffItems.Length; i++)
        {
            var diffItem = diffItems[i];
            // Bit i of random picks the side for diffItems[i], and isDown inverts it, so calls
            // with opposite isDown give opposite flags. With random 5 (binary 101) and isDown
            // false, items 0 and 2 get true and item 1 gets false.
            var isAnotherP1 = (random & (1 << i)) == 0;
            diffItem.SetIsAnother(isDown == isAnotherP1);
        }
        
        rawImage.texture = UnityUtil.LoadTexture2D($"FindPictures/Pic_{levelId}");
    }

    public HintMagnifier ShowHint(Vector2 hintPosition)
    {
        // The magnifier is kept so that HideHintMagnifier, which also runs when an answer is
        // matched, can destroy it.
        hintMagnifier = HintMagnifier.Zoom(rawImage.transform, hintPosition);
        return hintMagnifier;
    }

    public void ZoomOut()
    {
        // The pivot is reset first, while the old scale still applies, so that SetPivot's position
        // shift uses that scale. Position and both scale values are then reset, so the next pinch
        // starts from 1.
        SetPivot(rawImage.rectTransform, new Vector2(0.5f, 0.5f));
        rawImage.rectTransform.anchoredPosition = Vector2.zero;
        rawImage.rectTransform.localScale = Vector3.one;
        scale = 1f;
    }

    #region Event Handlers

    public void OnPointerClick(PointerEventData eventData)
    {
        // && binds before ||. A tap is dropped while blocked (after the win), after a blocking drag,
        // during a pinch, or when the event system reports dragging.
        if (isClickBlocked || isDragging && blocksClick || isPinching || eventData.dragging)
        {
            return;
        }
        // A press that moved more than 20 pixels before release counts as a drag, not a tap.
        if ((eventData.position - eventData.pressPosition).magnitude > 20)
        {
            return;
        }
        
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, eventData.position, imageCamera, out var localPoint);
        // Shifts the pivot-relative point so it is measured from the rect center, which is the
        // frame answer positions are compared in. For example, pivot (0.6,0.25) on a 1000x800 rect
        // adds (100,-200).
        var corner = rawImage.rectTransform.pivot - Vector2.one / 2;
        var size = rawImage.rectTransform.rect.size;
        localPoint += new Vector2(corner.x * size.x, corner.y * size.y);

        var result = MatchAnswer(localPoint);
        if (result == MatchResult.Correct)
        {
            CheckIfWin();
        }
        else if(result == MatchResult.Wrong)
        {
            var wrongMark = Instantiate(wrongMarkPrefab, rawImage.transform);
            wrongMark.rectTransform.anchoredPosition = localPoint;
            Reg.EventBus.DispatchEvent("OnWrongEvent");
        }
    }

    #endregion

    /// <summary>
    /// The first unmatched answer within 80 units is matched and ends the loop. A hit on an already
    /// matched answer records AlreadyMatched, but the search goes on, so Wrong means no answer was
    /// within range.
    /// </summary>
    private MatchResult MatchAnswer(Vector2 position)
    {
        MatchResult result = MatchResult.Wrong;
        for (int i = 0; i < answers.Length; i++)
        {
            var answer = answers[i];
            if (Vector2.Distance(position, answer.Position) < 80f)
            {
                if (answer.Matched)
                {
                    result = MatchResult.AlreadyMatched;
                }
                else
                {
                    answer.Matched = true;
                    var answerIndex = i + 1;
                    // Set before dispatching, so this area's OnAnswerMatched handler knows the
                    // match came from its own tap.
                    isSelfClicked = true;
                    Reg.EventBus.DispatchEvent("OnAnswerMatched", answerIndex);
                    result = MatchResult.Correct;
                    break;
                }
            }
        }

        return result;
    }

    private void CheckIfWin()
    {
        var allCorrect = answers.All(x => x.Matched);
        if (allCorrect)
        {
            Reg.EventBus.DispatchEvent("game_over");
        }
    }

    #region Hint behaviour

    public void HideHintMagnifier()
    {
        if (hintMagnifier != null)
        {
            Destroy(hintMagnifier.gameObject);
            hintMagnifier = null;
        }
    }

    void AddEffects(Transform parentTransform)
    {
        // The prefab is loaded from Resources on every call and instantiated under the given
        // parent.
        var prefab = Resources.Load<GameObject>("Prefabs/CorrectParticle");
        Instantiate(prefab, parentTransform);
    }

    #endregion
}
