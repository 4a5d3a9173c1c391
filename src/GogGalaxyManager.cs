/*
 * Keeps the GOG Galaxy session that achievements are sent through: signs the user in when it
 * starts and asks once for the user's stats and achievements; retrieveListener records their
 * arrival and OnStatsRecieved announces it.
 */
using Galaxy.Api;
using UnityEngine;
using UnityEngine.Events;

public class GogGalaxyManager : MonoBehaviour
{
    public static GogGalaxyManager Instance { get; private set; }

    public StatsRetrieveListener retrieveListener = new StatsRetrieveListener();
    public UnityEvent OnStatsRecieved = new UnityEvent();

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        GalaxyInstance.User().SignInGalaxy(false);
    }

    private void Update()
    {
        if (!retrieveListener.requested && IsSignedIn(true))
        {
            retrieveListener.requested = true;
            GalaxyInstance.Stats().RequestUserStatsAndAchievements(retrieveListener);
        }
    }

    public bool IsSignedIn(bool silent)
    {
        bool signedIn = GalaxyInstance.User().SignedIn();
        if (!signedIn && !silent)
        {
            Debug.Log("GOG Galaxy: the user is not signed in");
        }
        return signedIn;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public class StatsRetrieveListener : IUserStatsAndAchievementsRetrieveListener
    {
        public bool requested;
        public bool retrieved;

        public void OnUserStatsAndAchievementsRetrieveSuccess()
        {
            retrieved = true;
            Instance?.OnStatsRecieved.Invoke();
        }
    }
}
