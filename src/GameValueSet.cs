/*
 * Passes Set and Add on to every GameValue in its list. It holds no value of its own: Get returns
 * 0, and ToString joins the members' own strings with no separator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "GameValueSet", menuName = "Technotopia/GameValueSet", order = 1)]
public class GameValueSet : GameValue
{
	[SerializeField] private List<GameValue> gameValues;

	public IEnumerable<GameValue> GameValues => gameValues;

	public override float Get()
	{
		return 0;
	}

	public override void Set(float _value)
	{
		foreach (var gameValue in gameValues)
		{
			gameValue.Set(_value);
		}
	}

	public override void Add(float _value)
	{
		foreach (var gameValue in gameValues)
		{
			gameValue.Add(_value);
		}
	}

	public override string ToString()
	{
		return string.Concat(gameValues);
	}
}
