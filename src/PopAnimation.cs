/*
 * Plays a pop-in. Awake hides the object at zero scale. Start sets startScale, waits delayTime and
 * then grows to 110 percent of scaleValue over duration. After that it settles to scaleValue over
 * 1.5 times duration. With the defaults this is a 0.4 second wait, 0.2 seconds to 1.1 and 0.3
 * seconds back to 1. Z scale stays at 1.
 */
using UnityEngine;
using DG.Tweening;

public class PopAnimation : MonoBehaviour
{
    public float startScale;
    public float duration = 0.2f;
    public float delayTime = 0.4f;
    public float scaleValue = 1f;

    void Awake()
    {
        gameObject.transform.localScale = Vector3.zero;
    }

    void Start()
    {
        gameObject.transform.localScale = new Vector3(startScale, startScale, 1);
        gameObject.transform.DOScale(new Vector3(scaleValue, scaleValue, 1) * 1.1f, duration).SetDelay(delayTime)
            .OnComplete(() =>
                {
                    gameObject.transform.DOScale(new Vector3(scaleValue, scaleValue, 1), duration * 3 / 2);
                }
            );
    }
}
