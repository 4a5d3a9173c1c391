/*
 * Passes the person, dialog and grid position to BonusPersonGenerator.ForceStartBonus;
 * StartBonusPerson does the same without a position.
 */
using UnityEngine;

public class ForseBonusPerson : EventResult
{
    public PersonBonus Person;
    public DialogPart Dialog;
    public Vector2Int Position;

    public override void Activate()
    {
        BonusPersonGenerator.ForceStartBonus(Person, Dialog, Position);
    }
}
