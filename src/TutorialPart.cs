/*
 * Base for one tutorial step: Activate skips a step whose Complete already returns true. Otherwise
 * it keeps the controller so the step can run coroutines on it and report back through OnComplete.
 */
using Sirenix.OdinInspector;
using System.Collections;
using UnityEngine;

[System.Serializable]
public abstract class TutorialPart
{
    private TutorialController controller;

    public abstract float WaiteTime { get; }

    protected abstract void Activate(TutorialView panel);

    protected abstract bool Complete();

    internal abstract void OnDestroy();

    public bool Activate(TutorialView panel, TutorialController _controller)
    {
        if (Complete())
            return false;
        controller = _controller;
        Activate(panel);
        return true;
    }

    protected Coroutine StartCoroutine(IEnumerator corutine)
    {
        return controller.StartCoroutine(corutine);
    }

    protected void OnComplete()
    {
        // Clearing the controller makes a repeat completion do nothing, so it cannot start another
        // step.
        if (controller == null)
            return;
        controller.ActivateNextPart();
        controller = null;
    }
}
