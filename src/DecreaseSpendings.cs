/*
 * Previews and then applies a cut of 40 to each listed spending value. It fills the spendings view
 * with one negative entry per value, slides the view's parent into place, holds it, slides it
 * back, and only when the slide finishes subtracts the 40s.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class DecreaseSpendings : MonoBehaviour
{
    [SerializeField]
    private List<GameValue> spendingsList = new List<GameValue>();
    [SerializeField]
    private SpendingsView spendingsView;

    public void DecreaseSpendingsNow()
    {
        var sequence = DOTween.Sequence();
        // Clearing first makes the view list only these reductions; with three values it shows
        // three entries of -40.
        spendingsView.ClearSpendings();
        foreach(var s in spendingsList)
        {
            var spendingsAddValue = new AddValue();
            spendingsAddValue.SetValues(s, -40);
            spendingsView.AddSpendings(spendingsAddValue);
        }
        // The second tween targets the same Y of 490, so it only holds the panel still for one
        // second before it moves to 620. The values change in OnComplete, after about three
        // seconds.
        sequence.Append(spendingsView.transform.parent.DOLocalMoveY(490, 1, false))
            .Append(spendingsView.transform.parent.DOLocalMoveY(490, 1, false))
            .Append(spendingsView.transform.parent.DOLocalMoveY(620, 1, false)).OnComplete(()=>spendingsList.ForEach(s=>s.Add(-40)));
    }
}
