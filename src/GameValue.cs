/*
 * A ScriptableObject that holds one float and calls every subscribed IGameValueListener when Set
 * or Add changes it. Subclasses override Get, Set and Add to derive the value or pass it on
 * elsewhere. The value field is NonSerialized, so Unity does not write it into the asset.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "GameValue", menuName = "Technotopia/GameValue", order = 1)]
public class GameValue : ScriptableObject
{
#pragma warning disable
	[NonSerialized] protected float value;
	private float Value => value;
	private bool IsDebug;

#pragma warning restore

	/// <summary>
	/// ToString uses this pattern, so "{0:0}" shows 2.6 as "3".
	/// </summary>
	[SerializeField] protected string Format = "{0:0}";
	private List<IGameValueListener> liteners = new List<IGameValueListener>();

	public virtual float Get() => value;
	/// <summary>
	/// Any positive value counts as true; zero and negative values count as false.
	/// </summary>
	internal bool GetBool() => value > 0;

	public virtual void Set(float _value)
	{
		// An equal value returns early, so listeners fire only on a real change.
		if (value == _value) return;
		value = _value;
		OnChange();
	}

	public void Set(bool _value) => Set(_value ? 1 : 0);

	public virtual void Add(float _value)
	{
		if (_value == 0) return;
		value += _value;
		OnChange();
	}

	public void Subscribe(IGameValueListener listener)
	{
		if (!liteners.Contains(listener))
		{
			liteners.Add(listener);
		}
	}

	public void Unsubscribe(IGameValueListener listener)
	{
		liteners.RemoveAll(l => l == listener);
	}

	internal static GameValue Create(string name)
	{
		return null;
	}

	public override string ToString()
	{
		return string.Format(Format, value);
	}

	protected void OnChange()
	{
		if (IsDebug) Debug.LogWarning($"GameValue {name} {Get()}");
		// The loop runs backwards so that a listener removing itself during its Call does not make
		// the loop skip anyone.
		for (int i = liteners.Count - 1; i >= 0; i--) liteners[i].Call(this);
	}
}
