/*
 * Shows red warning parts when a score plus its matching spending value drops to zero or below. It
 * subscribes to both value lists in Start. On any change, it hides every part, then re-enables the
 * days object and each failing score's object.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIRedPartsScore : MonoBehaviour, IGameValueListener
{
    [SerializeField]
    private GameObject days;
    [SerializeField]
    private List<GameObject> scores;
    [SerializeField]
    private List<GameValue> scoreValues;
    [SerializeField]
    private List<GameValue> spendingValues;
    
    public void Call(GameValue gameValue)
    {
        DisableRedParts();
        Check();
    }

    private void Check()
    {
        bool somethingNegative = false;
        for (int i = 0; i < scores.Count; i++)
        {
            // The lists are matched by index, so scoreValues and spendingValues need the same
            // order and at least scores.Count entries; a score of 2 with spending -2 sums to 0,
            // which already counts.
            if (scoreValues[i].Get() + spendingValues[i].Get() <= 0)
            {
                somethingNegative = true;
                EnableRedParts(i);
            }
        }

        if (!somethingNegative)
            DisableRedParts();
    }
    
    void Start()
    {
        scoreValues.ForEach(v => v.Subscribe(this));
        spendingValues.ForEach(v => v.Subscribe(this));
    }

    private void EnableRedParts(int scoreIndex)
    {
        days.SetActive(true);
        scores[scoreIndex].SetActive(true);
    }

    private void DisableRedParts()
    {
        days.SetActive(false);
        scores.ForEach(o => o.SetActive(false));
    }

    private void OnDestroy()
    {
        scoreValues.ForEach(v => v.Unsubscribe(this));
        spendingValues.ForEach(v => v.Unsubscribe(this));
    }
}
