using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Core;
using System;

/// <summary>
/// Represents the option when we want to show a dialog.
/// </summary>
public enum DialogShowOption
{
    /// <summary>
    /// Show the dialog in stack, the fromer dialogs in stack will be paused.
    /// </summary>
    STACK,
    /// <summary>
    /// Show the dialog instead of the current dialog.
    /// </summary>
    REPLACE_CURRENT,
    /// <summary>
    /// The dialog will be shown as an individual dialog if and only if there's
    /// no other dialogs in stack. or, the dialog will be closed immediately.
    /// </summary>
    DONT_SHOW_IF_OTHERS_SHOWING,

    TOAST
}
/// <summary>
/// This class takes charge of managing and controling the dialogs.
/// </summary>
public class DialogManager
{

    /// <summary>
    /// The dialog queue.
    /// </summary>
    static private readonly List<DialogBase> dialogQueue = new List<DialogBase>();


    /// <summary>
    /// The dialog ready show.
    /// </summary>
    static private int topIndex = 0;

    static Toast toastObject;

    /// <summary>
    /// Shows the dialog and injects the context object.
    /// The dialog will be opend with current dialog by a specific option.
    /// You can implement your own ShowDialog function here for your purposes.
    /// </summary>
    /// <param name="dialogType">Dialog type.</param>
    /// <param name="context">Context.</param>
    /// <param name="option">Option.</param>
    static public void ShowDialog(DialogType dialogType, DialogContext context = null, DialogShowOption option = DialogShowOption.STACK)
    {
        // The prefab path is "Dialogs/" plus the enum name; if no prefab is found, nothing is
        // created and no error is raised.
        DialogBase prefab = Resources.Load<DialogBase>(string.Format("Dialogs/{0}", dialogType));
        if (prefab != null)
        {
            DialogBase dialogInstance = GameObject.Instantiate(prefab);
            dialogInstance.Initialize(context);
            ShowDialog(dialogInstance, option);
        }
    }

    static public void ShowToast(string toast,Action dismissCallback = null)
    {
        // Only one toast exists at a time; a new message while one is up updates it instead of
        // stacking a second.
        if(toastObject != null)
        {
            toastObject.UpdateToast(toast, dismissCallback);
        }
        else
        {
            Toast prefab = Resources.Load<Toast>(string.Format("Dialogs/{0}", "Toast"));
            if (prefab != null)
            {
                toastObject = GameObject.Instantiate(prefab);
                toastObject.Initialize(null);
                toastObject.UpdateToast(toast, dismissCallback);
                // The TOAST option leaves the current dialog untouched, so a toast sits over it
                // without hiding it.
                ShowDialog(toastObject, DialogShowOption.TOAST);
            }
        }
    }
    /// <summary>
    /// Shows a dialog instance with the given option.
    /// </summary>
    /// <param name="dialog">Dialog.</param>
    static private void ShowDialog(DialogBase dialog, DialogShowOption option = DialogShowOption.STACK)
    {
        if (null == dialog)
        {
            return;
        }
        DialogBase currentDialog = GetCurrentDialog();
        if (null != currentDialog)
        {
            switch (option)
            {
                case DialogShowOption.STACK:
                    {
                        // With STACK, the dialog below is only told it is hidden; it stays in the
                        // queue and is restored when the new one closes.
                        currentDialog.OnHide();
                        break;
                    }
                case DialogShowOption.REPLACE_CURRENT:
                    {
                        currentDialog.OnReplace();
                        break;
                    }
                case DialogShowOption.DONT_SHOW_IF_OTHERS_SHOWING:
                    {
                        // The new dialog was already instantiated and initialized, so it is closed
                        // here rather than just dropped; it never joined the queue.
                        dialog.OnClose();
                        return;
                    }
                case DialogShowOption.TOAST:
                    {
                        break;
                    }
                default:
                    {
                        dialog.OnClose();
                        return;
                    }
            }
        }
        int index = dialogQueue.FindIndex((x) =>
        {
            return x == dialog;
        });
        // Showing a dialog already in the queue moves it to the top and restores it, without a
        // second open or duplicate callbacks.
        if (index >= 0)
        {
            dialogQueue.RemoveAt(index);
            dialogQueue.Add(dialog);
            dialog.OnRestore();
        }
        else
        {
            ++topIndex;
            dialog.OnOneDialogOpenedCallback += OnOneDialogOpened;
            dialog.OnOneDialogClosedCallback += OnOneDialogClosed;
            dialog.OnOneDialogReplacedCallback += OnOneDialogReplaced;
            dialogQueue.Add(dialog);
            dialog.OnOpen();
        }
    }

    static public bool TryToCloseDialog()
    {
        if (dialogQueue.Count > 0)
        {
            DialogBase lastDialog = dialogQueue.Last();
            if (null != lastDialog && lastDialog.ShouldCloseOnEscape())
            {
                if(lastDialog.Closable())
                {
                    // Left in the queue: the closed callback removes it and restores the one below.
                    lastDialog.OnEscapeClose();
                }
                // Returns true even when Closable refuses, so Escape is consumed and the scene's
                // GoBack does not run.
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Can be called to clear all dialogs promptly.
    /// </summary>
    static public void Clear()
    {
        if (dialogQueue.Count > 0)
        {
            foreach (DialogBase currDialog in dialogQueue)
            {
                if (null != currDialog)
                {
                    // Dispose clears callbacks without destroying the GameObjects.
                    currDialog.Dispose();
                }
            }
            dialogQueue.Clear();
            topIndex = 0;
        }
    }

    /// <summary>
    /// Returns if some dialog is showing in screen.
    /// </summary>
    /// <returns><c>true</c>, if dialog is showing, <c>false</c> otherwise.</returns>
    static public bool IsDialogShowing()
    {
        return dialogQueue.Count > 0;
    }


    /// <summary>
    /// Determines whether is the specific type dialog showing.
    /// </summary>
    /// <returns><c>true</c> if is dialog showing the specified dialogType; otherwise, <c>false</c>.</returns>
    /// <param name="dialogType">Dialog type.</param>
    static public bool IsDialogShowing(DialogType dialogType)
    {
        return dialogQueue.Exists((x) => x.DialogType == dialogType);
    }

    /// <summary>
    /// Gets the current top dialog, if no dialog showing, return null.
    /// </summary>
    /// <returns>The current dialog.</returns>
    static private DialogBase GetCurrentDialog()
    {
        // The bounds check returns null instead of throwing if topIndex and the queue count ever
        // disagree.
        return topIndex > 0 && topIndex <= dialogQueue.Count ? dialogQueue[topIndex - 1] : null;
    }

    /// <summary>
    /// Raises the one dialog opened event.
    /// </summary>
    /// <param name="dialog">Dialog.</param>
    static private void OnOneDialogOpened(DialogBase dialog)
    {
        Reg.EventBus.DispatchEvent<DialogType>("dilaog_opened", dialog.DialogType);
    }

    /// <summary>
    /// Called when a dialog closed.
    /// </summary>
    /// <param name="dialog">Dialog.</param>
    static private void OnOneDialogClosed(DialogBase dialog)
    {
        if (dialog == toastObject)
        {
            // A closing toast takes no new message: the next ShowToast opens a new one.
            toastObject = null;
        }
        int index = dialogQueue.FindIndex((x) =>
        {
            return x == dialog;
        });
        if (index >= 0)
        {
            dialogQueue.RemoveAt(index);
            // Only the dialog now on top is restored, and only when the closed one was found in
            // the queue.
            --topIndex;

            DialogBase currDialog = GetCurrentDialog();
            if (null != currDialog)
            {
                currDialog.OnRestore();
            }
        }
        if (dialogQueue.Count == 0)
        {
            // This event fires on every close that leaves the queue empty, including a close of a
            // dialog not in the queue.
            Reg.EventBus.DispatchEvent("dilaog_all_closed");
        }
    }

    static void OnOneDialogReplaced(DialogBase dialog)
    {
        int index = dialogQueue.FindIndex((x) =>
        {
            return x == dialog;
        });
        if (index >= 0)
        {
            dialogQueue.RemoveAt(index);
            // No restore here: the replacing dialog is about to be added on top.
            --topIndex;
        }
    }
}
