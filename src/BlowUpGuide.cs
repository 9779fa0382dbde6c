/*
 * Runs a two-step guide. Step 0 waits for a trigger_blowup event, marks the bomb guide done, shows
 * the block layer for 0.8 seconds and then advances. Step 1 shows a saying dialog whose callback
 * advances again.
 */
using Core.Event;
using DG.Tweening;
using UnityEngine;

public class BlowUpGuide : GuideObject
{
	public override string GroupKey { get { return "blow_up"; } }

	protected override void Awake()
	{
		base.Awake();
		Reg.EventBus.AddEventListener("trigger_blowup", OnTriggerBlowUp);
	}

	protected override void OnDestroy()
	{
		Reg.EventBus.RemoveEventListener("trigger_blowup", OnTriggerBlowUp);
		base.OnDestroy();
	}

	private void OnTriggerBlowUp(AppEvent evt)
	{
		// Events arriving at any later step are ignored.
		if (guideRecord.StepId == 0)
		{
			UserStrategy.DoneBombGuide();

			BlockLayer.Instance.Show();
			Timer.Schedule(0.8f, () =>
			{
				BlockLayer.Instance.Hide();
				MoveNext();
			}, this);
		}
	}

	protected override void DoAction()
	{
		base.DoAction();

		switch (guideRecord.StepId)
		{
			// Step 0 has no action of its own; it advances only from OnTriggerBlowUp.
			case 0:
				break;

			case 1:
				GuideSayingDialogContext context = new GuideSayingDialogContext("Great! You find unuseful letter, blow-up!", () =>
				{
					MoveNext();
				}, false);

				DialogManager.ShowDialog(DialogType.GuideSayingDialog, context, DialogShowOption.STACK);
				break;
		}
	}
}
