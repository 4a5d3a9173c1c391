/*
 * Scene assets that wrap a Unity scene name, decide whether they may follow a given previous
 * scene, and run a hook after loading. Load and LoadAsync register a one-shot sceneLoaded handler,
 * which informs ProgressManager and then calls the subclass OnLoad.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class Scene : SerializedScriptableObject
{
    [SerializeField] private string scene;
    [SerializeField] bool isSingleUse = true;
    [SerializeField] int priority;

    protected Scene() : base() { }

    public abstract bool CanStartAfter(Scene previous);

    public bool IsSingleUse => isSingleUse;

    public static Scene GetFirst(Scene a, Scene b)
    {
        if (a == null)
            return b;
        // Higher priority wins and ties keep a; with a at 1 and b at 3, b is returned, and if a is
        // null, b is returned even when it is null too.
        if (b != null && a.priority < b.priority)
            return b;

        return a;
    }

    public bool IsCurrent()
    {
        return SceneManager.GetActiveScene().name == scene;
    }

    public void Load()
    {
        // Subscribed before loading so the load of this scene is caught; the handler removes
        // itself, so it runs once per call.
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene(scene);
    }

    internal AsyncOperation LoadAsync()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        return SceneManager.LoadSceneAsync(scene);
    }

    void OnSceneLoaded(UnityEngine.SceneManagement.Scene arg0, LoadSceneMode arg1)
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        ProgressManager.OnLoad(this);
        OnLoad();
    }

    protected abstract void OnLoad();
}

[CreateAssetMenu(fileName = "IntermediateScene", menuName = "Technotopia/Scene/IntermediateScene")]
public class IntermediateScene : Scene
{
    public override bool CanStartAfter(Scene previous)
    {
        // Refused only right after gameplay; a null previous scene passes.
        return !(previous is GamePlayScene);
    }

    protected override void OnLoad()
    {
    }
}

[CreateAssetMenu(fileName = "GamePlayScene", menuName = "Technotopia/Scene/GamePlayScene")]
public class GamePlayScene : Scene
{
    [OdinSerialize] private SimpleEvent beforePlay;

    public override bool CanStartAfter(Scene previous)
    {
        return !(previous is GamePlayScene);
    }

    protected override void OnLoad()
    {
        beforePlay?.Activate();
    }
}

[CreateAssetMenu(fileName = "MetaprogresScene", menuName = "Technotopia/Scene/MetaprogresScene")]
public class MetaprogresScene : Scene
{
    public override bool CanStartAfter(Scene previous)
    {
        return !(previous is MetaprogresScene);
    }

    protected override void OnLoad()
    {
    }
}
