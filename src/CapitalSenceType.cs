/*
 * A non-capital, inert type whose Contains matches any cell holding a capital type, since IsEmpty
 * tracks only capital types.
 */
using UnityEngine;

public class CapitalSenceType : BuildingType 
{
    public override bool IsCapital()
    {
        return false;
    }

    public override bool Contains(Cell cell)
    {
        return !cell.IsEmpty;
    }

    public override void OnApply(Cell cell, Quaternion rotation)
    {
    }

    public override void OnRemove(Cell cell)
    {
    }
}
