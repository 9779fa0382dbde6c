/*
 * Base class for one guide group. Awake reads the group definition and the shared progress record
 * from GuideManager and registers the component. Subclasses decide when to start in TryTriggerSelf
 * and draw the current step in DoAction. MoveNext, MoveToStep and MoveToEnd change the step and
 * save it, and on reaching the end they start the group named by NextKey. Steps that point at UI
 * pass those objects to SetElements and open a tutorial dialog, and OnAttach and OnDetach lift
 * them above the mask and put them back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 引导组件
/// </summary>
public abstract class GuideObject : MonoBehaviour, IGuideObject {
	#region Public Properties

	[HideInInspector]
	public GuideGroupVO GroupVo;

	#endregion

	#region Protected Properties.
	/// <summary>
	/// This is the same instance GuideManager keeps for the group, so changes made here are what
	/// its completion check sees.
	/// </summary>
	protected GuideRecord guideRecord;
	protected DialogBase dialog = null;
	protected List<GameObject> elements = new List<GameObject>();

	#endregion

	#region Private Properties.
	// The Canvas and GraphicRaycaster components that AttachElement added; DetachElement removes
	// only these.
	private static readonly List<Component> addedComponents = new List<Component>();
	#endregion

	public abstract string GroupKey { get; }

	#region Protected Methods
	protected virtual void Awake() {
		GroupVo = GuideManager.GetGroup(GroupKey);
		guideRecord = GuideManager.GetGuideRecord(GroupKey);
		GuideManager.Register(GroupKey, this);
	}

	protected virtual void OnDestroy() {

	}

	/// <summary>
	/// The default only redraws the current step and never claims the trigger.
	/// </summary>
	public virtual bool TryTriggerSelf() {
		DoAction();
		return false;
	}

	void TriggerNext() {
		var nextGuideObj = GuideManager.Get(GroupVo.NextKey);
		if (null != nextGuideObj) {
			// A registered next guide starts only if it has not begun (step 0 or less) and is not
			// complete; MoveNext then draws its first step.
			if (nextGuideObj.guideRecord.StepId <= 0 && !nextGuideObj.IsCompleted()) {
				nextGuideObj.MoveNext();
			}
		} else if (!string.IsNullOrEmpty(GroupVo.NextKey)) {
			var nextRecord = GuideManager.GetGuideRecord(GroupVo.NextKey);
			if (null != nextRecord) {
				var nextGroupVo = GuideManager.GetGroup(GroupVo.NextKey);
				if (nextRecord.StepId <= 0) {
					if (nextRecord.StepId < nextGroupVo.EndStepId) {
						var nextGuideDataStep = nextGroupVo.GetNextStep(nextRecord.StepId);
						nextRecord.StepId = nextGuideDataStep.Id;
						GuideManager.SaveGuideRecord(GroupVo.NextKey, nextRecord, true);
					}
				}
			}
		}
	}


	protected bool IsCompleted() {
		return guideRecord.StepId >= GroupVo.EndStepId;
	}

	protected void MoveToEnd() {

		if (!IsCompleted()) {
			guideRecord.StepId = GroupVo.EndStepId;
			GuideManager.SaveGuideRecord(GroupKey, guideRecord, true);
			if (GroupVo.HasNext()) {
				TriggerNext();
			}
		}
	}

	protected void MoveNext() {
		if (!IsCompleted()) {
			var nextGuideDataStep = GroupVo.GetNextStep(guideRecord.StepId);
			// The step is saved before DoAction runs, so the step drawn is the new one.
			this.guideRecord.StepId = nextGuideDataStep.Id;
			GuideManager.SaveGuideRecord(GroupKey, guideRecord, true);
			DoAction();
			if (nextGuideDataStep.IsEnd && GroupVo.HasNext()) {
				TriggerNext();
			}
		}
	}

	protected void MoveToStep(int stepId) {
		if (!IsCompleted()) {
			// stepId is used as given; the group definition is consulted only afterwards, to test
			// for the end step.
			this.guideRecord.StepId = stepId;
			GuideManager.SaveGuideRecord(GroupKey, guideRecord, true);
			DoAction();
			// The chain follows once the step moved to is the end step, as in MoveNext.
			var guideDataStep = GroupVo.GetStep(guideRecord.StepId);
			if (guideDataStep.IsEnd && GroupVo.HasNext()) {
				TriggerNext();
			}
		}
	}

	protected virtual void DoAction() {
		// The field is cleared before OnClose runs, so a subclass that calls this first leaves no
		// dialog from the previous step open.
		var oldDialog = dialog;
		dialog = null;
		if (null != oldDialog) {
			oldDialog.OnClose();
			oldDialog = null;
		}
	}

	#endregion

	#region Public Methods
	public void Show(Vector3 maskPosition, float maskScaleValue = 3f, string content = "") {
		Show(maskPosition, null, null, maskScaleValue, content);
	}
	public void ShowWithTarget(Vector3 maskPosition, Vector3? target, float maskScaleValue = 3f, string content = null) {
		Show(maskPosition, target, null, maskScaleValue, null);
	}

	public void ShowWithHandPostion(Vector3 maskPosition, Vector3? handPosition, float maskScaleValue = 3f, string content = null) {
		Show(maskPosition, null, handPosition, maskScaleValue, null);
	}

	public void Show(Vector3 maskPosition, Vector3? target, Vector3? handPosition, float maskScaleValue = 3f, string content = null) {
		var guideDialogContext = new GuideTutorialDialogContext(this, maskPosition, handPosition, target, maskScaleValue, content);
		// Each call stacks a new tutorial dialog built around this guide, the mask position, and
		// the optional target and hand position.
		DialogManager.ShowDialog(DialogType.GuideTutorialDialog, guideDialogContext, DialogShowOption.STACK);
	}

	/// <summary>
	/// This replaces the objects to lift; they are attached only once a dialog calls OnAttach.
	/// </summary>
	public void SetElements(params GameObject[] value) {
		elements.Clear();
		elements.AddRange(value);
	}
	#endregion

	#region IGuideObject
	public void OnAttach(DialogBase value) {
		this.dialog = value;
		AttachAllElements();

	}
	public void OnDetach() {
		DetachAllElements();
	}

	void AttachAllElements() {
		foreach (GameObject target in elements) {
			if (null != target) {
				AttachElement(target);
			}
		}
	}

	void DetachAllElements() {
		foreach (GameObject target in elements) {
			if (null != target) {
				DetachElement(target);
			}
		}
		elements.Clear();
	}

	public static void AttachElement(GameObject target) {
		Canvas canvas = target.GetComponent<Canvas>();
		if (null == canvas) {
			canvas = target.AddComponent<Canvas>();
			addedComponents.Add(canvas);
			// An existing Canvas is left as it is, and DetachElement keeps it.
			canvas.overrideSorting = true;
			canvas.sortingLayerName = "UIGuide";
		}
		GraphicRaycaster graphicRaycaster = target.GetComponent<GraphicRaycaster>();
		if (null == graphicRaycaster) {
			// The added GraphicRaycaster lets the lifted element keep receiving clicks on its own
			// canvas.
			addedComponents.Add(target.AddComponent<GraphicRaycaster>());
		}

		// Scripts with a SetVisible method get false here and true on detach; objects without one
		// raise no error.
		target.SendMessage("SetVisible", false, SendMessageOptions.DontRequireReceiver);
	}

	public static void DetachElement(GameObject target) {
		// The GraphicRaycaster goes first because it requires a Canvas, and Unity will not remove
		// a Canvas while one is present. DestroyImmediate removes both within the same frame.
		var graphicRaycaster = target.GetComponent<GraphicRaycaster>();
		if (null != graphicRaycaster && addedComponents.Remove(graphicRaycaster)) {
			GameObject.DestroyImmediate(graphicRaycaster);
		}

		var canvas = target.GetComponent<Canvas>();
		if (null != canvas && addedComponents.Remove(canvas)) {
			GameObject.DestroyImmediate(canvas);
		}

		target.SendMessage("SetVisible", true, SendMessageOptions.DontRequireReceiver);
	}
	#endregion
}
