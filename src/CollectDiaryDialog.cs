/*
 * A dialog that starts hidden, fades in behind a blind transition and offers two buttons: close
 * shuts the dialog, and the coin button opens the shop dialog on top of it. Button listeners are
 * added in Initialize and removed in WillClose, so each open and close cycle adds them once. Each
 * click plays the button sound and reports an event under "collect_diary".
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectDiaryDialog : DialogBase<DialogContext>
{
	[SerializeField]
    private Button closeBtn;
	
	[SerializeField]
    private Button addCoinBtn;

	public override DialogType DialogType
	{
		get { return DialogType.CollectDialog; }
	}
	public override void Initialize(DialogContext context) {
        base.Initialize(context);

        InitialButton();

       
        // Alpha stays at zero until the open transition's callback sets it to one, so the dialog
        // cannot be seen before the transition runs.
        canvasGroup.alpha = 0f;
    }

    private void InitialButton()
    {
       closeBtn.onClick.AddListener(OnCloseClick);  
       addCoinBtn.onClick.AddListener(OnAddCoinClick);  
    }

    // Open transitions.
    protected override void DoOpenAction()
    {
        TransitionBase.DoTransition(TransitionType.Blind, () => {
            canvasGroup.alpha = 1f;
        });
    }

    // Close transition.
    protected override void DoCloseAction()
    {
        // DidClose runs only once the blind transition has finished.
        TransitionBase.DoTransition(TransitionType.Blind, DidClose);
    }

    protected override void WillClose()
    {
        RemoveAllButtonHandlers();

        base.WillClose();
    }

    private void RemoveAllButtonHandlers()
    {
        closeBtn.onClick.RemoveAllListeners();
        addCoinBtn.onClick.RemoveAllListeners();
    }
	
    private void OnCloseClick(){
        Close();
        SoundHelper.Button();
        Reg.PlatformAPI.ReportEvent("collect_diary","close",string.Empty);
    }

    private void OnAddCoinClick(){
        // The shop is shown with the STACK option, and this dialog is not closed here.
        DialogManager.ShowDialog(DialogType.ShopDialog,new DialogContext("game"),DialogShowOption.STACK);
		SoundHelper.Button();
        Reg.PlatformAPI.ReportEvent("collect_diary","click_shop",string.Empty);
    }
}
