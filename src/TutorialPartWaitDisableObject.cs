/*
 * A tutorial step that completes when a given object is disabled or destroyed. Activate attaches a
 * Watcher component to that object, and the Watcher calls OnComplete from its OnDisable and
 * OnDestroy. When the step is destroyed, it removes the Watcher if the object still exists.
 */
using UnityEngine;

public class TutorialPartWaitDisableObject : TutorialPartTask
{
    [SerializeField] private GameObject targetObject;

    protected override void Activate(TutorialView panel)
    {
        base.Activate(panel);
        targetObject.AddComponent<Watcher>().Activate(this);
    }

    internal override void OnDestroy()
    {
        // Unity's object check is false once targetObject has been destroyed, so there is then no
        // Watcher to remove.
        if (targetObject)
        {
            UnityEngine.Object.Destroy(targetObject.GetComponent<Watcher>());
        }
    }

    private class Watcher : MonoBehaviour
    {
        private TutorialPartWaitDisableObject master;

        internal void Activate(TutorialPartWaitDisableObject master)
        {
            this.master = master;
        }

        void OnDisable()
        {
            master.OnComplete();
        }

        void OnDestroy()
        {
            OnDisable();
        }
    }
}
