/*
 * Calls CardManager.RestoreDefaultState with the inspector flags for base and monumental
 * restoring.
 */
using System;
using UnityEngine;

[Serializable]
public class RestoreCardManager : EventResult
{
    [SerializeField]
    private bool baseRestore;
    [SerializeField]
    private bool monumentalRestore;

    public override void Activate()
    {
        CardManager.RestoreDefaultState(baseRestore, monumentalRestore);
    }
}
