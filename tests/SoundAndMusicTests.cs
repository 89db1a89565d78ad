/*
 * Checks the sound and music managers through GameManager's fields: which clips each AudioSource
 * recorded in played, its clip and isPlaying, and the volumes the three music layers reach after
 * frames run.
 */
using System;
using UnityEngine;
using Xunit;

public class SoundAndMusicTests : GameTest
{
    [Fact]
    public void PlaySFX_finds_the_clip_by_name_and_plays_it_on_its_source()
    {
        Run("1");
        var sfx = Manager._sfxManager;

        sfx.PlaySFX("TRAP1", true);
        Assert.Equal("trap1", Assert.Single(sfx._oneShotSource.played).name);
        // Names match without case, so TRAP1 plays trap1; the true argument also plays it on
        // _spikes, which a plain call leaves alone.
        Assert.Equal("trap1", Assert.Single(sfx._spikes.played).name);
        sfx.PlaySFX("death");
        Assert.Single(sfx._spikes.played);

        sfx.PlaySFX("drag");
        // drag becomes the looping source's clip instead of a one-shot.
        Assert.Equal("drag", sfx._loopingSource.clip.name);
        Assert.True(sfx._loopingSource.isPlaying);
        sfx.StopSFX();
        Assert.False(sfx._loopingSource.isPlaying);

        sfx.DONTPLAY = true;
        sfx.PlaySFX("clap");
        // With DONTPLAY set, clap is not played, so the one-shot source keeps its two clips, trap1
        // and death.
        Assert.Equal(2, sfx._oneShotSource.played.Count);
        sfx.DONTPLAY = false;
        Assert.Throws<InvalidOperationException>(() => sfx.PlaySFX("no such sound"));
    }

    [Fact]
    public void Music_layers_fade_toward_the_intensity_and_stop()
    {
        Run("2");
        var music = Manager.musicManager;
        AudioSource low = music.lowIntensityAudioSource, mid = music.midIntensityAudioSource, high = music.highIntensityAudioSource;
        // All layers start at 0.5 so that one frame's step can be measured.
        low.volume = mid.volume = high.volume = 0.5f;

        Manager.intensity = GameManager.Intensity.High;
        Run("1");
        // One frame moves each layer 0.5/60 toward its target: up for High, down for the other
        // two.
        Assert.Equal(0.5f + 0.5f / 60, high.volume, 4);
        Assert.Equal(0.5f - 0.5f / 60, mid.volume, 4);
        Assert.Equal(0.5f - 0.5f / 60, low.volume, 4);

        Manager.intensity = GameManager.Intensity.Mid;
        Run("600");
        // After 600 frames at Mid, the mid layer is almost full and the others almost silent.
        Assert.True(mid.volume > 0.99f && low.volume < 0.01f && high.volume < 0.01f);

        music.Stop();
        Assert.False(low.isPlaying || mid.isPlaying || high.isPlaying);
    }
}
