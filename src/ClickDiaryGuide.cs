/*
 * Diary guide group: on level 13, and only while the guided_diary flag is unset, it shows
 * BlockLayer for 0.8 seconds and then moves to the next step. Step 1 lifts the diary button above
 * a tutorial mask with a hint text, and a click_diary_entry event at that step advances the guide
 * again.
 */
using Core.Event;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 日记引导
/// 第一步：点击日记
/// </summary>
public class ClickDiaryGuide : GuideObject {
	#region Serialize Fields
	[SerializeField] private Button DiaryButton;
	#endregion

	#region Public Properties.
	#endregion

	#region Private Properties
	#endregion

	public override string GroupKey {
		get {
			return "diary";
		}
	}

	#region Private Methods


	protected override void Awake() {
		base.Awake();
		Reg.EventBus.AddEventListener("click_diary_entry", OnDiaryClicked);
	}

	protected override void OnDestroy() {
		Reg.EventBus.RemoveEventListener("click_diary_entry", OnDiaryClicked);
		base.OnDestroy();
	}


	public override bool TryTriggerSelf() {
		// Returning true stops GuideManager.TriggerGuide at this guide. The flag is stored at
		// once, so every later call takes the else branch, which only redraws the current step.
		if (GameData.CurrentLevelOrder == 13 && !CPlayerPrefs.GetBool("guided_diary", false)) {
			CPlayerPrefs.SetBool("guided_diary", true);
			BlockLayer.Instance.Show();
			Timer.Schedule(0.8f, () => {
				BlockLayer.Instance.Hide();
				MoveNext();
			}, this);
			return true;
		} else {
			DoAction();
			return false;
		}
	}

	private void OnDiaryClicked(AppEvent evt) {
		// Step 1 is the step that waits for the click; clicks at any other step are ignored.
		if (guideRecord.StepId == 1) {
			MoveNext();
		}
	}

	#endregion

	#region Public Methods
	protected override void DoAction() {
		base.DoAction();
		switch (this.guideRecord.StepId) {
		case 1:
			SetElements(DiaryButton.gameObject);
			Show(DiaryButton.transform.position, 3, "You can click here to check the progress of diary collection.");
			break;
		default:
			break;
		}
	}
	#endregion
}
