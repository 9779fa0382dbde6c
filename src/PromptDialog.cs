/*
 * Dialog with one close button that appears through a flash transition and, once closed, sends the
 * user back to the gift code dialog. Its button listener exists only between Initialize and
 * WillClose.
 */
using Core.Event;
using UnityEngine;
using UnityEngine.UI;

public class PromptDialog : DialogBase<DialogContext>
{

    [SerializeField] private Button closeBtn;
    

    public override DialogType DialogType
    {
        get { return DialogType.PromptDialog; }
    }

    /// <summary>
    /// Initialize UI Dialog.
    /// </summary>
    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        InitialButton();
        canvasGroup.alpha = 0;
    }

    private void InitialButton()
    {
        closeBtn.onClick.AddListener(OnCloseClick);
    }

    protected override void DoOpenAction()
    {
        TransitionBase.DoTransition(TransitionType.Flash, () => { canvasGroup.alpha = 1; });
    }

    protected override void DoCloseAction()
    {
        TransitionBase.DoTransition(TransitionType.Flash, DidClose);
    }

    #region private methods

    protected override void WillClose()
    {
        RemoveAllButtonHandlers();
        base.WillClose();
    }

    private void RemoveAllButtonHandlers()
    {
        closeBtn.onClick.RemoveAllListeners();
        
    }

    private void OnCloseClick()
    {
        Close();
        SoundHelper.Button();
        // Reopens the gift code dialog as a stacked dialog with a null context.
        DialogManager.ShowDialog(DialogType.GiftCodeDialog, null, DialogShowOption.STACK);
        
        Reg.PlatformAPI.ReportEvent("PromptDialog", "close", string.Empty);
    }
    
    #endregion
}
