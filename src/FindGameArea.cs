/*
 * Hosts two copies of a level's picture, one in each container, and routes hint, zoom,
 * click-blocking and hand-guide requests to both. SetGameSession replaces any earlier pictures and
 * gives both the same answers and seed, with the lower copy flagged true. It also copies the
 * answers into a list for the guide. ShowGuide removes matched answers from that list and places
 * or clears a hand marker at the same anchored position in both pictures. AnswerPosition pairs a
 * hint magnifier's transform with the answer's 1-based order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FindGameArea : MonoBehaviour
{
	public RectTransform upContainer;
	public RectTransform downContainer;
	public GameObject handGuidePrefab;

	private PictureArea upArea;
	private PictureArea downArea;
	private FindGameSession _findGameSession;
	private List<PictureAnswer> guideHandPos;
	private GameObject upHandObject;
	private GameObject downHandObject;

	void Start ()
	{
		float screenHeight = 1476f;
		float screenWidth = 1080f;
		// The layout is built for 1080x1476 plus a margin of 206 per side, scaled by screen width.
		// On 1080x1920 the design height is 1888, and 1.778 is not below 1.748, so nothing
		// changes. On 1080x1800, 1.667 is below, so the scale becomes 1800/1888, about 0.953.
		float addMargin = 206f * Screen.width / screenWidth;
        float uiheight = screenHeight + addMargin * 2;
		if ((float)Screen.height / Screen.width < (uiheight) / (screenWidth))
		{
	        float newScale = (screenWidth) / (uiheight) * Screen.height / Screen.width;
			transform.localScale = Vector3.one * newScale;
		}
	}

    public void SetGameSession(FindGameSession session)
    {
        _findGameSession = session;

        // The pictures of a level before this one are dropped first.
        if (upArea != null)
        {
            Destroy(upArea.gameObject);
            Destroy(downArea.gameObject);
        }
        upArea = Instantiate(session.RawLevel.PicturePrefab, upContainer);
        downArea = Instantiate(session.RawLevel.PicturePrefab, downContainer);

        // Both pictures get the same seed, drawn from 0 to 65535 inclusive.
        int seed = UnityEngine.Random.Range(0, ushort.MaxValue + 1);
        upArea.SetAnswers(_findGameSession.RawLevel.Id, _findGameSession.Answers, seed, false);
        downArea.SetAnswers(_findGameSession.RawLevel.Id, _findGameSession.Answers, seed, true);

        guideHandPos = _findGameSession.Answers.ToList();
    }

    public void ShowGuide(int step, PictureAnswer matchedAnswer = null)
    {
        if(matchedAnswer!=null){
            guideHandPos.Remove( matchedAnswer );
        }

        // Step 1 places the hand and any higher step removes it. Zero or less only prunes the
        // list.
        if (step <= 0)
            return;
        PictureAnswer showHandAnswer = null;
        // The hand points at the third remaining answer when more than two remain. Otherwise
        // ShowHandGuide picks a random remaining one.
        if (guideHandPos.Count > 2)
        {
            showHandAnswer = guideHandPos[2];
        }

        if (step == 1)
        {
            ShowHandGuide(showHandAnswer);
        }else{
            RemoveHandGuide();
        }
    }

    void ShowHandGuide(PictureAnswer answer)
    {
        if (answer == null)
        {
            int rdm = UnityEngine.Random.Range(0, guideHandPos.Count);
            answer = guideHandPos[rdm];
        }
        ShowHandGuide(answer.Position);
    }

    void ShowHandGuide(Vector2 anchoredPosition)
    {
        var upHandGO = Instantiate(handGuidePrefab, upArea.transform);
        var upHandRT = upHandGO.GetComponent<RectTransform>();
        upHandRT.anchoredPosition = anchoredPosition;
        upHandObject = upHandGO.gameObject;

        var downHandGO = Instantiate(handGuidePrefab, downArea.transform);
        var downHandRT = downHandGO.GetComponent<RectTransform>();
        downHandRT.anchoredPosition = anchoredPosition;
        downHandObject = downHandGO.gameObject;
    }

    void RemoveHandGuide()
    {
        if (upHandObject != null)
        {
            Destroy(upHandObject);
            upHandObject = null;
        }
        if (downHandObject != null)
        {
            Destroy(downHandObject);
            downHandObject = null;
        }

    }

	public AnswerPosition ShowHint()
	{
        // order counts up to and including the first unmatched answer, so it is 1-based. If the
        // first two answers are matched, order is 3. If every answer is matched, the method
        // returns null.
        int order = 0;
        PictureAnswer hintAnswer = null;
        foreach(var a in _findGameSession.Answers){
            order ++;
            if(! a.Matched){
                hintAnswer = a;
                break;
            }
        }
        if(hintAnswer == null){
            return null;
        }

	    HintMagnifier magnifier = null;
		// The hint goes to one of the two pictures at random, after that picture is zoomed back
		// out.
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			upArea.ZoomOut();
            magnifier = upArea.ShowHint(hintAnswer.Position);
		}
		else
		{
			downArea.ZoomOut();
            magnifier = downArea.ShowHint(hintAnswer.Position);
		}
        return new AnswerPosition( magnifier.transform, order );
	}

	public void HideHint(){
		upArea.HideHintMagnifier();
		downArea.HideHintMagnifier();
	}

	public void BlockClick(bool isBlock)
	{
		upArea.BlockClick(isBlock);
		downArea.BlockClick(isBlock);
	}

	public void ResetPictureZoom()
	{
		upArea.ZoomOut();
		downArea.ZoomOut();
	}
}

public class AnswerPosition
{
	public AnswerPosition(Transform answerTransform, int order)
	{
		AnswerTransform = answerTransform;
		Order = order;
	}

	public Transform AnswerTransform
	{
		get;
		set;
	}
	public int Order
	{
		get;
		set;
	}
}
