using System;
using SimpleJSON;
using UnityEngine;

// Class to handle all the language selection and switching
// and encapulates all the functionality required for this purpose.
// ScriptableObject is the Unity way of having a Singleton that persist across scenes.
// So this way our Language can properly work across scenes.
// Take a look at [RuntimeInitializeOnLoadMethod] for stand-alone Singleton setup way.
// http://blogs.unity3d.com/2014/05/16/customized-initialization-in-unity-5-0/
public class LanguageManager : ScriptableObject
{
    private static LanguageManager instance = null;

    private string currentLang;
    private JSONNode rootNode;

    /// <summary>
    /// The ScriptableObject is created on first access, which runs Awake and loads the saved or
    /// system language.
    /// </summary>
    public static LanguageManager Instance
    {
        get
        {
            if (LanguageManager.instance == null)
            {
                LanguageManager.instance = ScriptableObject.CreateInstance<LanguageManager>();
            }

            return LanguageManager.instance;
        }
    }

    private void Awake()
    {
        // A saved choice wins over the system language; the default is used only when nothing was
        // stored.
        currentLang = PlayerPrefs.GetString("language_option", GetDefaultLanguage());
        LoadLanguage(currentLang);
    }

    /// <summary>
    /// A missing or unparsable file is only logged, leaving the previous rootNode in place, or null
    /// before any load.
    /// </summary>
    private void LoadLanguage(string language) 
    {
        try
        {
            TextAsset textAsset = Resources.Load("Languages/" + language) as TextAsset;
            rootNode = JSON.Parse(textAsset.text);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    /// <summary>
    /// Depends on a successful load; with no language ever parsed, rootNode is null.
    /// </summary>
    public string Get(string key) 
    {
        return rootNode[key];
    }
    
    /// <summary>
    /// Selecting the current language is a no-op, so listeners are not told about a change that did
    /// not happen.
    /// </summary>
    public void SelectLang(string lang)
    {
        if (currentLang == lang)
        {
            return;
        }
        currentLang = lang;
        // Persisted before loading so the choice survives a restart even if the load then fails.
        PlayerPrefs.SetString("language_option", currentLang);
        LoadLanguage(currentLang);

        // notice all listeners
        Reg.OnLanguageChanged.Invoke();
    }

    /// <summary>
    /// Returns null for any code other than the four handled here.
    /// </summary>
    public string GetDisplayLang()
    {
        switch(currentLang)
        {
            case "en":
                return "English";
            case "es":
                return "Español";
            case "fr":
                return "Français";
            case "pt":
                return "Português";
            default:
                return null;
        }
    }

    /// <summary>
    /// Only French, Portuguese and Spanish map to their own files; every other system language
    /// falls back to English.
    /// </summary>
    private static string GetDefaultLanguage()
    {
        switch(Application.systemLanguage)
        {
            case SystemLanguage.French:
                return "fr";
            case SystemLanguage.Portuguese:
                return "pt";
            case SystemLanguage.Spanish:
                return "es";
            default:
                return "en";
        }
    }
}
