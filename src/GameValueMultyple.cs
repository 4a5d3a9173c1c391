/*
 * Shows another GameValue scaled by factor: reads return the base value times factor, and writes
 * are divided by factor and sent to the base, so the base holds the real number. It subscribes to
 * the base on first use and passes the base's changes on to its own listeners.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "GameValueMultyple", menuName = "Technotopia/GameValueMultyple", order = 1)]
public class GameValueMultyple : GameValue, IGameValueListener
{
	[SerializeField] private GameValue baseValue;
	[SerializeField] private float factor = 2;
	bool IsInit = false;

	private void TryInit()
	{
		if (IsInit) { return; }
		baseValue.Subscribe(this);
		IsInit = true;
	}

	public void Call(GameValue gameValue)
	{
		TryInit();
		base.Set(baseValue.Get() * factor);
		// OnChange is called again here, so listeners are notified even when the stored product
		// did not change.
		OnChange();
	}

	public override float Get()
	{
		TryInit();
		return baseValue.Get() * factor;
	}

	public override void Add(float _value)
	{
		TryInit();
		// With factor 2, Add(10) adds 5 to the base, which reads back as 10 here.
		baseValue.Add(_value / factor);
	}

	public override void Set(float _value)
	{
		TryInit();
		baseValue.Set(_value / factor);
	}

	public override string ToString()
	{
		TryInit();
		return string.Format(Format, baseValue.Get() * factor);
	}
}
