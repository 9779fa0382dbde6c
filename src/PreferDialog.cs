/*
 * Asks the player whether they liked the level found through the context's LevelOrder. Initialize
 * looks up the level and wires the three buttons, and WillClose removes those listeners. Like
 * reports a like, closes and shows a thank-you toast. Dislike reports a dislike and opens a
 * feedback dialog without closing this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreferDialogContext : DialogContext
{
	public PreferDialogContext(int levelOrder, string from = null) : base(from)
	{
		LevelOrder = levelOrder;
	}

	public int LevelOrder { get; private set; }
}

public class PreferDialog : DialogBase<PreferDialogContext>
{
	public override DialogType DialogType => DialogType.PreferDialog;

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);

		// Both click handlers read the level id from this cached value.
		levelVo = GameData.GetLevelInfoByOrder(dialogContext.LevelOrder);
		dislikeButton.onClick.AddListener(OnDislikeClicked);
		likeButton.onClick.AddListener(OnLikeClicked);
		closeButton.onClick.AddListener(OnCloseClicked);
	}

	protected override void WillClose()
	{
		dislikeButton.onClick.RemoveAllListeners();
		likeButton.onClick.RemoveAllListeners();
		closeButton.onClick.RemoveAllListeners();

		base.WillClose();
	}

	private void OnDislikeClicked()
	{
		int levelId = levelVo.Id;
		// Ids of zero or below skip the dislike report, but the feedback dialog still opens with
		// that id.
		if (levelId > 0)
		{
			FeedbackUtils.Dislike(levelId.ToString());
		}
		var feedbackContext = new FeedbackDialogContext(levelId, "prefer");
		DialogManager.ShowDialog(DialogType.FeedbackDialog, feedbackContext);

		UserBehaviorUtil.TrackUserBehavior("feedback", "dislike");
	}

	private void OnLikeClicked()
	{
		SoundHelper.Button();

		int levelId = levelVo.Id;
		// Same rule as dislike: only positive ids are reported, but the dialog closes and the
		// toast shows either way.
		if (levelId > 0)
		{
			FeedbackUtils.Like(levelId.ToString());
		}

		Close();
		Reg.PlatformAPI.ShowToast("Thank you for your feedback!");

		UserBehaviorUtil.TrackUserBehavior("feedback", "like");
	}

	private void OnCloseClicked()
	{
		SoundHelper.Button();
		Close();

		UserBehaviorUtil.TrackUserBehavior("feedback", "close");
	}

	[SerializeField]
	private Button dislikeButton;

	[SerializeField]
	private Button likeButton;

	[SerializeField]
	private Button closeButton;

	private LevelVO levelVo;
}
