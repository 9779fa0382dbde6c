/*
 * Shows a feedback form for one level, with a word field and an optional name field. Initialize
 * fills in the name stored under "feedback_user_name" and wires both buttons. Submitting stores
 * the name, sends the word only when it is non-blank and the level id is positive, closes the
 * dialog and shows a thank-you toast. WillClose removes the button listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FeedbackDialogContext : DialogContext
{
    public FeedbackDialogContext(int levelId, string from = null) : base(from) 
    {
        LevelId = levelId;
    }

    public int LevelId { get; private set; }
}

public class FeedbackDialog : DialogBase<FeedbackDialogContext> 
{
    [SerializeField]
    private InputField wordInputField;

    [SerializeField]
    private InputField nameInputField;

    [SerializeField]
    private Button submitButton;

    [SerializeField]
    private Button closeButton;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.FeedbackDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // Only a non-empty stored name is copied in, so a first-time player sees the field's
        // default content.
        var userName = CPlayerPrefs.GetString("feedback_user_name",null);
        if (!string.IsNullOrEmpty(userName)) {
            nameInputField.text = userName;
        }

        // click listeners
        submitButton.onClick.AddListener(OnSubmitClicked);
        closeButton.onClick.AddListener(OnCloseClicked);
    }

    protected override void WillClose()
    {
        submitButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    private void OnSubmitClicked() 
    {
        SoundHelper.Button();

        var word = wordInputField.text;
        var userName = this.nameInputField.text;
        // A whitespace-only name is saved as empty, so it is not filled back into the field when
        // the dialog next opens.
        if (IsInvalid(userName)) userName = string.Empty;

        // caching user name
        CPlayerPrefs.SetString("feedback_user_name", userName);
        CPlayerPrefs.Save();
    
        // A blank word skips sending, but the name is still saved above and the toast still
        // appears.
        if(!IsInvalid(word)) {
            var levelId = dialogContext.LevelId;
            // Level ids of zero or below are never sent.
            if (levelId > 0) {
                FeedbackUtils.Feedback(levelId.ToString(), userName, word);
            }
        }

        // close
        Close();

        // toast
        Reg.PlatformAPI.ShowToast("Thank you for your feedback!");
    }

    private bool IsInvalid(string text)
    {
        // Both null and whitespace-only text count as invalid; for example "   " trims to "" and
        // is rejected.
        return string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Trim());
    }

    public void OnCloseClicked()
    {
        SoundHelper.Button();
        Close();
    }
}
