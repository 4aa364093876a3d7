using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ink bar of the level's nav bar: full at the start, empty once the ink used passes the two-star
/// limit. Each star mark dims once the ink used passes its limit, as the win counts stars.
/// </summary>
public class StarProgress : MonoBehaviour
{
    [SerializeField]
    private Image bar;
    [SerializeField]
    private Image twoStarMark;
    [SerializeField]
    private Image threeStarMark;

    private int twoStarInk;
    private int threeStarInk;

    public void SetTargetLength(int twoStarInk, int threeStarInk)
    {
        this.twoStarInk = twoStarInk;
        this.threeStarInk = threeStarInk;
        UpdateLineLength(0);
    }

    public void UpdateLineLength(int inkUsed)
    {
        bar.fillAmount = Mathf.Clamp01(1f - (float)inkUsed / twoStarInk);
        UnityUtil.SetAlpha(threeStarMark, inkUsed > threeStarInk ? 0.3f : 1f);
        UnityUtil.SetAlpha(twoStarMark, inkUsed > twoStarInk ? 0.3f : 1f);
    }
}
