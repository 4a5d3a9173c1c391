/*
 * Sets up the game once. Init starts the save system and progress manager, creates a persistent
 * sound controller with settings from Resources, sets up and loads the profile, and saves it
 * outside the editor. In the editor this runs before the first scene loads; elsewhere it runs only
 * on an explicit Init call.
 */
using UnityEngine;

public class ProjectInitializer : MonoBehaviour
{
    private static bool IsInit;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void RuntimeInitialize()
    {
        Debug.Log($"RuntimeInitialize {Time.realtimeSinceStartup}");
        if (Application.isEditor)
        {
            AllLoadedResources.Init();
            var type = GameSerializer.GetLoadedTypes;
            Init();
        }
    }

	public static void Init()
	{
		// The static flag turns every later call into a no-op.
		if (IsInit) { return; }
		IsInit = true;
		GameValueSaveSystem.Init ();
		ProgressManager.Init ();
		var soundSettings = Resources.Load<SoundControllerSettings> ("Settings/SoundControllerSettings");
		Create<SoundController> ().Init (soundSettings);
		// The profile manager gets a new GameObject whose EmptyMonoBehaviour keeps it alive across
		// scene loads from its Start on.
		ProfileManager.Instantiate(new GameObject ($"ForProfileManager").AddComponent<EmptyMonoBehaviour>());
		ProfileManager.Load (null);
		if (!Application.isEditor) {
			ProfileManager.Save ();
		}
	}

    static T Create<T>() where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        // The object survives scene loads, so the created component stays available for the whole
        // session.
        DontDestroyOnLoad(go);
        return go.AddComponent<T>();
    }
}

class EmptyMonoBehaviour : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
