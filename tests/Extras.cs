/*
 * Starts the game and checks what it does. Two tests run the built game in a separate process
 * through GameRun and then check its printed screens and its log. The music test builds a sound
 * controller in this process and steps frames itself. The constructor points Resources at the
 * Resources folder beside the test assembly before any test loads an asset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.SceneBuilding;

/// <summary>Achievements, sound, links and extras. Sound belongs to no scene here yet,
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
        Assert.Contains("StartProject", screen);
        Assert.Contains("\nAchievements", screen);
        Assert.Contains("SteamAPI_Init() failed", game.Log);
        Assert.DoesNotContain("Exception", game.Log);
    }

    [Fact]
    public void MusicPlaysTrackAfterTrackNeverTheSameTwiceInARow()
    {
        if (Isolated.Fork(this)) return;
        var settings = Resources.Load<SoundControllerSettings>("Settings/SoundControllerSettings");
        for (int i = 0; i < settings.music.Count; i++) settings.music[i].Set("seconds", i + 1.5f); // a track is known by its length
        var sound = Make("T", null, typeof(SoundController));
        sound.GetComponent<SoundController>().Init(settings);
        var music = sound.GetComponent<AudioSource>();
        var played = new List<int>();
        // Each frame, a start of playback records the time and an end adds the whole seconds
        // elapsed. With i counting from 0, the lengths are 1.5, 2.5 and 3.5 seconds, which
        // truncate to the 1, 2 and 3 the last assertion expects.
        for (float started = -1; played.Count < 30; Player.Frame())
        {
            if (music.isPlaying && started < 0) started = Time.unscaledTime;
            else if (!music.isPlaying && started >= 0) { played.Add((int)(Time.unscaledTime - started)); started = -1; }
        }
        UnityEngine.Object.DestroyImmediate(sound);
        // Zipping the list with itself shifted by one pairs each track with the next, so no track
        // may follow itself.
        Assert.All(played.Zip(played.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
        Assert.Equal(new[] { 1, 2, 3 }, played.Distinct().OrderBy(t => t));
    }

    [Fact]
    public void TheLinkPrintsItsAddressACheatKeyAddsAValueAndTheFogFollowsTheCamera()
    {
        using var game = new GameRun();
        var output = game.Run("wait 10", "click Canvas/Links/Community", "click Canvas/Disclaimer/Window/Accept", "click Canvas/Menu/NewRun",
            "click Canvas/AcceptWindow/Yes", "wait 1", "key Escape", "wait 16", "wait 3", "mouse 0", "wait 1", "mouse 0", "wait 1", "mouse 0", "wait 6",
            "key Alpha1", "wait 0.2", "screen", "drag 0 0 0 6 6", "wait 3", "screen", "quit");
        Assert.Contains("open url: https://example.com/community\n", output.Replace("\r", ""));
        // Splitting at each screen's Achievements line and skipping what comes before the first
        // one leaves one piece per screen command: screens[0] is from before the drag and
        // screens[1] from after it.
        var screens = output.Split("Achievements\n").Skip(1).ToArray();
        Assert.Contains("Bus \"200\"", screens[0]);
        Assert.Contains("FogOfWar [fog: 197 of 1681 cells revealed around 0,0]", screens[0]);
        // The drag moves the fog's centre from 0,0 to -8,-8 while the revealed count stays at 197.
        Assert.Contains("FogOfWar [fog: 197 of 1681 cells revealed around -8,-8]", screens[1]);
        Assert.Matches("FPS \"[0-9.]+\"", screens[0]);
        Assert.DoesNotContain("Exception", game.Log);
    }
}
