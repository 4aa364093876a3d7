/*
 * Plays a floating hint. It flies with a particle to a target, counts down with a heartbeat pulse,
 * and then fades away and destroys itself. StartAnim runs the 1 second flight and, when it ends,
 * removes the particle copy and calls StartCountDown. That fades in the free label or the coin
 * label, chosen by isHintFree, and 0.3 seconds later starts the countdown clock and the heartbeat.
 * Update drains the ring and calls StopAnim when time runs out. A click on the area first calls
 * the registered callback and then does the same teardown. The flight, the fade-in and the
 * countdown use unscaled time; the hide and the heartbeat do not.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;
using DG.Tweening.Plugins.Core.PathCore;

public class FloatHintAnim : MonoBehaviour
{
    [SerializeField] private GameObject container;
    [SerializeField] private Image countDownImage;
    [SerializeField] private Image innerImage;
    [SerializeField] private Image lightBgImage;
    [SerializeField] private Image hintImage;
    [SerializeField] private Text text;
    [SerializeField] private Text cointText;
    [SerializeField] private Image coinImage;
    [SerializeField] private RectTransform target;
    [SerializeField] private Button clickArea;
    [SerializeField] private GameObject particle;

    private Vector3 initPos;
    /// <summary>
    /// Set only after the fade-in and the 0.3 second wait, so Update leaves the ring alone until
    /// then.
    /// </summary>
    private bool countDownActive;
    /// <summary>
    /// Countdown length in seconds; it also divides the elapsed time to get the fill fraction.
    /// </summary>
    private const float CountDownTime = 6f;
    private float startTime;
    private Sequence sequence;
    private Sequence heartSequence;
    private Action clickCallback;
    private GameObject particleStar;
    private bool isHintFree;

    void Start()
    {
        initPos = gameObject.transform.position;
        clickArea.onClick.AddListener(OnButtonClicked);
    }

    private void Update()
    {
        if (countDownActive)
        {
            // Real time keeps counting while timeScale is zero, so the countdown still runs during
            // a pause.
            var startToNow = Time.realtimeSinceStartup - startTime;
            // Example: 1.5 seconds in gives (6 - 1.5) / 6 = 0.75, so three quarters of the ring
            // stays filled.
            var rate = (CountDownTime - startToNow) / CountDownTime;
            if (rate > 0)
            {
                countDownImage.fillAmount = rate;
            }
            else
            {
                countDownImage.fillAmount = 0;
                // Ends the countdown so the hide runs once, even while a pause holds the fade.
                countDownActive = false;
                StopAnim();
            }
        }
    }

    /// <summary>
    /// Kills the flight or heartbeat tweens and drops the click callback before fading out; the
    /// object is destroyed when the fade ends.
    /// </summary>
    public void StopAnim()
    {
        // Clearing the callback first means a later click does nothing while the hide is running.
        clickCallback = null;
        if (sequence != null)
        {
            sequence.Kill();
        }
        if (heartSequence != null)
        {
            heartSequence.Kill();
        }
        HideAnim();
    }

    public void StartAnim(bool isFree)
    {
        // Kept so that StartCountDown and HideAnim both work on the same label, free text or coin
        // text.
        isHintFree = isFree;
        container.SetActive(true);
        sequence = DOTween.Sequence();
        // The object and the particle copy follow the same points at the same 1 second length, so
        // they move together.
        var path = GetMovePath.GetDiamondMovePath(gameObject.transform.position, target.position, ParticleMoveType.Circle).ToArray();
        sequence.Join(gameObject.transform.DOPath(path, 1f, PathType.Linear, PathMode.Full3D));
        sequence.Join(ShowParticle(path));

        sequence.OnComplete(() =>
        {
            particleStar.SetActive(false);
            Destroy(particleStar);
            StartCountDown();
        });
        // Makes the flight run even while timeScale is zero.
        sequence.SetUpdate(true);
    }

    private Sequence ShowParticle(Vector3[] partPath)
    {
        // The copy is made under the template so that a zero local position puts it on the
        // template, and it is then moved up to the template's parent.
        particleStar = Instantiate(particle, particle.transform);
        particleStar.transform.localPosition = Vector3.zero;
        particleStar.transform.SetParent(particle.transform.parent);
        particleStar.SetActive(true);
        var seq = DOTween.Sequence();
        seq.Append(particleStar.transform.DOPath(partPath, 1f, PathType.Linear, PathMode.Full3D));
        return seq;
    }

    private void StartCountDown()
    {
        countDownImage.gameObject.SetActive(true);
        // Only one of the two labels is shown. The same flag picks which label is faded in here
        // and faded out in HideAnim.
        text.gameObject.SetActive(isHintFree);
        cointText.gameObject.SetActive(!isHintFree);
        innerImage.gameObject.SetActive(true);

        // All parts start fully transparent so they fade in together over 0.6 seconds.
        UnityUtil.SetAlpha(countDownImage, 0);
        if (isHintFree)
        {
            UnityUtil.SetAlpha(text, 0);
        }
        else
        {
            UnityUtil.SetAlpha(cointText, 0);
        }
        UnityUtil.SetAlpha(innerImage, 0);
        var seq = DOTween.Sequence();
        seq.Append(countDownImage.DOFade(1, 0.6f));
        if (isHintFree)
        {
            seq.Join(text.DOFade(1, 0.6f));
        }
        else
        {
            seq.Join(cointText.DOFade(1, 0.6f));
        }
        seq.Join(innerImage.DOFade(1, 0.6f));
        seq.OnComplete(() => Timer.Schedule(0.3f, () =>
        {
            // The clock starts only here, after the fade-in and the 0.3 second wait, so the whole
            // 6 seconds are shown on the ring.
            startTime = Time.realtimeSinceStartup;
            countDownActive = true;
            StartHeartAnim();
        }, this));
        seq.SetUpdate(true);
    }

    private void StartHeartAnim()
    {
        // The scale is reset so each run starts from normal size.
        container.gameObject.transform.localScale = Vector3.one;
        heartSequence = DOTween.Sequence();
        // One beat lasts 1.4 seconds (0.4 + 0.2 + 0.2 + 0.1 + 0.2 + 0.2 + 0.1): two quick pulses
        // to 110 percent after a pause, repeated with no end.
        heartSequence.AppendInterval(0.4f);
        heartSequence.Append(container.gameObject.transform.DOScale(1.1f, 0.2f));
        heartSequence.Append(container.gameObject.transform.DOScale(1f, 0.2f));
        heartSequence.AppendInterval(0.1f);
        heartSequence.Append(container.gameObject.transform.DOScale(1.1f, 0.2f));
        heartSequence.Append(container.gameObject.transform.DOScale(1f, 0.2f));
        heartSequence.AppendInterval(0.1f);
        heartSequence.SetLoops(-1);
    }

    private void HideAnim()
    {
        var seq = DOTween.Sequence();
        // Every visible part fades out and shrinks to half size together over 0.4 seconds; the
        // coin image is added only in the paid case.
        seq.Append(countDownImage.DOFade(0, 0.4f));
        seq.Join(countDownImage.transform.DOScale(0.5f, 0.4f));
        seq.Join(innerImage.DOFade(0, 0.4f));
        seq.Join(innerImage.transform.DOScale(0.5f, 0.4f));
        seq.Join(lightBgImage.DOFade(0, 0.4f));
        seq.Join(lightBgImage.transform.DOScale(0.5f, 0.4f));
        if (isHintFree)
        {
            seq.Join(text.DOFade(0, 0.4f));
            seq.Join(text.transform.DOScale(0.5f, 0.4f));
        }
        else
        {
            seq.Join(cointText.DOFade(0, 0.4f));
            seq.Join(cointText.transform.DOScale(0.5f, 0.4f));
            seq.Join(coinImage.DOFade(0, 0.4f));
            seq.Join(coinImage.transform.DOScale(0.5f, 0.4f));
        }
        seq.Join(hintImage.DOFade(0, 0.4f));
        seq.Join(hintImage.transform.DOScale(0.5f, 0.4f));
        seq.OnComplete(() => Destroy(gameObject));
    }

    public void RegisterClickListener(Action callback)
    {
        // Replaces any earlier callback; only one listener is kept.
        clickCallback = callback;
    }

    public void OnButtonClicked()
    {
        if (clickCallback != null)
        {
            // The callback runs before the teardown, and StopAnim clears it, so each registration
            // fires at most once.
            clickCallback();
            StopAnim();
        }
    }

    private void StartLightAnim()
    {
        var seq = DOTween.Sequence();
        lightBgImage.gameObject.SetActive(true);
        // Alpha moves between 0.2 and 1. One loop lasts 3.9 seconds: three fades of 0.6 seconds,
        // two of 0.85 seconds and four gaps of 0.1 seconds.
        seq.Append(lightBgImage.DOFade(0.2f, 0.6f));
        seq.AppendInterval(0.1f);
        seq.Append(lightBgImage.DOFade(1f, 0.85f));
        seq.AppendInterval(0.1f);
        seq.Append(lightBgImage.DOFade(0.2f, 0.6f));
        seq.AppendInterval(0.1f);
        seq.Append(lightBgImage.DOFade(1f, 0.85f));
        seq.AppendInterval(0.1f);
        seq.Append(lightBgImage.DOFade(0.2f, 0.6f));
        seq.SetLoops(-1);
    }
}
