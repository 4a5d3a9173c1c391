/*
 * Base for every event result; Value defaults to 1 and is the amount that numeric subclasses use.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class EventResult
{
    public abstract void Activate();

    [SerializeField]
    protected float Value = 1;
}
