/*
 * Shows a floating text label. ShowText loads the FloatText prefab from Resources, places it under
 * parent and sets its text. Start then fades the label out over 1 second after a 0.2 second delay
 * while it rises 100 units over 1.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FadeUpAway : MonoBehaviour
{
    private void Start()
    {
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.DOFade(0, 1).SetDelay(0.2f);

        var text = GetComponent<Text>();
        // The destroy hangs on the rise, which ends at 1.2 seconds, the same moment the delayed
        // fade ends.
        text.rectTransform.DOAnchorPosY(text.rectTransform.anchoredPosition.y + 100, 1.2f).OnComplete(() => Destroy(gameObject));
    }

    private void SetText(string text)
    {
        var textComponent = GetComponent<Text>();
        textComponent.text = text;
    }

    public static void ShowText(Transform parent, string text)
    {
        var prefab = Resources.Load<FadeUpAway>("Prefabs/FloatText");
        var instance = Instantiate(prefab, parent);
        instance.SetText(text);
    }
}
