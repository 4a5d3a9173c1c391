/*
 * Collects only the increases of another GameValue: each change of sumValue adds the rise since
 * the last value it saw.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "GameValueSum", menuName = "Technotopia/GameValueSum", order = 1)]
public class GameValueSum : GameValue, IGameValueListener
{
	[SerializeField] private GameValue sumValue;
	private float lastValue;

	private void Reset()
	{
		sumValue.Unsubscribe(this);
		sumValue.Subscribe(this);
		lastValue = sumValue.Get();
	}

	public void Call(GameValue gameValue)
	{
		var value = sumValue.Get();
		var d = value - lastValue;
		// If the source goes from 10 to 13, 3 is added; from 13 to 11, nothing is added, but the
		// baseline moves to 11.
		if (d > 0) Add(d);
		lastValue = value;
	}

    public override void Set(float _value)
    {
		Reset();
		base.Set(_value);
	}
}
