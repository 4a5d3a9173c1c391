/*
 * Tests the main menu end to end by handing command scripts to a GameRun, whose Run returns the
 * output of one start of the game, and then checking that output and the files left in its saves
 * and config folders. A test builds one GameRun and may run it several times, so later runs see
 * the saves and settings of earlier ones, which is how these tests check what outlives a run.
 * Screens cuts an output into one string per screen dump, so an assertion can aim at the screen of
 * a given step. The path constants are prefixes joined to a slot, page or tab name in the click
 * and set commands.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>The main menu's jobs, tried through the start command as a new user would.</summary>
public class MainMenuJobs
{
    /// <summary>
    /// Opens every script here, so that the commands after it act on the main menu and not on the
    /// boot.
    /// </summary>
    const string Boot = "wait 10";
    /// <summary>
    /// Prefixes of the profile and settings panels, joined to names such as Slot0/Create or
    /// GamePage/Move.
    /// </summary>
    const string Profiles = "Canvas/ProfileManagerMenu/Panel/";
    const string Settings = "Canvas/SettingMenu/Panel/";

    /// <summary>The screens of one run, one for each `screen` command.</summary>
    static string[] Screens(string output) => output.Split("Achievements\n").Skip(1).ToArray();

    [Fact]
    public void BootEndsInTheMainMenuShowingTheVersionOfTheSettingsFile()
    {
        using var game = new GameRun();
        // The expected version is read from the same ProjectSettings.json in the output folder, so
        // the check follows that file instead of a fixed string.
        var version = (string)JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "ProjectSettings.json")))["version"];
        // Only one screen is dumped, so the whole output is searched and Screens is not needed.
        var screen = game.Run(Boot, "screen", "quit");
        Assert.Contains("Play [button]", screen);
        Assert.Contains($"Version \"{version}\"", screen);
    }

    [Fact]
    public void NewRunLoadsTheFirstDefaultScenePlayContinuesItTutorialAndExitWork()
    {
        using var game = new GameRun();
        // Four dumps: before the disclaimer is accepted, after NewRun asks for confirmation, after
        // No closes that window, and after a second NewRun, Yes and a wait have loaded the run.
        var screens = Screens(game.Run(Boot, "screen", "click Canvas/Disclaimer/Window/Accept", "click Canvas/Menu/NewRun", "screen",
            "click Canvas/AcceptWindow/No", "screen", "click Canvas/Menu/NewRun", "click Canvas/AcceptWindow/Yes", "wait 1", "screen", "quit"));
        // The disclaimer window is checked at its exact indent, two spaces under Canvas, so other
        // windows of that name do not match.
        Assert.Contains("  Disclaimer\n    Window", screens[0]);
        Assert.DoesNotContain("AcceptWindow", screens[0]);
        Assert.DoesNotContain("    Window", screens[1]);
        Assert.Contains("AcceptWindow", screens[1]);
        Assert.DoesNotContain("AcceptWindow", screens[2]);
        Assert.Contains("  Comics", screens[3]);
        // The new run writes -1.save; the scene names sit inside a JSON string value there, so
        // their quotes show escaped.
        Assert.Contains("\\\"GamePlay\\\"", File.ReadAllText(Path.Combine(game.SavesFolder, "-1.save")));

        // Each Run is a separate start over the same folders: Play continues the run saved above,
        // and Tutorial loads a scene that shows TutorialBonusGenerator.
        Assert.Contains("  Comics", game.Run(Boot, "click Canvas/Menu/Play", "wait 1", "screen", "quit"));
        Assert.Contains("TutorialBonusGenerator", game.Run(Boot, "click Canvas/Menu/TutorialMenu/Tutorial", "wait 1", "screen", "quit"));
        // Two screen commands but only one dump: Exit ends the game before the second screen is
        // printed.
        Assert.Single(Screens(game.Run(Boot, "screen", "click Canvas/Menu/Exit", "screen")));
    }

    [Fact]
    public void ProfilesAreMadeSwitchedAndDeletedAsSaveFilesThatOutliveTheRun()
    {
        using var game = new GameRun();
        // Creates profiles in slots 0 and 1, selects slot 0 and deletes slot 1, with one dump
        // after the creations and one after the deletion.
        var screens = Screens(game.Run(Boot, "click Canvas/Menu/Profiles", "click " + Profiles + "Slot0/Create", "wait 1",
            "click " + Profiles + "Slot1/Create", "wait 1", "screen", "click " + Profiles + "Slot0/Profile/Select", "wait 1",
            "click " + Profiles + "Slot1/Profile/Delete", "wait 1", "screen", "quit"));
        // After the two creations the shown player is the one made second.
        Assert.Contains("PlayerName \"002\"", screens[0]);
        Assert.Contains("Save Ok 1", game.Log);
        Assert.Contains("PlayerName \"001\"", screens[1]);
        Assert.DoesNotContain("Slot1\n        Create [button]\n          Label \"New profile\"\n        Profile", screens[1]);
        Assert.True(File.Exists(Path.Combine(game.SavesFolder, "0.save")));
        Assert.False(File.Exists(Path.Combine(game.SavesFolder, "1.save")));
        // The player prefs file lies under the test's config home, in the unity3d folder for this
        // company and product.
        var prefs = Path.Combine(game.ConfigHome, "unity3d", "GameStudio", "CityBuilder", "PlayerPrefs.json");
        Assert.Contains("\"CurrentPlayer\":\"0\"", File.ReadAllText(prefs));

        File.Copy(Path.Combine(game.SavesFolder, "0.save"), Path.Combine(game.SavesFolder, "7.save")); // a save of another name takes the first free slot
        // This run opens the profiles with slot 0 and the copied save present, then deletes slot
        // 0, the current profile.
        screens = Screens(game.Run(Boot, "click Canvas/Menu/Profiles", "screen", "click " + Profiles + "Slot0/Profile/Delete", "wait 1", "screen", "quit"));
        Assert.Contains("PlayerName \"001\"", screens[0]);
        Assert.Contains("Slot0\n        Create [button]\n          Label \"New profile\"\n        Profile", screens[0]);
        // With the current profile deleted, the player name shown is empty.
        Assert.Contains("PlayerName \"\"", screens[1]);
        Assert.False(File.Exists(Path.Combine(game.SavesFolder, "0.save")));
        // The copy now lives as 1.save, and it survives the deletion of slot 0.
        Assert.True(File.Exists(Path.Combine(game.SavesFolder, "1.save")));

        File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\"CurrentPlayer\":\"-1\"", "\"CurrentPlayer\":\"Player\"")); // the default save's name
        // Starting with the prefs pointing at that name shows an empty player and creates no
        // profile file in slot 0.
        Assert.Contains("PlayerName \"\"", game.Run(Boot, "screen", "quit"));
        Assert.False(File.Exists(Path.Combine(game.SavesFolder, "0.save")));
    }

    [Fact]
    public void SettingsAreAppliedSavedOnApplyAndAppliedAgainAtTheNextStart()
    {
        using var game = new GameRun();
        // Sets every control on the game, sound and graphics pages, dumps the screen before Apply
        // and again after Apply and a wait.
        var screens = Screens(game.Run(Boot, "click Canvas/Menu/Settings", "set " + Settings + "GamePage/Language German",
            "set " + Settings + "GamePage/Move 0.5", "set " + Settings + "GamePage/Rotate 0.4", "set " + Settings + "GamePage/Zoom 0.3",
            "set " + Settings + "GamePage/Invert false", "click " + Settings + "Tabs/SoundTab", "set " + Settings + "SoundPage/Music 0.7",
            "set " + Settings + "SoundPage/Sound 0.1", "click " + Settings + "Tabs/GraphicsTab", "set " + Settings + "GraphicsPage/VSync false",
            "set " + Settings + "GraphicsPage/AntiAliasing false", "set " + Settings + "GraphicsPage/Resolution 1280x720",
            "set " + Settings + "GraphicsPage/FullScreen false", "screen", "click " + Settings + "Apply", "wait 1", "screen", "quit"));
        // The German label shows before Apply, so a language choice takes effect at once; the game
        // page is hidden by then because the graphics tab is open.
        Assert.Contains("Label \"Übernehmen\"", screens[0]);
        Assert.DoesNotContain("GamePage", screens[0]);
        // Only the part before the profile menu is searched, so a Panel of that menu cannot hide a
        // settings panel left open.
        Assert.DoesNotContain("    Panel", screens[1].Split("ProfileManagerMenu")[0]);
        var config = JObject.Parse(File.ReadAllText(Path.Combine(game.SavesFolder, "Config.dat")));
        // Config.dat uses its own key spellings; the values are joined in the order of this key
        // list, so Language 1 lines up with the German entry at index 1 of its dropdown.
        Assert.Equal("0.5 0.4 0.3 1 0.1 0.7 False False 1", string.Join(" ",
            new[] { "Move", "Rotate", "Zoom", "Language", "Sound", "Music", "Vsync", "Inverse", "Anti_Alysing" }.Select(k => config[k].ToString())));

        // A fresh start over the same folders dumps the main menu and then each settings page, to
        // show that the saved settings are read back.
        var next = game.Run(Boot, "screen", "click Canvas/Menu/Settings", "screen", "click " + Settings + "Tabs/SoundTab", "screen",
            "click " + Settings + "Tabs/GraphicsTab", "screen", "quit");
        // The Play label is already German at the main menu, so the language is applied at start
        // and not only once the settings open.
        Assert.Contains("Label \"Spielen\"", next);
        foreach (var shown in new[] { "Language [dropdown 1: German]", "Move [slider 0.5]", "Invert [toggle off]", "Music [slider 0.7]",
            "Sound [slider 0.1]", "Resolution [dropdown 0: 1280x720]", "FullScreen [toggle off]", "AntiAliasing [toggle off]", "VSync [toggle off]" })
            Assert.Contains(shown, next);
    }
}
