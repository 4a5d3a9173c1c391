/*
 * Works like a sum over a list: on each member change it adds only the rise in the list's total
 * since the last change and ignores falls. Set subscribes again to every member and takes the
 * current total as its baseline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "GameValueagrigateSum", menuName = "Technotopia/GameValueagrigateSum", order = 1)]
public class GameValueagrigateSum : GameValue, IGameValueListener
{
	[SerializeField] private List<GameValue> values;
	private float lastValue;

	private void Reset()
	{
		foreach (var value in values)
		{
			value.Unsubscribe(this);
			value.Subscribe(this);
		}
		lastValue = GetSum();
	}

	private float GetSum()
	{
		return values.Sum(v => v.Get());
	}

	public void Call(GameValue gameValue)
	{
		var sum = GetSum();
		var d = sum - lastValue;
		lastValue = sum;
		if (d > 0) Add(d);
	}

    public override void Set(float _value)
    {
		Reset();
		// Setting members to zero fires Call with falling totals, which add nothing and leave the
		// baseline at the new total.
		if (_value == 0)
		{
			foreach (var value in values)
			{
				value.Set(0);
			}
		}
		base.Set(_value);
	}
}
