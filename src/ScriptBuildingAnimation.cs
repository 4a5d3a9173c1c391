/*
 * Base for building animations: SetTriggers splits a '|'-separated string and passes each part to
 * SetTrigger, ignoring the rotation.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class ScriptBuildingAnimation : SerializedMonoBehaviour
{
    protected abstract void SetTrigger(string trigger);

	public virtual void SetTriggers(string triggers, Quaternion rotation)
	{
        foreach (string trigger in triggers.Split('|'))
			SetTrigger(trigger);
	}
}
