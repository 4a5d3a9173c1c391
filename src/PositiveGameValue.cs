/*
 * A GameValue that never goes below zero: Set turns negatives into 0, and Add shrinks a decrease
 * that is too large, so a value of 3 plus -5 adds only -3.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PositiveGameValue", menuName = "Technotopia/PositiveGameValue")]
public class PositiveGameValue : GameValue
{
	public override void Set(float _value)
	{
		if (_value < 0) _value = 0;
		base.Set(_value);
	}

	public override void Add(float _value)
	{
		if (value + _value < 0) _value = -value;
		base.Add(_value);
	}
}
