/// <summary>
/// Result that passes its person bonus and dialog to BonusPersonGenerator.StartBonus.
/// </summary>
public class StartBonusPerson : EventResult
{
    public PersonBonus Person;
    public DialogPart Dialog;

    public override void Activate()
    {
        BonusPersonGenerator.StartBonus(Person, Dialog);
    }
}
