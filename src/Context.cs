/*
 * Check passes only when given the same key asset, and then only if all its game-value
 * requirements hold.
 */
using System;
using UnityEngine;

[Serializable]
public class Context
{
    [SerializeField]
    private ContextKey Key;

    [SerializeField]
    private GameValuesContext GameValue;

    public ContextKey GetKey() => Key;
    public bool Check(ContextKey _key)
    {
        if (Key != _key)
            return false;

        return GameValue.Check();
    }
} 
