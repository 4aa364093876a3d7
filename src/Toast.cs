/*
 * Shows a short text message that fades in, closes itself after a delay and then runs an optional
 * callback; calling UpdateToast again restarts the countdown instead of stacking timers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class Toast : Dialog {
	public const float DefaultAutoDismissDuration = 2f;

    [SerializeField]
    private CanvasGroup toastPanel;

    [SerializeField]
	private Text toastText;
	private System.Action didDissmissAction;
	private Coroutine coroutine;

	public static Toast ShowToast(string toast, System.Action dismissCallback) {
		Toast toastObj = (Toast)DialogUtil.ShowDialog ("Toast");
		toastObj.SetDissmissCallback (dismissCallback);
		toastObj.UpdateToast (toast);

		return toastObj;
	}

	public void UpdateToast(string toast) {
		this.toastText.text = toast;

		StartAutoDismiss (DefaultAutoDismissDuration);
	}

	public void SetDissmissCallback(System.Action dismissCallback) {
		this.didDissmissAction = dismissCallback;
	}

    private void StartAutoDismiss(float dismissTime) {
		if (coroutine != null) {
			StopCoroutine (coroutine);
		}
		this.coroutine = StartCoroutine (AutoDismiss (dismissTime));
	}

	private IEnumerator AutoDismiss(float dismissTime) {
		// WaitForSeconds counts scaled time, so the toast stays up for as long as Time.timeScale
		// is 0.
		yield return new WaitForSeconds (dismissTime);

		coroutine = null;
		Close ();

		if (didDissmissAction != null) {
			// The callback runs as soon as the fade-out starts, before base.Close fires 0.1 s
			// later.
			didDissmissAction ();
		}
	}

    public override void Show()
    {
        base.Show();
        // The zero-duration fade makes the panel transparent first, so the 0.1 s tween fades it in
        // from invisible.
        toastPanel.DOFade(0, 0);
        toastPanel.DOFade(1, 0.1f);
    }

    public override void Close()
    {
        toastPanel.DOFade(0, 0.1f).OnComplete(()=>base.Close());
    }
}
