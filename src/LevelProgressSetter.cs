using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial progress of the level screen: a bar and "current/total".
/// </summary>
public class LevelProgressSetter : MonoBehaviour
{
    [SerializeField]
    private Image progressImage;
    [SerializeField]
    private Text progressText;

    public void UpdateLevelInfo(int currentLevel, int totalLevels)
    {
        progressImage.fillAmount = Mathf.Clamp01((float)currentLevel / totalLevels);
        progressText.text = currentLevel + "/" + totalLevels;
    }
}
