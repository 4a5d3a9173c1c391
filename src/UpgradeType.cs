/*
 * A non-capital type that adds itself to the cell on every application, even when already present,
 * and does nothing on removal.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Upgrade", menuName = "Technotopia/BuildingTypes/Upgrade", order = 1)] 
public class UpgradeType : BuildingType {

    public override bool IsCapital(){
        return false;
    }

    public override void OnApply(Cell cell, Quaternion rotation)
    {
        cell.Add(this, rotation);
    }
    public override void OnRemove(Cell cell){
    }
}
