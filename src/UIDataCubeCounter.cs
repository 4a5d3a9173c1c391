/*
 * Watches two counters, data cubes and data houses. Whenever one rises past the last value already
 * rewarded, it shows a bonus picked by that value from its list and adds one to a matching
 * all-time counter. Start builds one BonusCheker per counter a frame later, and OnDestroy
 * unsubscribes each of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class UIDataCubeCounter : MonoBehaviour
{
    [SerializeField] private List<Image> images;
	[SerializeField] private List<ContextKey> contextKeys;

	[SerializeField] private GameValue dataCubeCount;
	[SerializeField] private GameValue dataHouseCount;
    [SerializeField] private GameValue allDataCubeCount;
    [SerializeField] private GameValue allDataHouseCount;

    [SerializeField] private BonusInGameUI bonusInGameUI;

    [SerializeField] private List<BonusAssetSet> cubeBonusAssetSets;
    [SerializeField] private List<BonusAssetSet> houseBonusAssetSets;

    private List<BonusCheker> bonusChekers = new List<BonusCheker>();

    IEnumerator Start()
    {
        yield return null;

        bonusChekers.Add(
            new BonusCheker(dataCubeCount, cubeBonusAssetSets, bonusInGameUI.ShowBonuses, allDataCubeCount));
        bonusChekers.Add(
            new BonusCheker(dataHouseCount, houseBonusAssetSets, bonusInGameUI.ShowBonuses, allDataHouseCount));
    }

    private void OnDestroy()
    {
        foreach (var b in bonusChekers)
        {
            b.Reset();
        }
    }

    private class BonusCheker : IGameValueListener
    {
        private GameValue target;
        private List<BonusAssetSet> set;

        private int lastBonusIndex = 0;

        private Action<IEnumerable<BonusAsset>, Action> bonusAction;
        private GameValue all;


        public BonusCheker(GameValue gameValue, List<BonusAssetSet> bonusAssetSets, Action<IEnumerable<BonusAsset>, Action> action, GameValue allCounter)
        {
            target = gameValue;
            set = bonusAssetSets;
            bonusAction = action;
            all = allCounter;
            target.Subscribe(this);
            // With no saved building progress the counter restarts at 0; otherwise lastBonusIndex
            // starts at the stored value, so bonuses already earned are not shown again.
            if (BuildingProgresSaver.IsEmpty())
            {
                target.Set(0);
            }
            else
            {
                lastBonusIndex = (int) target.Get();
            }
        }

        public void Reset()
        {
            target.Unsubscribe(this);
        }

        public void Call(GameValue gameValue)
        {
            Call();
        }

        /// <summary>
        /// Handles one bonus per run and passes itself as the completion callback; each time that
        /// callback fires, it repeats until lastBonusIndex reaches the counter.
        /// </summary>
        public void Call()
        {
            var index = (int) target.Get();
            if (index <= lastBonusIndex)
                return;

            // The list is used cyclically and must not be empty, since % by zero throws; for
            // example, a counter of 4 with 3 sets picks set 1.
            index %= set.Count;
            // This is an exact type match, so only BuildingBonusAssetSet itself takes this branch,
            // which sends its bonuses to BonusInGameUI.Instance instead of the stored action.
            if (set[index].GetType() == typeof(BuildingBonusAssetSet))
            {
                BonusInGameUI.Instance.ShowBonuses(((BuildingBonusAssetSet)set[index]).BonusSet.Get(), Call);
            }
            else
            {
                bonusAction(set[index].Get(), Call);
            }

            lastBonusIndex++;
            all.Set(all.Get() + 1);
        }
    }
}
