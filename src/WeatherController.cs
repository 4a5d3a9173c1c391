/*
 * Runs a chain of weather states as coroutines on this controller. Awake initializes every state,
 * subscribes SetNextState to each end event, and starts a random state. When a state raises
 * onWeatherEnd, the current state's NextState starts, and a missing NextState ends the chain.
 * OnDisable stops the running coroutine and unsubscribes.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WeatherController : MonoBehaviour
{
    [SerializeField] private List<WeatherState> _allState = new List<WeatherState>();
    [SerializeField] private WeatherState _currentState;

    private Coroutine _currentStateWork;

    private void Awake()
    {
        InitState();
        // Ordering by random keys shuffles the list; an empty list makes First throw.
        _currentState = _allState
            .OrderBy(_ => Random.value)
            .First();
        SetState(_currentState);
    }

    public void InitState()
    {
        foreach (var state in _allState)
        {
            state.InitState();
            state.onWeatherEnd += SetNextState;
        }
    }

    private void SetNextState(object sender, System.EventArgs e)
    {
        if (_currentState.NextState)
        {
            SetState(_currentState.NextState);
        }
    }

    private void OnDisable()
    {
        StopCoroutine(_currentStateWork);

        foreach (var state in _allState)
        {
            state.onWeatherEnd -= SetNextState;
        }
    }

    private void SetState(WeatherState weatherState)
    {
        _currentState = weatherState;
        ActivateState();
    }

    private void ActivateState()
    {
        _currentStateWork = StartCoroutine(_currentState.ActiveState());
    }
}
