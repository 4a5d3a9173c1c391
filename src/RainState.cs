/*
 * Plays the rain particles for one _delay, stops them and raises onWeatherEnd. InitState adds
 * nothing to the base setup, which builds _delay.
 */
using System.Collections;
using UnityEngine;

public class RainState : WeatherState
{
    [SerializeField] private ParticleSystem _rain;

    public override void InitState()
    {
        base.InitState();
    }

    public override IEnumerator ActiveState()
    {
        _rain.Play();
        yield return _delay;
        _rain.Stop();
        onWeatherEnd?.Invoke(this, System.EventArgs.Empty);
    }
}
