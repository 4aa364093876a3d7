/*
 * Checks how dialogs handle the Back key and the time scale. OpenSettings loads the Settings scene
 * with its page built in the load hook, and Back presses Escape, runs the frame that reads it and
 * then a second of time for what the key sets off. Each test registers the dialog prefab it needs
 * with Host before opening anything.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class DialogTests
{
    /// <summary>The Settings scene with its page, and the kept TransitionHelper and AudioManager.</summary>
    static SettingsController OpenSettings()
    {
        SettingsController settings = null;
        Scene.Kept();
        // The hook is set before LoadScene so that the page is built when Settings loads; the
        // frame after it then starts the page.
        Host.SceneLoaded = name =>
        {
            if (name == "Settings")
            {
                settings = SettingsTests.Page(out _, out _);
            }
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
        // The first Back only closes the language dialog; the second leaves Settings for Home.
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
        // While loading shows, Back closes nothing and does not leave the page.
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
        // Normal starts hidden in the prefab, so finding it active proves the context reached the
        // dialog before it showed.
        normal.SetActive(false);
        Set(pause, "goNormalLevelBtn", normal);

        Dialog dialog = DialogUtil.ShowDialogWithContext("PauseDialog", new PauseDialogContext(true));
        Assert.True(dialog.transform.Find("Normal").gameObject.activeSelf);
        Assert.False(dialog.transform.Find("Challenge").gameObject.activeSelf);
        // Showing the pause dialog stops game time; closing it and one frame restore a scale of 1,
        // and with no dialog open TryCloseDialog gives false.
        Assert.Equal(0, Time.timeScale);

        Assert.True(Dialog.TryCloseDialog());
        Host.Frame();
        Assert.Null(GameObject.Find("PauseDialog(Clone)"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(Dialog.TryCloseDialog());
    }
}
