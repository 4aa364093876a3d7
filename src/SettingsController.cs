/*
 * Shows the settings page: version and language labels, sound and notification switches kept in
 * step with GameOptions, and buttons for the language dialog, contact, rate, share and going home.
 * Start fills the labels, wires the switches, plays the slide-in and subscribes to language
 * changes. OnDestroy removes that subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class SettingsController : BasePageController
{
    [SerializeField]
    Text versionText;
    [SerializeField]
    Switch soundSwitch;
    [SerializeField]
    Switch notificationSwitch;
    [SerializeField]
    Text langText;

    void Start()
    {
        versionText.text = PlatformUtils.GetVersionName();
        langText.text = LanguageManager.Instance.GetDisplayLang();

        soundSwitch.GetComponent<Button>().onClick.AddListener(this.OnSoundSwitchClicked);
        // Reset shows the stored value without flipping it; clicks go through Toggle below.
        soundSwitch.Reset(GameOptions.Instance.IsSoundOn);
        notificationSwitch.GetComponent<Button>().onClick.AddListener(this.OnNotificationSwitchClicked);
        notificationSwitch.Reset(GameOptions.Instance.IsNotificationOn);

        SlideIn();

        Reg.OnLanguageChanged.AddListener(this.OnLanguageChanged);
    }

    void OnDestroy()
    {
        Reg.OnLanguageChanged.RemoveListener(this.OnLanguageChanged);
    }

    void SlideIn()
    {
        // A negative screen width: the panel is shifted right by one screen width and tweened
        // back, while the transition image is tweened one width to the left.
        var offset = -Screen.width;
        var panel = GameObject.Find("Canvas/Panel");
        var transitionObject = GameObject.Find("TransitionCanvas(Clone)");
        // Without a transition canvas from the previous page, the panel stays where it is with no
        // animation.
        if (transitionObject == null)
        {
            return;
        }
        var rawImage = transitionObject.transform.Find("RawImage").GetComponent<RawImage>();
        if (rawImage == null)
        {
            return;
        }
        if (panel != null)
        {
            Vector2 newPos = panel.transform.position;
            // With a width of 1080, the panel jumps from x to x + 1080, then slides back to x over
            // PageTransitionDuration.
            newPos.x += -offset;
            panel.transform.position = newPos;
            panel.transform.DOMoveX(newPos.x + offset, TransitionHelper.PageTransitionDuration);
        }
        rawImage.transform.DOMoveX(rawImage.transform.position.x + offset, TransitionHelper.PageTransitionDuration).OnComplete(()=>
        {
            // The transition canvas is removed only after its image has slid off.
            Destroy(transitionObject);
        });
    }

    void OnLanguageChanged()
    {
        langText.text = LanguageManager.Instance.GetDisplayLang();
    }

    void OnSoundSwitchClicked()
    {
        soundSwitch.Toggle();
        // The switch flips first, and the option is then read from its new state, so the two stay
        // in agreement.
        GameOptions.Instance.IsSoundOn = soundSwitch.IsOn;
    }

    void OnNotificationSwitchClicked()
    {
        notificationSwitch.Toggle();
        GameOptions.Instance.IsNotificationOn = notificationSwitch.IsOn;
    }

    public void OnLangClicked()
    {
        DialogUtil.ShowDialog("LangDialog");
    }

    public void OnContactClicked()
    {
        SoundHelper.Button();
        PlatformUtils.ContactUs();
    }

    public void OnRateClicked()
    {
        SoundHelper.Button();
        PlatformUtils.RateUs();
    }

    public void OnShareClicked()
    {
        SoundHelper.Button();
        PlatformUtils.ShareApp();
    }

    public void OnBackClicked()
    {
        SceneNavigator.GoHome();
    }
}
