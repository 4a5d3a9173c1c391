/*
 * A condition-only, non-capital type that does nothing on apply or remove. Contains is true when
 * the cell holds none of the listed types, so an empty cell passes.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class FearTypes : BuildingType
{
    [SerializeField]
    List<BuildingType> list;
    public override bool IsCapital()
    {
        return false;
    }

    public override void OnApply(Cell cell, Quaternion rotation)
    {
    }

    public override void OnRemove(Cell cell)
    {
    }

    public override bool Contains(Cell cell)
    {
        return !cell.types.Where(t => list.Contains(t)).Any();
    }
}
