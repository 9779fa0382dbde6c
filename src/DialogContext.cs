using UnityEngine;

/// <summary>
/// A class which represent all information of a dialog,
/// you can inherit it to customize a context for your own dialog.
/// </summary>
public class DialogContext
{
    public DialogContext(string from = null)
    {
        From = from;
    }
    public string From
    {
        get;
        protected set;
    }

    /// <summary>
    /// Sets the name of from.
    /// </summary>
    public void SetFrom(string from)
    {
        this.From = from;
    }
}
