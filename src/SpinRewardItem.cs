/*
 * Shows or hides a reward slot's highlight together with its two pointers. When the slot is
 * selected, it makes the pointers bob apart and back in an endless loop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpinRewardItem : MonoBehaviour
{
    [SerializeField]
    private Image highlightImage;

    [SerializeField]
    private Image topPointer;

    [SerializeField]
    private Image bottomPointer;


    /// <summary>
    /// 设置高亮和指针显示状态
    /// </summary>
    public void SetHilightShowing(bool isShowing)
    {
        highlightImage.gameObject.SetActive(isShowing);
        topPointer.gameObject.SetActive(isShowing);
        bottomPointer.gameObject.SetActive(isShowing);
    }


    public void SetSelected()
    {
        float d = 0.4f;
        Sequence topSeq = DOTween.Sequence();
        // The start position is read in world space when this is called. The top pointer moves 10
        // units up and back, and the bottom one 10 down and back, with each cycle taking 0.8 s.
        float topY = topPointer.transform.position.y;
        topSeq.Append(topPointer.transform.DOMoveY(topY + 10, d));
        topSeq.Append(topPointer.transform.DOMoveY(topY, d));
        topSeq.SetLoops(-1);
        // SetUpdate(true) makes the loop ignore Time.timeScale, so it keeps running while the game
        // is paused.
        topSeq.SetUpdate(true);

        Sequence botSeq = DOTween.Sequence();
        float bottomY = bottomPointer.transform.position.y;
        botSeq.Append(bottomPointer.transform.DOMoveY(bottomY - 10, d));
        botSeq.Append(bottomPointer.transform.DOMoveY(bottomY, d));
        botSeq.SetLoops(-1);
        botSeq.SetUpdate(true);

    }
}
