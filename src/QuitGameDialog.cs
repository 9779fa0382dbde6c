/*
 * Confirms quitting the game. Close and play-on both just close the dialog and differ only in the
 * tracked action. Yes closes it immediately and calls Application.Quit. Listeners added in
 * Initialize are removed in WillClose.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitGameDialog : DialogBase<DialogContext>
{
	public override DialogType DialogType => DialogType.QuitGameDialog;

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);

		closeButton.onClick.AddListener(OnCloseClicked);
		yesButton.onClick.AddListener(OnYesClicked);
		playOnButton.onClick.AddListener(OnPlayOnClicked);
	}

	protected override void WillClose()
	{
		closeButton.onClick.RemoveAllListeners();
		yesButton.onClick.RemoveAllListeners();
		playOnButton.onClick.RemoveAllListeners();

		base.WillClose();
	}

	private void OnCloseClicked()
	{
		Close();

		UserBehaviorUtil.TrackUserBehavior("quit_dialog", "close");
	}

	private void OnPlayOnClicked()
	{
		Close();

		UserBehaviorUtil.TrackUserBehavior("quit_dialog", "play_on");
	}

	private void OnYesClicked()
	{
		// Skips the animated close, since the application quit request follows at once.
		CloseImmediate();
		Application.Quit();

		UserBehaviorUtil.TrackUserBehavior("quit_dialog", "quit");
	}

	[SerializeField]
	private Button closeButton;

	[SerializeField]
	private Button yesButton;

	[SerializeField]
	private Button playOnButton;
}
