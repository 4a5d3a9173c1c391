using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.SceneBuilding;

/// <summary>Achievements (J22), sound (J23), links and extras (J24). Sound belongs to no scene here yet,
/// so it is made as its scene would make it and run frame by frame; the extras are played from the start.</summary>
public class Extras
{
    public Extras()
    {
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
    }

    [Fact]
    public void TheBootSceneKeepsTheAchievementsWhileSteamRefusesTheLicence()
    {
        if (Isolated.Fork(this)) return;
        using var game = new GameRun();
        var screen = game.Run("wait 1", "screen", "quit");
        Assert.Contains("\nAchievements", screen);
        Assert.Contains("SteamAPI_Init() failed", game.Log);
        Assert.DoesNotContain("Exception", game.Log);
    }

    [Fact]
    public void SoundPlaysMusicAndTheEffectsAskedForAndFollowsLoadsAndFocus()
    {
        if (Isolated.Fork(this)) return;
        var settings = Resources.Load<SoundControllerSettings>("Settings/SoundControllerSettings");
        var sound = Make("T", null, typeof(SoundController));
        sound.GetComponent<SoundController>().Init(settings);
        var sources = sound.GetComponents<AudioSource>();
        var (music, sfx, typing) = (sources[0], sources[1], sources[2]);
        Player.Wait(0.2f);
        Assert.True(music.isPlaying);
        Assert.Contains(music.lastPlayed, settings.music);

        SoundController.PlaySfx(3);
        Assert.Same(settings.sfx[3], sfx.lastPlayed);
        SoundController.EnergyCubeSfx();
        Assert.Same(settings.energyCubeSfx[0], sfx.lastPlayed);
        SoundController.QuestSfx();
        Assert.Same(settings.questGivingSfx[0], sfx.lastPlayed);
        SoundController.UpgradeSfx();
        Assert.Same(settings.upgradeSfx[0], sfx.lastPlayed);
        SoundController.BuildSfx();
        Assert.Contains(sfx.lastPlayed, settings.buildingSfx);
        Input.Press(KeyCode.Mouse0);
        Player.Frame();
        Assert.Contains(sfx.lastPlayed, settings.clickSfx);
        SoundController.PlayTextSound();
        Assert.Contains(typing.lastPlayed, settings.textTypeSfx);

        SoundController.SetSFXMute(true);
        Assert.Equal(0, sfx.volume);
        SoundController.SetSFXMute(false);
        Assert.Equal(1, sfx.volume);
        Player.Focus(false);
        Assert.True(AudioListener.pause);
        Player.Focus(true);
        Assert.False(AudioListener.pause);

        var mixer = Resources.Load<AudioMixer>("Audio/Mixer");
        Assert.Same(mixer, music.outputAudioMixerGroup.audioMixer);
        Assert.Same(mixer, sfx.outputAudioMixerGroup.audioMixer);
        Assert.NotSame(music.outputAudioMixerGroup, sfx.outputAudioMixerGroup);
        UnityEngine.Object.DestroyImmediate(sound);
    }

    [Fact]
    public void TheLinkPrintsItsAddressACheatKeyAddsAValueAndTheFogFollowsTheCamera()
    {
        using var game = new GameRun();
        var output = game.Run("wait 10", "click Canvas/Links/Community", "click Canvas/Disclaimer/Window/Accept", "click Canvas/Menu/NewRun",
            "click Canvas/AcceptWindow/Yes", "wait 1", "key Escape", "wait 16", "wait 3", "mouse 0", "wait 1", "mouse 0", "wait 1", "mouse 0", "wait 6",
            "key Alpha1", "wait 0.2", "screen", "drag 0 0 0 6 6", "wait 3", "screen", "quit");
        Assert.Contains("open url: https://example.com/community\n", output.Replace("\r", ""));
        var screens = output.Split("Achievements\n").Skip(1).ToArray();
        Assert.Contains("Bus \"200\"", screens[0]);
        Assert.Contains("FogOfWar [fog: 197 of 1681 cells revealed around 0,0]", screens[0]);
        Assert.Contains("FogOfWar [fog: 197 of 1681 cells revealed around -8,-8]", screens[1]);
        Assert.Matches("FPS \"[0-9.]+\"", screens[0]);
        Assert.DoesNotContain("Exception", game.Log);
    }
}
