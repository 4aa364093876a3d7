using System.Reflection;
using UnityEngine;
using Xunit;

public class SoundTests
{
    /// <summary>The scene's AudioManager with its effects source, as a scene holds it.</summary>
    internal static AudioSource PutAudioManager()
    {
        var go = new GameObject("AudioManager");
        AudioSource source = go.AddComponent<AudioSource>();
        AudioManager manager = go.AddComponent<AudioManager>();
        typeof(AudioManager).GetField("soundEffect", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, source);
        return source;
    }

    [Fact]
    public void EffectsPlayOnlyWhileSoundIsOn()
    {
        Fresh.Install();
        AudioSource source = PutAudioManager();

        GameOptions.Instance.IsSoundOn = false;
        SoundHelper.Button();
        SoundHelper.SingleCoin();
        Assert.Null(source.lastOneShot);

        GameOptions.Instance.IsSoundOn = true;
        SoundHelper.Hit();
        Assert.Equal("hit", source.lastOneShot.name);
    }
}
