/*
 * A sensor type. Each application records the current SenceKey against the cell. When the cell is
 * already occupied, or the sensor is removed, every recorded key is sent to
 * ActivateBuildingType.Activate and the list is cleared. The static map is reset by Clear.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BuildingSence", menuName = "Technotopia/BuildingTypes/BuildingSence", order = 1)] 
public class BuildingSenceType : BuildingType 
{
    static Dictionary<Cell, List<SenceKey>> cellToKeys = new Dictionary<Cell, List<SenceKey>>();

    public static void Clear(){
        cellToKeys.Clear();
    }

    public override bool IsCapital()
    {
        return false;
    }

    public override void OnApply(Cell cell, Quaternion rotation)
    {
        // The key is recorded even when the sensor is already in the cell, so repeated
        // applications stack keys for later activation.
        cellToKeys.GetOrCreate(cell).Add(SenceKey.GetCurent());
        // Returns here so the cell never gets a second copy of the sensor.
        if(cell.types.Contains(this)) return;
        if(cell.IsEmpty){
            cell.Add(this, rotation);
        }
        else{
            OnRemove(cell);
        }
    }

    /// <summary>
    /// The keys are removed after activation, so each key fires once per recording.
    /// </summary>
    public override void OnRemove(Cell cell)
    {
        var keys = cellToKeys.GetOrCreate(cell);
        foreach (var key in keys)
        {
            ActivateBuildingType.Activate(key);
        }
        keys.Clear();
    }
}
