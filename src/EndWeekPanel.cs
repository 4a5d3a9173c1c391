/*
 * Shows an end-of-week banner whenever the week counter notifies with a positive value, queued at
 * priority -500 so higher-priority panels go first. Hide runs the closing animation and fires
 * endOfWeekKey. Only after resetting the week on the day counter does it free the queue for the
 * next panel.
 */
using System.Collections;
using UnityEngine;

public class EndWeekPanel : MonoBehaviour, IGameValueListener
{
    [SerializeField] private GameValue weekCounter;
    [SerializeField] private UIDayCounter dayCounter;
    [SerializeField] private Animator animator;
    [SerializeField] private ContextKey endOfWeekKey;
    public float EnableTime;

    private PanelQueue panelQueue;

    private void Awake()
    {
        panelQueue = gameObject.AddComponent<PanelQueue>();
        weekCounter.Subscribe(this);
        gameObject.SetActive(false);
    }

    private void Start()
    {
    }

    public void Call(GameValue gameValue)
    {
        if (gameValue.Get() <= 0)
            return;
        panelQueue.TryShow(Show, -500);
    }

    public void Exit()
    {
        ProgressManager.LoadNextScene();
    }

    private void Show()
    {
        SoundController.PlaySfx(4);
        gameObject.SetActive(true);
        animator.SetTrigger("Next");
        // The coroutine runs on the parent because Hide deactivates this object, and a deactivated
        // object's own coroutines stop before ResetWeek and FreeQueue could run.
        transform.parent.GetComponent<MonoBehaviour>().StartCoroutine(Hide());
    }

    private IEnumerator Hide()
    {
        yield return new WaitForSeconds(EnableTime * 0.8f);
        animator.SetTrigger("Next");
        EventSystem.ThrowTrigger(endOfWeekKey);
        yield return new WaitForSeconds(EnableTime * 0.2f);
        gameObject.SetActive(false);
        dayCounter.ResetWeek();
        panelQueue.FreeQueue();
    }

    private void OnDestroy()
    {
        weekCounter.Unsubscribe(this);
    }
}
