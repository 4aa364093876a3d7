/*
 * Loads a dialog prefab by name, instantiates it and takes its Dialog component; the context
 * variant hands over the context before Show, so the dialog can already read it there.
 */
using UnityEngine;

/// <summary>
/// Opens dialogs from their prefabs at Resources/Dialogs/&lt;name&gt;.
/// </summary>
public static class DialogUtil
{
    public static Dialog ShowDialog(string name)
    {
        Dialog dialog = Create(name);
        dialog.Show();
        return dialog;
    }

    public static Dialog ShowDialogWithContext<T>(string name, T context) where T : DialogContext
    {
        Dialog dialog = Create(name);
        dialog.SetContext(context);
        dialog.Show();
        return dialog;
    }

    private static Dialog Create(string name)
    {
        GameObject prefab = Resources.Load<GameObject>("Dialogs/" + name);
        return Object.Instantiate(prefab).GetComponent<Dialog>();
    }
}
