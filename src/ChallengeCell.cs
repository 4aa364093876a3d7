using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One challenge of the challenge list: name, artwork, playing chapter and a finished mark. The
/// Button beside it is wired by the list.
/// </summary>
public class ChallengeCell : MonoBehaviour
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text progressText;
    [SerializeField]
    private GameObject finishedMark;
    [SerializeField]
    private Image challengeIcon;
    [SerializeField]
    private Image itemBg;
    [SerializeField]
    private Image line;
    [SerializeField]
    private Image playBg;

    public void SetProgress(int playingChapter, bool everFinished)
    {
        progressText.text = LocalizedText.Text("challenge") + " " + playingChapter;
        finishedMark.SetActive(everFinished);
    }

    public void SetName(string challengeName)
    {
        nameText.text = challengeName.ToUpper();
        SetSprite(challengeIcon, ChallengeInfos.GetChallengeSprite(challengeName));
        SetSprite(itemBg, ChallengeInfos.GetChallengeItemBgSprite(challengeName));
        SetSprite(line, ChallengeInfos.GetChallengeItemLineSprite(challengeName));
        SetSprite(playBg, ChallengeInfos.GetChallengeItemPlayBgSprite(challengeName));
    }

    /// <summary>
    /// As in PauseDialog, the prefab's sprite stays when the challenge has none of its own.
    /// </summary>
    private static void SetSprite(Image image, Sprite sprite)
    {
        if (sprite != null)
        {
            image.sprite = sprite;
        }
    }
}
