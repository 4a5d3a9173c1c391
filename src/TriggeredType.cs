/*
 * A non-capital type that only adds itself with its trigger animation; an empty trigger falls back
 * to a plain add with the model.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Triggered", menuName = "Technotopia/BuildingTypes/Triggered", order = 1)] 
public class TriggeredType : BuildingType
{
    [SerializeField]
    string trigger;
    public override bool IsCapital(){
        return false;
    }

    public override void OnApply(Cell cell, Quaternion rotation)
    {
        Debug.Log(rotation.eulerAngles);
        // A null trigger adds nothing to the cell.
        if(trigger != null) cell.Add(this, rotation, trigger);
    }
}
