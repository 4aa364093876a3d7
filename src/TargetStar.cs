/*
 * Turns the star into a screen-space effect when show_star_win is dispatched. A StarCanvas is
 * spawned at the star's screen position, and its star rises 400 units over one second, grows to
 * 1.2 scale and fades out between 0.4 and 0.8 seconds, while this object is hidden. show_star_fail
 * is subscribed, but its handler does nothing.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class TargetStar : MonoBehaviour {
    [SerializeField]
    protected Animator animator;
    [SerializeField]
    private StarCanvas starCanvasPrefab;

    void Start() {
        Reg.EventDispatcher.AddEventListener<AppEvent>("show_star_win", ShowStarWin);
        Reg.EventDispatcher.AddEventListener<AppEvent>("show_star_fail", ShowStarFail);
    }

    void OnDestroy() {
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("show_star_win", ShowStarWin);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("show_star_fail", ShowStarFail);
    }

    /// <summary>
    /// No data check here, so every subscribed star reacts to a single event.
    /// </summary>
    void ShowStarWin(AppEvent eve) {
        var pos = Camera.main.WorldToScreenPoint(transform.position);
        pos.z = 0;
        var star = GameObject.Instantiate<StarCanvas>(starCanvasPrefab);
        star.Star.transform.position = pos;

        var duration = 1;
        var animSeq = DOTween.Sequence();
        animSeq.Append(star.Star.transform.DOMoveY(star.Star.transform.position.y + 400f,duration));
        animSeq.Join(star.Star.transform.DOScale(Vector3.one*1.2f, 0.2f));
        animSeq.Join(star.Star.DOFade(0, 0.4f).SetDelay(0.4f));

        gameObject.SetActive(false);
    }

    void ShowStarFail(AppEvent eve) {
    }
}
