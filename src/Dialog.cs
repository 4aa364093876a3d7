using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the dialogs opened through DialogUtil. The open dialogs are kept in the order they were
/// shown, so the back key reaches the top one.
/// </summary>
public class Dialog : MonoBehaviour
{
    private static readonly List<Dialog> openDialogs = new List<Dialog>();

    public virtual void Show()
    {
        openDialogs.Add(this);
    }

    /// <summary>
    /// Destroys the dialog's object; dialogs clean up (listeners, Time.timeScale) in OnDestroy.
    /// </summary>
    public virtual void Close()
    {
        openDialogs.Remove(this);
        Destroy(gameObject);
    }

    public virtual bool Closable()
    {
        return true;
    }

    /// <summary>
    /// Back key: closes the top open dialog if it is closable. A top dialog that is not closable
    /// stays and still takes the back key. Returns false only when no dialog is open.
    /// </summary>
    public static bool TryCloseDialog()
    {
        openDialogs.RemoveAll(d => d == null);
        if (openDialogs.Count == 0)
        {
            return false;
        }
        Dialog top = openDialogs[openDialogs.Count - 1];
        if (top.Closable())
        {
            top.Close();
        }
        return true;
    }

    internal virtual void SetContext(DialogContext context)
    {
    }
}

/// <summary>
/// A dialog that reads its context, set before Show.
/// </summary>
public class Dialog<T> : Dialog where T : DialogContext
{
    protected T dialogContext;

    internal override void SetContext(DialogContext context)
    {
        dialogContext = (T)context;
    }
}
