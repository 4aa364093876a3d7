using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static Switch NewSwitch(GameObject parent, string name)
    {
        var s = Child<Switch>(parent, name);
        s.gameObject.AddComponent<Button>();
        Set(s, "onImage", Child<Transform>(s.gameObject, "On").gameObject);
        Set(s, "offImage", Child<Transform>(s.gameObject, "Off").gameObject);
        return s;
    }

    /// <summary>The Settings scene as laid out in the editor (page controller, transition helper), with the kept AudioManager.</summary>
    static SettingsController OpenSettings()
    {
        SettingsController settings = null;
        var audio = new GameObject("AudioManager");
        Set(audio.AddComponent<AudioManager>(), "soundEffect", audio.AddComponent<AudioSource>());
        Object.DontDestroyOnLoad(audio);
        Host.SceneLoaded = name =>
        {
            if (name != "Settings")
            {
                return;
            }
            var canvas = Host.Prefab("TransitionCanvas");
            Child<RawImage>(canvas, "RawImage");
            new GameObject("TransitionHelper").AddComponent<TransitionHelper>().transitionPrefab = canvas;
            var root = new GameObject("Canvas");
            settings = root.AddComponent<SettingsController>();
            Set(settings, "versionText", Child<Text>(root, "Version"));
            Set(settings, "langText", Child<Text>(root, "Lang"));
            Set(settings, "soundSwitch", NewSwitch(root, "Sound"));
            Set(settings, "notificationSwitch", NewSwitch(root, "Notification"));
        };
        SceneManager.LoadScene("Settings");
        Host.Frame();
        return settings;
    }

    static void Back()
    {
        Input.SimulateKeyDown(KeyCode.Escape);
        Host.Frame();
        Host.Run(1f);
    }

    [Fact]
    public void BackClosesTheOpenDialogBeforeLeavingThePage()
    {
        Fresh.Install();
        var prefab = Host.Prefab("Dialogs/LangDialog");
        Set(prefab.AddComponent<LangDialog>(), "panelTransform", Child<RectTransform>(prefab, "Panel"));
        SettingsController settings = OpenSettings();

        settings.OnLangClicked();
        Assert.NotNull(GameObject.Find("LangDialog(Clone)"));
        Back();
        Assert.Null(GameObject.Find("LangDialog(Clone)"));
        Assert.Equal("Settings", SceneManager.GetActiveScene().name);
        Back();
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LoadingCannotBeClosedAndHoldsTheBackKey()
    {
        Fresh.Install();
        Host.Prefab("Dialogs/LoadingPanel").AddComponent<LoadingDialog>();
        OpenSettings();

        LoadingDialog.StartLoading();
        Back();
        Assert.NotNull(GameObject.Find("LoadingPanel(Clone)"));
        Assert.Equal("Settings", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ContextReachesTheDialogBeforeShowAndCloseRestoresTime()
    {
        Fresh.Install();
        var prefab = Host.Prefab("Dialogs/PauseDialog");
        var pause = prefab.AddComponent<PauseDialog>();
        Set(pause, "panelTransform", Child<RectTransform>(prefab, "Panel"));
        Set(pause, "soundIcon", Child<Image>(prefab, "Sound"));
        Set(pause, "levelText", Child<Text>(prefab, "Level"));
        Set(pause, "goChallengeBtn", Child<Transform>(prefab, "Challenge").gameObject);
        var normal = Child<Transform>(prefab, "Normal").gameObject;
        normal.SetActive(false);
        Set(pause, "goNormalLevelBtn", normal);

        Dialog dialog = DialogUtil.ShowDialogWithContext("PauseDialog", new PauseDialogContext(true));
        Assert.True(dialog.transform.Find("Normal").gameObject.activeSelf);
        Assert.False(dialog.transform.Find("Challenge").gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);

        Assert.True(Dialog.TryCloseDialog());
        Host.Frame();
        Assert.Null(GameObject.Find("PauseDialog(Clone)"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(Dialog.TryCloseDialog());
    }
}
