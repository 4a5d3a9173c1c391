/*
 * Opens BonusInGameUI's choice with these cards and the title key, passing null as the second
 * argument.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowCardBonusesChoise : EventResult
{
    [SerializeField] private string bonusTitleKey;
    public List<Card> cards = new List<Card>();

    public override void Activate()
    {
        BonusInGameUI.Instance.ShowBonuses(cards, null, bonusTitleKey);
    }
}
