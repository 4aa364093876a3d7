/*
 * Draws attention to the hint button. StartAnim puts the button above the screen, slides it down
 * to y -205 in 0.4 seconds and waits 0.5 seconds. It then replaces seq with an endless loop. When
 * the flag is set, the loop starts with a bouncy scale and a flash shadow sweep, then a light
 * background pulse, a pause, an icon shake and a 1 second rest. The loop runs on unscaled time,
 * but the first slide-in does not. StopAnim kills whichever sequence seq holds at the moment.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HintButtonAnim : MonoBehaviour
{
    [SerializeField] private RectTransform hintButton;
    [SerializeField] private GameObject flashShadow;
    [SerializeField] private Image hintButtonLightBg;
    [SerializeField] private Image hintImage;

    private Image flashShadowImage;

    private float startFlashShadowX;
    private float startFlashShadowY;
    private float endFlashShadowY;

    private float startScale;
    private Sequence seq;

    private float duration = 0.2f;
    private float delayTime = 0.05f;
    private float scaleValue = 1f;

    //初始化
    void Start()
    {
        flashShadowImage = flashShadow.GetComponent<Image>();
        startFlashShadowX = flashShadow.transform.localPosition.x;
        // The shadow's starting local position is read once; the sweep later moves it to the
        // negated x.
        startFlashShadowY = flashShadow.transform.localPosition.y;
        endFlashShadowY = -87f;
    }

    //调用动画
    public void StartAnim(bool isAddBulbShineAndShakeAnim)
    {
        // Sets the start height from the button's own height plus 800, so the button begins off
        // screen whatever its size.
        hintButton.anchoredPosition = new Vector2(hintButton.anchoredPosition.x, hintButton.sizeDelta.y + 800);

        seq = DOTween.Sequence()
            .Append(hintButton.DOAnchorPosY(-205f, 0.4f))
            .AppendInterval(0.5f)
            .OnComplete(() =>
            {
                // The field is reassigned here, so from now on StopAnim kills the looping sequence
                // and not the finished slide-in.
                seq = DOTween.Sequence();
                Sequence flashShadowSeq = null;
                Sequence moveToStartPointSeq = null;
                if (isAddBulbShineAndShakeAnim)
                {
                    flashShadow.SetActive(true);
                    flashShadowSeq = DOTween.Sequence();
                    // A damped bounce: each step overshoots less than the last (1.1, 0.97, 1.02,
                    // and so on) and settles at 1 after about 0.88 seconds in total.
                    flashShadowSeq.Append(hintButton.transform.DOScale(Vector3.one * 1.1f, 0.3f).SetEase(Ease.OutBack));
                    flashShadowSeq.Append(hintButton.transform.DOScale(Vector3.one * 0.97f, 0.2f));
                    flashShadowSeq.Append(hintButton.transform.DOScale(Vector3.one * 1.02f, 0.15f * 0.9f));
                    flashShadowSeq.Append(hintButton.transform.DOScale(Vector3.one * 0.987f, 0.10f * 0.9f));
                    flashShadowSeq.Append(hintButton.transform.DOScale(Vector3.one * 1.009f, 0.06f));
                    flashShadowSeq.Append(hintButton.transform.DOScale(Vector3.one * 0.994f, 0.04f));
                    flashShadowSeq.Append(hintButton.transform.DOScale(Vector3.one * 1.004f, 0.027f));
                    flashShadowSeq.Append(hintButton.transform.DOScale(Vector3.one * 0.998f, 0.018f));
                    flashShadowSeq.Append(hintButton.transform.DOScale(Vector3.one * 1f, 0.012f));

                    var flashSeq = DOTween.Sequence();
                    // The zero-length fade sets alpha to 0 at once, so each flash starts dark,
                    // rises to 0.6 and fades out again.
                    flashSeq.Append(flashShadowImage.DOFade(0f, 0f))
                        .Append(flashShadowImage.DOFade(0.6f, 0.25f).SetEase(Ease.InExpo))
                        .Append(flashShadowImage.DOFade(.0f, 0.25f).SetEase(Ease.OutExpo));
                    moveToStartPointSeq = DOTween.Sequence();
                    // Over 0.5 seconds the shadow moves to the mirror of its starting x while the
                    // flash plays alongside.
                    moveToStartPointSeq.Append(flashShadow.transform.DOLocalMoveX(-startFlashShadowX, 0.5f));
                    moveToStartPointSeq.Join(flashSeq);
                }
                var lightBgSeq = DOTween.Sequence();
                hintButtonLightBg.gameObject.SetActive(true);
                // Alpha is set to 0 so the first pulse fades in from fully transparent.
                UnityUtil.SetAlpha(hintButtonLightBg, 0);
                lightBgSeq.Append(hintButtonLightBg.DOFade(0.2f, 0.6f));
                lightBgSeq.AppendInterval(0.1f);
                lightBgSeq.Append(hintButtonLightBg.DOFade(1f, 0.85f));
                lightBgSeq.AppendInterval(0.1f);
                lightBgSeq.Append(hintButtonLightBg.DOFade(0.2f, 0.6f));
                lightBgSeq.AppendInterval(0.1f);
                lightBgSeq.Append(hintButtonLightBg.DOFade(1f, 0.85f));
                lightBgSeq.AppendInterval(0.1f);
                lightBgSeq.Append(hintButtonLightBg.DOFade(0.2f, 0.6f));

                var shakeSeq = DOTween.Sequence();
                // The icon swings with shrinking angles (30, -24, 18, -12) and comes back to 0, at
                // 0.2 seconds per swing.
                shakeSeq.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, 30f), 0.2f));
                shakeSeq.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, -24f), 0.2f));
                shakeSeq.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, 18f), 0.2f));
                shakeSeq.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, -12f), 0.2f));
                shakeSeq.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.2f));
                if (isAddBulbShineAndShakeAnim)
                {
                    seq.Append(flashShadowSeq);
                    // Joined with a 0.2 second delay, the sweep begins partway through the bounce
                    // and does not wait for it to finish.
                    seq.Join(moveToStartPointSeq.SetDelay(0.2f));
                    seq.AppendInterval(0.45f);
                }
                seq.Append(lightBgSeq);
                seq.AppendInterval(0.5f);
                seq.Append(shakeSeq);
                seq.AppendInterval(1);
                // Loops with no end and keeps running while timeScale is zero.
                seq.SetLoops(-1);
                seq.SetUpdate(true);
            });
    }

    // 停止动画
    public void StopAnim()
    {
        if (seq != null)
        {
            // A kill does not complete the tween. If StopAnim is called during the slide-in, the
            // loop above is never built.
            seq.Kill();
            flashShadow.gameObject.SetActive(false);
        }
    }
}
