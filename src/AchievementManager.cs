/*
 * Singleton that tracks the achievement assets not yet complete, subscribes them to their game
 * values, and drops each one when its completion event fires. Scene loads should be bracketed by
 * OnLoadStarted and OnLoadFinished so values changing during a load are not reported. A GOG stats
 * callback triggers a full recheck of every tracked achievement.
 */
using System.Collections.Generic;
using Sirenix.Serialization;
using UnityEngine;

[DisallowMultipleComponent]
public class AchievementManager : MonoBehaviour
{
    [SerializeField] private List<Achievement> _achievements = new List<Achievement>();
    [SerializeField] private SteamManager _steamManager;
    public static AchievementManager Instance;
    private List<Achievement> _currentAchivments = new List<Achievement>();

    private void Awake()
    {
        // Only the first instance registers and initializes; later ones leave Instance unchanged.
        if (Instance == null)
        {
            Instance = this;
            Init();
        }
    }
    public void Init()
    {
        foreach (Achievement achievement in _achievements)
        {
            if (achievement.isComplete == false)
            {
                _currentAchivments.Add(achievement);
                achievement.OnCompleteAchivment.AddListener(RemoveAchievement);
           
            }
        }
        // Replaces the serialized reference with the SteamManager on this same GameObject, or null
        // if there is none.
        _steamManager = GetComponent<SteamManager>();
        if (GogGalaxyManager.Instance != null)
        {
            GogGalaxyManager.Instance.OnStatsRecieved.AddListener(ReCheckAchivement);
        }
        InitAchivment();
    }

 
    private void InitAchivment()
    {
        foreach (Achievement achievement in _currentAchivments)
        {
            achievement.Subscribe(_steamManager);
        }
    }

    public void ReCheckAchivement()
    {
        foreach (Achievement achievement in _currentAchivments.ToArray())
        {
            achievement.SubscribeAndRecheck();
        }
    }

    private void UnInitAchivment()
    {
        foreach (var achivment in _currentAchivments)
        {
            achivment.Unsubscribe();
            achivment.OnCompleteAchivment.RemoveListener(RemoveAchievement);
        }
    }

    public void OnLoadStarted()
    {
        foreach (var achivment in _currentAchivments)
        {
            achivment.Unsubscribe();
        }    
    }

    public void OnLoadFinished()
    {
        foreach (var achivment in _currentAchivments)   
        {
            achivment.Subscribe(_steamManager); 
        }    
    }

    private void RemoveAchievement(Achievement achievement)
    {
        // Runs from the completion event, so a completed achievement is no longer resubscribed
        // after loads.
        _currentAchivments.Remove(achievement);
        achievement.OnCompleteAchivment.RemoveListener(RemoveAchievement);


    }

    public void ResetAchievement()
    {
        // Clears only the flags on the assets; the tracked list and subscriptions stay as they are
        // until Init runs again.
        foreach (var achievement in _achievements)
        {
            achievement.isComplete = false;
        }
    }

    private void OnDisable()
    {
        UnInitAchivment();
    }
}
