/*
 * Steps through a level's letters one at a time, allowing clicks only on cells that match the
 * current letter, with a pulsing hand over them. After the last step it fades the panel out and
 * re-enables every cell. SetInfo must run before StartGuide, and Initialize registers the event
 * that advances steps. A single sequence field serves both the pulse and the fade, so each new
 * animation kills the previous one.
 */
using Core.Event;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FirstLevelGuide : MonoBehaviour
{
    public CanvasGroup panel;
    public Image guideHand;

    protected LevelProgressInfo progressInfo;
    public List<LetterCell> letterBoxes;

    private Sequence tweener;

    /// <summary>
    /// -1 means no step has been shown yet; the first advance raises it to 0.
    /// </summary>
    private int guideStep = -1;

    public virtual void Initialize()
    {
        Reg.EventBus.AddEventListener("move_next_guide_letter", MoveToNextGuideLetter);
    }

    public virtual void Dispose()
    {
        Reg.EventBus.RemoveEventListener("move_next_guide_letter", MoveToNextGuideLetter);
    }

    public void Clear()
    {
        tweener.Kill();
        tweener = null;
    }

    public void SetInfo(LevelProgressInfo info)
    {
        progressInfo = info;
    }

    public void StartGuide(List<LetterCell> boxs, bool isStart)
    {
        if (tweener != null)
        {
            // Finishes the previous animation before the step counter resets.
            tweener.Complete();
            tweener = null;
        }

        letterBoxes = boxs;
        guideStep = -1;

        if (isStart)
        {
            guideHand.gameObject.SetActive(true);
            MoveToNextGuideLetter(null);
        }
        else
        {
            guideHand.gameObject.SetActive(false);
        }
    }

    public void MoveToNextGuideLetter(AppEvent eve)
    {
        if (panel == null || guideHand == null)
        {
            return;
        }

        guideStep += 1;
        if (guideStep < progressInfo.Answer.Length)
        {
            panel.gameObject.SetActive(true);
            panel.alpha = 1;
            // If several cells hold the same letter, each becomes clickable and the hand ends on
            // the last match, since every match restarts the pulse.
            for (int i = 0; i < letterBoxes.Count; i++)
            {
                letterBoxes[i].Clickable = false;
                if (letterBoxes[i].Info.Letter == progressInfo.Letters[guideStep])
                {
                    letterBoxes[i].Clickable = true;
                    // The hand is placed on the matched box.
                    SetHandPosition(guideHand, i);
                    StartClickHand(guideHand);
                }
            }
        }
        else
        {
            HideGuide();
        }
    }

    private void HideGuide()
    {
        // Fades only when the panel is fully visible, so repeated calls during or after the fade
        // do nothing.
        if (panel.gameObject.activeSelf && panel.alpha == 1)
        {
            tweener.Kill();
            tweener = null;

            tweener = DOTween.Sequence();
            tweener.Append(panel.DOFade(0, 0.1f));
            tweener.OnComplete(() =>
            {
                for (int i = 0; i < letterBoxes.Count; i++)
                {
                    letterBoxes[i].Clickable = true;
                }
                panel.gameObject.SetActive(false);
            });
        }
    }

    private void SetHandPosition(Image hand, int index)
    {
        var rectTranform = letterBoxes[index].MyTransform;
        // Places the hand one world unit right of and one below the cell's position.
        hand.rectTransform.position = rectTranform.position + new Vector3(1, -1);
    }

    private void StartClickHand(Image hand)
    {
        tweener.Kill();
        tweener = null;

        hand.gameObject.SetActive(true);
        hand.transform.SetAsLastSibling();
        hand.transform.localScale = Vector3.one;

        tweener = DOTween.Sequence();
        tweener.Append(hand.rectTransform.DOScale(0.8f, 0.5f));
        tweener.AppendInterval(0.2f);
        tweener.Append(hand.rectTransform.DOScale(1, 0.5f));
        // Loops forever: 0.5 s shrinking to 0.8 scale, a 0.2 s hold, then 0.5 s back to full size,
        // so 1.2 s per cycle.
        tweener.SetLoops(-1);
    }
}
