using UnityEngine;

/// <summary>
/// On/off toggle of the settings page. The Button beside it reports clicks; the page flips the
/// state with Toggle and reads it back from IsOn.
/// </summary>
public class Switch : MonoBehaviour
{
    [SerializeField]
    private GameObject onImage;
    [SerializeField]
    private GameObject offImage;

    public bool IsOn { get; private set; }

    /// <summary>
    /// Sets the state and its look without notifying anyone.
    /// </summary>
    public void Reset(bool isOn)
    {
        IsOn = isOn;
        onImage.SetActive(isOn);
        offImage.SetActive(!isOn);
    }

    public void Toggle()
    {
        Reset(!IsOn);
    }
}
