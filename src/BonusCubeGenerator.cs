/*
 * Each time the watched week counter notifies and its value is above zero, adds every configured
 * cube bonus to the scene as many times as its dictionary count. Subscription lasts from Awake to
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System;
using Sirenix.Serialization;

public class BonusCubeGenerator : SerializedMonoBehaviour, IGameValueListener
{
    [SerializeField] private GameValue _weekCounter;
    [OdinSerialize] private Dictionary<CubeDataBonus, int> _dataBonuses;

    public void Call(GameValue weekCounter)
    {
        if (weekCounter.Get() <= 0)
            return;

        foreach(var pair in _dataBonuses)
        {
            // A map of {A: 2, B: 1} results in three AddToSceneCube calls, two on A and one on B.
            for(var i = 0; i < pair.Value; i++)
            {
                pair.Key.AddToSceneCube();
            }
        }
    }

    private void Awake()
    {
        _weekCounter.Subscribe(this);
    }

    private void OnDestroy()
    {
        _weekCounter.Unsubscribe(this);
    }
}
