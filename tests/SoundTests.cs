/*
 * Checks that effect helpers play a clip on the kept audio source only while the sound option is
 * on.
 */
using UnityEngine;
using Xunit;

public class SoundTests
{
    [Fact]
    public void EffectsPlayOnlyWhileSoundIsOn()
    {
        Fresh.Install();
        AudioSource source = Scene.Kept();

        GameOptions.Instance.IsSoundOn = false;
        SoundHelper.Button();
        SoundHelper.SingleCoin();
        Assert.Null(source.lastOneShot);

        GameOptions.Instance.IsSoundOn = true;
        SoundHelper.Hit();
        // The unmuted hit leaves its clip as the last one-shot.
        Assert.Equal("hit", source.lastOneShot.name);
    }
}
