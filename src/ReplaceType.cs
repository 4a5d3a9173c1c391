/*
 * Swaps replacedType for this type in place in the cell's list, taking its model and capital
 * status. No animator call is made. Removal is delegated to replacedType.OnRemove.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Replace", menuName = "Technotopia/BuildingTypes/Replace", order = 1)] 
public class ReplaceType : BuildingType
{
    [SerializeField]
    BuildingType replacedType;

    public override bool IsCapital()
    {
        return replacedType.IsCapital();
    }

    public override void OnApply(Cell cell, Quaternion rotation)
    {
        if(!cell.types.Contains(replacedType)) return;
        // Model is set on the shared asset, so every cell using this ReplaceType sees the same
        // model.
        Model = replacedType.Model;
        var index = cell.types.FindIndex(t => t == replacedType);
        // FindIndex returns the first match, so only one entry is swapped.
        cell.types[index] = this;
    }

    public override void OnRemove(Cell cell)
    {
        replacedType.OnRemove(cell);
    }
}
