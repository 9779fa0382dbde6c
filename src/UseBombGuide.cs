/*
 * Bomb guide group: on level 5, and only while the done_bomb_click_guide flag is unset, it shows
 * BlockLayer for 0.8 seconds and then moves on. Step 1 lifts the bomb button above a tutorial mask
 * with a hint text, and a click_bomb event at that step advances the guide.
 */
using Core.Event;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 炸弹引导
/// 第一步：展示炸弹按钮
/// </summary>
public class UseBombGuide : GuideObject {
	#region Serialize Fields
	[SerializeField] private Button bombButton;
	#endregion

	#region Public Properties.
	#endregion

	#region Private Properties
	#endregion

	public override string GroupKey {
		get {
			return "bomb";
		}
	}

	#region Private Methods
	protected override void Awake() {
		base.Awake();
		Reg.EventBus.AddEventListener("click_bomb", OnBombClicked);
	}

	protected override void OnDestroy() {
		Reg.EventBus.RemoveEventListener("click_bomb", OnBombClicked);
		base.OnDestroy();
	}

	public override bool TryTriggerSelf() {
		// Returning true stops GuideManager.TriggerGuide here. The flag is set at once, so later
		// calls only redraw the current step.
		if (GameData.CurrentLevelOrder == 5 && !CPlayerPrefs.GetBool("done_bomb_click_guide", false)) {
			CPlayerPrefs.SetBool("done_bomb_click_guide", true);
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

	private void OnBombClicked(AppEvent evt) {
		// Only step 1 waits for the bomb click; other steps ignore it.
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
			SetElements(bombButton.gameObject);
			Show(bombButton.transform.position, 3, "Bomb can help you to remove the unuseful letters.");
			break;
		default:
			break;
		}
	}
	#endregion
}
