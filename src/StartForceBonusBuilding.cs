/*
 * Passes the construction plan and a grid position to BonusBuildingGenerator.ForceStartBonus when
 * activated.
 */
using UnityEngine;

public class StartForceBonusBuilding : EventResult
{
    public ConstructionPlan Plan;
    public Vector2Int Position;

    public override void Activate()
    {
        BonusBuildingGenerator.ForceStartBonus(Plan, Position);
    }
}
