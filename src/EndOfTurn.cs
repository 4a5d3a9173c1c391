/*
 * Hard event that applies each Summ in array order and then runs its SimpleEvent, so those results
 * see the updated values. The SimpleEvent is saved by Odin, not by Unity.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "EndOfTurn", menuName = "Technotopia/Singleton/EndOfTurn", order = 1)]
public class EndOfTurn : HardEvent
{
    [OdinSerialize, NonSerialized]
    public SimpleEvent SimpleEvent = new SimpleEvent();
    [SerializeField]
    private Summ[] operations = Array.Empty<Summ>();

    public override void Invoke()
    {
        foreach (var operation in operations)
            operation.Apply();

        SimpleEvent.Activate();
    }
}
