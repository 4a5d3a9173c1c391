/*
 * Tests the profile files and the settings file directly in this process, without a fresh load of
 * the game. The static constructor points XDG_CONFIG_HOME at a new temporary folder, loads the
 * resources, runs ProjectInitializer.Init once, and works out the Saves folder under that config
 * folder from the company and product names. Both tests read and write that folder, and the
 * instance constructor sets Resources.Root again before each test.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The rules the main menu's jobs rest on: profile files and the settings file.</summary>
public class MenuRules
{
    static readonly string Saves;

    static MenuRules()
    {
        var config = Path.Combine(Path.GetTempPath(), "menu-rules-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(config).FullName);
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Data", "Resources");
        AllLoadedResources.Instance = Resources.Load<AllLoadedResources>("AllLoadedResources");
        ProjectInitializer.Init();
        Saves = Path.Combine(config, Application.companyName, Application.productName, "Saves");
    }

    public MenuRules()
    {
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Data", "Resources");
    }

    static void WaitFor(Func<bool> condition)
    {
        // Polls at most 500 times at 10 ms, about five seconds, and then asserts, so a condition
        // that never holds fails the test instead of hanging it.
        for (int i = 0; i < 500 && !condition(); i++) Thread.Sleep(10);
        Assert.True(condition());
    }

    [Fact]
    public void AProfileIsItsSaveFileAndANewProfileKeepsOnlyTheCopiedValues()
    {
        var money = Resources.Load<GameValue>("GameValues/Money");
        var volume = Resources.Load<GameValue>("GameValue/SettingsValue/Copied/Volume");
        var file = Path.Combine(Saves, "7.save");
        File.Delete(file);
        money.Set(12);
        volume.Set(0.5f);
        ProfileManager.SaveAs("7");
        // The save file is polled for, because SaveAs does not promise that the file exists when
        // it returns.
        WaitFor(() => File.Exists(file));
        Assert.Contains("7", ProfileManager.GetAllSavesName());
        Assert.Equal("7", PlayerPrefs.GetString("CurrentPlayer"));

        // Loading profile 8, which has no file, resets Money to 0 but keeps the Copied volume at
        // 0.5, and still makes 8 the current player.
        ProfileManager.Load("8");
        Assert.Equal(0, money.Get());
        Assert.Equal(0.5f, volume.Get());
        Assert.Equal("8", PlayerPrefs.GetString("CurrentPlayer"));

        ProfileManager.Load("7");
        Assert.Equal(12, money.Get());
    }

    [Fact]
    public void TheSettingsFileGivesBackWhatWasSavedAndDefaultsWithoutIt()
    {
        File.Delete(Path.Combine(Saves, "Config.dat"));
        // With no Config.dat present, Load gives defaults, and Language is -1.
        Assert.Equal(-1, LastGameSetting.Load().Language);

        new LastGameSetting { Move = 0.3f, Rotate = 0.4f, Zoom = 0.5f, Language = 1, Sound = 0.6f, Music = 0.7f, Vsync = false, Inverse = false, Anti_Alysing = 1 }.Save();
        var loaded = LastGameSetting.Load();
        Assert.Equal(new object[] { 0.3f, 0.4f, 0.5f, 1, 0.6f, 0.7f, false, false, 1 },
            new object[] { loaded.Move, loaded.Rotate, loaded.Zoom, loaded.Language, loaded.Sound, loaded.Music, loaded.Vsync, loaded.Inverse, loaded.Anti_Alysing });
    }
}
