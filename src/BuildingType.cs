/*
 * The base building type, which counts as capital by default. On apply, unless it is already
 * present, it clears every type from the cell and adds itself. Subclasses override IsCapital,
 * Contains, OnApply, OnRemove and GetRoadBloks to change this.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "Building", menuName = "Technotopia/BuildingTypes/Building", order = 1)]
public class BuildingType : SerializedScriptableObject
{
    public Transform Model;

    public virtual bool IsCapital()
    {
        return true;
    }

    public virtual bool Contains(Cell cell){
        return cell.types.Contains(this);
    }

    public virtual void OnApply(Cell cell, Quaternion rotation)
    {
        if(Contains(cell)) return;
        // The loop goes backward because Cell.Remove shrinks the list; each removal also runs that
        // type's OnRemove.
        for(int i = cell.types.Count - 1; i >= 0; i--)
            cell.Remove(cell.types[i]);
            // This runs once, after the loop, not once per removed type.
            cell.Add(this, rotation);
    }
    public virtual void OnRemove(Cell cell){
    }

    public virtual IEnumerable<Vector2Int> GetRoadBloks(Quaternion rotation){
        yield break;
    }

    internal static BuildingType Create(string name)
    {
        return BuildingType.CreateInstance<BuildingType>();
    }
}
