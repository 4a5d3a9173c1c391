/*
 * The start: registers the scenes in build order and hands over to the player, which loads the
 * first scene and runs frames, reading console commands between them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        RegisterScenes();
        Player.Run(System.Console.In, System.Console.Out);
    }

    public static void RegisterScenes()
    {
        if (SceneManager.sceneCountInBuildSettings > 0) return;
        SceneManager.Register(BootScene.Name, BootScene.Build);
        SceneManager.Register(MainMenuScene.Name, MainMenuScene.Build);
        SceneManager.Register(IntroBuilder.Name, IntroBuilder.Build);
        SceneManager.Register(GamePlayBuilder.Name, GamePlayBuilder.Build);
        SceneManager.Register(MetaProgressionScene.Name, MetaProgressionScene.Build);
        SceneManager.Register(TutorialScene.Name, TutorialScene.Build);
    }
}
