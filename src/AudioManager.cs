/*
 * Plays one-shot sound effects through a single serialized AudioSource, loading a clip from
 * Resources by path when given a string, and offers stop, pause and resume on that source.
 */
using UnityEngine;

public class AudioManager : MonoSingleton<AudioManager>
{
    [SerializeField]
    private AudioSource soundEffect;

    private AudioClip latestClip;

    public void PlaySound(string path)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        PlaySound(clip);
    }

    public void PlaySound(AudioClip clip)
    {
        latestClip = clip;
        soundEffect.PlayOneShot(clip);
    }

    public void StopSound()
    {
        soundEffect.Stop();
    }

    public void PauseSound()
    {
        soundEffect.Pause();
    }

    public void ResumeSound()
    {
        soundEffect.UnPause();
    }

    public void MuteSound(bool muted)
    {
        if (muted)
        {
            // AudioListener.volume is global, so muting silences every AudioSource in the scene,
            // not only soundEffect; unmuting always restores full volume 1.
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }
    }
}
