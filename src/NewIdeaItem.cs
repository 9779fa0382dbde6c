/*
 * Handles the new-idea button: a click plays the button sound, opens the new-idea dialog with the
 * current level and the STACK option, and logs the click twice.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///   RefreshNewIdea当前一行
/// </summary>
public class NewIdeaItem : MonoBehaviour
{
    public RectTransform MyTransform;

    [SerializeField]
    private Button feedbackButton;

    public void OnFeedbackClicked()
    {
        SoundHelper.Button();
        int currentLevel = GameData.CurrentLevelOrder;
        DialogManager.ShowDialog(DialogType.NewIdeaDialog, new NewIdeaDialogContext(currentLevel, "shop"), DialogShowOption.STACK);
        Reg.PlatformAPI.ReportEvent("game_page", "new_idea", currentLevel.ToString());
        UserBehaviorUtil.TrackUserBehavior("main", "newidea", true);
    }
}
