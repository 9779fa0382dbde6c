/*
 * Keeps at most one loading dialog through a static instance that Awake sets and OnDestroy or
 * EndLoading clears. StartLoading asks DialogManager to show it only while no instance exists, and
 * EndLoading closes it at once. It has no open animation and reports itself as not closable.
 */
using DG.Tweening;
using UnityEngine;

public class LoadingDialog : DialogBase
{
    private static LoadingDialog instance;
  
    public static void StartLoading()
    {
        if (null == instance)
        {
            DialogManager.ShowDialog(DialogType.LoadingDialog, null, DialogShowOption.STACK);
        }
    }

    public static void EndLoading()
    {
        if (null != instance)
        {
            instance.CloseImmediate();
            instance = null;
        }
    }

    public override DialogType DialogType
    {
        get
        {
            return DialogType.LoadingDialog;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    protected override void DoOpenAction()
    {
    }

    public override bool Closable()
    {
        return false;
    }
}
