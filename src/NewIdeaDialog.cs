/*
 * Collects an idea text and an email for the level in the context, and remembers the email in
 * CPlayerPrefs between openings. Initialize prefills the email and hooks both buttons; submitting
 * saves the email, sends feedback when allowed, closes and shows a thank-you toast; WillClose
 * unhooks the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;

public class NewIdeaDialogContext : DialogContext
{
    /**
	 * 反馈时游戏所处的关卡，如"123"
	 */
    public int LevelId
    {
        get;
        private set;
    }

    public NewIdeaDialogContext(int levelId, string from = null)
        : base(from)
    {
        LevelId = levelId;
    }
}

public class NewIdeaDialog : DialogBase<NewIdeaDialogContext>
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
            return DialogType.NewIdeaDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        //读取本地保存的邮箱
        var email = CPlayerPrefs.GetString("feedback_user_email", null);
        // The stored value defaults to null and is applied only when non-empty; otherwise the
        // field is left as it is.
        if (!string.IsNullOrEmpty(email))
        {
            nameInputField.text = email;
        }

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
        var name = nameInputField.text;
        // A blank or whitespace-only email is saved as an empty string, overwriting any stored
        // one.
        if (IsInvalid(name))
        {
            name = string.Empty;
        }
        //保存邮箱
        CPlayerPrefs.SetString("feedback_user_email", name);
        CPlayerPrefs.Save();
        // Feedback is sent only for non-blank text and a LevelId above zero; the dialog still
        // closes and thanks the player.
        if (!IsInvalid(word))
        {
            var levelId = dialogContext.LevelId;
            if (levelId > 0)
            {
                FeedbackUtils.NewIdeaFeedback(levelId.ToString(), name, word);
            }
        }

        Close();

        Reg.PlatformAPI.ShowToast("Thank you for your feedback!");
    }

    private bool IsInvalid(string text)
    {
        // The null check comes first so Trim never runs on null; "   " trims to empty and counts
        // as invalid.
        return string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Trim());
    }

    public void OnCloseClicked()
    {
        SoundHelper.Button();
        Close();
    }


}
