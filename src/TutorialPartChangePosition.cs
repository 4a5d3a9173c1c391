/*
 * Tracks how far target moves: each frame it passes the squared local-position change to AddValue
 * until Complete returns true. A move of 2 units adds 4.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialPartChangePosition : TutorialPartTask
{
    [SerializeField] private Transform target;

    protected override void Activate(TutorialView panel)
    {
        base.Activate(panel);
        StartCoroutine(DetectChanges());
    }

    internal override void OnDestroy()
    {
    }

    private IEnumerator DetectChanges()
    {
        var oldPosition = target.localPosition;
        while (!Complete())
        {
            yield return null;
            AddValue((target.localPosition - oldPosition).sqrMagnitude);
            oldPosition = target.localPosition;
        }
    }
}
