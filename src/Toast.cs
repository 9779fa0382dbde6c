/*
 * Shows a short message that closes itself 1.5 seconds after each UpdateToast. UpdateToast sets
 * the text and callback and restarts the single timer coroutine, which calls Close when it ends.
 * The close tween then calls DidClose and the stored callback once. Both tweens use DialogBase's
 * shared tweener with SetUpdate(true), so they ignore Time.timeScale.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Toast: DialogBase
{
    [SerializeField]
    private Text toastText;
    private Action dismissCallback;
    private const float DefaultAutoDismissDuration = 1.5f;
    private Coroutine coroutine;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.Toast;
        }
    }

    /// <summary>
    /// Calling again while shown replaces the callback and restarts the full 1.5 s wait.
    /// </summary>
    public void UpdateToast(string toast, Action callback = null)
    {
        toastText.text = toast;
        dismissCallback = callback;
        StartAutoDismiss(DefaultAutoDismissDuration);
    }

    private void StartAutoDismiss(float dismissTime)
    {
        // Only one timer runs at a time, and an older one is stopped so it cannot close the toast
        // early.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        coroutine = StartCoroutine(AutoDismiss(dismissTime));
    }

    IEnumerator AutoDismiss(float dismissTime)
    {
        yield return new WaitForSeconds(dismissTime);

        // Cleared before Close so a later restart does not stop a finished coroutine.
        coroutine = null;

        Close();
    }

    protected override void DoOpenAction()
    {
        canvasGroup.alpha = 0f;
        viewRectTransform.localScale = new Vector3(0.25f, 0.3f, 1f);

        tweener = DOTween.Sequence();
        // For 0.15 s it fades in while widening from 0.25 to full width at 0.3 height, then it
        // grows to full height over the next 0.15 s.
        tweener.Append(canvasGroup.DOFade(1f, 0.15f));
        tweener.Join(viewRectTransform.DOScale(new Vector3(1f, 0.3f, 1f), 0.15f));
        tweener.Append(viewRectTransform.DOScale(Vector3.one, 0.15f));
        tweener.SetUpdate(true);
    }

    protected override void DoCloseAction()
    {
        tweener.Kill();
        tweener = null;
        tweener = DOTween.Sequence();
        tweener.Join(viewRectTransform.DOScale(new Vector3(1f, 0.3f, 1f), 0.15f));
        tweener.Append(canvasGroup.DOFade(0f, 0.15f));
        tweener.Join(viewRectTransform.DOScale(new Vector3(0.25f, 0.3f), 0.15f));
        tweener.OnComplete(() =>
        {
            DidClose();
            // The callback is copied and cleared before it runs, so it fires once and a callback
            // stored by UpdateToast inside it is kept.
            Action tempCallback = dismissCallback;
            dismissCallback = null;
            if (tempCallback != null)
            {
                tempCallback();
                tempCallback = null;
            }
        });
        tweener.SetUpdate(true);

    }
}
