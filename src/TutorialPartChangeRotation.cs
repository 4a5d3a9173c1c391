/*
 * Tracks how far target turns: each physics step it passes the angle in degrees between the
 * previous and current world rotation to AddValue until Complete returns true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialPartChangeRotation : TutorialPartTask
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
        var oldRotation = target.rotation;
        while (!Complete())
        {
            yield return new WaitForFixedUpdate();
            AddValue(Quaternion.Angle(target.rotation, oldRotation));
            oldRotation = target.rotation;
        }
    }
}
