/*
 * Hint guide group: on level 9, and only while the used_hint flag is unset, it shows BlockLayer
 * for 0.8 seconds and then moves on. Step 1 lifts the hint button above a tutorial mask with a
 * hint text, and a click_hint event at that step advances the guide.
 */
using Core.Event;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 使用提示引导
/// 第一步：展示提示按钮
/// </summary>
public class UseHintGuide : GuideObject {
	#region Serialize Fields
	[SerializeField] private Button hintButton;
	#endregion

	#region Public Properties.
	#endregion

	#region Private Properties
	#endregion

	public override string GroupKey {
		get {
			return "hint";
		}
	}

	#region Private Methods
	protected override void Awake() {
		base.Awake();
		Reg.EventBus.AddEventListener("click_hint", OnHintClicked);
	}

	protected override void OnDestroy() {
		Reg.EventBus.RemoveEventListener("click_hint", OnHintClicked);
		base.OnDestroy();
	}

	public override bool TryTriggerSelf() {
		// Returning true stops GuideManager.TriggerGuide here. The flag is set at once, so later
		// calls only redraw the current step.
		if (GameData.CurrentLevelOrder == 9 && !CPlayerPrefs.GetBool("used_hint", false)) {
			CPlayerPrefs.SetBool("used_hint", true);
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

	private void OnHintClicked(AppEvent evt) {
		// Only step 1 waits for the hint click; other steps ignore it.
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
			SetElements(hintButton.gameObject);
			Show(hintButton.transform.position, 3, "Hint can help you get a right letter.");
			break;
		default:
			break;
		}
	}
	#endregion
}
