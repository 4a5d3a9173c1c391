/*
 * A non-capital type that, when applied, removes the first occurrence of removedType from the
 * cell, which runs its OnRemove, and adds nothing itself. Contains inverts the base check.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Remove", menuName = "Technotopia/BuildingTypes/Remove", order = 1)] 
public class RemoveType : BuildingType
{
    [SerializeField]
    BuildingType removedType;

    public override bool IsCapital()
    {
        return false;
    }

    public override bool Contains(Cell cell)
    {
        // This is true while this type is absent from the cell.
        return !base.Contains(cell);
    }

    public override void OnApply(Cell cell, Quaternion rotation)
    {
        if(cell.types.Contains(removedType)){
            cell.Remove(removedType);
        }
    }

    public override void OnRemove(Cell cell)
    {
    }
}
