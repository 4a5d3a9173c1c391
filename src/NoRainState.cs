/*
 * Dry phase: it waits one _delay, then raises onWeatherEnd.
 */
using System.Collections;

public class NoRainState : WeatherState
{
    public override IEnumerator ActiveState()
    {
        yield return _delay;
        onWeatherEnd?.Invoke(this, System.EventArgs.Empty);
    }
}
