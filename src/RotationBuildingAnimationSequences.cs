/*
 * Routes triggers to one child animation chosen by rotation. Awake resets its own rotation, then
 * keys every other ScriptBuildingAnimation below it, inactive ones included, by that child's local
 * Euler angles. SetTriggers forwards only when the given rotation's Euler angles match a key
 * exactly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

public class RotationBuildingAnimationSequences : ScriptBuildingAnimation
{
    Dictionary<Vector3, ScriptBuildingAnimation> DirectionToAnimator = new Dictionary<Vector3, ScriptBuildingAnimation>();

	public override void SetTriggers(string triggers, Quaternion rotation)
	{
        if (DirectionToAnimator.TryGetValue(rotation.eulerAngles, out var anim))
        {
			anim.SetTriggers(triggers, rotation);
        }
	}

	private void Awake()
    {
        var animations = GetComponentsInChildren<ScriptBuildingAnimation>(true).Where(c => c != this);
        transform.localRotation= Quaternion.identity;
        DirectionToAnimator = animations.ToDictionary(c => c.transform.localRotation.eulerAngles);
    }

    protected override void SetTrigger(string trigger)
	{
        // see in awake
	}
}
