/*
 * Base for a weather phase. InitState caches a WaitForSeconds of _lifeTimeCicle seconds, which
 * ActiveState yields before raising onWeatherEnd, so InitState must run first.
 */
using System.Collections;
using UnityEngine;

public abstract class WeatherState : MonoBehaviour
{
    [SerializeField] private WeatherState _nextState;
    [SerializeField] protected float _lifeTimeCicle;

    protected WaitForSeconds _delay;
    public WeatherState NextState => _nextState;

    public System.EventHandler onWeatherStart;

    public System.EventHandler onWeatherEnd;

    public abstract IEnumerator ActiveState();

    public virtual void InitState()
    {
        _delay = new WaitForSeconds(_lifeTimeCicle);
    }
}
