/*
 * A lazily created single instance holds the sound and notification switches, read once on
 * creation. Sound is read from and written to PlayerPrefs, and notifications go through
 * PlatformUtils. Each setter writes through only when the value actually changes.
 */
using UnityEngine;

public class GameOptions
{

    private bool isSoundOn;
    private bool isNotificationOn;

    private GameOptions()
    {
        // Sound defaults to on when the key was never stored.
        isSoundOn = PlayerPrefs.GetInt("game_option_sound_on", 1) == 1;
        isNotificationOn = PlatformUtils.IsNotificationOn();
    }

    private static GameOptions instance = null;
    public static GameOptions Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameOptions();
            }
            return instance;
        }
    }

    public bool IsSoundOn
    {
        get { return isSoundOn; }
        set
        {
            if (isSoundOn != value)
            {
                isSoundOn = value;
                // Stored as 1 or 0; no PlayerPrefs.Save call follows here.
                PlayerPrefs.SetInt("game_option_sound_on", isSoundOn ? 1 : 0);
            }
        }
    }

    public void ToggleSound()
    {
        IsSoundOn = !isSoundOn;
    }

    public bool IsNotificationOn
    {
        get { return isNotificationOn; }
        set
        {
            if (isNotificationOn != value)
            {
                isNotificationOn = value;
                // The platform setting is updated only on a real change, so setting the same value
                // makes no platform call.
                PlatformUtils.SetIsNotificationOn(isNotificationOn);
            }
        }
    }
}
