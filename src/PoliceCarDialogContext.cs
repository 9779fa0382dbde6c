/*
 * Carries one text; PlotDialog fills it with the story's transition text.
 */
using DG.Tweening;
using UnityEngine.UI;

public class PoliceCarDialogContext : DialogContext
{
    public string text;

    public PoliceCarDialogContext() : base(null)
    {
    }
}
