/// <summary>
/// 引导记录
/// </summary>
[System.Serializable]
public class GuideRecord {
	public string GroupKey;
	/// <summary>
	/// Step ids at or above the group's EndStepId mean the tutorial is finished.
	/// </summary>
	public int StepId;
}
