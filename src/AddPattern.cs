/*
 * Registers the serialized building pattern with PatternSystem when activated.
 */
using UnityEngine;

public class AddPattern : EventResult
{
    [SerializeField]
    private BuildingPattern pattern;

    public override void Activate()
    {
        PatternSystem.Add(pattern);
    }
}
