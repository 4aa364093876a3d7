/*
 * Loading panel with two modes. ShowDialog opens a new panel that closes itself after a delay and
 * then runs a callback. StartLoading and EndLoading share one static panel, so repeated starts
 * show only one panel.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadingDialog : Dialog
{
    private static LoadingDialog loadingPanel;

    public static void ShowDialog(float dismissTime, Action dismissCallback)
    {
        LoadingDialog dialog = (LoadingDialog)DialogUtil.ShowDialog("LoadingPanel");
        dialog.StartAutoDismiss(dismissTime, dismissCallback);
    }

    public static void StartLoading()
    {
        // A panel is already up, so this start reuses it.
        if (loadingPanel != null)
        {
            return;
        }
        loadingPanel = (LoadingDialog)DialogUtil.ShowDialog("LoadingPanel");
    }

    public static void EndLoading()
    {
        if (loadingPanel != null)
        {
            loadingPanel.Close();
            loadingPanel = null;
        }
    }

    public override bool Closable()
    {
        return false;
    }

    private void StartAutoDismiss(float dismissTime, Action dismissCallback)
    {
        StartCoroutine(AutoDismiss(dismissTime, dismissCallback));
    }

    private IEnumerator AutoDismiss(float dismissTime, Action dismissCallback)
    {
        // WaitForSeconds counts scaled time, so the delay stretches while Time.timeScale is 0.
        yield return new WaitForSeconds(dismissTime);
        // Closes before calling back, so the callback runs after the panel has started closing.
        Close();
        if (dismissCallback != null)
        {
            dismissCallback();
        }
    }
}
