/*
 * A bonus that sits on an empty cell and plays its trigger animation. Applying it to an occupied
 * cell, or removing it, pays bonusValue into result and shows that income at the cell's position.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Bonus", menuName = "Technotopia/BuildingTypes/Bonus", order = 1)] 
public class BonusType : BuildingType
{
    [SerializeField]
    protected GameValue result;
    [SerializeField]
    protected float bonusValue;
    [SerializeField]
    string trigger;

    public override bool IsCapital(){
        return false;
    }

    public override void OnApply(Cell cell, Quaternion rotation)
    {
        // IsEmpty only tracks capital types, so a cell that holds non-capital types still takes
        // the bonus here.
        if(cell.IsEmpty){
            cell.Add(this, rotation, trigger);
        }
        else{
            OnRemove(cell);
        }
    }
    
    public override void OnRemove(Cell cell)
    {
        if(!result) return;
        UIIncomeVisualizator.Instance.VisualizeIncomeGameValue((Vector3Int)cell.position, result, bonusValue);
        result.Add(bonusValue);
    }
}
