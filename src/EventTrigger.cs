/*
 * Base for scene triggers; a subclass calls Activate to throw its serialized key into EventSystem.
 */
using UnityEngine;

public abstract class EventTrigger : MonoBehaviour
{
    [SerializeField]
    private ContextKey TriggeredKey;

    protected void Activate()
    {
        EventSystem.ThrowTrigger(TriggeredKey);
    }
}
