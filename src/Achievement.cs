/*
 * Base achievement asset that listens to its GameValues, where each Call compares the reported
 * value with _valueToComplete. Completion goes to Steam when SteamManager is initialized,
 * otherwise to GOG Galaxy when its manager exists. If the store refuses or is not ready, a retry
 * coroutine runs on AchievementManager.Instance, because a ScriptableObject cannot run coroutines
 * itself. Only a completing path raises OnCompleteAchivment and sets isComplete, which the manager
 * uses to stop tracking the asset.
 */
using System.Collections;
using System.Collections.Generic;
using Galaxy.Api;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Events;
[CreateAssetMenu(fileName = "Achievement", menuName = "Achievement/Achievement")]
public class Achievement : ScriptableObject, IGameValueListener
{
    [SerializeField] protected float _valueToComplete;
    [SerializeField] protected string _achivmentName;
   [SerializeField]  protected List<GameValue> _value = new List<GameValue>();
   [OdinSerialize] public bool isComplete = false;
    public UnityEvent<Achievement> OnCompleteAchivment;
    public virtual void Subscribe(SteamManager steam)
    {
        foreach (GameValue gameValue in _value)
        {
            gameValue.Subscribe(this);
        }
    }

    public void SubscribeAndRecheck()
    {
        foreach (GameValue gameValue in _value)
        {
            gameValue.Subscribe(this);
            // The counter is reset for each value, so a recheck always starts with a fresh set of
            // retries.
            retryCounter = 0;
            // Evaluates the current value immediately instead of waiting for its next change.
            Call(gameValue);
        }
    }

    public virtual void Unsubscribe()
    {
        foreach (GameValue gameValue in _value)
        {
            gameValue.Unsubscribe(this);
        }
    }

    public virtual void Call(GameValue gameValue)
    {
        if (gameValue.Get() >= _valueToComplete && isComplete == false)
        {
            CompleteAchivment();
        }
    }
    private int retryCounter;
    public void CompleteAchivment()
    {
        if (SteamManager.Initialized)
        {
            if (SteamManager.Instance?.SetAchievement(_achivmentName) == false)
            {
                Debug.Log($"try to complete {_achivmentName} failed? retry {retryCounter}");
                AchievementManager.Instance.StartCoroutine(RetrySetAchivement());
                return;
            }
        }
        else if(GogGalaxyManager.Instance!=null)
        {
            // GOG needs both a signed-in user and retrieved stats before writing;
            // StoreStatsAndAchievements then commits the change.
            if (GogGalaxyManager.Instance.IsSignedIn(false) && GogGalaxyManager.Instance.retrieveListener.retrieved)
            {
                GalaxyInstance.Stats().SetAchievement(_achivmentName);
                GalaxyInstance.Stats().StoreStatsAndAchievements();
            }
            else
            {
                if (!GogGalaxyManager.Instance.IsSignedIn(false))
                {
                    Debug.Log("Unsigned Gog");
                }
                if (!GogGalaxyManager.Instance.retrieveListener.retrieved)
                {
                    Debug.Log("Data is not retrieved Gog");
                }

                AchievementManager.Instance.StartCoroutine(RetrySetAchivement());
                return;
            }
        }

        // This is also reached when neither store is present, so the achievement is then marked
        // complete locally only.
        Debug.Log(_achivmentName + " Complete");
        OnCompleteAchivment?.Invoke(this);
        isComplete = true;
    }

    IEnumerator RetrySetAchivement()
    {
        yield return new WaitForSeconds(0.2f);
        // Each attempt waits 0.2 s. The counter rises once per attempt, after the nested call has
        // only scheduled the next one. As a result, at most ten retries follow the first failure,
        // about 2 s in all.
        if (retryCounter < 10)
        {
            CompleteAchivment();
        }

        retryCounter++;
    }
}
