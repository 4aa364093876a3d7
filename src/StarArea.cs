/*
 * Shows up to three stars, swapping unearned ones to an empty sprite, and can play an entrance
 * animation for the earned ones. Each animated star starts transparent, at double scale and
 * shifted right, then fades in, slides back, shrinks to its resting scale and fires its particle
 * system, with the stars staggered. The completion callback is handed only to the last animated
 * star and runs 0.2 s after its particle starts. Awake must run before SetStarCount, because the
 * resting scales are captured there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StarArea : MonoBehaviour
{
    [SerializeField]
    Image star1;
    [SerializeField]
    Image star2;
    [SerializeField]
    Image star3;

    [SerializeField]
    Sprite emptySprite;

    [SerializeField]
    ParticleSystem starParticle1;
    [SerializeField]
    ParticleSystem starParticle2;
    [SerializeField]
    ParticleSystem starParticle3;

    /// <summary>
    /// Each star's resting scale, captured in Awake, because the animation overwrites localScale
    /// with double this value.
    /// </summary>
    Vector3 targetScale1;
    Vector3 targetScale2;
    Vector3 targetScale3;

    void Awake()
    {
        targetScale1 = star1.transform.localScale;
        targetScale2 = star2.transform.localScale;
        targetScale3 = star3.transform.localScale;
    }

    public void SetStarCount(int starCount, Action animCompleteCallBack, bool isShowAnim)
    {
        // Only unearned stars get the empty sprite; earned stars keep their assigned sprite. For
        // example, starCount 2 empties only star3.
        if (starCount < 1)
        {
            star1.sprite = emptySprite;
        }

        if (starCount < 2)
        {
            star2.sprite = emptySprite;
        }

        if (starCount < 3)
        {
            star3.sprite = emptySprite;
        }

        // 显示动画
        if (isShowAnim)
        {
            // Star1 always animates, even with starCount 0 or 1, and in those cases it carries the
            // callback.
            PlayShowAnimation(animCompleteCallBack,  starCount);
        }

    }

    private void PlayShowAnimation(Action animCompleteCallBack, int starCount)
    {
        float t = 2f;
        UnityUtil.SetAlpha(star1, 0);
        star1.transform.localScale = targetScale1 * t;
        var moveDis1 = new Vector2(100, 0);
        var moveDis2 = new Vector2(120, 0);
        var moveDis3 = new Vector2(140, 0);

        star1.rectTransform.anchoredPosition += moveDis1;
        // The callback goes to the last animated star. With starCount 3, star1 and star2 get null
        // and star3 gets the callback. With starCount 2, star2 gets it.
        StarEnterAnimatoin(star1, targetScale1, moveDis1, 0.25f, starParticle1, starCount > 1 ? null : animCompleteCallBack);

        if (starCount > 1)
        {
            UnityUtil.SetAlpha(star2, 0);
            star2.transform.localScale = targetScale2 * t;
            star2.rectTransform.anchoredPosition += moveDis2;
            StarEnterAnimatoin(star2, targetScale2, moveDis2, 0.45f, starParticle2, starCount > 2 ? null : animCompleteCallBack);
        }
        if (starCount > 2)
        {
            UnityUtil.SetAlpha(star3, 0);
            star3.transform.localScale = targetScale3 * t;
            star3.rectTransform.anchoredPosition += moveDis3;
            StarEnterAnimatoin(star3, targetScale3, moveDis3, 0.65f, starParticle3, animCompleteCallBack);
        }
    }

    private void StarEnterAnimatoin(Image image, Vector3 targetScale,Vector2 distance, float delay, 
        ParticleSystem particle, Action callBack=null)
    {
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(delay);
        seq.Append(image.DOFade(1, .1f));
        // The target position is computed after the offset was added above, so subtracting
        // distance returns the star to its original place.
        var moveTween = image.rectTransform.DOAnchorPos(image.rectTransform.anchoredPosition - distance, 0.2f);
        // The particle fires when the slide finishes, 0.2 s after the fade starts, not when the
        // whole sequence ends.
        moveTween.OnComplete(()=>
        {
            ShowParticleAnim(particle, callBack);
        });
        // Join starts the slide together with the fade. The scale tween also joins it, with an
        // OutBack overshoot and a 0.1 s delay.
        seq.Join(moveTween);
        seq.Join(image.transform.DOScale(targetScale, 0.4f).SetEase(Ease.OutBack).SetDelay(.1f));
        // SetUpdate(true) lets the entrance play while Time.timeScale is 0.
        seq.SetUpdate(true);
    }

    void ShowParticleAnim(ParticleSystem particle, Action callBack)
    {
        particle.gameObject.SetActive(true);
        particle.Play();
        if (callBack != null)
        {
            // Schedules the callback with a 0.2 delay, passing this component to the scheduler.
            Timer.Schedule(0.2f, () =>
            {
                callBack();
            }, this);
        }
    }

    void OnDestroy()
    {
        // Each reference is null-checked before Clear, since a particle object may already be gone
        // when this runs.
        if (starParticle1 != null)
        {
            starParticle1.Clear();
        }
        if (starParticle2 != null)
        {
            starParticle2.Clear();
        }
        if (starParticle3 != null)
        {
            starParticle3.Clear();
        }
    }
}
