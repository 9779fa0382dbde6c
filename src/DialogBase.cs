using UnityEngine;
using System;
using DG.Tweening;

/// <summary>
/// Base for every dialog: it owns the open and close animations and reports open, close and replace
/// to DialogManager through the three callbacks.
/// </summary>
public abstract class DialogBase : MonoBehaviour
{
    /// <summary>
    /// The callback which is called after the dialog opened.
    /// </summary>
    public Action<DialogBase> OnOneDialogOpenedCallback;
    /// <summary>
    /// The callback which is called after the dialog closed.
    /// </summary>
    public Action<DialogBase> OnOneDialogClosedCallback;
    /// <summary>
    /// The callback which is called after the dialog replaced.
    /// </summary>
    public Action<DialogBase> OnOneDialogReplacedCallback;

    /// <summary>
    /// The name of the soring layer.
    /// </summary>
    [SerializeField]
    protected string sortingLayerName;
    [SerializeField]
    protected GameObject mainPanel;
    [SerializeField]
    protected CanvasGroup canvasGroup;
    [SerializeField]
    protected RectTransform viewRectTransform;

    protected Vector3 originViewScaleValue;

    /// <summary>
    /// The animation object of the dialog.
    /// </summary>
    protected Sequence tweener;

    /// <summary>
    /// The dialog type, each type must be unique, we use it to describe a dialog.
    /// </summary>
    /// <value>The type of the dialog.</value>
    public abstract DialogType DialogType { get; }



    /// <summary>
    /// Call the function AFTER the dialog 's GameObject instantiated.
    /// </summary>
    /// <param name="context">Context.</param>
    public virtual void Initialize(DialogContext context)
    {
        Canvas canvas = GetComponent<Canvas>();
        // Needs a Canvas component on the same GameObject; without one, GetComponent returns null
        // and this line throws.
        canvas.worldCamera = Camera.main;
        if (string.IsNullOrEmpty(sortingLayerName))
        {
            // An empty sortingLayerName in the inspector falls back to the "UI" layer.
            canvas.sortingLayerName = "UI";
        }
        else
        {
            canvas.sortingLayerName = sortingLayerName;
        }
        BroadcastMessage("OnCreate", SendMessageOptions.DontRequireReceiver);
        if (null != viewRectTransform)
        {
            // The scale captured here is where the open animation grows to, so it must be read
            // before DoOpenAction changes the scale.
            originViewScaleValue = viewRectTransform.localScale;
        }
        else
        {
            originViewScaleValue = Vector3.one;
        }

    }

    /// <summary>
    /// The function, which is called after the dialog opened.
    /// </summary>
    public virtual void OnOpen()
    {
        if (OnOneDialogOpenedCallback != null)
        {
            OnOneDialogOpenedCallback(this);
        }
        DoOpenAction();
    }
    /// <summary>
    /// The function, which is called when app press the ESC key to close a dialog.
    /// </summary>
    public virtual bool ShouldCloseOnEscape()
    {
        return true;
    }

    /// <summary>
    /// Determines whether the dialog can be closed.
    /// </summary>
    /// <returns><c>true</c>, if should be able to close, <c>false</c> otherwise.</returns>
    public virtual bool Closable()
    {
        return true;
    }

    /// <summary>
    /// The function, which is called after the dialog restored.
    /// </summary>
    public virtual void OnRestore()
    {
    }
    /// <summary>
    /// The function, which is called after the dialog hided.
    /// </summary>
    public virtual void OnHide()
    {

    }
    /// <summary>
    /// The function, which is called after the dialog replaced.
    /// </summary>
    public virtual void OnReplace()
    {
        // Replace runs the same steps as Close, but reports through the replaced callback, so the
        // manager drops the dialog without restoring the one beneath.
        WillClose();
        if (OnOneDialogReplacedCallback != null)
        {
            OnOneDialogReplacedCallback(this);
        }
        DoCloseAction();
    }
    /// <summary>
    /// The function, which is called after the dialog closed.
    /// </summary>
    public virtual void OnClose()
    {
        Close();
    }

    protected void Close()
    {
        WillClose();
        if (OnOneDialogClosedCallback != null)
        {
            OnOneDialogClosedCallback(this);
        }
        DoCloseAction();
    }
    /// <summary>
    /// Close the dialog immediately, no close animation supported.
    /// </summary>
    public virtual void CloseImmediate()
    {
        WillClose();
        if (OnOneDialogClosedCallback != null)
        {
            OnOneDialogClosedCallback(this);
        }
        // Skips the close tween and destroys at once; the closed callback still fires so the
        // manager's stack stays consistent.
        DidClose();
    }

    protected virtual void WillClose()
    {
    
    }
    /// <summary>
    /// The function, which is called when app press the ESC key to close a dialog.
    /// </summary>
    public virtual void OnEscapeClose()
    {
        OnClose();
    }

    /// <summary>
    /// Finishes closing the dialog and destroys it.
    /// </summary>
    protected virtual void DidClose()
    {
        tweener.Kill(false);
        tweener = null;

        if (OnOneDialogOpenedCallback != null)
        {
            OnOneDialogOpenedCallback = null;

        }

        if (OnOneDialogClosedCallback != null)
        {
            OnOneDialogClosedCallback = null;

        }

        if (OnOneDialogReplacedCallback != null)
        {
            OnOneDialogReplacedCallback = null;

        }

        DestroySelf();
    }

    /// <summary>
    /// Does the open animation for dialog 's open animation.
    /// </summary>
    protected virtual void DoOpenAction()
    {
        canvasGroup.alpha = 0;
        // Vector3.forward means x and y are zero, so the view starts invisible in 2D before
        // scaling up to originViewScaleValue.
        viewRectTransform.localScale = Vector3.forward;
        tweener = DOTween.Sequence();
        tweener.Append(canvasGroup.DOFade(1, 0.15f));
        tweener.Join(viewRectTransform.DOScale(originViewScaleValue, 0.5f).SetEase(Ease.OutBack));
        // SetUpdate(true) runs on unscaled time, so dialogs animate even while Time.timeScale is
        // 0.
        tweener.SetUpdate(true);
    }


    /// <summary>
    /// Does the close animation for dialog 's close animation.
    /// </summary>
    protected virtual void DoCloseAction()
    {
        tweener = DOTween.Sequence();
        // DidClose is hooked to the 0.1s fade, not the 0.15s scale; the object is destroyed before
        // the scale tween finishes.
        tweener.Append(canvasGroup.DOFade(0, 0.1f))
            .OnComplete(DidClose);
        tweener.Join(viewRectTransform.DOScale(0, 0.15f));
        tweener.SetUpdate(true);
    }

    private void DestroySelf()
    {
        if (null != gameObject)
        {
            GameObject.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Call this function manually to dispose the dialog when you don't need it any more, it's commonly
    /// executed in OnDestroy().
    /// </summary>
    public virtual void Dispose()
    {
        if (OnOneDialogOpenedCallback != null)
        {
            OnOneDialogOpenedCallback = null;

        }

        if (OnOneDialogClosedCallback != null)
        {
            OnOneDialogClosedCallback = null;

        }

        if (OnOneDialogReplacedCallback != null)
        {
            OnOneDialogReplacedCallback = null;

        }

        WillClose();

    }
}


/// <summary>
/// The dialog base class which can accective a context object when it initialized.
/// </summary>
public abstract class DialogBase<T> : DialogBase where T : DialogContext
{

    protected T dialogContext;

    public override void Initialize(DialogContext context)
    {
        // The cast gives null when the context is not a T; base.Initialize still runs.
        dialogContext = context as T;
        base.Initialize(context);
    }

    protected override void DidClose()
    {
        base.DidClose();
        dialogContext = null;
    }
}
