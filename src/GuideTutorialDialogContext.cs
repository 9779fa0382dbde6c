/*
 * Holds the settings for one tutorial step. These are the guide object, the mask position and its
 * scale (3 by default), an optional hand position, an optional target, and text that defaults to
 * empty. All values are set once in the constructor and are read-only from outside.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideTutorialDialogContext : DialogContext
{
	/// <summary>
	/// handPosition has no default and must always be passed, though it may be null. target is null
	/// when omitted.
	/// </summary>
	public GuideTutorialDialogContext(IGuideObject obj, Vector3 maskPosition, Vector3? handPosition, Vector3? target = null, float maskScaleValue = 3f,string text = "") : base(null)
	{
		this.Object = obj;
        this.MaskPosition = maskPosition;
        this.MaskScaleValue = maskScaleValue;
        this.HandPosition = handPosition;
        this.Target = target;
        this.content = text;
	}

    public IGuideObject Object { get; private set; }
    public Vector3 MaskPosition { get; private set; }
    public float MaskScaleValue { get; private set; }
    public Vector3? Target { get; private set; }
    public Vector3? HandPosition { get; private set; }
    public string content { get; private set; }
}
