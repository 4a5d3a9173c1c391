/*
 * Keeps the list of scenes that may still be played and picks the next one after the current
 * scene. Init must run first to load the main menu and tutorial scenes. The current scene is found
 * lazily, with the main menu as fallback, and afterwards changes only through OnLoad. The list is
 * saved and restored through the Mediator under the key "Scene".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ProgressManager
{
    private static List<Scene> activeScenes = new List<Scene>();
    private static Scene curentScene = null;
    
    public static string PreviousSceneName = "";

    public static int ActiveSceneCount => activeScenes.Count;
    private static Scene mainMenu;
    private static Scene tutor;

    public static void Init()
    {
        mainMenu = Resources.Load<Scene>("Scenes/Default/MainMenu");
        tutor = Resources.Load<Scene>("Scenes/GamePlayTutorial_free"); 
    }

    public static void AddScene(Scene scene) => activeScenes.Add(scene);

    public static void SetDefaultScenes()
    {
        Debug.Log("SetDefaultScenes Start");
        activeScenes.Clear();
        activeScenes.AddRange(Resources.LoadAll<Scene>("Scenes/Default"));
        Debug.Log("SetDefaultScenes End");

    }


    public static void LoadNextScene()
    {
        // Every transition also saves the profile, after the scene load has started.
        PreviousSceneName = SceneManager.GetActiveScene().name;
        var nextScene = GetNextScene();
        nextScene.Load();
        Debug.Log("LoadNextScene "+ nextScene.name);
        ProfileManager.Save();
    }

    public static AsyncOperation LoadNextSceneAsync()
    { 
        PreviousSceneName = SceneManager.GetActiveScene().name;
        var nextScene = GetNextScene(); 
        var result = nextScene.LoadAsync();
        Debug.Log("LoadNextSceneAsync " + nextScene.name);
        ProfileManager.Save();
        return result;
    }

    static Scene GetNextScene()
    {
        if (curentScene is null)
        {
            curentScene = SenceCurentScene();
        }

        // A single-use current scene is removed before choosing, so it cannot be picked again.
        OnUnload();

        if (curentScene == tutor)
        {
            return mainMenu;
        }

        // Scene.GetFirst is applied pairwise to the scenes allowed after the current one to pick a
        // single scene. With no candidates, Aggregate throws InvalidOperationException.
        return activeScenes.Where(s => s.CanStartAfter(curentScene)).Aggregate(Scene.GetFirst);
    }

    private static Scene SenceCurentScene()  
    {
       return  activeScenes.FirstOrDefault(s => s.IsCurrent()) ?? mainMenu;
    }

    public static void LoadMainMenuScene() => mainMenu.Load(); 

    public static void LoadTutorialScene() => tutor.Load();


    public static void OnLoad(Scene scene) => curentScene = scene;
    static void OnUnload()
    {
        if (curentScene.IsSingleUse) activeScenes.Remove(curentScene);
    }

    public static void Remove(Scene scene) => activeScenes.Remove(scene);



    public static ISaveLoaded GetSaveLoadedMediator() => new Mediator();

    private class Mediator : ISaveLoaded, ISimpleCollection<Scene>
    {
        public IEnumerable<SaveLoader> GetSaveLoaders()
        {  
            yield return new SaveLoader<Scene>("Scene", this);
        }

        public void OnLoaded() { }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public IEnumerable<Scene> Get() => activeScenes; 

        /// <summary>
        /// Replaces the contents in place, so the same list object is kept.
        /// </summary>
        public void Set(IEnumerable<Scene> collection)
        {
            activeScenes.Clear();
            activeScenes.AddRange(collection);
        }
    }
}
