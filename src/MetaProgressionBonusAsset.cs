/*
 * A bonus whose activation only records it in a static list shared by all instances. The real
 * effect is applied later, when ApplyAllActive calls the base activation on every recorded asset.
 * A nested mediator exposes that list to the save system, so recorded bonuses can be saved and
 * restored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


[CreateAssetMenu(fileName = "MetaProgressionBonusAsset", menuName = "Technotopia/MetaProgressionBonusAsset")]
public class MetaProgressionBonusAsset : BonusAsset
{
    private static List<MetaProgressionBonusAsset> ActiveBonuses = new List<MetaProgressionBonusAsset>();
    public float ScoreToOpen;
    public GameValue ValueToCheck;

    public static void ApplyAllActive()
    {
        // Applies recorded bonuses in the order they were activated.
        ActiveBonuses.ForEach(b => b.Apply());
    }

    public bool IsActivated => ActiveBonuses.Contains(this);
    public override void Activate()
    {
        // Records the asset without applying it, so the effect waits for ApplyAllActive.
        ActiveBonuses.Add(this);
    }

    private void Apply()
    {
        // Runs the base BonusAsset effect, which the Activate override otherwise skips.
        base.Activate();
    }

    class Mediator : ISaveLoaded, ISimpleCollection<MetaProgressionBonusAsset>
    {
        public IEnumerable<SaveLoader> GetSaveLoaders()
        {
            yield return new SaveLoader<MetaProgressionBonusAsset>("MetaProgressionBonusAsset", this);
        }

        public void OnLoaded() { }

        public IEnumerable<MetaProgressionBonusAsset> Get()
        {
            return ActiveBonuses;
        }

        public void Set(IEnumerable<MetaProgressionBonusAsset> collection)
        {
            // Loading replaces the whole list rather than merging into it.
            ActiveBonuses.Clear();
            ActiveBonuses.AddRange(collection);
        }
    }

    internal static ISaveLoaded GetSaveLoadedMediator()
    {
        return new Mediator();
    }
}
