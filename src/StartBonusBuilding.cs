/// <summary>
/// Result that passes its construction plan to BonusBuildingGenerator.StartBonus when activated.
/// </summary>
public class StartBonusBuilding : EventResult
{
    public ConstructionPlan Plan;

    public override void Activate()
    {
        BonusBuildingGenerator.StartBonus(Plan);
    }
}
