/*
 * Re-applies the sibling LocalizedText each time Reg.OnLanguageChanged fires, subscribing in Start
 * and unsubscribing in OnDestroy so a destroyed object is no longer called.
 */
using UnityEngine;

[RequireComponent(typeof(LocalizedText))]
public class AutoLocalizedText : MonoBehaviour
{
    void Start()
    {
        Reg.OnLanguageChanged.AddListener(OnLanguageChanged);
    }

    private void OnDestroy()
    {
        Reg.OnLanguageChanged.RemoveListener(OnLanguageChanged);
    }

    void OnLanguageChanged()
    {
        GetComponent<LocalizedText>().SetLocalizedText();
    }
}
