/*
 * Tallies spendings for four slots: spendingsTexts, spendingsValues and values are indexed
 * together, so both serialized lists need matching entries for all four. AddSpendings adds into
 * the slot whose GameValue matches, and UpdateCounters redraws the texts. ShowIncome flies copies
 * of the non-zero labels to their targets.
 */
using DG.Tweening;
using System.Collections.Generic;
using Sirenix.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpendingsView : MonoBehaviour
{
    [SerializeField] private List<TextMeshProUGUI> spendingsTexts;
    [SerializeField] private List<GameValue> spendingsValues;

    private List<int> values = new List<int>() { 0, 0, 0, 0 };

    public void DOFade(float targetAlpha, float duration)
    {
        spendingsTexts.ForEach(s => 
        {
            s.DOFade(targetAlpha, duration); 
        });

        GetComponentsInChildren<Image>().ForEach(i => i.DOFade(targetAlpha, duration));
    }

    public void ClearSpendings()
    {
        spendingsTexts.ForEach(t => t.text = "0");
        for (int i = 0; i < values.Count; i++)
        {
            values[i] = 0;
        }

        UpdateCounters();
    }

    public void AddSpendings(AddValue add)
    {
        for (int i = 0; i < spendingsValues.Count; i++)
        {
            if (add.GetGameValue() == spendingsValues[i])
                values[i] += (int)add.GetValue();
        }

        UpdateCounters();
    }

    public void AddManySpendings(List<AddValue> spendings)
    {
        spendings.ForEach(s => AddSpendings(s));
        UpdateCounters();
    }

    private void UpdateCounters()
    {
        for (int i = 0; i < values.Count; i++)
        {
            // Positive totals get a plus sign, e.g. 5 shows as "+5"; negatives already carry their
            // minus, e.g. "-3", and zero shows "0".
            if (values[i] > 0)
                spendingsTexts[i].text = "+" + values[i].ToString();
            else spendingsTexts[i].text = values[i].ToString();
        }
    }

    public void ShowIncome()
    {
        for (int i = 0; i < spendingsTexts.Count; i++)
        {
            if(values[i] != 0)
            {
                Transform targetTransform = UIIncomeVisualizator.Instance.GetTargetValueTransform(spendingsValues[i]);
                // The clone of the label's parent is parented under the target, moved back to the
                // label's spot, then tweened to the target while fading out. Once the text fade
                // ends, its tweens are killed and it is destroyed, leaving the original label as
                // it was.
                var flyingObject = Instantiate(spendingsTexts[i].transform.parent, targetTransform);
                flyingObject.position = spendingsTexts[i].transform.parent.position;
                flyingObject.DOMove(targetTransform.position, 1);
                flyingObject.GetComponentInChildren<Image>().DOFade(0, 1).SetEase(Ease.InCirc);
                flyingObject.GetComponentInChildren<TextMeshProUGUI>().DOFade(0, 1).SetEase(Ease.InCirc)
                .OnComplete(() =>
                {
                    flyingObject.DOKill();
                    Destroy(flyingObject.gameObject);
                });
            }
        }
    }
}
