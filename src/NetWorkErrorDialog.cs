/*
 * Dialog with one close button that fades in through a flash transition. Closing it reopens the
 * gift code dialog on the stack, so the user goes back to entering a code. The button listener is
 * added in Initialize and removed in WillClose.
 */
using Core.Event;
using UnityEngine;
using UnityEngine.UI;

public class NetWorkErrorDialog : DialogBase<DialogContext>
{

    [SerializeField] private Button closeBtn;
    

    public override DialogType DialogType
    {
        get { return DialogType.NetWorkErrorDialog; }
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
        // Stacked with a null context, so the gift code dialog opens fresh on top.
        DialogManager.ShowDialog(DialogType.GiftCodeDialog, null, DialogShowOption.STACK);
        Reg.PlatformAPI.ReportEvent("NetWorkErrorDialog", "close", string.Empty);
    }
    
    #endregion
}
