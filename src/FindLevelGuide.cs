/// <summary>
/// find 引导
/// 第一步：提示如何找词
/// </summary>
public class FindLevelGuide : GuideObject{

	public override string GroupKey {
		get {
			return "find";
		}
	}

	#region Private Methods
	public override bool TryTriggerSelf() {
		// Advances on level 1, the first time only, with no block layer. Returning true keeps
		// GuideManager.TriggerGuide from trying later guides.
		if (GameData.CurrentLevelOrder == 1 && !CPlayerPrefs.GetBool("is_shown_find_guide", false)) {
			CPlayerPrefs.SetBool("is_shown_find_guide", true);
			MoveNext();
			return true;
		} else {
			DoAction();
			return false;
		}
	}
	#endregion

	#region Public Methods
	protected override void DoAction() {
		base.DoAction();
		switch (this.guideRecord.StepId) {
		case 1: {
				// Step 1 uses a stacked saying dialog rather than a mask, and the callback passed
				// to it moves to the next step.
				GuideSayingDialogContext ctx = new GuideSayingDialogContext("Click differences between two pictures to find the important clue.", () => {
					MoveNext();
				}, false);
				DialogManager.ShowDialog(DialogType.GuideSayingDialog, ctx, DialogShowOption.STACK);
				break;
			}
		default:
			break;
		}
	}
	#endregion
}
