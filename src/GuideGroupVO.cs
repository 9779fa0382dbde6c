using System;
using System.Collections.Generic;

/// <summary>
/// One tutorial: its steps in order of Id, the step that ends it, and the group chained after it.
/// </summary>
[Serializable]
public class GuideGroupVO
{
	public string Key;
	public string NextKey;
	public List<GuideStepVO> Steps;
	public int EndStepId;

	/// <summary>
	/// An unknown id gives a default step (Id 0, ResetId 0).
	/// </summary>
	public GuideStepVO GetStep(int id)
	{
		foreach (var step in Steps)
		{
			if (step.Id == id)
			{
				return step;
			}
		}
		return default(GuideStepVO);
	}

	/// <summary>
	/// The first step with a larger Id; past the last step, the last step again.
	/// </summary>
	public GuideStepVO GetNextStep(int currentId)
	{
		foreach (var step in Steps)
		{
			if (step.Id > currentId)
			{
				return step;
			}
		}
		return Steps[Steps.Count - 1];
	}

	public bool HasNext()
	{
		return !string.IsNullOrEmpty(NextKey);
	}
}
