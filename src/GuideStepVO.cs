/*
 * Serializable guide step with an Id, a ResetId and an end flag.
 */
using System;

[Serializable]
public struct GuideStepVO
{
	public int Id;
	public int ResetId;
	public bool IsEnd;
}
