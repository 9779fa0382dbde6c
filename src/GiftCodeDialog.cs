/*
 * Dialog that takes a gift code, sends it for verification and waits for the "gift_code_completed"
 * event before closing or allowing another try. Initialize registers the event listener and button
 * handlers, and WillClose removes them, so they live only while the dialog is open. The check
 * button stays disabled from submission until a result arrives. requestCode holds the submitted
 * code so it can be reported on success.
 */
using System;
using Core.Event;
using UnityEngine;
using UnityEngine.UI;

public class GiftCodeDialog : DialogBase<DialogContext>
{
    private string requestCode;

    [SerializeField] private Button closeBtn;
    [SerializeField] private Button checkBtn;
    [SerializeField] private InputField codeInputField;

    public override DialogType DialogType
    {
        get { return DialogType.GiftCodeDialog; }
    }

    /// <summary>
    /// Initialize UI Dialog.
    /// </summary>
    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        InitialButton();
        // Kept invisible until the open transition's callback sets alpha to 1.
        canvasGroup.alpha = 0;
        Reg.EventBus.AddEventListener("gift_code_completed", OnGiftCodeCompleted);
    }

    private void InitialButton()
    {
        closeBtn.onClick.AddListener(OnCloseClick);
        checkBtn.onClick.AddListener(OnCheckClick);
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
        Reg.EventBus.RemoveEventListener("gift_code_completed", OnGiftCodeCompleted);
        RemoveAllButtonHandlers();
        base.WillClose();
    }

    private void RemoveAllButtonHandlers()
    {
        closeBtn.onClick.RemoveAllListeners();
        checkBtn.onClick.RemoveAllListeners();
    }

    private void OnCloseClick()
    {
        SoundHelper.Button();
        Close();
        Reg.PlatformAPI.ReportEvent("GiftCodeDialog", "close", string.Empty);
    }

    private void OnCheckClick()
    {
        // Because of the trim, input made only of spaces becomes empty and is rejected by
        // IsInvalid.
        string code = codeInputField.text.Trim();

        if (IsInvalid(code))
        {
            Reg.PlatformAPI.ShowToast("Please enter correct gift code.");
            return;
        }

        // Disabled before the request so repeated taps cannot send the code again while it is
        // pending.
        checkBtn.interactable = false;

        if (Reg.PlatformAPI.TryVerifyGiftCode(code))
        {
            requestCode = code;
            LoadingDialog.StartLoading();
        }
        else
        {
            // TryVerifyGiftCode returned false and no loading was started, so the button is
            // re-enabled here instead of in OnGiftCodeCompleted.
            checkBtn.interactable = true;
            Reg.PlatformAPI.ShowToast("Network error.");
        }
    }

    private bool IsInvalid(string value)
    {
        return string.IsNullOrEmpty(value);
    }

    private void OnGiftCodeCompleted(AppEvent evt)
    {
        // Ends the loading started at submission, whatever the status.
        LoadingDialog.EndLoading();
        GiftCodeResponse response = evt.GetValue<GiftCodeResponse>();
        switch (response.status)
        {
            case GiftCodeResponse.Status.Ok:
                Reg.PlatformAPI.ReportEvent("gift_code", "success_callback", requestCode);
                Close();
                break;
            // Any status other than Ok keeps the dialog open and lets the user try again.
            default:
                checkBtn.interactable = true;
                break;
        }

        requestCode = null;
    }
    #endregion
}
