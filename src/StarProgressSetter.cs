using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress bar of the level list header, on the bar's Image: the chapter's stars toward unlocking
/// the next chapter (isStar) or its passed levels; both fill and read "current/total".
/// </summary>
public class StarProgressSetter : MonoBehaviour
{
    [SerializeField]
    private Text progressText;

    public void UpdateProgressInfo(bool isStar, int current, int total)
    {
        // A chapter that needs no stars shows a full bar.
        GetComponent<Image>().fillAmount = total > 0 ? Mathf.Clamp01((float)current / total) : 1f;
        progressText.text = current + "/" + total;
    }
}
