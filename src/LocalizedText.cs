/*
 * Sets the sibling Text to the LanguageManager string for localizedKey on Start and whenever
 * SetLocalizedText runs; the static helpers fetch a string by key and can format it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    [SerializeField]
    private string localizedKey = string.Empty;

    void Start()
    {
        SetLocalizedText();
    }

    public void SetLocalizedText()
    {
        Text txt = GetComponent<Text>();
        // Without a Text component or with an empty key, the text stays as authored.
        if (txt != null && !string.IsNullOrEmpty(localizedKey))
        {
            txt.text = LanguageManager.Instance.Get(localizedKey);
        }
    }

    public static string Text(string key)
    {
        return LanguageManager.Instance.Get(key);
    }

    public static string Format(string key, params object[] args)
    {
        string patter = Text(key);
        // string.Format throws when the string has more placeholders than args, e.g. "{0} of {1}"
        // with one argument.
        return string.Format(patter, args);
    }
}
