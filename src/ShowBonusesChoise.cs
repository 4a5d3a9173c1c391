/*
 * Opens BonusInGameUI's choice with these bonus assets and the title key, passing null as the
 * second argument.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowBonusesChoise : EventResult
{
    [SerializeField] private string bonusTitleKey;
    [SerializeField] List<BonusAsset> bonusAssets = new List<BonusAsset>();

    public override void Activate()
    {
        BonusInGameUI.Instance.ShowBonuses(bonusAssets, null, bonusTitleKey);
    }
}
