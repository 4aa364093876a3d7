/*
 * Checks that the settings page's sound and notification switches and the language chosen in
 * LangDialog change GameOptions and LanguageManager and persist across Fresh.Relaunch. Page builds
 * the page with Switch children, each carrying a Button and On and Off images. Word reads a string
 * straight from a language file in the output folder, to compare with what localized components
 * show. The page is sent OnApplicationPause before each relaunch so it saves its settings.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class SettingsTests
{
    /// <summary>
    /// The child names set here form paths such as SettingsController/Sound/Off that the tests look
    /// up.
    /// </summary>
    static Switch NewSwitch(GameObject page, string name)
    {
        var s = Child<Switch>(page, name);
        s.gameObject.AddComponent<Button>();
        Set(s, "onImage", Child<Image>(s.gameObject, "On").gameObject);
        Set(s, "offImage", Child<Image>(s.gameObject, "Off").gameObject);
        return s;
    }

    /// <summary>The Settings scene's page, as the scene holds it.</summary>
    internal static SettingsController Page(out Switch sound, out Text lang)
    {
        var page = new GameObject("SettingsController").AddComponent<SettingsController>();
        Set(page, "versionText", Child<Text>(page.gameObject, "Version"));
        Set(page, "soundSwitch", sound = NewSwitch(page.gameObject, "Sound"));
        Set(page, "notificationSwitch", NewSwitch(page.gameObject, "Notification"));
        Set(page, "langText", lang = Child<Text>(page.gameObject, "Lang"));
        return page;
    }

    static string Word(string lang, string key)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", lang + ".json");
        return JsonDocument.Parse(File.ReadAllText(path)).RootElement.GetProperty(key).GetString();
    }

    [Fact]
    public void SoundSwitchedOffStaysOffAfterARelaunch()
    {
        Fresh.Install();
        SettingsController page = Page(out Switch sound, out _);
        // A frame lets the page's Start read the options, and sound is on after a fresh install.
        Host.Frame();
        Assert.True(sound.IsOn);

        sound.GetComponent<Button>().onClick.Invoke();
        Assert.False(sound.IsOn);
        Assert.False(GameOptions.Instance.IsSoundOn);
        // Notifications are the platform's setting (none off Android); the page only passes it on.
        GameObject.Find("SettingsController/Notification").GetComponent<Button>().onClick.Invoke();
        Assert.False(GameOptions.Instance.IsNotificationOn);
        // The player leaves the app; the page saves on pause.
        page.gameObject.SendMessage("OnApplicationPause", true);

        Fresh.Relaunch();
        Assert.False(GameOptions.Instance.IsSoundOn);
        Page(out sound, out _);
        Host.Frame();
        Assert.False(sound.IsOn);
        // The reloaded page shows the sound switch's Off image.
        Assert.True(GameObject.Find("SettingsController/Sound/Off").activeSelf);
    }

    [Fact]
    public void ChosenLanguageSwitchesTheStringsTellsListenersAndIsKept()
    {
        // The UI culture is set before the install so the starting language is English, which the
        // first asserts expect.
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        Fresh.Install();
        var dialog = Host.Prefab("Dialogs/LangDialog").AddComponent<LangDialog>();
        Set(dialog, "panelTransform", dialog.gameObject.AddComponent<RectTransform>());
        SettingsController page = Page(out _, out Text lang);
        var label = Child<Text>(null, "Label");
        label.gameObject.AddComponent<AutoLocalizedText>();
        // The label is bound to the challenge key, so its text follows the selected language.
        Set(label.GetComponent<LocalizedText>(), "localizedKey", "challenge");
        int raised = 0;
        UnityAction count = () => raised++;
        Reg.OnLanguageChanged.AddListener(count);
        // The listener is removed in finally so a failing assert cannot leave it on the shared
        // event.
        try
        {
            Host.Frame();
            Assert.Equal(Word("en", "challenge"), label.text);
            Assert.Equal("English", lang.text);

            // Picking French through the dialog the page opens raises one change and refreshes
            // both the label and the page's language name.
            page.OnLangClicked();
            UnityEngine.Object.FindObjectOfType<LangDialog>().OnLangSelected("fr");
            Assert.Equal(1, raised);
            Assert.Equal(Word("fr", "challenge"), label.text);
            Assert.Equal("Français", lang.text);
            // Choosing the language in use again changes nothing and tells no one.
            LanguageManager.Instance.SelectLang("fr");
            Assert.Equal(1, raised);
            // A key missing from the language file gives null.
            Assert.Null(LocalizedText.Text("no_such_key"));
            page.gameObject.SendMessage("OnApplicationPause", true);
        }
        finally
        {
            Reg.OnLanguageChanged.RemoveListener(count);
        }

        Fresh.Relaunch();
        // After the relaunch, French is still selected and used for lookups, with no page or
        // listener present.
        Assert.Equal(Word("fr", "limited"), LocalizedText.Text("limited"));
        Assert.Equal("Français", LanguageManager.Instance.GetDisplayLang());
    }
}
