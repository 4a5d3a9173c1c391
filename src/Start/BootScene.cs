/*
 * The boot scene, first in build order: the StartProject logos, and the object that holds
 * AchievementManager with SteamManager, kept across scenes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static UnityEngine.SceneBuilding;

public static class BootScene
{
    public const string Name = "Boot";

    /// <summary>
    /// Makes the boot objects from scratch. The logo video player starts disabled and the logo
    /// image fully transparent, so neither plays nor shows until something turns it on;
    /// StartProject is handed both.
    /// </summary>
    public static void Build()
    {
        var canvas = Make("Canvas", null, typeof(Canvas));
        var logoPlayer = Make("LogoVideo", canvas.transform, typeof(VideoPlayer)).GetComponent<VideoPlayer>();
        // Resources.Load returns null when no VideoClip exists at Resources/Video/Logo, and the
        // player then has no clip.
        logoPlayer.clip = Resources.Load<VideoClip>("Video/Logo");
        logoPlayer.enabled = false;
        var logo = Make("Logo", canvas.transform, typeof(Image)).GetComponent<Image>();
        logo.color = Color.clear;
        Make("StartProject", null, typeof(StartProject)).GetComponent<StartProject>()
            .Set("rallezaLogoPlayer", logoPlayer)
            .Set("welsatixLogo", logo);

        // SteamManager and AchievementManager share one object, and the manager is handed that
        // same SteamManager. Its achievements are every Achievement asset under
        // Resources/Achievements, as a list.
        var achievements = Make("Achievements", null, typeof(SteamManager), typeof(AchievementManager));
        achievements.GetComponent<AchievementManager>()
            .Set("_achievements", Resources.LoadAll<Achievement>("Achievements").ToList())
            .Set("_steamManager", achievements.GetComponent<SteamManager>());
    }
}
